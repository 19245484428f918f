using ZenvoNor.Resource;
using ZenvoNor;

namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkSetting : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExistVTNSetting { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public FirewallSetting[] FirewallSettings { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressPool[] IpAddressPools { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Network Network { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public RouterDefinition[] RouterDefinitions { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TagType
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualTenantNetworkSetting VirtualTenantNetworkSetting { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VlanDefinition[] VlanDefinitions { get; set; }
    }
}
