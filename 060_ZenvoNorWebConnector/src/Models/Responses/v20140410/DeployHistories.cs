using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20140410
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "DeployHistories", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20140410", ItemName = "DeployHistory")]
    [DebuggerStepThrough]
    public class DeployHistories : List<DeployHistory>
    {
    }
}
