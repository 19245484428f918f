/*
 * Manager subclass that adds a display name, a connection status string and a group machine
 * summary for serialization, plus a Clone helper that masks the password.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class ManagementServerInformation : ZenvoNor.Model.Manager
    {
        private string displayName;
        private string connectStatus;
        private ZenvoNor.Model.GroupMachineSummary groupSummary;

        [DataMember]
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        [DataMember]
        public string ConnectStatus
        {
            get { return connectStatus; }
            set { connectStatus = value; }
        }

        [DataMember]
        public ZenvoNor.Model.GroupMachineSummary GroupSummary
        {
            get { return groupSummary; }
            set { groupSummary = value; }
        }

        public static ManagementServerInformation Clone(ManagementServerInformation item)
        {
            // MemberwiseClone makes a shallow copy, so GroupSummary and other reference members
            // are shared with the original. The Password assignments below act on the clone.
            ManagementServerInformation clone = (ManagementServerInformation)item.MemberwiseClone();

            // A null or empty password becomes null. Any other value becomes five asterisks, which
            // also hides its length.
            if (string.IsNullOrEmpty(clone.Password))
            {
                clone.Password = null;
            }
            else
            {
                clone.Password = "*****";
            }

            return clone;
        }
    }

}
