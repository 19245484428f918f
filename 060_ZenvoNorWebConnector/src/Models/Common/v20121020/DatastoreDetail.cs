using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "DatastoreDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.DatastoreDetail))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DatastoreDetail: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private long SizeField;
        
        private long UsageField;

        private StringCollection TagsField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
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
        
        [DataMemberAttribute()]
        public long Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public long Usage
        {
            get
            {
                return this.UsageField;
            }
            set
            {
                this.UsageField = value;
            }
        }

        [DataMemberAttribute(Order = 3)]
        public StringCollection Tags
        {
            get
            {
                return this.TagsField;
            }
            set
            {
                this.TagsField = value;
            }
        }
    }
}
