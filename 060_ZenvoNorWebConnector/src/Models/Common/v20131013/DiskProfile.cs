using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "DiskProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DiskProfile: ZenvoNor.WebConnector.Models.Common.v20110902.DiskProfile
    {
        
        private string NameField;
        
        private string DatastoreField;

        private string UniqueIdField;

        private string StoragePoolField;

        private string DiskArrayField;

        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute(Order=1)]
        public string Datastore
        {
            get
            {
                return this.DatastoreField;
            }
            set
            {
                this.DatastoreField = value;
            }
        }

        [DataMemberAttribute(Order = 2)]
        public string UniqueId
        {
            get
            {
                return this.UniqueIdField;
            }
            set
            {
                this.UniqueIdField = value;
            }
        }

        [DataMemberAttribute(Order = 3)]
        public string StoragePool
        {
            get
            {
                return this.StoragePoolField;
            }
            set
            {
                this.StoragePoolField = value;
            }
        }

        [DataMemberAttribute(Order = 4)]
        public string DiskArray
        {
            get
            {
                return this.DiskArrayField;
            }
            set
            {
                this.DiskArrayField = value;
            }
        }
    }
}
