/*
 * Holds one app record of a binary appinfo file in memory as a property tree, lets callers read
 * and edit it, and writes it back. FromReader parses a length-prefixed record, puts back the name
 * and type that an earlier Write stashed under steam_edit, and stores the result as the baseline
 * snapshot. SetPropertyValue carries out every edit: it updates the tree, records the change in a
 * ModifiedEntry created on first use, raises Modified and clears the cached name and sort strings.
 * Write applies the completed suffix and hidden prefix to a new table built from the tree, hashes
 * its text form and emits the record. Revert rebuilds the tree from the record's saved baseline.
 */
using System;
using System.Text;
using System.Linq;
using System.IO;
using System.Security.Cryptography;

namespace SteamEdit.Data.Impl
{
    class AppInfoEntry_0x07564427 : IAppInfoEntry
    {
        /// <summary>
        /// Caches filled on first read for Name, HasSortAs and SortAs. Null means not yet computed,
        /// and ClearCachedProps resets all three after a change so the next read recomputes from
        /// the tree.
        /// </summary>
        string _cachedName;
        bool? _cachedHasSortAs;
        string _cachedSortAs;


        /// <summary>
        /// These are the first 16 bytes of the record body. They are not interpreted and are
        /// written back unchanged ahead of the recomputed hash.
        /// </summary>
        byte[] _stuffBeforeHash;
        uint _changeNumber;
        /// <summary>
        /// Snapshot of the tree taken right after load, serialized in the Mods format.
        /// GetOriginalDataCopy returns a copy of it, and the Modification setter may replace it.
        /// </summary>
        byte[] _originalData;
        PropertyTable _properties;
        /// <summary>
        /// Null until the first edit or until a record is assigned. IsModified reports exactly
        /// this.
        /// </summary>
        ModifiedEntry _modifications;

        /// <summary>
        /// Copied into a modification record as the version of its baseline when change numbers
        /// disagree.
        /// </summary>
        public uint AppInfoVersion { get { return AppInfo_0x07564427.MagicNumber; } }

        public event EventHandler Modified;

        void ClearCachedProps()
        {
            _cachedName = null;
            _cachedSortAs = null;
            _cachedHasSortAs = null;
        }

        public int ID  { get; private set; }
        public UInt32 ChangeNumber { get { return _changeNumber; } }

        /// <summary>
        /// Returns a clone so callers cannot alter the stored snapshot.
        /// </summary>
        public byte[] GetOriginalDataCopy() { return (byte[])_originalData.Clone(); }

        public T GetPropertyValue<T>(T DefaultValue, params string[] PropertyPath)
        {
            return _properties.GetPropertyValue<T>(DefaultValue, PropertyPath);
        }

        /// <summary>
        /// Walks every path element except the last, creating any missing intermediate table, then
        /// sets the leaf. For example, path appinfo, steam_edit, is_hidden on an entry without
        /// steam_edit creates that table under appinfo and stores is_hidden in it. If an existing
        /// element is not a table, the lookup yields null and an InvalidOperationException names
        /// the joined path. The change is then also recorded, and Modified fires only when
        /// AddChange returns true.
        /// </summary>
        public void SetPropertyValue(PropertyType Type, object Value, params string[] PropertyPath)
        {
            PropertyTable iter = _properties;
            // Take(Length - 1) leaves out the leaf. With an empty path the loop does nothing and
            // Last() throws.
            foreach (var p in PropertyPath.Take(PropertyPath.Length - 1))
            {
                PropertyTable next = null;

                if (iter.HasProperty(p))
                {
                    next = iter.GetPropertyValue<PropertyTable>(p, null);
                }
                else
                {
                    next = new PropertyTable();
                    iter.SetPropertyValue(p, PropertyType.Table, next);
                }

                if (next == null)
                    throw new InvalidOperationException("Couldn't get " + PropertyPath.Aggregate((A, B) => A + " \\ " + B) + " as a PropertyTable.");

                iter = next;
            }
            iter.SetPropertyValue(PropertyPath.Last(), Type, Value);

            // Recording happens after the tree is updated, so Modified listeners already see the
            // new value.
            if (ModificationsCreate().AddChange(Type, Value, PropertyPath))
                Modified?.Invoke(this, EventArgs.Empty);

            ClearCachedProps();
        }

