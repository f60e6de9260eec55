/*
 * PropertyTableIO reads and writes PropertyTable trees in three binary layouts. Each record is a
 * type byte, a name and a type-specific value; Table values recurse, and an END type byte closes
 * each table. Format 0x00000000 and the Mods format share one layout: names and String values are
 * NUL-terminated UTF-8, and WString values are NUL-terminated UTF-16LE. Format 0x07564429 instead
 * writes names and WString values as uint32 indexes into a string table that the caller supplies
 * when reading and that the writer extends when writing. Colors take three bytes (R, G, B), and
 * the readers throw NotImplementedException for any type without a case, Pointer included.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace SteamEdit.Data
{
    internal static class PropertyTableIO
    {
        /// <summary>
        /// Bytes are read up to a zero byte, which is consumed but not returned, and then decoded
        /// as UTF-8. GetBuffer can return a buffer longer than the written data, which is why only
        /// Length bytes are decoded. Reaching the end of the stream before the terminator throws
        /// EndOfStreamException.
        /// </summary>
        internal static string ReadZString(BinaryReader reader)
        {
            using (MemoryStream stringBits = new MemoryStream())
            {
                byte next;
                while ((next = reader.ReadByte()) != 0x00)
                    stringBits.WriteByte(next);

                byte[] bytes = stringBits.GetBuffer();
                return Encoding.UTF8.GetString(bytes, 0, (int)stringBits.Length);
            }
        }

        /// <summary>
        /// A string that contains '\0' would read back cut off at that character, because the
        /// reader stops at the first zero byte.
        /// </summary>
        internal static void WriteZString(BinaryWriter writer, string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            writer.Write(bytes);
            writer.Write((byte)0x00);
        }

        #region Read_0x00000000
        #region Read strings
        private static string ReadString_0x00000000(BinaryReader reader)
        {
            using (MemoryStream stringBits = new MemoryStream())
            {
                byte next;
                while ((next = reader.ReadByte()) != 0x00)
                    stringBits.WriteByte(next);

                byte[] bytes = stringBits.GetBuffer();
                return Encoding.UTF8.GetString(bytes, 0, (int)stringBits.Length);
            }
        }

        /// <summary>
        /// Reads 16-bit little-endian units up to a zero unit and casts each to char, which matches
        /// Encoding.Unicode on the write side; a surrogate pair passes through as two chars.
        /// </summary>
        private static string ReadWideString_0x00000000(BinaryReader reader)
        {
            StringBuilder sb = new StringBuilder();
            char nextChar;
            while ((nextChar = (char)reader.ReadUInt16()) != 0x00)
                sb.Append(nextChar);

            return sb.ToString();
        }
        #endregion
        #region Write strings
        internal static void WriteString_0x00000000(BinaryWriter writer, string str)
        {
            byte[] stringBytes = Encoding.UTF8.GetBytes(str);
            writer.Write(stringBytes);
            writer.Write((byte)0x00);
        }

        internal static void WriteWideString_0x00000000(BinaryWriter writer, string str)
        {
            byte[] stringBytes = Encoding.Unicode.GetBytes(str);
            writer.Write(stringBytes);
            // The terminator is a 16-bit zero, that is, two zero bytes.
            writer.Write((ushort)0x0000);
        }
        #endregion
        #region Read wide string
        private static string ReadWideString_0x07564429(BinaryReader reader, IList<string> stringTable)
        {
            uint stringOffset = reader.ReadUInt32();
            // The stored number is an index into stringTable, not a byte position, and it is cast
            // to int before indexing.
            return stringTable[(int)stringOffset];
        }
        #endregion
        #region Write wide string
        /// <summary>
        /// Each distinct string is appended once: the first write of a new string takes index
        /// stringTable.Count (4 when four strings exist), and later writes reuse that index through
        /// stringLookup. The two collections must therefore be kept in step.
        /// </summary>
        internal static void WriteWideString_0x07564429(BinaryWriter writer, string str, 
            List<string> stringTable, Dictionary<string, uint> stringLookup)
        {
            uint index = uint.MaxValue;
            if (!stringLookup.TryGetValue(str, out index))
            {
                index = (uint)stringTable.Count;
                stringTable.Add(str);
                stringLookup.Add(str, index);
            }
            writer.Write(index);
        }
        #endregion

        /// <summary>
        /// Alpha is not stored, so Color.FromArgb with three components returns alpha 255; the
        /// writer drops A.
        /// </summary>
        private static Color ReadColor_0x00000000(BinaryReader reader)
        {
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            return Color.FromArgb(r, g, b);
        }
        #endregion

        #region Write_0x00000000
        private static void WriteColor_0x00000000(BinaryWriter writer, Color color)
        {
            writer.Write(color.R);
            writer.Write(color.G);
            writer.Write(color.B);
        }
        #endregion

        #region Format_0x00000000
        public static PropertyTable ReadPropertyTable_0x00000000(BinaryReader reader)
        {
            PropertyTable table = new PropertyTable();
            
            PropertyType type;
            // Each pass reads a type byte, a name and a value; a nested table consumes its own END
            // byte, so this loop ends only at its own terminator. For example, Int32 "a" = 5 is
            // the type byte, 'a', 0x00, then four bytes of 5.
            while ((type = (PropertyType)reader.ReadByte()) != PropertyType.END)
            {
                string name = ReadString_0x00000000(reader);
                object value = null;
                switch (type)
                {
                    case PropertyType.Table:
                        value = ReadPropertyTable_0x00000000(reader);
                        break;
                    case PropertyType.String:
                        value = ReadString_0x00000000(reader);
                        break;
                    case PropertyType.WString:
                        value = ReadWideString_0x00000000(reader);
                        break;
                    case PropertyType.Int32:
                        value = reader.ReadInt32();
                        break;
                    case PropertyType.Uint64:
                        value = reader.ReadUInt64();
                        break;
                    case PropertyType.Float:
                        value = reader.ReadSingle();
                        break;
                    case PropertyType.Color:
                        value = ReadColor_0x00000000(reader);
                        break;
                    default:
                        throw new NotImplementedException("The property type " + type + " has not been implemented.");
                }
                table.AddPropertyValue(name, type, value);
            }

            return table;
        }

        /// <summary>
        /// Records are written in table.Properties order, and each value is fetched with GetValue
        /// of the CLR type that matches its PropertyType.
        /// </summary>
        public static void WritePropertyTable_0x00000000(BinaryWriter writer, PropertyTable table)
        {
            foreach (Property prop in table.Properties)
            {
                writer.Write((byte)prop.PropertyType);
                WriteString_0x00000000(writer, prop.Name);
                switch (prop.PropertyType)
                {
                    case PropertyType.Table:
                        WritePropertyTable_0x00000000(writer, prop.GetValue<PropertyTable>());
                        break;
                    case PropertyType.String:
                        WriteString_0x00000000(writer, prop.GetValue<string>());
                        break;
                    case PropertyType.WString:
                        WriteWideString_0x00000000(writer, prop.GetValue<string>());
                        break;
                    case PropertyType.Int32:
                        writer.Write(prop.GetValue<int>());
                        break;
                    case PropertyType.Uint64:
                        writer.Write(prop.GetValue<ulong>());
                        break;
                    case PropertyType.Float:
                        writer.Write(prop.GetValue<float>());
                        break;
                    case PropertyType.Color:
                        WriteColor_0x00000000(writer, prop.GetValue<Color>());
                        break;
                    default:
                        throw new NotImplementedException("The value type " + prop.PropertyType + " has not been implemented.");
                }
            }

            writer.Write((byte)PropertyType.END);
        }

        /// <summary>
        /// Serializes to a MemoryStream; ToArray returns only the bytes written, not the stream's
        /// spare capacity.
        /// </summary>
        public static byte[] WritePropertyTable_0x00000000(PropertyTable table)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                WritePropertyTable_0x00000000(writer, table);
                return ((MemoryStream)writer.BaseStream).ToArray();
            }
        }
        #endregion

        #region Format_0x07564429
        /// <summary>
        /// Names and WString values are resolved through stringTable, while String values stay
        /// inline UTF-8, so reading needs the same string list the writer produced.
        /// </summary>
        public static PropertyTable ReadPropertyTable_0x07564429(BinaryReader reader, IList<string> stringTable)
        {
            PropertyTable table = new PropertyTable();
            
            PropertyType type;
            while ((type = (PropertyType)reader.ReadByte()) != PropertyType.END)
            {
                string name = ReadWideString_0x07564429(reader, stringTable);
                object value = null;
                switch (type)
                {
                    case PropertyType.Table:
                        value = ReadPropertyTable_0x07564429(reader, stringTable);
                        break;
                    case PropertyType.String:
                        value = ReadString_0x00000000(reader);
                        break;
                    case PropertyType.WString:
                        value = ReadWideString_0x07564429(reader, stringTable);
                        break;
                    case PropertyType.Int32:
                        value = reader.ReadInt32();
                        break;
                    case PropertyType.Uint64:
                        value = reader.ReadUInt64();
                        break;
                    case PropertyType.Float:
                        value = reader.ReadSingle();
                        break;
                    case PropertyType.Color:
                        value = ReadColor_0x00000000(reader);
                        break;
                    default:
                        throw new NotImplementedException("The property type " + type + " has not been implemented.");
                }
                table.AddPropertyValue(name, type, value);
            }

            return table;
        }

        /// <summary>
        /// The string table is not written here; stringTable and stringLookup carry it across
        /// calls, and whoever reads the output must get that same list.
        /// </summary>
        public static void WritePropertyTable_0x07564429(BinaryWriter writer, PropertyTable table, List<string> stringTable, Dictionary<string, uint> stringLookup)
        {
            foreach (Property prop in table.Properties)
            {
                writer.Write((byte)prop.PropertyType);
                WriteWideString_0x07564429(writer, prop.Name, stringTable, stringLookup);
                switch (prop.PropertyType)
                {
                    case PropertyType.Table:
                        WritePropertyTable_0x07564429(writer, prop.GetValue<PropertyTable>(), stringTable, stringLookup);
                        break;
                    case PropertyType.String:
                        WriteString_0x00000000(writer, prop.GetValue<string>());
                        break;
                    case PropertyType.WString:
                        WriteWideString_0x07564429(writer, prop.GetValue<string>(), stringTable, stringLookup);
                        break;
                    case PropertyType.Int32:
                        writer.Write(prop.GetValue<int>());
                        break;
                    case PropertyType.Uint64:
                        writer.Write(prop.GetValue<ulong>());
                        break;
                    case PropertyType.Float:
                        writer.Write(prop.GetValue<float>());
                        break;
                    case PropertyType.Color:
                        WriteColor_0x00000000(writer, prop.GetValue<Color>());
                        break;
                    default:
                        throw new NotImplementedException("The value type " + prop.PropertyType + " has not been implemented.");
                }
            }

            writer.Write((byte)PropertyType.END);
        }

        /// <summary>
        /// Even in this byte-array form, the string collections are extended as a side effect.
        /// </summary>
        public static byte[] WritePropertyTable_0x07564429(PropertyTable table, List<string> stringTable, Dictionary<string, uint> stringLookup)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                WritePropertyTable_0x07564429(writer, table, stringTable, stringLookup);
                return ((MemoryStream)writer.BaseStream).ToArray();
            }
        }
        #endregion

        #region Format_Mods
        /// <summary>
        /// Same byte layout as ReadPropertyTable_0x00000000; Mods.Load uses it for each record's
        /// changes.
        /// </summary>
        public static PropertyTable ReadPropertyTable_Mods(BinaryReader reader)
        {
            PropertyTable table = new PropertyTable();
            
            PropertyType type;
            while ((type = (PropertyType)reader.ReadByte()) != PropertyType.END)
            {
                string name = ReadString_0x00000000(reader);
                object value = null;
                switch (type)
                {
                    case PropertyType.Table:
                        value = ReadPropertyTable_Mods(reader);
                        break;
                    case PropertyType.String:
                        value = ReadString_0x00000000(reader);
                        break;
                    case PropertyType.WString:
                        value = ReadWideString_0x00000000(reader);
                        break;
                    case PropertyType.Int32:
                        value = reader.ReadInt32();
                        break;
                    case PropertyType.Uint64:
                        value = reader.ReadUInt64();
                        break;
                    case PropertyType.Float:
                        value = reader.ReadSingle();
                        break;
                    case PropertyType.Color:
                        value = ReadColor_0x00000000(reader);
                        break;
                    default:
                        throw new NotImplementedException("The property type " + type + " has not been implemented.");
                }
                table.AddPropertyValue(name, type, value);
            }

            return table;
        }

        /// <summary>
        /// Mods.Save calls this for each modified entry's changes, and ReadPropertyTable_Mods reads
        /// them back.
        /// </summary>
        public static void WritePropertyTable_Mods(BinaryWriter writer, PropertyTable table)
        {
            foreach (Property prop in table.Properties)
            {
                writer.Write((byte)prop.PropertyType);
                WriteString_0x00000000(writer, prop.Name);
                switch (prop.PropertyType)
                {
                    case PropertyType.Table:
                        WritePropertyTable_Mods(writer, prop.GetValue<PropertyTable>());
                        break;
                    case PropertyType.String:
                        WriteString_0x00000000(writer, prop.GetValue<string>());
                        break;
                    case PropertyType.WString:
                        WriteWideString_0x00000000(writer, prop.GetValue<string>());
                        break;
                    case PropertyType.Int32:
                        writer.Write(prop.GetValue<int>());
                        break;
                    case PropertyType.Uint64:
                        writer.Write(prop.GetValue<ulong>());
                        break;
                    case PropertyType.Float:
                        writer.Write(prop.GetValue<float>());
                        break;
                    case PropertyType.Color:
                        WriteColor_0x00000000(writer, prop.GetValue<Color>());
                        break;
                    default:
                        throw new NotImplementedException("The value type " + prop.PropertyType + " has not been implemented.");
                }
            }

            writer.Write((byte)PropertyType.END);
        }

        public static byte[] WritePropertyTable_Mods(PropertyTable table)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                WritePropertyTable_Mods(writer, table);
                return ((MemoryStream)writer.BaseStream).ToArray();
            }
        }
        #endregion
    }
}
