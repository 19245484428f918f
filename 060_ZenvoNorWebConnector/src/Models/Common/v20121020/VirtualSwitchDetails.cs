using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "VirtualSwitchDetails", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "VirtualSwitchDetail")]
    [DebuggerStepThrough]
    public class VirtualSwitchDetails : List<VirtualSwitchDetail>
    {
    }
}
