using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AccountProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class AccountProfile : ModelBase
    {
        [DataMember]
        public bool Builtin { get; set; }

        [DataMember]
        public string GroupNames { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool PasswordIsPlainText { get; set; }

        [DataMember]
        public AccountRoleType RoleType { get; set; }

        [DataMember]
        public ProfileSource Source { get; set; }

        [DataMember]
        public string SourceName { get; set; }
    }
}
