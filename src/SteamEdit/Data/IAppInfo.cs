using System;
using System.Collections.Generic;

namespace SteamEdit.Data
{
    /// <summary>
    /// A library of all data stored in the 'appinfo.vdf' file used by the Steam client.
    /// </summary>
    internal interface IAppInfo
    {
        /// <summary>
        /// Occurs when either the list of entries or a single entry gets modified.
        /// </summary>
        event EventHandler Modified;


        /// <summary>
        /// Gets a list of all entries currently in the library.
        /// </summary>
        IEnumerable<IAppInfoEntry> Entries { get; }


        /// <summary>
        /// Saves the current library to the given path.
        /// </summary>
        /// <param name="path">The path that should be written to.</param>
        void Save(string path);

        /// <summary>
        /// Reverts the entry to its previous state.
        /// </summary>
        /// <param name="entry">The entry that gets reverted.</param>
        void RevertEntry(IAppInfoEntry entry);

        /// <summary>
        /// If present, removes the given entry from the library.
        /// </summary>
        /// <param name="entry">The entry that is removed.</param>
        void RemoveEntry(IAppInfoEntry entry);
    }
}
