using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DebuggerStepThrough]
    [DataContract(Name = "UserAccount", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class UserAccount : ModelBase
    {
        [DataMember]
        public UserAccountType Authority { get; set; }

        [DataMember]
        public DateTime? CertificatedDate { get; set; }

        [DataMember]
        public CertificationType CertificationType { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Disabled { get; set; }

        [DataMember]
        public UserDisabledType DisabledType { get; set; }

        [DataMember]
        public string DomainName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public int InvalidLoginAttempts { get; set; }

        [DataMember]
        public DateTime? LoginDate { get; set; }

        [DataMember]
        public IPAddress LoginIPAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public UserType Type { get; set; }
    }
}
