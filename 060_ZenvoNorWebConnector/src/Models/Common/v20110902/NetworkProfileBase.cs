using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "NetworkProfileBase", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfile))]
    [KnownType(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequest))]
    [KnownType(typeof(NetworkProfile))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NetworkProfileBase: IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private int NicNumberField;
        
        private string RequestTypeField;
        
        private string LogicalNetworkField;
        
        private string PrimaryDNSField;
        
        private string SecondaryDNSField;
        
        private string TertiaryDNSField;
        
        private string PrimaryWINSField;
        
        private string SecondaryWINSField;
        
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
        public int NicNumber
        {
            get
            {
                return this.NicNumberField;
            }
            set
            {
                this.NicNumberField = value;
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
        
        [DataMemberAttribute(Order=2)]
        public string LogicalNetwork
        {
            get
            {
                return this.LogicalNetworkField;
            }
            set
            {
                this.LogicalNetworkField = value;
            }
        }
        
        [DataMemberAttribute(Order=3)]
        public string PrimaryDNS
        {
            get
            {
                return this.PrimaryDNSField;
            }
            set
            {
                this.PrimaryDNSField = value;
            }
        }
        
        [DataMemberAttribute(Order=4)]
        public string SecondaryDNS
        {
            get
            {
                return this.SecondaryDNSField;
            }
            set
            {
                this.SecondaryDNSField = value;
            }
        }
        
        [DataMemberAttribute(Order=5)]
        public string TertiaryDNS
        {
            get
            {
                return this.TertiaryDNSField;
            }
            set
            {
                this.TertiaryDNSField = value;
            }
        }
        
        [DataMemberAttribute(Order=6)]
        public string PrimaryWINS
        {
            get
            {
                return this.PrimaryWINSField;
            }
            set
            {
                this.PrimaryWINSField = value;
            }
        }
        
        [DataMemberAttribute(Order=7)]
        public string SecondaryWINS
        {
            get
            {
                return this.SecondaryWINSField;
            }
            set
            {
                this.SecondaryWINSField = value;
            }
        }
    }
}
