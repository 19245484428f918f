/*
 * Converts a day-count keyword into localized tag text, with entries only for "0", "1", "3" and
 * "7".
 */
namespace WebConsole.Serialize.TagCloud
{
    public class DaysToServiceStartNotRunningDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            string str = this.Keyword;
            if (str != null)
            {
                switch (str)
                {
                    case "0":
                        return Resources.Messages.Tag_DaysToServiceStart_NotRunning_0;

                    case "1":
                        return Resources.Messages.Tag_DaysToServiceStart_NotRunning_1;

                    case "3":
                        return Resources.Messages.Tag_DaysToServiceStart_NotRunning_3;

                    case "7":
                        return Resources.Messages.Tag_DaysToServiceStart_NotRunning_7;
                }
            }
            // Any other keyword, null included, yields an empty string, so the tag shows no text
            // rather than the raw keyword.
            return "";
        }
    }
}
