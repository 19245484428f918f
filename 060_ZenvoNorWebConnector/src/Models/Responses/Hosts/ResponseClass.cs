using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.Hosts
{

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetailBase", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts")]
    [KnownType(typeof(v20140410.HostDetail))]
    [KnownType(typeof(v20131013.HostDetail))]
    [KnownType(typeof(v20130406.HostDetail))]
    [KnownType(typeof(v20130406.HostDetailBase))]
    [KnownType(typeof(HostDetail))]
    public class HostDetailBase : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string UUID { get; set; }

        [DataMember(Order = 1)]
        public string Path { get; set; }

        [DataMember(Order = 2)]
        public string Status { get; set; }

        [DataMember(Order = 3)]
        public string ExecuteStatus { get; set; }

        [DataMember(Order = 4)]
        public bool Pooled { get; set; }

        [DataMember(Order = 5)]
        public string OperatingSystem { get; set; }

        [DataMember(Order = 6)]
        public Models.Base.HostProfile HostProfile { get; set; }

        [DataMember(Order = 7)]
        public Snapshots Snapshots { get; set; }

        [DataMember(Order = 8)]
        public Models.Base.InstalledSoftware InstalledSoftware { get; set; }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts")]
    public class HostDetail : HostDetailBase
    {
        [DataMember]
        public Models.Base.MachineProfile MachineProfile { get; set; }

        [DataMember]
        public Models.Base.NetworkProfiles NetworkProfiles { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Hosts.v20130406
{

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetailBase", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts.v20130406")]
    [KnownType(typeof(v20140410.HostDetail))]
    [KnownType(typeof(v20131013.HostDetail))]
    [KnownType(typeof(HostDetail))]
    public class HostDetailBase : Hosts.HostDetailBase
    {
        [DataMember]
        public string VirtualViewPath { get; set; }

        [DataMember(Order = 1)]
        public string ResourceViewPath { get; set; }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts.v20130406")]
    public class HostDetail : HostDetailBase
    {
        [DataMember]
        public Models.Base.MachineProfile MachineProfile { get; set; }

        [DataMember]
        public Models.Base.NetworkProfiles NetworkProfiles { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Hosts.v20131013
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts.v20131013")]
    public class HostDetail : v20130406.HostDetailBase
    {
        [DataMember]
        public Models.Base.v20131013.MachineProfile MachineProfile { get; set; }

        [DataMember]
        public Models.Base.v20131013.NetworkProfiles NetworkProfiles { get; set; }

        [DataMember(Order = 2)]
        public Models.Base.v20131013.HostDesignators HostSystem { get; set; }

        [DataMember(Order = 3)]
        public string Datastore { get; set; }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostSearchResult", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts.v20131013")]
    public class HostSearchResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string UUID { get; set; }

        [DataMember(Order = 1)]
        public string Path { get; set; }

        [DataMember(Order = 2)]
        public string VirtualViewPath { get; set; }

        [DataMember(Order = 3)]
        public string ResourceViewPath { get; set; }

        [DataMember(Order = 4)]
        public string OperatingSystem { get; set; }

        [DataMember(Order = 5)]
        public string Status { get; set; }

        [DataMember(Order = 6)]
        public string ExecuteStatus { get; set; }

        [DataMember(Order = 7)]
        public Models.Base.v20131013.HostDesignators HostSystem { get; set; }

        [DataMember(Order = 8)]
        public string Datastore { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Hosts.v20140410
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Hosts.v20140410")]
    public class HostDetail : v20130406.HostDetailBase
    {
        [DataMember]
        public Models.Base.v20140410.MachineProfile MachineProfile { get; set; }

        [DataMember]
        public Models.Base.v20131013.NetworkProfiles NetworkProfiles { get; set; }

        [DataMember(Order = 2)]
        public Models.Base.v20131013.HostDesignators HostSystem { get; set; }

        [DataMember(Order = 3)]
        public string Datastore { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Jobs
{

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "JobDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Jobs")]
    [KnownType(typeof(v20130406.ExportJobDetail))]
    public class JobDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember(Order = 1)]
        public bool Completed { get; set; }

        [DataMember(Order = 2)]
        public bool Failed { get; set; }

        [DataMember(Order = 3)]
        public Jobs Jobs { get; set; }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Job", Namespace = "ZenvoNor.WebConnector.Models.Responses.Jobs")]
    public class Job : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember(Order = 1)]
        public bool Completed { get; set; }

        [DataMember(Order = 2)]
        public bool Failed { get; set; }

        [DataMember(Order = 3)]
        public string StartTime { get; set; }

        [DataMember(Order = 4)]
        public string EndTime { get; set; }

        [DataMember(Order = 5)]
        public string Error { get; set; }

        [DataMember(Order = 6)]
        public string Summary { get; set; }

        [DataMember(Order = 7)]
        public int Progress { get; set; }

        [DataMember(Order = 8)]
        public Models.Base.HostDesignators Host { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Jobs.v20130406
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ExportJobDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.Jobs.v20130406")]
    public class ExportJobDetail : JobDetail
    {
        [DataMember]
        public string FileID { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Monitoring
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "PerformanceData", Namespace = "ZenvoNor.WebConnector.Models.Responses.Monitoring")]
    public class PerformanceData : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public string Statistic { get; set; }

        [DataMember(Order = 2)]
        public string Indicator { get; set; }

        [DataMember(Order = 3)]
        public Models.Base.StringCollection Timestamps { get; set; }

        [DataMember(Order = 4)]
        public Models.Base.DoubleCollection Datum { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.ResourcePools
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Resource", Namespace = "ZenvoNor.WebConnector.Models.Responses.ResourcePools")]
    public class Resource : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Unit { get; set; }

        [DataMember(Order = 2)]
        public long Capacity { get; set; }

        [DataMember(Order = 3)]
        public long Consumed { get; set; }

        [DataMember(Order = 4)]
        public long Unused { get; set; }

        [DataMember(Order = 5)]
        public long Reserved { get; set; }

        [DataMember(Order = 6)]
        public long ActuallyUsed { get; set; }
    }
}
