using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract(Name = "ServerGroup", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [KnownType(typeof(ZenvoNor.UniversalConnector.ServerGroupDetail))]
    [DebuggerStepThrough]
    public class ServerGroup : ModelBase
    {
        [DataMember]
        public string DefaultAccount { get; set; }

        [DataMember]
        public string DefaultPassword { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public IPAddress DpmManagerIpAddress { get; set; }

        [DataMember]
        public IPAddress DpmWebIpAddress { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string MailTo { get; set; }

        [DataMember]
        public int MaxRunningCount { get; set; }

        [DataMember]
        public int MinRunningCount { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public OperatingSystemType OperatingSystemType { get; set; }

        [DataMember]
        public Guid ParentGroupId { get; set; }

        [DataMember]
        public PoolRange PoolServerSearchMode { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public Guid ResourceGroupId { get; set; }

        [DataMember]
        public bool SanBootFlag { get; set; }

        [DataMember]
        public int ScaleInCount { get; set; }

        [DataMember]
        public ScaleInMode ScaleInMode { get; set; }

        [DataMember]
        public int ScaleOutCount { get; set; }

        [DataMember]
        public bool ScaleOutGroup { get; set; }

        [DataMember]
        public ServerGroupSubType SubType { get; set; }

        [DataMember]
        public string TenantId { get; set; }

        [DataMember]
        public ServerGroupType Type { get; set; }

        [DataMember]
        public bool UseHigherPolicy { get; set; }

        [DataMember]
        public VmsLicenseMode VmsLicenseMode { get; set; }
    }
}
