/*
 * Maps a hardware-status keyword to localized tag text. It treats Unknown, Faulted and Degraded as
 * abnormal, so only Ready and unlisted values count as normal. The tag's Display and isAbnormality
 * getters call these methods on every read.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class HardwareStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            HardwareStatus val = (HardwareStatus)TALTANORUtility.ConvertStringToEnum(typeof(HardwareStatus), this.Keyword);
            switch (val)
            {
                case HardwareStatus.Ready:
                    return Resources.Messages.Tag_HardwareStatus_Ready;
                    
                case HardwareStatus.Faulted:
                    return Resources.Messages.Tag_HardwareStatus_Faulted;
                    
                case HardwareStatus.Degraded:
                    return Resources.Messages.Tag_HardwareStatus_Degraded;
                      
                case HardwareStatus.Unknown:
                    return Resources.Messages.Tag_HardwareStatus_Unknown;
                    
                // Values without a case use the resource key Tag_HardwareStatus_Unknow, which is
                // distinct from the Unknown case's key. Their text may therefore differ from
                // Unknown's, and they are not flagged abnormal.
                default:
                    return Resources.Messages.Tag_HardwareStatus_Unknow;
                    
            }
        }

        public override bool AbnormalityInfo()
        {
            HardwareStatus val = (HardwareStatus)TALTANORUtility.ConvertStringToEnum(typeof(HardwareStatus), this.Keyword);
            if (HardwareStatus.Unknown.Equals(val) || HardwareStatus.Faulted.Equals(val) || HardwareStatus.Degraded.Equals(val))
            {
                return true;
            }
            return false;
        }
    }
}
