using System;
using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "IPAddressDefinition", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressDefinition))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IPAddressDefinition: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private int IndexField;
        
        private string RequestTypeField;
        
        private string IPAddressField;
        
        private string SubnetMaskField;
        
        private string DefaultGatewayField;

        private bool ManagementLanField;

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
        public int Index
        {
            get
            {
                return this.IndexField;
            }
            set
            {
                this.IndexField = value;
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        public string RequestType
        {
            get
            {
                return this.RequestTypeField;
            }
            set
            {
                this.RequestTypeField = value;
            }
        }
        
        [DataMemberAttribute(Order = 2)]
        public string IPAddress
        {
            get
            {
                return this.IPAddressField;
            }
            set
            {
                this.IPAddressField = value;
            }
        }
        
        [DataMemberAttribute(Order = 3)]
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
        
        [DataMemberAttribute(Order = 4)]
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

        [DataMemberAttribute(Order = 5)]
        public bool ManagementLan
        {
            get
            {
                return this.ManagementLanField;
            }
            set
            {
                this.ManagementLanField = value;
            }
        }
    }
}
