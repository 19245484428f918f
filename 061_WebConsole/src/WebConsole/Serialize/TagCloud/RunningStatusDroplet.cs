/*
 * Maps a running-status keyword to localized tag text and marks only Unknown as abnormal.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class RunningStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            RunningStatus val = (RunningStatus)TALTANORUtility.ConvertStringToEnum(typeof(RunningStatus), this.Keyword);
            switch (val)
            {
                case RunningStatus.On:
                    return Resources.Messages.Tag_RunningStatus_On;

                case RunningStatus.Off:
                    return Resources.Messages.Tag_RunningStatus_Off;

                case RunningStatus.Unknown:
                    return Resources.Messages.Tag_RunningStatus_Unknow;

                default:
                    // Unlisted values read as unknown yet stay normal, because AbnormalityInfo
                    // matches Unknown only.
                    return Resources.Messages.Tag_RunningStatus_Unknow;
            }
        }

        public override bool AbnormalityInfo()
        {
            RunningStatus val = (RunningStatus)TALTANORUtility.ConvertStringToEnum(typeof(RunningStatus), this.Keyword);
            if (RunningStatus.Unknown.Equals(val))
            {
                return true;
            }
            return false;
        }
    }
}
