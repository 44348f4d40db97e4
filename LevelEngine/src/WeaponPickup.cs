/*
 * Represents a dropped weapon that falls under gravity, bobs a marker offset above itself, and is
 * consumed on pickup. Update moves center, re-centres rect on it and clears onGround, so the
 * pickup rests only on updates where onGround was set true since the previous one. PickedUp hands
 * the weapon number and ammo to the player and marks the pickup dead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class WeaponPickup
    {
        //spawnable weapon
        public Rectangle rect;
        private Texture2D sprite;
        public Vector2 center;
        private Vector2 spriteSize;
        public Vector2 velocity = Vector2.Zero;

        public Vector2 arrowOffset = new Vector2(0, -36);
        public bool onGround;
        public bool alive = true;
        private float grav = .5f;
        /// <summary>
        /// When true, picking the weapon up counts toward the player's weaponsFound stat.
        /// </summary>
        public bool found = true;
        
        public int weaponNumber;
        private int ammoLeft;

        private bool arrowRising = true;

        public WeaponPickup(Texture2D sprite, int X, int Y, int weaponNum, int ammo)
        {
            this.sprite = sprite;
            this.spriteSize.X = this.sprite.Width;
            this.spriteSize.Y = this.sprite.Height;
            this.center.X = X + 32;
            this.center.Y = Y + 32;
            // This rect is offset from the center set above. The first Update replaces it with a
            // 32-pixel square centred on center.
            this.rect = new Rectangle(X - 16, Y - 16, 32, 32);
            weaponNumber = weaponNum;
            this.ammoLeft = ammo;
        }



        public void Update()
        {
            this.rect.X = (int)(this.center.X - 16);
            this.rect.Y = (int)(this.center.Y - 16);
            // arrowOffset.Y bobs one pixel per update between -36 and -48, a full cycle of about
            // 24 updates.
            if(this.arrowRising){
                this.arrowOffset.Y -= 1f;
            }
            else{
                this.arrowOffset.Y += 1f;
            }
            if(arrowOffset.Y <= -48){
                this.arrowRising = false;
            }
            else if(arrowOffset.Y >= -36){
                this.arrowRising = true;
            }
            
            if (!onGround)
            {
                this.velocity.Y += this.grav;
                this.center += this.velocity;
            }
            // Cleared on every update, so gravity resumes on the next Update unless onGround is
            // set true before then. velocity keeps its accumulated value.
            onGround = false;
        }

        public void PickedUp(Player player)
        {
            // Overwrites the player's weapon and ammo rather than adding to them.
            player.weaponEquip = this.weaponNumber;
            player.ammo = this.ammoLeft;
            if (this.found == true)
                player.statTracker.weaponsFound += 1;
            this.alive = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The origin is half the texture size, so the sprite is centred on center at scale 1;
            // arrowOffset is not drawn here.
            spriteBatch.Draw(this.sprite, this.center, null, Color.White, 0, this.spriteSize / 2, 1, SpriteEffects.None, 0);
        }
    }
}
