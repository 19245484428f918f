using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20160708
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "Subsystems", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20160708", ItemName = "Subsystem")]
    [DebuggerStepThrough]
    public class Subsystems : List<Subsystem>
    {
    }
}
