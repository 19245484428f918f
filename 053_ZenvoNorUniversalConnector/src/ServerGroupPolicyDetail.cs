/*
 * Serializable server group with a default model type and a list of policy names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class ServerGroupPolicyDetail
    {
        private List<string> policyNameList;

        [DataMember]
        public ZenvoNor.Model.ServerGroup ServerGroup { get; set; }

        [DataMember]
        public ServerGroupType DefaultModelType { get; set; }

        [DataMember]
        public List<string> PolicyNameList
        {
            // The getter creates an empty list on first read, and again after null is assigned, so
            // callers never receive null.
            get
            {
                if (policyNameList == null)
                {
                    policyNameList = new List<string>();
                }
                return policyNameList;
            }
            set { policyNameList = value; }
        }
    }
}
