using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "PortGroupDetails2", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "PortGroupDetail2")]
    [DebuggerStepThrough]
    public class PortGroupDetails2 : List<PortGroupDetail2>
    {
    }
}
