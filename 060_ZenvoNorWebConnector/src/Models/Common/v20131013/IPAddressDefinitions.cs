using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "IPAddressDefinitions", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013", ItemName = "IPAddressDefinition")]
    [DebuggerStepThrough]
    public class IPAddressDefinitions : List<IPAddressDefinition>
    {
    }
}
