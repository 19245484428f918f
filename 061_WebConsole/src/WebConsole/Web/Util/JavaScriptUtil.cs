/*
 * Serializes an IDictionary into the text of a JavaScript object literal for page script. Each
 * entry becomes key:'value' on its own line, with the value converted to a string and escaped by
 * HttpUtility.JavaScriptStringEncode. Entries are separated by commas with no trailing comma.
 */
using System.Collections;
using System.Text;

using log4net;

namespace WebConsole.Web.Util
{
    public class JavaScriptUtil
    {

        private static ILog logger = LogManager.GetLogger(typeof(JavaScriptUtil).Name);

        #region フィールド
        private const string START = "{";
        private const string END = "}";
        private const string PAIR = ":";
        private const string SPLIT = ",";
        private const string LR = "\n";
        #endregion

        /// <summary>
        /// Hashオブジェクトのデータ形式JSONに変換します
        /// </summary>
        /// <param name="hash">HashオブジェクトのInstance</param>
        /// <returns>変換結果</returns>
        public static string toJOSN(IDictionary hash)
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(START);
            buf.Append(LR);
            IDictionaryEnumerator items = hash.GetEnumerator();
            // An empty dictionary skips the loop and yields just an opening brace, a newline, a
            // closing brace and a newline.
            if (items.MoveNext())
            {
                while (true)
                {
                    // Keys are written unquoted and unescaped, so they must already form valid
                    // property names in the script.
                    buf.Append(items.Key);
                    buf.Append(PAIR);
                    buf.Append("'");
                    // Convert.ToString turns a null value into an empty string. The encoding
                    // escapes quotes so the single-quoted literal stays closed, e.g. the value x'y
                    // is written as 'x\'y'.
                    buf.Append(System.Web.HttpUtility.JavaScriptStringEncode(System.Convert.ToString(items.Value)));
                    buf.Append("'");
                    // MoveNext is checked after a pair is written, so commas go only between
                    // pairs. For example, entries a=1 and b=2 give a:'1', a comma and newline,
                    // then b:'2' and a newline.
                    if (!items.MoveNext())
                    {
                        buf.Append(LR);
                        break;
                    }
                    buf.Append(SPLIT);
                    buf.Append(LR);
                }
            }
            buf.Append(END);
            buf.Append(LR);
            return buf.ToString();
        }
    }
}
