/*
 * Starts the application: installs global exception handlers, finds and loads Steam's appinfo.vdf
 * through SteamData, then either runs the main window or, with the autofix argument, applies
 * pending changes without a window. In interactive mode an optional update check runs through
 * NAppUpdate's asynchronous check and prepare callbacks, which run off the main thread. Those
 * callbacks share state with the main thread through IsUpdateRunning, read and written under a
 * lock, and ApplyUpdatesOnExit, which makes Main install prepared updates once the window closes.
 * Load-error paths wait briefly on a running update so an accepted install can end startup
 * quietly.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Security;
using Microsoft.Win32;
using Common;
using SteamEdit.Data;
using NAppUpdate.Framework;
using NAppUpdate.Framework.Sources;

namespace SteamEdit
{
    static class Program
    {
        /// <summary>
        /// Set by OnPrepareUpdatesCompleted when the user accepts the install; Main reads it after
        /// shutdown, and the load-error handlers return early without a message when it is set.
        /// </summary>
        private static bool ApplyUpdatesOnExit = false;
        /// <summary>
        /// True from just before an update check starts until a callback finishes or fails; always
        /// accessed through IsUpdateRunning so the callback thread and main thread share one locked
        /// value.
        /// </summary>
        private static bool IsUpdateRunning_ = false;
        private static object IsUpdateRunningLock_ = new Object();

        /// <summary>
        /// Stays null until the window is created in Main; the update callbacks test it to decide
        /// whether form calls must be marshalled through BeginInvoke.
        /// </summary>
        private static MainWindow MainWindow_ = null;

        private static bool IsUpdateRunning
        {
            get { lock (IsUpdateRunningLock_) { return IsUpdateRunning_; } }
            set { lock (IsUpdateRunningLock_) { IsUpdateRunning_ = value; } }
        }

        /// <summary>
        /// Returns false if process should exit early.
        /// </summary>
        static private Boolean InitializeSteamData(ref SteamDataInitProps dataInit, bool tryCurrentPath, bool silent)
        {
            // The path falls through three sources in order: the saved setting (only when
            // tryCurrentPath), the registry SteamPath, then Program Files (x86)\Steam; each later
            // source is used only when the earlier ones left the path empty.
            String appInfoPath;

            if (tryCurrentPath)
            {
                appInfoPath = Settings.Default.AppInfoPath;
            }
            else
            {
                appInfoPath = "";
            }

            if (appInfoPath.Length == 0)
            {
                Log.WriteLine("Missing AppInfoPath. Looking for default location.");

                // OpenSubKey returns null when the Steam key is absent, leaving the path empty; a
                // missing SteamPath value casts to null and GetFullPath then throws, which the
                // catch also turns into an empty path.
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Valve\\Steam"))
                {
                    if (registryKey != null)
                    {
                        try
                        {
                            var steamInstallPath = Path.GetFullPath((String)registryKey.GetValue("SteamPath"));
                            Log.WriteLine("  Got steam path from registry: {0}", steamInstallPath);
                            appInfoPath = Path.GetFullPath(Path.Combine(steamInstallPath, "appcache", "appinfo.vdf"));
                        }
                        catch (Exception ex)
                        {
                            Log.WriteLine("  Error reading SteamPath from registry:\n{0}", ex);
                            appInfoPath = "";
                        }
                    }
                }
            }

            // GetFullPath of a combined path is never empty, so from here on appInfoPath always
            // has a value.
            if (appInfoPath.Length == 0)
            {
                var defaultSteamInstallPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Steam");
                Log.WriteLine("  Using default steam path: {0}", defaultSteamInstallPath);
                appInfoPath = Path.GetFullPath(Path.Combine(defaultSteamInstallPath, "appcache", "appinfo.vdf"));
            }

            if (!silent)
            {
                // Because the path is never empty here, the dialog appears only on a retry
                // (tryCurrentPath false), prefilled with the fallback path; the first call uses
                // the resolved path without asking.
                if (!tryCurrentPath || (appInfoPath.Length == 0))
                {
                    using (var dlg = new OpenFileDialog())
                    {
                        dlg.FileName = appInfoPath;
                        dlg.Title = "Select Steam's appinfo.vdf file";
                        dlg.ValidateNames = true;
                        dlg.CheckFileExists = true;
                        dlg.ReadOnlyChecked = true;
                        // Cancel ends startup: Main skips both the window and SteamData.Shutdown,
                        // but still installs an accepted update.
                        if (dlg.ShowDialog() == DialogResult.Cancel)
                        {
                            return false;
                        }

                        appInfoPath = dlg.FileName;
                    }
                }
            }

            // Only AppInfoPath changes here; the other fields set by Main carry through retries
            // unchanged.
            dataInit.AppInfoPath = appInfoPath;

            try
            {
                SteamData.Initialize(ref dataInit);
            }
            catch (UnknownAppInfoVersionException ex)
            {
                // Waits up to about three seconds on a running update; if an install was accepted
                // meanwhile, startup ends without a message. Note the message below appears even
                // in silent autofix mode, and this error is not retried.
                WaitForUpdateToFinish(3);
                if (ApplyUpdatesOnExit)
                    return false;

                // {1:X8} prints the version as eight uppercase hex digits, so a version of 255
                // appears as 000000FF.
                MessageBoxWithDetails.Show(
                    "Unknown version while trying to load appinfo.vdf. "
                    + "Either we're trying to load the wrong file, or maybe Steam has updated something, and a fix is needed for SteamEdit",
                    "SteamEdit: Critical Error",
                    string.Format("AppInfo Path: {0}\r\nDetected Version: {1:X8}",
                    ex.AppInfoPath, ex.AppInfoVersion));
                return false;
            }
            catch (AppInfoLoadException ex)
            {
                WaitForUpdateToFinish(3);
                if (ApplyUpdatesOnExit)
                    return false;

                // The retry passes tryCurrentPath false, skipping the saved setting. Interactive
                // calls keep asking for a file until a load succeeds or the dialog is cancelled; a
                // silent call retries once from the fallback path and then returns false.
                MessageBoxWithDetails.Show("Failed to load appinfo.vdf. Possibly corrupted. Please locate your appinfo.vdf file.",
                    "SteamEdit: Critical Error",
                    ex.ToString());
                // Without a dialog to ask for the file, the fallback location is tried only once.
                return (!silent || tryCurrentPath) && InitializeSteamData(ref dataInit, false, silent);
            }

            // Saving happens only after a successful load, so a path that failed never replaces
            // the stored setting; in a retry, the innermost successful call does the save.
            if (appInfoPath != Settings.Default.AppInfoPath)
            {
                Settings.Default.AppInfoPath = appInfoPath;
                Settings.Default.Save();
            }

            return true;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // CatchException routes UI-thread exceptions to Application_ThreadException;
            // exceptions on other threads reach CurrentDomain_UnhandledException, after which the
            // runtime normally ends the process anyway.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            String modsLocation;
            // A relative ModsLocation is resolved against the application directory, not the
            // working directory, so "mods" becomes the app directory plus "\mods".
            if (Path.IsPathRooted(Settings.Default.ModsLocation))
            {
                modsLocation = Settings.Default.ModsLocation;
            }
            else
            {
                modsLocation = Path.GetFullPath(Path.Combine(AppHelper.GetAppDirectory(), Settings.Default.ModsLocation));
            }

            var dataInit = new SteamDataInitProps();
            dataInit.DataDirectory = modsLocation;
            dataInit.EnableCompleted = Settings.Default.EnableCompleted;
            dataInit.EnableHidden = Settings.Default.EnableHidden;

            // Autofix runs headless: no visual styles, no update check, and InitializeSteamData is
            // called silent so no file dialog or retry prompt is shown.
            bool IsAutoFix = AppHelper.HasArgument("autofix", Environment.GetCommandLineArgs());
            if (!IsAutoFix)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (Settings.Default.EnableAutoUpdate)
                {
                    StartUpdateCheck();
                }
            }

            if (InitializeSteamData(ref dataInit, true, IsAutoFix))
            {
                if (IsAutoFix)
                {
                    bool ForceSteamStart = AppHelper.HasArgument("forcestart", Environment.GetCommandLineArgs());

                    // Saving restarts Steam itself; with forcestart and nothing to save, Steam is
                    // still made to run, while without it an unchanged state leaves Steam alone.
                    if (SteamData.NeedsSave)
                    {
                        Log.WriteLine("Changes detected, applying!");
                        SteamData.SaveAndRestartSteam(ForceSteamStart);
                        Log.WriteLine("Appcache updated");
                    }
                    else
                    {
                        if (ForceSteamStart)
                        {
                            SteamData.EnsureSteamRunning(true);
                        }
                        else
                        {
                            Log.WriteLine("No data changes, so nothing to do!");
                        }
                    }
                }
                else
                {
                    MainWindow_ = new MainWindow();
                    Application.Run(MainWindow_);
                }

                SteamData.Shutdown();
            }

            // Reached whether or not loading succeeded, so an update accepted during a failed or
            // cancelled startup is still installed.
            if (ApplyUpdatesOnExit)
            {
                Log.WriteLine("[Update] Applying updates.");
                UpdateManager Updater = UpdateManager.Instance;
                try
                {
                    Log.WriteLine("[Update] Update applied!");
                    Updater.ApplyUpdates(true, true, false);
                }
                catch (Exception ex)
                {
                    MessageBoxWithDetails.Show(
                        "Error while trying to install software updates.",
                        "SteamEdit Update failed",
                        ex.ToString());

                    // CleanUp in the finally block runs after both a successful apply and a
                    // rollback.
                    Updater.RollbackUpdates();
                }
                finally
                {
                    Updater.CleanUp();
                }
            }
        }

        static private void StartUpdateCheck()
        {
            UpdateManager Updater = UpdateManager.Instance;

            // Normalizes a custom feed to a folder ending in '/' and saves it, so the fix
            // persists: "x/feed/updates.xml" becomes "x/feed/", "x/feed" becomes "x/feed/", and
            // "/updates.xml" or "updates.xml" (slash index 0 or -1) becomes empty, which selects
            // the default feed below.
            if (Settings.Default.AutoUpdateFeed.Length > 0)
            {
                String url = Settings.Default.AutoUpdateFeed;
                if (!url.EndsWith("/"))
                {
                    // If we ended with the file name, chop it and leave only the path with a trailing slash
                    if (url.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
                    {
                        int index = url.LastIndexOf('/');
                        if (index > 0)
                            url = url.Substring(0, index + 1);
                        else
                            url = "";
                    }
                    else
                    {
                        // It's a folder, but no trailing slash. Add it.
                        url += "/";
                    }

                    Settings.Default.AutoUpdateFeed = url;
                    Settings.Default.Save();
                }
            }

            // The manifest is always fetched as base plus "updates.xml", which is why the base
            // must be a folder with a trailing slash.
            String baseUrl = (Settings.Default.AutoUpdateFeed.Length > 0) ? Settings.Default.AutoUpdateFeed : "http://files.example/steam_edit/";
            String UpdateLocation = baseUrl + "updates.xml";
            Updater.UpdateSource = new SimpleWebSource(UpdateLocation);

            // Name the Temp path, so when restarting, it'll be reinstated
            Updater.Config.TempFolder = Path.Combine(Path.GetTempPath(), "SteamEdit\\Updates");

            // Check if we're restarting after an auto update
            Updater.ReinstateIfRestarted();

            // After restarting from an applied update, no new check starts and IsUpdateRunning
            // stays false.
            if (Updater.State != UpdateManager.UpdateProcessState.AfterRestart)
            {
                try
                {
                    Log.WriteLine("[Update] Checking for updates...");
                    // Set before the check starts: set afterwards, a callback finishing first
                    // could clear it and this line would then leave it true with nothing to reset
                    // it.
                    IsUpdateRunning = true;
                    Updater.BeginCheckForUpdates(OnCheckForUpdatesCompleted, null);
                }
                catch (NAppUpdate.Framework.NAppUpdateException)
                {
                    // We were unable to start an update check
                    Updater.CleanUp();
                    IsUpdateRunning = false;
                }
                catch (InvalidOperationException)
                {
                    // We were unable to start an update check
                    Updater.CleanUp();
                    IsUpdateRunning = false;
                }
            }
        }

        static private void OnCheckForUpdatesCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.IsCompleted)
            {
                UpdateManager Updater = UpdateManager.Instance;

                #region EndInvoke

                // EndInvoke rethrows any failure from the check; each failure path calls CleanUp
                // and clears IsUpdateRunning before returning so waiting threads can stop.
                try
                {
                    ((NAppUpdate.Framework.Common.UpdateProcessAsyncResult)asyncResult).EndInvoke();
                }
                catch (Exception ex)
                {
                    Log.WriteLine("[Update] Update check failed: {0}", ex.ToString());
                    Updater.CleanUp();
                    IsUpdateRunning = false;
                    return;
                }

                #endregion

                // When updates exist, IsUpdateRunning stays true through preparation;
                // OnPrepareUpdatesCompleted clears it.
                if (Updater.UpdatesAvailable == 0)
                {
                    Log.WriteLine("[Update] Nothing to update!");
                    Updater.CleanUp();
                    IsUpdateRunning = false;
                }
                else
                {
                    Log.WriteLine("[Update] Update available! Preparing {0} files...", Updater.UpdatesAvailable);
                    Updater.BeginPrepareUpdates(OnPrepareUpdatesCompleted, null);
                }
            }
        }

        static private void OnPrepareUpdatesCompleted(IAsyncResult asyncResult)
        {
            UpdateManager Updater = UpdateManager.Instance;

            #region EndInvoke

            // Unlike a failed check, which is only logged, a failed preparation is shown to the
            // user, and the program keeps running.
            try
            {
                ((NAppUpdate.Framework.Common.UpdateProcessAsyncResult)asyncResult).EndInvoke();
            }
            catch (Exception ex)
            {
                MessageBoxWithDetails.Show(
                    "Updates preperation failed. You can continue using SteamEdit.",
                    "Update failed",
                    ex.ToString());

                Updater.CleanUp();
                IsUpdateRunning = false;
                return;
            }

            #endregion

            Log.WriteLine("[Update] Update prepared.");

            // This prompt is shown from the callback thread with no owner window.
            DialogResult dlgRes = MessageBox.Show("Updates are ready to install. Do you wish to install them now?", "SteamEdit updates ready", MessageBoxButtons.YesNo);
            if (dlgRes == DialogResult.Yes)
            {
                // ApplyUpdatesOnExit is set before IsUpdateRunning is cleared, so a load-error
                // handler whose wait ends on the cleared flag then finds ApplyUpdatesOnExit
                // already set and returns quietly.
                ApplyUpdatesOnExit = true;
                IsUpdateRunning = false;
                // Exits on the main window's thread; called from this worker thread, Mono crashes.
                if (MainWindow_ != null)
                    MainWindow_.BeginInvoke(new MethodInvoker(Application.Exit));
                else
                    Application.Exit();
            }
            else
            {
                IsUpdateRunning = false;

                // Declining leaves the program running; activating the window goes through
                // BeginInvoke because form calls must run on the window's own thread.
                if (MainWindow_ != null)
                {
                    MainWindow_.BeginInvoke(new MethodInvoker(() =>
                        {
                            MainWindow_.Activate();
                            MainWindow_.BringToFront();
                        }));
                }
            }
        }

        static private void WaitForUpdateToFinish(uint TimeoutSeconds)
        {
            // Polls every millisecond until IsUpdateRunning is cleared. The deadline only ends the
            // wait while Updater.IsWorking is true; if the flag is still set but the updater is
            // not working, the loop keeps waiting past the deadline.
            if (IsUpdateRunning)
            {
                var Updater = UpdateManager.Instance;

                Log.WriteLine("Waiting for auto-update to finish...");
                DateTime timeout = DateTime.Now.AddSeconds(TimeoutSeconds);
                while (IsUpdateRunning)
                {
                    if (Updater.IsWorking && (DateTime.Now >= timeout))
                        break;

                    Thread.Sleep(1);
                }
            }
        }

        static private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Both handlers first wait briefly on a running update, then show the exception text;
            // unlike the load-error paths, they show it even when an install was accepted.
            WaitForUpdateToFinish(3);

            MessageBoxWithDetails.Show(
                "Unhandled exception. Not sure what went wrong, but you might be able to continue working.",
                "SteamEdit: Unhandled exception",
                e.ExceptionObject.ToString());
        }

        static private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Receives UI-thread exceptions routed here by the CatchException mode set in Main.
            WaitForUpdateToFinish(3);

            MessageBoxWithDetails.Show(
                "Unhandled exception. Not sure what went wrong, but you might be able to continue working.",
                "SteamEdit: Unhandled exception",
                e.Exception.ToString());
        }
    }
}
