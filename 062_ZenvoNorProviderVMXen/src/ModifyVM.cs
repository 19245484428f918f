/*
 * Applies a requested change profile to an existing Xen virtual machine through XenAPI, then
 * writes the machine's refreshed state back to the configuration database. WorkerImpl drives a
 * single pass. It opens the session and factory, and runs PreCheck to validate the profile and
 * resolve the VM reference and host product version. UpdateVM then changes the name, CPU count and
 * weight, memory, NICs and user disks in that order, and Collect reloads the VM. The vm and
 * machineProfile fields come from the constructor, and productVersion is set by PreCheck; all
 * update steps read them, so PreCheck must come first. If an update step throws, Collect is still
 * attempted before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider.VM.Xen;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using Manager = ZenvoNor.Model.Manager;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;
using StorageProfile = ZenvoNor.Model.StorageProfile;


namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// 仮想マシンの属性変更クラス
    /// </summary>
    public class ModifyVM : XenMachineOperation, IModifyVM
    {
        #region コンストラクタ
        /// <summary>
        /// マシンの属性変更
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <param name="vm">仮想マシン情報</param>
        /// <param name="machineProfile">実行要求プロファイル</param>        
        public ModifyVM(Manager manager, ZenvoNor.Model.Machine vm, MachineProfile machineProfile)
            : base(manager, vm, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
            // The constructor only stores the inputs; nothing is validated here. A null
            // machineProfile is rejected later by PreCheck, not at construction. The timeout
            // passed to the base is the configured ModifyTimeout value (default 600) multiplied by
            // 1000, so the default gives 600000.
            this.vm = vm;
            this.machineProfile = machineProfile;

            // Fills MaxNicNumber, which UpdateNetwork later compares against each NIC profile's
            // IndexId to decide which requests to skip.
            GetMaxNicNumber();
        }

        #endregion


        #region プロパティ
        /// <summary>
        /// Initially the machine passed to the constructor. After Collect runs, it is the model
        /// produced from the live XenAPI VM, so callers reading it after the operation see
        /// refreshed data.
        /// </summary>
        public ZenvoNor.Model.Machine VM
        {
            get { return vm; }
        }

        /// <summary>
        /// The request profile as given. UpdateCPUShare writes back into it when the CPU weight is
        /// 0, so callers may see the default weight afterwards.
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }
        #endregion

        #region メソッド(protected)

        /// <summary>
        /// WorkerThread 内で実行されるメソッド
        /// </summary>
        protected override void WorkerImpl()
        {
            // Progress is reported as 0, 10, 20, 90 and 100 at fixed checkpoints, not in
            // proportion to the work actually done.
            XenOperation.Debug.Log("start.");
            base.ProgressPercentage = 0;

            // The session and factory must exist before PreCheck, because every later XenAPI call
            // uses Session and Factory.
            GetSession();
            GetFactory();

            // Progress reaches 10 once the connection objects are ready and before any validation.
            base.ProgressPercentage = 10;

            //パラメータチェック
            XenAPI.XenRef<XenAPI.VM> reference = PreCheck();

            // PreCheck sits outside the try block, so a validation failure throws without running
            // Collect; nothing has been changed on the server at that point.
            base.ProgressPercentage = 20;

            // Any exception from UpdateVM, including XenAPI failures and OperationException, is
            // handled by the catch below.
            try
            {
                //属性変更処理
                UpdateVM(reference);
            }
            catch
            {
                // Logs the VM name before attempting Collect, so the failure can be matched to the
                // machine in the log.
                XenOperation.Debug.Log(string.Format("Custom failure. VM:{0}", vm.Name));
                try
                {
                    // Collect runs even on failure, because earlier update steps such as renaming
                    // or CPU changes may already have been applied on the server. Its own
                    // exception is only logged, so the original exception is the one that
                    // propagates.
                    Collect(reference);
                }
                catch (Exception e)
                {
                    XenOperation.Debug.Log(string.Format("Collect failure. Exception:{0}", e.Message));
                }
                // A bare throw rethrows the UpdateVM exception with its original stack trace, not
                // the Collect exception.
                throw;
            }

            // Progress reaches 90 only after every update step has returned without throwing.
            base.ProgressPercentage = 90;

            //コレクト
            Collect(reference);

            // Progress 100 is set only after the success-path Collect; a Collect failure here
            // propagates to the caller.
            base.ProgressPercentage = 100;
            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// Reads the VM again from XenAPI after the changes, loads the stored machine record by the
        /// current VM identifier, converts the XenAPI object into a XenVMMachine and passes both to
        /// CmdbUtility.UpdateVM. Finally it replaces the vm field with the converted model, so VM
        /// returns fresh data afterwards.
        /// </summary>
        private void Collect(XenAPI.XenRef<XenAPI.VM> reference)
        {
            // The VM is fetched again instead of reusing the object read in PreCheck, because that
            // snapshot predates the changes made by UpdateVM.
            XenAPI.VM xenVM = Factory.VM.GetApi(reference);

            // The identifier is read through the VM property before this.vm is replaced at the end
            // of this method.
            ZenvoNor.Model.Machine vm = DaoUtility.FindById<ZenvoNor.Model.Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(this.VM.Identifier);
            //コレクトの実行
            XenVMMachine xenDestinationVM = XenVMMachine.Convert(Session, xenVM);
            // NotifyMessage is passed as a callback, so messages raised during the database update
            // go into the same event history as this operation.
            CmdbUtility.UpdateVM(vm, xenDestinationVM, ManagerType.PVMConvertVM, base.NotifyMessage);

            // From here on this.vm and the VM property refer to the converted model, not the
            // instance given to the constructor.
            this.vm = xenDestinationVM.Model;
        }

        /// <summary>
        /// 変更作業行うためのAPIを使用して、
        /// 事前チェックを行う。
        /// </summary>
        private XenAPI.XenRef<XenAPI.VM> PreCheck()
        {
            // Checked first because every later check dereferences machineProfile.
            if (machineProfile == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_PARAMETER_NULL, "MachineProfile"));
            }
            // A non-VM machine is rejected with NotSupportedException, not OperationException, so
            // callers can tell an unsupported target from a failed operation.
            if (!IsVM(this.VM))
            {
                throw new NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            // A null reference means the machine could not be matched to a XenAPI VM; everything
            // after this needs it.
            XenAPI.XenRef<XenAPI.VM> reference = GetReference<XenAPI.VM>(this.VM);
            if (reference == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "VM"));
            }
            // This snapshot is used only for validation; UpdateVM fetches the VM again before
            // changing anything.
            XenAPI.VM target = Factory.VM.GetApi(reference);

            // 電源がONの時は、MemorySizeとCpuCoreNumber以外は編集しない。
            CheckWhenPowerOn(target);

            // The storage checks run before any change, so an invalid disk request aborts the
            // whole operation before the rename, CPU or memory updates are attempted.
            CheckStorageProfile(target);
            // The NIC checks also only throw; NIC failures that occur later in UpdateNetwork are
            // reported as warnings instead.
            CheckNetworkProfiles();


            //チェック時に参加マネーシャーの管理者名と管理者パスワードを取得する。
            ZenvoNor.Model.Machine selectedHost = SelectHost();
            // The same host lookup as GetHost, but with a different error message when the host
            // cannot be found.
            XenAPI.Host host = Factory.Host.GetApi(selectedHost);
            if (host == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, selectedHost));
            }
            // productVersion is stored for UpdateCpuCount and UpdateMemory. It can stay null, and
            // in that case both methods fall back to their lower limits.
            productVersion = Mapper.GetManagerProductVersion(host);

            return reference;
        }
        /// <summary>
        /// Validates every system or user disk request against the current VM before anything is
        /// changed. A Modify request must leave the size unchanged. Creation needs a valid
        /// controller and position and an existing SR named by Location. Delete and Disconnection
        /// need the VDI to exist. Other storage types are logged and skipped.
        /// </summary>
        private void CheckStorageProfile(XenAPI.VM vm)
        {
            // The total disk count is checked first, so an over-limit profile fails before any
            // per-disk check runs.
            if (!AllowedMaxDiskNumber(vm, MachineProfile, Factory))
            {
                throw new OperationException(string.Format(Resources.XEN_OVER_DISKCOUNT, this.VM.Name, MaxDiskNumber));
            }
            // The loop stops at the first invalid profile by throwing; later profiles are not
            // examined.
            foreach (StorageProfile storageProfile in MachineProfile.StorageProfiles)
            {
                // The types are compared by equality here, while DistributeStorageProfile tests
                // for the vm_User bit. A vm_System profile therefore passes these checks but is
                // never changed by UpdateStorage.
                if (
                    storageProfile.Type != StorageType.vm_System && storageProfile.Type != StorageType.vm_User
                    )
                {
                    XenOperation.Debug.Log(string.Format("StorageProfile Type is {0}", storageProfile.Type));
                    continue;
                }

                // Modify works only as an unchanged-size request. For example, Size 10240 MB must
                // equal a virtual_size of 10737418240 bytes, otherwise NotSupportedException is
                // thrown, because DistributeStorageProfile never resizes a disk.
                if (storageProfile.Request == ProfileRequest.Modify)
                {
                    // 拡張できないストレージ
                    string uuid = GetVdiUuidByStorageProfile(storageProfile);
                    // GetTargetDisk throws when the UUID taken from the profile name does not
                    // resolve to a VDI, so the disk is known to exist before its size is read.
                    XenAPI.VDI disk = GetTargetDisk(uuid);
                    // The SR of the existing disk is looked up but not used in the size
                    // comparison.
                    XenAPI.SR targetSR = Factory.SR.GetApi(disk.SR);
                    //既存ディスクのサイズと同じでなければ、ExceptionをThrowする。
                    if (disk.virtual_size != (storageProfile.Size * 1024L * 1024L))
                    {
                        throw new NotSupportedException(string.Format(Resources.XEN_NOTSUPPORT_DISK_MODIFY, Machine.Name));
                    }
                }

                // ディスク作成
                if (storageProfile.Request == ProfileRequest.Creation)
                {
                    // The host is resolved, and GetHost throws if it is missing, before any
                    // controller check, because the SR lookup below is scoped to this host.
                    XenAPI.Host host = GetHost();
                    // Only an unspecified controller (Unknown) or SCSI is accepted for new disks;
                    // any other controller type fails.
                    if (storageProfile.ControllerType != ControllerType.Unknown && storageProfile.ControllerType != ControllerType.SCSI)
                    {
                        throw new OperationException(string.Format(Resources.XEN_INVALID_POSITION_OR_CONTROLLER, storageProfile.IndexId, MaxDiskNumber));
                    }
                    // A SCSI request must name bus 0 and a Position no greater than MaxDiskNumber,
                    // because AddUserDisk uses Position directly as the userdevice number.
                    if (storageProfile.ControllerType == ControllerType.SCSI)
                    {
                        if (storageProfile.BusNumber != 0 || storageProfile.Position > MaxDiskNumber)
                        {
                            throw new OperationException(string.Format(Resources.XEN_INVALID_POSITION_OR_CONTROLLER, storageProfile.IndexId, MaxDiskNumber));
                        }
                    }
                    // An empty Location is rejected before the SR lookup, because the SR is found
                    // by name.
                    if (string.IsNullOrEmpty(storageProfile.Location))
                    {
                        throw new OperationException(string.Format(Resources.XEN_LOG_PARAMETER_EMPTY, "location"));
                    }
                    // AddUserDisk repeats this lookup, but a missing SR is caught here before any
                    // other change is made.
                    XenAPI.SR targetSR = Factory.SR.GetApiByName(host, storageProfile.Location);
                    if (targetSR == null)
                    {
                        throw new OperationException(string.Format(Resources.DATASTORE_NOT_FOUND, storageProfile.Location, host.name_label));
                    }
                }

                // ディスク切断、ディスク削除の場合にディスクの存在チェック
                if (storageProfile.Request == ProfileRequest.Disconnection || storageProfile.Request == ProfileRequest.Delete)
                {
                    // The VDI is resolved only to prove it exists; GetVdiUuidByStorageProfile and
                    // GetTargetDisk both throw on failure, and the result is not used.
                    string uuid = GetVdiUuidByStorageProfile(storageProfile);
                    XenAPI.VDI disk = GetTargetDisk(uuid);
                }
            }
        }

        /// <summary>
        /// Rejects requests the update step cannot carry out for virtual NICs: an explicit
        /// Disconnection, or a Creation or Modify with ActiveState false. Unknown and Delete
        /// requests pass. The NIC count limit is checked first by CheckExistOverMaxNicRequest.
        /// </summary>
        private void CheckNetworkProfiles()
        {
            // Runs before the loop, so an over-limit request fails even when each profile would
            // pass on its own.
            CheckExistOverMaxNicRequest(machineProfile);
            // Unlike UpdateNetwork, this loop does not skip null entries or profiles with IndexId
            // above MaxNicNumber.
            foreach (NetworkProfile networkProfile in machineProfile.NetworkProfiles)
            {
                if (networkProfile.Type == NetworkType.vNIC)
                {
                    // Unknown and Delete are exempt because neither one connects a NIC, so their
                    // active state does not matter.
                    if (networkProfile.Request != ProfileRequest.Unknown
            		&& networkProfile.Request != ProfileRequest.Delete)
                    {
                        // An inactive NIC cannot be represented, because createVIF always creates
                        // a VIF and plugs it when the VM is running.
                        if (networkProfile.Request == ProfileRequest.Disconnection || !networkProfile.ActiveState)
                        {
                            throw new NotSupportedException(string.Format(Resources.XEN_NOTSUPPORT_DISCONNECT_NETWORK, Machine.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 起動時に変更不可能な属性についてのチェックを行う、
        /// 起動時に変更不可能な属性に変更する場合は、例外をスローする。
        /// </summary>
        /// <param name="vm">変更中のXenVMの情報</param>
        private void CheckWhenPowerOn(XenAPI.VM vm)
        {
            // Any state other than Halted counts as powered on here, including Running, Paused and
            // Suspended.
            if (vm.power_state != XenAPI.vm_power_state.Halted)
            {
                CheckMemoryAndCpuQuantityModifier(vm);
            }
        }


        /// <summary>
        /// 仮想マシンが起動中に仮想メモリサイズとプロセッサコア数を変更した場合に例外をスローする。
        /// </summary>
        /// <param name="vm">変更中のXenVMの情報</param>
        private void CheckMemoryAndCpuQuantityModifier(XenAPI.VM vm)
        {
            // The memory request is allowed while the VM is on only if it asks for what is already
            // configured. All three memory values must equal the request in bytes; otherwise the
            // power-state error is thrown.
            if (machineProfile.MemoryProfile != null && machineProfile.MemoryProfile.Request == ProfileRequest.Modify)
            {
                // The request is in megabytes; 4096 becomes 4294967296 bytes before the
                // comparison.
                long memSize = MegaByteToByte(machineProfile.MemoryProfile.VirtualQuantity);

                if (!IsSameMemorySize(vm, memSize))
                {
                    throw new OperationException(string.Format(
                        Resources.VM_BAD_POWER_STATE, "", "Off",
                        Mapper.GetPowerStatus(vm.power_state)));
                }
            }

            // For the CPU check, only VCPUs_max is compared to the requested count;
            // VCPUs_at_startup is not part of it.
            if (machineProfile.CpuProfile != null && machineProfile.CpuProfile.Request == ProfileRequest.Modify)
            {
                // UpdateCpuCount clamps the count to between 1 and the version limit, but this
                // comparison uses the raw requested value.
                if (vm.VCPUs_max != machineProfile.CpuProfile.VirtualQuantity)
                {
                    throw new OperationException(string.Format(
                        Resources.VM_BAD_POWER_STATE, "", "Off",
                        Mapper.GetPowerStatus(vm.power_state)));
                }
            }

        }

        /// <summary>
        /// True only when static max, dynamic max and dynamic min all equal the size; static min is
        /// not compared.
        /// </summary>
        private bool IsSameMemorySize(XenAPI.VM vm, long size)
        {
            // For example, with all three at 2147483648 and a size of 2147483648 the result is
            // true. If dynamic min were 1073741824, the result would be false and UpdateMemory
            // would call the API.
            return vm.memory_static_max == size && vm.memory_dynamic_max == size && vm.memory_dynamic_min == size;
        }

        #region 属性変更処理群

        /// <summary>
        /// 属性変更を行う。
        /// 仮想マシン名,仮想プロセッサ数,仮想メモリの最小値、最大値 を変更する。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        private void UpdateVM(XenAPI.XenRef<XenAPI.VM> reference)
        {
            // The VM is read again here, so the update steps start from current server values, not
            // the PreCheck snapshot.
            XenAPI.VM target = Factory.VM.GetApi(reference);
            if (target == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.VM.Name));
            }
            // Each step below returns early when its profile part is absent or not a Modify
            // request, so a profile can change any subset of attributes.
            UpdateVMName(target);

            // UpdateCPU and UpdateMemory both receive the same target snapshot, read before the
            // rename, and they compare against its CPU and memory fields.
            UpdateCPU(target, reference);

            // Runs after the CPU change; an exception here leaves the rename and CPU changes in
            // place, and WorkerImpl then runs Collect.
            UpdateMemory(target, reference);

            // NIC failures inside UpdateNetwork become warnings, so this step throws only for
            // failures outside its per-NIC try blocks.
            UpdateNetwork(reference);

            // Storage runs last, so a disk failure does not undo the changes already made to name,
            // CPU, memory or NICs.
            UpdateStorage(target, reference);
        }

        /// <summary>
        /// Renames the VM only when a Modify request gives a non-empty name that differs from the
        /// current label. A name already used by another VM throws DuplicateNameException before
        /// anything is changed.
        /// </summary>
        private void UpdateVMName(XenAPI.VM target)
        {
            // VM名設定情報がnullの場合
            if (machineProfile.ComputerSystemProfile == null || machineProfile.ComputerSystemProfile.Request != ProfileRequest.Modify)
            {
                return;
            }

            // A null or empty name is treated as "no change", not as a request to clear the label.
            string newName = machineProfile.ComputerSystemProfile.Name;
            //変更ビュー：VM名称入力テキストボックスが空欄
            if (string.IsNullOrEmpty(newName))
            {
                return;
            }

            //SPに登録している値とPVMサーバーで保持している値が等しい
            if (target.name_label == newName)
            {
                return;
            }

            //名前が重複していないか
            if (Factory.VM.HasVmName(newName))
            {
                throw new DuplicateNameException(string.Format(Resources.XEN_LOG_DUPLICATE, "VM name"));
            }

            // The log shows the stored machine name as Target, the current Xen label as old and
            // the requested name as new.
            XenOperation.Debug.Log(string.Format(ModifyMessageFormat, "vm name", this.VM.Name, target.name_label, newName));

            //仮想マシン名の変更
            XenAPI.VM.set_name_label(Session, target.opaque_ref, newName);
        }

        /// <summary>
        /// Changes the CPU count first and then the CPU weight. The weight step runs only inside
        /// the same Modify request, so a weight change alone still needs a CpuProfile with Modify.
        /// </summary>
        private void UpdateCPU(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference)
        {
            if (machineProfile.CpuProfile == null || machineProfile.CpuProfile.Request != ProfileRequest.Modify)
            {
                return;
            }
            // VirtualQuantity is widened to long here; UpdateCpuCount clamps it before comparing.
            UpdateCpuCount(target, reference, machineProfile.CpuProfile.VirtualQuantity);

            // Runs after the count change; its XenAPI failures are only logged, so a weight
            // failure does not stop the rest of UpdateVM.
            UpdateCPUShare(target, reference);
        }

        /// <summary>
        /// Used when the requested Weight is 0. It is written into the request profile, not just
        /// used locally.
        /// </summary>
        private int NORMAL_VALUE = 1000;//xenserverでの標準重付け値
        /// <summary>
        /// Compares the VM's current share value with the requested weight and calls
        /// CallApiSetVCPUWeight only when they differ. The current value comes from
        /// Mapper.GetShareValue, and any non-numeric value counts as -1, so it never matches a
        /// requested weight.
        /// </summary>
        private void UpdateCPUShare(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference)
        {
            //CPU共有設定の初期化
            if (machineProfile.CpuProfile.Weight == 0)
            {
                // After this assignment the caller's CpuProfile.Weight holds 1000 instead of 0.
                machineProfile.CpuProfile.Weight = NORMAL_VALUE;
            }
            // ワークに設定されているCPU共有値からウェットを抽出
            string shareValue = Mapper.GetShareValue(target);

            // TryParse leaves 0 on failure, so the value is set back to -1 below to keep an
            // unparsable share distinct from a stored 0.
            int value = -1;
            // 数値以外が設定してあるとき-1を設定する。
            if (!int.TryParse(shareValue, out value))
            {
                value = -1;
            }
            //ワークに設定されているCPUの共有設定と、依頼プロファイルのCPU共有設定が異なる場合
            if (value != machineProfile.CpuProfile.Weight)
            {
                // Logs the VM name, the parsed current value (possibly -1) and the requested
                // weight in the shared format.
                XenOperation.Debug.Log(string.Format(String.Format(
                          ModifyMessageFormat, "cpu share"
                        , this.VM.Name, value, machineProfile.CpuProfile.Weight)));
                // XenAPI.Failure is caught and only traced, so a rejected weight change does not
                // abort the update. Other exception types still propagate.
                try
                {
                    //XenAPIの発行
                    CallApiSetVCPUWeight(reference, machineProfile.CpuProfile.Weight.ToString(), target.VCPUs_params);
                }
                catch (XenAPI.Failure e)
                {
                    //XenAPIが返す例外を取得し、ログに出力
                    XenOperation.Trace.Log(XenApiUtilities.CreateErrorMessage(e));
                }
            }
        }

            /// <summary>
        /// 属性変更を行う。
        /// 仮想プロセッサ数の起動時の設定 , 仮想プロセッサ数の最大値 を変更する。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="target">XenAPIを用いて取得した変更中の仮想マシンの情報</param>
        /// <param name="cpuCount">仮想マシンの仮想プロセッサ数</param>
        private void UpdateCpuCount(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference, long cpuCount)
        {
            //XenServer5.6SP2以降は最大値が8のため、それをチェックしcpu数を更新する
            int maxCpu = productVersion != null && productVersion >= new System.Version("5.9.960") ? 16 : 8;
            // maxCpu is 16 when productVersion is 5.9.960 or later and 8 otherwise, including when
            // PreCheck left it null. A request of 20 on an older host becomes 8.
            if (maxCpu < cpuCount)
            {
                XenOperation.Trace.Log("cpu number is maximum size");
                cpuCount = maxCpu;
            }

            // 1未満の場合はミニマムの1へ修正する
            if (1 > cpuCount)
            {
                XenOperation.Trace.Log("cpu number is minimum size");
                // A request of 0 or a negative count becomes 1.
                cpuCount = 1;
            }

            //仮想マシンの仮想プロセッサ数の設定が依頼プロファイルと異なる場合
            if (cpuCount != target.VCPUs_at_startup || cpuCount != target.VCPUs_max)
            {
                // The API is called when either the startup count or the maximum differs from the
                // clamped count, so both end up equal to it.
                XenOperation.Debug.Log(string.Format(ModifyMessageFormat, "cpu count", this.VM.Name, target.VCPUs_at_startup, cpuCount));

                //XenAPIの発行
                CallApiSetVCPU(reference, target.VCPUs_max, cpuCount);

            }
        }

        /// <summary>
        /// Sets both VCPUs_max and VCPUs_at_startup to cpuNum in an order that keeps the startup
        /// count no higher than the maximum at every step. Growing from max 2 to 4 raises the
        /// maximum first; shrinking from 4 to 2 lowers the startup count first.
        /// </summary>
        private void CallApiSetVCPU(XenAPI.XenRef<XenAPI.VM> reference, long cpuMaxNum, long cpuNum)
        {
            // cpuMaxNum is the maximum read before any change; equal values take the else branch,
            // which sets the same number twice.
            if (cpuNum > cpuMaxNum)
            {
                // プロセッサの最大数を変更
                XenAPI.VM.set_VCPUs_max(Session, reference, cpuNum);
                // 起動時のプロセッサ数を変更
                XenAPI.VM.set_VCPUs_at_startup(Session, reference, cpuNum);
            }
            else
            {
                // 起動時のプロセッサ数を変更
                XenAPI.VM.set_VCPUs_at_startup(Session, reference, cpuNum);
                // プロセッサの最大数を変更
                XenAPI.VM.set_VCPUs_max(Session, reference, cpuNum);
            }
        }

        /// <summary>
        /// 仮想プロセッサの共有率を変更します。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="shareValue">仮想プロセッサの共有情報</param>
        /// <param name="parameters">仮想プロセッサのパラメータ</param>
        private void CallApiSetVCPUWeight(XenAPI.XenRef<XenAPI.VM> reference 
            , string shareValue
            ,Dictionary<string, string> parameters)
        {
            // もし、共有率からウェットへの変換ができない場合 :Normal以外
            if (!Mapper.CanMappingWeightFromShareValue(shareValue))
            {
                // Returns without calling XenAPI when Mapper cannot map the given value to a
                // weight, so such a request changes nothing and raises no error.
                return;
            }

            //  ウェットに変換
            string weight = Mapper.GetWeightFromShareValue(shareValue);

            // パラメータにウェットがある場合
            if (parameters.ContainsKey("weight"))
            {
                // その値を変更
                parameters["weight"] = weight;
                // APIの発行
                XenAPI.VM.set_VCPUs_params(Session, reference, parameters);
            }
            else
            {
                // APIの発行
                // パラメータにウェットがない場合、追加する
                XenAPI.VM.add_to_VCPUs_params(Session, reference, "weight", weight);
            }
        }


            /// <summary>
        /// 属性変更を行う。
        /// 仮想メモリの最小値、最大値 を変更する。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="target">XenAPIを用いて取得した変更中の仮想マシンの情報</param>
        private void UpdateMemory(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference)
        {
            // Memory is changed only for a Modify request; the value is clamped to the VM's static
            // minimum and to a version-dependent maximum.
            if (machineProfile.MemoryProfile == null || machineProfile.MemoryProfile.Request != ProfileRequest.Modify)
            {
                return;
            }

            // The request is in megabytes; 1024 becomes 1073741824 bytes. A request below
            // memory_static_min is raised to it, and a request above the limit is lowered to it.
            long memSize = MegaByteToByte(machineProfile.MemoryProfile.VirtualQuantity);

            // 最小以下のメモリサイズが依頼プロファイルに設定されていた場合は最小値に変更する
            if (memSize < target.memory_static_min)
            {
                XenOperation.Trace.Log("memory is minimum size");
                memSize = target.memory_static_min;
            }

            //XenServerのバージョンによって、メモリの最大サイズが変わるため、上限値の取得を以下のように行う。
            long maxMemory = productVersion != null && productVersion >= new System.Version("5.9.960") ? MAX_VM_MEMORY_SIZE_V60 : MAX_VM_MEMORY_SIZE;

            // 最大以上のメモリサイズが依頼プロファイルに設定されていた場合は最大値に変更する
            if (memSize > maxMemory)
            {
                // The limit is 128 GiB when productVersion is 5.9.960 or later and 32 GiB
                // otherwise, including when productVersion is null.
                XenOperation.Trace.Log("memory is maximum size");
                memSize = maxMemory;
            }

            // 仮想メモリの値が対象のサーバに存在する値と異なる場合に、仮想メモリの値を変更する
            if (IsSameMemorySize(target, memSize))
            {
                return;
            }

            // The log shows memory_static_max as the old value, even though dynamic min and max
            // may differ from it.
            XenOperation.Debug.Log(string.Format(ModifyMessageFormat, "memory size", this.VM.Name, target.memory_static_max, memSize));
            CallApiSetMemorySize(reference, target, memSize);
        }

        /// <summary>
        /// メモリサイズを変更します。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="target">対象仮想マシン情報</param>
        /// <param name="memSize">メモリサイズ</param>
        private void CallApiSetMemorySize(XenAPI.XenRef<XenAPI.VM> reference, XenAPI.VM target, long memSize)
        {
            // The server version compared here comes from the host selected for Machine, not from
            // productVersion.
            System.Version CitrixSupportedVersion = new System.Version("5.6.0");

            // A null serverVersion falls through to the else branch, which sets each limit
            // separately.
            ZenvoNor.Model.Machine host = SelectHost(Machine);
            System.Version serverVersion = Factory.Host.GetXenServerVersion(host);

            // Newer servers set all four limits in one call: static min unchanged, and static max,
            // dynamic min and dynamic max all set to memSize.
            if (serverVersion != null && serverVersion >= CitrixSupportedVersion)
            {
                // CitrixのAPIを使用して変更する
                XenAPI.VM.set_memory_limits(Session, reference, target.memory_static_min, memSize, memSize, memSize);
            }
            else  // 5.6.0未満の場合
            {
                // The order keeps dynamic min at or below dynamic max at or below static max at
                // every step. When growing, static max is raised first; when shrinking, dynamic
                // min is lowered first.
                if (memSize > target.memory_dynamic_max)
                {
                    // 静的中心メモリ最大値を変更
                    XenAPI.VM.set_memory_static_max(Session, reference, memSize);
                    // 動的最大メモリ量を変更
                    XenAPI.VM.set_memory_dynamic_max(Session, reference, memSize);
                    // 動的最小メモリ量を変更
                    XenAPI.VM.set_memory_dynamic_min(Session, reference, memSize);
                }
                else
                {
                    // 動的最小メモリ量を変更
                    XenAPI.VM.set_memory_dynamic_min(Session, reference, memSize);
                    // 動的最大メモリ量を変更
                    XenAPI.VM.set_memory_dynamic_max(Session, reference, memSize);
                    // 静的中心メモリ最大値を変更
                    XenAPI.VM.set_memory_static_max(Session, reference, memSize);
                }
            }
        }


        
        /// <summary>
        /// メガバイト(Mb) を バイト(B)に変換する。
        /// </summary>
        /// <param name="spec">スペックのデータ(単位 : Mb)</param>
        /// <returns>バイト(B)に変換したスペックのデータを返す。</returns>
        private static long MegaByteToByte(int spec)
        {
            // The 1024L operands promote the arithmetic to long, so sizes above 2047 MB do not
            // overflow int; 4096 gives 4294967296.
            return spec * 1024L * 1024L;
        }


        /// <summary>
        /// 仮想ネットワークの変更を行う。
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        private void UpdateNetwork(XenAPI.XenRef<XenAPI.VM> reference)
        {
            // ネットワークプロファイルが設定されていない
            if (machineProfile.NetworkProfiles == null ||machineProfile.NetworkProfiles.Count == 0)
            {
                return;
            }
            // Holds the network found by checkNetwork for the current profile; it is reassigned
            // for each Creation or Modify request.
            XenAPI.XenRef<XenAPI.Network> net = null;

            // 仮想ネットワークのみを抽出する。
            List<NetworkProfile> nics = new List<NetworkProfile>();
            // Null entries and profiles that are not vNIC are dropped before the request loop.
            foreach (NetworkProfile networkProfile in machineProfile.NetworkProfiles)
            {
                if (networkProfile != null && networkProfile.Type == NetworkType.vNIC)
                {
                    nics.Add(networkProfile);
                }
            }


            // Profiles are processed in list order. Each request has its own try block, so a
            // failing NIC produces a warning and the loop goes on with the next one.
            foreach (NetworkProfile networkProfile in nics)
            {
                // サーバで許容するNIC番号よりも大きい場合はスキップ
                if (networkProfile.IndexId > MaxNicNumber)
                {
                    XenOperation.Trace.Log(string.Format("skip NicIndex:[{0}]", networkProfile.IndexId));
                    continue;
                }

                // 依頼プロファイルに設定されている仮想ネットワーク情報のリクエストごとの処理
                switch (networkProfile.Request)
                {
                    // 作成
                    case ProfileRequest.Creation:
                        // checkNetwork runs before createVIF, so a missing or unnamed network
                        // leaves the VM unchanged for this NIC.
                        try
                        {
                            // 依頼情報の接続先名が存在しない場合は例外
                            net = checkNetwork(networkProfile);
                            // 新しいVifの作成
                            createVIF(reference, net, networkProfile);
                        }
                        catch (Exception e)
                        {
                            XenOperation.Error.Log("Creating caused an exception:" + e);
                            base.NotifyMessage(EventHistoryLevel.Warn, string.Format(Resources.XEN_EDIT_NIC_FAILED, networkProfile.IndexId, e.Message));
                        }
                        break;

                    // 削除
                    case ProfileRequest.Delete:
                        // If the VIF cannot be found, destroyVIF only traces and returns, so
                        // deleting an absent NIC is not reported as a failure.
                        try
                        {
                            //VIFを削除する。
                            destroyVIF(reference, networkProfile);
                        }
                        catch (Exception e)
                        {
                            XenOperation.Error.Log("Deleting caused an exception:" + e);
                            base.NotifyMessage(EventHistoryLevel.Warn, string.Format(Resources.XEN_EDIT_NIC_FAILED, networkProfile.IndexId, e.Message));
                        }
                        break;

                    // 変更
                    case ProfileRequest.Modify:
                        // The network is checked before the old VIF is destroyed, so an invalid
                        // target network leaves the existing VIF in place. If createVIF then
                        // fails, the VIF has already been removed and only a warning is raised.
                        try
                        {
                            // 依頼情報の接続先名が存在しない場合は例外
                            net = checkNetwork(networkProfile);
                            //VIFを削除する。
                            destroyVIF(reference, networkProfile);
                            // 新しいVifの作成
                            createVIF(reference, net, networkProfile);
                        }
                        catch (Exception e)
                        {
                            XenOperation.Error.Log("Modifying caused an exception:" + e);
                            base.NotifyMessage(EventHistoryLevel.Warn, string.Format(Resources.XEN_EDIT_NIC_FAILED, networkProfile.IndexId, e.Message));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves the network named by ConnectedDevice. An empty name raises a warning event and
        /// an ArgumentException; a name with no match raises an OperationException. When several
        /// networks share the name, the first one in the list is used.
        /// </summary>
        private XenAPI.XenRef<XenAPI.Network> checkNetwork(NetworkProfile networkProfile)
        {
            // This branch both logs and notifies before throwing, and the caller in UpdateNetwork
            // then adds a second warning for the same NIC.
            if (String.IsNullOrEmpty(networkProfile.ConnectedDevice))
            {
                XenOperation.Error.Log(string.Format(Resources.XEN_LOG_PARAMETER_EMPTY + " Index:{1}", "ConnectedDevice", networkProfile.IndexId));
                base.NotifyMessage(EventHistoryLevel.Warn, Resources.NETWORK_IS_INVALID, networkProfile.IndexId);
                throw new ArgumentException(string.Format(Resources.XEN_LOG_PARAMETER_NULL, "ConnectedDevice"));
            }
            // The lookup is by name label across the whole session, not limited to the VM's host.
            List<XenAPI.XenRef<XenAPI.Network>> lanList = XenAPI.Network.get_by_name_label(Session, networkProfile.ConnectedDevice);
            if (lanList == null || lanList.Count == 0)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_NETWORK, networkProfile.ConnectedDevice));
            }
            return lanList[0];
        }
        /// <summary>
        /// VMからVifを削除する
        /// </summary>        
        /// <param name="vmRef">vmの参照情報</param>        
        /// <param name="networkProfile">ネットワークプロファイル情報</param>
        private void destroyVIF(XenAPI.XenRef<XenAPI.VM> vmRef, NetworkProfile networkProfile)
        {
            //一致するデバイス名を持っているVifの参照を取得
            XenAPI.XenRef<XenAPI.VIF> vifRef = Factory.VIF.GetReference(networkProfile);
            // The VIF is found through the network profile; a null result means nothing to delete.
            if (vifRef == null)
            {
                XenOperation.Trace.Log(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "VIF"));
                return;
            }

            //パワーの状態を取得
            XenAPI.vm_power_state powerState = GetPowerState(vmRef);
            // When the VM is Running, the VIF is unplugged before it is destroyed. In any other
            // power state it is destroyed directly.
            XenOperation.Trace.Log("powerstate:" + powerState);

            //　電源はオン？
            if (powerState == XenAPI.vm_power_state.Running)
            {
                //Vifのプラグを（物理的に）解除
                try
                {
                    // An unplug failure is logged and rethrown, so destroy is not attempted on a
                    // VIF that is still plugged.
                    XenAPI.VIF.unplug(Session, vifRef);
                } 
                catch (Exception e)
                {
                    XenOperation.Debug.Log("Unplugging vif caused an exception:" + e);
                    throw;
                }
            }
            //　仮想ネットワークインタフェース(Vif) の削除
            XenAPI.VIF.destroy(Session, vifRef);
        }
        /// <summary>
        /// VifをVMに作る
        /// </summary>
        /// <param name="vmRef">vmの参照情報</param>
        /// <param name="netRef">ネットワークの参照情報</param>
        /// <param name="networkProfile">ネットワークプロファイル情報</param>
        private void createVIF(XenAPI.XenRef<XenAPI.VM> vmRef, XenAPI.XenRef<XenAPI.Network> netRef, NetworkProfile networkProfile)
        {
            // The VIF device number is IndexId minus 1: profile IndexId 1 becomes device "0" and
            // IndexId 3 becomes device "2".
            int location = networkProfile.IndexId - 1;

            // Fails when the VM already has a VIF on this device number, so creation never
            // replaces an existing NIC.
            if (!CheckAllowedDevice(vmRef, location))
            {
                throw new OperationException(string.Format(Resources.XEN_NIC_DEVICE_ALREADY_CONNECT, location));
            }

            // Only network, VM, device and MAC are set on the new VIF record; all other fields
            // keep the XenAPI class defaults.
            XenAPI.VIF vif = new XenAPI.VIF();

            vif.network = netRef;
            vif.VM = vmRef;
            vif.device = location.ToString();
            // The MAC is taken from the profile address as given.
            vif.MAC = networkProfile.Address;

            XenOperation.Trace.Log("Name:" + vif.device + " Location:" + location.ToString()
                + " MAC:" + networkProfile.Address + " vNW:" + networkProfile.ConnectedDevice);

            //Vifを作る
            XenAPI.XenRef<XenAPI.VIF> vifRef = XenAPI.VIF.create(Session, vif);

            //VMのパワー状態を取得
            XenAPI.vm_power_state powerState = GetPowerState(vmRef);
            // The power state is read after the VIF is created, so the plug decision uses the
            // state at that moment.
            XenOperation.Trace.Log("powerstate:" + powerState);
            // If the power state is not Running, do not plug the virtual network interface.
            if (powerState != XenAPI.vm_power_state.Running)
            {
                return;
            }

            //Vifのプラグを（物理的に）実行
            XenAPI.VIF.plug(Session, vifRef);
        }

        /// <summary>
        /// VMが持っているVifのデバイスを調べて、依頼のネットワークプロファイルのインデックスに一致するデバイスがあるかを調べる
        /// </summary>
        /// <param name="vmRef">VMの参照情報</param>
        /// <param name="location"></param>
        /// <returns></returns>
        private bool CheckAllowedDevice(XenAPI.XenRef<XenAPI.VM> vmRef, int location)
        {
            // The VM is re-read so that VIFs created earlier in the same UpdateNetwork loop are
            // counted.
            XenAPI.VM vm = Factory.VM.GetApi(vmRef);
            if (vm == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "VM"));
            }

            //VMが持っているVifのデバイスを調べる
            foreach (XenAPI.VIF vif in Factory.VIF.GetApiList(vm))
            {
                // VIFs whose device string is not numeric are ignored and never block the
                // requested location.
                int device_int = -1;
                //依頼のネットワークプロファイルのインデックスに一致するデバイスがあるかを調べる
                if (int.TryParse(vif.device, out device_int) && device_int == location)
                {
                    return false;
                }
            }
            // True means no existing VIF uses this device number.
            return true;
        }

        #endregion
        
        #region 属性変更処理(ディスク関連)

        /// <summary>
        /// ディスクの変更を行う
        /// </summary>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="target">XenAPIを用いて取得した変更中の仮想マシンの情報</param>
        private void UpdateStorage(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference)
        {
            // With no storage profiles nothing is done, and no host lookup is made.
            if (machineProfile.StorageProfiles == null || machineProfile.StorageProfiles.Count == 0)
            {
                return;
            }
            // The host is resolved once and shared by every AddUserDisk call below; GetHost throws
            // when it is missing.
            XenAPI.Host targetHost = null;
            targetHost = GetHost();

            // コントローラ指定のあるディスクを先に処理する
            foreach (var storageProfile in machineProfile.StorageProfiles)
            {
                // Profiles with an explicit controller go first, so their fixed positions are
                // taken before auto-assigned disks claim the lowest free device through
                // GetAllowedDevice.
                if (storageProfile.ControllerType != ControllerType.Unknown)
                {
                    DistributeStorageProfile(target, reference, targetHost, storageProfile);
                }
            }

            // The second pass handles profiles without a controller; each one gets the lowest free
            // device left after the first pass.
            foreach (var storageProfile in machineProfile.StorageProfiles)
            {
                if (storageProfile.ControllerType == ControllerType.Unknown)
                {
                    DistributeStorageProfile(target, reference, targetHost, storageProfile);
                }
            }
        }

        /// <summary>
        /// Dispatches one storage request, but only for profiles whose type has the vm_User bit.
        /// Creation adds a disk when Size is positive, Delete destroys the VDI, Disconnection
        /// destroys only the VBD, and Modify does nothing because PreCheck already required an
        /// unchanged size.
        /// </summary>
        private void DistributeStorageProfile(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference
        , XenAPI.Host host, StorageProfile storageProfile)
        {
            // This is a bitwise test, so any type containing the vm_User flag passes and vm_System
            // on its own is skipped.
            if((storageProfile.Type & StorageType.vm_User) != StorageType.vm_User )
            {
                return;
            }

            switch (storageProfile.Request)
            {
                // 作成
                case ProfileRequest.Creation:
                    // A Creation with Size 0 or less is skipped silently; PreCheck does not reject
                    // it.
                    if (storageProfile.Size > 0)
                    {
                        AddUserDisk(target, reference, host, storageProfile);
                    }
                    break;

                // 削除
                case ProfileRequest.Delete:
                    // true selects deleting the VDI, not just detaching it.
                    DestoryOrDisconnectDisk(target, reference, storageProfile, true);
                    break;

                // 変更は行わない
                case ProfileRequest.Modify:
                    // Sizes were already checked for equality in PreCheck, so a Modify request
                    // needs no action here.
                    break;

                // 切断
                case ProfileRequest.Disconnection:
                    // false keeps the VDI and removes only the VBD that links it to the VM.
                    DestoryOrDisconnectDisk(target, reference, storageProfile, false);
                    break;
            }
        }
        /// <summary>
        /// ユーザーディスクを追加する。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="reference"></param>
        /// <param name="host"></param>
        /// <param name="storageProfile"></param>
        protected void AddUserDisk(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference, XenAPI.Host host, StorageProfile storageProfile)
        {
            // An empty string means no device has been chosen yet; both branches below set it or
            // throw.
            string device = string.Empty;
            // 新規にディスクを作る場合は、デバイスの取得を行う。
            if (storageProfile.ControllerType == ControllerType.SCSI)
            {
                // With SCSI the requested Position becomes the userdevice number, and it fails if
                // a VDI already occupies that position.
                device = storageProfile.Position.ToString();

                // 指定したデバイスへのVDIのアタッチが可能であるかを確認する
                XenAPI.VDI checkAttachable = Factory.VDI.GetApiByUserdevice(target, storageProfile.Position);
                if (checkAttachable != null)
                {
                    // 確認を行った結果
                    // 指定したデバイスへのVDIのアタッチが不可能な場合、例外をスローして処理中断する。
                    throw new OperationException(
                              string.Format(Resources.XEN_VDI_ALREADY_EXISTS, this.VM.Name, storageProfile.Position));
                }
            }
            else
            {
                // Without an explicit controller, the lowest allowed device other than 0 is taken.
                // A null or empty result means no device is left.
                device = GetAllowedDevice(reference);
                if (device == null || device == string.Empty)
                {
                    // デバイスに空がない場合
                    throw new OperationException(string.Format(Resources.XEN_LOG_NOT_EMPTY_ALLOWED_DEVICE, this.VM.Name));
                }
            }

            // The SR is looked up by its name on the resolved host; the same check ran in
            // PreCheck, but it is repeated because that result was not kept.
            XenAPI.SR targetSR = Factory.SR.GetApiByName(host, storageProfile.Location);
            if (targetSR == null)
            {
                throw new OperationException(string.Format(Resources.DATASTORE_NOT_FOUND, storageProfile.Location, host.name_label));
            }
            // A reference is built from the SR's opaque_ref so it can be assigned to the new VDI
            // record.
            XenAPI.XenRef<XenAPI.SR> targetSRReference = new XenAPI.XenRef<XenAPI.SR>(targetSR.opaque_ref);

            //　VDIを作成
            XenAPI.VDI newVDI = createNewVDI(targetSRReference, storageProfile.Size);

            //　ユーザーディスク追加から跡が消えるようにログに出力しておく
            XenOperation.Debug.Log(string.Format("Create the user disk. -> SR:[{0}]", targetSR.name_label));

            //　ユーザーディスク(VDI)の作成
            XenAPI.XenRef<XenAPI.Task> asyncTask = XenAPI.VDI.async_create(Session, newVDI);

            //　タスクの状況(残量)を監視
            string GetWaitMessage;
            // A failed or timed-out VDI creation is wrapped in an OperationException whose message
            // names the SR, with the original exception as the inner exception.
            try
            {
                // WaitFor blocks until the creation task finishes, so the task result can be read
                // below.
                WaitFor(base.Manager, asyncTask, true);
            }
            catch (Exception e)
            {
                GetWaitMessage = string.Format("DataStore:[{0}]  Failed:[{1}]", targetSR.name_label, e.Message);
                throw new OperationException(GetWaitMessage, e);
            }

            //　 VDIの参照情報を取得
            XenAPI.XenRef<XenAPI.VDI> newVDIRef = Factory.VDI.GetReference(asyncTask);
            // The VDI object is kept to find its VBD again after the attach, when the VM is not
            // halted.
            XenAPI.VDI createVDI = Factory.VDI.GetApi(newVDIRef);
            //　タスクの削除
            DestoryTask(Session, asyncTask);

            //　VBDを作成
            XenAPI.VBD newVbd = Factory.VBD.CreateVBD(reference, newVDIRef, device);
            //　ユーザーディスクの仮想マシンへの接続
            try
            {
                //　ユーザーディスクを追加したことが分かるようにログを出力しておく。
                XenOperation.Debug.Log(string.Format("Attach the user disk. -> Target:[{0}] Device:[{1}]", this.VM.Name, device));
                // If attaching the new VDI fails, the freshly created VDI is destroyed so no
                // unattached disk is left behind. A failure of that cleanup is only logged, and
                // the attach exception is rethrown.
                WaitFor(XenAPI.VBD.async_create(Session, newVbd));
            }
            catch
            {
                XenOperation.Debug.Log(string.Format("It failed in attaching of user disk.  -> Target:[{0}]", this.VM.Name));
                XenOperation.Debug.Log("Delete the user disk.");
                try
                {
                    WaitFor(XenAPI.VDI.async_destroy(Session, newVDIRef));
                }
                catch
                {
                    XenOperation.Debug.Log("Failed in the deletion of the user disk. ");
                }
                throw;
            }

            // 電源状態を確認
            if (GetPowerState(reference) != XenAPI.vm_power_state.Halted)
            {
                // The VM is re-read by UUID because the VBD created above is not in the earlier
                // snapshot.
                target = Factory.VM.GetApi(target.uuid);

                // Looks up the VBD linking the VM to the new VDI. When none is found, nothing
                // further happens and no warning is raised.
                newVbd = Factory.VBD.GetApi(target, createVDI);

                // パワーがオンだった場合には、VBDプラグAPIを発行して。仮想マシンにユーザーディスクを再アタッチします。
                if (newVbd != null)
                {
                    // Hot-plug is attempted only when XenAPI lists plug among the VBD's allowed
                    // operations; otherwise a warning is recorded and the disk stays attached but
                    // unplugged until the VM restarts.
                    if (CheckVbdAllowedOperation(newVbd, XenAPI.vbd_operations.plug))
                    {
                        XenOperation.Debug.Log(string.Format("VM:[{0}] is not halted. Excute VBD-plug. -> target:[VM-device:{1}]", this.VM.Name, newVbd.userdevice));
                        WaitFor(XenAPI.VBD.async_plug(Session, newVbd.opaque_ref));
                    }
                    else
                    {
                        // プラグに失敗した場合には対象機器管理にホットプラグに失敗したという情報を登録します
                        base.NotifyMessage(EventHistoryLevel.Warn, Resources.XEN_LOG_CANNOT_HOT_PLUG, this.VM.Name);
                    }
                }
            }
        }

        /// <summary>
        /// VBD(ディスク)の操作チェック
        /// 引数で渡されたVBD(変更依頼が入っているディスク情報)に対して
        /// VBD(ディスク)の操作チェックであるであるか確認した結果を
        /// ブール値で返します。
        /// </summary>
        /// <param name="vbd">変更依頼が入っているディスク情報</param>
        /// <param name="checkOperation">Check operations issued by the specified API</param>
        /// <returns>ブール値</returns>
        private bool CheckVbdAllowedOperation(XenAPI.VBD vbd, XenAPI.vbd_operations checkOperation)
        {
            // 出力用の変数を定義してfalseを格納しておきます。
            bool checkVBdAllowedOperation = false;

            // 引数で渡されたVBD(ディスク)がnullだった場合はfalseを返します。
            if (vbd == null)
            {
                // A null VBD counts as "operation not allowed", so the callers never dereference
                // it.
                return checkVBdAllowedOperation;
            }

            // 渡されたVBDに対して、XenAPIの引数として渡された、VBDのAPIで
            // チェックしようとしている操作ができるかチェックするForEach文です。
            foreach (XenAPI.vbd_operations allowedOperation in vbd.allowed_operations)
            {
                // XenAPIで定義されているチェックしようとしている操作内容が見つかったら
                if (allowedOperation == checkOperation)
                {
                    // 出力変数にtrueを格納して、ループを抜けて、その値を返します。
                    checkVBdAllowedOperation = true;
                    break;
                }
            }

            // False unless checkOperation appears in allowed_operations; the loop stops at the
            // first match.
            return checkVBdAllowedOperation;
        }

        /// <summary>
        /// 仮想ディスクの作成情報を生成する
        /// </summary>
        /// <param name="srReference">作成するデータストアの参照情報</param>
        /// <param name="size">ディスクサイズ(単位 : Mb)</param>
        /// <returns>作成する仮想ディスクの情報</returns>
        private XenAPI.VDI createNewVDI(XenAPI.XenRef<XenAPI.SR> srReference, int size)
        {
            // Builds only the record for the new disk; nothing is created until VDI.async_create
            // is called with it. A size of 10240 MB gives a virtual_size of 10737418240 bytes.
            XenAPI.VDI newVdi = new XenAPI.VDI
            {
                name_label = "user-disk",
                virtual_size = size * 1024L * 1024L, //MegaBytes,
                type = XenAPI.vdi_type.user,
                SR = srReference
            };

            return newVdi;
        }

        /// <summary>
        /// 仮想マシンのデバイスにおいて割り当て可能なデバイスを取得し、
        /// 返す
        /// </summary>
        /// <param name="reference">XenServer上のリソースの参照情報</param>
        private string GetAllowedDevice(XenAPI.XenRef<XenAPI.VM> reference)
        {
            // An empty or null reference returns null, which AddUserDisk treats as "no free
            // device".
            if (reference == null || !XenApiUtility.IsNotEmptyReference(reference))
            {
                return null;
            }

            //　ゲストVMが見ることになる仮想化デバイスのリストを取得
            string[] devices = XenAPI.VM.get_allowed_VBD_devices(Session, reference);
            // The devices come back as strings, for example "1", "2", "3"; entries that cannot be
            // parsed as integers are skipped below.
            if (devices == null || devices.Length == 0)
            {
                return null;
            }

            List<int> deviceList = new List<int>();
            // 取得したデバイスが何番目のデバイスかを数値で表し出す。
            // (A:0番目、B:1番目、C:2番目、D:3番目)
            foreach (string rawDevice in devices)
            {
                try
                {
                    // int.Parse throws on non-numeric text; the empty catch drops that entry and
                    // keeps the numeric ones.
                    int device_int = int.Parse(rawDevice);
                    deviceList.Add(device_int);
                }
                catch
                {
                    // ただし数値による変換ができないときは無視する。
                }
            }


            // デバイスの数値の0はアサインできないので 0 の場合はリストから削除する。
            // できない理由は、アサインしようとするとException(VM/サーバ上)になり、仮想化マシンの
            // 起動を操作できなくなるため。
            deviceList.RemoveAll(device_int => device_int == 0);
            // For example, ["0", "2", "5"] becomes [2, 5] after removing 0, and "2" is returned if
            // it is within MaxDiskNumber.
            if (deviceList.Count == 0)  // 割り当て可能なデバイスがない場合
            {
                return null;
            }

            // Sorting puts the lowest free device first, so disks fill the lowest positions.
            deviceList.Sort();
            // When even the lowest free device is above MaxDiskNumber, an empty string is returned
            // instead of null; AddUserDisk treats both the same way.
            if (deviceList[0] > MaxDiskNumber)
            {
                return string.Empty;
            }
            return deviceList[0].ToString();
        }

        /// <summary>
        /// ディスクを破棄、又は切断する。
        /// </summary>
        /// <param name="target">XenAPIを用いて取得した変更中の仮想マシンの情報</param>
        /// <param name="reference">XenServer上のリソース</param>
        /// <param name="storageProfile">DB上から持って来たストレージでのプロファイル情報</param>
        /// <param name="delete">destroyメソッドを使うかどうか</param>
        private void DestoryOrDisconnectDisk(XenAPI.VM target, XenAPI.XenRef<XenAPI.VM> reference, StorageProfile storageProfile, bool delete)
        {
            // DB上から持って来たストレージでのプロファイル情報から、
            // VDIのuuidを変数uuidに格納します。
            string uuid = GetVdiUuidByStorageProfile(storageProfile);
            // 対象のVDIと、それを仮想マシンに接続しているVBDを取得する
            XenAPI.VDI disk = GetTargetDisk(uuid);
            // The VBD connecting this VM to the disk is required; a VDI that exists but is not
            // attached to this VM is an error.
            XenAPI.VBD vbd = Factory.VBD.GetApi(target, disk);
            // The message reuses the disk-not-found resource, with the UUID appended as the second
            // format argument.
            if (vbd == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_DISK + "  Disk-uuid:[{1}]", this.VM.Name, uuid));
            }

            // 電源状態を確認
            if (GetPowerState(reference) != XenAPI.vm_power_state.Halted && vbd.currently_attached)
            {
                // A VM that is not halted must first have an attached VBD unplugged. If XenAPI
                // does not allow unplug, the operation throws instead of destroying a plugged
                // disk.
                if (CheckVbdAllowedOperation(vbd, XenAPI.vbd_operations.unplug))
                {
                    XenOperation.Debug.Log(string.Format("VM:[{0}] is not halted. Excute VBD-unplug. -> VM-device:[{1}]", this.VM.Name, vbd.device));
                    WaitFor(XenAPI.VBD.async_unplug(Session, vbd.opaque_ref));
                }
                else
                {
                    throw new OperationException(string.Format(Resources.CANNOT_DISCONNECT_DISK, this.VM.Name, vbd.userdevice));
                }
            }
            XenOperation.Debug.Log(string.Format("Destroy(or Disconnect) the disk. -> VM:[{0}] disk-position:{1}  delete:{2}", this.VM.Name, storageProfile.Position, delete));

            // diskName and message are used only in the disconnection branch, for the
            // informational event.
            string diskName;
            string message;

            //ディスク切断の場合
            if (!delete)
            {
                // 切断するディスクのストレージ名を変数diskNameに格納します。
                diskName = Factory.VDI.GetStorageName(vbd);
                // A disconnection records an Information event with the storage name; when the
                // name cannot be found, no event is raised.
                if (diskName != null)
                {
                    // ディスク切断を行ったことを変数messageに格納します。
                    message = string.Format(Resources.VM_DISCONNECT_VDI, Machine.Name, diskName);
                    //  messageに格納したデータをログに出力します。
                    XenOperation.Debug.Log(message);
                    // 対象機器管理用DataBaseのアクティビティに
                    // メッセージを追加するようにメソッドNotifyMessageを呼び出しています。
                    base.NotifyMessage(EventHistoryLevel.Information, message);
                }
            }

            // Delete destroys the VDI itself, while disconnection destroys only the VBD and leaves
            // the VDI in its SR; both are waited on before returning.
            XenAPI.XenRef<XenAPI.Task> task = delete ? XenAPI.VDI.async_destroy(Session, disk.opaque_ref) : XenAPI.VBD.async_destroy(Session, vbd.opaque_ref);
            //タスクの完了まで待機
            WaitFor(task);
        }

        private XenAPI.VDI GetTargetDisk(string uuid)
        {
            // The lookup is by UUID; a missing VDI throws, so callers never receive null.
            XenAPI.VDI disk = Factory.VDI.GetApi(uuid);
            if (disk == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_DISK + "  Disk-uuid:[{1}]", this.VM.Name, uuid));
            }
            return disk;
        }
        /// <summary>
        /// StorageProfileの名前のプロパティからVDIのuuidを取得して、
        /// 返す
        /// </summary>
        /// <param name="storageProfile">DB上から持って来たストレージでのプロファイル情報</param>
        /// <returns>取得したVDIのUUID</returns>
        private string GetVdiUuidByStorageProfile(StorageProfile storageProfile)
        {
            // Names shorter than 36 characters are rejected, because the last 36 characters are
            // taken as the VDI UUID. 36 is the length of a standard hyphenated UUID string. A name
            // of "disk-" followed by a UUID yields just the UUID.
            if (string.IsNullOrEmpty(storageProfile.Name) || storageProfile.Name.Length < 36)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_DISK_NAME_INVALID, this.VM.Name, storageProfile.IndexId));
            }
            //　ディスク名の末尾36文字をuuidとして取り出す。
            string uuid = storageProfile.Name.Substring(storageProfile.Name.Length - 36);
            return uuid;
        }

        private XenAPI.Host GetHost()
        {
            // Used by CheckStorageProfile and UpdateStorage. PreCheck does the same lookup inline
            // but uses a different not-found message.
            ZenvoNor.Model.Machine selectedHost = SelectHost();
            XenAPI.Host host = Factory.Host.GetApi(selectedHost);
            if (host == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "host"));
            }

            return host;
        }
        #endregion
        #endregion
        
        #region メンバ変数
        /// <summary>
        /// 仮想マシン情報
        /// </summary>
        private ZenvoNor.Model.Machine vm;

        /// <summary>
        /// 実行要求プロファイル
        /// </summary>
        private MachineProfile machineProfile;

        /// <summary>
        /// サーバのバージョン
        /// </summary>
        protected System.Version productVersion = null;
        #endregion

        #region 定数
        /// <summary>
        /// タイムアウト値
        /// </summary>
        private static readonly string KEY_TIMEOUT = "ModifyTimeout";
        /// <summary>
        /// Argument order is attribute, target VM name, old value, new value; every update step's
        /// change log uses this format.
        /// </summary>
        private const string ModifyMessageFormat
            = "change {0}. -> Target:[{1}] old:{2}  new:{3}";

        // VM上のメモリサイズの最大値
        // 限界値 = 32 GB
        private static readonly long MAX_VM_MEMORY_SIZE = 32L * 1024L * 1024L * 1024L;
        
        // 新しいXenServerでの、VM上のメモリサイズの最大値 = 128 GB
        private static readonly long MAX_VM_MEMORY_SIZE_V60 = 128L * 1024L * 1024L * 1024L;
        #endregion
    }
}
