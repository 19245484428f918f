using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "NetworkProfiles", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013", ItemName = "NetworkProfile")]
    [DebuggerStepThrough]
    public class NetworkProfiles : List<NetworkProfile>
    {
    }
}
