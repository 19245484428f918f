using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20131013
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "HostSearchResults", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20131013", ItemName = "HostSearchResult")]
    [DebuggerStepThrough]
    public class HostSearchResults : List<HostSearchResult>
    {
    }
}
