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

        public RoleRelation() { }

        /// <summary>
        /// The relation of a role to a user account.
        /// </summary>
        public RoleRelation(Guid roleId, Guid userAccountId)
        {
            this.RoleId = roleId;
            this.UserAccountId = userAccountId;
        }

        /// <summary>
        /// The relation of a role to a user account on a target resource.
        /// </summary>
        public RoleRelation(Guid roleId, Guid userAccountId, Guid targetResourceId, string targetType, bool isTakeOverRole)
            : this(roleId, userAccountId)
        {
            this.TargetResourceId = targetResourceId;
            this.TargetType = targetType;
            this.IsTakeOverRole = isTakeOverRole;
        }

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
