/*
 * Builds appinfo.vdf files in three layouts, told apart by the version number, and loads them into
 * SteamData. Write lays out each app as its id, its size and a body: zeroed header fields followed
 * by a binary key/value table. In layout 0x07564429 the keys are indices into one shared string
 * list, written after the entries, whose offset sits in the file header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SteamEdit.Data;

namespace SteamEdit.Tests
{
    /// <summary>
    /// Writes appinfo.vdf files byte by byte after the layouts the loaders read, and loads them
    /// through SteamData as the program does. A table is given as name/value pairs: a string, an
    /// int or a nested object[] of pairs.
    /// </summary>
    internal static class Catalogue
    {
        /// <summary>
        /// Extra pairs go into common after name and type; appid stays the first pair of appinfo,
        /// which Write relies on to read the id back.
        /// </summary>
        public static object[] App(int id, string name, string type, params object[] more)
        {
            var common = new List<object> { "name", name, "type", type };
            common.AddRange(more);
            return new object[] { "appinfo", new object[] { "appid", id, "common", common.ToArray() } };
        }

        public static string Write(string path, uint version, params object[][] apps)
        {
            // A non-null list means keys are written as indices, which happens only for the
            // 0x07564429 layout.
            var strings = version == 0x07564429 ? new List<string>() : null;
            using (var entries = new BinaryWriter(new MemoryStream()))
            {
                foreach (var app in apps)
                {
                    // Body fields, all zero here: 16 bytes, a 20-byte hash, change number 7 and,
                    // except in 0x07564427, a second 20-byte hash; the table follows.
                    var body = new BinaryWriter(new MemoryStream());
                    body.Write(new byte[16]);
                    body.Write(new byte[20]);
                    body.Write(7u);
                    if (version != 0x07564427) body.Write(new byte[20]);
                    Table(body, app, strings);
                    var bytes = ((MemoryStream)body.BaseStream).ToArray();
                    // This is the value of the first pair inside appinfo, which is the appid when
                    // the app comes from App.
                    entries.Write((int)((object[])app[1])[1]);
                    entries.Write(bytes.Length);
                    entries.Write(bytes);
                }
                // A zero appid ends the entry list.
                entries.Write(0);

                using (var file = new BinaryWriter(File.Create(path)))
                {
                    file.Write(version);
                    file.Write(1u);
                    var body = ((MemoryStream)entries.BaseStream).ToArray();
                    // The offset of the string list counts 4 bytes of version, 4 of the 1u and 8
                    // of this offset before the entries; entries of 100 bytes give 116.
                    if (strings != null) file.Write((long)(16 + body.Length));
                    file.Write(body);
                    if (strings != null)
                    {
                        file.Write((uint)strings.Count);
                        foreach (var s in strings) ZString(file, s);
                    }
                }
            }
            return path;
        }

        private static void Table(BinaryWriter w, object[] pairs, List<string> strings)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                object value = pairs[i + 1];
                // Type byte: 0 opens a nested table, 2 an int and 1 a zero-terminated string; byte
                // 8 closes each table.
                w.Write((byte)(value is object[] ? 0 : value is int ? 2 : 1));
                if (strings == null)
                    ZString(w, (string)pairs[i]);
                else
                {
                    // Each key is added once, so a key such as name used by two apps shares one
                    // index.
                    if (!strings.Contains((string)pairs[i])) strings.Add((string)pairs[i]);
                    w.Write(strings.IndexOf((string)pairs[i]));
                }
                if (value is object[] table) Table(w, table, strings);
                else if (value is int n) w.Write(n);
                else ZString(w, (string)value);
            }
            w.Write((byte)8);
        }

        private static void ZString(BinaryWriter w, string s)
        {
            w.Write(Encoding.UTF8.GetBytes(s));
            w.Write((byte)0);
        }

        /// <summary>
        /// A new temporary folder standing for a Steam install, with appcache/ in it.
        /// </summary>
        public static string NewSteamFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "steamedit-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "appcache"));
            return dir;
        }

        public static void Load(string appInfoPath, bool completed = true, bool hidden = true)
        {
            // DataDirectory is the folder above appcache, so mods.dat is kept in the Steam folder.
            var init = new SteamDataInitProps
            {
                AppInfoPath = appInfoPath,
                DataDirectory = Path.GetDirectoryName(Path.GetDirectoryName(appInfoPath)),
                EnableCompleted = completed,
                EnableHidden = hidden
            };
            SteamData.Initialize(ref init);
        }

        public static IAppInfoEntry Entry(int id)
        {
            // Linear search; the result is null when no app has that id.
            foreach (var entry in SteamData.AppInfoData.Entries)
                if (entry.ID == id) return entry;
            return null;
        }
    }
}
