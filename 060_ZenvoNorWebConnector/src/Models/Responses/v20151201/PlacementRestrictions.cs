using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20151201
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "PlacementRestrictions", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20151201", ItemName = "PlacementRestriction")]
    [DebuggerStepThrough]
    public class PlacementRestrictions : List<PlacementRestriction>
    {
    }
}
