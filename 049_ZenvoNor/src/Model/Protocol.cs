using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// プロトコルクラスです。
    /// </summary>
    [DataContract(Name = "Protocol", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class Protocol : ModelBase
    {
        [DataMember]
        public AccountProtocolType AccountProtocol { get; set; }

        [DataMember]
        public AuthType AuthType { get; set; }

        [DataMember]
        public ConnectionStatus ConnectStatus { get; set; }

        [DataMember]
        public bool Enable { get; set; }

        [DataMember]
        public Encryption Encryption { get; set; }

        [DataMember]
        public EndPointType EndPointType { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public bool MonitoringEnable { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public int PortNo { get; set; }

        [DataMember]
        public int ProtocolOption { get; set; }

        [DataMember]
        public bool Secure { get; set; }

        [DataMember]
        public DateTime TimeOfLastChange { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
