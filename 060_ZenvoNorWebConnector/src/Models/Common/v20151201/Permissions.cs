using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "Permissions", Namespace = "ZenvoNor.WebConnector.Models.Common.v20151201", ItemName = "Permission")]
    [DebuggerStepThrough]
    public class Permissions : List<Permission>
    {
    }
}
