using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    /// <summary>
    /// A NIC's network profile as a create, import or reconfigure request gives it (API v20131013).
    /// </summary>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "NetworkProfileRequest", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NetworkProfileRequest : ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase
    {
        [DataMemberAttribute(Order = 1)]
        public IPAddressDefinitions IPAddresses { get; set; }
    }
}
