using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "DiskProfiles", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902", ItemName = "DiskProfile")]
    [DebuggerStepThrough]
    public class DiskProfiles : List<DiskProfile>
    {
    }
}
