namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20140410.PortGroupDetail))]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20140410.PortGroupDetail2))]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20131013.PortGroupDetail))]
    [KnownTypeAttribute(typeof(PortGroupDetail2))]
    [DataContractAttribute(Name="PortGroupDetail", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]
    public class PortGroupDetail : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string SwitchField;
        
        private string VLANIDField;
        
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
        public string Switch
        {
            get
            {
                return this.SwitchField;
            }
            set
            {
                this.SwitchField = value;
            }
        }
        
        [DataMember()]
        public string VLANID
        {
            get
            {
                return this.VLANIDField;
            }
            set
            {
                this.VLANIDField = value;
            }
        }
    }
}
