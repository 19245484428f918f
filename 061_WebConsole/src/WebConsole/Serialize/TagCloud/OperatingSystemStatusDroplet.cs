/*
 * Gives localized text for an operating-system status keyword and reports only Unknown as
 * abnormal. Each method converts Keyword independently.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class OperatingSystemStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            OperatingSystemStatus val = (OperatingSystemStatus)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemStatus), this.Keyword);
            switch (val)
            {
                case OperatingSystemStatus.On:
                    return Resources.Messages.Tag_OperatingSystemStatus_On;
                   
                case OperatingSystemStatus.Off:
                    return Resources.Messages.Tag_OperatingSystemStatus_Off;

                case OperatingSystemStatus.Unknown:
                    return Resources.Messages.Tag_OperatingSystemStatus_Unknow;

                // Values other than On, Off and Unknown share the unknown text. Unlike Unknown
                // itself, AbnormalityInfo does not flag them.
                default:
                    return Resources.Messages.Tag_OperatingSystemStatus_Unknow;
            }
        }

        public override bool AbnormalityInfo()
        {
            OperatingSystemStatus val = (OperatingSystemStatus)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemStatus), this.Keyword);
            if (OperatingSystemStatus.Unknown.Equals(val))
            {
                return true;
            }
            return false;
        }
    }
}
