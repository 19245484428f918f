using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Base
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "IntCollection", Namespace = "ZenvoNor.WebConnector.Models.Base", ItemName = "Int")]
    [DebuggerStepThrough]
    public class IntCollection : List<int>
    {
    }
}
