/*
 * Loads the tile layers, block sprites and background textures for the level picked by Engine.PvP
 * and Engine.CurrentLevel, passes every layer to WriteObjects, and clears the stat screen and game
 * over flags. One switch serves the campaign levels and a second serves the PvP maps. Each case
 * loads a behind array, one collision layer and an in-front array from .lyr files, then loads
 * block sprites and backgrounds through ContentDisposable and copies texture sizes into the
 * background rectangles. It then appends the layers to tileSheetLayers and sets the wrap flag and
 * parallax depths. All results live in shared Game1 fields, so anything a case leaves unassigned
 * keeps its earlier value.
 */
using System.Xml.Serialization;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Plague {
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game {
        /// <summary>
        /// Results go only into fields; nothing is returned. The work runs in three stages: pick a
        /// case, fill the level fields and append to tileSheetLayers, then walk the whole list with
        /// WriteObjects and reset the two flags. Each FromFile and Load call runs in the order
        /// written. If one of them throws, the fields assigned before it keep their new values, and
        /// the fields after it keep their old ones.
        /// </summary>
        private void LoadLayers() {
            // Engine.PvP chooses which numbering CurrentLevel is read in, so one number names
            // different maps. For example, 0 loads the tutorial in the campaign branch and the
            // first PvP map in the else branch, and 4 loads a shooter level in one and the fifth
            // PvP map in the other.
            if (!Engine.PvP) {
                // Campaign numbers run from -1 to 12 with no gaps. A value outside that range
                // matches no case and there is no default. In that case no field is touched and
                // nothing is appended, but the WriteObjects loop and the flag resets after the
                // switch still run.
                switch (Engine.CurrentLevel) {
                    case -1:
                        // Level -1 has one behind layer and no in-front layers. With an empty list
                        // beforehand, the appends below give index 0 for the behind layer and
                        // index 1 for the collision layer, so the count is 2.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/-1Purgatory/lvl_Prg_Layer01.lyr")
                                          }; //The layers of the level, farthest back to front, collision will be set separate
                        // The collision layer is kept in its own field and also appended to the
                        // shared list. Its list position is the list's prior count plus
                        // lvlLayersBehind.Length, so code that looks it up by index depends on
                        // that length.
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/-1Purgatory/lvl_Prg_Collisions.lyr");
                        // An empty array is used instead of null, so the in-front loop reads
                        // Length 0 and runs zero times rather than dereferencing null.
                        lvlLayersInFront = new TileSheetLayer[0];

                        // Both block sprite fields are given the same asset name here, and the PvP
                        // cases do the same.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The rectangle size is copied from the texture after it is loaded, so the
                        // Load must come before the two assignments. Only Width and Height are
                        // written, and the rectangle's X and Y keep whatever values they already
                        // had.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        // The top parallax field is set to null, but bkgRectParalaxTop is not
                        // touched, so it still holds the size from whichever level last loaded a
                        // top texture.
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_parallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        // Only the bottom depth is assigned here, and paralaxDepthTop keeps the
                        // value it had before this call. This case sets the depth before the
                        // append loops; the other cases set it after them, which changes nothing
                        // because the loops do not read it.
                        this.paralaxDepthBottom = 1.3f;



                        // Behind layers go in first, then the collision layer, then the in-front
                        // layers, so the list runs from back to front. The WriteObjects loop at
                        // the end visits the layers in that same order.
                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        // The collision layer is appended exactly once in every matched case,
                        // between the two loops, whatever the lengths of the arrays around it.
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // This level turns vertical background wrapping off. The flag is assigned
                        // in every matched case, so it never carries over from an earlier level
                        // unless no case matches.
                        bkgWrapVert = false;
                        break;
                    case 0:
                        // The tutorial has one layer on each side of the collision layer. From an
                        // empty list this gives indices 0 (behind), 1 (collision) and 2 (in
                        // front).
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/0Tutorial/01/lvl_tut_01.lyr") };
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/0Tutorial/01/lvl_tut_02_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/0Tutorial/01/lvl_tut_03.lyr") };

                        // As in level -1, breakable and pickup blocks share one asset name in the
                        // tutorial.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // btnLvls is indexed by casting a LevelSelectButton.levels member to int.
                        // Only the Tutorial slot is replaced, and every other slot keeps the
                        // texture it held.
                        btnLvls[(int)LevelSelectButton.levels.Tutorial] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlTut");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_Tut_Man_TechBackgroundStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        // The tutorial is the only case that nulls the bottom parallax and loads
                        // the top one. bkgRectParalaxBottom is left at its previous size.
                        bkgParalaxBottom = null;
                        bkgParalaxTop = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_Tut_Man_TechBackgroundParalax");
                        bkgRectParalaxTop.Width = bkgParalaxTop.Width;
                        bkgRectParalaxTop.Height = bkgParalaxTop.Height;
                        // The six tutorial prompt textures are assigned only in this case. Every
                        // other case leaves these fields holding whatever they last held.
                        tutPressA = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pressA");
                        tutPressB = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pressB");
                        tutPressX = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pressX");
                        tutPressY = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pressY");
                        tutPressRB = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pressRB");
                        tutThisHurts = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_thisHurts");

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // Vertical wrapping is on for the tutorial, unlike level -1 and the
                        // plateau levels.
                        bkgWrapVert = true;

                        // Only the top depth is set here, to 2. paralaxDepthBottom is not assigned
                        // in this case, so it keeps the value from before this call.
                        this.paralaxDepthTop = 2f;


                        break;
                    case 1:
                        // Plateau 1 has one behind layer and two in-front layers. From an empty
                        // list the collision layer lands at index 1 and the count is 4, and the
                        // _03 and _04 files follow in that order.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/01/lvl_plt1_01.lyr") };
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/01/lvl_plt1_02_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/01/lvl_plt1_03.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/01/lvl_plt1_04.lyr")};

                        // The plateau levels use separate breakable and pickup assets. The same
                        // pair is loaded again in cases 2 and 3.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_pickup");

                        // This assignment replaces only the Plateau01 button slot, using the same
                        // enum-cast indexing as the tutorial case.
                        btnLvls[(int)LevelSelectButton.levels.Plateau01] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt01");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        // As in most cases, the top parallax is nulled and the bottom one loaded,
                        // and only the bottom rectangle gets the new size.
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundParalax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;
                        // The bottom depth is 2 for this level, the same value plateau levels 2
                        // and 3 use.
                        this.paralaxDepthBottom = 2f;

                        break;
                    case 2:
                        // Plateau 2 puts two layers behind the collision layer. With an empty list
                        // the collision layer is at index 2, and the single in-front layer is at
                        // index 3.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/02/lvl_plt2_01.lyr"),
                                            TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/02/lvl_plt2_02.lyr")}; //The layers of the level, farthest back to front, collision will be set separate
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/02/lvl_plt2_03_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/02/lvl_plt2_04.lyr") };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_pickup");

                        // Only the Plateau02 button slot changes here.
                        btnLvls[(int)LevelSelectButton.levels.Plateau02] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt02");
                        // This uses the same static and parallax asset names as plateau 1, so the
                        // two levels show the same backgrounds.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundParalax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // Wrapping stays off and the bottom depth is 2, as in plateau 1.
                        bkgWrapVert = false;
                        this.paralaxDepthBottom = 2f;

                        break;
                    case 3:
                        // Plateau 3 repeats plateau 1's shape, with one behind and two in front,
                        // giving a count of 4 with the collision layer at index 1 from an empty
                        // list.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/03/lvl_plt3_01.lyr") };
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/03/lvl_plt3_02_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/03/lvl_plt3_03.lyr"),
                                            TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/1Platform/03/lvl_plt3_04.lyr")};

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\plt_pickup");

                        // Only the Plateau03 button slot is written.
                        btnLvls[(int)LevelSelectButton.levels.Plateau03] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlPlt03");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundParalax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // No vertical wrap. paralaxDepthTop is again left as it was before the
                        // call.
                        bkgWrapVert = false;


                        this.paralaxDepthBottom = 2f;


                        break;
                    case 4:
                        // Shooter 1 has two layers behind and two in front. From an empty list the
                        // order is indices 0 and 1 behind, 2 collision, then 3 and 4 in front, for
                        // a count of 5.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/01/lvl_sho1_01.lyr"),
                                            TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/01/lvl_sho1_02.lyr")};
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/01/lvl_sho1_03_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/01/lvl_sho1_04.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/01/lvl_sho1_05.lyr")};

                        // The shooter levels share their own breakable and pickup assets across
                        // cases 4, 5 and 6.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_pickup");

                        // Only the Shore01 button slot changes.
                        btnLvls[(int)LevelSelectButton.levels.Shore01] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlSho01");
                        // The war backgrounds loaded here are loaded again for PvP map 4.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_war_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_war_Paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;
                        // The bottom depth is 1.3, the value the RPG levels 7 and 8 also use.
                        this.paralaxDepthBottom = 1.3f;


                        break;
                    case 5:
                        // Shooter 2 has no behind layers, so the first loop runs zero times and
                        // the collision layer is the first entry appended. From an empty list it
                        // is at index 0, followed by three in-front layers, for a count of 4.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/02/lvl_sho2_01_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/02/lvl_sho2_02.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/02/lvl_sho2_03.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/02/lvl_sho2_04.lyr")};

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_pickup");

                        // Only the Shore02 button slot is written.
                        btnLvls[(int)LevelSelectButton.levels.Shore02] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlSho02");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        // The same parallax asset name is loaded into both the bottom and the top
                        // fields, so both rectangles get the same width and height.
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;
                        bkgParalaxTop = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxTop.Width = bkgParalaxTop.Width;
                        bkgRectParalaxTop.Height = bkgParalaxTop.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // Wrapping is on, and both depths are set: 2.5 for the bottom and 10 for
                        // the top. Only campaign 5 and 6 and PvP 3 and 5 assign both depths.
                        bkgWrapVert = true;
                        this.paralaxDepthBottom = 2.5f;
                        this.paralaxDepthTop = 10f;


                        break;
                    case 6:
                        // Shooter 3 also has no behind layers. The collision layer comes first at
                        // index 0, followed by two in-front layers, for a count of 3 from an empty
                        // list.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/03/lvl_sho3_01_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/03/lvl_sho3_02.lyr"),
                                                 TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/2Shooter/03/lvl_sho3_03.lyr")};

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\sho_pickup");

                        // Only the Shore03 button slot is written.
                        btnLvls[(int)LevelSelectButton.levels.Shore03] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlSho03");
                        // The red static background is paired with the shared space parallax,
                        // which again fills both the top and bottom fields.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_red_spaceStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;
                        bkgParalaxTop = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxTop.Width = bkgParalaxTop.Width;
                        bkgRectParalaxTop.Height = bkgParalaxTop.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // This case uses the same wrap flag and depths as shooter 2.
                        bkgWrapVert = true;
                        this.paralaxDepthBottom = 2.5f;
                        this.paralaxDepthTop = 10f;


                        break;
                    case 7:
                        // RPG 1 has two behind layers and one in front. From an empty list the
                        // collision layer is at index 2 and the count is 4.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/01/lvl_rpg1_01.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/01/lvl_rpg1_02.lyr")};
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/01/lvl_rpg1_03_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/01/lvl_rpg1_04.lyr")};

                        // The RPG block assets are loaded here and reused by levels 8 to 12.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // Only the RPGVillage01 button slot changes.
                        btnLvls[(int)LevelSelectButton.levels.RPGVillage01] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg01");
                        // These forest backgrounds use the same asset names as level -1 and PvP
                        // map 0.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_parallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // No wrap, and a bottom depth of 1.3.
                        bkgWrapVert = false;
                        this.paralaxDepthBottom = 1.3f;

                        break;
                    case 8:
                        // RPG 2 has one layer on each side of the collision layer, giving indices
                        // 0, 1 and 2 from an empty list.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/02/lvl_rpg2_01.lyr") };
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/02/lvl_rpg2_02_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/02/lvl_rpg2_03.lyr") };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // Only the RPGVillage02 button slot is written.
                        btnLvls[(int)LevelSelectButton.levels.RPGVillage02] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg02");
                        // The night forest pair is used here and again in PvP map 1.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_static_night");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_parallax_night");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // RPG 2 shares RPG 1's wrap flag and depth.
                        bkgWrapVert = false;
                        this.paralaxDepthBottom = 1.3f;


                        break;
                    case 9:
                        // RPG 3 has two behind layers, so the collision layer sits at index 2,
                        // with one in-front layer after it for a count of 4.
                        lvlLayersBehind = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/03/lvl_rpg3_01.lyr"),
                                             TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/03/lvl_rpg3_02.lyr")};
                        lvlCollisionLayer = TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/03/lvl_rpg3_03_collision.lyr");
                        lvlLayersInFront = new[] { TileSheetLayer.FromFile(this.ContentDisposable, "Content/Levels/4RPG/03/lvl_rpg3_04.lyr") };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // Only the RPGVillage03 button slot changes.
                        btnLvls[(int)LevelSelectButton.levels.RPGVillage03] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlRpg03");
                        // The sky backgrounds are loaded only in this case.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_sky_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_sky_paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // Wrapping is on, and the bottom depth is 1.5, a value no other case uses.
                        bkgWrapVert = true;
                        this.paralaxDepthBottom = 1.5f;
                        break;

                    case 10:
                        // Final 1 has one layer behind and two in front. The file names describe
                        // contents, but list order still comes only from which array each file
                        // sits in and its position there.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/7Final/01/lvl_FNL01_01Platforms.lyr")
                                          };
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/7Final/01/lvl_FNL01_02Collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/01/lvl_FNL01_03Ground.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/01/lvl_FNL01_04Geysers.lyr")
                                           };

                        // The final levels reuse the RPG block assets rather than loading their
                        // own.
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // Only the End01 button slot is written.
                        btnLvls[(int)LevelSelectButton.levels.End01] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlFin01");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin1_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin1_paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        // Wrapping is on and the bottom depth is 1.35. The same pair of values is
                        // repeated in levels 11 and 12 and in PvP map 6.
                        bkgWrapVert = true;

                        this.paralaxDepthBottom = 1.35f;


                        break;
                    case 11:
                        // Final 2 has one behind layer and three in-front layers. From an empty
                        // list the collision layer is at index 1 and the count is 5.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/7Final/02/lvl_final2_01.lyr")
                                          };
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/7Final/02/lvl_final2_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/02/lvl_final2_03.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/02/lvl_final2_04.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/02/lvl_final2_05.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // Only the End02 button slot changes.
                        btnLvls[(int)LevelSelectButton.levels.End02] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlFin02");
                        // The fin2 background pair is loaded here and again in level 12.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin2_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin2_paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = true;

                        this.paralaxDepthBottom = 1.35f;


                        break;
                    // Final 3 has one behind layer and two in-front layers, giving a count of 4
                    // from an empty list with the collision layer at index 1.
                    case 12:
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/7Final/03/lvl_final3_01.lyr")
                                          };
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/7Final/03/lvl_final3_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/03/lvl_final3_03.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/7Final/03/lvl_final3_04.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_breakable");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\rpg_pickup");

                        // This writes the End03 button slot even though the backgrounds below
                        // share level 11's asset names.
                        btnLvls[(int)LevelSelectButton.levels.End03] = ContentDisposable.Load<Texture2D>("Interface/LevelSelect/btnLvlFin03");
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin2_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin2_paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = true;

                        this.paralaxDepthBottom = 1.35f;


                        break;

                }
            } else {
                // PvP numbers run from 0 to 6, and any other value falls through with nothing
                // loaded. No PvP case writes btnLvls, and each one loads the same tut_pickup asset
                // into both block sprite fields.
                switch (Engine.CurrentLevel) {
                    case 0:
                        // PvP map 0 has two behind layers and one in front. From an empty list the
                        // collision layer is at index 2 and the count is 4.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/PvP/01/lvl_pvp1_01.lyr"),
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/PvP/01/lvl_pvp1_02.lyr")
                                          };
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/01/lvl_pvp1_03_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/01/lvl_pvp1_04.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The forest backgrounds match level -1, including a bottom depth of 1.3
                        // and no wrap.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_parallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;

                        this.paralaxDepthBottom = 1.3f;


                        break;
                    case 1:
                        // PvP map 1 has one layer on each side of the collision layer.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/PvP/02/lvl_pvp2_01.lyr")
                                          };
                        // The collision file is numbered _03 while _02 is placed in front of it.
                        // The list order comes from the arrays, not from the numbers in the file
                        // names.
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/02/lvl_pvp2_03_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/02/lvl_pvp2_02.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The night forest pair is reused from RPG 2.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_static_night");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_rpg_forest_parallax_night");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;

                        this.paralaxDepthBottom = 1.3f;


                        break;
                    case 2:
                        // PvP map 2 has no behind layers, so the collision layer is appended
                        // first. From an empty list the collision layer is at index 0, followed by
                        // the _01 file at index 1.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/03/lvl_pvp3_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/03/lvl_pvp3_01.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The plateau backgrounds are reused here with the plateau depth of 2 and
                        // no wrap.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_plt_backgroundParalax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;
                        this.paralaxDepthBottom = 2f;

                        break;
                    case 3:
                        // PvP map 3 has no behind layers. The collision layer comes first, then
                        // _01 and _03 in that order, for a count of 3 from an empty list.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/04/lvl_pvp4_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/04/lvl_pvp4_01.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/04/lvl_pvp4_03.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // This case loads the space backgrounds into both parallax fields and sets
                        // both depths, matching shooter 2.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;
                        bkgParalaxTop = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxTop.Width = bkgParalaxTop.Width;
                        bkgRectParalaxTop.Height = bkgParalaxTop.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = true;
                        this.paralaxDepthBottom = 2.5f;
                        this.paralaxDepthTop = 10f;

                        break;
                    case 4:
                        // PvP map 4 has one behind layer and two in front. From an empty list the
                        // collision layer is at index 1 and the count is 4.
                        lvlLayersBehind = new[]
                                          {
                                              TileSheetLayer.FromFile(this.ContentDisposable,
                                                                      "Content/Levels/PvP/05/lvl_pvp5_01.lyr")
                                          };
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/05/lvl_pvp5_03_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/05/lvl_pvp5_02.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/05/lvl_pvp5_04.lyr")
                                           };

                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The war backgrounds from shooter 1 are used here with the same depth of
                        // 1.3.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_war_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_war_Paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = false;

                        this.paralaxDepthBottom = 1.3f;


                        break;
                    case 5:
                        // PvP map 5 has the same layout as map 3: an empty behind array, the
                        // collision layer at index 0, then two in-front layers.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/06/lvl_pvp6_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/06/lvl_pvp6_01.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/06/lvl_pvp6_03.lyr")
                                           };
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");


                        // The red space static and the shared parallax fill both fields, as in
                        // shooter 3, with both depths set.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_red_spaceStatic");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;
                        bkgParalaxTop = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_sho_spaceParallax");
                        bkgRectParalaxTop.Width = bkgParalaxTop.Width;
                        bkgRectParalaxTop.Height = bkgParalaxTop.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = true;
                        this.paralaxDepthBottom = 2.5f;
                        this.paralaxDepthTop = 10f;

                        break;
                    case 6:
                        // PvP map 6 also has no behind layers. From an empty list the collision
                        // layer is at index 0, then _01 and _03, for a count of 3.
                        lvlLayersBehind = new TileSheetLayer[0];
                        lvlCollisionLayer =
                            TileSheetLayer.FromFile(this.ContentDisposable,
                                                    "Content/Levels/PvP/07/lvl_pvp7_02_collision.lyr");
                        lvlLayersInFront = new[]
                                           {
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/07/lvl_pvp7_01.lyr"),
                                               TileSheetLayer.FromFile(this.ContentDisposable,
                                                                       "Content/Levels/PvP/07/lvl_pvp7_03.lyr")
                                           };
                        sprBreakableBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");
                        sprPickupBlock = ContentDisposable.Load<Texture2D>("Sprites\\LevelSpecific\\tut_pickup");

                        // The fin1 backgrounds from final 1 are used here with the same wrap flag
                        // and bottom depth.
                        bkgStatic = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin1_static");
                        bkgRectStatic.Width = bkgStatic.Width;
                        bkgRectStatic.Height = bkgStatic.Height;
                        bkgParalaxTop = null;
                        bkgParalaxBottom = ContentDisposable.Load<Texture2D>("Backgrounds\\bkg_fin1_paralax");
                        bkgRectParalaxBottom.Width = bkgParalaxBottom.Width;
                        bkgRectParalaxBottom.Height = bkgParalaxBottom.Height;

                        for (int i = 0; i < lvlLayersBehind.Length; i++) {
                            tileSheetLayers.Add(lvlLayersBehind[i]);
                        }
                        tileSheetLayers.Add(lvlCollisionLayer);
                        for (int i = 0; i < lvlLayersInFront.Length; i++) {
                            tileSheetLayers.Add(lvlLayersInFront[i]);
                        }
                        bkgWrapVert = true;

                        this.paralaxDepthBottom = 1.35f;


                        break;
                }
            }


            // This loop runs after either switch, even when no case matched. tileSheetLayers is
            // not cleared anywhere in this method, so entries already in it before the call are
            // passed to WriteObjects as well. For example, a list holding 3 layers before loading
            // campaign level 1 ends with 7 entries, and WriteObjects is called 7 times, starting
            // with the 3 older ones.
            for (int i = 0; i < tileSheetLayers.Count; i++) {
                WriteObjects(tileSheetLayers[i]);
            }
            // Both flags are cleared only after every load and WriteObjects call has returned. If
            // any of them throws, the flags keep the values they had before the call.
            this.statScreen = false;
            gameOver = false;

        } //Loads the Layers
    }
}
