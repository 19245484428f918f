/*
 * Builds a new VM from a source VM by copying its virtual disk files. GetVirtualMachineConfig
 * strips the disk entries from the creation spec. After the VM exists, PostVirtualMachineCreated
 * copies each file-backed source disk into the new VM's folder while holding a named system
 * semaphore, then reconfigures the VM with the copied disks through MakeConfigSpec. Subclasses
 * supply the source devices and the semaphore name. Copied paths are recorded in
 * successedCopyDiskList, so any failure up to the reconfigure deletes those files before the
 * exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;
using ZenvoNor.Provider.VM.VMware.StandaloneEsx;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class FileCopyOperation : CreateFromVMScenario
    {
        /// <summary>
        /// Receives the disks that GetAndRemoveDisk takes out of the creation spec.
        /// </summary>
        private List<VirtualDisk> vDiskList = new List<VirtualDisk>();
        /// <summary>
        /// Map from each controller to its devices on the source VM, read before the base config is
        /// built. CopyVmdk uses it to find each disk's adapter type, and MakeConfigSpec uses it to
        /// rebuild the device layout.
        /// </summary>
        protected Dictionary<VirtualController, List<VirtualDevice>> ctrlDeviceMap;
        /// <summary>
        /// Disks whose backing now points at the copied files; set in PostVirtualMachineCreated and
        /// read by MakeConfigSpec.
        /// </summary>
        private List<VirtualDisk> dstDisks;

        /// <summary>
        /// Default semaphore wait in milliseconds; 1800000 ms is 30 minutes.
        /// </summary>
        private const int semaphoreTimeout = 1800000;
        private Semaphore semaphore;

        /// <summary>
        /// Bit tested in the storage profile's DiskType; when it is set, copies are made thin.
        /// </summary>
        private const int ThinDiskTypeFlag = 4096;

        /// <summary>
        /// Base names already handed out by GetVmdkFileName; cleared at the start of each CopyVmdk
        /// run.
        /// </summary>
        private List<string> VmdkNameList = new List<string>();

        /// <summary>
        /// Destination paths of finished copies, reset at the start of PostVirtualMachineCreated
        /// and used to delete those files on failure.
        /// </summary>
        private List<string> successedCopyDiskList;

        protected abstract VirtualDevice[] GetCopySrcDevices();

        protected abstract string GetLockString();

        public FileCopyOperation(
            Manager manager,
            Machine VM,
            Scenario Template,
            Machine SourceVM,
            MachineProfile machineProfile,
            CustomProfile customProfile,
            Manager VMServerManager,
            Machine VMServerMachine,
            DiskPartition datastore,
            int timeout
            )
            : base(manager, VM, Template, SourceVM, machineProfile, customProfile, VMServerManager, VMServerMachine, datastore, timeout)
        {
            // The password comes from an environment value and falls back to an empty string; both
            // connection methods pass it together with DEFAULT_USER.
            this.DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        /// <summary>
        /// After checking the VM server manager's status, connects to it for the VM server machine;
        /// dstConn is the copy destination used by CopyVmdk and the rollback.
        /// </summary>
        protected override void GetDstManagerConnection()
        {
            CheckManagerConnectionStatus(VMServerManager);
            dstConn = TryGetConnection(VMServerManager, VMServerMachine, DEFAULT_USER, DEFAULT_PASSWD);
        }

        /// <summary>
        /// The source connection goes to whichever manager the database records as owning SourceVM,
        /// with no machine given.
        /// </summary>
        protected override void GetSrcManagerConnection()
        {
            srcManager = DbUtil.FindManagerByVirtualMachine(SourceVM);
            CheckManagerConnectionStatus(srcManager);
            srcConn = TryGetConnection(srcManager, null, DEFAULT_USER, DEFAULT_PASSWD);
        }

        /// <summary>
        /// For a VMware-type manager the duplicate-name check runs over a connection to this
        /// manager; other manager types use the base check.
        /// </summary>
        protected override bool CheckDuplicateVmNameByVC(Machine target)
        {
            if (Object.Equals(this.Manager.Type, ManagerType.VMware))
            {
                Connection conn = GetConnection(this.Manager);
                return base.CheckDuplicateVmNameByVC(conn, target);
            }
            return base.CheckDuplicateVmNameByVC(target);
        }

        /// <summary>
        /// Moves every VirtualDisk entry out of confSpec.deviceChange into vDiskList; entries with
        /// no device or a non-disk device stay. A null deviceChange leaves the spec untouched. For
        /// example, a change list holding a controller, a NIC and two disks ends up with only the
        /// controller and the NIC.
        /// </summary>
        void GetAndRemoveDisk(VirtualMachineConfigSpec confSpec)
        {
            if (confSpec.deviceChange == null) return;

            List<VirtualDeviceConfigSpec> spcList = new List<VirtualDeviceConfigSpec>(confSpec.deviceChange);
            spcList.RemoveAll(delegate(VirtualDeviceConfigSpec spec)
            {
                if (spec.device == null) return false;
                if (!(spec.device is VirtualDisk)) return false;
                vDiskList.Add(spec.device as VirtualDisk);
                return true;
            });
            confSpec.deviceChange = spcList.ToArray();
        }


        protected override void GetVirtualMachineConfig()
        {
            // The controller map is read from the master VM before the base builds confSpec, and
            // the disks are removed afterwards. The VM is therefore created without disks and
            // receives the copied ones later through MakeConfigSpec.
            ctrlDeviceMap = masterVM.GetCtrlDeviceMap();

            base.GetVirtualMachineConfig();

            GetAndRemoveDisk(confSpec);
        }

        private void WaitOne(string name, int count)
        {
            // The semaphore is named, so every operation using the same name shares one count,
            // even across processes. If a semaphore with that name already exists, the counts
            // given here are not used.
            semaphore = new Semaphore(count, count, name);

            // The wait limit comes from the SemaphoreTimeout setting, with semaphoreTimeout as the
            // default. On expiry a TimeoutException is thrown and no slot is held, so Release must
            // not follow.
            int timeout = RegistryUtility.TryGetDword("SemaphoreTimeout", semaphoreTimeout);

            //一定時間待ってもtrueが返ってこない場合は処理を中断する
            if (!semaphore.WaitOne(timeout, false))
            {
                VMwareOperation.Error.Log("Semaphore timeout.");
                Exception ex = new System.TimeoutException(Resource.SemaphoreTimeout);
                throw ex;
            }
        }

        private void Release()
        {
            // Returns the one slot taken by WaitOne on the semaphore stored there.
            semaphore.Release(1);
        }

        /// <summary>
        /// Returns a file name unique within the current CopyVmdk run, based on the VM name. For VM
        /// "web", the first call gives web.vmdk, the second web_1.vmdk and the third web_2.vmdk.
        /// The counter loop throws OperationException if it reaches int.MaxValue.
        /// </summary>
        private string GetVmdkFileName(VirtualMachine vm)
        {
            int i = 1;
            string buf = vm.Name;
            while (VmdkNameList.Contains(buf))
            {
                buf = vm.Name + "_" + i;
                i++;
                if (i == int.MaxValue)
                {
                    Exception ex = new OperationException("Over.");
                    throw ex;
                }
            }
            VmdkNameList.Add(buf);
            return buf + ".vmdk";
        }

        /// <summary>
        /// Returns thin when the first system storage profile has the ThinDiskTypeFlag bit set in
        /// DiskType; otherwise it returns eagerZeroedThick or thick, depending on eagerZeroed. With
        /// no storage profile model or no system profile it returns unknown. Example: DiskType 4097
        /// masked with 4096 gives 4096, so the result is thin.
        /// </summary>
        protected virtual VirtualDiskType GetCopyDiskType(bool eagerZeroed)
        {
            VirtualDiskType vDiskType = VirtualDiskType.unknown;
            if (SystemStorageProfleModel != null)
            {
                StorageProfile sysStorageProf = SystemStorageProfleModel.GetFirstSystemStorageProfile();
                if (sysStorageProf != null)
                {
                    vDiskType = (((int)sysStorageProf.DiskType & ThinDiskTypeFlag) == ThinDiskTypeFlag)
                                          ? VirtualDiskType.thin
                                          : eagerZeroed
                                                ? VirtualDiskType.eagerZeroedThick
                                                : VirtualDiskType.thick;
                }
            }
            return vDiskType;
        }

        /// <summary>
        /// Copies each file-backed source disk into the destination VM's folder and returns those
        /// disk objects with their backing repointed to the copies. When no source disk qualifies,
        /// it returns an empty list without creating a disk manager.
        /// </summary>
        private List<VirtualDisk> CopyVmdk(VirtualMachine dst)
        {
            List<VirtualDisk> vDisks = new List<VirtualDisk>();
            List<VirtualDisk> rVal = new List<VirtualDisk>();
            // コピーの対象となるデバイスを取得し、ファイルパスがあるものを対象とする
            VirtualDevice[] vDevices = GetCopySrcDevices();
            Array.ForEach(vDevices, vDevice =>
            {
                if (!(vDevice is VirtualDisk)) return;
                if (!(vDevice.backing is VirtualDeviceFileBackingInfo)) return;
                VirtualDeviceFileBackingInfo backingInfo = vDevice.backing as VirtualDeviceFileBackingInfo;
                if (backingInfo != null && !string.IsNullOrEmpty(backingInfo.fileName))
                {
                    vDisks.Add(vDevice as VirtualDisk);
                }

                return;
            });

            if (vDisks == null || vDisks.Count == 0)
            {
                return rVal;
            }

            // VM Profileを評価し、ForceSparse態を取得
            // ForceSparse状態ならEagerZeroThickをコピーの方法として選択する。
            // そうでなければLazyZeroThickを選択する。
            bool zeroType = GetCustomVdiskDeviceZeroed(this.MachineProfile);
            // VM Profileを評価し、ディスクタイプを取得
            // Thinが選択されていない場合はユーザ選択情報から判定
            VirtualDiskType diskType = GetCopyDiskType(zeroType);
            // Names start again from the bare VM name for each run.
            VmdkNameList.Clear();
            VirtualDiskManagerUtils vManager = new VirtualDiskManagerUtils(
                new VirtualDiskManager(dstConn, dstConn.ServiceContent.virtualDiskManager));
            foreach (VirtualDisk disk in vDisks)
            {
                // ファイル名
                string vmdk = this.GetVmdkFileName(dst);

                string[] tarName = dst.GetVmPathName();
                // Builds a datastore path such as "[ds1] web/web_1.vmdk" from the datastore and
                // folder returned by GetVmPathName.
                string dstFile = string.Format("[{0}] {1}/{2}", tarName[0], tarName[1], vmdk);

                VirtualDiskAdapterType vTypeK = VirtualDiskManagerUtils.GetAdapterType(ctrlDeviceMap, disk);

                // A disk whose controller is not found in ctrlDeviceMap stops the whole copy;
                // earlier copies stay listed in successedCopyDiskList for cleanup.
                if (vTypeK == VirtualDiskAdapterType.unknown)
                {
                    Exception ex = new OperationException("Not Found Controller Type.");
                    throw ex;
                }

                VirtualDeviceFileBackingInfo backing = disk.backing as VirtualDeviceFileBackingInfo;

                string str = string.Format(Resource.StartCopyVirtualDisk, backing.fileName, dstFile);
                base.NotifyMessage(str);
                VMwareOperation.Trace.Log(str);

                // The copy, the repointing and the recording all happen under CancelLock, so code
                // taking the same lock never sees a finished copy that is not yet in
                // successedCopyDiskList.
                lock (this.CancelLock)
                {
                    WaitFor(vManager.CopyFile(backing.fileName, dstFile, dstDC, vTypeK, diskType, false));
                    // The source disk object is changed in place: its backing now names the copy,
                    // and that same object goes into the returned list.
                    backing.fileName = dstFile;
                    disk.backing = backing;
                    rVal.Add(disk);
                    successedCopyDiskList.Add(dstFile);
                }
            }

            return rVal;
        }

        private VirtualMachineConfigSpec MakeConfigSpec()
        {
            VirtualMachineConfigSpecMaker vMCSMaker = new VirtualMachineConfigSpecMaker();
            VirtualMachineConfigSpec confSpec =
                vMCSMaker.Output(createdVM, ctrlDeviceMap, dstDisks);
            return confSpec;
        }

        /// <summary>
        /// Hook run after a successful reconfigure and before the base post-creation step; it does
        /// nothing here.
        /// </summary>
        protected virtual void ReloadManagedObject() { }

        protected override void PostVirtualMachineCreated()
        {
            try
            {
                // Reset on each call so the rollback deletes only files copied by this call.
                successedCopyDiskList = new List<string>();

                DateTime start = DateTime.Now;
                int maxParallel = RegistryUtility.TryGetDword("DiskCloneMaxParallel", 1);
                // At most DiskCloneMaxParallel copies (default 1) run at once for the same lock
                // string. WaitOne sits outside the try, so a timed-out wait does not release a
                // slot it never got.
                WaitOne( GetLockString(), maxParallel);//ロックしないと、コピーが正しく行われない場合があるため
                try
                {
                    // ExtendTimeout is given the time captured before the semaphore wait.
                    ExtendTimeout(start);
                    dstDisks = CopyVmdk(this.createdVM);
                }
                finally
                {
                    Release();
                }

                string str = string.Format(Resource.NicConfigStartMessage, vm.Name);
                base.NotifyMessage(str);
                VMwareOperation.Trace.Log(str);
                // Device Config
                VirtualMachineConfigSpec confSpec = MakeConfigSpec();

                // The reconfigure attaches the copied disks; a failure here also leads to deletion
                // of the copies.
                this.task = createdVM.Reconfig(confSpec);
                this.WaitFor(this.task);
            }
            catch
            {
                // Deletes each recorded copy. A failed delete is only logged, so the remaining
                // files are still tried, and then the original exception is rethrown.
                VirtualDiskManagerUtils vManager = new VirtualDiskManagerUtils(new VirtualDiskManager(dstConn, dstConn.ServiceContent.virtualDiskManager));
                foreach (string fileName in successedCopyDiskList)
                {
                    try
                    {
                        WaitFor(vManager.DeleteFile(fileName, dstDC));
                    }
                    catch (Exception ex)
                    {
                        VMwareOperation.Trace.Log(ex.Message);
                        //失敗は続行する。
                    }
                }
                throw;
            }
            // Reached only when both the copy and the reconfigure succeeded.
            ReloadManagedObject();
            base.PostVirtualMachineCreated();
        }
    }
}
