/*
 * Keeps the entries of an appinfo file with magic number 0x07564429, whose keys come from a string
 * table stored after the entries. Load starts after the magic number and reads a header value and
 * the table's Int64 offset. It then jumps to the table to read a UInt32 count of zero-terminated
 * strings, returns to read entries until a zero app id, and subscribes to each entry so its edits
 * raise Modified. Save serializes the entries into a separate buffer first, because their strings
 * fill the table and the buffer's length fixes the table offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SteamEdit.Data.Impl
{
    class AppInfo_0x07564429 : IAppInfo
    {
        public const UInt32 MagicNumber = 0x07564429;
        uint _unknownValueAtStart;
        public event EventHandler Modified;

        List<AppInfoEntry_0x07564429> _entries = new List<AppInfoEntry_0x07564429>();

        public IEnumerable<IAppInfoEntry> Entries { get { return _entries.Cast<IAppInfoEntry>(); } }

        public static IAppInfo Load(BinaryReader reader)
        {
            var appinfo = new AppInfo_0x07564429();

            appinfo._unknownValueAtStart = reader.ReadUInt32();

            // Load string table
            var stringTablePos = reader.ReadInt64();
            // Remembers where the entries begin so the reader can return there after the jump,
            // which requires a seekable stream.
            long lastPos = reader.BaseStream.Position;
            reader.BaseStream.Position = stringTablePos;
            var count = reader.ReadUInt32();
            var stringTable = new string[count];
            for (uint i = 0; i < count; i++)
            {
                stringTable[i] = PropertyTableIO.ReadZString(reader);
            }
            // Entries are then parsed with the full table already in hand.
            reader.BaseStream.Position = lastPos;

            AppInfoEntry_0x07564429 entry;
            while ((entry = AppInfoEntry_0x07564429.FromReader(reader, stringTable)) != null)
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

                // The entries fill these as they are written, so the table is complete only after
                // the last entry.
                var stringTable = new List<string>();
                var stringLookup = new Dictionary<string, uint>();

                // Write string table at the end
                using (var entryStream = new BinaryWriter(new MemoryStream()))
                {
                    foreach (AppInfoEntry_0x07564429 entry in this.Entries)
                    {
                        entry.Write(entryStream, ref stringTable, ref stringLookup);
                    }
                    //End List
                    entryStream.Write(0);
                    
                    // The table offset from the file start is the bytes written so far, plus 8 for
                    // this Int64 itself, plus the whole entry block including its terminator.
                    // Example: magic and header put the position at 8, and 1000 bytes of entries
                    // give 8 + 8 + 1000 = 1016.
                    long tablePosition = (stream.BaseStream.Position + 8 + entryStream.BaseStream.Length); 
                    stream.Write(tablePosition);

                    // The entries follow the offset directly, so the table begins right where the
                    // offset points.
                    stream.Write(((MemoryStream)entryStream.BaseStream).ToArray());
                }
                
                // Write string table
                stream.Write((uint)stringTable.Count);
                // Written in list order, the same order in which Load rebuilds the array passed to
                // each entry.
                foreach (var str in stringTable)
                {
                    PropertyTableIO.WriteZString(stream, str);
                }


                // The file is created only after the whole image is built, so a serialization
                // failure leaves the old file intact.
                using (FileStream file = File.Open(path, FileMode.Create, FileAccess.Write))
                {
                    stream.BaseStream.Position = 0;
                    stream.BaseStream.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// Throws InvalidCastException for an entry of another version, and Revert's bool is not
        /// passed on.
        /// </summary>
        public void RevertEntry(IAppInfoEntry entry)
        {
            ((AppInfoEntry_0x07564429)entry).Revert();
        }

        public void RemoveEntry(IAppInfoEntry entry)
        {
            if (entry != null)
            {
                var iEntry = (AppInfoEntry_0x07564429)entry;
                _entries.Remove(iEntry);
                // Raised even if the entry was not present in the list.
                Modified?.Invoke(this, new EventArgs());
            }   
        }

        void OnEntryModified(object sender, EventArgs e)
        {
            // Forwards entry edits as a change to the whole file.
            Modified?.Invoke(this, new EventArgs());
        }
    }
}
