using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract(Name = "RoleRelation", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class RoleRelation : ModelBase
    {
        private System.Guid ElementIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                return this.ElementIdField;
            }
            set {
                this.ElementIdField = value;
            }
        }

        [DataMember]
        public bool IsTakeOverRole { get; set; }

        [DataMember]
        public Guid RoleId { get; set; }

        [DataMember]
        public Guid TargetResourceId { get; set; }

        [DataMember]
        public string TargetType { get; set; }

        [DataMember]
        public Guid UserAccountId { get; set; }
    }
}
