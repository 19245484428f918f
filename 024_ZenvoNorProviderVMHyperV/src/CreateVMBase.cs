/*
 * Builds a new Hyper-V virtual machine's devices and settings through WMI, and removes the VM
 * again when the operation is cancelled or fails. Derived classes supply the disk copy step and
 * the new machine's managed status and subtype. This base turns source controllers, drives, NICs
 * and DVDs into serialized resource definitions. Some drives are added to the new VM (tvm) at
 * once; the rest are returned for the caller to add. Each VHD it creates is recorded in
 * CreatedVHDList, and source-to-new drive mappings are kept for boot order handling. CleanUpVM
 * uses this shared state to unregister, power off and delete the VM and its disks, and most WMI
 * steps wait on their job through WaitForJobCompleted before going on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZenvoNor.Provider.VM.HyperV {
    /// <summary>
    /// Holds the state shared by one VM creation: the target VM object, created disk paths and
    /// drive mappings. Most helpers below assume tvm has already been set to the new VM, and
    /// several use TargetScope, which SpecificRootPath or CleanUpVM assigns.
    /// </summary>
    public abstract class CreateVMBase : HyperVMachineOperation {

        // 生成するVMに関する情報
        private Model.Machine vm;
        /// <summary>
        /// Replaced by CreateVMDBCollect with the model built from the created VM, so it no longer
        /// holds the input description after registration.
        /// </summary>
        public Model.Machine VM {
            get { return this.vm; }
            set { this.vm = value; }
        }

        //  VMが配置されるホストに関する情報
        private Model.DiskPartition datastore;
        public Model.DiskPartition Datastore {
            get { return this.datastore; }
        }

        //  VMサーバに関する情報
        protected Model.Manager vmServerManager;
        /// <summary>
        /// Used to resolve the host scope in CreateDirectoryPath and SpecificRootPath, and passed
        /// to the CMDB registration in CreateVMDBCollect.
        /// </summary>
        public Model.Manager VMServerManager {
            get { return this.vmServerManager; }
        }

        /// <summary>
        /// 生成したVMのオブジェクト
        /// </summary>
        internal HyperVVM tvm;

        /// <summary>
        /// SCVMMクラウドに属するサーバを操作対象とする場合にtrueに設定される
        /// </summary>
        protected bool Clustered;

        // CreatedVHDListの型
        internal delegate string VHDPathConvert(string OrgPath);

        /// <summary>
        /// boot order 調整用
        /// </summary>
        internal Dictionary<string, string> bootSourceOrderMapping = new Dictionary<string, string>();

        /// <summary>
        /// boot order用 isLaterWS2012R2の時のDVD Driveをmappingする用
        /// </summary>
        internal Dictionary<ManagementObject, string> dvdDriveMapping = new Dictionary<ManagementObject, string>();


        /// <summary>
        /// 処理中に作成したVHDのリスト。処理中断時に削除する。
        /// </summary>
        protected List<string> CreatedVHDList;

        /// <summary>
        /// 生成された物理マシンの管理状態
        /// </summary>
        protected abstract ManagedStatus MachineManagedstatus { get; }

        /// <summary>
        /// 生成された物理マシンのサブ種別
        /// </summary>
        protected abstract MachineSubType MachineMachineSubType { get; }

        /// <summary>
        /// 元のVHDから新規VHDを作成する
        /// </summary>
        /// <param name="NewVHDPath">新規VHDのパス</param>
        /// <param name="OriginalPath">元VHDのパス</param>
        internal abstract void CreateVHD(ref string NewVHDPath, string OriginalPath);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">リソースプール管理対象を指す</param>
        /// <param name="vmServerManager">VMサーバを指す</param>
        /// <param name="vm">仮想マシンの情報（台数1ディレクトリ配下は1つ）</param>
        /// <param name="datastore">VMの情報が配置されるストレージの情報</param>
        /// <param name="timeout">vm操作のタイムアウト時間</param>
        protected CreateVMBase(Model.Manager manager, Model.Manager vmServerManager, int timeout, Model.Machine vm,
            Model.DiskPartition datastore)
            : base(manager, timeout) {
            // Only stores the inputs; tvm, Clustered and CreatedVHDList stay unset here and must
            // be set by the derived class before the helpers that use them run.
            this.vm = vm;
            this.datastore = datastore;
            this.vmServerManager = vmServerManager;
        }

        /// <summary>
        /// VMに作られたVHDの削除
        /// </summary>
        /// <param name="scope">scope</param>
        internal List<string> DeleteVHDDisk(HyperVScope scope) {
            // Deletes each recorded VHD and collects its parent directory once, in first-seen
            // order. For example, C:\A\x.vhdx and C:\A\y.vhdx yield just C:\A. A null
            // CreatedVHDList gives an empty list.
            List<string> directoryPathList = new List<string>();
            if (CreatedVHDList != null) {
                foreach (string vhdPath in CreatedVHDList) {
                    scope.DeleteFile(vhdPath);

                    //HyperVLib側のバグ対策
                    if (!directoryPathList.Contains(Path.GetDirectoryName(vhdPath))) {
                        directoryPathList.Add(Path.GetDirectoryName(vhdPath));
                    }
                }
            }
            // The list is handed to RemoveVMDir by CleanUpVM, so directories are removed only
            // after the files in them have been deleted.
            return directoryPathList;
        }

        /// <summary>
        /// ゲスト仮想マシンの削除（失敗した場合はその旨を通知）
        /// </summary>
        internal void CleanUpVM() {
            // Runs the teardown in a fixed order: unregister from the cluster, power off, delete
            // the VM, unregister it from the scope, clear the delete entry, delete the VHDs, then
            // remove their directories. Any exception that escapes a step ends the teardown and is
            // only reported, leaving tvm set. After a full run tvm is null, so a second call does
            // nothing.
            try
            {
                string clusterName = null;
                if (tvm != null) {
                    // ゲスト仮想マシンがクラスタに登録されている場合はクラスタリソースの削除
                    if (Clustered) {
                        try {
                            // The cluster resource name is looked up first because the delete
                            // entry and its later removal are keyed by it.
                            clusterName = tvm.Scope.Cluster.GetResourceName(tvm.Name);
                            tvm.Scope.Cluster.AddDeleteVMEntry(clusterName);
                            // Unregistering from the cluster is done under PreLock and PostLock.
                            // Once PreLock has returned, PostLock is always called, even if
                            // unregistering throws.
                            PreLock();
                            try {
                                tvm.Scope.Cluster.UnregisterVM(tvm);
                            } finally {
                                PostLock();
                            }
                        }
                        catch (Exception ex)
                        {
                            // ここで失敗しても先に進む
                            HyperVOperation.Debug.Log("Failed to unregister vm from cluster.: {0}", new object[] { ex.ToString() });
                            // A failed unregister does not stop the teardown; the delete entry is
                            // dropped here and deletion of the VM itself continues.
                            Scope.Cluster.RemoveDeleteVMEntry(clusterName);
                        }
                    }

                    //電源がONならOFFにする。
                    if (tvm.GetPowerStatus() == PowerStatus.Power_On) {
                        HyperVOperation.Debug.Log("VM power is on. Try to power off.");
                        try
                        {
                            // Exactly one retry follows after a 2000 ms pause. If that retry
                            // throws too, the outer catch reports the failure and the VM is not
                            // deleted.
                            uint ret = tvm.PowerOff(out job);
                            WaitForJobCompleted(ret);
                        }
                        catch
                        {
                            HyperVOperation.Debug.Log("Failed to power off. Retrying...");
                            Thread.Sleep(2000);
                            uint ret = tvm.PowerOff(out job); //もう1回試す。
                            WaitForJobCompleted(ret);
                        }
                    }

                    // TargetScope is taken from the VM itself, so cleanup works even when
                    // SpecificRootPath was never reached.
                    TargetScope = tvm.Scope;
                    uint result = TargetScope.DeleteVM(tvm, out job);
                    WaitForJobCompleted(result);
                    HyperVOperation.Debug.Log("New VM was deleted: {0}({1})", new object[] { tvm.Uuid, tvm.ElementName });
                    TargetScope.UnregisterVM(tvm.Uuid);

                    if (Clustered) {
                        tvm.Scope.Cluster.RemoveDeleteVMEntry(clusterName);
                    }

                    // The disks are deleted only after the VM has been deleted and unregistered.
                    List<string> directoryPathList = DeleteVHDDisk(TargetScope);

                    tvm.RemoveVMDir(directoryPathList);
                    tvm = null;
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(Resources.MSG_MALFUNCTION_VM_DELETE_ERROR, e.Message);
                this.NotifyMessage(msg);
                HyperVOperation.Debug.Log(msg);
            }
        }

        /// <summary>
        /// VMCreate共通な前処理
        /// </summary>
        /// <returns></returns>
        internal string GetRootPath() {
            // Builds the VM's root directory from the datastore and makes sure it exists on the VM
            // server. DefaultDirectory is appended as is, with no separator added between it and
            // the converted datastore name. A trailing backslash is then ensured.
            string path = null;
            path = Converter.GetReallyPath(datastore.Name);
            if (!String.IsNullOrEmpty(datastore.DefaultDirectory)) {
                // An invalid default directory fails the whole operation with an
                // OperationException instead of falling back to the datastore root.
                if (CheckDirectoryFont(datastore.DefaultDirectory)) {
                    path += datastore.DefaultDirectory;
                } else {
                    throw new OperationException(String.Format(Resources.MSG_INVALID_Default_Directory_Special_Font, datastore.DefaultDirectory));
                }
            }

            if (!path.EndsWith(@"\")) {
                path += @"\";
            }
            // The directory is created before the path is returned, so callers can place VHDs
            // there at once. The returned path is the untrimmed one.
            CreateDirectoryPath(path);
            return path;

        }

        /// <summary>
        /// ディレクトリの存在チェック、なければ作る
        /// </summary>
        /// <param name="path"></param>
        private void CreateDirectoryPath(string path) {
            // Only the copy used for the existence check and creation is trimmed.
            path = path.Trim();
            HyperVScope scope = HyperVOperation.GetScope(VMServerManager);
            if (!scope.IsExistDirectory(path)) {
                // An existing directory is left alone; only a failed create throws.
                if (!scope.CreateDirectory(path)) {
                    throw new OperationException(string.Format(Resources.MSG_Create_Default_Directory_Failed, path));
                }
            } 
        }

        /// <summary>
        /// ディレクトリに特殊な文字が存在するかどうか
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        private bool CheckDirectoryFont(string directoryName) {
            // Accepts names made only of characters other than ^ ? / * | < > : " ' and backquote.
            // It also rejects any backslash-bounded segment made only of spaces and dots, and a
            // leading backslash. For example, VMs\Store passes, while VMs\..\x, \VMs and a:b fail.
            Regex regex = new Regex(@"^(?!\\?(\s{0,}\.{0,}){0,}\\)((?!\\(\s{0,}\.{0,}){0,}\\)([^\^\?\/\*\|<>:""'`]))+(?!\\?(\s{0,}\.{0,}){0,}\\)$");
            return regex.IsMatch(directoryName);
        }

        /// <summary>
        ///  NIC作りを共通化
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal List<string> MakeEmulateNICResourceList(HyperVScope scope, int count) {
            // Returns one serialized emulated NIC per requested count. A null default resource is
            // skipped, so the list can be shorter than count. Each NIC object is disposed once its
            // text has been captured.
            List<string> resourceList = new List<string>();
            for (int idx = 0; idx < count; idx++) {
                ManagementObject nic = scope
                    .GetDefaultResource(scope.IsLaterWS2012R2 ?
                    "Microsoft:Hyper-V:Emulated Ethernet Port" :
                    "Microsoft Emulated Ethernet Port");
                if (nic != null) {
                    SetMacAddress(ref nic);
                    resourceList.Add(nic.GetText(TextFormat.CimDtd20));
                    nic.Dispose();
                }
            }
            return resourceList;
        }

        /// <summary>
        /// 元VMのNIC情報から、NICリストの作成
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal List<string> MakeSyntheticNICResourceList(HyperVScope scope, int count) {
            List<string> resourceList = new List<string>();
            for (int idx = 0; idx < count; idx++) {
                ManagementObject nic = scope
                    .GetDefaultResource(scope.IsLaterWS2012R2 ?
                    "Microsoft:Hyper-V:Synthetic Ethernet Port" :
                    "Microsoft Synthetic Ethernet Port");
                if (nic != null) {
                    // Each synthetic NIC gets a fresh identifier in braces form ("B" format), so
                    // NICs made in the same loop never share one.
                    nic["VirtualSystemIdentifiers"] = new string[] { Guid.NewGuid().ToString("B") };
                    SetMacAddress(ref nic);
                    resourceList.Add(nic.GetText(TextFormat.CimDtd20));
                    nic.Dispose();
                }
            }
            return resourceList;
        }



        /// <summary>
        /// impl:VMServerのDVDドライブ情報から、コントローラ毎のdrive情報を互いのVMServerを参照し、生成します
        /// VMCreate及びVMCloneに使用する場合は、impl2:MakeAddDeviceListが適します。
        /// </summary>
        /// <param name="IDEs">src VM server の 元VMの IDEコントローラへ接続しているIDE情報（DVD Driveも含む）</param>
        /// <param name="svm">src VM server</param>
        /// <param name="Convert">元VMと新規VMのパスの差分を吸収する関数。</param>
        /// <returns>dest VM serverのIDEを含めたコントローラの設定情報</returns>
        internal List<string> MakeAddIDEResourceList(ManagementObjectCollection IDEs, HyperVVM svm, VHDPathConvert Convert, List<VirtualHardDiskSetting> VirtualHardDiskSettings) {
            // Maps each source IDE controller to the new VM's controller at the same enumeration
            // index: the first source controller goes to position 0, the next to 1. The returned
            // texts cover only the resources not added directly. Drives themselves are added
            // inside MakeAddDeviceListByReference.
            uint position = 0;
            List<string> resourcesAddList = new List<string>();
            
            foreach (ManagementObject IDEDriveController in IDEs) {
                // The using blocks dispose the source controller, target controller and child
                // collection once each controller has been handled. The foreach variable is
                // disposed here rather than by the caller.
                using (IDEDriveController)
                using (ManagementObject destRASD = tvm.GetIDEController(position))
                using (ManagementObjectCollection subRASDs = svm.GetSpecifiedResourcesByParent(IDEDriveController.Path.Path)) {
                    foreach (ManagementObject subRasd in subRASDs) {
                        using (subRasd) {
                            resourcesAddList.AddRange(MakeAddDeviceListByReference(svm, tvm, subRasd, destRASD, Convert, VirtualHardDiskSettings));
                        }
                    }
                }
                position++;
            }
            return resourcesAddList;
        }


        /// <summary>
        /// impl:VMServerのDVDドライブ情報から、コントローラ毎のdrive情報を互いのVMServerを参照し、生成します
        /// </summary>
        /// <param name="SCSIs">src VM server の 元VMの SCSIコントローラへ接続しているディスク情報</param>
        /// <param name="svm">src VM server</param>
        /// <param name="Convert">元VMと新規VMのパスの差分を吸収する関数。</param>
        /// <returns>dest VM serverのIDEを含めたコントローラの設定情報</returns>
        internal List<string> MakeAddSCSIResourceList(ManagementObjectCollection SCSIs, HyperVVM svm, VHDPathConvert Convert, List<VirtualHardDiskSetting> VirtualHardDiskSettings) {
            // Same walk as the IDE version, but the target controller comes from
            // GetTargetSCSIController. That method adds missing SCSI controllers to the new VM,
            // and a fifth source controller (position 4) makes it throw.
            uint position = 0;
            List<string> resourcesAddList = new List<string>();

            foreach (ManagementObject SCSIController in SCSIs) {
                using (SCSIController)
                using (ManagementObject destRASD = GetTargetSCSIController(position))
                using (ManagementObjectCollection subRASDs = svm.GetSpecifiedResourcesByParent(SCSIController.Path.Path)) {
                    foreach (ManagementObject subRasd in subRASDs) {
                        using (subRasd) {
                            resourcesAddList.AddRange(MakeAddDeviceListByReference(svm, tvm, subRasd, destRASD, Convert, VirtualHardDiskSettings));
                        }
                    }
                }
                position++;
            }
            return resourcesAddList;
        }

        /// <summary>
        /// リソース毎のドライブを単体で生成する。
        /// </summary>
        /// <param name="svm">src VM server</param>
        /// <param name="tvm">dest VM server</param>
        /// <param name="drive">src VM server drive list</param>
        /// <param name="controller">dest VM server controller</param>
        /// <param name="Convert">新規VMの示すパスと元VMの示すパスの差分を吸収する処理</param>
        /// <returns></returns>
        internal List<String> MakeAddDeviceListByReference(HyperVVM svm, HyperVVM tvm, ManagementObject drive, ManagementObject controller, VHDPathConvert Convert, List<VirtualHardDiskSetting> VirtualHardDiskSettings) {

            // Handles one source device by subtype. A pass-through physical disk becomes a
            // synthetic drive on a new empty dynamic VHD of the same size. A synthetic disk drive
            // gets a copy of its first attached disk through CreateVHD. A DVD drive becomes a DVD
            // drive definition at the same address. Any other subtype yields an empty list.
            List<string> resourcesAddList = new List<string>();
            string subType = (string)drive["ResourceSubType"];
            string[] paths = new string[] { };
            ManagementPath resourcePath = null;

            // WS2012R2-or-later hosts use the v2 WMI resource subtype names and the
            // HostResource/AddressOnParent properties; older hosts use the v1 names. Each choice
            // follows tvm's scope.
            string deviceVMMS = tvm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Physical Disk Drive" : "Microsoft Physical Disk Drive",
                newDeviceVMMS = tvm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic Disk Drive" : "Microsoft Synthetic Disk Drive", 
                diskTypeVMMS =  tvm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Virtual Hard Disk" : "Microsoft Virtual Hard Disk",
                dvdTypeVMMS = tvm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic DVD Drive" : "Microsoft Synthetic DVD Drive",
                connectionName = tvm.Scope.IsLaterWS2012R2 ? "HostResource" : "Connection",
                addressName = tvm.Scope.IsLaterWS2012R2 ? "AddressOnParent" : "Address";
            
            if (subType == deviceVMMS) {
                ulong total = GetphysicalDiskSize(svm, drive);
                // A size of 0, whether from a failed lookup or an unreadable size, drops the
                // pass-through disk entirely; no drive is added to the new VM.
                if (total == 0) {
                    return resourcesAddList;
                }
                subType = newDeviceVMMS;
                // The drive is added to the new VM before its disk exists, because the disk
                // resource below needs the new drive's path as its Parent.
                resourcePath = CreateNewDrive(tvm, drive, controller, subType);
                string path = GetNewDiskName(tvm, diskFormat: tvm.Scope.GetVirtualHardDiskFormat(null));
                // Sets the shared Timeout on the base before the disk creation job is waited on;
                // nothing in this method sets it back.
                base.Timeout = 21600000;
                // total is in bytes and already rounded to whole MiB by GetphysicalDiskSize, so
                // dividing twice by 1024 gives a whole number. For example, 1073741824 becomes
                // 1024.
                uint result = tvm.Scope.CreateDynamicVirtualHardDisk(ref path, total / 1024 / 1024, out job);
                WaitForJobCompleted(result);
                ConfirmFileExists(tvm.Scope, path);
                // Recorded right after the file is confirmed, so CleanUpVM deletes it if a later
                // step fails.
                CreatedVHDList.Add(path);
                paths = new string[] { path };
                // The disk resource created below uses the virtual hard disk subtype, not the
                // drive subtype.
                subType = diskTypeVMMS;
            } else if (subType == newDeviceVMMS) {
                resourcePath = CreateNewDrive(tvm, drive, controller, subType);
                ManagementObjectCollection subRASDs = tvm.Scope.IsLaterWS2012R2 ?
                    svm.GetSpecifiedStorageResourcesByParent(drive.Path.Path) :
                    svm.GetSpecifiedResourcesByParent(drive.Path.Path);

                using (subRASDs) {
                    foreach (ManagementObject subRasd in subRASDs) {
                        using (subRasd) {
                            subType = (string)subRasd["ResourceSubType"];
                            // Convert maps the source disk path into one readable from this side.
                            // Its result also chooses the disk format for the new file name.
                            string org = Convert(((string[])subRasd[connectionName])[0]),
                                   path = GetNewDiskName(tvm, diskFormat: tvm.Scope.GetVirtualHardDiskFormat(org));
                            
                            // path is passed by ref, and whatever value CreateVHD leaves in it is
                            // the one recorded and attached.
                            CreateVHD(ref path, org);
                            CreatedVHDList.Add(path);
                            paths = new string[] { path };

                            if (tvm.Scope.IsLaterWS2012R2)
                            {
                                try
                                {
                                    VirtualHardDiskSetting setting = new VirtualHardDiskSetting();
                                    setting.DiskFileName = path;
                                    setting.IOPSLimit = HyperVWMIBase.GetValue<ulong>(subRasd, "IOPSLimit");
                                    setting.IOPSReservation = HyperVWMIBase.GetValue<ulong>(subRasd, "IOPSReservation");
                                    setting.IOPSAllocationUnits = HyperVWMIBase.GetString(subRasd, "IOPSAllocationUnits");
                                    // A setting is kept only when a limit or reservation is
                                    // non-zero, so disks with default IOPS values add nothing to
                                    // VirtualHardDiskSettings.
                                    if ((setting.IOPSLimit != 0) || (setting.IOPSReservation != 0))
                                    {
                                        VirtualHardDiskSettings.Add(setting);
                                    }
                                }
                                catch
                                {
                                    // Failing to read the IOPS values only logs; the copied disk
                                    // is still attached.
                                    HyperVOperation.Debug.Log("Failed to reference the configuration of the source virtual disk. Source VM:{0}", svm.Name);
                                }
                            }
                            // Only the first child resource of a synthetic drive is copied; any
                            // further ones are ignored.
                            break;
                        }
                    }
                }
            } else if (subType == dvdTypeVMMS) {
                uint Addr = System.Convert.ToUInt32(drive[addressName]);
                resourcesAddList.AddRange(CreateDVDResourcesListByController(controller, Addr));
                // The source drive object is the key, mapped to the target controller's
                // InstanceID. For the DVD case paths stays empty, so only the drive definition is
                // returned.
                dvdDriveMapping.Add(drive, HyperVWMIBase.GetString(controller, "InstanceID"));

            } else {
                return resourcesAddList;
            }

            // Builds the disk resource that attaches the new file(s) to the new drive. It is
            // returned as text for the caller to add, not added here.
            if (paths.Length != 0 && resourcePath != null) {
                using (ManagementObject SCSIResource = tvm.Scope.GetDefaultResource(subType)) {
                    SCSIResource[connectionName] = paths;
                    SCSIResource["Parent"] = resourcePath.Path;
                    resourcesAddList.Add(SCSIResource.GetText(TextFormat.CimDtd20));
                }
            }

            return resourcesAddList;
        }

        private string GetNewDiskName(HyperVVM tvm, VirtualHardDiskFormat diskFormat) 
        {
            // Without a datastore, RootPath stays null and CreateVHDPath receives null. Each call
            // re-runs GetRootPath, including its directory check.
            string RootPath = null;
            if (datastore != null) {
                RootPath = GetRootPath();
            }
            string path = tvm.CreateVHDPath(RootPath, vm.Name, isSpecifiedExtension: true, diskType: null, diskFormat: diskFormat);
            return path;
        }

        private ManagementPath CreateNewDrive(HyperVVM tvm, ManagementObject drive, ManagementObject controller, string SubType) {
            // Unlike the DVD helper, this adds the drive to the new VM immediately and waits for
            // the job, because the caller needs the new drive's path.
            using (ManagementObject SCSIResource = TargetScope.GetDefaultResource(SubType)) // ControllerType
            {
                string addressName = TargetScope.IsLaterWS2012R2 ? "AddressOnParent" : "Address";
                SCSIResource[addressName] = drive[addressName];
                SCSIResource["Parent"] = controller.Path.Path;
                ManagementPath destDrivePath;
                uint ret = tvm.AddResource(SCSIResource, out destDrivePath, out job);
                WaitForJobCompleted(ret);

                // Records source drive path to new drive path. Dictionary.Add throws if the same
                // source drive is mapped twice in one operation.
                bootSourceOrderMapping.Add(drive.Path.Path, destDrivePath.Path);
                return destDrivePath;
            }
        }

        /// <summary>
        /// 該当のハードディスクの、サイズを返却
        /// </summary>
        /// <returns></returns>
        private ulong GetphysicalDiskSize(HyperVVM svm, ManagementObject drive) {
            // Takes the first host resource of the pass-through drive, resolves it to a host disk
            // and then to the physical disk by drive number. Only ManagementException is caught
            // and logged; other failures propagate.
            string[] hostResource = (string[])drive["HostResource"];
            if (hostResource != null) {
                ManagementPath hostDrivePath = new ManagementPath(hostResource[0]);
                try {
                    using (ManagementObject backingHardDisk = Scope.GetDiskDrive(hostDrivePath)) {
                        uint deviceID = HyperVWMIBase.GetValue<uint>(backingHardDisk, "DriveNumber");
                        using (ManagementBaseObject physicalDisk = Scope.GetPhysicalDisk(deviceID)) {
                            ulong size;
                            ulong.TryParse(physicalDisk["Size"].ToString(), out size);
                            // Rounds the byte size to the nearest whole MiB. For example,
                            // 1073741824 plus 300000 bytes is 1024.29 MiB, which becomes 1024 MiB,
                            // so 1073741824 is returned.
                            return ((ulong)System.Math.Round(size / 1024.0 / 1024.0)) * 1024 * 1024; // 単位を調整
                        }
                    }
                } catch (ManagementException e) {
                    HyperVOperation.Warning.Log("Failed to get the size of Pass-through Disk info on \"{0}\": {1}", svm.ElementName, e.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// 新規VMのSCSIを操る処理。Locationに存在しなければ、SCISコントローラを追加。
        /// </summary>
        /// <param name="Location"></param>
        /// <returns></returns>
        internal ManagementObject GetTargetSCSIController(uint Location) {
            // Only SCSI locations 0 to 3 are accepted; 4 or more throws before anything is added.
            if (Location >= 4) {
                throw new OperationException(String.Format(Resources.MSG_PARAMETER_INVALID, "SCSI"));
            }
            uint SCSIControllerCount = 0;
            using (ManagementObjectCollection SCSIControllers = tvm.GetSpecifiedResourcesByType( tvm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic SCSI Controller" : "Microsoft Synthetic SCSI Controller")) {
                foreach (ManagementObject SCSIController in SCSIControllers) {
                    // The counter is post-incremented, so the controller at zero-based index
                    // Location is returned. The caller must dispose it. Controllers before it are
                    // disposed here.
                    if (SCSIControllerCount++ == Location) {
                        // disposeは使ったものが終わったらすること
                        return SCSIController;
                    }
                    SCSIController.Dispose();
                }
            }

            //利用するSCSIを順次確保
            ManagementPath SCSIControllerPath;
            // Adds controllers until index Location exists, starting from the count of existing
            // ones. For example, with 1 existing and Location 2, two controllers are added and the
            // loop ends once the counter has reached 2.
            do {
                using (ManagementObject SCSIController = this.TargetScope.GetDefaultResource(this.TargetScope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic SCSI Controller" : "Microsoft Synthetic SCSI Controller")) {
                    uint result = tvm.AddResource(SCSIController, out SCSIControllerPath, out job);
                    WaitForJobCompleted(result);
                }
                HyperVOperation.Debug.Log("New SCSI Controller Location: {0}", SCSIControllerCount);
            } while (SCSIControllerCount++ != Location);

            //直接フェッチできないので、PathからManagementObject作成
            return new ManagementObject(TargetScope.Scope, SCSIControllerPath, null);
        }

        /// <summary>
        /// 引数のDVDを仮想マシンに追加する
        /// </summary>
        /// <param name="machineProfile">元となるマシンのプロファイル</param>
        /// <param name="isGeneration2">第2世代のVMかどうか</param>
        /// <returns>DVDドライブ情報（リソース定義文字列）リスト</returns>
        protected List<string> CreateDVDResourcesList(Model.MachineProfile machineProfile, bool isGeneration2) {
            // For each CD-ROM storage profile of the machine, adds an empty DVD drive to the new
            // VM right away. It returns the media definitions that mount an ISO in the new drives.
            // The drives are in place even when no media is returned.
            string virtualDiskPath;
            ulong fillBytes = 0;
            List<string> resources = new List<string>();
            List<string> addedStoragePool = new List<string>();
            ZenvoNor.Model.DatastoreFile vmagentForHypervisorisoFile = ZenvoNor.VmAgentForHypervisor.CreateVmAgentForHypervisorIso();
            string IntegrationServicePath = tvm.Scope.GetIntegrationServiceSetupDiskName();
            
            //仮想DVD追加
            foreach (Model.StorageProfile dvd in machineProfile.StorageProfiles) {
                // Profiles that are not a machine-level CD-ROM are skipped.
                if (!dvd.Type.Equals(StorageType.CdRom) || !dvd.ResourceType.Equals(ResourceType.Machine)) {
                    continue;
                }
                uint position = 4;  //1個決め打ち
                ManagementObject optical = null;
                // Generation 2 VMs on WS2012R2 or later get the DVD on a SCSI controller; other
                // VMs use an IDE controller. Either call also returns the address to use on the
                // controller.
                if ( tvm.Scope.IsLaterWS2012R2 &&  isGeneration2) {
                    GetAvailableSCSIController(tvm, position, machineProfile.StorageProfiles, out optical, out position); 
                } else {
                    optical = GetAvailableIDEController(tvm, machineProfile, out fillBytes, out position);
                }
                using (optical) {
                    if (optical != null) {
                        List<string> resourcesAdd = CreateDVDResourcesListByController(optical, position);
                        ManagementPath[] pathList;
                        uint result = tvm.AddResources(resourcesAdd.ToArray(), out pathList, out job);
                        WaitForJobCompleted(result);

                        // With no ISO name, the drive stays added but empty.
                        if (string.IsNullOrEmpty(dvd.Name)) {//ISOパスのパラメータが存在しない場合は、isoのマウントは行わない。
                            continue;
                        }

                        virtualDiskPath = dvd.Name;
                        if (virtualDiskPath.Equals(vmagentForHypervisorisoFile.Name)) {
                            
                            // VMAgent用のISOが指定されている場合は
                            // integrationのisoのパスを取得する

                            if (String.IsNullOrEmpty(IntegrationServicePath)) {

                                if (tvm.Scope.IsLaterWS2016) {
                                    NotifyMessage(EventHistoryLevel.Info,Resources.MSG_INTEGRATION_SERVICE_INSTALL_WS2016);
                                } else {
                                    NotifyMessage(EventHistoryLevel.Info, Resources.MSG_INTEGRATION_SERVICE_DISK_SEARCH_ERROR);
                                }
                                continue;
                            } else {
                                virtualDiskPath = IntegrationServicePath;
                            }
                        }

                        // One media definition is built per drive path returned by AddResources,
                        // each pointing at the same ISO.
                        foreach (ManagementPath path in pathList) {

                            using (ManagementObject disk = this.TargetScope.GetDefaultResource(this.TargetScope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Virtual CD/DVD Disk" : "Microsoft Virtual CD/DVD Disk")) {
                                string connection = this.TargetScope.IsLaterWS2012R2 ? "HostResource" : "Connection";
                                disk[connection] = new string[] { virtualDiskPath };
                                disk["Parent"] = path;
                                resources.Add(disk.GetText(TextFormat.CimDtd20));
                                HyperVOperation.TraceAll.Log("Mount the ISO file({0}) to DVD. ", virtualDiskPath);
                            }
                        }
                    }
                    else {
                        // No usable controller: the DVD is skipped with a warning, and the
                        // operation continues.
                        HyperVOperation.Warning.Log(Resources.MSG_INVALID_OPTICAL_DRIVE);
                        this.NotifyMessage(EventHistoryLevel.Info, Resources.MSG_INVALID_OPTICAL_DRIVE);
                        
                    }
                }
            }
            return resources;
        }

        /// <summary>
        /// 引数のコントローラにDVDドライブを追加する（Impl:独自実装）
        /// </summary>
        /// <param name="controller">接続先のコントローラ</param>
        /// <param name="position">コントローラ上の位置</param>
        /// <returns>DVDドライブ情報（リソース定義文字列）リスト</returns>
        protected List<string> CreateDVDResourcesListByController(ManagementObject controller, uint position)
        {
            // Only builds the serialized drive definition at the given address on the controller;
            // nothing is added to the VM here.
            List<string> resources = new List<string>();

            String cdDrive = this.TargetScope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic DVD Drive" : "Microsoft Synthetic DVD Drive",
                  addressName = this.TargetScope.IsLaterWS2012R2 ? "AddressOnParent" : "Address";
            using (ManagementObject drive = this.TargetScope.GetDefaultResource(cdDrive))
            {
                drive[addressName] = position;
                drive["Parent"] = controller.Path.Path;
                resources.Add(drive.GetText(TextFormat.CimDtd20));
            }
            return resources;
        }

        protected override void CancelProcessImpl() {
            
            // The running job is cancelled first, then CleanUpVM removes whatever was created so
            // far.
            CancelJob();
            CleanUpVM();
        }

        protected override void ErrorProcessImpl(Exception e) {
            // 条件によってはクリーンアップをスキップ
            if (e is ConnectionException) {
                return;
            }
            CleanUpVM();
        }

        /// <summary>
        /// DBへのVM情報登録
        /// </summary>
        internal void CreateVMDBCollect() {
            // Refreshes the created VM and its datastore before it is converted to the model that
            // is stored.
            tvm.Update();
            tvm.SetDatastore();
            HyperVVMMachine v = HyperVVMMachine.Convert(tvm);
            // The subtype flag is ORed into whatever Convert set, while the managed status is
            // overwritten.
            v.Model.MachineSubType |= MachineMachineSubType;
            v.Model.ManagedStatus = MachineManagedstatus;
            vm = v.Model;
            HyperVOperation.Trace.Log(string.Format("Set Machine:[{0}] ManagedStatus:[{1}] and SubType:[{2}].", vm.Name, vm.MaintenanceStatus, vm.MachineSubType));
            HyperVOperation.Debug.Log(string.Format("Create VM on DB. -> NewVM:[{0}]", vm.Name));
            try {
                CmdbUtility.CreateVM(v, this.Manager, vmServerManager, new NotifyMessageDelegate(this.NotifyMessage));
                HyperVOperation.Debug.Log("Lock VMCreateOperation end");
            } catch (CmdbOperationException e) {
                HyperVOperation.Warning.Log("Failed to create machine {0} to CMDB.({1})", vm.Name, e.Message);
            }
        }

        /// <summary>
        /// VM名の重複チェック
        /// </summary>
        /// <returns>true:重複あり　false:重複なし</returns>
        virtual internal bool CheckDuplicateVmName(HyperVScope TargetScope, string NewName) {
            // An empty name reports no duplicate. Otherwise the host check runs only when the
            // locked check finds none.
            if (string.IsNullOrEmpty(NewName)) {
                return false;
            }

            // ハイパーバイザー上に登録するVM名が、はじめて生成される名前を含む（前後にVmIDを付けるため）
            // ならば事前にチェック[更にすでにホストに存在しているか否かも含める]
            return CheckDuplicateVmNameWithLock(TargetScope, NewName) || CheckDuplicateVMNameInActual(NewName);
        }

        /// <summary>
        /// vmを作る前のストレージ、VMパス情報等のチェック
        /// </summary>
        /// <returns></returns>
        internal string SpecificRootPath() {
            string RootPath = null;
            // TargetScope is set here, and later steps such as CreateNewDrive and
            // GetTargetSCSIController rely on it.
            TargetScope = HyperVOperation.GetScope(VMServerManager);
            if (Datastore != null) {
                RootPath = GetRootPath();
            }
            // With no datastore, the host's default VHD path must pass UpdateVHDPath, or an
            // OperationException names that path and host. Null is returned in that case.
            if (RootPath == null && !TargetScope.UpdateVHDPath()) {
                throw new OperationException(String.Format(Resources.MSG_NOT_EXIST_VHDPATH, TargetScope.DefaultVirtualHardDiskPath, TargetScope.Hostname));
            }
            HyperVOperation.Debug.Log("RootPath: {0}", RootPath);
            return RootPath;
        }
       
        internal void ModifyBasicSetting(string rootPath, HyperVVM hvvm) {
        }

        internal void SetMacAddress(ref ManagementObject nic) {
            // When MAC ranges are enabled, the NIC gets a static address from the shared
            // allocator, formatted as 12 uppercase hex digits with zero padding. For example,
            // 0x155D000001 becomes 00155D000001.
            if (DaoUtility.isEnableMACAddressRange()) {
                nic["StaticMacAddress"] = true;
                nic["Address"] = String.Format(@"{0:X012}", AssignMacAddress.GetInstance().Allocate());
            }
        }

        internal void SetSecureBoot(HyperVVM svm) {
            // Applies only when a source VM exists, its host is WS2012R2 or later, and it is
            // Generation 2. The new VM's secure boot is then aligned with the source's
            // SecureBootChecked.
            if (svm != null && svm.Scope.IsLaterWS2012R2 && svm.IsGeneration2) {
                HyperVOperation.Debug.Log("Setting secure boot status. vm:{0}", this.tvm.ElementName);

                var managementSettingData = HyperVWMI.GetSettingDataBase(this.tvm.Scope, this.tvm.CSPath);
                using (managementSettingData)
                {
                    try
                    {
                        var enableSecureBoot = HyperVWMIBase.GetValue<bool>(managementSettingData, "SecureBootEnabled");
                        if (enableSecureBoot != svm.SecureBootChecked)
                        {
                            // The value is written as the string form of the bool, and only when
                            // it differs from the current one.
                            managementSettingData["SecureBootEnabled"] = svm.SecureBootChecked.ToString();
                            uint result = HyperVWMIV2.ModifySystemSettings(this.tvm.Scope, managementSettingData, out job);
                            this.WaitForJobCompleted(result);
                        }
                        else
                        {
                            HyperVOperation.Debug.Log("The status of secure boot is same.");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure is reported as an informational message and logged; it never
                        // fails the creation. WMI errors add the WMI message to the notice.
                        if (e is ManagementException)
                        {
                            NotifyMessage(EventHistoryLevel.Info,
                                String.Format(Resources.MSG_VM_SET_SECUREBOOT_FAILED, this.tvm.ElementName) +
                                String.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message));
                        }
                        else
                        {
                            NotifyMessage(EventHistoryLevel.Info, Resources.MSG_VM_SET_SECUREBOOT_FAILED, this.tvm.ElementName);
                        }
                        HyperVOperation.Debug.Log("Set SecureBoot failed. VM:{0}  ErrorMessage:{1}", this.tvm.ElementName, e.Message);
                    }
                }
            }
            else {
                HyperVOperation.Debug.Log("Secure Boot property can not set. Because source vm is not existed, or vm is Generation 1.");
            }
        }
        /// <summary>
        /// Processor,Memory関係
        /// </summary>
        /// <param name="newMaxProcessors"></param>
        /// <param name="newMaxMemoryBlocks"></param>
        /// <param name="newMaxNumaNodes"></param>
        internal void SetProcessorNUMA(ulong newMaxProcessors, ulong newMaxMemoryBlocks, ulong newMaxNumaNodes) {
            // Collects the processor and memory setting texts and applies both in one modify job.
            // Nothing is sent when both getters return null.
            List<string> embeddedSettingDatas = new List<string>();
            using (ManagementObject procesor = tvm.GetProcessorSettingInV2(newMaxProcessors, newMaxNumaNodes)) {
                if (procesor != null) {
                    embeddedSettingDatas.Add(procesor.GetText(TextFormat.CimDtd20));
                }
            }
            using (ManagementObject memory = tvm.GetMemorySettingInV2(newMaxMemoryBlocks)) {
                if (memory != null) {
                    embeddedSettingDatas.Add(memory.GetText(TextFormat.CimDtd20));
                }
            }
            if (embeddedSettingDatas.Count > 0) {
                uint result = HyperVWMIV2.ModifyResourceSettings(this.tvm.Scope, embeddedSettingDatas.ToArray(), out job);
                WaitForJobCompleted(result);
            }
        }

        /// <summary>
        /// 自動起動・停止設定に関わるメソッド
        /// </summary>
        /// <param name="newStartupAction"></param>
        /// <param name="newShutdownAction"></param>
        internal void SetAutomaticAction(ushort newStartupAction, ushort newShutdownAction, String newStartupDelay) {
            List<string> embbedSettingDatas = new List<string>();
            // WS2012R2 or later reads the system setting data; older hosts read the global setting
            // data. The matching modify call is chosen the same way below.
            ManagementObject settingData = tvm.Scope.IsLaterWS2012R2 ?
                HyperVWMI.GetSettingData(tvm.Scope, tvm.CSPath) :
                HyperVWMI.GetGlobalSettingData(tvm.Scope, tvm.CSPath);
            using (settingData) {
                ushort startupAction = HyperVWMIBase.GetValue<ushort>(settingData, "AutomaticStartupAction"),
                    shutdownAction = HyperVWMIBase.GetValue<ushort>(settingData, "AutomaticShutdownAction");
                string startupDelay = HyperVWMIBase.GetString(settingData, "AutomaticStartupActionDelay");

                // If any one of the three values differs, all three are written back together.
                // When all match, no job is started.
                if (startupAction != newStartupAction || shutdownAction != newShutdownAction || !startupDelay.Equals( newStartupDelay)) {
                    settingData["AutomaticStartupAction"] = newStartupAction;
                    settingData["AutomaticShutdownAction"] = newShutdownAction;
                    settingData["AutomaticStartupActionDelay"] = newStartupDelay; //TimeSpan形式で記述
                    embbedSettingDatas.Add(settingData.GetText(TextFormat.CimDtd20));
                }
                if (embbedSettingDatas.Count > 0) {
                    uint result;
                    if (tvm.Scope.IsLaterWS2012R2) {
                        result = HyperVWMIV2.ModifySystemSettings(tvm.Scope, settingData, out job);
                    } else {
                        result = HyperVWMI.ModifyVirtualSystem(tvm.Scope, tvm.CSPath, settingData, out job);
                    }
                    WaitForJobCompleted(result);
                }
            }
        }

        /// <summary>
        /// 統合サービスの変更
        /// </summary>
        internal void SetIntergrationService(IntergrationService services) {
            List<string> modifyServiceList = new List<string>();
            // 引数によって振る舞いが異なるため、委譲はしない

            ManagementObject systemSetting = HyperVWMI.GetSettingData(tvm.Scope, tvm.CSPath);
            ManagementObjectCollection services2012AndBetter = HyperVWMI.GetResources(tvm.Scope, systemSetting.Path);
            using (services2012AndBetter) {
                foreach (ManagementObject service in services2012AndBetter) {

                    switch (service.ClassPath.ClassName) {
                        case "Msvm_ShutdownComponentSettingData":
                            SetServiceEnableState(service, services.ShutdownEnabled, modifyServiceList);
                            break;
                        case "Msvm_TimeSyncComponentSettingData":
                            SetServiceEnableState(service, services.TimeSyncEnabled, modifyServiceList);
                            break;
                        case "Msvm_KvpExchangeComponentSettingData":
                            SetServiceEnableState(service, services.KvpExchangeEnabled, modifyServiceList);
                            break;
                        case "Msvm_HeartbeatComponentSettingData":
                            SetServiceEnableState(service, services.HeartbeatEnabled, modifyServiceList);
                            break;
                        case "Msvm_VssComponentSettingData":
                            SetServiceEnableState(service, services.VssEnabled, modifyServiceList);
                            break;
                        case "Msvm_GuestServiceInterfaceComponentSettingData":
                            SetServiceEnableState(service, services.GuestServiceInterfaceEnabled, modifyServiceList);
                            break;
                    }
                }
                // All changed services go to one modify job: the v2 resource call on WS2012R2 or
                // later, the v1 virtual system call otherwise.
                if (modifyServiceList.Count > 0) {
                    uint result = tvm.Scope.IsLaterWS2012R2 ?
                        HyperVWMIV2.ModifyResourceSettings(tvm.Scope, modifyServiceList.ToArray(), out job) :
                        HyperVWMI.ModifyVirtualSystemResources(tvm.Scope, tvm.CSPath, modifyServiceList.ToArray(), out job);
                    WaitForJobCompleted(result);
                }
            }
        }

        internal void SetServiceEnableState(ManagementObject mo, ushort newState, List<String> modifyServiceList) {
            // A service already in the requested state is not added, so unchanged services are
            // never sent to the modify job.
            if ((ushort)mo["EnabledState"] != newState) {
                mo["EnabledState"] = newState;
                modifyServiceList.Add(mo.GetText(TextFormat.CimDtd20));
            }
        }
    }
}
