/*
 * Checks the game's content in two ways. First, each of the 34 level files is loaded and its
 * declared object counts are checked against its spawn arrays. Second, every .cs file in the
 * game's src folder is scanned with regular expressions for asset names and sound cues, and each
 * one is loaded through a ContentManager built on a running game's services. SourceFolder finds
 * that folder by walking up from the test output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// The content the game reads: every level file the menus open, and every asset and cue the
    /// game's sources name, loaded the way the game loads them.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// The 34 level paths, in the form SetupScreen and SetupMultiplayerScreen pass them.
        /// </summary>
        static IEnumerable<string> LevelPaths()
        {
            // There are 4 + 21 + 9 = 34 paths. Each "\\" in these literals is a single backslash
            // in the path.
            for (int i = 1; i <= 4; i++)
                yield return "Tuts\\lvl" + i + ".txt";
            for (int i = 1; i <= 21; i++)
                yield return "Campaign\\lvl" + i + ".txt";
            for (int i = 1; i <= 9; i++)
                yield return "Multiplayer\\lvl" + i + ".txt";
        }

        [Fact]
        public void EveryLevelLoadsWithCountsThatFitItsArrays()
        {
            foreach (string path in LevelPaths())
            {
                Level level = Level.LoadLevelInformation(path);
                Assert.False(string.IsNullOrEmpty(level.levelName), path);
                // Fits fails when a level's count line and the number of spawns it lists disagree.
                Fits(path, "players", level.numberOfPlayers, level.playerSpawns);
                Fits(path, "ports", level.numberOfPorts, level.portSpawns);
                Fits(path, "hunters", level.numberOfHunters, level.hunterSpawns);
                Fits(path, "enraging hunters", level.numberOfEnragingHunters, level.enragingHunterSpawns);
                Fits(path, "merchants", level.numberOfMerchants, level.merchantSpawns);
                Fits(path, "armada", level.numberOfArmada, level.armadaSpawns);
                Fits(path, "nautilus", level.numberOfNautilus, level.nautilusSpawns);
                // Multiplayer takes one spawn per joined pad, up to four.
                if (path.StartsWith("Multiplayer"))
                    Assert.True(level.playerSpawns.Length == 4, path + ": needs 4 player spawns");
            }
        }

        static void Fits(string path, string what, int count, Array spawns)
        {
            // The message names the file, the kind of object and both numbers, so a failure shows
            // which level to fix.
            Assert.True(count == spawns.Length, path + ": " + what + " count " + count + ", spawns " + spawns.Length);
        }

        [Fact]
        public void EveryAssetAndCueTheSourcesNameLoads()
        {
            // All the sources are joined into one string, so each regex below searches every file
            // at once.
            string sources = string.Join("\n", Directory.GetFiles(SourceFolder(), "*.cs").Select(File.ReadAllText));

            // Load<T>("literal"), Load<T>(Constant) with a const string, and particle texture names.
            List<KeyValuePair<string, string>> assets = new List<KeyValuePair<string, string>>();
            // Captures the type, an optional @ and the literal. A regular literal's "\\" is turned
            // into "\", so the source text Models\\x becomes the path Models\x, while a verbatim
            // literal is kept as written.
            foreach (Match m in Regex.Matches(sources, @"Load\s*<\s*(\w+)\s*>\s*\(\s*(@?)""([^""]*)""\s*\)"))
                assets.Add(Asset(m.Groups[1].Value, m.Groups[2].Value == "@" ? m.Groups[3].Value : m.Groups[3].Value.Replace(@"\\", @"\")));
            foreach (Match m in Regex.Matches(sources, @"Load\s*<\s*(\w+)\s*>\s*\(\s*(\w+)\s*\)"))
            {
                // For a Load with an identifier argument, the first "const string" of that name
                // anywhere in the sources gives the path. Identifiers with no such const are
                // skipped.
                Match constant = Regex.Match(sources, @"const string " + m.Groups[2].Value + @"\s*=\s*""([^""]*)""");
                if (constant.Success)
                    assets.Add(Asset(m.Groups[1].Value, constant.Groups[1].Value.Replace(@"\\", @"\")));
            }
            foreach (Match m in Regex.Matches(sources, @"TextureName\s*=\s*""([^""]+)"""))
                assets.Add(Asset("Texture2D", m.Groups[1].Value));
            // Guards against the regexes quietly matching almost nothing.
            Assert.True(assets.Count > 50, "found only " + assets.Count + " asset names");

            using (GameDriver g = new GameDriver())
            {
                g.Frames(1);
                ContentManager content = new ContentManager(g.Game.Services, "Content");
                // Distinct compares both type and name, so an asset loaded as two types is checked
                // once for each.
                foreach (KeyValuePair<string, string> asset in assets.Distinct())
                {
                    switch (asset.Key)
                    {
                        case "Model": Assert.NotNull(content.Load<Model>(asset.Value)); break;
                        case "Texture2D": Assert.NotNull(content.Load<Texture2D>(asset.Value)); break;
                        case "SpriteFont": Assert.NotNull(content.Load<SpriteFont>(asset.Value)); break;
                        case "Effect": Assert.NotNull(content.Load<Effect>(asset.Value)); break;
                        default: throw new InvalidOperationException("unexpected type " + asset.Key + " for " + asset.Value);
                    }
                }

                // Each level's terrain with its height map and radar, and the multiplayer border.
                foreach (string terrainName in LevelPaths().Select(p => Level.LoadLevelInformation(p).terrainName).Distinct())
                {
                    Assert.NotNull(new Terrain(content, terrainName).heightMapInfo);
                    Assert.NotNull(content.Load<Texture2D>("HeightMaps\\radar" + terrainName));
                }
                Assert.NotNull(new Terrain(content, "border").heightMapInfo);

                // Every cue the sources get or play is in the sound bank (GetCue throws otherwise).
                foreach (Match m in Regex.Matches(sources, @"(?:PlayCue|GetCue)\(""([^""]+)""\)"))
                    Assert.NotNull(g.Screens.soundBank.GetCue(m.Groups[1].Value));
            }
        }

        static KeyValuePair<string, string> Asset(string type, string name)
        {
            return new KeyValuePair<string, string>(type, name);
        }

        /// <summary>
        /// The game's source folder, found by walking up from the test's output folder.
        /// </summary>
        static string SourceFolder()
        {
            // Climbs one directory at a time until a directory holds src/Solrizo.csproj. Passing
            // the root makes Parent null, which ends the loop and leads to the throw below.
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "src", "Solrizo.csproj")))
                    return Path.Combine(dir.FullName, "src");
            }
            throw new DirectoryNotFoundException("src/Solrizo.csproj not found above " + AppContext.BaseDirectory);
        }
    }
}