        public ModifiedEntry Modification
        {
            get { return _modifications; }
            // Adopts a stored modification record and replays it onto the live tree. If the
            // record's baseline has the same change number as this entry, that baseline becomes
            // this entry's original data. If the numbers differ, the record's baseline, version
            // and change number are overwritten with this entry's current ones, so a later Revert
            // goes back to the freshly loaded data. Example: appinfo 0x00000010 and record
            // 0x0000000C gives the logged mismatch and the rebased record.
            set
            {
                if (value.OriginalData != null)
                {
                    var oldChangeNumber = value.OriginalDataChangeNumber;
                    if (oldChangeNumber == _changeNumber)
                    {
                        _originalData = (byte[])value.OriginalData.Clone();
                    }
                    else
                    {
                        Common.Log.WriteLine("{0:X8} {1} : ChangeNumber doesn't match. Assuming Steam updated, replacing data in Mod. Appinfo: {2:X8}; Mod: {3:X8}", ID, Name, _changeNumber, oldChangeNumber);
                        value.OriginalDataVersion = this.AppInfoVersion;
                        value.OriginalDataChangeNumber = this.ChangeNumber;
                        value.OriginalData = _originalData;
                    }
                }
                ClearCachedProps();
                _modifications = value;
                
                // ApplyChanges receives the tree directly rather than going through
                // SetPropertyValue, so Modified is raised here only if it reports a change.
                if (_modifications.ApplyChanges(_properties))
                    Modified?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates the record on the first edit. From then on IsModified stays true until Revert
        /// succeeds.
        /// </summary>
        ModifiedEntry ModificationsCreate()
        {
            if (_modifications == null)
                _modifications = new ModifiedEntry(this);

            return _modifications;
        }

        public bool IsModified { get { return (_modifications != null); } }

        public bool IsHidden
        {
            // Stored as an Int32 under appinfo/steam_edit. An absent value reads as 0, which means
            // false.
            get { return _properties.GetPropertyValue(0, "appinfo", "steam_edit", "is_hidden") != 0; }
            // Setting false writes only when the flag already exists, so a plain entry does not
            // gain a steam_edit table or a modification record just from being unhidden.
            set { if (value || _properties.HasProperty("appinfo", "steam_edit", "is_hidden")) SetPropertyValue(PropertyType.Int32, value ? 1 : 0, "appinfo", "steam_edit", "is_hidden"); }
        }

        public bool IsCompleted
        {
            get { return _properties.GetPropertyValue(0, "appinfo", "steam_edit", "is_completed") != 0; }
            // Same storage and write rule as IsHidden, under the is_completed key.
            set { if (value || _properties.HasProperty("appinfo", "steam_edit", "is_completed")) SetPropertyValue(PropertyType.Int32, value ? 1 : 0, "appinfo", "steam_edit", "is_completed"); }
        }

        public string Name
        {
            get {
                if (_cachedName == null)
                    _cachedName = _properties.GetPropertyValue<string>(null, "appinfo", "common", "name");

                return _cachedName;
            }
            set { SetPropertyValue(PropertyType.String, value, "appinfo", "common", "name"); ClearCachedProps(); }
        }

        public bool HasSortAs
        {
            get {
                if (!_cachedHasSortAs.HasValue)
                    _cachedHasSortAs = _properties.HasProperty("appinfo", "common", "sortas") && (_properties.GetPropertyValue<string>(Name, "appinfo", "common", "sortas").Length > 0);

                return _cachedHasSortAs.Value;
            }
        }

        public string SortAs
        {
            get
            {
                if (_cachedSortAs == null)
                {
                    // Falls back to Name when sortas is missing or empty, so the sort key equals
                    // the name unless one has been set.
                    _cachedSortAs = _properties.GetPropertyValue<string>(Name, "appinfo", "common", "sortas");
                    if (string.IsNullOrEmpty(_cachedSortAs))
                        _cachedSortAs = Name;
                }
                return _cachedSortAs;
            }
            set { SetPropertyValue(PropertyType.String, value, "appinfo", "common", "sortas"); ClearCachedProps(); }
        }

        public string InstallPath
        {
            get
            {
                // A missing installdir gives an empty string, so the result is just
                // steamapps/common under SteamData.SteamDir.
                string installpath = _properties.GetPropertyValue("", "appinfo", "config", "installdir");
                return Path.Combine(SteamData.SteamDir, "steamapps", "common", installpath);
            }
        }

        public AppInfoEntryType Type
        {
            get {
                // The type is lowercased first, so "Game" and "game" both map to Game. A missing
                // type yields Unknown silently, while unrecognized strings are logged before
                // returning Unknown.
                var s = _properties.GetPropertyValue<string>(null, "appinfo", "common", "type");
                if (s == null) return AppInfoEntryType.Unknown;
                var type = s.ToLowerInvariant();

                switch (type)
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
                    default: Common.Log.WriteLine("Unrecognized entry type: {0}", type); return AppInfoEntryType.Unknown;
                }
            }
        }

        PropertyTable GetLaunchPropertyTable()
        {
            // With no launch section this returns a new empty table that is not attached to
            // _properties. Only the Launches setter stores a table into the tree.
            var tab = _properties.GetPropertyValue<PropertyTable>(null, "appinfo", "config", "launch");
            if (tab == null)
                tab = new PropertyTable();
            return tab;
        }

        public LaunchTable Launches
        {
            get { return new LaunchTable(GetLaunchPropertyTable()); }
            set { SetPropertyValue(PropertyType.Table, value.PropertyTable, "appinfo", "config", "launch"); }
        }


        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Rebuilds the tree from the record's saved baseline, then drops the record and raises
        /// Modified. Returns false and changes nothing when there is no record or it holds no
        /// baseline.
        /// </summary>
        public bool Revert()
        {
            if (_modifications != null && _modifications.OriginalData != null)
            {
                using (var reader = new BinaryReader(new MemoryStream(_modifications.OriginalData)))
                {
                    _properties = PropertyTableIO.ReadPropertyTable_Mods(reader);
                }

                if (_properties != null)
                {
                    ClearCachedProps();
                    _modifications = null;
                    Modified?.Invoke(this, EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Record layout: an Int32 app id, where 0 ends the list and gives null; an Int32 body
        /// length; then the body. The body holds 16 preserved bytes, a 20-byte hash, a UInt32
        /// change number and the property table. The body is copied into its own buffer first, so
        /// the outer reader moves past exactly the stated length however much of it the table parse
        /// consumes.
        /// </summary>
        public static AppInfoEntry_0x07564427 FromReader(BinaryReader reader)
        {
            var appId = reader.ReadInt32();
            if (appId == 0)
                return null;

            var entry = new AppInfoEntry_0x07564427
            {
                ID = appId,
            };

            try
            {
                var numBytesInData = reader.ReadInt32();
                using (var entryReader = new BinaryReader(new MemoryStream(reader.ReadBytes(numBytesInData))))
                {
                    entry._stuffBeforeHash = entryReader.ReadBytes(16);

                    // Twenty bytes is the size of a SHA-1 digest. Write recomputes the hash, so
                    // the stored one is discarded.
                    var skipHash = entryReader.ReadBytes(20);

                    entry._changeNumber = entryReader.ReadUInt32();

                    entry._properties = PropertyTableIO.ReadPropertyTable_0x00000000(entryReader);

                    // Undoes Write's display changes. Write saves the plain name and type under
                    // steam_edit, so copying them back removes any completed suffix or hidden_
                    // prefix written to the file earlier.
                    var oldName = entry._properties.GetPropertyValue<string>(null, "appinfo", "steam_edit", "base_name");
                    if (oldName != null)
                        entry._properties.SetPropertyValue(PropertyType.String, oldName, "appinfo", "common", "name");

                    var oldType = entry._properties.GetPropertyValue<string>(null, "appinfo", "steam_edit", "base_type");
                    if (oldType != null)
                        entry._properties.SetPropertyValue(PropertyType.String, oldType, "appinfo", "common", "type");
                }
                // The baseline is taken after that restore, so reverting returns to the plain name
                // and type.
                entry._originalData = PropertyTableIO.WritePropertyTable_Mods(entry._properties);
                entry.ClearCachedProps();
            }
            catch (Exception e)
            {
                // Wraps any failure with the app id in hex; for example, id 440 appears as
                // 000001B8.
                throw new AppInfoLoadException($"Failed to load entry with appId {entry.ID:X8}", e);
            }
            return entry;
        }


        /// <summary>
        /// Serializes a new PropertyTable built from _properties. Under appinfo/common,
        /// name_localized moves to steam_edit/base_name_localized and the plain name is saved to
        /// steam_edit/base_name. When SteamData.UseCompleted and IsCompleted hold, the written name
        /// gains SteamData.CompletedSuffix. The type is saved to steam_edit/base_type and, when
        /// SteamData.UseHidden and IsHidden hold, is prefixed, so game becomes hidden_game.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // Clearing first makes Name below read the current tree instead of a cached value.
            ClearCachedProps();
            
            var tab = new PropertyTable(_properties);
            var common = tab.GetPropertyValue<PropertyTable>(null, "appinfo", "common");

            if (common != null)
            {
                // Name reads _properties rather than tab, so it returns the stored name.
                var n = Name;
                if (n == null)
                {
                    Common.Log.WriteLine("AppEntry {0:X8} has null name!", ID);
                }
                else
                {
                    var loc = common.GetPropertyValue<PropertyTable>(null, "name_localized");
                    if (loc != null)
                    {
                        // Keeps the localized names under steam_edit while removing them from
                        // common, so only the single name written below is present in common.
                        tab.SetPropertyValue(PropertyType.Table, loc, "appinfo", "steam_edit", "base_name_localized");
                        common.RemoveProperty("name_localized");
                    }
                    tab.SetPropertyValue(PropertyType.String, n, "appinfo", "steam_edit", "base_name");

                    if (SteamData.UseCompleted && IsCompleted)
                        n += SteamData.CompletedSuffix;

                    common.SetPropertyValue("name", PropertyType.String, n);
                }


                var t = common.GetPropertyValue<string>("type", "game");
                if (t == null)
                {
                    Common.Log.WriteLine("AppEntry {0:X8} has null type!", ID);
                }
                else
                {
                    tab.SetPropertyValue(PropertyType.String, t, "appinfo", "steam_edit", "base_type");

                    if (SteamData.UseHidden && IsHidden)
                        t = "hidden_" + t;

                    common.SetPropertyValue("type", PropertyType.String, t);
                }
            }
            

            // The hash covers the UTF-8 bytes of the table's text form, not its binary encoding.
            var str = tab.ToString();
            var bytes = Encoding.UTF8.GetBytes(str);
            var sha = SHA1.Create();
            var compHash = sha.ComputeHash(bytes);
            sha.Dispose();

            // ["appid"]
            writer.Write(ID);
            using (var entry = new BinaryWriter(new MemoryStream()))
            {
                entry.Write(_stuffBeforeHash);
                entry.Write(compHash);
                entry.Write(_changeNumber);

                var res = PropertyTableIO.WritePropertyTable_0x00000000(tab);
                entry.Write(res);

                var stream = ((MemoryStream)entry.BaseStream);

                // Writes the body length, then only the used bytes. GetBuffer can return more
                // capacity than Length, so the count bounds the write.
                writer.Write((int)stream.Length);
                writer.Write(stream.GetBuffer(), 0, (int)stream.Length);
            }
        }
    }
}
