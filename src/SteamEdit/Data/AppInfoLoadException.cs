/*
 * Exception type with the three base constructors, passing message and inner exception straight to
 * Exception; Program catches it to report a failed appinfo.vdf load and retry.
 */
using System;

namespace SteamEdit.Data
{
    [Serializable]
    class AppInfoLoadException : Exception
    {
        public AppInfoLoadException()
            : base()
        {
        }

        public AppInfoLoadException(String message)
            : base(message)
        {
        }

        public AppInfoLoadException(String message, Exception e)
            : base(message, e)
        {
        }
    }
}
