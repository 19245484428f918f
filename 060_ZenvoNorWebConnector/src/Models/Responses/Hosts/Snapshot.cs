namespace ZenvoNor.WebConnector.Models.Responses.Hosts
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="Snapshot", Namespace="ZenvoNor.WebConnector.Models.Responses.Hosts")]
    public class Snapshot : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string ParentField;
        
        private bool CurrentField;
        
        private string CreateTimeField;
        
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
        public string Parent
        {
            get
            {
                return this.ParentField;
            }
            set
            {
                this.ParentField = value;
            }
        }
        
        [DataMember(Order=2)]
        public bool Current
        {
            get
            {
                return this.CurrentField;
            }
            set
            {
                this.CurrentField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string CreateTime
        {
            get
            {
                return this.CreateTimeField;
            }
            set
            {
                this.CreateTimeField = value;
            }
        }
    }
}
