using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "PerformanceDatum", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902", ItemName = "PerformanceData")]
    [DebuggerStepThrough]
    public class PerformanceDatum : List<PerformanceData>
    {
    }
}
