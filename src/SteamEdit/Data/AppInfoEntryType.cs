using System;

namespace SteamEdit.Data
{
    /// <summary>
    /// An enum representing the different possible types of an entry as defined in the 'common' property table of an entry.
    /// </summary>
    [Flags]
    internal enum AppInfoEntryType
    {
        None = 0,

        /// <summary>
        /// Each value is a separate bit, so types can be combined; Unknown is a bit, not zero.
        /// </summary>
        Unknown = 1 << 0,

        Game = 1 << 1,
        Config = 1 << 2,
        Tool = 1 << 3,
        Demo = 1 << 4,
        DLC = 1 << 5,
        Application = 1 << 6,
        Video = 1 << 7,
        Guide = 1 << 8,
        Music = 1 << 9,
        Beta = 1 << 10
    }
}
