/*
 * Keeps the entries of an appinfo file with magic number 0x07564428 and writes them back. Load
 * starts after the magic number, reads one header value, then reads entries until FromReader
 * returns null, subscribing to each entry so that any edit raises this object's Modified. Save
 * builds the whole file in memory before opening the target: magic, header value, each entry, then
 * a zero app id as terminator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SteamEdit.Data.Impl
{
    class AppInfo_0x07564428 : IAppInfo
    {
        public const UInt32 MagicNumber = 0x07564428;
        /// <summary>
        /// This header value is carried from Load to Save unchanged.
        /// </summary>
        uint _unknownValueAtStart;
        public event EventHandler Modified;

        List<AppInfoEntry_0x07564428> _entries = new List<AppInfoEntry_0x07564428>();

        public IEnumerable<IAppInfoEntry> Entries { get { return _entries.Cast<IAppInfoEntry>(); } }

        public static IAppInfo Load(BinaryReader reader)
        {
            var appinfo = new AppInfo_0x07564428();

            appinfo._unknownValueAtStart = reader.ReadUInt32();

            AppInfoEntry_0x07564428 entry;
            while ((entry = AppInfoEntry_0x07564428.FromReader(reader)) != null)
            {
                appinfo._entries.Add(entry);
                entry.Modified += appinfo.OnEntryModified;
            }

            return appinfo;
        }

        public void Save(string path)
        {
            using (var stream = new BinaryWriter(new MemoryStream()))
            {
                stream.Write(MagicNumber);
                stream.Write(_unknownValueAtStart);
                foreach (AppInfoEntry_0x07564428 entry in this.Entries)
                {
                    entry.Write(stream);
                }

                //End List
                stream.Write(0);

                // The target is opened only after everything is serialized, so an exception while
                // writing entries leaves the existing file as it was.
                using (FileStream file = File.Open(path, FileMode.Create, FileAccess.Write))
                {
                    // Rewinds, because writing left the position at the end.
                    stream.BaseStream.Position = 0;
                    stream.BaseStream.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// Casting to this version's entry type throws for entries of other versions. Revert's
        /// result is not returned.
        /// </summary>
        public void RevertEntry(IAppInfoEntry entry)
        {
            ((AppInfoEntry_0x07564428)entry).Revert();
        }

        public void RemoveEntry(IAppInfoEntry entry)
        {
            if (entry != null)
            {
                var iEntry = (AppInfoEntry_0x07564428)entry;
                // Modified is raised whether or not the entry was in the list.
                _entries.Remove(iEntry);
                Modified?.Invoke(this, new EventArgs());
            }   
        }

        void OnEntryModified(object sender, EventArgs e)
        {
            Modified?.Invoke(this, new EventArgs());
        }
    }
}
