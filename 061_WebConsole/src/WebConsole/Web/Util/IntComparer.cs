/*
 * Orders strings as integers when both parse, so "9" sorts before "10". Otherwise it uses the
 * current culture's string order. Null and empty strings equal each other and sort before all
 * other strings.
 */
using System;
using System.Collections.Generic;

namespace WebConsole.Web.Util
{
    public class IntComparer : IComparer<string>
    {
        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            if (string.IsNullOrEmpty(x))
            {
                if (string.IsNullOrEmpty(y))
                    return 0;
                return -1;
            }
            if (string.IsNullOrEmpty(y))
                return 1;

            int vx;
            int vy;
            if (int.TryParse(x, out vx) && int.TryParse(y, out vy))
            {
                return vx.CompareTo(vy);
            }
            else
            {
                // Reached when either side is not an int, e.g. "10" against "a", so both are
                // compared as text.
                return x.CompareTo(y);
            }
        }

        #endregion
    }
}
