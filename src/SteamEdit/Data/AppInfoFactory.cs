/*
 * Reads the first four bytes of appinfo.vdf as a little-endian unsigned version tag and passes the
 * open reader, positioned just after it, to the one of three loaders whose MagicNumber matches.
 */
using System;
using System.IO;
using SteamEdit.Data.Impl;

namespace SteamEdit.Data
{
    static class AppInfoFactory
    {
        public static IAppInfo Load(String path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Cannot find Steam's appinfo.vdf file", path);
            }

            // Disposing the reader closes the file on return, so each loader must finish reading
            // before it returns.
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                uint SteamVersion = reader.ReadUInt32();
                switch (SteamVersion)
                {
                    case AppInfo_0x07564427.MagicNumber: return AppInfo_0x07564427.Load(reader);
                    case AppInfo_0x07564428.MagicNumber: return AppInfo_0x07564428.Load(reader);
                    case AppInfo_0x07564429.MagicNumber: return AppInfo_0x07564429.Load(reader);
                    default:
                        throw new UnknownAppInfoVersionException(path, SteamVersion);
                }
            }
        }
    }
}
