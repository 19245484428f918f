namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20131013.IPAddressPool))]
    [DataContractAttribute(Name="IPAddressPool", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]
    public class IPAddressPool : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string SubnetMaskField;
        
        private string DefaultGatewayField;
        
        private IPAddressRanges RangesField;
        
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
        public string SubnetMask
        {
            get
            {
                return this.SubnetMaskField;
            }
            set
            {
                this.SubnetMaskField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string DefaultGateway
        {
            get
            {
                return this.DefaultGatewayField;
            }
            set
            {
                this.DefaultGatewayField = value;
            }
        }
        
        [DataMember(Order=2)]
        public IPAddressRanges Ranges
        {
            get
            {
                return this.RangesField;
            }
            set
            {
                this.RangesField = value;
            }
        }
    }
}
