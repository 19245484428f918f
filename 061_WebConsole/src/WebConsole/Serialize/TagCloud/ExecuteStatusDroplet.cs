/*
 * Maps an execution-status keyword to localized tag text and flags Abort and Unknown as abnormal.
 * Each method converts Keyword to ExecuteStatus separately.
 */
namespace WebConsole.Serialize.TagCloud
{
    using ZenvoNor;
    using WebConsole.Web.Util;

    public class ExecuteStatusDroplet : TALTANORTagCloudDroplet
    {
        public override string GetDisplay()
        {
            ExecuteStatus val = (ExecuteStatus)TALTANORUtility.ConvertStringToEnum(typeof(ExecuteStatus), this.Keyword);
            switch (val)
            {
                case ExecuteStatus.Wait:
                    return Resources.Messages.Tag_ExecuteStatus_Wait;
                   

                case ExecuteStatus.InProcess:
                    return Resources.Messages.Tag_ExecuteStatus_InProcess;
                  

                case ExecuteStatus.Abort:
                    return Resources.Messages.Tag_ExecuteStatus_Abort;
                  

                // Unknown has no case of its own and shares the Wait text here. An Unknown tag
                // therefore reads like Wait, yet AbnormalityInfo still flags it.
                default:
                    return Resources.Messages.Tag_ExecuteStatus_Wait;
                  
            }           
        }

        public override bool AbnormalityInfo()
        {
            ExecuteStatus val = (ExecuteStatus)TALTANORUtility.ConvertStringToEnum(typeof(ExecuteStatus), this.Keyword);
            if (ExecuteStatus.Abort.Equals(val) || ExecuteStatus.Unknown.Equals(val))
            {
                return true;
            }
            return false;
        }
    }
}
