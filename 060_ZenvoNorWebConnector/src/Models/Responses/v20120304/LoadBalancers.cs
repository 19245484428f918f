using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20120304
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "LoadBalancers", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20120304", ItemName = "LoadBalancer")]
    [DebuggerStepThrough]
    public class LoadBalancers : List<LoadBalancer>
    {
    }
}
