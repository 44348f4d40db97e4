/*
 * Draws one frame's worth of Game1 visuals that sit outside the level objects: the static and
 * parallax backgrounds, the tile layers behind and in front of the player, a debug overlay of
 * collision shapes, a fade-to-black overlay and the per-controller HUD, plus CPU-side texture
 * filters (blur, desaturate, greyscale, color swap). Every draw method writes through the shared
 * spriteBatch, so it must run between that batch's Begin and End. Most of them read the shared
 * camera, screenRect and screenTopLeft fields. DrawBackground hands off to DrawParalaxBackground,
 * DrawCollisions builds its shapes from DrawBox, DrawLine, DrawRotRect and DrawPoint, and DrawHud
 * uses DrawOutlineText for outlined labels.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using LevelEngine;
using System.Xml.Serialization;

namespace Plague
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Background and HUD

        void DrawBackground()
        {
            // The scale is the inverse of the zoom, so at zoomScale 2 the static background is
            // drawn at half size.
            spriteBatch.Draw(bkgStatic, screenTopLeft, null, bkgColor, 0, Vector2.Zero, 1 / camera.zoomScale, SpriteEffects.None, 0);

            if (Engine.CurrentLevel == 12)
            {
                // Pulses an alarm tint from alpha 0 to 30 over 120 ticks of updateTimer. At
                // updateTimer 30, sin(pi/2)=1 maps to 1 and gives 30. At updateTimer 90,
                // sin(3pi/2)=-1 maps to 0 and gives 0. SmoothStep eases the ends of each swing.
                alarmColor.A = (byte)MathHelper.SmoothStep(0, 30, ((float)Math.Sin(updateTimer * MathHelper.Pi / 60f) + 1) / 2f);
                // screenRect is a shared field that later layer and parallax drawing also reads.
                // It is grown by 20 on each side only for this fill and shrunk straight back
                // afterwards.
                screenRect.Inflate(20, 20);
                spriteBatch.Draw(Engine.sprPixel, screenRect, alarmColor);
                screenRect.Inflate(-20, -20);
            }

            // Both parallax layers are optional. The bottom one is anchored to the top of the
            // world band, while the top one follows the top of the screen.
            if (bkgParalaxBottom != null)
            {
                DrawParalaxBackground(bkgParalaxBottom, bkgRectParalaxBottom, paralaxDepthBottom, false);
            }

            if (bkgParalaxTop != null)
            {
                DrawParalaxBackground(bkgParalaxTop, bkgRectParalaxTop, paralaxDepthTop, true);
            }
        }

        /// <summary>
        /// bkgRect is a struct passed by value, so the X and Y written here do not reach the
        /// caller's field. Its Width and Height set the tile size used for clipping.
        /// </summary>
        void DrawParalaxBackground(Texture2D bkgTexture, Rectangle bkgRect, float depth, bool topLinked)
        {
            // With vertical wrap, the texture is tiled in a grid. The grid's start is the screen
            // centre divided by depth, so a larger depth makes the layer slide less as the camera
            // moves. For example, centre X 1000 at depth 2 starts from 500 minus the zoomed screen
            // width.
            if (bkgWrapVert)
            {
                for (float i = screenRect.Center.X / depth - (screenRect.Width * camera.zoomScale); i < screenRect.Right; i += bkgTexture.Width)
                {
                    for (float j = screenRect.Center.Y / depth - (screenRect.Height * camera.zoomScale); j < screenRect.Bottom; j += bkgTexture.Height)
                    {
                        bkgRect.X = (int)i;
                        bkgRect.Y = (int)j;

                        // Each tile is clipped to the visible rectangle. screenPos becomes the
                        // world position of the visible part, and subtracting the tile origin
                        // turns the intersection into a source rectangle in texture coordinates.
                        screenIntersect = Rectangle.Intersect(bkgRect, screenRect);
                        screenPos.X = i + (screenIntersect.X - bkgRect.X);
                        screenPos.Y = j + (screenIntersect.Y - bkgRect.Y);
                        screenIntersect.X -= (int)i;
                        screenIntersect.Y -= (int)j;

                        spriteBatch.Draw(bkgTexture, screenPos, screenIntersect, bkgColor);
                    }
                }
            }

            else
            {
                // Without vertical wrap, only one row of tiles is drawn, stepping horizontally by
                // the texture width until it passes the screen's right edge.
                for (float i = screenRect.Center.X / depth - (screenRect.Width * camera.zoomScale); i < screenRect.Right; i += bkgTexture.Width)
                {
                    bkgRect.X = (int)i;
                    bkgRect.Y = topLinked ? screenRect.Y : 0;

                    screenIntersectRect2 = screenRect;
                    // A bottom layer is clipped against the band from Y 0 to the layer height
                    // rather than against the screen's own vertical extent.
                    if (!topLinked)
                    {
                        screenIntersectRect2.Y = 0;
                        screenIntersectRect2.Height = bkgRect.Height;
                    }
                    screenIntersect = Rectangle.Intersect(bkgRect, screenIntersectRect2);

                    screenPos.X = i + (screenIntersect.X - bkgRect.X);
                    // Places the strip so that its bottom edge lines up with the bottom of the
                    // visible screen.
                    screenPos.Y = screenTopLeft.Y + screenRect.Height - bkgRect.Height;
                    screenIntersect.X -= bkgRect.X;
                    screenIntersect.Y -= (int)(bkgRect.Y / camera.zoomScale);

                    spriteBatch.Draw(bkgTexture, screenPos, screenIntersect, bkgColor);
                }
            }
        }

        void DrawLayersBelowPlayer()
        {
            // Each layer draws itself clipped to screenRect. Its per-draw tile count is added to
            // the running Engine.TileCount, which nothing in this method resets.
            for (int i = 0; i < lvlLayersBehind.Length; i++)
            {
                lvlLayersBehind[i].Draw(spriteBatch, camera, screenRect);
                Engine.TileCount += lvlLayersBehind[i].tempTileCount;
            }
        }

        void DrawLayersAbovePlayer()
        {
            for (int i = 0; i < lvlLayersInFront.Length; i++)
            {
                lvlLayersInFront[i].Draw(spriteBatch, camera, screenRect);
                Engine.TileCount += lvlLayersInFront[i].tempTileCount;
            }
        }

        #endregion Background and HUD

        #region Draw Collisions

        /// <summary>
        /// Draws the text four times in the outline color, offset diagonally by (1,1), (1,-1),
        /// (-1,-1) and (-1,1). It then draws the base color on top, so the outline only shows
        /// around the glyph edges.
        /// </summary>
        void DrawOutlineText(SpriteFont font, string str, Vector2 position, Color baseColor, Color outlineColor)
        {
            Vector2 OutlineDirection = Vector2.UnitX - Vector2.UnitY;

            // The position is truncated to whole units so that all five copies land on the same
            // pixel grid.
            position.X = (int)position.X;
            position.Y = (int)position.Y;

            spriteBatch.DrawString(font, str, position + Vector2.One, outlineColor);
            spriteBatch.DrawString(font, str, position + OutlineDirection, outlineColor);
            spriteBatch.DrawString(font, str, position - Vector2.One, outlineColor);
            spriteBatch.DrawString(font, str, position - OutlineDirection, outlineColor);

            spriteBatch.DrawString(font, str, position, baseColor);
        }

        void DrawBox(Rectangle rect)
        {
            // Each edge is the one-pixel texture stretched along one side and 1/zoomScale units
            // thick, so it is 0.5 thick at zoom 2. The UnitY and UnitX origins shift each strip up
            // or left by its own thickness.
            spriteBatch.Draw(Engine.sprPixel, new Vector2(rect.X - 1, rect.Y), null, Color.Yellow, 0, Vector2.UnitY, new Vector2(rect.Width, 1 / camera.zoomScale), SpriteEffects.None, 0);
            spriteBatch.Draw(Engine.sprPixel, new Vector2(rect.X, rect.Y), null, Color.Yellow, 0, Vector2.UnitX, new Vector2(1 / camera.zoomScale, rect.Height), SpriteEffects.None, 0);
            spriteBatch.Draw(Engine.sprPixel, new Vector2(rect.X, rect.Y + rect.Height), null, Color.Yellow, 0, Vector2.UnitY, new Vector2(rect.Width, 1 / camera.zoomScale), SpriteEffects.None, 0);
            spriteBatch.Draw(Engine.sprPixel, new Vector2(rect.X + rect.Width, rect.Y - 1), null, Color.Yellow, 0, Vector2.UnitX, new Vector2(1 / camera.zoomScale, rect.Height), SpriteEffects.None, 0);
        }

        void DrawCircle(Circle circle)
        {
            // Plots 180 dots of 2x2 units, one every 2 degrees around the circle's position at its
            // radius.
            for (int i = 0; i < 180; i++)
            {
                spriteBatch.Draw(Engine.sprPixel, circle.position + new Vector2((float)Math.Cos(MathHelper.ToRadians(i * 2)), (float)Math.Sin(MathHelper.ToRadians(i * 2))) * circle.Radius, null, Color.Yellow, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
            }
        }

        void DrawRotRect(RectangleRotatable rRect)
        {
            // Connects the four corners LL-LR, LL-UL, UR-LR and UR-UL, which outlines all four
            // sides of the rotated rectangle.
            DrawLine(rRect.LL, rRect.LR);
            DrawLine(rRect.LL, rRect.UL);
            DrawLine(rRect.UR, rRect.LR);
            DrawLine(rRect.UR, rRect.UL);
        }

        void DrawLine(Vector2 start, Vector2 end)
        {
            // The pixel is stretched to the segment length and rotated by the segment angle. For a
            // line from (0,0) to (0,10), the angle is pi/2 and the length is 10. Lines are 2 units
            // thick and are not scaled by zoom.
            spriteBatch.Draw(Engine.sprPixel, start, null, Color.Yellow, (float)Math.Atan2((end - start).Y, (end - start).X), Vector2.Zero, new Vector2(Vector2.Distance(start, end), 2), SpriteEffects.None, 0);
        }

        void DrawPoint(Vector2 point)
        {
            spriteBatch.Draw(Engine.sprPixel, point, null, Color.Yellow, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
        }

        void DrawCollisions()
        {
            // Draws 8-unit ticks inward from the middle of each screen edge. Half the screen size
            // is divided by zoomScale to convert pixels into world units around camera.Position.
            DrawLine(new Vector2(camera.Position.X, camera.Position.Y - (screenHeight / camera.zoomScale / 2)), new Vector2(camera.Position.X, camera.Position.Y - screenHeight / 2 / camera.zoomScale + 8));
            DrawLine(new Vector2(camera.Position.X, camera.Position.Y + (screenHeight / camera.zoomScale / 2)), new Vector2(camera.Position.X, camera.Position.Y + screenHeight / 2 / camera.zoomScale - 8));
            DrawLine(new Vector2(camera.Position.X - (screenWidth / 2 / camera.zoomScale), camera.Position.Y), new Vector2(camera.Position.X - screenWidth / 2 / camera.zoomScale + 8, camera.Position.Y));
            DrawLine(new Vector2(camera.Position.X + (screenWidth / 2 / camera.zoomScale), camera.Position.Y), new Vector2(camera.Position.X + screenWidth / 2 / camera.zoomScale - 8, camera.Position.Y));

            DrawBox(screenRect);

            // Converts the mouse pixel to world space, then snaps it down to a 64-unit cell. For
            // example, with zoom 1, camera (500,300), a 1280x720 screen and mouse (700,400): X =
            // 60+500 = 560, 560/64 = 8.75, floor gives 8, so X becomes 512. Y = 40.5+300 = 340.5,
            // which snaps to 320.
            mousePos.X = (mouseState.X - screenWidth / 2) / camera.zoomScale + camera.Position.X;
            mousePos.Y = (mouseState.Y - screenHeight / 2 + .5f) / camera.zoomScale + camera.Position.Y;
            mousePos.X /= 64;
            mousePos.Y /= 64;
            mousePos.X = (int)Math.Floor(mousePos.X) * 64;
            mousePos.Y = (int)Math.Floor(mousePos.Y) * 64;

            // The cell box is inset by one unit and is 62 wide, so it sits inside the 64-unit
            // cell. mousePos is a shared field and keeps the snapped value after this call.
            DrawBox(new Rectangle((int)mousePos.X + 1, (int)mousePos.Y + 1, 62, 62));

            for (int i = 0; i < EnemiesOnScreen.Count; i++)
            {
                // Enemies without a rectArray have a single hit rectangle; the others draw every
                // sub-rectangle.
                if (EnemiesOnScreen[i].rectArray == null)
                    DrawBox(EnemiesOnScreen[i].rect);

                else
                {
                    for (int j = 0; j < EnemiesOnScreen[i].rectArray.Length; j++)
                    {
                        DrawBox(EnemiesOnScreen[i].rectArray[j]);
                    }
                }
            }

            if (levelBoss != null)
            {
                foreach (Rectangle rect in levelBoss.hitBoxes)
                {
                    DrawBox(rect);
                }

                // Weak points get a box plus both diagonals, so they stand out from ordinary hit
                // boxes.
                foreach (Rectangle rect in levelBoss.weakPoints)
                {
                    DrawBox(rect);
                    DrawLine(new Vector2(rect.X, rect.Y), new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
                    DrawLine(new Vector2(rect.X, rect.Y + rect.Height), new Vector2(rect.X + rect.Width, rect.Y));
                }

                // Adds the attack rectangles that only these three boss types expose. Other boss
                // types show just their hit boxes and weak points.
                if (levelBoss is BossDirby)
                {
                    BossDirby boss = (BossDirby)levelBoss;
                    DrawBox(boss.damageRect);
                    DrawBox(boss.damageRectMelee);
                }

                else if (levelBoss is VirusFlytrap)
                {
                    VirusFlytrap boss = (VirusFlytrap)levelBoss;
                    DrawBox(boss.damageRect);
                }

                else if (levelBoss is BossFinal)
                {
                    BossFinal boss = (BossFinal)levelBoss;
                    DrawBox(boss.meleeRect);
                    DrawBox(boss.laserRect);
                }
            }

            // Solid walls come from the full wallList, not just the on-screen list. A slant shows
            // both its rotated shape and its bounding rectangle.
            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard || wallList[i] is WallPickup)
                    DrawBox(wallList[i].rect);

                else if (wallList[i] is WallSlant)
                {
                    WallSlant slant = (WallSlant)wallList[i];
                    DrawRotRect(slant.rRect);
                    DrawBox(slant.rect);
                }
            }

            for (int i = 0; i < wallsOnScreen.Count; i++)
            {
                // Only damage-over-time areas are taken from wallsOnScreen, and they are marked
                // with an X like weak points.
                if (wallsOnScreen[i] is DamageOverTime)
                {
                    DrawBox(wallsOnScreen[i].rect);
                    DrawLine(new Vector2(wallsOnScreen[i].rect.X, wallsOnScreen[i].rect.Y), new Vector2(wallsOnScreen[i].rect.X + wallsOnScreen[i].rect.Width, wallsOnScreen[i].rect.Y + wallsOnScreen[i].rect.Height));
                    DrawLine(new Vector2(wallsOnScreen[i].rect.X, wallsOnScreen[i].rect.Y + wallsOnScreen[i].rect.Height), new Vector2(wallsOnScreen[i].rect.X + wallsOnScreen[i].rect.Width, wallsOnScreen[i].rect.Y));
                }
            }

            foreach (Player player in players)
            {
                DrawBox(player.rect);
                DrawBox(player.vertRect);
                DrawBox(player.horizRect);
                // Marks a 12-unit line rising from the bottom centre of each player's rectangle.
                DrawLine(new Vector2(player.rect.X + player.rect.Width / 2, player.rect.Y + player.rect.Height), new Vector2(player.rect.X + player.rect.Width / 2, player.rect.Y + player.rect.Height - 12));
            }

            foreach (melee melee in meleeList)
            {
                DrawBox(melee.rect);
            }

            foreach (WeaponPickup pWep in weaponPickupList)
                DrawBox(pWep.rect);

            for (int i = 0; i < ordnanceList.Count; i++)
            {
                // The listed projectile types read rectArray with no null check, so these types
                // need it set. Ordnance of any other type not handled below draws nothing.
                if (ordnanceList[i] is bullet || ordnanceList[i] is MagicBullet || ordnanceList[i] is Flame || ordnanceList[i] is rocket || ordnanceList[i] is boomerang || ordnanceList[i] is asteriodShot || ordnanceList[i] is star || ordnanceList[i] is centipede || ordnanceList[i] is BlackHole)
                {
                    for (int j = 0; j < ordnanceList[i].rectArray.Length; j++)
                    {
                        DrawBox(ordnanceList[i].rectArray[j]);
                    }
                }

                else if (ordnanceList[i] is Laser)
                {
                    Laser laser = (Laser)ordnanceList[i];
                    DrawLine(laser.startPosition, laser.endPosition);
                }

                else if (ordnanceList[i] is shield)
                {
                    shield s = (shield)ordnanceList[i];
                    DrawRotRect(s.rRect);
                }
            }

            foreach (SpawnPoint spawn in spawnPoints)
            {
                DrawPoint(spawn.position);
            }

            foreach (ScreenLock block in screenLocks)
            {
                DrawBox(block.rect);
                DrawBox(block.trigger);
            }
        }

        #endregion Draw Collisions


        #region Other Draw
        void DrawFadeToBlack()
        {
            Color fadeTo = Color.Black;
            // The alpha depends only on how far transitionTimer is from zero, giving
            // 255*(30-|t|)/30. For example, t=30 or t=-30 gives 0, t=15 gives 127 and t=0 gives
            // 255.
            fadeTo.A = transitionTimer >= 0 ? (byte)(((30 - transitionTimer) / 30f) * 255) : (byte)(((30 + transitionTimer) / 30f) * 255);
            // A fully transparent overlay is skipped rather than drawn.
            if (fadeTo.A > 0)
                spriteBatch.Draw(Engine.sprPixel, Engine.FullScreen, fadeTo);
        }
        #endregion

        // Methods
        Texture2D Blur(Texture2D texture, int amount)
        {
            // Copies the pixels out, blurs each color channel separately and writes them back into
            // the same texture. The texture passed in is changed in place and is also the one
            // returned.
            Color[] color1D = new Color[texture.Width * texture.Height];
            texture.GetData(color1D);

            float[,] rValues = new float[texture.Width, texture.Height];
            float[,] gValues = new float[texture.Width, texture.Height];
            float[,] bValues = new float[texture.Width, texture.Height];

            for (int y = 0; y < texture.Height; y++)
                for (int x = 0; x < texture.Width; x++)
                {
                    // Splits the row-major pixel array into [x,y] grids, using index x + y*Width.
                    rValues[x, y] = color1D[x + y * texture.Width].R;
                    gValues[x, y] = color1D[x + y * texture.Width].G;
                    bValues[x, y] = color1D[x + y * texture.Width].B;
                }

            // The same amount value is passed for both of BoxBlur.Blur's size arguments.
            rValues = BoxBlur.Blur(rValues, texture.Width, texture.Height, amount, amount);
            gValues = BoxBlur.Blur(gValues, texture.Width, texture.Height, amount, amount);
            bValues = BoxBlur.Blur(bValues, texture.Width, texture.Height, amount, amount);

            for (int y = 0; y < texture.Height; y++)
                for (int x = 0; x < texture.Width; x++)
                {
                    // The blurred channels are brightened by 1.5 and capped at 255, so 100 becomes
                    // 150 and 200 becomes 255. Alpha is left as read.
                    color1D[x + y * texture.Width].R = (byte)Math.Min(rValues[x, y] * 1.5f, 255);
                    color1D[x + y * texture.Width].G = (byte)Math.Min(gValues[x, y] * 1.5f, 255);
                    color1D[x + y * texture.Width].B = (byte)Math.Min(bValues[x, y] * 1.5f, 255);
                }

            texture.SetData(color1D);

            return texture;
        }

        Texture2D Desaturate(Texture2D texture, float colorPercent)
        {
            // Blends each pixel toward its weighted grey in place. colorPercent 100 keeps the
            // original color and 0 gives full grey.
            Color[] color1D = new Color[texture.Width * texture.Height];
            texture.GetData(color1D);

            int r, g, b;
            float avg;

            for (int i = 0; i < color1D.Length; i++)
            {
                r = color1D[i].R;
                g = color1D[i].G;
                b = color1D[i].B;

                // Uses weights 11/16/5 out of 32, with integer division before the result is
                // stored as a float. For pure red, 2805/32 gives 87.
                avg = (r * 11 + g * 16 + b * 5) / 32;
                // For pure red at colorPercent 50, R = 127.5+43.5 = 171, and G and B become 43.
                // Alpha is then forced to 255, so any transparency is lost.
                color1D[i].R = (byte)(r * colorPercent / 100 + avg * (100 - colorPercent) / 100);
                color1D[i].G = (byte)(g * colorPercent / 100 + avg * (100 - colorPercent) / 100);
                color1D[i].B = (byte)(b * colorPercent / 100 + avg * (100 - colorPercent) / 100);

                color1D[i].A = 255;
            }

            texture.SetData(color1D);

            return texture;
        }

        Texture2D Greyscale(Texture2D texture)
        {
            // Uses the same 11/16/5-over-32 weighting as Desaturate to set all three channels to
            // the grey value, and also forces alpha to 255. The texture is changed in place.
            Color[] color1D = new Color[texture.Width * texture.Height];
            texture.GetData(color1D);

            int r, g, b;
            byte avg;

            for (int i = 0; i < color1D.Length; i++)
            {
                r = color1D[i].R;
                g = color1D[i].G;
                b = color1D[i].B;

                avg = (byte)((r * 11 + g * 16 + b * 5) / 32);
                color1D[i].R = color1D[i].G = color1D[i].B = avg;
                color1D[i].A = 255;
            }

            texture.SetData(color1D);

            return texture;
        }

        /// <summary>
        /// Returns a new texture, so the source sprite's pixels are only read. newColors needs at
        /// least as many entries as origColors.
        /// </summary>
        public Texture2D ColorSwap(Texture2D sprite, Color[] origColors, Color[] newColors)
        {
            Color[] color1D = new Color[sprite.Width * sprite.Height];
            sprite.GetData(color1D);

            for (int i = 0; i < color1D.Length; i++)
            {
                // Every pair is checked in order, and the loop keeps going after a match. With
                // origColors {A,B} and newColors {B,C}, a pixel of A ends as C. The match compares
                // all four channels, alpha included.
                for (int j = 0; j < origColors.Length; j++)
                {
                    if (color1D[i] == origColors[j])
                        color1D[i] = newColors[j];
                }
            }

            Texture2D newTexture = new Texture2D(GraphicsDevice, sprite.Width, sprite.Height);

            newTexture.SetData(color1D);

            return newTexture;
        }

        // Draw hud elements
        void DrawHud()
        {
            // Lays out one panel for each of the four controller slots, whether or not a player is
            // using it.
            for (int i = 0; i < 4; i++)
            {
                if (controllerActivated[i])
                {
                    Color HUDColor = Color.White;
                    // A slot is dimmed to alpha 96 when playerCollideHUD[i] is set, and to 140
                    // otherwise in PvP.
                    if (playerCollideHUD[i])
                    {
                        HUDColor.A = 96;
                    }

                    else if (Engine.PvP)
                        HUDColor.A = 140;

                    float healthPercent;

                    Player player = FindPlayerUsingController(i);

                    if (charSelected[i] > -1 && player != null)
                    {
                        // HP is divided by 100, so 100 HP fills the bar.
                        healthPercent = player.HP / 100;

                        // In PvP or at difficulty 2, weapon 1 shows its heat out of 100 instead of
                        // ammo. Otherwise ammo is shown against that weapon's maximum. For
                        // example, 30 of 60 rounds on a 100-wide bar gives width 50.
                        if (player.weaponEquip == 1 && (Engine.PvP || Engine.difficulty == 2))
                            ammoRect.Width = (int)((float)player.weaponHeat / 100 * HUDammo.Width);

                        else
                            ammoRect.Width = (int)((float)player.ammo / Engine.maxAmmo[player.weaponEquip] * HUDammo.Width);
                    }

                    else
                    {
                        // A slot with no character or no player shows full bars. In PvP such a
                        // slot is skipped entirely.
                        healthPercent = 1;
                        ammoRect.Width = HUDammo.Width;

                        if (Engine.PvP)
                            continue;
                    }

                    // Centres four panels on the screen. With screenWidth 1280, width 200 and
                    // spacing 20, they start at 210, 430, 650 and 870, and the span from 210 to
                    // 1070 is centred on 640.
                    HUDpos.X = screenWidth / 2 - (HUDbase.Width * 2 + HUDspacing * 1.5f) + i * (HUDbase.Width + HUDspacing);
                    HUDpos.Y = 35;

                    healthRect.Width = (int)(healthPercent * HUDhealth.Width);
                    healthRect.Height = HUDhealth.Height;

                    // Moves the indicator to the end of the health fill.
                    indOffset2.X = healthPercent * HUDhealth.Width;

                    ammoRect.Height = HUDammo.Height;

                    spriteBatch.Draw(HUDbase, HUDpos, HUDColor);

                    // In god mode, the health area is drawn as a half-transparent blue block in
                    // place of the health texture.
                    if (!godMode)
                        spriteBatch.Draw(HUDhealth, HUDpos + healthOffset, healthRect, HUDColor);

                    else
                        spriteBatch.Draw(Engine.sprPixel, HUDpos + healthOffset, healthRect, Color.Lerp(Color.Blue, Color.Transparent, .5f));

                    spriteBatch.Draw(HUDind, HUDpos + indOffset + indOffset2, HUDColor);
                    spriteBatch.Draw(HUDammo, HUDpos + ammoOffset, ammoRect, HUDColor);

                    // Lives are hidden in PvP under the FirstTo5 rule. The count is centred on
                    // livesOffset and tilted by -5 degrees.
                    if (player != null && !(Engine.PvP && currentPvPRules == Game1.PvPRules.FirstTo5))
                        spriteBatch.DrawString(font, "x" + playerLives[player.controllerIndex], HUDpos + livesOffset - font.MeasureString("x" + playerLives[player.controllerIndex]) / 2, HUDColor, MathHelper.ToRadians(-5), Vector2.Zero, 1, SpriteEffects.None, 0);

                    if (charSelected[i] > -1 && player != null)
                    {
                        // Weapons 1 and 17 show no ammo number. The other counts are right-aligned
                        // by subtracting the measured text size.
                        if (player.weaponEquip != 1 && player.weaponEquip != 17)
                            spriteBatch.DrawString(font, player.ammo.ToString(), HUDpos - font.MeasureString(player.ammo.ToString()) + ammoTextOffset, Color.Black);

                        spriteBatch.Draw(HUDPortraits[charSelected[i]], HUDpos + portraitOffset, HUDColor);

                        // Outside PvP the panel shows points, while in PvP it shows this
                        // character's kills.
                        if (!Engine.PvP)
                            DrawOutlineText(font, player.statTracker.points.ToString(), HUDpos - font.MeasureString(player.statTracker.points.ToString()) + pointsOffset, Color.White, Color.Black);

                        else
                            DrawOutlineText(font, "Kills: " + Engine.PvPCharsKills[player.name], HUDpos - font.MeasureString("Kills: " + Engine.PvPCharsKills[player.name]) + pointsOffset, Color.White, Color.Black);

                        if (players.Count > 1)
                        {
                            Color textColor = Color.DarkGray;
                            switch (player.name)
                            {
                                case Player.character.Beta: textColor = Color.Blue; break;
                                case Player.character.Glitch: textColor = Color.Yellow; break;
                                case Player.character.Ram: textColor = Color.Crimson; break;
                                case Player.character.Reboot: textColor = Color.Green; break;
                            }
                            // Only with more than one player, a colored P-number is drawn above
                            // each player. It is placed by converting the player's centre from
                            // world to screen as (centre - camera - debugPosY*4) * zoom +
                            // screenCenter, then centred on its own measured size.
                            DrawOutlineText(font, "P" + (player.controllerIndex + 1), (player.Center - camera.Position - debugPosY * 4) * camera.zoomScale + screenCenter - font.MeasureString("P" + (player.controllerIndex + 1)) / 2, textColor, Color.Gray);
                        }

                        // The weapon name appears only when weaponEquip is greater than 1.
                        if (player.weaponEquip > 1)
                        {
                            DrawOutlineText(font, weaponNames[player.weaponEquip], HUDpos + weaponNameOffset, Color.White, Color.Black);
                        }
                    }

                    else
                        spriteBatch.Draw(HUDPortraits[buttonHighlighted[i]], HUDpos + portraitOffset, HUDColor);
                }

                else if (!Engine.PvP)
                {
                    // Inactive slots outside PvP show a join prompt at Y 60, lower than the active
                    // panels.
                    HUDpos.X = screenWidth / 2 - (HUDbase.Width * 2 + HUDspacing * 1.5f) + i * (HUDbase.Width + HUDspacing);
                    HUDpos.Y = 60;

                    DrawOutlineText(font, "Press Start to\n        Join", HUDpos, HUDFadeTextColor1, HUDFadeTextColor2);
                }
            }
        }
    }
}
