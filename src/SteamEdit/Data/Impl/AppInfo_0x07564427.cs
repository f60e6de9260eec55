using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SteamEdit.Data.Impl
{
    /// <summary>
    /// A key-value store of data for the games in a Steam library.
    /// </summary>
    internal class AppInfo_0x07564427 : IAppInfo
    {
        /// <summary>
        /// Save writes this first; Load expects the reader to be already past it.
        /// </summary>
        public const uint MagicNumber = 0x07564427;

        private List<AppInfoEntry_0x07564427> _entries = new List<AppInfoEntry_0x07564427>();
        private uint _unknownValueAtStart;


        /// <summary>
        /// Occurs when either the entries list or a single entry gets modified.
        /// </summary>
        public event EventHandler Modified;

        /// <summary>
        /// Gets all entries in the file.
        /// </summary>
        public IEnumerable<IAppInfoEntry> Entries => _entries.Cast<IAppInfoEntry>();


        public static IAppInfo Load(BinaryReader reader)
        {
            AppInfo_0x07564427 appInfo = new AppInfo_0x07564427();
            // Kept so that Save writes it back unchanged after the magic number.
            appInfo._unknownValueAtStart = reader.ReadUInt32();
            // Read entries until none are left.
            AppInfoEntry_0x07564427 entry;
            // A null from FromReader ends the list.
            while ((entry = AppInfoEntry_0x07564427.FromReader(reader)) != null)
            {
                appInfo._entries.Add(entry);
                // Edits to any loaded entry are raised again as the library's Modified event.
                entry.Modified += appInfo.OnEntryModified;
            }

            return appInfo;
        }


        public void Save(string path)
        {
            // The whole file is built in memory first, so a failure while writing entries leaves
            // the file on disk untouched.
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                // Write file header.
                writer.Write(MagicNumber);
                writer.Write(_unknownValueAtStart);
                // Write complete info entries.
                foreach (AppInfoEntry_0x07564427 entry in Entries)
                {
                    entry.Write(writer);
                }

                // Write footer.
                writer.Write(0);

                // Only now do we write changes to disk, to 'ensure'
                // the file being written isn't changed mid-write.
                using (FileStream stream = File.Open(path, FileMode.Create, FileAccess.Write))
                {
                    // Rewind first, or CopyTo would start at the end and copy nothing.
                    writer.BaseStream.Position = 0;
                    writer.BaseStream.CopyTo(stream);
                }
            }
        }


        public void RevertEntry(IAppInfoEntry entry)
        {
            // The cast throws for entries of any other type, and a null entry is ignored.
            AppInfoEntry_0x07564427 appEntry = (AppInfoEntry_0x07564427) entry;
            appEntry?.Revert();
        }
        public void RemoveEntry(IAppInfoEntry entry)
        {
            AppInfoEntry_0x07564427 appEntry = (AppInfoEntry_0x07564427) entry;
            if (appEntry != null)
            {
                _entries.Remove(appEntry);
                Modified?.Invoke(this, new EventArgs());
            }
        }


        private void OnEntryModified(object sender, EventArgs e)
        {
            Modified?.Invoke(this, new EventArgs());
        }
    }
}
