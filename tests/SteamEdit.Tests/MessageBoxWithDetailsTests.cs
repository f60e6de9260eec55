/*
 * Shows MessageBoxWithDetails from a separate thread and checks its caption and texts. A WinForms
 * timer made on that thread finds the open dialog, records what it shows and clicks its accept
 * button so that Show can return.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Common;
using Xunit;

namespace SteamEdit.Tests
{
    public class MessageBoxWithDetailsTests
    {
        [Fact]
        public void ShowFromWorkerThreadShowsAllTextsAndReturnsOnOk()
        {
            string caption = null, texts = null;
            var worker = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // Polls every 50 ms, and ticks that come before the dialog is open return
                    // without stopping the timer.
                    var dlg = Application.OpenForms.OfType<MessageBoxWithDetails>().FirstOrDefault();
                    if (dlg == null) return;
                    timer.Stop();
                    caption = dlg.Text;
                    // Joins the text of each direct child control with "|" so the asserts find the
                    // message and the details in any control.
                    texts = string.Join("|", dlg.Controls.Cast<Control>().Select(c => c.Text));
                    ((Button)dlg.AcceptButton).PerformClick();
                };
                timer.Start();
                MessageBoxWithDetails.Show("Something failed.", "The caption", "Stack\r\ntrace");
            });
            worker.Start();

            // Join returns false if the dialog is still open after 20 seconds, so the test fails
            // instead of hanging.
            Assert.True(worker.Join(20000));
            Assert.Equal("The caption", caption);
            Assert.Contains("Something failed.", texts);
            Assert.Contains("Stack\r\ntrace", texts);
        }
    }
}
