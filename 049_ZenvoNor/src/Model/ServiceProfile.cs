using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DebuggerStepThrough]
    [DataContract(Name = "ServiceProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ServiceProfile : ModelBase
    {
        [DataMember]
        public string Actor { get; set; }

        [DataMember]
        public DateTime? DemandDate { get; set; }

        [DataMember]
        public Guid DemandUserId { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public DateTime? ServiceEndDate { get; set; }

        [DataMember]
        public DateTime? ServiceStartDate { get; set; }
    }
}
