using System.CodeDom.Compiler;
using System.Transactions;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name = "DiskProfiles", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013", ItemName = "DiskProfile")]
    public class DiskProfiles: List<DiskProfile>
    {
    }
}
