/*
 * Represents one app entry of the appinfo data. FromReader parses a size-prefixed block of header
 * bytes, two hashes, a change number and a binary property table. It then restores the name and
 * type saved under steam_edit and snapshots the result as _originalData. Edits go through
 * SetPropertyValue, which records them in a ModifiedEntry and raises Modified. Cached name and
 * sort values are cleared after each change. Write decorates a table built from _properties with
 * the completed suffix and hidden prefix, recomputes both SHA-1 hashes and writes the block behind
 * its length.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common;

namespace SteamEdit.Data.Impl
{
	class AppInfoEntry_0x07564428 : IAppInfoEntry
	{
		/// <summary>
		/// The version reported is the container's magic number, the same for every entry of this
		/// class.
		/// </summary>
		public uint AppInfoVersion { get { return AppInfo_0x07564428.MagicNumber; } }

		/// <summary>
		/// Lazily filled by Name, HasSortAs and SortAs; ClearCachedProps resets all three after any
		/// property change so the getters re-read the table.
		/// </summary>
		private string _cachedName = null;
		/// <summary>
		/// Nullable so "not yet computed" differs from a computed false.
		/// </summary>
		private bool? _cachedHasSortAs = null;
		private string _cachedSortAs = null;

		/// <summary>
		/// The 16 bytes ahead of the first hash, kept as read and written back unchanged by Write.
		/// </summary>
		private byte[] _stuffBeforeHash;
		/// <summary>
		/// Compared with a modification's recorded change number in the Modification setter.
		/// </summary>
		private uint _changeNumber;
		/// <summary>
		/// Serialized snapshot of the properties as loaded; GetOriginalDataCopy hands out a clone
		/// so callers cannot alter it.
		/// </summary>
		private byte[] _originalData;
		private PropertyTable _properties;

		/// <summary>
		/// Null until the first edit or an assigned modification; IsModified only tests for
		/// non-null.
		/// </summary>
		private ModifiedEntry _modifications = null;

		private void ClearCachedProps()
		{
			_cachedName = null;
			_cachedSortAs = null;
			_cachedHasSortAs = null;
		}

		// Properties
		public event EventHandler Modified;
		public int ID { get; private set; }
		public uint ChangeNumber { get { return _changeNumber; } }
		public byte[] GetOriginalDataCopy() { return (byte[])_originalData.Clone(); }
		public T GetPropertyValue<T>(T DefaultValue, params string[] PropertyPath)
		{
			return _properties.GetPropertyValue<T>(DefaultValue, PropertyPath);
		}
		/// <summary>
		/// Walks every path element but the last, creating missing tables; for appinfo, steam_edit,
		/// is_hidden it creates appinfo and steam_edit if absent, then sets is_hidden. Modified
		/// fires only when AddChange reports a change, but caches are cleared either way.
		/// </summary>
		public void SetPropertyValue(PropertyType Type, Object Value, params string[] PropertyPath)
		{
			PropertyTable runner = _properties;
			foreach (string stage in PropertyPath.Take(PropertyPath.Length - 1))
			{
				PropertyTable next;
				if (runner.HasProperty(stage))
				{
					next = runner.GetPropertyValue<PropertyTable>(stage, null);
				}
				else
				{
					// Create table, as it is missing
					next = new PropertyTable();
					runner.SetPropertyValue(stage, PropertyType.Table, next);
				}
				// Null here means an existing value under this stage could not be had as a table.
				if (next == null)
				{
					throw new InvalidOperationException("Couldn't get " + PropertyPath.Aggregate((A, B) => A + " \\ " + B) + " as a PropertyTable.");
				}
				runner = next;
			}

			runner.SetPropertyValue(PropertyPath.Last(), Type, Value);
			if (ModificationsCreate().AddChange(Type, Value, PropertyPath)) // ModificationsCreate handles if _modifications is null
			{
				if (Modified != null)
				{
					Modified(this, EventArgs.Empty);
				}
			}
			ClearCachedProps();
		}

		/// <summary>
		/// A modification whose snapshot has the entry's change number gets its snapshot adopted.
		/// Otherwise its snapshot is overwritten with the current data, e.g. entry 0x10 against mod
		/// 0x0F. The recorded changes are then replayed onto the properties.
		/// </summary>
		public ModifiedEntry Modification
		{
			get
			{
				return _modifications;
			}
			set
			{
				if (value.OriginalData != null)
				{
					// Check for consistency. If ChangeNumber isn't the same, Steam updated and we need to overwrite it, assuming mod is ok.
					uint valueVersion = value.OriginalDataChangeNumber;
					if (valueVersion == _changeNumber)
					{
						_originalData = (byte[])value.OriginalData.Clone();
					}
					else
					{
						Log.WriteLine("{0:X8} {1} : ChangeNumber doesn't match. Assuming Steam updated, replacing data in Mod. Appinfo: {2:X8}; Mod: {3:X8}", ID, Name, _changeNumber, valueVersion);
						// Set to current data, we'll incorporate mods in a minute
						value.OriginalDataVersion = AppInfoVersion;
						value.OriginalDataChangeNumber = ChangeNumber;
						value.OriginalData = _originalData;
					}
				}
				ClearCachedProps();
				_modifications = value;
				if (_modifications.ApplyChanges(_properties) && Modified != null)
				{
					Modified(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Creates the ModifiedEntry on first use, bound to this entry.
		/// </summary>
		private ModifiedEntry ModificationsCreate()
		{
			if (_modifications == null)
			{
				_modifications = new ModifiedEntry(this);
			}
			return _modifications;
		}

		public bool IsModified { get { return _modifications != null; } }
		/// <summary>
		/// Stored as Int32 1 or 0; clearing a flag whose key was never set writes nothing, so it
		/// creates no modification.
		/// </summary>
		public bool IsHidden
		{
			get { return _properties.GetPropertyValue(0, "appinfo", "steam_edit", "is_hidden") != 0; }
			set { if (value || _properties.HasProperty("appinfo", "steam_edit", "is_hidden")) SetPropertyValue(PropertyType.Int32, value ? 1 : 0, "appinfo", "steam_edit", "is_hidden"); }
		}
		public bool IsCompleted
		{
			get { return _properties.GetPropertyValue(0, "appinfo", "steam_edit", "is_completed") != 0; }
			set { if (value || _properties.HasProperty("appinfo", "steam_edit", "is_completed")) SetPropertyValue(PropertyType.Int32, value ? 1 : 0, "appinfo", "steam_edit", "is_completed"); }
		}
		public string Name
		{
			get
			{
				if (_cachedName == null)
				{
					_cachedName = _properties.GetPropertyValue<string>(null, "appinfo", "common", "name");
				}
				return _cachedName;
			}
			set
			{
				SetPropertyValue(PropertyType.String, value, "appinfo", "common", "name");
				ClearCachedProps();
			}
		}
		/// <summary>
		/// True only when sortas exists and is non-empty.
		/// </summary>
		public bool HasSortAs
		{
			get
			{
				if (_cachedHasSortAs == null)
				{
					_cachedHasSortAs = _properties.HasProperty("appinfo", "common", "sortas")
						&& _properties.GetPropertyValue<string>(Name, "appinfo", "common", "sortas").Length != 0;
				}
				return _cachedHasSortAs.Value;
			}
		}
		/// <summary>
		/// Falls back to Name when sortas is missing or empty.
		/// </summary>
		public string SortAs
		{
			get
			{
				if (_cachedSortAs == null)
				{
					_cachedSortAs = _properties.GetPropertyValue<string>(Name, "appinfo", "common", "sortas");
					if (string.IsNullOrEmpty(_cachedSortAs))
					{
						_cachedSortAs = Name;
					}
				}
				return _cachedSortAs;
			}
			set
			{
				SetPropertyValue(PropertyType.String, value, "appinfo", "common", "sortas");
				ClearCachedProps();
			}
		}
		public string InstallPath
		{
			get
			{
				// A missing installdir yields steamapps\common itself.
				string installdir = _properties.GetPropertyValue("", "appinfo", "config", "installdir");
				return Path.Combine(SteamData.SteamDir, "steamapps", "common", installdir);
			}
		}
		/// <summary>
		/// Matching is case-insensitive; a missing type returns Unknown silently, an unrecognized
		/// one is logged first.
		/// </summary>
		public AppInfoEntryType Type
		{
			get
			{
				string type = _properties.GetPropertyValue<string>(null, "appinfo", "common", "type");
				if (type == null)
				{
					return AppInfoEntryType.Unknown;
				}
				string typeNormal = type.ToLowerInvariant();
				switch (typeNormal)
				{
					case "game": return AppInfoEntryType.Game;
					case "config": return AppInfoEntryType.Config;
					case "tool": return AppInfoEntryType.Tool;
					case "demo": return AppInfoEntryType.Demo;
					case "dlc": return AppInfoEntryType.DLC;
					case "application": return AppInfoEntryType.Application;
					case "video": return AppInfoEntryType.Video;
					case "guide": return AppInfoEntryType.Guide;
					case "music": return AppInfoEntryType.Music;
					case "beta": return AppInfoEntryType.Beta;
					default: // Log, but return unknown
						Log.WriteLine("Unrecognized entry type: {0}", typeNormal);
						return AppInfoEntryType.Unknown;
				}
			}
		}
		/// <summary>
		/// A missing launch table yields a new empty table not attached to _properties, so it only
		/// persists when assigned through the Launches setter.
		/// </summary>
		private PropertyTable GetLaunchPropertyTable()
		{
			var ret = _properties.GetPropertyValue<PropertyTable>(null, "appinfo", "config", "launch");
			if (ret == null)
			{
				ret = new PropertyTable();
			}
			return ret;
		}
		public LaunchTable Launches
		{
			get
			{
				return new LaunchTable(GetLaunchPropertyTable());
			}
			set
			{
				SetPropertyValue(PropertyType.Table, value.PropertyTable, "appinfo", "config", "launch");
			}
		}

		public override string ToString() { return Name; }

		public bool Revert()
		{
			if (_modifications != null && _modifications.OriginalData != null)
			{
				// Revert rebuilds the properties from the pre-modification snapshot. It returns
				// false when there is no modification or snapshot, or the snapshot parses to null.
				using (BinaryReader reader = new BinaryReader(new MemoryStream(_modifications.OriginalData)))
				{
					_properties = PropertyTableIO.ReadPropertyTable_Mods(reader);
				}
				if (_properties != null)
				{
					ClearCachedProps();
					_modifications = null;
					if (Modified != null)
					{
						Modified(this, EventArgs.Empty);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Layout: int id (0 ends the list and returns null), int block size, then 16 header bytes,
		/// a 20-byte hash, uint change number, a 20-byte hash and the property table. Both hashes
		/// are discarded because Write recomputes them.
		/// </summary>
		public static AppInfoEntry_0x07564428 FromReader(BinaryReader reader)
		{
			int id = reader.ReadInt32();
			if (id == 0)
			{
				return null;
			}
			var ret = new AppInfoEntry_0x07564428()
			{
				ID = id
			};
			try
			{
				int totalSize = reader.ReadInt32();
				byte[] data = reader.ReadBytes(totalSize);
				using (BinaryReader subReader = new BinaryReader(new MemoryStream(data)))
				{
					ret._stuffBeforeHash = subReader.ReadBytes(16);
					subReader.ReadBytes(20); // sha1 hash of the text form of the property table
					ret._changeNumber = subReader.ReadUInt32(); // If it's different from a modification's, Steam probably changed the entry and we'll need to merge.
					subReader.ReadBytes(20); // sha1 hash of the binary property table
					ret._properties = PropertyTableIO.ReadPropertyTable_0x00000000(subReader);
					// Undoes Write's decoration: the saved base name and type replace common
					// values that may carry the completed suffix or hidden prefix.
					string baseName = ret._properties.GetPropertyValue<string>(null, "appinfo", "steam_edit", "base_name");
					if (baseName != null)
					{
						ret._properties.SetPropertyValue(PropertyType.String, baseName, "appinfo", "common", "name");
					}
					string baseType = ret._properties.GetPropertyValue<string>(null, "appinfo", "steam_edit", "base_type");
					if (baseType != null)
					{
						ret._properties.SetPropertyValue(PropertyType.String, baseType, "appinfo", "common", "type");
					}
				}
				// Taken after the base values are restored, so the snapshot holds the undecorated
				// name and type.
				ret._originalData = PropertyTableIO.WritePropertyTable_Mods(ret._properties);
				ret.ClearCachedProps();
			}
			catch (Exception ex)
			{
				throw new AppInfoLoadException(String.Format("Failed to load entry with appId {0:X8}", ret.ID), ex);
			}
			return ret;
		}
		/// <summary>
		/// Decorations go into a table built from _properties, not into _properties, so the entry
		/// keeps its plain name and type.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			ClearCachedProps();

			PropertyTable actual = new PropertyTable(_properties);
			PropertyTable common = actual.GetPropertyValue<PropertyTable>(null, "appinfo", "common");
			if (common != null)
			{
				string name = Name;
				if (name != null)
				{
					// Store localized copy of name
					PropertyTable nameLocalized = common.GetPropertyValue<PropertyTable>(null, "name_localized");
					if (nameLocalized != null)
					{
						actual.SetPropertyValue(PropertyType.Table, nameLocalized, "appinfo", "steam_edit", "base_name_localized");
						common.RemoveProperty("name_localized");
					}
					actual.SetPropertyValue(PropertyType.String, name, "appinfo", "steam_edit", "base_name");
					// With completed marks on, "Portal" is written as "Portal ✓".
					if (SteamData.UseCompleted && IsCompleted)
					{
						name = name + SteamData.CompletedSuffix;
					}
					common.SetPropertyValue("name", PropertyType.String, name);
				}
				else
				{
					Log.WriteLine("AppEntry {0:X8} has null name!", ID);
				}

				string type = common.GetPropertyValue("type", "game");
				if (type != null)
				{
					actual.SetPropertyValue(PropertyType.String, type, "appinfo", "steam_edit", "base_type");
					// With hidden on, type "game" is written as "hidden_game".
					if (SteamData.UseHidden && IsHidden)
					{
						type = "hidden_" + type;
					}
					common.SetPropertyValue("type", PropertyType.String, type);
				}
				else
				{
					Log.WriteLine("AppEntry {0:X8} has null type!", ID);
				}
			}

			// The first hash covers the UTF-8 text form of the table and the second its binary
			// form, filling the two 20-byte slots FromReader skips.
			string strData = actual.ToString();
			byte[] arrayData = Encoding.UTF8.GetBytes(strData);
			SHA1 sha = SHA1.Create();
			byte[] hashOfData = sha.ComputeHash(arrayData);

			writer.Write(ID);
			byte[] propertyArray = PropertyTableIO.WritePropertyTable_0x00000000(actual);
			byte[] propertyHash = sha.ComputeHash(propertyArray);
			sha.Dispose();
			// The block is built in memory so its length can precede it; only Length bytes of
			// GetBuffer are written, excluding spare capacity.
			using (BinaryWriter internalWriter = new BinaryWriter(new MemoryStream()))
			{
				internalWriter.Write(_stuffBeforeHash);
				internalWriter.Write(hashOfData);
				internalWriter.Write(_changeNumber);
				internalWriter.Write(propertyHash);
				internalWriter.Write(propertyArray);
				MemoryStream stream = (MemoryStream)internalWriter.BaseStream;
				writer.Write((int)stream.Length);
				writer.Write(stream.GetBuffer(), 0, (int)stream.Length);
			}
		}
	}
}
