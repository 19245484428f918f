using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Net;

namespace ZenvoNor.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    [DataContract(Name = "MachineDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineDetail : ModelBase
    {
        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public DateTime? CreateDate { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public IPAddress IpAddress { get; set; }

        [DataMember]
        public string Keyword { get; set; }

        [DataMember]
        public Machine Machine { get; set; }

        [DataMember]
        public Guid OwnerGroupId { get; set; }

        [DataMember]
        public string OwnerGroupName { get; set; }

        [DataMember]
        public ServerGroupSubType OwnerGroupSubType { get; set; }

        [DataMember]
        public Guid ServerGroupId { get; set; }

        [DataMember]
        public string ServerGroupName { get; set; }

        [DataMember]
        public ServerGroupSubType ServerGroupSubType { get; set; }
    }
}
