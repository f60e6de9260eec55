/*
 * Drives MainWindow on written catalogues. It covers finding the catalogue through Settings, the
 * registry or a file dialog, and filtering, sorting, drawing and paging the app list. It also
 * covers renames and sort titles, hidden and completed marks, and saving with its hashes, mods
 * backup and question on close. Save-and-refresh is tested with a steam.exe built for the test.
 * Answer replies to modal forms from a timer, while All and Click find controls anywhere in a
 * form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class MainWindowTests
    {
        private static string Sample(uint version, params object[][] apps)
        {
            return Catalogue.Write(Path.Combine(Catalogue.NewSteamFolder(), "appcache", "appinfo.vdf"), version, apps);
        }

        private static string[] Names(MainWindow w)
        {
            // The items as the list shows them, in order, through ToString.
            return Window.Control<ComboBox>(w, "appSelection").Items.Cast<object>().Select(o => o.ToString()).ToArray();
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Every control below c, each parent before its children.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>
        /// Answers every modal form that opens with the given function, from a Forms timer, while
        /// the test thread waits in the form's modal loop.
        /// </summary>
        private static Timer Answer(Action<Form> answer)
        {
            // Each tick answers every visible modal form; the caller disposes the timer when done,
            // which stops it.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    answer(form);
            };
            timer.Start();
            return timer;
        }

        private static void Click(Form form, string button)
        {
            // The first button with that text anywhere in the form, however deep.
            All(form).OfType<Button>().First(x => x.Text == button).PerformClick();
        }

        [Fact]
        public void FindsTheCatalogueInSettingsThenRegistryElseAsksForIt()
        {
            var inSettings = Sample(0x07564429, Catalogue.App(10, "A", "game"));
            var inRegistry = Sample(0x07564427, Catalogue.App(20, "B", "game"));
            var init = typeof(MainWindow).Assembly.GetType("SteamEdit.Program").GetMethod("InitializeSteamData", BindingFlags.NonPublic | BindingFlags.Static);
            // InitializeSteamData is private and static; it gets no AppInfoPath, so it must find
            // the catalogue itself.
            Func<bool> load = () => (bool)init.Invoke(null, new object[] { new SteamDataInitProps { DataDirectory = Path.GetDirectoryName(inSettings) }, true, false });
            var settings = Common.Settings.Default;
            var oldPath = settings.AppInfoPath;
            try
            {
                settings.AppInfoPath = inSettings;
                Assert.True(load());
                // A path in Settings is used first.
                Assert.Equal(inSettings, SteamData.AppInfoPath);

                // SteamPath is the Steam folder; the catalogue is found at appcache/appinfo.vdf
                // inside it, and the path found is stored in Settings.
                using (var key = Registry.CurrentUser.CreateSubKey("Software\\Valve\\Steam"))
                    key.SetValue("SteamPath", Path.GetDirectoryName(Path.GetDirectoryName(inRegistry)));
                settings.AppInfoPath = "";
                Assert.True(load());
                Assert.Equal(inRegistry, SteamData.AppInfoPath);
                Assert.Equal(inRegistry, settings.AppInfoPath);

                // Nothing in Settings nor the registry: the default folder has no catalogue, so
                // the error with its details is shown, then the file dialog picks one.
                using (var key = Registry.CurrentUser.CreateSubKey("Software\\Valve\\Steam"))
                    key.DeleteValue("SteamPath");
                settings.AppInfoPath = "";
                string details = null;
                using (Answer(f =>
                {
                    if (f is Common.MessageBoxWithDetails)
                    {
                        details = string.Join("|", All(f).Select(c => c.Text));
                        Click(f, "OK");
                        return;
                    }
                    // The file dialog's name box holds a name ending in appinfo.vdf; the path of
                    // the first catalogue is typed there and opened.
                    All(f).OfType<ComboBox>().First(c => c.Text.EndsWith("appinfo.vdf")).Text = inSettings;
                    Click(f, "Open");
                }))
                    Assert.True(load());
                // The error names the default place it looked.
                Assert.Contains(Path.Combine("Steam", "appcache", "appinfo.vdf"), details);
                Assert.Equal(inSettings, SteamData.AppInfoPath);
            }
            finally
            {
                // Removes the key the test made, even when an assertion failed.
                Registry.CurrentUser.DeleteSubKeyTree("Software\\Valve\\Steam", false);
                settings.AppInfoPath = oldPath;
                settings.Save();
            }
        }

        [Fact]
        public void ListsFilteredAppsByTitleDrawsTheirMarksAndPagesThroughThem()
        {
            var path = Sample(0x07564429,
                Catalogue.App(10, "The Zebra", "game"),
                Catalogue.App(20, "Banana", "game", "sortas", "Zz"),
                Catalogue.App(30, "Apple", "application"),
                Catalogue.App(40, "Mango", "dlc"));
            var oldFilters = Common.Settings.Default.Filters;
            // Games and applications only, so the dlc Mango is left out at first.
            Common.Settings.Default.Filters = AppInfoEntryType.Game | AppInfoEntryType.Application;
            try
            {
                using (var w = Window.Open(path))
                {
                    // Ordered by sort title: Banana sorts as Zz, so it comes after The Zebra.
                    Assert.Equal(new[] { "Apple", "The Zebra", "Banana" }, Names(w));
                    Window.Control<CheckBox>(w, "filterDlc").Checked = true;
                    Assert.Equal(new[] { "Apple", "Mango", "The Zebra", "Banana" }, Names(w));
                    // The filter change is saved to Settings.xml at once.
                    Assert.Contains("DLC", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml")));

                    // A row for Mango, plain and then with all three marks: the marks take the
                    // three slots at the right, the type icon the one at the left.
                    var list = Window.Control<ComboBox>(w, "appSelection");
                    var draw = w.GetType().GetMethod("OnAppSelection_DrawItem", BindingFlags.Instance | BindingFlags.NonPublic);
                    Func<Bitmap> row = () =>
                    {
                        var bmp = new Bitmap(300, 20);
                        using (var g = Graphics.FromImage(bmp))
                            draw.Invoke(w, new object[] { list, new DrawItemEventArgs(g, list.Font, new Rectangle(0, 0, 300, 20), 1, DrawItemState.None, Color.Black, Color.White) });
                        return bmp;
                    };
                    var plain = row();
                    Catalogue.Entry(40).IsCompleted = true;
                    Catalogue.Entry(40).IsHidden = true;
                    var marked = row();
                    // The pixel 10 from the left is not background, so the type icon is there.
                    Assert.NotEqual(Color.White.ToArgb(), plain.GetPixel(10, 10).ToArgb());
                    // Points 13, 33 and 53 pixels from the right edge, one in each mark slot, 20
                    // pixels apart.
                    foreach (var x in new[] { 300 - 13, 300 - 33, 300 - 53 })
                        Assert.NotEqual(plain.GetPixel(x, 10), marked.GetPixel(x, 10));

                    // PageDown and PageUp as the keyboard sends them to the focused list.
                    list.SelectedIndex = 0;
                    var key = typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.Instance | BindingFlags.NonPublic);
                    // 0x100 is WM_KEYDOWN; ProcessKeyMessage takes it through the same path as a
                    // real key press.
                    Action<Keys> press = k => key.Invoke(list, new object[] { Message.Create(list.Handle, 0x100, (IntPtr)k, IntPtr.Zero) });
                    press(Keys.PageDown);
                    press(Keys.PageDown);
                    // From Apple at index 0, two PageDowns end at The Zebra, index 2, and one
                    // PageUp comes back to Mango, index 1.
                    Assert.Equal("The Zebra", list.Text);
                    press(Keys.PageUp);
                    Assert.Equal("Mango", list.Text);

                    // With every filter off the list is empty, and PageUp leaves it so.
                    foreach (var filter in new[] { "filterGame", "filterApplication", "filterDlc" })
                        Window.Control<CheckBox>(w, filter).Checked = false;
                    // PageUp on an empty list must not throw.
                    press(Keys.PageUp);
                    Assert.Empty(Names(w));
                }
            }
            finally
            {
                Common.Settings.Default.Filters = oldFilters;
                Common.Settings.Default.Save();
            }
        }

        [Fact]
        public void RenameResortsOnlyAppsWithoutTheirOwnSortTitle()
        {
            var path = Sample(0x07564429,
                Catalogue.App(10, "Beta", "game"),
                Catalogue.App(20, "Gamma", "game", "sortas", "Alpha"),
                Catalogue.App(30, "Delta", "game"));
            using (var w = Window.Open(path))
            {
                var list = Window.Control<ComboBox>(w, "appSelection");
                var name = Window.Control<TextBox>(w, "textGameName");
                // Gamma sorts as Alpha, so it leads; Beta and Delta sort by their names.
                Assert.Equal(new[] { "Gamma", "Beta", "Delta" }, Names(w));
                list.SelectedIndex = 1;
                name.Text = "Zeta";
                // Beta, renamed Zeta, moves to the end because its name is its sort title.
                Assert.Equal(new[] { "Gamma", "Delta", "Zeta" }, Names(w));
                Assert.Equal("Zeta", Catalogue.Entry(10).Name);
                list.SelectedIndex = 0;
                name.Text = "Omega";
                // Gamma keeps its own sort title Alpha, so renaming it to Omega leaves it first
                // and still selected.
                Assert.Equal(new[] { "Omega", "Delta", "Zeta" }, Names(w));
                Assert.Equal("Omega", list.Text);
            }
        }

        [Fact]
        public void SortAsBoxSetsTheSortTitle()
        {
            var path = Sample(0x07564429, Catalogue.App(10, "Beta", "game"), Catalogue.App(20, "Delta", "game"));
            using (var w = Window.Open(path))
            {
                var sortAs = Window.Control<TextBox>(w, "textSortAs");
                // With no sort title, the box shows the name.
                Assert.Equal("Beta", sortAs.Text);
                sortAs.Text = "The Epsilon";
                // Sorted as The Epsilon, app 10 now follows Delta.
                Assert.Equal(new[] { "Delta", "Beta" }, Names(w));
                Assert.True(Catalogue.Entry(10).HasSortAs);
                Assert.Equal("The Epsilon", Catalogue.Entry(10).SortAs);
                sortAs.Text = "";
                Assert.Equal(new[] { "Beta", "Delta" }, Names(w));
                // An empty box removes the sort title, so the app sorts by its name again.
                Assert.False(Catalogue.Entry(10).HasSortAs);
            }
        }

        [Fact]
        public void HiddenAndCompletedBoxesMarkTheSavedCatalogue()
        {
            var path = Sample(0x07564429, Catalogue.App(10, "Beta", "game"));
            using (var w = Window.Open(path))
            {
                Window.Control<CheckBox>(w, "checkHidden").Checked = true;
                Window.Control<CheckBox>(w, "checkCompleted").Checked = true;
                Window.Invoke(w, "OnBtnSave_Click");
            }
            var text = File.ReadAllText(path);
            // On disk the name carries the completed suffix and the type carries the hidden_
            // prefix.
            Assert.Contains("Beta" + SteamData.CompletedSuffix + "\0", text);
            Assert.Contains("hidden_game\0", text);

            using (var w = Window.Open(path))
            {
                // On reload the marks are removed from the name and the type and shown in the
                // boxes instead.
                Assert.Equal("Beta", Window.Control<TextBox>(w, "textGameName").Text);
                Assert.Equal(AppInfoEntryType.Game, Catalogue.Entry(10).Type);
                Assert.True(Window.Control<CheckBox>(w, "checkHidden").Checked);
                Window.Control<CheckBox>(w, "checkHidden").Checked = false;
                Window.Control<CheckBox>(w, "checkCompleted").Checked = false;
                Window.Invoke(w, "OnBtnSave_Click");
            }
            text = File.ReadAllText(path);
            Assert.DoesNotContain(SteamData.CompletedSuffix, text);
            // Clearing both boxes and saving writes the name and the type back plain.
            Assert.DoesNotContain("hidden_", text);
        }

        [Fact]
        public void SaveWritesTheLayoutReadWithNewHashesAndModsAndAsksBeforeClosing()
        {
            var path = Sample(0x07564428, Catalogue.App(10, "Beta", "game"));
            var w = Window.Open(path);
            var title = w.Text;
            Window.Control<TextBox>(w, "textGameName").Text = "Gamma";
            // An unsaved edit adds ** to the title, and saving removes it.
            Assert.Equal(title + " **", w.Text);
            Window.Invoke(w, "OnBtnSave_Click");
            Assert.Equal(title, w.Text);

            // Header, then appid, size, 16 bytes, text hash, change number, binary hash, table.
            var bytes = File.ReadAllBytes(path);
            Assert.Equal(0x07564428u, BitConverter.ToUInt32(bytes, 0));
            int size = BitConverter.ToInt32(bytes, 12);
            // The body starts at 16; the binary hash sits at body offset 16 + 20 + 4 = 40 and the
            // table at 60, so the table is the size less 60 bytes.
            var table = bytes.Skip(16 + 60).Take(size - 60).ToArray();
            Assert.Equal(new SHA1Managed().ComputeHash(table), bytes.Skip(16 + 40).Take(20).ToArray());
            Assert.Contains("Gamma\0", Encoding.UTF8.GetString(table));
            var mods = File.ReadAllBytes(SteamData.ModInfoPath);
            // The saved mods file starts with the int 6.
            Assert.Equal(6, BitConverter.ToInt32(mods, 0));

            Window.Control<TextBox>(w, "textGameName").Text = "Delta";
            Window.Invoke(w, "OnBtnSave_Click");
            // Each save first keeps the previous mods file as .bak, so the backup matches the
            // first save's bytes.
            Assert.Equal(mods, File.ReadAllBytes(SteamData.ModInfoPath + ".bak"));

            // Closing with an unsaved edit: Cancel keeps the window, Yes saves and closes; where
            // saving fails, the error is shown and the window stays.
            Window.Control<TextBox>(w, "textGameName").Text = "Epsilon";
            // The timer reads answer on every tick, so changing it between closes changes the
            // reply.
            string answer = "Cancel", buttons = null;
            var failed = false;
            using (Answer(f =>
            {
                // Any form other than the save question is the save error; it is confirmed and
                // noted.
                if (f.Text != "Save First?")
                {
                    failed = true;
                    Click(f, "OK");
                    return;
                }
                buttons = string.Join(",", All(f).OfType<Button>().Select(b => b.Text));
                Click(f, answer);
            }))
            {
                // Cancel keeps the window open.
                w.Close();
                Assert.False(w.IsDisposed);
                answer = "Yes";
                var appcache = Path.GetDirectoryName(path);
                // With the appcache folder moved away, the save after Yes fails, so the error
                // shows and the window stays.
                Directory.Move(appcache, appcache + "-gone");
                w.Close();
                Assert.False(w.IsDisposed);
                Assert.True(failed);
                Directory.Move(appcache + "-gone", appcache);
                // With the folder back, Yes saves and the window closes.
                w.Close();
            }
            Assert.True(w.IsDisposed);
            Assert.Equal("Yes,No,Cancel", buttons);
            Assert.Contains("Epsilon\0", File.ReadAllText(path));
        }

        [Fact]
        public void SaveAndRefreshClosesSteamSavesAndStartsItAgain()
        {
            var path = Sample(0x07564429, Catalogue.App(10, "Beta", "game"));
            var steamDir = Path.GetDirectoryName(Path.GetDirectoryName(path));
            var steamLog = Path.Combine(steamDir, "steam.log");
            // Builds steam.exe from steam.c with gcc into the Steam folder, from which the program
            // starts it again.
            using (var gcc = Process.Start("gcc", "-o \"" + Path.Combine(steamDir, "steam.exe") + "\" \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "steam.c") + "\""))
                gcc.WaitForExit();
            // Waits up to 10 seconds for steam.log to reach the given number of lines; each start
            // of steam.exe is expected to add one.
            Func<int, bool> logged = lines => System.Threading.SpinWait.SpinUntil(() => File.Exists(steamLog) && File.ReadAllLines(steamLog).Length == lines, 10000);
            var steam = Process.Start(new ProcessStartInfo(Path.Combine(steamDir, "steam.exe"), "-first") { UseShellExecute = false });
            try
            {
                Assert.True(logged(1));
                using (var w = Window.Open(path))
                {
                    Window.Control<TextBox>(w, "textGameName").Text = "Gamma";
                    Window.Invoke(w, "OnBtnSaveRefresh_Click");
                }
                // Save and refresh closed the running steam.exe before saving.
                Assert.True(steam.HasExited);
                Assert.Equal("Gamma", AppInfoFactory.Load(path).Entries.First(e => e.ID == 10).Name);
                // A second line shows that steam.exe was started again.
                Assert.True(logged(2));
            }
            finally
            {
                // Kills any steam process left over, whether the test or the program started it.
                foreach (var p in Process.GetProcessesByName("steam"))
                    p.Kill();
            }
        }
    }
}
