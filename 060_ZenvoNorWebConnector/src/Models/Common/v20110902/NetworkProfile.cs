using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    /// <summary>
    /// A NIC's network profile with its IP addresses (API v20110902).
    /// </summary>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "NetworkProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NetworkProfile : NetworkProfileBase
    {
        [DataMemberAttribute(Order = 1)]
        public IPAddressDefinitions IPAddresses { get; set; }
    }
}
