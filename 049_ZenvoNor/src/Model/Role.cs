using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Role", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Role : ModelBase
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public RoleType RoleType { get; set; }
    }
}
