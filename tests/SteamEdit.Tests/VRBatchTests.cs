/*
 * Runs MainWindow's VR batch on a two-app catalogue, first removing VR and then restoring it.
 * RunBatch answers the dialog with a polling timer while the button click is in progress.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SteamEdit.Data;
using Xunit;

namespace SteamEdit.Tests
{
    public class VRBatchTests
    {
        // Clicks MainWindow's VR batch button and answers the VRBatch dialog it opens with value.
        static void RunBatch(MainWindow window, string value)
        {
            // Ticks can only run while a message loop pumps this thread, which the click below has
            // to do until the dialog is answered.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<VRBatch>().FirstOrDefault();
                if (dlg == null) return;
                timer.Stop();
                ((ComboBox)dlg.Controls["listValue"]).SelectedItem = value;
                ((Button)dlg.AcceptButton).PerformClick();
            };
            timer.Start();
            ((Button)window.Controls["btnVRBatch"]).PerformClick();
            // By this point the click has returned.
            timer.Dispose();
        }

        [Fact]
        public void BatchRemovesVRForEveryListedAppAndPutsItBack()
        {
            string dir = Catalogue.NewSteamFolder();
            Catalogue.Load(Catalogue.Write(Path.Combine(dir, "appcache", "appinfo.vdf"), 0x07564428,
                Catalogue.App(10, "Alpha", "Game", "openvrsupport", 1),
                Catalogue.App(20, "Beta", "Game", "openvrsupport", 2)));
            var window = new MainWindow();
            window.Show();
            var listVR = (ComboBox)window.Controls["listVR"];

            RunBatch(window, "removed");
            // The second removal checks that removing again keeps app 20's saved base value of 2
            // rather than overwriting it.
            RunBatch(window, "removed");
            Assert.Equal(0, Catalogue.Entry(10).GetPropertyValue(-1, "appinfo", "common", "openvrsupport"));
            // The original value is saved under steam_edit as base_openvrsupport, which is where
            // default reads it back from.
            Assert.Equal(2, Catalogue.Entry(20).GetPropertyValue(-1, "appinfo", "steam_edit", "base_openvrsupport"));
            Assert.Equal("removed", listVR.SelectedItem);

            // Default restores each app's own original value, 1 for app 10 and 2 for app 20,
            // rather than a single shared value.
            RunBatch(window, "default");
            Assert.Equal(1, Catalogue.Entry(10).GetPropertyValue(-1, "appinfo", "common", "openvrsupport"));
            Assert.Equal(2, Catalogue.Entry(20).GetPropertyValue(-1, "appinfo", "common", "openvrsupport"));
            Assert.Equal("default", listVR.SelectedItem);

            window.Dispose();
            // Deletes the temporary Steam folder and the appinfo.vdf written into it.
            Directory.Delete(dir, true);
        }
    }
}
