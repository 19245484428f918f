namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20131013.DatastoreDetail))]
    [DataContractAttribute(Name="DatastoreDetail", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]
    public class DatastoreDetail : object, IExtensibleDataObject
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

        [DataMember()]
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
        
        [DataMember()]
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
        
        [DataMember()]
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
        
        [DataMember(Order=3)]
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
