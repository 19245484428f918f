/*
 * Rebuilds the system disk of a halted Xen VM from a halted replica VM, then records the result
 * and applies the machine profile. WorkerImpl validates both VMs and the host, then, holding a
 * process-wide semaphore, copies or clones the replica's system disk, swaps it into the target's
 * system-disk slot, deletes the old disk and may rescan the storage repository. After the
 * semaphore is released, it converts the VM into the model under a machine lock, updates the
 * database, and runs ModifyVM to apply the profile. The session and factory must exist before
 * PreCheck, because PreCheck fills hostRef and productVersion, which later steps read. The
 * semaphore and the SR scan flag are static and are read once from settings.
 */
using ZenvoNor.Model;
using SolutionTemplateType = ZenvoNor.ScenarioType;
using MachineOperationBase = ZenvoNor.Provider.VM.Xen.XenOperation;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// ReconstructVMコマンドのプロバイダ
    /// </summary>
    public class ReconstructVM : XenMachineOperation, IReconstructVM
    {
        /// <summary>
        /// Settings key for the SR scan flag. When the value is nonzero, UpdateSrUsage scans the
        /// storage repository whatever the host version is.
        /// </summary>
        private const string RECONSTRUCT_SR_SCAN = "ReconstructSrScan";
        /// <summary>
        /// With this default of 1, only one reconstruct runs at a time in the process unless the
        /// setting raises the limit.
        /// </summary>
        private const int maxParallelDefault = 1;
        private const string RECONSTRUCT_PARALLEL = "ReconstructMaxParallel";
        /// <summary>
        /// Assigned in the static constructor. That constructor runs before any instance
        /// constructor, so the base call that reads this key always sees the value.
        /// </summary>
        private static readonly string KEY_TIMEOUT;
        private Machine vm;
        private Machine replicaVM;
        private MachineProfile machineProfile;
        private CustomProfile customProfile;
        private Scenario template;
        /// <summary>
        /// Set by PreCheck. CopyReplicaSystemDisk uses it when it has to find a storage repository
        /// by name on the host.
        /// </summary>
        private XenAPI.XenRef<XenAPI.Host> hostRef;
        /// <summary>
        /// Cached by PreCheck. UpdateSrUsage fetches it again if it is still null.
        /// </summary>
        private System.Version productVersion;

        /// <summary>
        /// Read once per process. A value of 0 leaves the decision to scan to the host version.
        /// </summary>
        private static int ReconstructSrScan = 0;
        private static int defaultSrScan = 0;

        /// <summary>
        /// Shared by every instance, so it limits concurrent disk swaps across all reconstruct
        /// operations in the process.
        /// </summary>
        private static System.Threading.Semaphore ReconstructSemaphore = null;

        /// <summary>
        /// タスク対象の仮想マシン
        /// </summary>
        public Machine VM
        {
            get { return vm; }
        }

        /// <summary>
        /// タスク対象の仮想マシンの複製元の仮想マシン
        /// </summary>
        public Machine ReplicaVM
        {
            get { return replicaVM; }
        }

        /// <summary>
        /// 仮想マシンのプロファイル情報
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return this.machineProfile; }
        }

        /// <summary>
        /// カスタムプロファイル情報
        /// </summary>
        public CustomProfile CustomProfile
        {
            get { return this.customProfile; }
        }

        /// <summary>
        /// テンプレート
        /// </summary>
        public Scenario Template
        {
            get { return this.template; }
        }

        private static int GetReconstructSrScan()
        {
            // Reuses the integer settings reader. Without a setting the value is 0, so no scan is
            // forced.
            return XenOperation.GetTimeout(RECONSTRUCT_SR_SCAN, defaultSrScan);
        }

        private static int GetMaxParallel()
        {
            return XenOperation.GetTimeout(RECONSTRUCT_PARALLEL, maxParallelDefault);
        }

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static ReconstructVM()
        {
            KEY_TIMEOUT = "ReconstructTimeout";

            var maxParallel = GetMaxParallel();
            // Initial and maximum counts are equal, so up to maxParallel operations can enter at
            // once. The setting must be at least 1 for the Semaphore constructor to accept it.
            ReconstructSemaphore = new System.Threading.Semaphore(maxParallel, maxParallel);
            ReconstructSrScan = GetReconstructSrScan();
        }

        /// <summary>
        /// ReconstructVM Providerのインスタンスを初期化する
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="vm">タスク対象の仮想マシン</param>
        /// <param name="replicaVM">タスク対象の仮想マシンの複製元の仮想マシン</param>
        /// <param name="customProfile">カスタムプロファイル情報</param>
        /// <param name="machineProfile">仮想マシンのプロファイル情報</param>
        /// <param name="template">テンプレート</param>
        public ReconstructVM(Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
            : base(manager, vm, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // The base receives the timeout in milliseconds: the setting is in seconds, so the
            // default of 3600 becomes 3,600,000 ms. The vm field is not assigned here, so VM
            // returns null until Collect sets it.
            this.replicaVM = replicaVM;
            this.machineProfile = machineProfile;
            this.customProfile = customProfile;
            this.template = template;
            GetMaxNicNumber();
        }

        /// <summary>
        /// メイン処理
        /// </summary>
        protected override void WorkerImpl()
        {
            ProgressPercentage = 0;
            // This is checked before any session is opened, so a missing replica fails without
            // touching Xen.
            if (ReplicaVM == null)
            {
                throw new OperationException(Resources.XEN_IMAGE_NOT_FOUND);
            }

            XenOperation.Debug.Log(string.Format("{0} : start. -> Target:[{1}] Replica:[{2}]",
                                                  "ReconstructVM", Machine.Name, ReplicaVM.Name));
            // セッションを利用可能にする
            GetSession();
            // XENAPI操作クラスを生成
            GetFactory();

            ProgressPercentage = 10;

            //チェック
            XenAPI.VM replica = this.Factory.VM.GetApi(this.replicaVM.Uuid.ToString());
            // Both VMs are looked up by UUID. A null result for either is rejected in PreCheck.
            XenAPI.VM target = this.Factory.VM.GetApi(this.Machine.Uuid.ToString());
            // Runs before the semaphore, so invalid requests fail without taking a slot.
            PreCheck(target, replica);

            ProgressPercentage = 15;

            // リコンストラクトの同時実行制御
            XenOperation.Trace.Log("semaphore wait -> start.");
            //開始時刻
            var startTime = System.DateTime.Now;

            // The wait is bounded by the operation timeout. If no slot frees up in time,
            // TimeoutException is thrown and nothing has been changed yet.
            if (!ReconstructSemaphore.WaitOne(this.Timeout, false))
            {
                // リトライ回数を超えた場合
                throw new System.TimeoutException(Resources.XEN_SEMAPHORE_TIMEOUT);
            }

            // The semaphore is acquired outside this try, so a failed wait never calls Release.
            // Every path after a successful wait releases exactly once.
            try
            {
                XenOperation.Trace.Log("semaphore wait -> end.");

                //延長したらする処理
                ExtendTimeout(startTime);

                //次処理の失敗時にシステムディスクだけ残る表現になるのでシステムディスクコピー箇所にも排他 
                XenAPI.XenRef<XenAPI.VDI> sysDiskRef;
                // Flag test on the template type. With the VDI_CLONE bit set, the replica disk is
                // copied into the target's storage repository. Otherwise it is cloned next to the
                // replica's disk.
                if ((this.template.Type & SolutionTemplateType.VDI_CLONE) == SolutionTemplateType.VDI_CLONE)
                {
                    sysDiskRef = CopyReplicaSystemDisk(replica, target);
                } else {
                    sysDiskRef = CloneReplicaSystemDisk(replica);
                }

                ProgressPercentage = 45;

                // If the swap fails, the freshly created disk is destroyed so it is not left
                // behind. A failure of that rollback is only logged, and the original exception is
                // rethrown.
                try
                {
                    ExchangeTargetDisk(target, sysDiskRef);
                }
                catch
                {
                    XenOperation.Error.Log(string.Format("Cannot exchange system disk. -> Target:[{0}]", Machine.Name));
                    XenOperation.Error.Log("Excute rollback operation.(Delete created new system disk)");
                    try
                    {
                        //仮想ディスクを削除する（ロールバック処理）
                        WaitFor(XenAPI.VDI.async_destroy(Session, sysDiskRef));

                        // The VM is read again after the failed swap so the SR lookup in
                        // UpdateSrUsage sees its current disks.
                        target = this.Factory.VM.GetApi(this.Machine.Uuid.ToString());
                        UpdateSrUsage(target);
                    }
                    catch
                    {
                        XenOperation.Error.Log("Failed rollback operation.(Delete created new system disk)");
                    }
                    throw;
                }
                // The VM record is refreshed after the swap so UpdateSrUsage and Collect work from
                // the new disk layout.
                target = this.Factory.VM.GetApi(this.Machine.Uuid.ToString());
                UpdateSrUsage(target);
            }
            finally
            {
                // リコンストラクトの同時実行制御
                XenOperation.Trace.Log("semaphore -> releace.");
                // Released in finally, so a failed copy or swap still frees the slot. Collect and
                // customization run outside the semaphore.
                ReconstructSemaphore.Release();
            }

            ProgressPercentage = 90;

            // Collect must come before CustomizeVirtualMachine because it assigns vm, which
            // ModifyVM is given.
            Collect(target);

            CustomizeVirtualMachine(target);

            XenOperation.Debug.Log(string.Format(MachineOperationBase.END_LOG, "ReconstructVM", Machine.Name));

            ProgressPercentage = 100;
        }

        /// <summary>
        /// 事前チェック
        /// </summary>
        /// <param name="target">ターゲット仮想マシン</param>
        /// <param name="replica">レプリカ仮想マシン</param>
        private void PreCheck(XenAPI.VM target, XenAPI.VM replica)
        {

            // A null API object means the UUID lookup found no VM.
            if (target == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM,  Machine.Name));
            }

            if (replica == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM,  ReplicaVM.Name));
            }

            XenAPI.XenRef<XenAPI.VM> replicaRef = new XenAPI.XenRef<XenAPI.VM>(replica.opaque_ref);

            // Both VMs must be halted; any other power state, including suspended or paused, is
            // rejected.
            if (GetPowerState(replicaRef) != XenAPI.vm_power_state.Halted)
            {
                throw new OperationException(string.Format(Resources.XEN_VM_NOT_HALTED,  ReplicaVM.Name));
            }

            XenAPI.XenRef<XenAPI.VM> targetRef = new XenAPI.XenRef<XenAPI.VM>(target.opaque_ref);

            if (GetPowerState(targetRef) != XenAPI.vm_power_state.Halted)
            {
                throw new OperationException(string.Format(Resources.XEN_VM_NOT_HALTED,  Machine.Name));
            }

            Machine server = SelectHost(Machine);

            this.hostRef = this.Factory.Host.GetReference(server);
            // A null reference or an empty reference both mean the host could not be resolved.
            if (this.hostRef == null || !XenApiUtility.IsNotEmptyReference(this.hostRef))
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS,  server.Name));
            }

            if (!GetHostLiveState(this.hostRef))
            {
                throw new OperationException(string.Format(Resources.HOST_NOT_LIVE + " VMServer:[{0}]", server.Name));
            }

            // Cached here so UpdateSrUsage can decide on a scan without another host query.
            productVersion = this.Factory.Host.GetXenServerVersion(this.hostRef);

            CheckMachineProfile();
        }

        /// <summary>
        /// machineプロファイル検査
        /// </summary>
        private void CheckMachineProfile()
        {
            // A null profile means nothing to check. CustomizeVirtualMachine likewise skips
            // customization in that case.
            if (machineProfile == null)
            {
                return;
            }

            foreach (NetworkProfile profile in machineProfile.NetworkProfiles)
            {
                // Only physical network entries need a connected device. An empty value on any of
                // them aborts the whole operation before the semaphore is taken.
                if (profile.Type == NetworkType.Physical)
                {
                    if (string.IsNullOrEmpty(profile.ConnectedDevice))
                    {
                        throw new OperationException(string.Format(Resources.NETWORK_IS_INVALID, profile.IndexId));
                    }
                }
            }
        }

        /// <summary>
        /// replicaのシステムディスクをクローンする
        /// </summary>
        /// <param name="replica"></param>
        /// <returns></returns>
        private XenAPI.XenRef<XenAPI.VDI> CloneReplicaSystemDisk(XenAPI.VM replica)
        {
            // Only the replica's system disk is taken. Its other disks are not cloned.
            XenAPI.VDI replicaSystemDisk = this.Factory.VDI.GetApiOnlySystemDisk(replica);
            if (replicaSystemDisk == null)
            {
                throw new OperationException(string.Format(Resources.XEN_SYSTEM_DISK_NOT_FOUND, replica.name_label));
            }

            XenAPI.XenRef<XenAPI.VDI> replicaSystemDiskRef = new XenAPI.XenRef<XenAPI.VDI>(replicaSystemDisk.opaque_ref);

            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VDI.async_clone",
                ReplicaVM.Name + " system disk"));
            XenAPI.XenRef<XenAPI.Task> task = null;

            task = XenAPI.VDI.async_clone(Session, replicaSystemDiskRef);
            WaitFor(Manager, task, true);

            // The new VDI reference comes from the task result, so it is read before the task is
            // destroyed.
            XenAPI.XenRef<XenAPI.VDI> cloneDiskRef = this.Factory.VDI.GetReference(task);
            DestoryTask(Session, task);
            return cloneDiskRef;
        }

        /// <summary>
        /// replicaのシステムディスクをコピーする
        /// </summary>
        private XenAPI.XenRef<XenAPI.VDI> CopyReplicaSystemDisk(XenAPI.VM replica, XenAPI.VM target)
        {
            XenAPI.VDI replicaSystemDisk = this.Factory.VDI.GetApiOnlySystemDisk(replica);
            if (replicaSystemDisk == null)
            {
                throw new OperationException(string.Format(Resources.XEN_SYSTEM_DISK_NOT_FOUND, replica.name_label));
            }

            XenAPI.XenRef<XenAPI.VDI> replicaSystemDiskRef = new XenAPI.XenRef<XenAPI.VDI>(replicaSystemDisk.opaque_ref);

            XenAPI.XenRef<XenAPI.SR> sr = null;
            // The copy goes to the storage repository that already holds the target's system disk.
            // If the target has none, the repository named by Machine.Location on the selected
            // host is used instead.
            sr = this.Factory.SR.GetSrReferenceByVmSystemDisk(target);
            if (sr == null) {
                // With neither an existing system disk nor a location, there is nowhere to copy
                // to.
                if (string.IsNullOrEmpty(Machine.Location))
                {
                    throw new OperationException(string.Format(Resources.XEN_SYSTEM_DISK_NOT_FOUND, target.name_label));
                }
                XenAPI.Host api = this.Factory.Host.GetApi(this.hostRef);
                if (api == null)
                {
                    throw new OperationException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "host"));
                }

                XenAPI.SR srApi = this.Factory.SR.GetApiByName(api, Machine.Location);
                if (srApi == null)
                {
                    throw new OperationException(string.Format(Resources.DATASTORE_NOT_FOUND, Machine.Location, api.name_label));
                }
                sr = this.Factory.SR.GetReference(srApi);
            }

            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VDI.async_copy",
                ReplicaVM.Name + " system disk"));
            XenAPI.XenRef<XenAPI.Task> task = XenAPI.VDI.async_copy(Session, replicaSystemDiskRef, sr);
            WaitFor(Manager, task, true);


            XenAPI.XenRef<XenAPI.VDI> cloneDiskRef = this.Factory.VDI.GetReference(task);
            DestoryTask(Session, task);
            return cloneDiskRef;
        }

        /// <summary>
        /// SRscanしてUsedサイズ情報を情報を最新化する
        /// </summary>
        /// <param name="target"></param>
        private void UpdateSrUsage(XenAPI.VM target)
        {
            // A scan runs when it is forced by the setting, when the version is unknown, or when
            // the version is below 5.6.0. For example, 5.5.0 is scanned, while 6.0 with the flag
            // at 0 is not.
            System.Version maxUseSrScanVer = new System.Version("5.6.0");
            if (productVersion == null)
            {
                // Covers a cached version that is still null, for example when the host returned
                // none in PreCheck.
                productVersion = this.Factory.Host.GetXenServerVersion(SelectHost(Machine));
            }

            try
            {
                if (ReconstructSrScan != 0 || productVersion == null || productVersion < maxUseSrScanVer)
                {
                    XenAPI.XenRef<XenAPI.SR> sr = this.Factory.SR.GetSrReferenceByVmSystemDisk(target);
                    if (sr == null)
                    {
                        return;
                    }
                    // NFS storage repositories are never scanned.
                    if (this.Factory.SR.IsNFS(sr))
                    {
                        return;
                    }

                    XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "SR.scan",
                                                          target.name_label));
                    WaitFor(XenAPI.SR.async_scan(Session, sr));
                }
            }
            catch (XenAPI.Failure oe)
            {
                XenOperation.Error.Log("Failed SR.scan. cause:" + oe.Message);
            }
        }

        /// <summary>
        /// ターゲット仮想マシンのシステムディスクとして用いていた物理ディスクの削除と、複製元仮想マシンをクローニングしてできた新規システム物理ディスクの交換を行う
        /// </summary>
        /// <param name="target">ターゲット仮想マシン</param>
        /// <param name="cloneSystemDiskRef">クローニングした交換用システム物理ディスクの参照</param>
        private void ExchangeTargetDisk(XenAPI.VM target, XenAPI.XenRef<XenAPI.VDI> cloneSystemDiskRef)
        {
            XenAPI.XenRef<XenAPI.VM> targetRef = new XenAPI.XenRef<XenAPI.VM>(target.opaque_ref);
            // Checked again here because the VM may have started while this operation waited on
            // the semaphore.
            if (GetPowerState(targetRef) != XenAPI.vm_power_state.Halted)
            {
                throw new OperationException(string.Format(Resources.XEN_VM_NOT_HALTED, Machine.Name));
            }

            //削除前にシステムディスクVBDを取得
            XenAPI.VDI systemDisk = this.Factory.VDI.GetApiOnlySystemDisk(target);
            XenAPI.VBD systemDiskVBD = this.Factory.VBD.GetApiOnlySystemDisk(target);

            //システムディスクVBDがあった場合
            if (systemDiskVBD != null)
            {
                XenAPI.XenRef<XenAPI.VBD> systemDiskVBDRef = new XenAPI.XenRef<XenAPI.VBD>(systemDiskVBD.opaque_ref);

                XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VBD.async_destroy",
                                                      Machine.Name + " system disk vbd"));
                // Destroying the VBD only detaches the disk. The old VDI stays, which keeps a
                // rollback possible.
                WaitFor(XenAPI.VBD.async_destroy(Session, systemDiskVBDRef));
            }

            //システムディスクVBDの作成
            try
            {
                XenAPI.VBD newSystemVBD = this.Factory.VBD.CreateVBD(targetRef, cloneSystemDiskRef, Converter.SYSTEM_DISK_DEVICE_POSITION);
                XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VBD.async_create",
                                                      Machine.Name + " system disk vbd"));
                WaitFor(XenAPI.VBD.async_create(Session, newSystemVBD));
            }
            catch
            {
                //rollback

                //システムディスクVBDなかった場合
                if (systemDiskVBD == null)
                {
                    throw;
                }

                XenOperation.Error.Log(string.Format(
                    "VBD create error. Excute rollback operation(attach old system disk -> Target:[{0}]).", Machine.Name));
                try
                {
                    //システムディスクを割りつける（ロールバック処理）
                    WaitFor(XenAPI.VBD.async_create(Session, systemDiskVBD));

                }
                catch
                {
                    XenOperation.Error.Log(string.Format(
                        "Failed rollback operation.(attach old system disk -> Target:[{0}]).", Machine.Name));
                }
                throw;
            }

            // The old disk is deleted only after the new one is attached. If the target had no
            // system disk, there is nothing to delete.
            if (systemDisk == null)
            {
                //システムディスクがなかった場合、システムディスクの削除をしない
                return;
            }

            try
            {
                XenOperation.Debug.Log(string.Format("Delete old system disk. -> Target:[{0}]", Machine.Name));
                XenAPI.XenRef<XenAPI.VDI> systemDiskRef = new XenAPI.XenRef<XenAPI.VDI>(systemDisk.opaque_ref);

                //古いシステムディスクを削除する
                WaitFor(XenAPI.VDI.async_destroy(Session, systemDiskRef));
            }
            catch
            {
                // A failed delete is only logged. The reconstruct still counts as successful, and
                // the old VDI may remain on the storage repository.
                XenOperation.Error.Log(string.Format("Cannot delete old system disk."));
            }
        }

        /// <summary>
        /// 情報を収集する
        /// </summary>
        /// <param name="TargetVM">ターゲットVM</param>
        private void Collect(XenAPI.VM TargetVM)
        {
            //開始時刻
            var startTime = System.DateTime.Now;

            // Serializes with other operations that hold this lock. Time spent waiting is handled
            // by ExtendTimeout with the recorded start time.
            lock (XenMutex.Machine)
            {
                //延長したらする処理
                ExtendTimeout(startTime);

                XenOperation.Debug.Log("Lock ReconstructVM Collect start");

                XenVMMachine target = XenVMMachine.Convert(this.Session, TargetVM);
                // The subtype is OR-ed in, so existing bits are kept. VDI_CLONE templates add
                // DiskDetachable; all others add HaTarget.
                target.Model.MachineSubType |= ((this.template.Type & SolutionTemplateType.VDI_CLONE) == SolutionTemplateType.VDI_CLONE)
                                             ? MachineSubType.DiskDetachable
                                             : MachineSubType.HaTarget;
                // From here on, the VM property returns the converted model, which
                // CustomizeVirtualMachine passes to ModifyVM.
                this.vm = target.Model;

                //Update Hypervisor VM and collect resource(BareImage)
                XenOperation.Debug.Log(string.Format("Update VM:[{0}] on DB after ReconstructVM.", TargetVM.name_label));
                CmdbUtility.UpdateVM(Machine, target, ManagerType.Xen, NotifyMessage);

                XenOperation.Debug.Log("Lock ReconstructVM Collect end");
            }
        }

        /// <summary>
        /// Applies the machine profile after the disk swap. Disk requests are limited to adding
        /// virtual disks, and a failure is reported as an event without being thrown.
        /// </summary>
        private void CustomizeVirtualMachine(XenAPI.VM target)
        {
            if (MachineProfile == null)
            {
                return;
            }

            // This notice is sent whenever a profile is present, whether or not it contains disk
            // requests.
            NotifyMessage(EventHistoryLevel.INFO, Resources.XEN_NOTSUPPORT_DISK_MODIFY, target.name_label);
            // Disk resizing is not supported yet
            for (int i = MachineProfile.StorageProfiles.Count - 1; i >= 0; i--)
            {
                // The list is walked backwards so RemoveAt does not skip entries. For example,
                // [Add/Virtual, Modify/Virtual, Add/Physical] keeps only the first entry. The
                // caller's profile object is changed in place.
                if (MachineProfile.StorageProfiles[i].Request != ProfileRequest.Add
                    || MachineProfile.StorageProfiles[i].Type != StorageType.Virtual)
                {
                    MachineProfile.StorageProfiles.RemoveAt(i);
                }
            }

            // If the remaining disk additions would exceed the limit, all of them are dropped, but
            // network and other settings are still applied.
            if (!AllowedMaxDiskNumber(target, MachineProfile, this.Factory))
            {
                NotifyMessage(EventHistoryLevel.ERROR, Resources.XEN_OVER_DISKCOUNT, this.VM.Name, MaxDiskNumber);
                MachineProfile.StorageProfiles.Clear();
            }

            // Special check for exist over max nic request
            CheckExistOverMaxNicRequest(machineProfile);
            // ModifyVM is invoked synchronously.
            ModifyVM modifyVM = new ModifyVM(Manager, VM, machineProfile);
            modifyVM.Invoke();

            // ModifyVM reports failure through Exception rather than by throwing. A failed
            // customization is reported but does not fail the reconstruct, whose disk swap has
            // already been done.
            if (modifyVM.Exception != null)
            {
                string[] args = { target.name_label, modifyVM.Exception.Message };
                NotifyMessage(EventHistoryLevel.ERROR, Resources.XEN_LOG_CUSTOMIZE_FAILED, args);
                XenOperation.Debug.Log(string.Format(Resources.XEN_LOG_CUSTOMIZE_FAILED, args));
            }
        }
    }
}
