namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DebuggerStepThrough]
    [CollectionDataContract(Name = "PolicyParametersCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "PolicyParameters")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class PolicyParametersCollection : List<PolicyParameters>
    {
    }
}
