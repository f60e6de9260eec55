/*
 * Copies the built program and a sample catalogue into a temporary tree, points Settings.xml at
 * that catalogue, and runs the program twice with --autofix. The first run finds no stored
 * changes. Then a rename is saved through SteamData into mods.dat beside the program, and the
 * untouched catalogue is copied back over the saved one. The second run must apply the rename
 * again to the file on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class AutofixTests
    {
        // Runs the built program as a user does: mono SteamEdit.exe --autofix, and returns what it
        // added to log.txt.
        static string RunAutofix(string programDir)
        {
            string logPath = Path.Combine(programDir, "log.txt");
            // Deleted first so the returned text holds only this run's log.
            File.Delete(logPath);
            var info = new ProcessStartInfo("mono", "SteamEdit.exe --autofix")
            {
                WorkingDirectory = programDir,
                UseShellExecute = false,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The program must exit within 60 seconds or the test fails.
            using (var p = Process.Start(info))
                Assert.True(p.WaitForExit(60000));
            return File.ReadAllText(logPath);
        }

        [Fact]
        public void AutofixAppliesStoredChangesOnlyWhenSteamRewroteTheCatalogue()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string tmp = Path.Combine(Path.GetTempPath(), "autofix-" + Guid.NewGuid().ToString("N"));
            string programDir = Path.Combine(tmp, "program");
            string appInfoPath = Path.Combine(tmp, "steam", "appcache", "appinfo.vdf");
            Directory.CreateDirectory(programDir);
            Directory.CreateDirectory(Path.GetDirectoryName(appInfoPath));
            // Takes every DLL and every file whose name contains SteamEdit.exe, so the copied
            // program finds its assemblies.
            foreach (var f in Directory.GetFiles(baseDir).Where(n => n.EndsWith(".dll") || n.Contains("SteamEdit.exe")))
                File.Copy(f, Path.Combine(programDir, Path.GetFileName(f)));
            File.Copy(Path.Combine(baseDir, "appinfo.vdf"), appInfoPath);
            File.WriteAllText(Path.Combine(programDir, "Settings.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><AppInfoPath>" + appInfoPath + "</AppInfoPath></Settings>");

            try
            {
                Assert.Contains("No data changes, so nothing to do!", RunAutofix(programDir));

                // Store a rename in mods.dat, then put Steam's own catalogue back as Steam does.
                var props = new SteamDataInitProps { AppInfoPath = appInfoPath, DataDirectory = programDir };
                // DataDirectory is the program folder, so mods.dat is written where the copied
                // program reads it.
                SteamData.Initialize(ref props);
                SteamData.AppInfoData.Entries.First(e => e.ID == 10).Name = "Renamed Tactics";
                SteamData.Save();
                File.Copy(Path.Combine(baseDir, "appinfo.vdf"), appInfoPath, true);

                Assert.Contains("Changes detected, applying!", RunAutofix(programDir));
                // Loads the file afresh, so the name comes from what the second run wrote.
                Assert.Equal("Renamed Tactics", AppInfoFactory.Load(appInfoPath).Entries.First(e => e.ID == 10).Name);
            }
            finally
            {
                Directory.Delete(tmp, true);
            }
        }
    }
}
