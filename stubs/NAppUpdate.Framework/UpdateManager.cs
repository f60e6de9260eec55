// Stand-in for NAppUpdate.Framework, written for SteamEdit: only the members its Program.cs calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using NAppUpdate.Framework.Common;
using NAppUpdate.Framework.Sources;

namespace NAppUpdate.Framework
{
    /// <summary>
    /// Checks the feed for files that differ from the program's own, downloads them into
    /// Config.TempFolder, and puts them in place (keeping backups) when applied.
    /// </summary>
    public class UpdateManager
    {
        public enum UpdateProcessState
        {
            NotChecked,
            AfterRestart,
        }

        public class Configuration
        {
            public string TempFolder { get; set; }
        }

        public static readonly UpdateManager Instance = new UpdateManager();

        // Name relative to the program folder -> SHA-256 the feed gives for it.
        private readonly Dictionary<string, string> _updates = new Dictionary<string, string>();
        private readonly List<string> _applied = new List<string>();

        public SimpleWebSource UpdateSource { get; set; }
        public Configuration Config { get; } = new Configuration();
        public UpdateProcessState State { get; private set; }
        public int UpdatesAvailable => _updates.Count;
        public bool IsWorking { get; private set; }

        private static string AppFolder => AppDomain.CurrentDomain.BaseDirectory;
        private string FilesFolder => Path.Combine(Config.TempFolder, "files");
        private string BackupFolder => Path.Combine(Config.TempFolder, "backup");
        // Written by ApplyUpdates before relaunching; CleanUp leaves it for the new process.
        private string RestartMarker => Path.Combine(Config.TempFolder, "restarted");

        public void ReinstateIfRestarted()
        {
            if (File.Exists(RestartMarker))
            {
                File.Delete(RestartMarker);
                State = UpdateProcessState.AfterRestart;
            }
        }

        public IAsyncResult BeginCheckForUpdates(AsyncCallback callback, object state)
        {
            return Run(callback, state, () =>
            {
                _updates.Clear();
                foreach (XmlElement file in UpdateSource.GetFeed().DocumentElement.SelectNodes("File"))
                {
                    var name = file.GetAttribute("name");
                    var sha256 = file.GetAttribute("sha256");
                    var path = Path.Combine(AppFolder, name);
                    if (!File.Exists(path) || !string.Equals(Sha256(path), sha256, StringComparison.OrdinalIgnoreCase))
                        _updates[name] = sha256;
                }
            });
        }

        public IAsyncResult BeginPrepareUpdates(AsyncCallback callback, object state)
        {
            return Run(callback, state, () =>
            {
                foreach (var update in _updates)
                {
                    var path = Path.Combine(FilesFolder, update.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    UpdateSource.DownloadFile(update.Key, path);
                    if (!string.Equals(Sha256(path), update.Value, StringComparison.OrdinalIgnoreCase))
                        throw new NAppUpdateException("Downloaded " + update.Key + " does not match its SHA-256 in the feed.");
                }
            });
        }

        /// <summary>
        /// updaterDoLogging and updaterShowConsole are ignored in this stub. NAppUpdate uses them
        /// for the log and console window of its separate updater process.
        /// </summary>
        public void ApplyUpdates(bool relaunchApplication, bool updaterDoLogging, bool updaterShowConsole)
        {
            foreach (var name in _updates.Keys)
            {
                var target = Path.Combine(AppFolder, name);
                if (File.Exists(target))
                {
                    var backup = Path.Combine(BackupFolder, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(backup));
                    // Moved, not copied over: a running program's files can be moved but not overwritten.
                    File.Move(target, backup);
                }
                _applied.Add(name);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(FilesFolder, name), target);
            }

            if (relaunchApplication)
            {
                File.WriteAllText(RestartMarker, "");
                // Under Mono the process is the interpreter, which is handed the program's path first.
                var program = AppFolder + Path.GetFileName(Assembly.GetEntryAssembly().Location);
                var isMono = Type.GetType("Mono.Runtime") != null;
                var args = (isMono ? new[] { program } : new string[0]).Concat(Environment.GetCommandLineArgs().Skip(1));
                var exe = isMono ? Process.GetCurrentProcess().MainModule.FileName : program;
                Process.Start(new ProcessStartInfo(exe, string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false });
            }
        }

        public void RollbackUpdates()
        {
            foreach (var name in _applied)
            {
                var target = Path.Combine(AppFolder, name);
                var backup = Path.Combine(BackupFolder, name);
                if (File.Exists(target))
                    File.Delete(target);
                if (File.Exists(backup))
                    File.Move(backup, target);
            }
            _applied.Clear();
            File.Delete(RestartMarker);
        }

        public void CleanUp()
        {
            _updates.Clear();
            _applied.Clear();
            foreach (var folder in new[] { FilesFolder, BackupFolder })
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }

        private IAsyncResult Run(AsyncCallback callback, object state, Action work)
        {
            IsWorking = true;
            return new UpdateProcessAsyncResult(() =>
            {
                try { work(); }
                finally { IsWorking = false; }
            }, callback, state);
        }

        private static string Sha256(string path)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(path))
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
        }
    }
}
