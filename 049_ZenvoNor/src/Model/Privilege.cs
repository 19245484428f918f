using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract(Name = "Privilege", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class Privilege : ModelBase
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Keyword { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int OrderNo { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }
    }
}
