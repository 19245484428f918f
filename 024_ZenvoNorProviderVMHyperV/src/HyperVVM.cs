using System;
using System.Collections.Generic;
using System.Management;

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

            if ((r & RequiredVMInfo.Memory) == RequiredVMInfo.Memory)
            {
                using (ManagementObjectCollection mems = GetSpecifiedResourcesByClass(CLASS_VM_MEMORY))
                {
                    foreach (ManagementObject mem in mems)
                    {
                        using (mem)
                        {
                            this.memorySize = (int)GetValue<ulong>(mem, PROPERTY_VIRTUALQUANTITY);
                        }
                    }
                }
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
            this.externalDataRoot = GetString(sd, PROPERTY_EXTERNAL_DATA_ROOT);
            this.snapshotDataRoot = GetString(sd, PROPERTY_SNAPSHOT_DATA_ROOT);
        }

        private static Guid ToGuid(string s)
        {
            return string.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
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
        /// 2 (OK) だけが稼動、0 (ハートビートなし) は取得不可、それ以外は応答なしです。
        /// </summary>
        internal static OperatingSystemStatus ConvertHeartbeatStatus(ushort heartbeat)
        {
            switch (heartbeat)
            {
                case 2:
                    return OperatingSystemStatus.Running;
                case 0:
                    return OperatingSystemStatus.NotAvailable;
                default:
                    return OperatingSystemStatus.Down;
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
        #endregion

        #region Resources
        internal ManagementObjectCollection GetSpecifiedResourcesByClass(string className)
        {
            using (ManagementObject sd = HyperVWMI.GetSettingData(scope, csPath))
            {
                return HyperVWMI.GetSpecifiedResourcesByClass(scope, sd.Path, className);
            }
        }

        internal uint AddResources(string[] resources, out HyperVJob job)
        {
            ManagementPath[] added;
            if (scope.IsLaterWS2012R2)
            {
                return HyperVWMIV2.AddResourceSettings(scope, csPath, resources, out added, out job);
            }
            return HyperVWMI.AddVirtualSystemResources(scope, csPath, resources, out added, out job);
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

        #region Console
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
