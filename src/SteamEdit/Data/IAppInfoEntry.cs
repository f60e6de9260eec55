using System;

namespace SteamEdit.Data
{
    /// <summary>
    /// The library's revert and remove methods cast to their own entry type, so other
    /// implementations cannot be passed to them.
    /// </summary>
    internal interface IAppInfoEntry
    {
        int ID { get; }
        uint AppInfoVersion { get; }
        uint ChangeNumber { get; }


        /// <summary>
        /// Copies the original data of this entry into a new buffer.
        /// </summary>
        /// <returns>Array containing data for this entry.</returns>
        byte[] GetOriginalDataCopy();

        ModifiedEntry Modification { get; set; }


        bool IsModified { get; }
        bool IsHidden { get; set; }
        bool IsCompleted { get; set; }


        string Name { get; set; }
        bool HasSortAs { get; }

        string SortAs { get; set; }
        string InstallPath { get; }

        AppInfoEntryType Type { get; }

        LaunchTable Launches { get; set; }

        event EventHandler Modified;


        T GetPropertyValue<T>(T DefaultValue, params string[] PropertyPath);
        void SetPropertyValue(PropertyType Type, object Value, params string[] PropertyPath);
    }
}
