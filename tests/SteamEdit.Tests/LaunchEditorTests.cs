/*
 * Opens the launch editor on an app with two launch entries, edits the second, removes the first
 * and writes the editor's items back into the entry. It then checks the launch table that results.
 */
using System.IO;
using System.Windows.Forms;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class LaunchEditorTests
    {
        [Fact]
        public void EditedItemsReplaceTheLaunchTable()
        {
            string dir = Catalogue.NewSteamFolder();
            Catalogue.Load(Catalogue.Write(Path.Combine(dir, "appcache", "appinfo.vdf"), 0x07564428,
                new object[] { "appinfo", new object[] { "appid", 10,
                    "common", new object[] { "name", "Alpha", "type", "Game" },
                    "config", new object[] { "installdir", "Alpha", "launch", new object[] {
                        "0", new object[] { "executable", "a.exe", "description", "Play" },
                        "1", new object[] { "executable", "b.exe", "description", "Tools" } } } } }));
            var entry = Catalogue.Entry(10);

            // As MainWindow.OnBtnEditLaunch_Click joins the editor, after OK.
            using (var editor = new LaunchEditor(entry.Launches.Items, entry.InstallPath, entry.Name))
            {
                // Shown so its controls are created and react to selection changes.
                editor.Show();
                var list = (ListBox)editor.Controls["listLaunches"];
                list.SelectedIndex = 1;
                // Arguments typed while item 1 is selected stay with that item when the selection
                // moves on.
                editor.Controls["txtArguments"].Text = "-safe";
                list.SelectedIndex = 0;
                ((Button)editor.Controls["btnRemove"]).PerformClick();
                // After the removal only b.exe is left, and the rebuilt table stores it under key
                // 0.
                entry.Launches = new LaunchTable(editor.LaunchItems);
            }

            Assert.Equal("b.exe", entry.GetPropertyValue("", "appinfo", "config", "launch", "0", "executable"));
            Assert.Equal("Tools", entry.GetPropertyValue("", "appinfo", "config", "launch", "0", "description"));
            Assert.Equal("-safe", entry.GetPropertyValue("", "appinfo", "config", "launch", "0", "arguments"));
            Assert.Equal(1, entry.Launches.Count);
            Assert.True(entry.IsModified);
            Directory.Delete(dir, true);
        }
    }
}
