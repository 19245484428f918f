using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.Model
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name = "UserAccountCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "UserAccount")]
    public class UserAccountCollection : System.Collections.Generic.List<UserAccount>
    {
    }
}
