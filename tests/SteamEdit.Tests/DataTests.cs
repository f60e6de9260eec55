/*
 * Round-trips catalogues through SteamData. Each layout loads, saves and loads again with its
 * values intact. Completed and hidden marks are written into the file and removed again on load,
 * unless they are disabled. Stored edits in the mods file are applied again only when the
 * catalogue on disk no longer holds them. Broken files raise their own exceptions. Every test
 * writes a new catalogue.
 */
using System.IO;
using System.Linq;
using System.Text;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Two apps: app 10 with a sort title and an int property, and app 20 with only a name and
        /// a type.
        /// </summary>
        private static string Sample(uint version)
        {
            var dir = Catalogue.NewSteamFolder();
            return Catalogue.Write(Path.Combine(dir, "appcache", "appinfo.vdf"), version,
                Catalogue.App(10, "The Game", "game", "sortas", "Game, The", "openvrsupport", 1),
                Catalogue.App(20, "Editor", "application"));
        }

        [Theory]
        [InlineData(0x07564427u)]
        [InlineData(0x07564428u)]
        [InlineData(0x07564429u)]
        public void EachLayoutLoadsSavesAndLoadsAgain(uint version)
        {
            var path = Sample(version);
            Catalogue.Load(path);
            Assert.Equal(new[] { 10, 20 }, SteamData.AppInfoData.Entries.Select(e => e.ID));
            SteamData.Save();

            Catalogue.Load(path);
            var game = Catalogue.Entry(10);
            // The entry keeps the layout version it was read from, which shows Save wrote the same
            // layout back.
            Assert.Equal(version, game.AppInfoVersion);
            Assert.Equal("The Game", game.Name);
            Assert.Equal("Game, The", game.SortAs);
            Assert.Equal(AppInfoEntryType.Game, game.Type);
            // GetPropertyValue takes a default first, here 0; reading 1 shows the stored int came
            // back.
            Assert.Equal(1, game.GetPropertyValue(0, "appinfo", "common", "openvrsupport"));
            Assert.Equal(AppInfoEntryType.Application, Catalogue.Entry(20).Type);
            // Loading an unchanged saved file leaves nothing to save.
            Assert.False(SteamData.NeedsSave);
        }

        [Fact]
        public void MarksAreWrittenToDiskAndStrippedOnLoad()
        {
            var path = Sample(0x07564429);
            Catalogue.Load(path);
            Catalogue.Entry(10).Name = "Renamed";
            Catalogue.Entry(10).IsCompleted = true;
            Catalogue.Entry(20).IsHidden = true;
            Assert.True(SteamData.NeedsSave);
            SteamData.Save();

            var text = Encoding.UTF8.GetString(File.ReadAllBytes(path));
            // The NUL after the suffix shows that the suffix ends the stored name string.
            Assert.Contains("Renamed" + SteamData.CompletedSuffix + "\0", text);
            // A hidden app's type is stored with hidden_ in front of it.
            Assert.Contains("hidden_application\0", text);

            Catalogue.Load(path);
            Assert.Equal("Renamed", Catalogue.Entry(10).Name);
            Assert.True(Catalogue.Entry(10).IsCompleted);
            Assert.True(Catalogue.Entry(20).IsHidden);
            Assert.Equal(AppInfoEntryType.Application, Catalogue.Entry(20).Type);
        }

        [Fact]
        public void MarksAreLeftOutWhenDisabled()
        {
            var path = Sample(0x07564428);
            // Both marks are turned off at load, so setting them changes nothing that is written.
            Catalogue.Load(path, completed: false, hidden: false);
            Catalogue.Entry(10).IsCompleted = true;
            Catalogue.Entry(20).IsHidden = true;
            SteamData.Save();

            var text = Encoding.UTF8.GetString(File.ReadAllBytes(path));
            Assert.DoesNotContain(SteamData.CompletedSuffix, text);
            Assert.DoesNotContain("hidden_", text);
        }

        [Fact]
        public void ModsAreReappliedOnlyWhenTheCatalogueLacksThem()
        {
            var path = Sample(0x07564429);
            var original = File.ReadAllBytes(path);
            Catalogue.Load(path);
            Catalogue.Entry(20).Name = "Paint";
            Catalogue.Entry(20).SetPropertyValue(PropertyType.String, "full", "appinfo", "common", "controller_support");
            SteamData.Save();
            Assert.True(File.Exists(SteamData.ModInfoPath));

            // The saved catalogue already holds the edits.
            Catalogue.Load(path);
            // The loaded file already holds the edits, so nothing is applied again, yet app 20 is
            // still known as modified from the mods file.
            Assert.False(SteamData.NeedsSave);
            Assert.True(Catalogue.Entry(20).IsModified);

            // Steam rewrote the catalogue: the edits are applied again and wait to be saved.
            File.WriteAllBytes(path, original);
            Catalogue.Load(path);
            // Applying the edits again changed the loaded data, so it needs saving.
            Assert.True(SteamData.NeedsSave);
            Assert.Equal("Paint", Catalogue.Entry(20).Name);
            Assert.Equal("full", Catalogue.Entry(20).GetPropertyValue("none", "appinfo", "common", "controller_support"));
            Assert.False(Catalogue.Entry(10).IsModified);
        }

        [Fact]
        public void BadFilesRaiseTheirErrors()
        {
            var dir = Catalogue.NewSteamFolder();
            var unknown = Path.Combine(dir, "appcache", "appinfo.vdf");
            // Read little-endian, the first four bytes give 0x01020304, which matches none of the
            // three layouts.
            File.WriteAllBytes(unknown, new byte[] { 4, 3, 2, 1, 0, 0, 0, 0 });
            var ex = Assert.Throws<UnknownAppInfoVersionException>(() => Catalogue.Load(unknown));
            Assert.Equal(0x01020304u, ex.AppInfoVersion);

            var truncated = Sample(0x07564428);
            var bytes = File.ReadAllBytes(truncated);
            // Cutting 30 bytes removes the closing zero appid and the end of app 20's table, so
            // the reader runs out of data.
            File.WriteAllBytes(truncated, bytes.Take(bytes.Length - 30).ToArray());
            Assert.Throws<AppInfoLoadException>(() => Catalogue.Load(truncated));
        }
    }
}
