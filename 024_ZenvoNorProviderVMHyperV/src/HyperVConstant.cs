namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-V の WMI プロパティ名、リソースサブタイプ、カスタムプロパティ名などの定数です。
    /// 同じ値を HyperVWMIBase も持つものはそちらを参照します。
    /// </summary>
    internal static class HyperVConstant
    {
        #region WMI property names
        internal const string WMIP_RETURNVALUE = "ReturnValue";
        internal const string WMIP_RASD_ADDRESS = HyperVWMIBase.PROPERTY_ADDRESS;
        internal const string WMIP_RASD_PARENT = HyperVWMIBase.PROPERTY_PARENT;
        internal const string WMIP_RASD_ADDRESSONPARENT = HyperVWMIBase.PROPERTY_ADDRESS_ON_PARENT;
        internal const string WMIP_RASD_INSTANCEID = "InstanceID";
        internal const string WMIP_RASD_RESOURCETYPE = HyperVWMIBase.PROPERTY_RESOURCE_TYPE;
        internal const string WMIP_RASD_HOSTRESOURCE = "HostResource";
        internal const string WMIP_VS_BOOTORDER = HyperVWMIBase.PROPERTY_BOOTORDER;
        internal const string WMIP_VS_CLUSTERMONITORED = "ClusterMonitored";
        internal const string WMIP_PRASD_MAXPROCESSORSPERNUMANODE = "MaxProcessorsPerNumaNode";
        internal const string WMIP_PRASD_MAXNUMANODESPERSOCKET = "MaxNumaNodesPerSocket";
        internal const string WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE = "MaxMemoryBlocksPerNumaNode";
        #endregion

        #region Resource subtypes (WMI v1 / v2 "_HV")
        internal const string RESOURCESUBTYPE_PROCESSOR = HyperVWMIBase.RESOURCE_SUBTYPE_PROCESSOR;
        internal const string RESOURCESUBTYPE_PROCESSOR_HV = HyperVWMIBase.RESOURCE_SUBTYPE_PROCESSOR_V2;
        internal const string RESOURCESUBTYPE_MEMORY = HyperVWMIBase.RESOURCE_SUBTYPE_MEMORY;
        internal const string RESOURCESUBTYPE_MEMORY_HV = HyperVWMIBase.RESOURCE_SUBTYPE_MEMORY_V2;
        internal const string RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER = HyperVWMIBase.RESOURCE_SUBTYPE_SCSI_CONTROLLER;
        internal const string RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER_HV = HyperVWMIBase.RESOURCE_SUBTYPE_SCSI_CONTROLLER_V2;
        internal const string RESOURCESUBTYPE_EMULATEDIDECONTROLLER = HyperVWMIBase.RESOURCE_SUBTYPE_IDE_CONTROLLER;
        internal const string RESOURCESUBTYPE_EMULATEDIDECONTROLLER_HV = HyperVWMIBase.RESOURCE_SUBTYPE_IDE_CONTROLLER_V2;
        internal const string RESOURCESUBTYPE_SYNTHETICDISKDRIVE = HyperVWMIBase.RESOURCE_SUBTYPE_SYNTHETIC_DRIVE;
        internal const string RESOURCESUBTYPE_SYNTHETICDISKDRIVE_HV = HyperVWMIBase.RESOURCE_SUBTYPE_SYNTHETIC_DRIVE_V2;
        internal const string RESOURCESUBTYPE_SYNTHETICDVDDRIVE = HyperVWMIBase.RESOURCE_SUBTYPE_DVD_DRIVE;
        internal const string RESOURCESUBTYPE_SYNTHETICDVDDRIVE_HV = HyperVWMIBase.RESOURCE_SUBTYPE_DVD_DRIVE_V2;
        internal const string RESOURCESUBTYPE_PHYSICALDISKDRIVE = HyperVWMIBase.RESOURCE_SUBTYPE_PHYSICAL_DRIVE;
        internal const string RESOURCESUBTYPE_PHYSICALDISKDRIVE_HV = HyperVWMIBase.RESOURCE_SUBTYPE_PHYSICAL_DRIVE_V2;
        internal const string RESOURCESUBTYPE_EMULATEDETHERNETPORT = HyperVWMIBase.RESOURCE_SUBTYPE_EMULATED_NIC;
        internal const string RESOURCESUBTYPE_EMULATEDETHERNETPORT_HV = HyperVWMIBase.RESOURCE_SUBTYPE_EMULATED_NIC_V2;
        internal const string RESOURCESUBTYPE_SYNTHETICETHERNETPORT = HyperVWMIBase.RESOURCE_SUBTYPE_SYNTHETIC_NIC;
        internal const string RESOURCESUBTYPE_SYNTHETICETHERNETPORT_HV = HyperVWMIBase.RESOURCE_SUBTYPE_SYNTHETIC_NIC_V2;
        #endregion

        #region Custom property names and values
        internal const string CP_VM_HARDWARE_FIRMWARE = HyperVWMIBase.KEY_VM_HW_FIRMWARE;
        internal const string CPPV_VM_HARDWARE_FIRMWARE_BIOS = HyperVWMIBase.PROPERTY_VM_HW_GENERATION1;
        internal const string CPPV_VM_HARDWARE_FIRMWARE_EFI = HyperVWMIBase.PROPERTY_VM_HW_GENERATION2;
        internal const string CP_VM_HARDWARE_BOOT_FIRST = HyperVWMIBase.KEY_VM_HW_BOOT_FIRST;
        internal const string CP_VM_STARTUP_ACTION = HyperVWMIBase.KEY_VM_STARTUP_ACTION;
        internal const string CP_VM_STARTUP_DELAYTIME = HyperVWMIBase.KEY_VM_STARTUP_DELAYTIME;
        internal const string CP_VM_SHUTDOWN_ACTION = HyperVWMIBase.KEY_VM_SHUTDOWN_ACTION;
        internal const string CP_VM_VNIC_LEGACY = HyperVWMIBase.KEY_VM_VNIC_LEGACY;
        internal const string CP_VM_VNIC_DEVICE_PROTECTED = HyperVWMIBase.KEY_VM_VNIC_DEVICE_PROTECTED;
        internal const string CPPV_VM_VNIC_DEVICE_PROTECTED_TRUE = "true";
        internal const string CPPV_VM_VNIC_DEVICE_PROTECTED_FALSE = "false";
        /// <summary>vm.vnic.device:protected#n の n の上限（仮想マシンのネットワークアダプタ数の上限）。</summary>
        internal const int CPPV_VM_DEVICE_PROTECTED_MAX = 12;
        internal const string CP_VM_VCPU_COMPATIBILITY = HyperVWMIBase.KEY_VM_VCPU_COMPATIBILITY;
        internal const string CP_VM_VCPU_NUMA_MAXNODE = HyperVWMIBase.KEY_VM_VCPU_NUMA_MAXNODE;
        internal const string CP_VM_VCPU_NUMA_MAXPROCESSOR = HyperVWMIBase.KEY_VM_VCPU_NUMA_MAXPROCESSOR;
        internal const string CP_VM_VCPU_NUMA_MAXMEMORY = HyperVWMIBase.KEY_VM_VCPU_NUMA_MAXMEMORY;
        /// <summary>第1世代仮想マシンの NUMA ノードあたり最大メモリ（MB）。</summary>
        internal const ulong CPPV_VM_VCPU_NUMA_MAXMEMORY_MAXVALUE = 256 * 1024;
        #endregion

        #region Others
        /// <summary>VLAN ID の上限。</summary>
        internal const int VLANIDMAX = 4094;
        internal const string VIRTUALSWITCH_PGPREFIX = HyperVWMIBase.PORT_GROUP_NAME_PREFIX;
        /// <summary>固定ディスク作成のタイムアウト（ミリ秒）。</summary>
        internal const int TIMEOUT_CREATEDISK = 3 * 60 * 60 * 1000;

        /// <summary>Win32_Directory/CIM_DataFile の Copy の戻り値。</summary>
        internal const uint ERRORCODE_COPY_FILE_ACCESSDENIED = 2;
        internal const uint ERRORCODE_COPY_FILE_ALREADYEXIST = 10;
        internal const uint ERRORCODE_COPY_FILE_SHARINGVIALATION = 15;

        /// <summary>
        /// Machine subtypes of replicas, to which protected vNIC settings do not apply. A replica
        /// made from a snapshot is a master replica that also carries the snapshot bit.
        /// </summary>
        internal static class VM_SUBTYPE
        {
            internal const MachineSubType MasterReplica = MachineSubType.MasterReplica;
            internal const MachineSubType ReplicaWithSnapshot = MachineSubType.MasterReplica | MachineSubType.Snapshot;
        }

        internal static class MicrosoftHyperXVersion
        {
            internal const WindowsOSVersion WindowsServer2008R2 = WindowsOSVersion.Windows2008R2;
        }
        #endregion
    }
}
