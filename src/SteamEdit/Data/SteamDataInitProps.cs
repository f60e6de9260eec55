/*
 * Groups a set of startup settings: two paths and two on/off switches.
 */
namespace SteamEdit.Data
{
    internal struct SteamDataInitProps
    {
        public string AppInfoPath;
        public string DataDirectory;
        public bool EnableCompleted;
        public bool EnableHidden;
    }
}
