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

        internal List<ManagementObject> SyntheticNICList
        {
            get { return syntheticNICList; }
        }

        internal List<ManagementObject> EmulatedNICList
        {
            get { return emulatedNICList; }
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

        internal List<ManagementObject> GetSyntheticEthernet()
        {
            return ToList(GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_SYNTHETIC_NIC_V2 : RESOURCE_SUBTYPE_SYNTHETIC_NIC));
        }

        internal List<ManagementObject> GetEmulatedEthernet()
        {
            return ToList(GetSpecifiedResourcesByType(scope.IsLaterWS2012R2 ? RESOURCE_SUBTYPE_EMULATED_NIC_V2 : RESOURCE_SUBTYPE_EMULATED_NIC));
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
        internal static bool IsSharedVirtualDisk(HyperVScope scope, VHDInfo info)
        {
            return scope.IsLaterWS2012R2 && info != null && info.Path != null
                && info.Path.EndsWith(".vhds", StringComparison.OrdinalIgnoreCase);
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
