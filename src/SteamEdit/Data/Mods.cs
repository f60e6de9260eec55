/*
 * Mods stores per-app modifications in a versioned binary file and reattaches them to the entries
 * of an IAppInfo. Load reads a uint version and picks a reader for version 4, 5 or 6; any other
 * version is logged and the file is ignored. The chosen reader builds ModifiedEntry records, and
 * each one is assigned to the entry with the same ID, so records with no matching ID are dropped.
 * A ModifiedEntry pairs a PropertyTable of changes with a snapshot of the entry's original bytes,
 * version and change number, and ApplyChanges merges those changes recursively into an entry's
 * table. Save always writes version 6 for every entry that reports IsModified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SteamEdit.Data.Impl;

namespace SteamEdit.Data
{
    internal class ModifiedEntry
    {
        public readonly int ID;

        private byte[] _originalData;
        public byte[] OriginalData
        {
            get => _originalData;
            // The setter stores a clone, so later writes to the caller's array do not alter the
            // snapshot; the getter returns the stored array itself.
            set
            {
                if (value != null)
                    _originalData = (byte[])value.Clone();
                else
                    _originalData = null;
            }
        }
        public uint OriginalDataVersion { get; set; }
        public uint OriginalDataChangeNumber { get; set; }

        public PropertyTable Changes { get; set; }

        public ModifiedEntry(IAppInfoEntry entry)
        {
            ID = entry.ID;
            OriginalDataVersion = entry.AppInfoVersion;
            OriginalDataChangeNumber = entry.ChangeNumber;
            OriginalData = entry.GetOriginalDataCopy();
            Changes = new PropertyTable();
        }

        /// <summary>
        /// Changes and OriginalData stay null here; the file readers set Changes right after
        /// construction, and ApplyChanges returns false while Changes is null.
        /// </summary>
        public ModifiedEntry(int id)
        {
            ID = id;
        }

        public bool AddChange(PropertyType type, object value, string[] propertyPath)
        {
            return Changes.SetPropertyValue(type, value, propertyPath);
        }

        public bool ApplyChanges(PropertyTable entryTable)
        {
            return Changes != null && ApplyChanges(Changes, entryTable);
        }

        /// <summary>
        /// Walks changesTable key by key: Table values recurse into the same-named sub-table of
        /// entryTable, and any other value overwrites the key with its type. The result is true if
        /// any SetPropertyValue at any depth reported a change; for example, changes
        /// {common:{name:"X"}} applied to an entry without "common" first create an empty "common"
        /// and then set name.
        /// </summary>
        private bool ApplyChanges(PropertyTable changesTable, PropertyTable entryTable)
        {
            bool modified = false;
            foreach (string key in changesTable.PropertyNames)
            {
                object newValue = changesTable.GetPropertyAsObject(key);
                PropertyType valueType = changesTable.GetPropertyType(key);

                if (valueType == PropertyType.Table)
                {
                    PropertyTable subChangesTable = (PropertyTable)newValue;
                    PropertyTable subEntryTable = entryTable.GetPropertyValue<PropertyTable>(key, null);
                    if (subEntryTable == null)
                    {
                        subEntryTable = new PropertyTable();
                        // The result of this SetPropertyValue is ignored, so creating a missing
                        // sub-table does not by itself make the method return true.
                        entryTable.SetPropertyValue(key, PropertyType.Table, subEntryTable);
                    }
                    if (ApplyChanges(subChangesTable, subEntryTable))
                        modified = true;
                }
                else
                {
                    if (entryTable.SetPropertyValue(key, valueType, newValue))
                        modified = true;
                }
            }

            return modified;
        }
    }

    internal class Mods
    {
        /// <summary>
        /// Save writes this value as the first uint, and Load accepts it along with 4 and 5.
        /// </summary>
        private const uint CurrentVersion = 6;

        private readonly IAppInfo _appInfo;

        private Mods(IAppInfo appInfo)
        {
            _appInfo = appInfo;
        }

        public static Mods Load(string path, IAppInfo appInfo)
        {
            Mods mods = new Mods(appInfo);

            if (File.Exists(path))
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    uint modsVersion = reader.ReadUInt32();
                    ReaderFunction readerFunction = mods.GetReaderFunction(modsVersion);
                    if (readerFunction != null)
                    {
                        List<ModifiedEntry> modEntries = new List<ModifiedEntry>();
                        readerFunction(reader, modEntries);

                        foreach (ModifiedEntry modEntry in modEntries)
                        {
                            // Linear search per record; only the first entry whose ID matches
                            // receives the modification.
                            IAppInfoEntry entry = mods._appInfo.Entries.FirstOrDefault<IAppInfoEntry>((IAppInfoEntry e) => { return e.ID == modEntry.ID; });
                            if (entry != null) entry.Modification = modEntry;
                        }
                    }
                }
            }

            return mods;
        }

        private ReaderFunction GetReaderFunction(uint version)
        {
            switch (version)
            {
                case 4: return ReadModsV4;
                case 5: return ReadModsV5;
                case 6: return ReadModsV6;
                default:
                    Common.Log.WriteLine("Mods file has unsupported version {0}", version);
                    return null;
            }
        }

        private void ReadModsV4(BinaryReader reader, List<ModifiedEntry> modEntries)
        {
            int modCount = reader.ReadInt32();
            for (int i = 0; i < modCount; i++)
            {
                ModifiedEntry modEntry = new ModifiedEntry(reader.ReadInt32());
                modEntry.Changes = PropertyTableIO.ReadPropertyTable_Mods(reader);
                // Version 4 records have no original-version field, so it is set to 0.
                modEntry.OriginalDataVersion = 0;

                int originalDataLength = reader.ReadInt32();
                // After the length field, 36 bytes are skipped, the change number is read and 20
                // more bytes are skipped; 36 + 4 + 20 = 60, which is why only originalDataLength -
                // 60 bytes remain as the stored data.
                reader.BaseStream.Seek(36, SeekOrigin.Current);
                modEntry.OriginalDataChangeNumber = reader.ReadUInt32();
                reader.BaseStream.Seek(20, SeekOrigin.Current);
                modEntry.OriginalData = reader.ReadBytes(originalDataLength - 60);

                modEntries.Add(modEntry);
            }
        }

        private void ReadModsV5(BinaryReader reader, List<ModifiedEntry> modEntries)
        {
            int modCount = reader.ReadInt32();
            for (int i = 0; i < modCount; i++)
            {
                ModifiedEntry modEntry = new ModifiedEntry(reader.ReadInt32());
                modEntry.Changes = PropertyTableIO.ReadPropertyTable_Mods(reader);
                modEntry.OriginalDataVersion = reader.ReadUInt32();

                int originalDataLength = reader.ReadInt32();
                reader.BaseStream.Seek(36, SeekOrigin.Current);
                modEntry.OriginalDataChangeNumber = reader.ReadUInt32();
                reader.BaseStream.Seek(20, SeekOrigin.Current);
                modEntry.OriginalData = reader.ReadBytes(originalDataLength - 60);

                // When the stored version is at or above AppInfo_0x07564429.MagicNumber, the
                // original snapshot is discarded and its version and change number are reset to 0.
                if (modEntry.OriginalDataVersion >= AppInfo_0x07564429.MagicNumber)
                {
                    modEntry.OriginalData = null;
                    modEntry.OriginalDataVersion = 0;
                    modEntry.OriginalDataChangeNumber = 0;
                }

                modEntries.Add(modEntry);
            }
        }

        private void ReadModsV6(BinaryReader reader, List<ModifiedEntry> modEntries)
        {
            int modCount = reader.ReadInt32();
            for (int i = 0; i < modCount; i++)
            {
                ModifiedEntry modEntry = new ModifiedEntry(reader.ReadInt32());
                modEntry.Changes = PropertyTableIO.ReadPropertyTable_Mods(reader);
                modEntry.OriginalDataVersion = reader.ReadUInt32();
                modEntry.OriginalDataChangeNumber = reader.ReadUInt32();

                int originalDataLength = reader.ReadInt32();
                // Version 6 stores the raw data directly after its length, and a length of zero or
                // below reads back as null.
                if (originalDataLength > 0)
                    modEntry.OriginalData = reader.ReadBytes(originalDataLength);
                else
                    modEntry.OriginalData = null;

                modEntries.Add(modEntry);
            }
        }

        public void Save(string path)
        {
            // The whole file is built in memory first, so the target is created or truncated only
            // after serialization finishes; an exception while writing records leaves any existing
            // file untouched.
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                writer.Write(CurrentVersion);

                // The count uses the same IsModified predicate as the loop below, so it matches
                // the number of records the reader will expect.
                int modCount = _appInfo.Entries.Count<IAppInfoEntry>((IAppInfoEntry e) => e.IsModified);
                writer.Write(modCount);

                foreach (IAppInfoEntry entry in _appInfo.Entries.Where<IAppInfoEntry>((IAppInfoEntry e) => e.IsModified))
                {
                    writer.Write(entry.Modification.ID);
                    PropertyTableIO.WritePropertyTable_Mods(writer, entry.Modification.Changes); //actual mod

                    writer.Write(entry.Modification.OriginalDataVersion);
                    writer.Write(entry.Modification.OriginalDataChangeNumber);

                    // A null snapshot is written with length 0, and so is an empty array; the
                    // version 6 reader turns both back into null.
                    writer.Write(entry.Modification.OriginalData != null ? entry.Modification.OriginalData.Length : 0);
                    if (entry.Modification.OriginalData != null)
                        writer.Write(entry.Modification.OriginalData);
                }

                using (FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.Write))
                {
                    writer.BaseStream.Position = 0;
                    writer.BaseStream.CopyTo(fileStream);
                }
            }
        }

        #region private types
        /// <summary>
        /// Each reader consumes the records after the version field and appends them to the list in
        /// file order.
        /// </summary>
        private delegate void ReaderFunction(BinaryReader reader, List<ModifiedEntry> modEntries);
        #endregion
    }
}
