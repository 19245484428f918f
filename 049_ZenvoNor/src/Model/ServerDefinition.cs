using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    [DataContract(Name = "ServerDefinition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ServerDefinition : ModelBase
    {
        [DataMember]
        public string Account { get; set; }

        [DataMember]
        public bool AutoAssignFlag { get; set; }

        [DataMember]
        public Guid DedicatedGroupId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public Guid MachineId { get; set; }

        [DataMember]
        public OperatingSystemType OperatingSystem { get; set; }

        [DataMember]
        public OptimizedPlacementFlag OptimizedPlacementFlag { get; set; }

        [DataMember]
        public Guid OwnerGroupId { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public RequestStatus PendingRequestStatus { get; set; }

        [DataMember]
        public RequestType PendingRequestType { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string ProductKey { get; set; }

        [DataMember]
        public RequestStatus RequestStatus { get; set; }

        [DataMember]
        public RequestType RequestType { get; set; }

        [DataMember]
        public Guid RunningGroupId { get; set; }

        [DataMember]
        public string TimezoneCustomCode { get; set; }

        [DataMember]
        public bool UsedFlag { get; set; }
    }
}
