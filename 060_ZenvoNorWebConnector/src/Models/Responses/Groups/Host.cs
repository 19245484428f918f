namespace ZenvoNor.WebConnector.Models.Responses.Groups
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="Host", Namespace="ZenvoNor.WebConnector.Models.Responses.Groups")]
    public class Host : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string UUIDField;
        
        private string PathField;
        
        private string StatusField;
        
        private string ExecuteStatusField;
        
        private bool PooledField;
        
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
        public string UUID
        {
            get
            {
                return this.UUIDField;
            }
            set
            {
                this.UUIDField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string Path
        {
            get
            {
                return this.PathField;
            }
            set
            {
                this.PathField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string ExecuteStatus
        {
            get
            {
                return this.ExecuteStatusField;
            }
            set
            {
                this.ExecuteStatusField = value;
            }
        }
        
        [DataMember(Order=4)]
        public bool Pooled
        {
            get
            {
                return this.PooledField;
            }
            set
            {
                this.PooledField = value;
            }
        }
    }
}
