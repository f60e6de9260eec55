/*
 * Runs the update check end to end against a local HTTP server. The feed lists one file with its
 * SHA-256, and the server answers each request with either the feed or that file. The program's
 * private update members are reached by reflection. The test waits for the ready question and
 * checks that the feed was fetched before the file. It then answers No and checks that the update
 * stops and nothing is queued to apply on exit.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Common;
using Xunit;

namespace SteamEdit.Tests
{
    public class AutoUpdateTests
    {
        [Fact]
        public void ChangedFileInTheFeedIsPreparedAndTheUserIsAsked()
        {
            var notes = Encoding.UTF8.GetBytes("Release notes of the next version");
            // Upper-case hex of the notes' SHA-256 with BitConverter's dashes removed, so the hash
            // in the feed matches the bytes the server sends.
            var sha256 = BitConverter.ToString(SHA256.Create().ComputeHash(notes)).Replace("-", "");
            var feed = Encoding.UTF8.GetBytes("<Feed><File name=\"ReleaseNotes.txt\" sha256=\"" + sha256 + "\"/></Feed>");

            // Binding to port 0 lets the system pick a free port; the listener is stopped again at
            // once so HttpListener can take that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var requested = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        requested.Enqueue(context.Request.Url.AbsolutePath);
                        // Any path other than /updates.xml gets the release notes, so the order
                        // recorded in requested is the only proof of what was asked for.
                        var body = context.Request.Url.AbsolutePath == "/updates.xml" ? feed : notes;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { } // the listener was stopped
            }) { IsBackground = true }.Start();

            var program = typeof(MainWindow).Assembly.GetType("SteamEdit.Program");
            var isUpdateRunning = program.GetProperty("IsUpdateRunning", BindingFlags.NonPublic | BindingFlags.Static);
            Settings.Default.AutoUpdateFeed = url;
            try
            {
                program.GetMethod("StartUpdateCheck", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                // The question is asked from the update's own thread once the file is downloaded.
                Form question = null;
                // Polls up to 300 times at 100 ms, about 30 seconds, for the question form.
                for (var i = 0; i < 300 && question == null; i++)
                {
                    Thread.Sleep(100);
                    question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "SteamEdit updates ready");
                }
                Assert.NotNull(question);
                Assert.Equal(new[] { "/updates.xml", "/ReleaseNotes.txt" }, requested);

                // The form belongs to the update thread, so its result is set through Invoke on
                // that thread.
                question.Invoke(new Action(() => question.DialogResult = DialogResult.No));
                for (var i = 0; i < 100 && (bool)isUpdateRunning.GetValue(null); i++)
                    Thread.Sleep(100);
                Assert.False((bool)isUpdateRunning.GetValue(null));
                // After No, nothing is left to apply when the program exits.
                Assert.False((bool)program.GetField("ApplyUpdatesOnExit", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
