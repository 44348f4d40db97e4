/*
 * Collects every asset name the game's source and level layers refer to and loads each one through
 * a ContentManager built on the shared game fixture's services. AssetsTheCodeLoads pairs each name
 * with the type to load it as, and the single test switches on that type and gathers every
 * failure. It then asserts that enough names were found and that none failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LevelEngine;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Tests
{
    [Collection("Game1")]
    public class ContentTests : IClassFixture<GameFixture>
    {
        ContentManager content;

        public ContentTests(GameFixture fixture)
        {
            // Names are loaded relative to a Content folder, and the fixture game's services
            // provide the graphics device that texture loading needs.
            content = new ContentManager(fixture.Game.Services, "Content");
        }

        static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            // Climbs one folder at a time from the test binary's folder until it reaches the one
            // holding Plague.slnx.
            while (!File.Exists(Path.Combine(dir, "Plague.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        // Every Load<T>("name") and loadDialog("name") in the game's code, spelled as the code spells it
        // (backslashes included), plus the tile sheet named on the first line of each level layer.
        static List<KeyValuePair<string, string>> AssetsTheCodeLoads()
        {
            string root = RepoRoot();
            List<KeyValuePair<string, string>> assets = new List<KeyValuePair<string, string>>();
            // Groups 1 to 3 capture a Load<T> call's type, an optional @ and the name, and group 4
            // captures a loadDialog name. A regular literal written in the source as a\\b means
            // a\b at run time, so its doubled backslashes are halved below, while a verbatim @
            // literal is kept as written.
            Regex load = new Regex("Load<(\\w+)>\\((@?)\"([^\"]+)\"\\)|loadDialog\\(\"([^\"]+)\"");
            foreach (string dir in new[] { "LevelEngine/src", "Plague" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(root, dir), "*.cs", SearchOption.AllDirectories))
                {
                    foreach (Match m in load.Matches(File.ReadAllText(file)))
                    {
                        // Only loadDialog matches fill group 4, and those names are loaded as
                        // Script.
                        if (m.Groups[4].Success)
                            assets.Add(new KeyValuePair<string, string>("Script", m.Groups[4].Value));
                        else
                            assets.Add(new KeyValuePair<string, string>(m.Groups[1].Value,
                                m.Groups[2].Value == "@" ? m.Groups[3].Value : m.Groups[3].Value.Replace("\\\\", "\\")));
                    }
                }
            }
            string levels = Path.Combine(root, "Plague/Content/Levels");
            if (Directory.Exists(levels))
            {
                foreach (string file in Directory.GetFiles(levels, "*.lyr", SearchOption.AllDirectories))
                {
                    // An empty .lyr file falls back to none, and none means the layer needs no
                    // tile sheet.
                    string sheet = (File.ReadLines(file).FirstOrDefault() ?? "none").Trim();
                    if (sheet != "none")
                        assets.Add(new KeyValuePair<string, string>("Texture2D", sheet));
                }
            }
            return assets;
        }

        [Fact]
        public void EveryAssetTheCodeLoadsLoadsThroughContentManager()
        {
            List<KeyValuePair<string, string>> assets = AssetsTheCodeLoads();
            List<string> failed = new List<string>();
            foreach (KeyValuePair<string, string> asset in assets)
            {
                try
                {
                    object loaded = null;
                    // Any type name the switch does not list leaves loaded null, so it is reported
                    // as a failure rather than skipped.
                    switch (asset.Key)
                    {
                        case "Texture2D":
                            Texture2D texture = content.Load<Texture2D>(asset.Value);
                            // A texture counts as loaded only in Color surface format, and any
                            // other format is recorded as a failure.
                            if (texture.Format == SurfaceFormat.Color)
                                loaded = texture;
                            break;
                        case "SoundEffect": loaded = content.Load<SoundEffect>(asset.Value); break;
                        case "Song": loaded = content.Load<Song>(asset.Value); break;
                        case "SpriteFont": loaded = content.Load<SpriteFont>(asset.Value); break;
                        case "Script": loaded = content.Load<Script>(asset.Value); break;
                    }
                    if (loaded == null)
                        failed.Add(asset.Key + " " + asset.Value);
                }
                catch (Exception e)
                {
                    // Catching per asset lets every missing or broken file be listed in a single
                    // run.
                    failed.Add(asset.Key + " " + asset.Value + ": " + e.Message);
                }
            }
            // This keeps an empty failure list from passing when the scan found few or no names.
            Assert.True(assets.Count > 400);
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        }
    }
}
