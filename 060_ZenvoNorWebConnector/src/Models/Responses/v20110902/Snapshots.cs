using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "Snapshots", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902", ItemName = "Snapshot")]
    [DebuggerStepThrough]
    public class Snapshots : List<Snapshot>
    {
    }
}
