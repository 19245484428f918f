using System;
using System.Collections.Generic;
using System.Management;
using System.Xml.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-V上の仮想マシン（Msvm_ComputerSystem）とその設定を保持するクラスです。
    /// WMI v1（Windows Server 2012 まで）と v2（Windows Server 2012 R2 以降）の双方を扱います。
    /// </summary>
    internal class HyperVVM : HyperVWMIBase, IHyperVMachine
    {
        #region Fields
        private HyperVScope scope;
        private Guid name;
        private string elementName;
        private Guid uuid;
        private ManagementPath csPath;
        private ushort enabledState;
        private ushort heartbeat;
        private ushort healthState;
        private bool isClustered;
        private string version;
        private string externalDataRoot;
        private string snapshotDataRoot;
        private ushort[] bootOrder;
        private int memorySize;
        private string osName;
        private string osVersion;
        private List<VMDisk> vmDiskList = new List<VMDisk>();
        private List<VMDisk> vmOpticalDriveList = new List<VMDisk>();
        private List<ManagementObject> syntheticNICList = new List<ManagementObject>();
        private List<ManagementObject> emulatedNICList = new List<ManagementObject>();
        private bool isGeneration2;
        private ushort startupAction;
        private ushort shutdownAction;
        private string startupActionDelay;
        private ulong processorVirtualQuantity;
        private uint processorWeight;
        private ulong processorLimit;
        private ulong processorReservation;
        private ulong maxProcessorsPerNumaNode;
        private ulong maxNumaNodesPerSocket;
        private ulong memoryVirtualQuantity;
        private uint memoryWeight;
        private ulong memoryLimit;
        private ulong memoryReservation;
        private ulong maxMemoryBlocksPerNumaNode;
        private Dictionary<string, string> kvp = new Dictionary<string, string>();
        private List<VMService> servicesList = new List<VMService>();
        private BootSourceOrder bootSourceOrder;
        private string[] scsiTable;
        private string username;
        private string password;
        #endregion

        #region Constructors
        /// <summary>
        /// Msvm_ComputerSystem から、要求された情報を読み込んで生成します。
        /// </summary>
        internal HyperVVM(ManagementObject cs, HyperVScope scope, RequiredVMInfo r)
        {
            this.scope = scope;
            this.csPath = cs.Path;
            this.name = new Guid(GetString(cs, PROPERTY_NAME));
            this.elementName = GetString(cs, PROPERTY_ELEMENT_NAME);
            this.enabledState = GetValue<ushort>(cs, PROPERTY_ENABLED_STATE);
            this.healthState = GetValue<ushort>(cs, PROPERTY_HEALTH_STATE);
            Update(r);
        }

        /// <summary>
        /// UUID と仮想システム名だけを持つ（WMI に接続しない）インスタンスを生成します。
        /// </summary>
        internal HyperVVM(Guid uuid, string vmId)
        {
            this.uuid = uuid;
            this.name = new Guid(vmId);
        }
        #endregion

        #region Properties
        internal HyperVScope Scope
        {
            get { return scope; }
        }

        /// <summary>仮想システム名（Msvm_ComputerSystem.Name）</summary>
        internal Guid Name
        {
            get { return name; }
        }

        /// <summary>表示名（Msvm_ComputerSystem.ElementName）</summary>
        internal string ElementName
        {
            get { return elementName; }
        }

        /// <summary>BIOSGUID（CMDB 上のマシン UUID）</summary>
        internal Guid Uuid
        {
            get { return uuid; }
        }

        internal ManagementPath CSPath
        {
            get { return csPath; }
        }

        internal PowerStatus PowerStatus
        {
            get { return ConvertPowerStatus(enabledState); }
        }

        internal OperatingSystemStatus OperatingSystemStatus
        {
            get { return ConvertHeartbeatStatus(heartbeat); }
        }

        internal ushort HealthState
        {
            get { return healthState; }
        }

        /// <summary>フェールオーバークラスタに登録されているか</summary>
        internal bool IsClustered
        {
            get { return isClustered; }
            set { isClustered = value; }
        }

        internal string ExternalDataRoot
        {
            get { return externalDataRoot; }
        }

        internal string SnapshotDataRoot
        {
            get { return snapshotDataRoot; }
        }

        internal ushort[] BootOrder
        {
            get { return bootOrder; }
        }

        internal List<VMDisk> VMDiskList
        {
            get { return vmDiskList; }
        }

        /// <summary>システムディスク（最初に接続された仮想ハードディスク）のパス</summary>
        internal string VirtualSystemDiskPath
        {
            get { return vmDiskList.Count > 0 ? vmDiskList[0].info.Path : null; }
        }

        internal List<VMDisk> VMOpticalDriveList
        {
            get { return vmOpticalDriveList; }
        }

        /// <summary>合成ネットワークアダプタ（アドレス、接続先ネットワーク、帯域制御）</summary>
        internal List<SyntheticNIC> SyntheticNICList
        {
            get { return syntheticNICList.ConvertAll(ToSyntheticNIC); }
        }

        /// <summary>レガシーネットワークアダプタ（番号は 1 から、アドレス、接続先ネットワーク）</summary>
        internal List<EmulatedNIC> EmulatedNICList
        {
            get
            {
                List<EmulatedNIC> list = new List<EmulatedNIC>();
                foreach (ManagementObject nic in emulatedNICList)
                {
                    EmulatedNIC e = new EmulatedNIC();
                    e.index = (list.Count + 1).ToString();
                    e.address = GetString(nic, PROPERTY_ADDRESS);
                    e.network = GetNICNetworkName(nic);
                    list.Add(e);
                }
                return list;
            }
        }

        private SyntheticNIC ToSyntheticNIC(ManagementObject nic)
        {
            SyntheticNIC s = new SyntheticNIC();
            string[] ids = nic[PROPERTY_VIRTUAL_SYSTEM_IDENTIFIERS] as string[];
            s.guid = ids != null && ids.Length > 0 ? ids[0] : null;
            s.address = GetString(nic, PROPERTY_ADDRESS);
            s.network = GetNICNetworkName(nic);
            if (scope.IsLaterWS2012R2)
            {
                // v2 keeps the bandwidth control in the port's feature setting; a port without one
                // is not limited.
                using (ManagementObject bandwidth = HyperVWMIV2.GetBandwidthSettingByNIC(scope, nic))
                {
                    if (bandwidth != null)
                    {
                        s.limit = GetValue<ulong>(bandwidth, PROPERTY_LIMIT);
                        s.burstlimit = GetValue<ulong>(bandwidth, PROPERTY_BANDWIDTH_BURST_LIMIT);
                        s.burstsize = GetValue<ulong>(bandwidth, PROPERTY_BANDWIDTH_BURST_SIZE);
                    }
                }
            }
            return s;
        }

        /// <summary>アダプタの接続先ネットワーク名（接続されていなければ null）</summary>
        private string GetNICNetworkName(ManagementObject nic)
        {
            if (scope.IsLaterWS2012R2)
            {
                return scope.GetNetworkNameV2(nic, null);
            }
            return scope.GetNetworkName(nic[PROPERTY_CONNECTION] as string[], null);
        }

        /// <summary>第2世代（UEFI）の仮想マシンか</summary>
        internal bool IsGeneration2
        {
            get { return isGeneration2; }
        }

        /// <summary>自動開始アクション（AutomaticStartupAction）</summary>
        internal ushort StartupAction
        {
            get { return startupAction; }
        }

        /// <summary>自動停止アクション（AutomaticShutdownAction）</summary>
        internal ushort HyperVShutdownAction
        {
            get { return shutdownAction; }
        }

        /// <summary>自動開始の遅延（CIM の間隔形式）</summary>
        internal string StartupActionDelay
        {
            get { return startupActionDelay; }
        }

        internal ulong ProcessorVirtualQuantity
        {
            get { return processorVirtualQuantity; }
        }

        internal uint ProcessorWeight
        {
            get { return processorWeight; }
        }

        internal ulong ProcessorLimit
        {
            get { return processorLimit; }
        }

        internal ulong ProcessorReservation
        {
            get { return processorReservation; }
        }

        internal ulong MaxProcessorsPerNumaNode
        {
            get { return maxProcessorsPerNumaNode; }
        }

        internal ulong MaxNumaNodesPerSocket
        {
            get { return maxNumaNodesPerSocket; }
        }

        internal ulong MemoryVirtualQuantity
        {
            get { return memoryVirtualQuantity; }
        }

        internal uint MemoryWeight
        {
            get { return memoryWeight; }
        }

        internal ulong MemoryLimit
        {
            get { return memoryLimit; }
        }

        internal ulong MemoryReservation
        {
            get { return memoryReservation; }
        }

        internal ulong MaxMemoryBlocksPerNumaNode
        {
            get { return maxMemoryBlocksPerNumaNode; }
        }

        /// <summary>ゲスト OS が KVP で報告した IPv4 アドレスのうち先頭のもの（報告がなければ null）</summary>
        internal string PriorityIP
        {
            get
            {
                string[] addresses = IPAddresses;
                return addresses.Length > 0 ? addresses[0] : null;
            }
        }

        /// <summary>ゲスト OS が KVP で報告した IPv4 アドレス</summary>
        internal string[] IPAddresses
        {
            get
            {
                string value;
                if (!kvp.TryGetValue(KVP_NETWORK_ADDRESS_IPV4, out value) || string.IsNullOrEmpty(value))
                {
                    return new string[0];
                }
                return value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>ゲスト OS のサービス一覧（HyperVUtility が読み込みます）</summary>
        internal List<VMService> ServicesList
        {
            get { return servicesList; }
        }

        public int MemorySize
        {
            get { return memorySize; }
        }

        public string OSName
        {
            get { return osName; }
        }

        public string OSVersion
        {
            get { return osVersion; }
        }
        #endregion

        #region Update
        /// <summary>
        /// 全情報を読み直します。
        /// </summary>
        internal void Update()
        {
            Update(RequiredVMInfo.All);
        }

        /// <summary>
        /// 移動先ホストで（同じ仮想システム名の）仮想マシンを探し、全情報を読み直します。
        /// </summary>
        internal void Update(HyperVScope newScope)
        {
            using (ManagementObject cs = HyperVWMI.GetComputerSystem(newScope, this.name, this.elementName))
            {
                this.scope = newScope;
                this.csPath = cs.Path;
                this.enabledState = GetValue<ushort>(cs, PROPERTY_ENABLED_STATE);
                this.healthState = GetValue<ushort>(cs, PROPERTY_HEALTH_STATE);
            }
            Update(RequiredVMInfo.All);
        }

        /// <summary>
        /// 指定の仮想システム設定（スナップショットのものなど）から、Update の Setting と同じ設定値を読み込みます。
        /// </summary>
        internal void SetSettingData(ManagementObject sd)
        {
            if (scope.IsLaterWS2012R2)
            {
                SetGlobalSetting(sd);
            }
            else
            {
                this.uuid = ToGuid(GetString(sd, PROPERTY_BIOSGUID));
                this.bootOrder = sd[PROPERTY_BOOTORDER] as ushort[];
            }
            this.version = GetString(sd, PROPERTY_VERSION);
        }

        /// <summary>
        /// 要求された情報を WMI から読み直します。
        /// </summary>
        internal void Update(RequiredVMInfo r)
        {
            if ((r & RequiredVMInfo.PowerStatus) == RequiredVMInfo.PowerStatus)
            {
                this.enabledState = GetPowerStatusValue();
            }

            if ((r & RequiredVMInfo.Setting) == RequiredVMInfo.Setting)
            {
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                {
                    // v2 keeps BIOSGUID and the data roots in the setting data itself.
                    if (scope.IsLaterWS2012R2)
                    {
                        SetGlobalSetting(sd);
                    }
                    else
                    {
                        this.uuid = ToGuid(GetString(sd, PROPERTY_BIOSGUID));
                        this.bootOrder = sd[PROPERTY_BOOTORDER] as ushort[];
                    }
                    this.version = GetString(sd, PROPERTY_VERSION);
                }
            }

            if (!scope.IsLaterWS2012R2 && (r & RequiredVMInfo.GlobalSetting) == RequiredVMInfo.GlobalSetting)
            {
                using (ManagementObject gsd = HyperVWMI.GetGlobalSettingData(scope, csPath))
                {
                    SetGlobalSetting(gsd);
                }
            }

            if ((r & RequiredVMInfo.CPU) == RequiredVMInfo.CPU)
            {
                using (ManagementObject proc = GetProcessorSettingData())
                {
                    this.processorVirtualQuantity = GetValue<ulong>(proc, PROPERTY_VIRTUALQUANTITY);
                    this.processorWeight = GetValue<uint>(proc, PROPERTY_WEIGHT);
                    this.processorLimit = GetValue<ulong>(proc, PROPERTY_LIMIT);
                    this.processorReservation = GetValue<ulong>(proc, PROPERTY_RESERVATION);
                    if (scope.IsLaterWS2012R2)
                    {
                        this.maxProcessorsPerNumaNode = GetValue<ulong>(proc, HyperVConstant.WMIP_PRASD_MAXPROCESSORSPERNUMANODE);
                        this.maxNumaNodesPerSocket = GetValue<ulong>(proc, HyperVConstant.WMIP_PRASD_MAXNUMANODESPERSOCKET);
                    }
                }
            }

            if ((r & RequiredVMInfo.Memory) == RequiredVMInfo.Memory)
            {
                using (ManagementObject mem = GetMemorySettingData())
                {
                    this.memoryVirtualQuantity = GetValue<ulong>(mem, PROPERTY_VIRTUALQUANTITY);
                    this.memorySize = (int)this.memoryVirtualQuantity;
                    this.memoryWeight = GetValue<uint>(mem, PROPERTY_WEIGHT);
                    this.memoryLimit = GetValue<ulong>(mem, PROPERTY_LIMIT);
                    this.memoryReservation = GetValue<ulong>(mem, PROPERTY_RESERVATION);
                    if (scope.IsLaterWS2012R2)
                    {
                        this.maxMemoryBlocksPerNumaNode = GetValue<ulong>(mem, HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE);
                    }
                }
            }

            if ((r & RequiredVMInfo.Disk) == RequiredVMInfo.Disk)
            {
                UpdateDisk();
            }

            if ((r & RequiredVMInfo.NIC) == RequiredVMInfo.NIC)
            {
                this.syntheticNICList = GetSyntheticEthernet();
                this.emulatedNICList = GetEmulatedEthernet();
            }

            if ((r & RequiredVMInfo.OSStatus) == RequiredVMInfo.OSStatus)
            {
                this.heartbeat = HyperVWMI.GetHeartbeatStatus(scope, csPath);
            }

            if ((r & RequiredVMInfo.IsClustered) == RequiredVMInfo.IsClustered)
            {
                this.isClustered = scope.Cluster != null && !string.IsNullOrEmpty(scope.Cluster.GetResourceName(name));
            }
        }

        private void SetGlobalSetting(ManagementObject sd)
        {
            if (scope.IsLaterWS2012R2)
            {
                this.uuid = ToGuid(GetString(sd, PROPERTY_BIOSGUID));
                this.bootOrder = sd[PROPERTY_BOOTORDER] as ushort[];
            }
            this.isGeneration2 = VIRTUAL_SYSTEM_SUBTYPE_GENERATION2 == GetString(sd, PROPERTY_VIRTUAL_SYSTEM_SUB_TYPE);
            this.startupAction = GetValue<ushort>(sd, PROPERTY_AUTOMATIC_STARTUP_ACTION);
            this.shutdownAction = GetValue<ushort>(sd, PROPERTY_AUTOMATIC_SHUTDOWN_ACTION);
            this.startupActionDelay = GetString(sd, PROPERTY_AUTOMATIC_STARTUP_ACTION_DELAY);
            this.externalDataRoot = GetString(sd, PROPERTY_EXTERNAL_DATA_ROOT);
            this.snapshotDataRoot = GetString(sd, PROPERTY_SNAPSHOT_DATA_ROOT);
        }

        private static Guid ToGuid(string s)
        {
            return string.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
        }
        #endregion

        #region Guest (KVP, heartbeat)
        private const string KVP_OS_NAME = "OSName";
        private const string KVP_OS_VERSION = "OSVersion";
        private const string KVP_NETWORK_ADDRESS_IPV4 = "NetworkAddressIPv4";

        /// <summary>
        /// Msvm_KvpExchangeComponent.GuestIntrinsicExchangeItems（Msvm_KvpExchangeDataItem の XML）を読み込みます。
        /// </summary>
        internal void SetKVP(string[] items)
        {
            foreach (string item in items)
            {
                try
                {
                    XElement instance = XElement.Parse(item);
                    string itemName = null;
                    string data = null;
                    foreach (XElement property in instance.Elements("PROPERTY"))
                    {
                        string propertyName = (string)property.Attribute("NAME");
                        string value = (string)property.Element("VALUE");
                        if (propertyName == "Name")
                        {
                            itemName = value;
                        }
                        else if (propertyName == "Data")
                        {
                            data = value;
                        }
                    }
                    if (itemName != null)
                    {
                        kvp[itemName] = data;
                    }
                }
                catch (System.Xml.XmlException e)
                {
                    HyperVOperation.Debug.Log("Invalid KVP item of {0}: {1}", elementName, e.Message);
                }
            }
            kvp.TryGetValue(KVP_OS_NAME, out osName);
            kvp.TryGetValue(KVP_OS_VERSION, out osVersion);
        }

        internal void SetHeartbeatStatus(ushort status)
        {
            this.heartbeat = status;
        }

        /// <summary>ゲスト OS が Windows か（KVP の OSName による）</summary>
        internal bool IsWindowsVM()
        {
            return osName != null && osName.IndexOf("Windows", StringComparison.OrdinalIgnoreCase) >= 0;
        }
        #endregion

        #region Power
        /// <summary>EnabledState の現在値を WMI から読みます。</summary>
        internal ushort GetPowerStatusValue()
        {
            return HyperVWMI.GetEnabledState(scope, name);
        }

        internal PowerStatus GetPowerStatus()
        {
            this.enabledState = GetPowerStatusValue();
            return PowerStatus;
        }

        /// <summary>
        /// 電源状態を読みます。読めなかったときは最後に読んだ状態を返します。
        /// </summary>
        internal PowerStatus TryGetPowerStatus()
        {
            try
            {
                return GetPowerStatus();
            }
            catch (ManagementException e)
            {
                HyperVOperation.Warning.Log("Failed to get power status of {0}: {1}", elementName, e.Message);
                return PowerStatus;
            }
        }

        internal OperatingSystemStatus GetOperatingSystemStatus()
        {
            this.heartbeat = HyperVWMI.GetHeartbeatStatus(scope, csPath);
            return OperatingSystemStatus;
        }

        internal uint PowerOn(out HyperVJob job)
        {
            return HyperVWMI.RequestStateChange(scope, csPath, STATE_ENABLED, out job);
        }

        internal uint PowerOff(out HyperVJob job)
        {
            return HyperVWMI.RequestStateChange(scope, csPath, STATE_DISABLED, out job);
        }

        internal uint Suspend(out HyperVJob job)
        {
            return HyperVWMI.RequestStateChange(scope, csPath, scope.IsLaterWS2012R2 ? STATE_SAVED_V2 : STATE_SUSPENDED, out job);
        }

        internal uint Reset(out HyperVJob job)
        {
            return HyperVWMI.RequestStateChange(scope, csPath, scope.IsLaterWS2012R2 ? STATE_RESET_V2 : STATE_REBOOT, out job);
        }

        /// <summary>
        /// Hyper-V の EnabledState を電源状態に変換します。
        /// </summary>
        internal static PowerStatus ConvertPowerStatus(ushort enabledState)
        {
            return Converter.ConvertPowerStatus(enabledState);
        }

        /// <summary>
        /// ハートビートコンポーネントの OperationalStatus を OS 状態に変換します。
        /// 2 (OK) だけが稼動、0 (ハートビートなし) は不明、それ以外（応答なし・通信断）は停止です。
        /// </summary>
        internal static OperatingSystemStatus ConvertHeartbeatStatus(ushort heartbeat)
        {
            switch (heartbeat)
            {
                case 2:
                    return OperatingSystemStatus.On;
                case 0:
                    return OperatingSystemStatus.Unknown;
                default:
                    return OperatingSystemStatus.Off;
            }
        }
        #endregion

        #region Snapshot
        internal ManagementObjectCollection GetSnapshots()
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.GetSnapshots(scope, csPath) : HyperVWMI.GetSnapshots(scope, name);
        }

        internal bool HasSnapshots()
        {
            using (ManagementObjectCollection snapshots = GetSnapshots())
            {
                return snapshots != null && snapshots.Count > 0;
            }
        }

        internal uint CreateSnapshot(out ManagementPath snapshotPath, out HyperVJob job)
        {
            if (scope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.CreateSnapshot(scope, name, out snapshotPath, out job);
            }
            return HyperVWMI.CreateSnapshot(scope, name, out snapshotPath, out job);
        }

        internal ManagementObject GetSnapshotByName(string snapshotName)
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.GetSnapshotByName(scope, this, snapshotName) : HyperVWMI.GetSnapshotByName(scope, this, snapshotName);
        }

        internal ManagementObject GetCurrentSnapshot()
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.GetCurrentSnapshot(scope, csPath) : HyperVWMI.GetCurrentSnapshot(scope, csPath);
        }

        internal ManagementObjectCollection GetAllRootSnapshot()
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.GetAllRootSnapshot(scope, name) : HyperVWMI.GetAllRootSnapshot(scope, name);
        }

        internal uint RevertVM(ManagementObject snapshot, out HyperVJob job)
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.ApplySnapshot(scope, snapshot, out job) : HyperVWMI.RevertVM(scope, csPath, snapshot, out job);
        }

        internal uint RemoveSnapshotByName(string snapshotName, out HyperVJob job)
        {
            using (ManagementObject snapshot = GetSnapshotByName(snapshotName))
            {
                if (snapshot == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, snapshotName));
                }
                return scope.IsLaterWS2012R2 ? HyperVWMIV2.DestroySnapshot(scope, snapshot, out job) : HyperVWMI.RemoveSnapshot(scope, snapshot, out job);
            }
        }

        /// <summary>スナップショットとその子孫を削除します。</summary>
        internal uint RemoveSnapshotStree(ManagementObject root, out HyperVJob job)
        {
            return scope.IsLaterWS2012R2 ? HyperVWMIV2.DestroySnapshotTree(scope, root, out job) : HyperVWMI.RemoveSnapshotTree(scope, root, out job);
        }

        /// <summary>
        /// 作成したスナップショットに名前と説明を設定します。
        /// </summary>
        internal uint ModifySnapshot(ManagementPath snapshotPath, Snapshot snapshot, out HyperVJob job)
        {
            using (ManagementObject sd = new ManagementObject(scope.Scope, snapshotPath, null))
            {
                sd.Get();
                sd[PROPERTY_ELEMENT_NAME] = snapshot.Name;
                if (snapshot.Description != null)
                {
                    sd[PROPERTY_NOTES] = scope.IsLaterWS2012R2 ? (object)new string[] { snapshot.Description } : snapshot.Description;
                }
                return scope.IsLaterWS2012R2 ? HyperVWMIV2.ModifySystemSettings(scope, sd, out job) : HyperVWMI.ModifyVirtualSystem(scope, csPath, sd, out job);
            }
        }

        /// <summary>スナップショットの InstanceID の一覧を返します。</summary>
        internal string[] GetSnapshotsInstanceID()
        {
            List<string> ids = new List<string>();
            using (ManagementObjectCollection snapshots = GetSnapshots())
            {
                foreach (ManagementObject snapshot in snapshots)
                {
                    using (snapshot)
                    {
                        ids.Add(GetString(snapshot, PROPERTY_INSTANCEID));
                    }
                }
            }
            return ids.ToArray();
        }
        #endregion

        #region Resources
        internal ManagementObjectCollection GetSpecifiedResourcesByClass(string className)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetSpecifiedResourcesByClass(scope, sd.Path, className);
            }
        }

        /// <summary>仮想マシンのリソースのうち、指定のリソースサブタイプのものを返します。</summary>
        internal ManagementObjectCollection GetSpecifiedResourcesByType(string resourceSubType)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetSpecifiedResourcesByCondition(scope, GetString(sd, PROPERTY_INSTANCEID),
                    Condition(PROPERTY_RESOURCE_SUB_TYPE, resourceSubType));
            }
        }

        /// <summary>指定のドライブに挿入されたストレージ（Msvm_StorageAllocationSettingData、v2）を返します。</summary>
        internal ManagementObjectCollection GetSpecifiedStorageResourcesByParent(string parentPath)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMIV2.GetSpecifiedStorageResourcesByCondition(scope, GetString(sd, PROPERTY_INSTANCEID),
                    Condition(PROPERTY_PARENT, parentPath));
            }
        }

        /// <summary>指定のコントローラの指定の位置に接続されたリソースを返します。</summary>
        internal ManagementObjectCollection GetSpecifiedResourcesByParentAddress(string parentPath, uint position)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetSpecifiedResourcesByCondition(scope, GetString(sd, PROPERTY_INSTANCEID),
                    Condition(PROPERTY_PARENT, parentPath) + " and " + Condition(PROPERTY_ADDRESS, position.ToString()));
            }
        }

        /// <summary>指定のパスの仮想ハードディスクのストレージ割り当て（v2）を返します。見つからなければ null。</summary>
        internal ManagementObject GetStorageAllocationSettingData(string path)
        {
            using (ManagementObjectCollection storages = GetSpecifiedResourcesByClass(CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA))
            {
                ManagementObject found = null;
                foreach (ManagementObject storage in storages)
                {
                    string[] hostResource = storage[PROPERTY_HOSTRESOURCE] as string[];
                    if (found == null && hostResource != null && hostResource.Length > 0
                        && string.Equals(hostResource[0], path, StringComparison.OrdinalIgnoreCase))
                    {
                        found = storage;
                    }
                    else
                    {
                        storage.Dispose();
                    }
                }
                return found;
            }
        }

        /// <summary>
        /// 仮想ハードディスクのストレージ QoS（IOPS の上限・予約・単位）を、この仮想マシンの該当するストレージ割り当てに
        /// 入れた ModifyResources 用の埋め込みインスタンスを返します。この仮想マシンにないファイルは除かれます。
        /// </summary>
        internal string[] GetVirtualHardDiskSettingData(List<VirtualHardDiskSetting> settings)
        {
            List<string> resources = new List<string>();
            foreach (VirtualHardDiskSetting setting in settings)
            {
                using (ManagementObject storage = GetStorageAllocationSettingData(setting.DiskFileName))
                {
                    if (storage == null)
                    {
                        continue;
                    }
                    storage[PROPERTY_IOPS_LIMIT] = setting.IOPSLimit;
                    storage[PROPERTY_IOPS_RESERVATION] = setting.IOPSReservation;
                    if (!string.IsNullOrEmpty(setting.IOPSAllocationUnits))
                    {
                        storage[PROPERTY_IOPS_ALLOCATION_UNITS] = setting.IOPSAllocationUnits;
                    }
                    resources.Add(storage.GetText(TextFormat.CimDtd20));
                }
            }
            return resources.ToArray();
        }

        internal string[] GetVirtualHardDiskSettingData(VirtualHardDiskSetting setting)
        {
            return GetVirtualHardDiskSettingData(new List<VirtualHardDiskSetting> { setting });
        }

        /// <summary>
        /// 統合サービス（シャットダウン、時刻同期、KVP、ハートビート、VSS、ゲストサービス）それぞれの EnabledState。
        /// ない統合サービスは 0 のままです。
        /// </summary>
        internal IntergrationService IntergrationServiceStatus
        {
            get
            {
                IntergrationService status = new IntergrationService();
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                using (ManagementObjectCollection components = HyperVWMI.GetResources(scope, sd.Path))
                {
                    foreach (ManagementObject component in components)
                    {
                        using (component)
                        {
                            ushort state = GetValue<ushort>(component, PROPERTY_ENABLED_STATE);
                            switch (component.ClassPath.ClassName)
                            {
                                case "Msvm_ShutdownComponentSettingData": status.ShutdownEnabled = state; break;
                                case "Msvm_TimeSyncComponentSettingData": status.TimeSyncEnabled = state; break;
                                case "Msvm_KvpExchangeComponentSettingData": status.KvpExchangeEnabled = state; break;
                                case "Msvm_HeartbeatComponentSettingData": status.HeartbeatEnabled = state; break;
                                case "Msvm_VssComponentSettingData": status.VssEnabled = state; break;
                                case "Msvm_GuestServiceInterfaceComponentSettingData": status.GuestServiceInterfaceEnabled = state; break;
                            }
                        }
                    }
                }
                return status;
            }
        }

        /// <summary>指定のリソース（コントローラなど）に接続されたリソースを返します。</summary>
        internal ManagementObjectCollection GetSpecifiedResourcesByParent(string parentPath)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetSpecifiedResourcesByCondition(scope, GetString(sd, PROPERTY_INSTANCEID),
                    Condition(PROPERTY_PARENT, parentPath));
            }
        }

        internal ManagementObject GetProcessorSettingData()
        {
            return GetFirst(GetSpecifiedResourcesByClass(CLASS_VM_PROCESSOR));
        }

        internal ManagementObject GetProcessorSettingDataV2()
        {
            return GetProcessorSettingData();
        }

        internal ManagementObject GetMemorySettingData()
        {
            return GetFirst(GetSpecifiedResourcesByClass(CLASS_VM_MEMORY));
        }

        internal ManagementObject GetMemorySettingDataV2()
        {
            return GetMemorySettingData();
        }

        /// <summary>
        /// プロセッサの設定（Msvm_ProcessorSettingData）に指定の値を入れて返します（ModifyResources 用）。
        /// 複製元の仮想マシンがあれば、NUMA の設定を引き継ぎます。
        /// </summary>
        internal ManagementObject GetProcessorSetting(ulong quantity, uint weight, ulong limit, ulong reservation, HyperVVM source = null)
        {
            ManagementObject proc = GetProcessorSettingData();
            if (proc == null)
            {
                return null;
            }
            proc[PROPERTY_VIRTUALQUANTITY] = quantity;
            proc[PROPERTY_WEIGHT] = weight;
            proc[PROPERTY_LIMIT] = limit;
            proc[PROPERTY_RESERVATION] = reservation;
            if (source != null && scope.IsLaterWS2012R2 && source.Scope.IsLaterWS2012R2 && source.MaxProcessorsPerNumaNode != 0)
            {
                proc[HyperVConstant.WMIP_PRASD_MAXPROCESSORSPERNUMANODE] = source.MaxProcessorsPerNumaNode;
                proc[HyperVConstant.WMIP_PRASD_MAXNUMANODESPERSOCKET] = source.MaxNumaNodesPerSocket;
            }
            return proc;
        }

        /// <summary>
        /// メモリの設定（Msvm_MemorySettingData）に指定の値を入れて返します（ModifyResources 用）。
        /// 上限が起動メモリより大きいときは動的メモリとします。
        /// </summary>
        internal ManagementObject GetMemorySetting(ulong quantity, ulong limit, uint weight, ulong reservation, HyperVVM source = null)
        {
            ManagementObject mem = GetMemorySettingData();
            if (mem == null)
            {
                return null;
            }
            mem[PROPERTY_VIRTUALQUANTITY] = quantity;
            mem[PROPERTY_LIMIT] = limit;
            mem[PROPERTY_WEIGHT] = weight;
            mem[PROPERTY_RESERVATION] = reservation;
            mem["DynamicMemoryEnabled"] = limit > quantity;
            if (source != null && scope.IsLaterWS2012R2 && source.Scope.IsLaterWS2012R2 && source.MaxMemoryBlocksPerNumaNode != 0)
            {
                mem[HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE] = source.MaxMemoryBlocksPerNumaNode;
            }
            return mem;
        }

        /// <summary>プロセッサの NUMA 上限（v2）を設定した Msvm_ProcessorSettingData を返します。</summary>
        internal ManagementObject GetProcessorSettingInV2(ulong maxProcessorsPerNumaNode, ulong maxNumaNodesPerSocket)
        {
            ManagementObject proc = GetProcessorSettingData();
            if (proc != null)
            {
                proc[HyperVConstant.WMIP_PRASD_MAXPROCESSORSPERNUMANODE] = maxProcessorsPerNumaNode;
                proc[HyperVConstant.WMIP_PRASD_MAXNUMANODESPERSOCKET] = maxNumaNodesPerSocket;
            }
            return proc;
        }

        /// <summary>メモリの NUMA 上限（v2）を設定した Msvm_MemorySettingData を返します。</summary>
        internal ManagementObject GetMemorySettingInV2(ulong maxMemoryBlocksPerNumaNode)
        {
            ManagementObject mem = GetMemorySettingData();
            if (mem != null)
            {
                mem[HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE] = maxMemoryBlocksPerNumaNode;
            }
            return mem;
        }

        /// <summary>仮想 NUMA が有効か（v2 の VirtualNumaEnabled）</summary>
        internal bool IsVirualNumaEnable
        {
            get
            {
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                {
                    object value = sd["VirtualNumaEnabled"];
                    return value != null && (bool)value;
                }
            }
        }

        /// <summary>仮想 NUMA の有効・無効を設定します（v2）。</summary>
        internal void SetVirtualNumaEnable(bool enable)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                sd["VirtualNumaEnabled"] = enable;
                HyperVJob job;
                uint ret = HyperVWMIV2.ModifySystemSettings(scope, sd, out job);
                if (ret != JOB_SUCCESS && ret != JOB_RUNNING)
                {
                    throw new OperationException(string.Format(Resources.MSG_MSVM_METHOD_ERROR, ret));
                }
            }
        }

        /// <summary>IDE コントローラ（番号はアドレス）を返します。</summary>
        internal ManagementObject GetIDEController(long controllerId)
        {
            return GetByAddress(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_IDE_CONTROLLER_V2 : RESOURCE_SUBTYPE_IDE_CONTROLLER, controllerId);
        }

        /// <summary>SCSI コントローラ（番号は作成順）を返します。</summary>
        internal ManagementObject GetSCSIController(long busNumber)
        {
            int i = 0;
            using (ManagementObjectCollection controllers = GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_SCSI_CONTROLLER_V2 : RESOURCE_SUBTYPE_SCSI_CONTROLLER))
            {
                foreach (ManagementObject c in controllers)
                {
                    if (i++ == busNumber)
                    {
                        return c;
                    }
                    c.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// SCSI コントローラの ID（InstanceID の 2 番目の部分）をバス番号（作成順、0 から 3）ごとに持つ表。
        /// 初めて読むときに仮想マシンのコントローラから作ります。
        /// </summary>
        internal string[] SCSITable
        {
            get
            {
                if (scsiTable == null)
                {
                    scsiTable = new string[4];
                    int busNumber = 0;
                    using (ManagementObjectCollection controllers = GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_SCSI_CONTROLLER_V2 : RESOURCE_SUBTYPE_SCSI_CONTROLLER))
                    {
                        foreach (ManagementObject c in controllers)
                        {
                            using (c)
                            {
                                string[] ids = GetString(c, PROPERTY_INSTANCEID).Split('\\');
                                if (busNumber < scsiTable.Length && ids.Length > 1)
                                {
                                    scsiTable[busNumber] = ids[1];
                                }
                                busNumber++;
                            }
                        }
                    }
                }
                return scsiTable;
            }
        }

        /// <summary>新しく作った SCSI コントローラの ID をバス番号に記録します。</summary>
        internal void SetSCSIControllerID(int busNumber, string id)
        {
            SCSITable[busNumber] = id;
        }

        /// <summary>SCSI コントローラ（バス番号順）を、ディスクコントローラの部品にする形で返します。</summary>
        internal List<SCSIController> ScsiControllerList
        {
            get
            {
                List<SCSIController> list = new List<SCSIController>();
                using (ManagementObjectCollection controllers = GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_SCSI_CONTROLLER_V2 : RESOURCE_SUBTYPE_SCSI_CONTROLLER))
                {
                    foreach (ManagementObject c in controllers)
                    {
                        using (c)
                        {
                            SCSIController controller = new SCSIController();
                            controller.ResourceType = GetValue<ushort>(c, PROPERTY_RESOURCE_TYPE);
                            controller.Name = GetString(c, PROPERTY_RESOURCE_SUB_TYPE);
                            controller.ControllerType = ControllerType.SCSI;
                            controller.ControllerID = (ushort)list.Count;
                            list.Add(controller);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// 動的 MAC アドレスのアダプタについて、いま割り当てられているアドレスを静的 MAC アドレスとして固定する
        /// ModifyResources 用の埋め込みインスタンスを返します（動的アドレスは起動中にしか割り当てられていません）。
        /// managedStatus はどの呼び出し元もその規則を示していないため読みません。
        /// </summary>
        internal List<string> UpdateMacaddressSetting(ManagedStatus managedStatus)
        {
            List<string> modified = new List<string>();
            foreach (ManagementObject nic in GetEthernetList())
            {
                using (nic)
                {
                    string address = GetString(nic, PROPERTY_ADDRESS);
                    if (GetValue<bool>(nic, PROPERTY_STATIC_MAC_ADDRESS) || ToMacValue(address) == 0)
                    {
                        continue;
                    }
                    nic[PROPERTY_STATIC_MAC_ADDRESS] = true;
                    nic[PROPERTY_ADDRESS] = address;
                    modified.Add(nic.GetText(TextFormat.CimDtd20));
                }
            }
            return modified;
        }

        /// <summary>
        /// 新しく見つかった仮想マシンのアダプタの MAC アドレスは構成に現れたので、MAC アドレスの払い出しで予約中の
        /// ものから外します。
        /// </summary>
        internal void CheckMacAddress()
        {
            List<ulong> macs = GetMacAddressValues();
            AssignMacAddress.GetInstance().RemovePreallocatedMacs(macs);
        }

        /// <summary>
        /// 削除前に読むもの: アダプタの接続先のスイッチポート（WMI v1。v2 のポートの接続設定は仮想マシンと一緒に消えます）と、
        /// アダプタの MAC アドレス（削除後に予約から外すもの）。
        /// </summary>
        internal List<string> GetPortList(out List<ulong> macAddressList)
        {
            List<string> ports = new List<string>();
            macAddressList = GetMacAddressValues();
            if (scope.IsLaterWS2012R2)
            {
                return ports;
            }
            foreach (ManagementObject nic in GetEthernetList())
            {
                using (nic)
                {
                    string[] connection = nic[PROPERTY_CONNECTION] as string[];
                    if (connection != null && connection.Length > 0 && !string.IsNullOrEmpty(connection[0]))
                    {
                        ports.Add(connection[0]);
                    }
                }
            }
            return ports;
        }

        private List<ulong> GetMacAddressValues()
        {
            List<ulong> macs = new List<ulong>();
            foreach (ManagementObject nic in GetEthernetList())
            {
                using (nic)
                {
                    ulong value = ToMacValue(GetString(nic, PROPERTY_ADDRESS));
                    if (value != 0)
                    {
                        macs.Add(value);
                    }
                }
            }
            return macs;
        }

        /// <summary>"00155D0A0B0C" や "00-15-5D-0A-0B-0C" の形の MAC アドレスを数にします（読めなければ 0）。</summary>
        private static ulong ToMacValue(string address)
        {
            ulong value;
            if (string.IsNullOrEmpty(address)
                || !ulong.TryParse(address.Replace("-", "").Replace(":", ""), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
            {
                return 0;
            }
            return value;
        }

        /// <summary>ゲスト OS の管理用アカウントのユーザー名（GetVMAccountInfo が読みます）</summary>
        internal string Username
        {
            get { return username; }
        }

        /// <summary>
        /// ゲスト OS の管理用アカウント（CMDB のマシンのアカウント）を読みます。設定されていなければ OperationException。
        /// </summary>
        internal void GetVMAccountInfo(Machine machine)
        {
            MachineAccount account = DaoUtility.GetMachineAccount(machine);
            if (account == null || string.IsNullOrEmpty(account.UserName))
            {
                throw new OperationException(string.Format(Resources.MSG_VM_ACCOUNT_NOT_CONFIGURED, elementName));
            }
            this.username = account.UserName;
            this.password = account.Password == null ? "" : Encoding.Decode(account.Password);
        }

        /// <summary>
        /// ゲスト OS のサービス（表示名、名前、開始モード、状態、遅延開始）を、ホストで wmic を管理用アカウントで実行して
        /// 読みます。setting が null なら全サービスを ServicesList に入れ、そうでなければその名前のサービスを返します。
        /// 出力とエラーはホストのファイルに書かせ、管理共有で読み戻します。エラー出力があれば OperationException。
        /// </summary>
        internal VMService GetVMService(OsServiceSetting setting)
        {
            string address = PriorityIP;
            string user = (username.Contains("\\") || username.Contains("@")) ? username : address + "\\" + username;
            if (address == null || address.Contains("\"") || user.Contains("\"") || password.Contains("\""))
            {
                throw new OperationException(Resources.MSG_EXECUTE_COMMAND_LINE_ERROR);
            }
            string outFile = string.Format(@"C:\{0}_Service.txt", name);
            string errFile = string.Format(@"C:\{0}_ServiceErr.txt", name);
            string script = string.Format(@"cmd.exe /c wmic /node:""{0}"" /user:""{1}"" /password:""{2}"" service get DisplayName,Name,StartMode,State,DelayedAutoStart /format:list >""{3}"" 2>""{4}""",
                address, user, password, outFile, errFile);
            if (!scope.ExecuteCommands(scope.Win32Scope, script) || string.IsNullOrEmpty(scope.Win32Scope.Path.Server))
            {
                throw new OperationException(Resources.MSG_EXECUTE_COMMAND_LINE_ERROR);
            }
            string share = string.Format(@"\\{0}\", scope.Win32Scope.Path.Server);
            using (HyperVWinAPI.ImpersonateUser(scope))
            {
                string errPath = share + errFile.Replace(':', '$');
                string outPath = share + outFile.Replace(':', '$');
                if (HyperVUtility.IsFileInUse(errPath) || HyperVUtility.IsFileInUse(outPath))
                {
                    throw new OperationException(string.Format(Resources.MSG_FILE_GET_INFO_ERROR, outFile));
                }
                HyperVUtility.AnalyzeStdErr(System.IO.File.ReadAllLines(errPath, System.Text.Encoding.Default));
                if (setting == null)
                {
                    servicesList.Clear();
                }
                return HyperVUtility.AnalyzeServiceStdOutput(System.IO.File.ReadAllLines(outPath), 5, this, setting);
            }
        }

        /// <summary>合成・レガシーの全ネットワークアダプタ（WMI v2）を返します。</summary>
        internal List<ManagementObject> GetEthernetListInV2()
        {
            List<ManagementObject> list = GetSyntheticNICInV2();
            list.AddRange(GetEmulatedNICInV2());
            return list;
        }

        internal List<ManagementObject> GetSyntheticEthernet()
        {
            return ToList(GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_SYNTHETIC_NIC_V2 : RESOURCE_SUBTYPE_SYNTHETIC_NIC));
        }

        internal List<ManagementObject> GetEmulatedEthernet()
        {
            return ToList(GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_EMULATED_NIC_V2 : RESOURCE_SUBTYPE_EMULATED_NIC));
        }

        /// <summary>レガシーネットワークアダプタ（WMI v2 の Msvm_EmulatedEthernetPortSettingData）を返します。</summary>
        internal List<ManagementObject> GetEmulatedNICInV2()
        {
            return GetNICsInV2(null, CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA);
        }

        /// <summary>合成ネットワークアダプタ（WMI v2 の Msvm_SyntheticEthernetPortSettingData）を返します。</summary>
        internal List<ManagementObject> GetSyntheticNICInV2()
        {
            return GetNICsInV2(null, CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA);
        }

        /// <summary>
        /// レガシーネットワークアダプタ（snapshot を指定すればそのスナップショットのもの）と、その InstanceID ごとの
        /// ポートの機能設定（セキュリティ、帯域、オフロード）を返します。
        /// </summary>
        internal Dictionary<string, VirtualNICFeatureSetting> GetEmulatedNICSettings(Snapshot snapshot, out List<ManagementObject> nics)
        {
            nics = GetNICsInV2(snapshot, CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA);
            return GetNICFeatureSettings(nics);
        }

        /// <summary>合成ネットワークアダプタについて GetEmulatedNICSettings と同じものを返します。</summary>
        internal Dictionary<string, VirtualNICFeatureSetting> GetSyntheticNICSettings(Snapshot snapshot, out List<ManagementObject> nics)
        {
            nics = GetNICsInV2(snapshot, CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA);
            return GetNICFeatureSettings(nics);
        }

        private List<ManagementObject> GetNICsInV2(Snapshot snapshot, string className)
        {
            string instanceId;
            if (snapshot == null)
            {
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                {
                    instanceId = GetString(sd, PROPERTY_INSTANCEID);
                }
            }
            else
            {
                using (ManagementObject snap = GetSnapshotByName(snapshot.Name))
                {
                    if (snap == null)
                    {
                        throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SNAPSHOT, snapshot.Name));
                    }
                    instanceId = GetString(snap, PROPERTY_INSTANCEID);
                }
            }
            return ToList(HyperVWMIV2.GetSpecifiedResourcesByClassNameAndCondition(scope, instanceId, null, className));
        }

        private Dictionary<string, VirtualNICFeatureSetting> GetNICFeatureSettings(List<ManagementObject> nics)
        {
            Dictionary<string, VirtualNICFeatureSetting> settings = new Dictionary<string, VirtualNICFeatureSetting>();
            foreach (ManagementObject nic in nics)
            {
                ManagementPath connection;
                Dictionary<PortFeatureType, ManagementObject> features = HyperVWMIV2.GetFeatureSettingByNIC(scope, nic, out connection);
                VirtualNICFeatureSetting setting = new VirtualNICFeatureSetting();
                ManagementObject feature;
                if (features != null && features.TryGetValue(PortFeatureType.Security, out feature) && feature != null)
                {
                    setting.Security = new SecurityFeatureSetting();
                    setting.Security.AllowMacSpoofing = GetValue<bool>(feature, PROPERTY_ALLOW_MAC_SPOOFING);
                    setting.Security.EnableDhcpGuard = GetValue<bool>(feature, PROPERTY_ENABLE_DHCP_GUARD);
                    setting.Security.EnableRouterGuard = GetValue<bool>(feature, PROPERTY_ENABLE_ROUTER_GUARD);
                    setting.Security.MonitorMode = GetValue<byte>(feature, PROPERTY_MONITOR_MODE);
                    setting.Security.AllowTeaming = GetValue<bool>(feature, PROPERTY_ALLOW_TEAMING);
                }
                if (features != null && features.TryGetValue(PortFeatureType.Bandwidth, out feature) && feature != null)
                {
                    setting.Bandwidth = new BandwidthFeatureSetting();
                    setting.Bandwidth.Reservation = GetValue<ulong>(feature, PROPERTY_RESERVATION);
                    setting.Bandwidth.Limit = GetValue<ulong>(feature, PROPERTY_LIMIT);
                    setting.Bandwidth.BurstSize = GetValue<ulong>(feature, PROPERTY_BANDWIDTH_BURST_SIZE);
                    setting.Bandwidth.BurstLimit = GetValue<ulong>(feature, PROPERTY_BANDWIDTH_BURST_LIMIT);
                }
                if (features != null && features.TryGetValue(PortFeatureType.Offload, out feature) && feature != null)
                {
                    setting.Offload = new OffloadFeatureSetting();
                    setting.Offload.VMQOffloadWeight = GetValue<uint>(feature, PROPERTY_VMQ_OFFLOAD_WEIGHT);
                    setting.Offload.IPSecOffloadLimit = GetValue<uint>(feature, PROPERTY_IPSEC_OFFLOAD_LIMIT);
                    setting.Offload.IOVOffloadWeight = GetValue<uint>(feature, PROPERTY_IOV_OFFLOAD_WEIGHT);
                }
                settings[GetString(nic, PROPERTY_INSTANCEID)] = setting;
            }
            return settings;
        }

        /// <summary>アダプタのポートの機能設定（なければ null）と、ポートの接続設定のパスを返します。</summary>
        internal Dictionary<PortFeatureType, ManagementObject> GetFeatureSettingByNIC(ManagementObject nic, out ManagementPath ethernetConnectionSetting)
        {
            return HyperVWMIV2.GetFeatureSettingByNIC(scope, nic, out ethernetConnectionSetting);
        }

        /// <summary>
        /// アダプタ（nicPath）を仮想スイッチにつなぐ（WMI v2）: ポートグループ名のポートの接続設定を、スイッチを接続先にして
        /// 追加します。port には追加した接続設定が返ります。
        /// </summary>
        internal uint ConnectNicToVirtualSwitchV2(ManagementPath nicPath, ManagementObject vs, string portGroupName, out ManagementPath port, out HyperVJob job)
        {
            return HyperVWMIV2.AddEthernetPortAllocationSettingData(scope, csPath, portGroupName, nicPath, vs.Path, out port, out job);
        }

        /// <summary>
        /// アダプタ（nicPath）を仮想スイッチにつなぐ（WMI v1）: スイッチにポートグループ名のポートを作り、その VLAN を設定して、
        /// アダプタの接続先をそのポートに変えます。port には、それまでアダプタがつながっていたポート（なければ null）が返ります。
        /// </summary>
        internal uint ConnectNetwork(ManagementPath nicPath, ManagementObject vs, string portGroupName, int vlanId, out ManagementPath port, out HyperVJob job)
        {
            using (ManagementObject nic = new ManagementObject(scope.Scope, nicPath, null))
            using (ManagementObject newPort = scope.CreateSwitchPort(vs, portGroupName))
            {
                scope.SetVlanId(GetString(vs, PROPERTY_NAME), GetString(newPort, PROPERTY_NAME), vlanId);
                string[] connection = nic[PROPERTY_CONNECTION] as string[];
                port = connection != null && connection.Length > 0 && !string.IsNullOrEmpty(connection[0]) ? new ManagementPath(connection[0]) : null;
                nic[PROPERTY_CONNECTION] = new string[] { newPort.Path.Path };
                return ModifyResources(new string[] { nic.GetText(TextFormat.CimDtd20) }, out job);
            }
        }

        /// <summary>
        /// アダプタを切り離す設定（WMI v1）: 接続先を外したアダプタの ModifyResources 用埋め込みインスタンスを返し、
        /// portPath にそれまでの接続先ポートを返します。つながっていなければ null と null。
        /// </summary>
        internal string GetDisconnectNetWorkSetting(ManagementObject nic, out ManagementPath portPath)
        {
            string[] connection = nic[PROPERTY_CONNECTION] as string[];
            if (connection == null || connection.Length == 0 || string.IsNullOrEmpty(connection[0]))
            {
                portPath = null;
                return null;
            }
            portPath = new ManagementPath(connection[0]);
            nic[PROPERTY_CONNECTION] = null;
            return nic.GetText(TextFormat.CimDtd20);
        }

        /// <summary>アダプタにポートの接続設定（Msvm_EthernetPortAllocationSettingData）を追加します。</summary>
        internal uint AddEthernetPortAllocationSettingData(ManagementPath csPath, string portGroupName, ManagementPath nicPath, ManagementPath vsPath,
            out ManagementPath resultPortPath, out HyperVJob job)
        {
            return HyperVWMIV2.AddEthernetPortAllocationSettingData(scope, csPath, portGroupName, nicPath, vsPath, out resultPortPath, out job);
        }

        /// <summary>
        /// 第2世代の仮想マシンの起動順序: 起動エントリ（Msvm_BootSourceSettingData）のパスと、それが指すデバイスの
        /// パス（OtherLocation）の組。初めて読むときに仮想マシンの設定から作ります。
        /// </summary>
        internal BootSourceOrder BootSourceOrder
        {
            get
            {
                if (bootSourceOrder == null)
                {
                    using (ManagementObject sd = HyperVWMI.GetSettingDataBase(scope, csPath))
                    {
                        SetBootSourceMapping(sd);
                    }
                }
                return bootSourceOrder;
            }
        }

        /// <summary>
        /// 指定の仮想システム設定（Msvm_VirtualSystemSettingData）の BootSourceOrder から起動順序を読み、この仮想マシンの
        /// 起動順序として保持して返します。デバイスのパスはホストと名前空間を含む形にそろえます。
        /// </summary>
        internal BootSourceOrder SetBootSourceMapping(ManagementObject vssd)
        {
            BootSourceOrder order = new BootSourceOrder();
            order.BootSourceMapping = new List<KeyValuePair<string, string>>();
            string[] sources = vssd[PROPERTY_BOOT_SOURCE_ORDER] as string[];
            if (sources != null)
            {
                foreach (string source in sources)
                {
                    using (ManagementObject boot = new ManagementObject(scope.ScopeV2, new ManagementPath(source), null))
                    {
                        string device = GetString(boot, "OtherLocation");
                        if (!string.IsNullOrEmpty(device))
                        {
                            ManagementPath path = new ManagementPath(device);
                            if (string.IsNullOrEmpty(path.Server))
                            {
                                path.Server = scope.ScopeV2.Path.Server;
                                path.NamespacePath = scope.ScopeV2.Path.NamespacePath;
                            }
                            device = path.Path;
                        }
                        order.BootSourceMapping.Add(new KeyValuePair<string, string>(source, device));
                    }
                }
            }
            this.bootSourceOrder = order;
            return order;
        }

        /// <summary>
        /// ネットワークプロファイルの送信側の帯域制御を、その番号（1 から、合成・レガシーの順）のアダプタに反映します。
        /// Enable なら平均・ピーク・バーストを設定し、それ以外なら帯域設定を外します。該当するアダプタがなければ何もしません。
        /// </summary>
        internal uint BandwidthControl(NetworkProfile profile, out HyperVJob job)
        {
            job = null;
            List<ManagementObject> nics = GetEthernetList();
            if (profile.IndexId < 1 || nics.Count < profile.IndexId)
            {
                Logger.Debug.Log("Unknown NIC index: {0}", profile.IndexId);
                return 0;
            }
            ManagementObject nic = nics[profile.IndexId - 1];
            TrafficShapingPolicy policy = HyperVUtility.GetOutTrafficShapingPolicy(profile);
            if (policy != null && policy.BandControl == BandControlType.Enable)
            {
                TrafficShapingInfo data = new TrafficShapingInfo();
                data.AverageBandwidth = policy.AverageBandwidth;
                data.PeakBandwidth = policy.PeakBandwidth;
                data.BurstSize = policy.BurstSize;
                return scope.EnableBandControl(nic, scope, data, out job);
            }
            return scope.DisableBandControl(nic, scope, out job);
        }

        /// <summary>合成・レガシーの全ネットワークアダプタを返します。</summary>
        internal List<ManagementObject> GetEthernetList()
        {
            List<ManagementObject> list = GetSyntheticEthernet();
            list.AddRange(GetEmulatedEthernet());
            return list;
        }

        /// <summary>仮想スイッチに接続されていない合成ネットワークアダプタがあるか</summary>
        internal bool IsUnassignedSyntheticNIC
        {
            get { return syntheticNICList.Exists(IsUnassigned); }
        }

        /// <summary>仮想スイッチに接続されていないレガシーネットワークアダプタがあるか</summary>
        internal bool IsUnassignedEmulatedNIC
        {
            get { return emulatedNICList.Exists(IsUnassigned); }
        }

        private bool IsUnassigned(ManagementObject nic)
        {
            if (scope.IsLaterWS2012R2)
            {
                // v2 connects a port through an Ethernet connection allocation whose parent is the port.
                using (ManagementObjectCollection connections = GetSpecifiedResourcesByParent(nic.Path.Path))
                {
                    return connections.Count == 0;
                }
            }
            string[] connection = nic[PROPERTY_CONNECTION] as string[];
            return connection == null || connection.Length == 0 || string.IsNullOrEmpty(connection[0]);
        }

        internal uint AddResource(ManagementObject resource, out ManagementPath resourcePath, out HyperVJob job)
        {
            ManagementPath[] added;
            uint ret = AddResources(new string[] { resource.GetText(TextFormat.CimDtd20) }, out added, out job);
            resourcePath = (added != null && added.Length > 0) ? added[0] : null;
            return ret;
        }

        /// <summary>
        /// 収集時に、ホストから一括取得したこの仮想マシンのリソース（RASD）を 1 つ反映します。
        /// プロセッサ・メモリは設定値、ネットワークアダプタは一覧、仮想ハードディスク・DVD はディスク一覧に入れます。
        /// </summary>
        internal void SetResource(ManagementObject rasd, RequiredVMInfo r, NetInfo ni)
        {
            string subType = GetString(rasd, PROPERTY_RESOURCE_SUB_TYPE);
            switch (subType)
            {
                case RESOURCE_SUBTYPE_PROCESSOR:
                case RESOURCE_SUBTYPE_PROCESSOR_V2:
                    if ((r & RequiredVMInfo.CPU) == RequiredVMInfo.CPU)
                    {
                        this.processorVirtualQuantity = GetValue<ulong>(rasd, PROPERTY_VIRTUALQUANTITY);
                        this.processorWeight = GetValue<uint>(rasd, PROPERTY_WEIGHT);
                        this.processorLimit = GetValue<ulong>(rasd, PROPERTY_LIMIT);
                        this.processorReservation = GetValue<ulong>(rasd, PROPERTY_RESERVATION);
                    }
                    break;
                case RESOURCE_SUBTYPE_MEMORY:
                case RESOURCE_SUBTYPE_MEMORY_V2:
                    if ((r & RequiredVMInfo.Memory) == RequiredVMInfo.Memory)
                    {
                        this.memoryVirtualQuantity = GetValue<ulong>(rasd, PROPERTY_VIRTUALQUANTITY);
                        this.memorySize = (int)this.memoryVirtualQuantity;
                        this.memoryWeight = GetValue<uint>(rasd, PROPERTY_WEIGHT);
                        this.memoryLimit = GetValue<ulong>(rasd, PROPERTY_LIMIT);
                        this.memoryReservation = GetValue<ulong>(rasd, PROPERTY_RESERVATION);
                    }
                    break;
                case RESOURCE_SUBTYPE_SYNTHETIC_NIC:
                case RESOURCE_SUBTYPE_SYNTHETIC_NIC_V2:
                    if ((r & RequiredVMInfo.NIC) == RequiredVMInfo.NIC)
                    {
                        syntheticNICList.Add(new ManagementObject(scope.Scope, rasd.Path, null));
                    }
                    break;
                case RESOURCE_SUBTYPE_EMULATED_NIC:
                case RESOURCE_SUBTYPE_EMULATED_NIC_V2:
                    if ((r & RequiredVMInfo.NIC) == RequiredVMInfo.NIC)
                    {
                        emulatedNICList.Add(new ManagementObject(scope.Scope, rasd.Path, null));
                    }
                    break;
                case RESOURCE_SUBTYPE_VIRTUAL_HARDDISK:
                case RESOURCE_SUBTYPE_VIRTUAL_HARDDISK_V2:
                    if ((r & RequiredVMInfo.Disk) == RequiredVMInfo.Disk)
                    {
                        vmDiskList.Add(ToVMDisk(rasd));
                    }
                    break;
                case RESOURCE_SUBTYPE_DVD_DISK:
                case RESOURCE_SUBTYPE_DVD_DISK_V2:
                    if ((r & RequiredVMInfo.Disk) == RequiredVMInfo.Disk)
                    {
                        vmOpticalDriveList.Add(ToVMDisk(rasd));
                    }
                    break;
            }
        }

        private VMDisk ToVMDisk(ManagementObject rasd)
        {
            VMDisk disk = new VMDisk();
            disk.ResourceType = GetValue<ushort>(rasd, PROPERTY_RESOURCE_TYPE);
            disk.Name = GetString(rasd, PROPERTY_RESOURCE_SUB_TYPE);
            string[] hostResource = rasd[scope.IsLaterWS2012R2 ? PROPERTY_HOSTRESOURCE : "Connection"] as string[];
            if (hostResource != null && hostResource.Length > 0)
            {
                disk.info.Path = hostResource[0];
            }
            disk.info.DataStoreHost = scope.Hostname;
            return disk;
        }

        /// <summary>仮想ハードディスクのファイルサイズの合計（バイト）</summary>
        internal ulong GetTotleDiskSize()
        {
            ulong total = 0;
            foreach (VMDisk disk in vmDiskList)
            {
                total += disk.info.FileSize + disk.GetAllDiffSize();
            }
            return total;
        }

        /// <summary>
        /// 各仮想ディスク（と光学ドライブのイメージ）のデータストアを、ファイルを含むホストのボリュームのうち
        /// 名前が最も長く一致するものにします（どのボリュームにもなければ null）。
        /// </summary>
        internal void SetDatastore()
        {
            SetDatastore(false);
        }

        /// <summary>refreshVolumes: 先にホストのボリューム一覧を読み直します（別のホストへ移動した後など）。</summary>
        internal void SetDatastore(bool refreshVolumes)
        {
            if (refreshVolumes || scope.VolumeList == null)
            {
                scope.UpdateVolumeList();
            }
            foreach (VMDisk disk in vmDiskList)
            {
                SetDatastore(disk.info);
            }
            foreach (VMDisk drive in vmOpticalDriveList)
            {
                SetDatastore(drive.info);
            }
        }

        private void SetDatastore(VHDInfo info)
        {
            info.DataStore = null;
            if (string.IsNullOrEmpty(info.Path))
            {
                return;
            }
            foreach (VolumeInfo volume in scope.VolumeList)
            {
                if (!string.IsNullOrEmpty(volume.Name) && info.Path.StartsWith(volume.Name, StringComparison.OrdinalIgnoreCase)
                    && (info.DataStore == null || volume.Name.Length > info.DataStore.Length))
                {
                    info.DataStore = volume.Name;
                    info.VolumeInfo = volume;
                }
            }
        }

        /// <summary>仮想ディスクのデータストアのボリューム（空き容量など）を返します。</summary>
        internal VolumeInfo GetDatastore(VHDInfo info)
        {
            return scope.GetVolume(info, scope.VolumeList);
        }

        /// <summary>ディスクの一覧を読み直します。</summary>
        internal void UpdateDisk()
        {
            vmDiskList = new List<VMDisk>();
            vmOpticalDriveList = new List<VMDisk>();
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            using (ManagementObjectCollection resources = HyperVWMI.GetResources(scope, sd.Path))
            {
                foreach (ManagementObject rasd in resources)
                {
                    using (rasd)
                    {
                        SetResource(rasd, RequiredVMInfo.Disk, null);
                    }
                }
            }
        }

        /// <summary>パススルー（物理ディスク）で接続されたディスクの署名の一覧</summary>
        internal List<uint> GetPassThroughDiskSignatureList()
        {
            List<uint> signatures = new List<uint>();
            using (ManagementObjectCollection drives = GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_PHYSICAL_DRIVE_V2 : RESOURCE_SUBTYPE_PHYSICAL_DRIVE))
            {
                foreach (ManagementObject drive in drives)
                {
                    using (drive)
                    {
                        string[] hostResource = drive[PROPERTY_HOSTRESOURCE] as string[];
                        if (hostResource == null || hostResource.Length == 0)
                        {
                            continue;
                        }
                        using (ManagementObject disk = new ManagementObject(scope.Scope, new ManagementPath(hostResource[0]), null))
                        {
                            disk.Get();
                            uint? index = GetNullableValue<uint>(disk, "DriveNumber");
                            if (!index.HasValue)
                            {
                                continue;
                            }
                            using (ManagementObject physical = HyperVWMI.GetPhysicalDisk(scope.Win32Scope, index.Value))
                            {
                                if (physical != null)
                                {
                                    signatures.Add(GetValue<uint>(physical, "Signature"));
                                }
                            }
                        }
                    }
                }
            }
            return signatures;
        }

        /// <summary>
        /// CMDB に記録する仮想マシンの構成: 構成ファイル（現在の構成）のパス（名前 ConfigurationFilePath、種別 Path）。
        /// </summary>
        internal List<MachineConfiguration> MachineConfigurations
        {
            get
            {
                List<MachineConfiguration> configurations = new List<MachineConfiguration>();
                MachineConfiguration file = new MachineConfiguration();
                file.Name = ConfigurationFilePath;
                file.Type = MachineConfigrationType.Path;
                file.Data = GetCurrentVirtualSystemFilePath();
                configurations.Add(file);
                return configurations;
            }
        }

        /// <summary>
        /// 仮想ディスクの用途: システムディスク（パスが systemDiskPath と同じ）なら SystemDisk、それ以外は ExtendedDisk。
        /// </summary>
        internal ZenvoNor.DiskType GetDiskType(VMDisk disk, string systemDiskPath)
        {
            if (!string.IsNullOrEmpty(systemDiskPath) && string.Equals(disk.info.Path, systemDiskPath, StringComparison.OrdinalIgnoreCase))
            {
                return ZenvoNor.DiskType.SystemDisk;
            }
            return ZenvoNor.DiskType.ExtendedDisk;
        }

        /// <summary>チェックポイントの差分ディスク（.avhd/.avhdx）から親をたどり、差分でない元のディスクのパスを返します。</summary>
        internal string GetParentOfAVHD(string avhdPath)
        {
            string path = avhdPath;
            while (!string.IsNullOrEmpty(path) && IsAvhdSuffix(path))
            {
                VHDInfo info = scope.GetVirtualHardDiskInfo(path);
                path = info != null ? info.ParentPath : null;
            }
            return path;
        }

        /// <summary>仮想マシンの各ディスクにつながるチェックポイントの差分ディスク（.avhd/.avhdx）のパスを返します。</summary>
        internal List<string> GetAVHDList()
        {
            List<string> list = new List<string>();
            foreach (VMDisk disk in vmDiskList)
            {
                string path = disk.info.Path;
                while (!string.IsNullOrEmpty(path) && IsAvhdSuffix(path))
                {
                    list.Add(path);
                    VHDInfo info = scope.GetVirtualHardDiskInfo(path);
                    path = info != null ? info.ParentPath : null;
                }
            }
            return list;
        }

        /// <summary>
        /// VHDX の場合、仮想マシンに今つながっているディスクファイル（チェックポイントがあればその差分ディスク）の
        /// 親をたどって path に行き着けば、そのつながっているファイルのパスを返します。行き着かなければ path のまま。
        /// </summary>
        internal string GetCurrentDiskByVhdx(VMDisk vmDisk, string path)
        {
            string current = vmDisk.info.Path;
            string p = current;
            while (!string.IsNullOrEmpty(p))
            {
                if (string.Equals(p, path, StringComparison.OrdinalIgnoreCase))
                {
                    return current;
                }
                if (!IsAvhdSuffix(p))
                {
                    break;
                }
                VHDInfo info = scope.GetVirtualHardDiskInfo(p);
                p = info != null ? info.ParentPath : null;
            }
            return path;
        }

        /// <summary>
        /// 新しく作る仮想ハードディスクのパス: rootPath（null ならホストの既定の VHD フォルダ）に、name（null なら仮想マシンの表示名）
        /// の名前で置きます。拡張子は、isSpecifiedExtension か参照するファイル diskType がなければ diskFormat のもの
        /// （.vhd/.vhdx）、そうでなければ diskType の拡張子です。同じ名前のファイルがあれば "_1"、"_2" … を付けます。
        /// </summary>
        internal string CreateVHDPath(string rootPath, string name, bool isSpecifiedExtension, string diskType, VirtualHardDiskFormat diskFormat)
        {
            string directory = rootPath ?? scope.DefaultVirtualHardDiskPath ?? string.Empty;
            string baseName = name ?? elementName;
            string extension = isSpecifiedExtension || string.IsNullOrEmpty(diskType)
                ? (diskFormat == VirtualHardDiskFormat.vhdx ? ".vhdx" : ".vhd")
                : System.IO.Path.GetExtension(diskType);
            string path = System.IO.Path.Combine(directory, baseName + extension);
            for (int i = 1; scope.IsExistFile(path) || string.Equals(path, diskType, StringComparison.OrdinalIgnoreCase); i++)
            {
                path = System.IO.Path.Combine(directory, string.Format("{0}_{1}{2}", baseName, i, extension));
            }
            return path;
        }

        /// <summary>仮想マシンの構成ファイル（現在の構成）のパス</summary>
        internal string GetCurrentVirtualSystemFilePath()
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                string dataRoot = GetString(sd, scope.IsLaterWS2012R2 ? "ConfigurationDataRoot" : PROPERTY_EXTERNAL_DATA_ROOT);
                string file = GetString(sd, scope.IsLaterWS2012R2 ? "ConfigurationFile" : null) ?? (name.ToString().ToUpper() + ".xml");
                return System.IO.Path.Combine(dataRoot ?? string.Empty, scope.IsLaterWS2012R2 ? file : System.IO.Path.Combine("Virtual Machines", file));
            }
        }

        /// <summary>仮想マシンのディレクトリを（中身ごと）削除します。</summary>
        internal void RemoveVMDir(List<string> directories)
        {
            foreach (string directory in directories)
            {
                if (!HyperVWMI.RemoveDirectoryByCondition(scope.Win32Scope, directory, true))
                {
                    HyperVOperation.Warning.Log("Failed to remove the directory {0} of {1}.", directory, elementName);
                }
            }
        }

        /// <summary>
        /// ゲスト OS が KVP で IPv4 アドレスを報告するまで待ちます（秒）。報告がないまま時間切れになれば戻ります。
        /// </summary>
        internal void WaitForIPReady(int timeoutSeconds)
        {
            DateTime limit = DateTime.Now.AddSeconds(timeoutSeconds);
            while (true)
            {
                string[] kvpItems = HyperVWMI.GetKvpExchangeComponent(scope, csPath);
                if (kvpItems != null)
                {
                    SetKVP(kvpItems);
                }
                if (PriorityIP != null || DateTime.Now >= limit)
                {
                    return;
                }
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>クラスタに登録された仮想マシンの構成（ディスク依存関係）を更新します。</summary>
        internal void UpdateClusterConfig()
        {
            if (scope.Cluster != null)
            {
                scope.Cluster.UpdateClusterConfig(this, true);
            }
        }

        /// <summary>ネットワークアダプタの一覧を読み直します。</summary>
        internal void UpdateNICInfo()
        {
            Update(RequiredVMInfo.NIC);
        }

        internal uint AddResource(ManagementObject resource, out HyperVJob job)
        {
            ManagementPath resourcePath;
            return AddResource(resource, out resourcePath, out job);
        }

        internal uint AddResources(string[] resources, out ManagementPath[] added, out HyperVJob job)
        {
            if (scope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.AddResourceSettings(scope, csPath, resources, out added, out job);
            }
            return HyperVWMI.AddVirtualSystemResources(scope, csPath, resources, out added, out job);
        }

        internal uint ModifyResourceSettings(string[] resources, out HyperVJob job)
        {
            return HyperVWMIV2.ModifyResourceSettings(scope, resources, out job);
        }

        internal uint AddFeatureSettings(ManagementPath portPath, string[] featureSettings, out HyperVJob job)
        {
            return HyperVWMIV2.AddFeatureSettings(scope, portPath, featureSettings, out job);
        }

        internal uint ModifyFeatureSettings(string[] featureSettings, out HyperVJob job)
        {
            return HyperVWMIV2.ModifyFeatureSettings(scope, featureSettings, out job);
        }

        internal ManagementObject GetDefaultFeatureSetting(string featureId)
        {
            return HyperVWMIV2.GetDefaultFeatureSetting(scope, featureId);
        }

        private ManagementObject GetByAddress(string resourceSubType, long address)
        {
            using (ManagementObjectCollection controllers = GetSpecifiedResourcesByType(resourceSubType))
            {
                ManagementObject found = null;
                foreach (ManagementObject c in controllers)
                {
                    if (found == null && GetString(c, PROPERTY_ADDRESS) == address.ToString())
                    {
                        found = c;
                    }
                    else
                    {
                        c.Dispose();
                    }
                }
                return found;
            }
        }

        private static ManagementObject GetFirst(ManagementObjectCollection collection)
        {
            using (collection)
            {
                ManagementObject first = null;
                foreach (ManagementObject mo in collection)
                {
                    if (first == null)
                    {
                        first = mo;
                    }
                    else
                    {
                        mo.Dispose();
                    }
                }
                return first;
            }
        }

        private static List<ManagementObject> ToList(ManagementObjectCollection collection)
        {
            List<ManagementObject> list = new List<ManagementObject>();
            using (collection)
            {
                foreach (ManagementObject mo in collection)
                {
                    list.Add(mo);
                }
            }
            return list;
        }

        internal uint AddResources(string[] resources, out HyperVJob job)
        {
            ManagementPath[] added;
            return AddResources(resources, out added, out job);
        }

        /// <summary>
        /// 移動先ホストの管理サービスでリソースを変更します（移動後の仮想マシン用）。
        /// </summary>
        internal uint ModifyResources(string[] resources, HyperVScope targetScope, out HyperVJob job)
        {
            if (targetScope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.ModifyResourceSettings(targetScope, resources, out job);
            }
            return HyperVWMI.ModifyVirtualSystemResources(targetScope, csPath, resources, out job);
        }

        internal uint ModifyResources(string[] resources, out HyperVJob job)
        {
            if (scope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.ModifyResourceSettings(scope, resources, out job);
            }
            return HyperVWMI.ModifyVirtualSystemResources(scope, csPath, resources, out job);
        }

        internal uint RemoveResources(ManagementPath[] resources, out HyperVJob job)
        {
            if (scope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.RemoveResourceSettings(scope, resources, out job);
            }
            return HyperVWMI.RemoveVirtualSystemResources(scope, csPath, resources, out job);
        }

        /// <summary>
        /// 仮想ハードディスクが共有 VHDX（複数の仮想マシンから接続されるもの）かどうかを返します。
        /// </summary>
        internal static bool IsSharedVirtualDisk(HyperVScope scope, string path)
        {
            return scope.IsLaterWS2012R2 && path != null
                && path.EndsWith(".vhds", StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Validation
        /// <summary>メモリ上限の最大値（ホストのメモリ設定範囲）</summary>
        internal ulong GetMemoryLimitMax()
        {
            return scope.MemoryData.LimitMax;
        }

        internal void ValidateMemorySize(ulong memory)
        {
            CheckRange(memory, scope.MemoryData.QuantityMin, scope.MemoryData.QuantityMax, Resources.MSG_INVALID_MEMORY_MIN, Resources.MSG_INVALID_MEMORY_MAX);
        }

        /// <summary>動的メモリの上限は起動メモリ以上、ホストの上限以下であること。</summary>
        internal void ValidateMemoryLimit(ulong limit, ulong memory)
        {
            CheckRange(limit, Math.Max(memory, scope.MemoryData.LimitMin), GetMemoryLimitMax(), Resources.MSG_INVALID_MEMORY_LIMIT_MIN, Resources.MSG_INVALID_MEMORY_LIMIT_MAX);
        }

        internal void ValidateMemoryWeight(uint weight)
        {
            CheckRange(weight, scope.MemoryData.WeightMin, scope.MemoryData.WeightMax, Resources.MSG_INVALID_MEMORY_WEIGHT_ERROR, Resources.MSG_INVALID_MEMORY_WEIGHT_ERROR);
        }

        /// <summary>動的メモリの最小値はホストの最小値以上、起動メモリ・上限以下であること。</summary>
        internal void ValidateMemoryReservation(ulong reservation, ulong memory, ulong limit)
        {
            CheckRange(reservation, scope.MemoryData.ReservationMin, Math.Min(memory, limit), Resources.MSG_INVALID_MEMORY_RESERVATION_ERROR, Resources.MSG_INVALID_MEMORY_RESERVATION_ERROR);
        }

        internal void ValidateProcessorParameters(ulong quantity, uint weight, ulong limit, ulong reservation)
        {
            ProcessorMemorySettingDataInfo p = scope.ProcessorData;
            CheckRange(quantity, p.QuantityMin, p.QuantityMax, Resources.MSG_INVALID_PROC_NUM, Resources.MSG_INVALID_PROC_NUM);
            CheckRange(weight, p.WeightMin, p.WeightMax, Resources.MSG_INVALID_PROC_WEIGHT, Resources.MSG_INVALID_PROC_WEIGHT);
            CheckRange(limit, p.LimitMin, p.LimitMax, Resources.MSG_INVALID_PROC_LIMIT, Resources.MSG_INVALID_PROC_LIMIT);
            CheckRange(reservation, p.ReservationMin, Math.Min(p.ReservationMax, limit), Resources.MSG_INVALID_PROC_RESERVATION, Resources.MSG_INVALID_PROC_RESERVATION);
        }

        private static void CheckRange(ulong value, ulong min, ulong max, string belowMessage, string aboveMessage)
        {
            if (value < min)
            {
                throw new OperationException(string.Format(belowMessage, value, min, max));
            }
            if (value > max)
            {
                throw new OperationException(string.Format(aboveMessage, value, min, max));
            }
        }
        #endregion

        #region Settings
        /// <summary>仮想マシンの表示名を変更します。</summary>
        internal uint SetElementName(string newName, out HyperVJob job)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                sd[PROPERTY_ELEMENT_NAME] = newName;
                uint ret = scope.IsLaterWS2012R2 ? HyperVWMIV2.ModifySystemSettings(scope, sd, out job) : HyperVWMI.ModifyVirtualSystem(scope, csPath, sd, out job);
                this.elementName = newName;
                return ret;
            }
        }

        /// <summary>起動順（BootOrder、v1）を変更します。</summary>
        internal uint SetBootOrder(ushort[] bootOrder, out HyperVJob job)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                sd[PROPERTY_BOOTORDER] = bootOrder;
                uint ret = scope.IsLaterWS2012R2 ? HyperVWMIV2.ModifySystemSettings(scope, sd, out job) : HyperVWMI.ModifyVirtualSystem(scope, csPath, sd, out job);
                this.bootOrder = bootOrder;
                return ret;
            }
        }

        /// <summary>セキュアブートが有効か（第2世代、v2）</summary>
        internal bool SecureBootChecked
        {
            get
            {
                if (!scope.IsLaterWS2012R2)
                {
                    return false;
                }
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                {
                    object value = sd["SecureBootEnabled"];
                    return value != null && (bool)value;
                }
            }
        }

        /// <summary>構成バージョン（Msvm_VirtualSystemSettingData.Version）</summary>
        internal string GetVersion()
        {
            if (version == null)
            {
                using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
                {
                    version = GetString(sd, PROPERTY_VERSION);
                }
            }
            return version;
        }
        #endregion

        #region Console
        /// <summary>
        /// 仮想マウスを動かして、スクリーンセーバー等で止まっているゲストを起こします。
        /// </summary>
        internal void MoveMouse()
        {
            using (ManagementObject mouse = HyperVWMI.GetSystemDevice(scope, csPath, CLASS_SYNTHETIC_MOUSE))
            {
                if (mouse == null)
                {
                    return;
                }
                HyperVWMI.SetAbsolutePosition(mouse, 1, 1);
                HyperVWMI.SetAbsolutePosition(mouse, 0, 0);
            }
        }

        /// <summary>
        /// 仮想マシン画面のサムネイル画像を取得します。
        /// </summary>
        internal uint GetVirtualSystemThumbnailImage(ushort width, ushort height, out byte[] imageData)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetVirtualSystemThumbnailImage(scope, sd.Path, width, height, out imageData);
            }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0}({1})", elementName, name);
        }
    }
}
