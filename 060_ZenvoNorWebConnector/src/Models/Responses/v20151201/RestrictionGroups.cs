using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20151201
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "RestrictionGroups", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20151201", ItemName = "RestrictionGroup")]
    [DebuggerStepThrough]
    public class RestrictionGroups : List<RestrictionGroup>
    {
    }
}
