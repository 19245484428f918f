/*
 * An exception whose Message is looked up by ErrorCode in the Actions resources and inserted into
 * the Msg_Error_Fail format. If that lookup or formatting throws, the base message is used
 * instead. ErrorCode and Message are marked with the Serialize attribute.
 */
using System;
using System.Text;
using System.Web;
using System.ServiceModel;
using System.Resources;

using WebConsole.Serialize;
using ZenvoNor;


namespace WebConsole.Web.Util
{
    public class TALTANORException : Exception
    {
        /// <summary>
        /// 錯誤代碼
        /// </summary>
        private string errorCodeField;

        [Serialize(true)]
        public string ErrorCode
        {
            set { errorCodeField = value; }
            get { return errorCodeField; }
        }

        /// <summary>
        /// 錯誤訊息
        /// </summary>
        [Serialize(true)]
        public override string Message
        {
            get
            {
                try
                {
                    // A null ErrorCode makes ResourceManager.GetObject throw, and a non-string
                    // resource fails the cast; both fall back to base.Message. A missing resource
                    // returns null, which string.Format inserts as empty text.
                    return GetMessageByErrorCode();
                }
                catch
                {
                    return base.Message;
                }
            }
        }

        ResourceManager errorResourceManager = Resources.Actions.ResourceManager;

        public TALTANORException() { }

        public TALTANORException(string message) : base(message) { }

        /// <summary>
        /// These wrapping constructors pass an empty base message, so the fallback Message is empty
        /// unless ErrorCode resolves.
        /// </summary>
        public TALTANORException(FaultException innerException)
            : base("", innerException)
        {

        }

        public TALTANORException(TALTANORException innerException)
            : base("", innerException)
        {
        }

        private string GetMessageByErrorCode()
        {
            string message = (string)errorResourceManager.GetObject(errorCodeField);
            return string.Format(Resources.Messages.Msg_Error_Fail, message);
        }
        /// <summary>
        /// These overloads format the resource text itself with the given arguments, without the
        /// Msg_Error_Fail wrapper.
        /// </summary>
        private string GetMessageByErrorCode(string arg0)
        {
            StringBuilder builder = new StringBuilder();
            string message = (string)errorResourceManager.GetObject(errorCodeField);
            builder.AppendFormat(message, arg0);
            return builder.ToString();
        }
        private string GetMessageByErrorCode(string arg0, string arg1)
        {
            StringBuilder builder = new StringBuilder();
            string message = (string)errorResourceManager.GetObject(errorCodeField);
            builder.AppendFormat(message, arg0, arg1);
            return builder.ToString();
        }
        private string GetMessageByErrorCode(string arg0, string arg1, string arg2)
        {
            StringBuilder builder = new StringBuilder();
            string message = (string)errorResourceManager.GetObject(errorCodeField);
            builder.AppendFormat(message, arg0, arg1, arg2);
            return builder.ToString();
        }
        private string GetMessageByErrorCode(string[] argArray)
        {
            StringBuilder builder = new StringBuilder();
            string message = (string)errorResourceManager.GetObject(errorCodeField);
            builder.AppendFormat(message, argArray);
            return builder.ToString();
        }
    }
}
