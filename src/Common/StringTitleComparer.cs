/*
 * Orders titles with current-culture rules after trimming and dropping one leading "the " in any
 * case. CompareStrings wraps a shared instance so it can serve as a Comparison<string> delegate.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    internal class StringTitleComparer : IComparer<string>
    {
        private static readonly StringTitleComparer StaticInstance = new StringTitleComparer();

        public int Compare(string x, string y)
        {
            x = x.Trim();
            y = y.Trim();
            // Matching requires position 0 and the space, so "Theme" is kept. "  the  Red Box"
            // becomes "Red Box" after the second Trim.
            if(x.IndexOf("the ", StringComparison.InvariantCultureIgnoreCase) == 0) x = x.Substring(4).Trim();
            if(y.IndexOf("the ", StringComparison.InvariantCultureIgnoreCase) == 0) y = y.Substring(4).Trim();
            return StringComparer.CurrentCulture.Compare(x, y);
        }

        public static int CompareStrings(string x, string y)
        {
            return StaticInstance.Compare(x, y);
        }
    }
}
