using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
namespace ZenvoNor.Model
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name = "InstalledSoftwareCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "InstalledSoftware")]
    public class InstalledSoftwareCollection : System.Collections.Generic.List<InstalledSoftware>
    {
    }
}
