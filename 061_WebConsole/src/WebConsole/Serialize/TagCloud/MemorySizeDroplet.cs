/*
 * Formats a memory-size bucket. Keyword 0 gives the less-than text, and n ≥ 1 gives the range text
 * with {n, n+1}; for example, 4 gives {4, 5}. Negative keywords yield "".
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class MemorySizeDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            string str = "";
            int num = int.Parse(this.Keyword);
            if (num == 0)
            {
                str = Resources.Messages.Text_Tag_MemorySize_LessThan;
            }
            else if (num >= 1)
            {
                object[] args = new object[] { num, num + 1 };
                str = string.Format(Resources.Messages.Text_Tag_MemorySize_Range, args);
            }
            return str;


        }
    }
}
