/*
 * Turns a `${key}` title into a lookup in the global "Messages" resources for the current culture.
 * Any other title value, including plain text, yields an empty string.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using WebConsole.Plugins;

namespace WebConsole.Perspective.Common
{
    public class TALTANORTreePerspective : DefaultTreePerspective
    {
        private string titleKey;

        public override string Title
        {
            get
            {
                string ret = string.Empty;
                if (Regex.IsMatch(titleKey, "^\\${1}\\{{1}[a-zA-Z_0-9]*\\}{1}$"))
                {
                    // Strips the leading "${" and the trailing "}": "${Resource}" has 11
                    // characters, so Substring(2, 8) gives "Resource".
                    var keyStr = titleKey.Substring(2, titleKey.Length - 3);
                    ret = HttpContext.GetGlobalResourceObject("Messages", keyStr, CultureInfo.CurrentCulture) as string;
                }
                return ret;
            }
            set { titleKey = value; }
        }
    }
}
