// Stand-in for NAppUpdate.Framework, written for SteamEdit: only the members its Program.cs calls.
using System;

namespace NAppUpdate.Framework
{
    public class NAppUpdateException : Exception
    {
        public NAppUpdateException(string message) : base(message)
        {
        }
    }
}
