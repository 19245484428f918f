///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;

using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// One flat row joining a physical switch and port, a machine NIC, a virtual switch, a port
    /// group, a virtual NIC and a VM. All members are plain auto-properties with no diff tracking
    /// and no checks. Guid members left unset stay Guid.Empty, and enum members stay at their zero
    /// value.
    /// </summary>
    public class NetworkTopology
    {
        /// <summary>
        /// Gets or Sets PhysicalSwitchId
        /// </summary>
        [DataMember]
        public System.Guid PhysicalSwitchId { get; set; }
        /// <summary>
        /// 物理スイッチ名
        /// </summary>
        [DataMember]
        public string PhysicalSwitchName { get; set; }
        /// <summary>
        /// 物理スイッチ種別
        /// </summary>
        [DataMember]
        public NetworkDeviceType PhysicalSwitchType { get; set; }
        /// <summary>
        /// 物理スイッチ管理ステータス
        /// </summary>
        [DataMember]
        public ManagedStatus PhysicalSwitchManagedStatus { get; set; }
        /// <summary>
        /// Gets or Sets DevicePortId
        /// </summary>
        [DataMember]
        public System.Guid DevicePortId { get; set; }
        /// <summary>
        /// 物理スイッチポート名
        /// </summary>
        [DataMember]
        public string DevivcePortName { get; set; }
        /// <summary>
        /// Gets or Sets NicIndex
        /// </summary>
        [DataMember]
        public string NicIndex { get; set; }
        /// <summary>
        /// Gets or Sets MacAddress
        /// </summary>
        [DataMember]
        public string MacAddress { get; set; }
        /// <summary>
        /// Gets or Sets MachineId
        /// </summary>
        [DataMember]
        public System.Guid MachineId { get; set; }
        /// <summary>
        /// マシン名
        /// </summary>
        [DataMember]
        public string MachineName { get; set; }
        /// <summary>
        /// 物理マシン種別
        /// </summary>
        [DataMember]
        public MachineType MachineType { get; set; }
        /// <summary>
        /// 物理マシンサブ種別
        /// </summary>
        [DataMember]
        public MachineSubType MachineSubType { get; set; }
        /// <summary>
        /// 物理マシン管理ステータス
        /// </summary>
        [DataMember]
        public ManagedStatus MachineManagedStatus { get; set; }
        /// <summary>
        /// 物理マシン管理サブステータス
        /// </summary>
        [DataMember]
        public ManagedSubStatus MachineManagedSubStatus { get; set; }
        /// <summary>
        /// 仮想スイッチID
        /// </summary>
        [DataMember]
        public System.Guid VirtualSwitchId { get; set; }
        /// <summary>
        /// 仮想スイッチ名
        /// </summary>
        [DataMember]
        public string VirtualSwitchName { get; set; }
        /// <summary>
        /// 仮想スイッチ種別
        /// </summary>
        [DataMember]
        public NetworkDeviceType VirtualSwitchType { get; set; }
        /// <summary>
        /// ポートグループID
        /// </summary>
        [DataMember]
        public System.Guid PortGroupId { get; set; }
        /// <summary>
        /// ポートグループ名
        /// </summary>
        [DataMember]
        public string PortGroupName { get; set; }
        /// <summary>
        /// ポートグループ種別
        /// </summary>
        [DataMember]
        public VlanType PortGroupType { get; set; }
        /// <summary>
        /// 仮想NICインデックス
        /// </summary>
        [DataMember]
        public string VirtualNicIndex { get; set; }
        /// <summary>
        /// Gets or Sets VirtualMacAddress
        /// </summary>
        [DataMember]
        public string VirtualMacAddress { get; set; }
        /// <summary>
        /// 仮想マシンID
        /// </summary>
        [DataMember]
        public System.Guid VmId { get; set; }
        /// <summary>
        /// 仮想マシン名
        /// </summary>
        [DataMember]
        public string VmName { get; set; }
        /// <summary>
        /// 仮想マシン種別
        /// </summary>
        [DataMember]
        public MachineType VmType { get; set; }
        /// <summary>
        /// 仮想マシンサブ種別
        /// </summary>
        [DataMember]
        public MachineSubType VmSubType { get; set; }
        /// <summary>
        /// 仮想マシン管理ステータス
        /// </summary>
        [DataMember]
        public ManagedStatus VmManagedStatus { get; set; }
        /// <summary>
        /// 仮想マシン管理サブステータス
        /// </summary>
        [DataMember]
        public ManagedSubStatus VmManagedSubStatus { get; set; }
    }
}
