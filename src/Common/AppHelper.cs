/*
 * Helpers for command-line parsing and path handling. HasArgument and GetPassthroughArguments both
 * skip index 0, which holds the program path in Environment.GetCommandLineArgs-style arrays. Both
 * treat "--" as the divider between the app's own switches and arguments meant to be forwarded.
 */
using System;
using System.IO;

namespace Common
{
    internal static class AppHelper
    {
        public static bool HasArgument(string tag, string[] commandLineArgs)
        {
            // Starting at 1 skips the program path. Stopping at "--" means forwarded arguments are
            // never mistaken for switches.
            for(var i = 1; i < commandLineArgs.Length; ++i)
            {
                var s = commandLineArgs[i];
                if(s == "--") break;
                if(s.Length == 0) continue;
                // "/x", "--x" and "-x" all reduce to "x" before the case-insensitive compare. A
                // token with none of these prefixes is not a switch.
                if (s[0] == '/') s = s.Substring(1);
                else if (s[0] == '-' && s.Length > 1 && s[1] == '-') s = s.Substring(2);
                else if (s[0] == '-') s = s.Substring(1);
                else continue;
                if(s.Equals(tag, StringComparison.InvariantCultureIgnoreCase)) return true;
            }
            return false;
        }

        public static string GetPassthroughArguments(string[] commandLineArgs)
        {
            var args = "";
            var found = false;
            // Every token after the first "--" is appended with a trailing space, so
            // {"app","-v","--","a","b"} yields "a b ".
            for(var i = 1; i < commandLineArgs.Length; ++i)
            {
                var s = commandLineArgs[i];
                if(found)
                    args += s + ' ';
                else if(s == "--")
                    found = true;
            }
            return args;
        }

        public static string GetAppDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string MakePathRelative(string src, string relToFolder)
        {
            // The trailing separator makes Uri treat the folder as a directory; without it,
            // MakeRelativeUri resolves against the folder's parent.
            var uri = new Uri(relToFolder + Path.DirectorySeparatorChar);
            var file = new Uri(src);
            var relativeUri = uri.MakeRelativeUri(file);
            // Unescaping turns sequences such as %20 back into plain characters. Separators stay
            // as the forward slashes Uri produces.
            return Uri.UnescapeDataString(relativeUri.ToString());
        }
    }
}
