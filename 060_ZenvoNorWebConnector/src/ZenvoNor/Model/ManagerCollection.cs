using System.Collections.Generic;

namespace ZenvoNor.Model
{
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ManagerCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "Manager")]
    public class ManagerCollection : List<Manager>
    {
    }
}
