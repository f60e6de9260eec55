/*
 * Opens the main window on small catalogues and drives its dialogs: controller support for one app
 * and in batch, revert, settings, window bounds, release notes, the about box and the
 * unhandled-error box. Modal dialogs are answered through Answering, whose Forms timer ticks on
 * the test thread while act waits in the dialog's loop. Tests that change Settings put the old
 * values back in finally and save them, because Settings.Default is static and kept in
 * Settings.xml.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Common;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class MainWindowDialogTests
    {
        /// <summary>
        /// Settings.Default is saved here, beside the test assemblies, and tests read this file to
        /// see what was stored.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml");

        private static string Sample(uint version, params object[][] apps)
        {
            return Catalogue.Write(Path.Combine(Catalogue.NewSteamFolder(), "appcache", "appinfo.vdf"), version, apps);
        }

        /// <summary>
        /// Does act, which opens a modal form; a Forms timer answers the first open form that
        /// matches which.
        /// </summary>
        private static void Answering(Func<Form, bool> which, Action<Form> answer, Action act)
        {
            // Ticks run only while the thread pumps messages, which act's modal loop does.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(which);
                    if (form == null) return;
                    // Stopping first keeps a later tick from answering the same form again.
                    timer.Stop();
                    answer(form);
                };
                timer.Start();
                act();
            }
        }

        private static string Controller(int id)
        {
            // Gives "-" when the property is absent, and null when the app is gone.
            return Catalogue.Entry(id)?.GetPropertyValue("-", "appinfo", "common", "controller_support");
        }

        [Fact]
        public void ControllerSupportOfOneAppAndBatchOverListedApps()
        {
            using (var w = Window.Open(Sample(0x07564429,
                Catalogue.App(10, "Alpha", "game", "controller_support", "full"), Catalogue.App(20, "Beta", "game"),
                Catalogue.App(30, "Gamma", "game", "controller_support", "partial"),
                Catalogue.App(40, "Delta", "dlc", "controller_support", "partial"))))
            {
                var list = Window.Control<ComboBox>(w, "listControllerSupport");
                // The window opens on Alpha, app 10, whose value is full.
                Assert.Equal("full", list.SelectedItem);
                list.SelectedItem = "partial";
                Assert.Equal("partial", Controller(10));

                Answering(f => f is ControllerBatch, f =>
                {
                    Window.Control<ComboBox>(f, "listFrom").SelectedItem = "partial";
                    Window.Control<ComboBox>(f, "listTo").SelectedItem = "full";
                    ((Button)f.AcceptButton).PerformClick();
                }, () => Window.Control<Button>(w, "btnControllerBatch").PerformClick());

                // Batch from partial to full: app 10, just set to partial, and app 30 become full;
                // app 20 has no value and stays -; app 40, a dlc, keeps partial.
                Assert.Equal(new[] { "full", "-", "full", "partial" }, new[] { 10, 20, 30, 40 }.Select(Controller));
                // The box is refreshed for the selected app after the batch.
                Assert.Equal("full", list.SelectedItem);
            }
        }

        [Fact]
        public void RevertRestoresTheAppElseOffersToRemoveIt()
        {
            var path = Sample(0x07564428, Catalogue.App(10, "Alpha", "game", "controller_support", "full"), Catalogue.App(20, "Beta", "game"));
            // Stored edits of app 10 without the data from before them: nothing to revert to.
            using (var mods = new BinaryWriter(File.Create(Path.Combine(Path.GetDirectoryName(path), "..", "mods.dat"))))
            {
                // Written to the Steam folder, the DataDirectory that Catalogue.Load sets.
                mods.Write(6u); mods.Write(1); mods.Write(10);
                mods.Write(Encoding.ASCII.GetBytes("\0appinfo\0\0common\0\u0001controller_support\0full\0\b\b\b"));
                mods.Write(0x07564428u); mods.Write(7u); mods.Write(0);
            }
            using (var w = Window.Open(path))
            {
                var apps = Window.Control<ComboBox>(w, "appSelection");
                var revert = Window.Control<Button>(w, "btnRevert");
                Assert.Equal("Steam Editor", w.Text);

                // With nothing to revert to, the error is confirmed and app 10 is removed from the
                // catalogue and the list, an unsaved change that adds ** to the title.
                Answering(f => f.Text == "Failed to Revert", f => f.DialogResult = DialogResult.OK, revert.PerformClick);
                Assert.Null(Catalogue.Entry(10));
                Assert.Equal(new object[] { Catalogue.Entry(20) }, apps.Items.Cast<object>());
                Assert.Equal("Steam Editor **", w.Text);

                Window.Control<ComboBox>(w, "listControllerSupport").SelectedItem = "partial";
                // App 20's only edit is undone, so the property is gone, the app is no longer
                // modified and the box shows none.
                revert.PerformClick();
                Assert.Equal("-", Controller(20));
                Assert.False(Catalogue.Entry(20).IsModified);
                Assert.Equal("none", Window.Control<ComboBox>(w, "listControllerSupport").SelectedItem);
            }
        }

        [Fact]
        public void SettingsDialogShowsAndKeepsItsThreeOptions()
        {
            var s = Settings.Default;
            // Current values are kept so finally can put them back.
            bool completed = s.EnableCompleted, update = s.EnableAutoUpdate;
            bool allShown = false;
            try
            {
                using (var w = Window.Open(Sample(0x07564429, Catalogue.App(10, "Alpha", "game"))))
                {
                    Answering(f => f is SettingsDlg, f =>
                    {
                        var boxes = new[] { "checkEnableCompleted", "checkEnabledHidden", "checkEnableAutoUpdate" }.Select(n => Window.Control<CheckBox>(f, n)).ToList();
                        // Each checkbox and the OK button must lie wholly inside the dialog's
                        // client area, compared in the dialog's client coordinates.
                        allShown = boxes.Concat(new[] { (Control)f.AcceptButton }).All(c => f.ClientRectangle.Contains(f.RectangleToClient(c.RectangleToScreen(c.ClientRectangle))));
                        boxes[0].Checked = false;
                        // Auto-update is flipped whatever its value, so the saved file shows a
                        // change either way.
                        boxes[2].Checked = !update;
                        ((Button)f.AcceptButton).PerformClick();
                    }, () => Window.Invoke(w, "OnBtnSettings_Click"));

                    Assert.True(allShown);
                    // Turning completed off reaches SteamData at once, and the title shows an
                    // unsaved change.
                    Assert.False(SteamData.UseCompleted);
                    Assert.Equal("Steam Editor **", w.Text);
                    Assert.Contains("<EnableCompleted>False</EnableCompleted>", File.ReadAllText(SettingsFile));
                    Assert.Contains("<EnableAutoUpdate>" + !update + "</EnableAutoUpdate>", File.ReadAllText(SettingsFile));
                }
            }
            finally
            {
                s.EnableCompleted = completed;
                s.EnableAutoUpdate = update;
                s.Save();
            }
        }

        [Fact]
        public void WindowBoundsAreKeptAndRestoredWhenOnAScreen()
        {
            var s = Settings.Default;
            var path = Sample(0x07564429, Catalogue.App(10, "Alpha", "game"));
            try
            {
                s.WindowLocationX = 30; s.WindowLocationY = 40; s.WindowSizeX = 600; s.WindowSizeY = 240;
                using (var w = Window.Open(path))
                {
                    // Stored bounds are applied as they are when they lie on a screen.
                    Assert.Equal(new Rectangle(30, 40, 600, 240), w.Bounds);
                    w.Bounds = new Rectangle(50, 60, 620, 250);
                    // Closing stores the new bounds both in Settings and in Settings.xml.
                    w.Close();
                }
                Assert.Contains("<WindowLocationX>50</WindowLocationX>", File.ReadAllText(SettingsFile));
                Assert.Equal(new[] { 50, 60, 620, 250 }, new[] { s.WindowLocationX, s.WindowLocationY, s.WindowSizeX, s.WindowSizeY });

                // A left edge of 5000 is not used as stored, so the window opens elsewhere.
                s.WindowLocationX = 5000;
                using (var w = Window.Open(path))
                    Assert.NotEqual(5000, w.Left);
            }
            finally
            {
                s.WindowLocationX = s.WindowLocationY = s.WindowSizeX = s.WindowSizeY = int.MaxValue;
                s.Save();
            }
        }

        [Fact]
        public void ReleaseNotesShowOnceForANewerVersionAndFromAbout()
        {
            var s = Settings.Default;
            var path = Sample(0x07564429, Catalogue.App(10, "Alpha", "game"));
            // A shown version older than the program's makes the window show its release notes on
            // opening.
            s.ShownVersion = "0.9.0";
            // With the window at the top-left corner, the notes must still not start above the
            // working area.
            s.WindowLocationX = s.WindowLocationY = 0;
            try
            {
                using (var w = Window.Open(path))
                {
                    var notes = Application.OpenForms.OfType<ReleaseNotesView>().Single(f => f.Owner == w);
                    Assert.Contains("v1.0.0 First release", Window.Control<TextBox>(notes, "textView").Text);
                    Assert.True(notes.Top >= Screen.FromControl(notes).WorkingArea.Top);
                }
            }
            finally
            {
                s.WindowLocationX = s.WindowLocationY = int.MaxValue;
                s.Save();
            }
            // The version is recorded once the notes are shown, so the next window opens without
            // them.
            Assert.Equal("1.0.0", s.ShownVersion);
            Assert.Contains("<ShownVersion>1.0.0</ShownVersion>", File.ReadAllText(SettingsFile));
            using (var w = Window.Open(path))
                Assert.DoesNotContain(Application.OpenForms.OfType<ReleaseNotesView>(), f => f.Owner == w);

            string text = null;
            using (var about = new About())
            {
                about.Show();
                // From About the notes open as a modal form, and its first control holds the text.
                Answering(f => f is ReleaseNotesView && f.Modal, f => { text = f.Controls[0].Text; f.Close(); },
                    () => about.GetType().GetMethod("linkReleaseNotes_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(about, new object[] { null, null }));
            }
            Assert.Contains("v1.0.0 First release", text);
        }

        [Fact]
        public void HelpButtonOpensAboutWithVersionAndLinks()
        {
            string version = null, links = null;
            using (var w = Window.Open(Sample(0x07564429, Catalogue.App(10, "Alpha", "game"))))
            {
                // The handler gets a CancelEventArgs as WinForms passes it for the help button,
                // and it must set Cancel.
                var help = new CancelEventArgs();
                Answering(f => f is About, f =>
                {
                    version = Window.Control<Label>(f, "lblVersion").Text;
                    links = string.Join("|", f.Controls[0].Controls.OfType<LinkLabel>().Select(l => l.Text));
                    f.Close();
                }, () => w.GetType().GetMethod("OnMainWindow_HelpButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, new object[] { w, help }));
                Assert.True(help.Cancel);
            }
            Assert.Equal("v1.0.0", version);
            Assert.Contains(Properties.Resources.WebsiteUrl, links);
            Assert.Contains("Jane Doe", links);
        }

        [Fact]
        public void UnhandledErrorIsShownWithDetailsAndTheWindowGoesOn()
        {
            // The program's own handler for unhandled UI exceptions, found by reflection and
            // hooked for this test only.
            var handler = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                typeof(MainWindow).Assembly.GetType("SteamEdit.Program").GetMethod("Application_ThreadException", BindingFlags.Static | BindingFlags.NonPublic));
            Application.ThreadException += handler;
            try
            {
                using (var w = Window.Open(Sample(0x07564429, Catalogue.App(10, "Alpha", "game"))))
                {
                    string details = null;
                    PaintEventHandler fault = null;
                    // The handler removes itself before throwing, so only the first paint fails
                    // and later paints work.
                    fault = (s, e) => { w.Paint -= fault; throw new InvalidOperationException("Broken on purpose"); };
                    w.Paint += fault;
                    Answering(f => f is MessageBoxWithDetails, f => { details = Window.Control<TextBox>(f, "details").Text; f.Close(); }, () =>
                    {
                        w.Invalidate();
                        // Pumps messages up to 200 times at 10 ms, so the paint, the exception and
                        // the error box all happen on this thread.
                        for (int i = 0; i < 200 && details == null; i++) { Application.DoEvents(); Thread.Sleep(10); }
                    });
                    Assert.Contains("InvalidOperationException: Broken on purpose", details);
                    // After the error the window still takes edits and passes them to the entry.
                    Window.Control<TextBox>(w, "textGameName").Text = "Renamed";
                    Assert.Equal("Renamed", Catalogue.Entry(10).Name);
                }
            }
            finally
            {
                Application.ThreadException -= handler;
            }
        }
    }
}
