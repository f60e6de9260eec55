/*
 * Holds the application's data state in static members. Initialize loads appinfo and mods from the
 * configured paths and derives the install directory. It also subscribes so that any entry change
 * sets NeedsSave. Entries read UseCompleted and UseHidden while writing. Save writes both files,
 * guarding the mods file with a backup, and SaveAndRestartSteam closes the client's processes
 * before saving.
 */
using System;
using System.Diagnostics;
using System.IO;
using Common;
using SteamEdit.Data.Impl;

namespace SteamEdit.Data
{
	static class SteamData
	{
		public static event EventHandler OnNeedsSave;

		/// <summary>
		/// Entries append CompletedSuffix, a space plus this mark, to completed names when writing.
		/// </summary>
		public const string CompletedChar = "✓";
		public static string CompletedSuffix { get { return " " + CompletedChar; } }

		public static string SteamDir { get; private set; }

		public static string AppInfoPath { get; private set; }
		public static string ModInfoPath { get; private set; }

		private static SteamDataInitProps _initProps;

		/// <summary>
		/// Changing it alters how every completed entry is written, so NeedsSave is set; assigning
		/// the current value does nothing.
		/// </summary>
		public static bool UseCompleted
		{
			get { return _initProps.EnableCompleted; }
			set
			{
				if (_initProps.EnableCompleted != value)
				{
					_initProps.EnableCompleted = value;
					NeedsSave = true; // Need to re-save all AppInfoEntries that have completed change
				}
			}
		}

		public static bool UseHidden
		{
			get { return _initProps.EnableHidden; }
			set
			{
				if (_initProps.EnableHidden != value)
				{
					_initProps.EnableHidden = value;
					NeedsSave = true; // Need to re-save all AppInfoEntries that have hidden change
				}
			}
		}

		public static IAppInfo AppInfoData { get; private set; }
		private static Mods _modData;

		private static bool _needsSave;
		/// <summary>
		/// OnNeedsSave fires only when the value actually flips, with null sender and arguments.
		/// </summary>
		public static bool NeedsSave
		{
			get
			{
				return _needsSave;
			}
			private set
			{
				if(_needsSave != value)
				{
					_needsSave = value;
					if(OnNeedsSave != null)
					{
						OnNeedsSave(null, null);
					}
				}
			}
		}

		/// <summary>
		/// Must run before other members are used. For AppInfoPath C:\Steam\appcache\appinfo.vdf,
		/// SteamDir becomes C:\Steam\.
		/// </summary>
		public static void Initialize(ref SteamDataInitProps props)
		{
			_initProps = props;

			AppInfoPath = _initProps.AppInfoPath;
			SteamDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(AppInfoPath), "..\\"));

			Log.WriteLine("Initializing SteamData:");
			Log.WriteLine("  AppInfoPath: {0}", _initProps.AppInfoPath);
			Log.WriteLine("  DataDirectory: {0}", _initProps.DataDirectory);

			Log.WriteLine("  Loading AppInfo: {0}", AppInfoPath);
			try
			{
				AppInfoData = AppInfoFactory.Load(AppInfoPath);
			}
			catch (UnknownAppInfoVersionException)
			{
				// Don't wrap, as this is an expected error case.
				throw;
			}
			catch (Exception e)
			{
				throw new AppInfoLoadException(String.Format("Exception caught while loading appinfo.vdf from '{0}'", AppInfoPath), e);
			}
			// Cleared before subscribing to Modified, so loading appinfo itself leaves nothing
			// marked unsaved.
			NeedsSave = false;
			AppInfoData.Modified += OnEntryModified;

			ModInfoPath = Path.GetFullPath(Path.Combine(_initProps.DataDirectory, "mods.dat"));
			Log.WriteLine("  Loading Mods: {0}", ModInfoPath);
			_modData = Mods.Load(ModInfoPath, AppInfoData);

			Log.WriteLine("  SteamData initialized!");
		}

		private static void OnEntryModified(object sender, EventArgs e)
		{
			NeedsSave = true;
		}

		public static void Shutdown()
		{
			// noop for right now
		}

		/// <summary>
		/// Appinfo is written first. NeedsSave is cleared only when both writes succeed; a failed
		/// mods write restores the backup and rethrows.
		/// </summary>
		public static void Save()
		{
			Log.WriteLine("Saving SteamData:");

			AppInfoData.Save(AppInfoPath);
			Log.WriteLine("  AppInfo saved");

			// The current mods file, if there is one, is copied aside first, so a failed write is
			// rolled back to it before the exception is rethrown.
			string ModInfoBackupPath = ModInfoPath + ".bak";
			bool hadModInfo = File.Exists(ModInfoPath);
			if (hadModInfo)
			{
				File.Copy(ModInfoPath, ModInfoBackupPath, true);
			}
			try
			{
				_modData.Save(ModInfoPath);
			}
			catch (Exception e)
			{
				Log.WriteLine("Save failed: {0}", e.ToString());
				if (hadModInfo)
				{
					File.Copy(ModInfoBackupPath, ModInfoPath, true);
				}
				throw;
			}
			Log.WriteLine("  Mods saved");

			NeedsSave = false;
		}

		/// <summary>
		/// restartAlways starts the client even when none was running. Finding running processes
		/// kills them and forces a restart. The dialog waits until no process of that name remains
		/// before Save runs.
		/// </summary>
		public static void SaveAndRestartSteam(bool restartAlways)
		{
			bool startSteam = restartAlways;
			Process[] procs = Process.GetProcessesByName("steam");
			Log.WriteLine("Steam processes: " + procs.Length);
			if (procs.Length > 0)
			{
				Log.WriteLine("Closing Steam");
				foreach (Process p in procs)
				{
					p.Kill();
				}
				new WaitingDialog("Waiting for Steam to close...").ShowAndWait(() => Process.GetProcessesByName("steam").Length > 0);
				startSteam = true; // If we closed steam, we should restart it
			}

			Save();

			if (startSteam)
			{
				EnsureSteamRunning(true);
			}
		}

		/// <summary>
		/// With focusIfRunning false, it starts the client only when none is running. Passthrough
		/// arguments are forwarded, plus -silent when this program got a silent argument.
		/// </summary>
		public static void EnsureSteamRunning(bool focusIfRunning)
		{
			if (focusIfRunning || Process.GetProcessesByName("steam").Length == 0)
			{
				// Preserve passthrough arguments
				string additionalArgs = AppHelper.GetPassthroughArguments(Environment.GetCommandLineArgs());
				if (AppHelper.HasArgument("silent", Environment.GetCommandLineArgs()))
				{
					additionalArgs += "-silent "; // Some apps don't pass this right
				}

				// Start it up
				Log.WriteLine("Starting Steam");
				Process.Start(Path.Combine(SteamDir, "steam.exe"), additionalArgs);
			}
		}
	}
}
