using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract(Name = "FirstLogonCommand", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    public class FirstLogonCommand : ModelBase
    {
        [DataMember]
        public string CommandLine { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public int OrderNumber { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public ProfileSource Source { get; set; }

        [DataMember]
        public string SourceName { get; set; }
    }
}
