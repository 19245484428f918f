/*
 * Turns a day-count keyword into localized tag text. Only "0", "1", "3" and "7" have text of their
 * own.
 */
namespace WebConsole.Serialize.TagCloud
{
    public class DaysToServiceEndRunningDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            string str = this.Keyword;
            if (str != null)
            {
                switch (str)
                {
                    case "0":
                        return Resources.Messages.Tag_DaysToServiceEnd_Running_0;

                    case "1":
                        return Resources.Messages.Tag_DaysToServiceEnd_Running_1;

                    case "3":
                        return Resources.Messages.Tag_DaysToServiceEnd_Running_3;

                    case "7":
                        return Resources.Messages.Tag_DaysToServiceEnd_Running_7;
                }
            }
            // Null and any other keyword end here. The empty result survives Display's SetEllipsis
            // untouched because it has zero bytes.
            return "";
        }
    }
}
