/*
 * Maps a power-status keyword to localized text for On, Off, Suspend and Unknown. Only Unknown is
 * treated as abnormal.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class PowerStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            PowerStatus val = (PowerStatus)TALTANORUtility.ConvertStringToEnum(typeof(PowerStatus), this.Keyword);
            switch (val)
            {
                case PowerStatus.On:
                    return Resources.Messages.Tag_PowerStatus_On;

                case PowerStatus.Off:
                    return Resources.Messages.Tag_PowerStatus_Off;

                case PowerStatus.Suspend:
                    return Resources.Messages.Tag_PowerStatus_Suspend;

                case PowerStatus.Unknown:
                    return Resources.Messages.Tag_PowerStatus_Unknown;

                // Unlisted values show the Unknown text but are not flagged abnormal, because
                // AbnormalityInfo matches Unknown alone.
                default:
                    return Resources.Messages.Tag_PowerStatus_Unknown;
            }
        }

        public override bool AbnormalityInfo()
        {
            PowerStatus val = (PowerStatus)TALTANORUtility.ConvertStringToEnum(typeof(PowerStatus), this.Keyword);
            if (PowerStatus.Unknown.Equals(val))
            {
                return true;
            }
            return false;   
        }
    }
}
