/*
 * Builds disk-usage tag text. Kind chooses both the disk label and the bucket width, and Keyword
 * holds the bucket's lower bound. GetDisplay picks the label and width, then getViewNumber formats
 * either a range or a below-width message.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class DiskUsageSizeDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            string sizeText = "";
            string diskLabel = "";
            // The keyword is parsed before the switch. A keyword that is not an integer, such as
            // the default "None", makes int.Parse throw even when Kind matches no case.
            int curentNumber = int.Parse(this.Keyword);
            switch (((ConditionTargetType)TALTANORUtility.ConvertStringToEnum(typeof(ConditionTargetType), this.Kind)))
            {
                case ConditionTargetType.VmSystemDiskUsed:
                    // The width here is 10. Keyword "20" gives range arguments {20, 30}, and "5"
                    // falls below the width, giving the less-than text with 10.
                    sizeText = this.getViewNumber(curentNumber, 10);
                    diskLabel = Resources.Messages.Text_Tag_SystemDisk;
                    break;

                case ConditionTargetType.VmExtendedDiskUsed:
                    sizeText = this.getViewNumber(curentNumber, 10);
                    diskLabel = Resources.Messages.Text_Tag_ExtendsDisk;
                    break;

                case ConditionTargetType.VmDifferencingDiskUsed:
                    sizeText = this.getViewNumber(curentNumber, 1);
                    diskLabel = Resources.Messages.Text_Tag_DiffrenceDisk;
                    break;

                case ConditionTargetType.VmDataStoreUsed:
                    sizeText = this.getViewNumber(curentNumber, 100);
                    diskLabel = Resources.Messages.Text_Tag_DataStore;
                    break;

                // An unmatched Kind leaves both parts empty, so the result is "".
                default:
                    break;
            }
            
            return diskLabel + sizeText;
        }

        private string getViewNumber(int curentNumber, int baseNumber)
        {
            if (curentNumber >= baseNumber)
            {
                object[] args = new object[] { curentNumber, curentNumber + baseNumber };
                return string.Format(Resources.Messages.Text_Tag_DiskUsageSize_Range, args);
            }
            return string.Format(Resources.Messages.Text_Tag_DiskUsageSize_LessThan, new object[] { baseNumber });
        }
    }
}
