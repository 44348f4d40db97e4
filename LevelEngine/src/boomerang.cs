/*
 * Thrown ordnance that leaves the player's bulletStart at speed 33 along player.angle. It is
 * pushed back along the same line every update, so it slows, reverses and returns while spinning.
 * It dies once it leaves the area checked by InRange.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class boomerang : Ordnance
    {

        public Vector2 startPosition;
        bool rightFacing;
        float rotRate;

        public bool hit;

        Vector2 grav;

        public int timer;

        Vector2 rotationOffset = new Vector2(40);


        public boomerang(Texture2D sprite, Player player, float damage)
        {
            this.player = player;
            this.sprite = sprite;
            rightFacing = player.rightFacing;
            startPosition = player.bulletStart;
            center = startPosition;


            velocity.X = Cos(player.angle, 33);
            velocity.Y = Sin(player.angle, 33);

            grav.X = Cos(player.angle, -1f);
            grav.Y = Sin(player.angle, -1f);

            this.damage = damage;

            

            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 48, 48);

            // Spin follows facing: -0.5 per update facing right, 0.5 otherwise; Draw passes
            // rotation straight to SpriteBatch, so these are radians.
            rotRate = rightFacing ? -0.5f : 0.5f;
        }

        /// <summary>
        /// Calls a basic update.
        /// </summary>
        public override void Update(Rectangle screenDimensions)
        {
            // timer counts updates since the throw.
            timer++;
            rotation += rotRate;
            velocity += grav;
            center += velocity;
            UpdateRects();
            
            
            if (!InRange(screenDimensions))
                alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, center, null, color, rotation, rotationOffset, 0.5f, SpriteEffects.None, 0);
        }



        
    }
}
