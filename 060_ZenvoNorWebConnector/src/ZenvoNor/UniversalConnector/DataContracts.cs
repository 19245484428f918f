using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ロードバランサの実サーバ
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LBRealServer", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class LBRealServer : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int Capacity { get; set; }

        [DataMember]
        public Guid HostId { get; set; }

        [DataMember]
        public ZenvoNor.Model.IpAddressDefinition IpAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Port { get; set; }
    }

    /// <summary>
    /// ネットワーク詳細
    /// </summary>
    [DataContract(Name = "NetworkDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class NetworkDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public ZenvoNor.Model.ResourceAssignment Assignment { get; set; }

        [DataMember]
        public ZenvoNor.Model.ResourceAssignment AssignmentIpv6 { get; set; }

        [DataMember]
        public VlanDetail VlanDetail { get; set; }
    }

    /// <summary>
    /// マシンのプロセッサ情報
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "MachineProcessor", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class MachineProcessor : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid MachineId { get; set; }

        [DataMember]
        public ZenvoNor.Model.PartsGroup PartsGroup { get; set; }

        [DataMember]
        public ZenvoNor.Model.Parts[] Processors { get; set; }
    }

    /// <summary>
    /// 操作結果の基底
    /// </summary>
    [KnownType(typeof(CheckMachineStatusResult))]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OperationContractResult", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public class OperationContractResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// マシン状態確認の結果
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CheckMachineStatusResult", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class CheckMachineStatusResult : OperationContractResult
    {
        [DataMember]
        public ExecuteStatus ExecuteStatus { get; set; }

        [DataMember]
        public HardwareStatus HardwareStatus { get; set; }

        [DataMember]
        public Dictionary<MaintenanceOwner, bool> MaintenanceOwner { get; set; }

        [DataMember]
        public ManagedSubStatus ManagedSubStatus { get; set; }

        [DataMember]
        public bool ResetDegradeHardwareStatus { get; set; }

        [DataMember]
        public bool ResetFaultHardwareStatus { get; set; }
    }

    /// <summary>
    /// メンテナンス設定の指定
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SetMaintenanceOwnerSpec", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class SetMaintenanceOwnerSpec : OperationContractSpec
    {
        [DataMember]
        public DiskMoveOption DiskMoveOption { get; set; }

        [DataMember]
        public Guid[] MachineIds { get; set; }

        [DataMember]
        public MachineStatusMode Mode { get; set; }

        [DataMember]
        public Dictionary<MaintenanceOwner, bool> Owner { get; set; }
    }

    /// <summary>
    /// ジョブ情報
    /// </summary>
    [DataContract(Name = "JobInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class JobInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string HappenedException { get; set; }

        [DataMember]
        public string JobId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Dictionary<string, object> Parameter { get; set; }

        [DataMember]
        public string Phase { get; set; }

        [DataMember]
        public int Progress { get; set; }

        [DataMember]
        public bool Resulted { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public EventActionStatus Status { get; set; }

        [DataMember]
        public string Summary { get; set; }

        [DataMember]
        public bool Type { get; set; }
    }

    /// <summary>
    /// グループ構成情報
    /// </summary>
    [DataContract(Name = "GroupConfigInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class GroupConfigInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DPMRegisteredInfo { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Dictionary<Guid, string> LBInfo { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string OptimizedStartupInfo { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public Dictionary<Guid, string> PolicyInfo { get; set; }

        [DataMember]
        public Dictionary<Guid, string> ResourcePoolInfo { get; set; }

        [DataMember]
        public Dictionary<Guid, string> SoftwareInfo { get; set; }

        [DataMember]
        public ConfigStatus StorageConfigStatus { get; set; }

        [DataMember]
        public ServerGroupType Type { get; set; }

        [DataMember]
        public Dictionary<Guid, string> VlanInfo { get; set; }

        [DataMember]
        public VmsLicenseMode VmsLicenseMode { get; set; }
    }

    /// <summary>
    /// モデルグループ構成情報
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ModelGroupConfigInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class ModelGroupConfigInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Dictionary<Guid, string> DataCenterInfo { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public bool IsDPMRegistered { get; set; }

        [DataMember]
        public bool IsOptimizedStartup { get; set; }

        [DataMember]
        public bool IsVMOptimization { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Dictionary<Guid, string> PolicyInfo { get; set; }

        [DataMember]
        public Dictionary<Guid, string> ResourcePoolInfo { get; set; }

        [DataMember]
        public ConfigStatus SoftwareConfigStatus { get; set; }

        [DataMember]
        public ConfigStatus StorageConfigStatus { get; set; }

        [DataMember]
        public ServerGroupSubType SubType { get; set; }

        [DataMember]
        public ServerGroupType Type { get; set; }

        [DataMember]
        public Dictionary<Guid, string> VMSModelInfo { get; set; }
    }

    /// <summary>
    /// ホスト構成情報
    /// </summary>
    [DataContract(Name = "HostConfigInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class HostConfigInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public IPAddress IpAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool ProductKey { get; set; }

        [DataMember]
        public Dictionary<Guid, string> ResourceInfo { get; set; }

        [DataMember]
        public ConfigStatus SoftwareConfigStatus { get; set; }

        [DataMember]
        public ConfigStatus StorageConfigStatus { get; set; }
    }

    /// <summary>
    /// 最新のジョブ情報
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "LatestJobInformation", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class LatestJobInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public DateTime? ActionUpdateDate { get; set; }

        [DataMember]
        public int FailedJobCount { get; set; }

        [DataMember]
        public int InProcessJobCount { get; set; }

        [DataMember]
        public JobDetail[] JobList { get; set; }

        [DataMember]
        public DateTime? JobUpdateDate { get; set; }

        [DataMember]
        public ZenvoNor.Model.ManagementLogHistory[] LogList { get; set; }

        [DataMember]
        public DateTime? LogUpdateDate { get; set; }

        [DataMember]
        public int WarningJobCount { get; set; }
    }

    /// <summary>
    /// サーバグループのポリシー詳細
    /// </summary>
    [DataContract(Name = "ServerGroupPolicyDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ServerGroupPolicyDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public ServerGroupType DefaultModelType { get; set; }

        [DataMember]
        public string[] PolicyNameList { get; set; }

        [DataMember]
        public ZenvoNor.Model.ServerGroup ServerGroup { get; set; }
    }

    /// <summary>
    /// グループ情報
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "GroupInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [DebuggerStepThrough]
    public class GroupInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PolicyName { get; set; }

        [DataMember]
        public string[] PolicyNameList { get; set; }

        [DataMember]
        public ServerGroupSubType SubType { get; set; }

        [DataMember]
        public ReadOnlyCollection<GroupInfo> SubgroupInfo { get; set; }
    }
}
