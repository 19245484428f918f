using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// アカウントクラスです。
    /// </summary>
    [DataContract(Name = "MachineAccount", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class MachineAccount : ModelBase
    {
        [DataMember]
        public bool Enable { get; set; }

        [DataMember]
        public string Hostname { get; set; }

        [DataMember]
        public HostnameType HostnameType { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public Protocol[] Protocols { get; set; }

        [DataMember]
        public ConnectType Type { get; set; }

        [DataMember]
        public bool UrlAccess { get; set; }

        [DataMember]
        public string UserName { get; set; }
    }
}
