/*
 * Abstract base for operations that create a VMware virtual machine, holding the requested
 * machine, its profile, the target VM server and datastore, and the vSphere objects (created VM,
 * hosts, datastore, running task) that subclasses fill in. The constructor turns the machine
 * profile into builder models, and ReconfigVirtualMachineByMachineProfile later joins them with
 * specs built against the created VM and the destination host to reconfigure it. Name, UUID and
 * MAC duplicate checks compare against machine records read through DbUtil, and their WithLock
 * variants serialize on one shared monitor. WriteCMDB records the finished VM, while
 * CleanUpOperation rolls back by cancelling the task, powering off, removing replica disks and
 * deleting the VM, unless a same-name VM was adopted through RegisterDuplicateNameVm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Subclasses supply the managed status and subtype stamped onto the CMDB record, a locked CMDB
    /// write, and the VM deletion that rollback calls.
    /// </summary>
    public abstract class CreateBaseOperation : EntityOperation
    {
        /// <summary>
        /// CheckReplicaSnapshot searches the created VM's snapshots for this name, ignoring case,
        /// to recognise a protected replica.
        /// </summary>
        protected const string REPLICA_SNAPSHOT_NAME = ":Frozen-Replica";
        protected const string REPLICA_SNAPSHOT_DESCRIPTION = "Created for protecting the state of replica.";

        #region Member

        protected Machine vm;
        private MachineProfile machineProfile;
        protected ZenvoNor.Model.CustomProfile customProfile;
        protected Manager vmServerManager;
        protected Machine vmServerMachine;
        protected ZenvoNor.Model.DiskPartition datastore;

        /// <summary>
        /// Null until a subclass or RegisterDuplicateNameVm sets it; the UUID and MAC checks,
        /// WriteCMDB and reconfiguration dereference it, so they must run after it is set.
        /// CleanUpOperation may fill it from a successful task and sets it back to null once
        /// deletion succeeds.
        /// </summary>
        protected VirtualMachine createdVM;
        protected VirtualMachine masterVM;
        /// <summary>
        /// Must be set before ReconfigVirtualMachineByMachineProfile or
        /// CreateDstHostNetworkInfoObject, which both read recommended options or network info from
        /// it.
        /// </summary>
        protected HostSystem dstHost;
        protected HostSystem srcHost;
        protected Datastore ds;

        /// <summary>
        /// Built in the constructor from the profile models; the matching specs are attached later
        /// by SetConfigSpec during reconfiguration.
        /// </summary>
        internal VirtualMachineConfigSpecBuilder builder;
        internal ConfigSpecBuilderModel[] macheneProfileModels;
        internal ConfigSpecBuilderSpec[] macheneProfileSpecs;

        /// <summary>
        /// Last vSphere task started here; keeping it lets CleanUpOperation cancel it while running
        /// or queued, or take the VM from it once it has succeeded.
        /// </summary>
        protected Task task;
        /// <summary>
        /// Set by RegisterDuplicateNameVm; it makes CleanUpOperation skip all rollback and makes
        /// CheckReplicaSnapshot throw DuplicateNameException rather than OperationException.
        /// </summary>
        private bool CalledRegisterDuplicateNameVm = false;

        /// <summary>
        /// Holds the colliding record found by CheckDuplicateVmName, set just before the exception
        /// is thrown so a caller that catches it can still reach the record.
        /// </summary>
        protected Machine DuplicateNameMachine;

        /// <summary>
        /// Filled by CreateDstHostNetworkInfoObject from the destination host and all distributed
        /// switches and port groups.
        /// </summary>
        internal HostNetworkInfoObject dstNetoworkInfoObject;
        #endregion


        /// <summary>
        /// WriteCMDB assigns this value as the managed status of the converted model.
        /// </summary>
        protected abstract ManagedStatus MachineManagedstatus { get; }

        /// <summary>
        /// WriteCMDB ORs this into the subtype flags already set on the converted model instead of
        /// replacing them.
        /// </summary>
        protected abstract MachineSubType MachineMachineSubType { get; }

        protected abstract void WriteCMDBWithLock();

        /// <summary>
        /// CleanUpOperation calls this after powering the VM off and detaching replica-area disks.
        /// </summary>
        protected abstract void DeleteVMByCancel();

        #region Property

        public Machine VM
        {
            get { return vm; }
        }

        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        public ZenvoNor.Model.CustomProfile CustomProfile
        {
            get { return customProfile; }
        }

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public ZenvoNor.Model.DiskPartition Datastore
        {
            get { return datastore; }
        }
        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vm"></param>
        /// <param name="machineProfile"></param>
        /// <param name="customProfile"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        /// <param name="timeout"></param>
        public CreateBaseOperation(Manager manager, Machine vm, MachineProfile machineProfile, ZenvoNor.Model.CustomProfile customProfile,
                                   Manager vmServerManager, Machine vmServerMachine, ZenvoNor.Model.DiskPartition datastore, int timeout)
            : base(manager, timeout)
        {
            this.vm = vm;
            this.machineProfile = machineProfile;
            this.customProfile = customProfile;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
            this.createdVM = null;

            // The models are built at construction, before any VM exists, so ValidateArguments can
            // check the profile's parameters early; the builder receives only models here and gets
            // its specs during reconfiguration.
            this.macheneProfileModels = CreateBuilderModelByMachineProfile(this.vm, this.vmServerMachine, machineProfile, true);
            this.builder = new VirtualMachineConfigSpecBuilder(macheneProfileModels);
        }

        #region Virtual Machineの存在確認

        protected bool CheckDuplicateVmNameWithLock()
        {
            // The start time is taken before waiting on the monitor, so the value handed to
            // ExtendTimeout includes the time spent blocked on the lock.
            DateTime start = DateTime.Now;
            bool lockTaken = false;
            try
            {
                // The ref lockTaken form lets the finally block exit only when the lock was really
                // acquired; the UUID and MAC checks use the same VMwareMutex.Machine object, so
                // these checks never run at the same time as one another.
                System.Threading.Monitor.Enter(VMwareMutex.Machine, ref lockTaken);
                ExtendTimeout(start);
                return CheckDuplicateVmName();
            }
            finally
            {
                if (lockTaken) { System.Threading.Monitor.Exit(VMwareMutex.Machine); }
            }
        }

        /// <summary>
        /// VM Server配下に同じVM名がいないかどうかをチェックします。
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDuplicateVmName()
        {
            // Unlike the UUID and MAC checks, the list is read without the VM server filter
            // argument.
            List<Machine> machines = DbUtil.GetVirtualMachines(this.Manager);

            return CheckDuplicateVmName(machines);
        }

        protected virtual bool CheckDuplicateVmName(List<Machine> machines)
        {
            // Names match ignoring case, so "Web01" collides with "web01"; the method never
            // returns true, it either returns false or throws on the first match.
            foreach (Machine target in machines)
            {
                if (String.Compare(target.Name, this.VM.Name, true) == 0)
                {
                    this.DuplicateNameMachine = target;
                    string message = String.Format(Resource.DuplicateVMName, this.VM.Name);
                    throw new DuplicateNameException(message);
                }
            }
            return false;
        }

        protected virtual bool CheckDuplicateVmNameByVC(Connection conn, Machine target)
        {
            // Asks the vCenter connection for a VM with the target's name; any hit throws, so a
            // false result means no VM of that name was found there.
            VirtualMachine duplicatedVm = VirtualMachine.FindByName(conn, target.Name);

            if (duplicatedVm != null)
            {
                string message = String.Format(Resource.DuplicateVMName, target.Name);
                throw new DuplicateNameException(message);
            }
            return false;
        }

        protected void CheckDuplicateUuidWithLock()
        {
            DateTime start = DateTime.Now;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(VMwareMutex.Machine, ref lockTaken);
                ExtendTimeout(start);
                CheckDuplicateUuid();
            }
            finally
            {
                if (lockTaken) { System.Threading.Monitor.Exit(VMwareMutex.Machine); }
            }
        }

        /// <summary>
        /// VM Server配下に同じUUIDがいないかどうかをチェックします。
        /// </summary>
        protected virtual void CheckDuplicateUuid()
        {
            // Only machines under VMServerManager are read, so UUIDs are checked within that VM
            // server's scope.
            List<Machine> machines = DbUtil.GetVirtualMachines(this.Manager, new Manager[] { this.VMServerManager });

            CheckDuplicateUuid(machines);
        }

        protected virtual void CheckDuplicateUuid(List<Machine> machines)
        {
            // createdVM must already be set, because its Uuid is read on every pass of the loop;
            // the first match throws AddressConflictException.
            foreach (Machine target in machines)
            {
                // StringのUUIDとGuid.ToString()で比較する
                // UUIDをGUIDに変換した場合、アルファベットが大文字となった変換文字列が返される
                if (String.Compare(target.Uuid.ToString(), this.createdVM.Uuid, true) == 0)
                {
                    throw new AddressConflictException(string.Format(Resource.DuplicateUuid, createdVM.Uuid));
                }
            }
        }

        protected void CheckDuplicateMacAddressWithLock()
        {
            DateTime start = DateTime.Now;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(VMwareMutex.Machine, ref lockTaken);
                ExtendTimeout(start);
                CheckDuplicateMacAddress();
            }
            finally
            {
                if (lockTaken) { System.Threading.Monitor.Exit(VMwareMutex.Machine); }
            }
        }

        /// <summary>
        /// VM Server配下に同じMACアドレスを割り当てているVMがいないかを検査します
        /// </summary>
        protected virtual void CheckDuplicateMacAddress()
        {
            List<Machine> machines = DbUtil.GetVirtualMachines(this.Manager, new Manager[] { this.VMServerManager });

            CheckDuplicateMacAddress(machines);
        }

        protected virtual void CheckDuplicateMacAddress(List<Machine> machines)
        {
            // NIC parts of every machine are gathered into one list first, then each vNIC of the
            // created VM is checked against the whole list, so a clash with any machine throws on
            // the first conflicting address.
            List<Parts> nics = new List<Parts>();
            foreach (Machine m in machines)
            {
                List<Parts> target = DbUtil.GetPartsByType(m, PartsType.NIC);
                nics.AddRange(target);
            }

            VirtualEthernetCard[] vnics = createdVM.GetNicDeviceInfo();
            foreach (VirtualEthernetCard nic in vnics)
            {
                // The comparison ignores case, so "00:50:56:AA:BB:CC" on record matches
                // "00:50:56:aa:bb:cc" on the vNIC.
                if (nics.Exists(target => { return String.Compare(target.Address, nic.macAddress, true) == 0; }))
                {
                    throw new AddressConflictException(string.Format(Resource.DuplicateMacAddress, nic.macAddress));
                }
            }
        }

        /// <summary>
        /// Reads the machine list once and reuses it for both checks, and takes no lock itself;
        /// callers needing serialization must hold VMwareMutex.Machine.
        /// </summary>
        protected virtual void CheckDuplicateUuidAndMac()
        {
            List<Machine> machines = DbUtil.GetVirtualMachines(this.Manager, new Manager[] { this.VMServerManager });

            CheckDuplicateUuid(machines);

            CheckDuplicateMacAddress(machines);
        }
        #endregion

        #region ValidationCheck

        /// <summary>
        /// Checks run in order: empty name, then length, then the builder's model parameters in
        /// exception mode, so the first failure throws and later checks do not run.
        /// </summary>
        protected virtual void ValidateArguments()
        {
            // Check vmName entered
            if (string.IsNullOrEmpty(this.VM.Name))
            {
                VMwareOperation.Trace.Log(Resource.VMNameNotPresent);
                throw new ArgumentException(Resource.VMNameNotPresent);
            }

            // Check vmName length
            if (this.VM.Name.Length > 80)
            {
                string message = string.Format(Resource.VMNameTooLong, this.VM.Name);
                VMwareOperation.Trace.Log(message);
                throw new ArgumentException(message);
            }

            builder.ValidateModelParams(ErrorProcessType.Exception);
            VMwareOperation.Trace.Log("ok : ");
        }
        #endregion

        #region CMDB登録（LITHIUMADD MCUSTOM ADDITEM ADD）
        /// <summary>
        /// CMDBに登録します。
        /// </summary>
        protected virtual void WriteCMDB()
        {
            // Refresh and scan run before Convert so the CMDB record reflects the VM's current
            // host, name and devices.
            createdVM.RefreshAll();
            createdVM.Scan();
            VMwareOperation.Trace.Log("HostName : " + createdVM.HostName + ",VMName : " + createdVM.Name);
            VMwareVirtualMachine v = VMwareVirtualMachine.Convert(createdVM, true);

            //管理状態、DBで待てない情報
            v.Model.ManagedStatus = this.MachineManagedstatus;   // 管理対象状態
            // ORing keeps whatever subtype flags Convert set and adds the operation's own subtype.
            v.Model.MachineSubType = v.Model.MachineSubType | this.MachineMachineSubType; // サブタイプ

            CmdbUtility.CreateVM(v, this.Manager, this.VMServerManager, new NotifyMessageDelegate(base.NotifyMessage));

            // 高信頼性関連のパーツ情報を更新
            vm = v.Model;
            FinalizeCPList(vm.Identifier);
            // CP情報もDBに
            DbUtil.UpdateVmCPList(vm.Identifier, DetectedCPList);

        }

        protected override void CleanUpOperation()
        {
            #region LITHIUMADD MCUSTOM ADDITEM UPD

            #region LITHIUMADD MCUSTOM ADDITEM ADD

                            // VM登録エラー発生時にDBに同名VMが登録されているためロールバックしないようにフラグ制御
            if (this.CalledRegisterDuplicateNameVm)
            {
                return;
            }

            #endregion

            // The timeout is extended before rollback so the cancel, power-off and delete steps
            // have time to finish.
            this.ExtendTimeout(300);
            if (task != null)
            {
                try
                {
                    // The state is read once; the task is cancelled only when vSphere reports it
                    // cancelable and it is running or queued, while a task that already succeeded
                    // has created a VM, which is adopted into createdVM so the block below deletes
                    // it.
                    TaskInfoState status = task.RefreshState();
                    if (task.RefreshCancelable())
                    {
                        if (status == TaskInfoState.running || status == TaskInfoState.queued)
                        {
                            task.Cancel();
                        }
                    }

                    if(status == TaskInfoState.success)
                    {
                        try
                        {
                            this.createdVM = task.GetVirtualMachineResult();
                        }
                        catch (Exception ex)
                        {
                            //失敗した方が良い
                            string message = string.Format(Resource.RollbackFailed, ex.Message);
                            // Failing to read the task result is only logged, not sent to
                            // NotifyMessage; createdVM keeps its previous value.
                            VMwareOperation.Trace.Log(message);
                        }                        
                    }
                }
                catch (Exception ex)
                {
                    // ロールバックに失敗 = 初期作成が出来ていないVMがあるということ
                    String message = String.Format(Resource.RollbackFailed, ex.Message);
                    // Task errors are reported but do not stop the deletion step that follows.
                    base.NotifyMessage(message);
                    VMwareOperation.Trace.Log(message);
                }
            }
            #region LITHIUMADD MCUSTOM ADDITEM ADD

            // Runs whether createdVM came from the subclass or from the finished task above.
            if (createdVM != null)
            {
                try
                {
                    // Powered onだったら電源を切ってから削除する
                    if (this.createdVM.RefreshPowerState() == VirtualMachinePowerState.poweredOn)
                    {
                        WaitFor(createdVM.PowerOff(),ExpectedPowerOff);
                    }
                    // Replica-area disks are detached first, so deleting the VM afterwards does
                    // not remove their files along with it.
                    RemoveExistDisk();

                    DeleteVMByCancel();

                    // Cleared only when every step succeeds; on failure createdVM keeps its value
                    // and the error goes to both the notifier and the trace.
                    createdVM = null;
                }
                catch (Exception ex)
                {
                    // ロールバックに失敗 = 初期作成が出来ていないVMがあるということ
                    String message = String.Format(Resource.RollbackFailed, ex.Message);
                    base.NotifyMessage(message);
                    VMwareOperation.Trace.Log(message);
                }
            }
            
            #endregion LITHIUMADD MCUSTOM ADDITEM ADD
            #endregion LITHIUMADD MCUSTOM ADDITEM UPD
        }

        private void RemoveExistDisk()
        {
                        // Without a system storage profile model there is no replica disk to look
                        // for.
                        if (SystemStorageProfleModel == null)
            {
                return;
            }
            StorageProfile sys = SystemStorageProfleModel.GetFirstSystemStorageProfile();
            StorageProfile[] exts = SystemStorageProfleModel.GetAllExtendedStorageProfiles();
            createdVM.RefreshAll();
            // From the disks returned by GetVirtualDevicesWithoutSnapshot, keeps each one whose
            // backing file path matches the system profile or any extended profile under
            // IsMatchDiskName.
            VirtualDisk[] disks = createdVM.GetVirtualDevicesWithoutSnapshot<VirtualDisk>()
                                    .Where(d =>
                                    {
                                        string filePath = VirtualDiskObject.GetDeviceFileName(d);
                                        if (this.IsMatchDiskName(filePath, sys))
                                        {
                                            return true;
                                        }
                                        foreach (StorageProfile p in exts)
                                        {
                                            if (this.IsMatchDiskName(filePath,p))
                                            {
                                                return true;
                                            }
                                        }
                                        return false;
                                    }).ToArray();
            // When nothing matched, no removal task is started.
            if (disks.Length == 0)
            {
                return;
            }
            this.RemoveExistDiskImpl(disks);
        }

        /// <summary>
        /// Virtual so a subclass can change how the matched disks are removed; the default waits
        /// for the removal task.
        /// </summary>
        protected virtual void RemoveExistDiskImpl(VirtualDisk[] disks)
        {
            WaitFor(createdVM.RemoveDisk(disks));
        }

        private bool IsMatchDiskName(string filePath, StorageProfile profile)
        {
            if (profile == null)
            {
                return false;
            }
            // Profiles requesting anything other than the frozen replica area never match, so
            // their disks stay attached.
            if (profile.Request != ProfileRequest.Neoptune_Frozen_Replica)
            {
                return false;//ドライブレプリカの確保領域以外は消さない
            }
            // The path comparison is exact and case-sensitive, unlike the name checks elsewhere
            // here.
            return String.Compare(filePath, profile.GetRequestedFilePath()) == 0;
        }
        #endregion

        /// <summary>
        /// xmlで記述されたHardware情報で、VMを再構成します。
        /// </summary>
        /// <param name="errorType"></param>
        protected void ReconfigVirtualMachineByMachineProfile(ErrorProcessType errorType)
        {
            //利用可能な仮想マシンハードウェアのバージョン一覧の取得
            RecommendedReconfigOption recommended;
            // The recommended options are shared by the builder specs and every SetCustom call
            // below, so all of them target the same hardware version.
            recommended = createdVM.GetRecommendedGuestConfigOption(this.dstHost);

            //ビルダのガワをつくるため、ベースを作成する
            List<ConfigSpecBuilderSpec> specs = new List<ConfigSpecBuilderSpec>(CreateBuilderSpecByMachineProfile(machineProfile, dstHost, createdVM, ds, recommended, true));

            //システムディスクリサイズ用のスペックを使用中の場合は
            if (this.machineProfile != null && machineProfile.StorageProfiles != null && machineProfile.StorageProfiles.Count != 0)
            {
                specs.Add(new SystemDiskChangeSizeAndDiskModeConfigBuilderSpec(new VMwareOperation.NotifyMessageMethod(NotifyMessage), this.dstHost, this.createdVM, recommended));
            }

            this.macheneProfileSpecs = specs.ToArray();

            builder.SetConfigSpec(this.macheneProfileSpecs);
            // Spec parameters are validated in warning mode, so invalid values do not throw at
            // this point.
            this.builder.ValidateSpecParams(ErrorProcessType.Warning);
            //作成したガワにconfigを詰める
            VirtualMachineConfigSpec spec = this.builder.CreateVmConfigSpec();

            SetCustomHwFirmware(ref spec, this.machineProfile, createdVM, recommended);
            SetCustomVcpuCoresPerSocket(ref spec, this.machineProfile, createdVM, recommended);

            //対応しているバージョンならnicのカスタムプロパティのカスタムを設定
            SetCustomVnicDevice(ref spec, this.machineProfile, createdVM, recommended,true);

            //対応しているバージョンならscsiデバイスのカスタムプロパティのカスタムを設定
            SetCustomVscsiDevice(ref spec, this.machineProfile, createdVM, recommended);


            InheritOneTimeCustomProperty(this.machineProfile);

            // When no spec is produced the method returns here, after the one-time custom
            // properties were inherited but before disk inflation and traffic shaping.
            if (spec == null)
            {
                //スペックが存在しなかったら抜ける
                return;
            }

            string message = string.Format(Resource.NicConfigStartMessage, this.vm.Name);
            VMwareLogger.Trace1.Log(message);
            NotifyMessage(message);

            // Warning mode logs and swallows a reconfigure failure and goes on; Exception mode
            // lets it propagate; any other errorType skips the Reconfig call but still runs the
            // steps after it.
            if (object.Equals(errorType, ErrorProcessType.Warning))
            {
                try
                {
                    // The task is stored before waiting, so if the wait is interrupted
                    // CleanUpOperation can still cancel it.
                    this.task = createdVM.Reconfig(spec);
                    WaitFor(this.task);
                }
                catch (Exception e)
                {
                    VMwareOperation.Trace.Log(e.Message);
                }
            }
            else if (object.Equals(errorType, ErrorProcessType.Exception))
            {
                this.task = createdVM.Reconfig(spec);
                WaitFor(this.task);
            }

#region LITHIUMADD MCUSTOM ADDITEM ADD
            InflateVirtualDisk(this.builder);

            // NIC TrafficShaping
            NetworkDeviceConfigBuilderModel networkConfigModel
                = this.builder.ModelSpecs.FirstOrDefault(s => s is NetworkDeviceConfigBuilderModel) as NetworkDeviceConfigBuilderModel;
            // Traffic shaping is applied only when the network model exists and passed validation,
            // mapping each DV port connection of the created VM to its network profile.
            if (networkConfigModel != null && networkConfigModel.SuccessValidate)
            {
                Dictionary<DistributedVirtualSwitchPortConnection, ZenvoNor.Model.NetworkProfile> list
                    = this.CreateTrafficShapingMapping(this.createdVM, networkConfigModel);
                this.UpdateDvPortTrafficShaping(this.createdVM.Conn, list);
            }
#endregion

            // cpu情報は作成時と異なるので削除、次に取得要求があれば新しい情報を保持
            this.createdVM.RefreshAll();
        }

        #region Duplicate Name VMに関する処理

        # region (LITHIUMADD INHRET MCUSTOM ADDITEM ADD)  CreateDuplicateVmOperation から持ってきたメソッド
        protected void RegisterDuplicateNameVm(Connection conn, Manager manager, Machine machine, bool checkedVMServer, ZenvoNor.Model.DiskPartition datastore, bool checkDatastore)
        {
            //フラグを有効にする
            this.CalledRegisterDuplicateNameVm = true;
            // The flag is set before any check, so even when a check below throws,
            // CleanUpOperation leaves the found VM untouched.
            this.createdVM = FindVirtualMachine(conn,VM);
            this.createdVM.RefreshAll(); // UUID取得のため
            
            //uuidでm_machineマスタ上にある物を探す
            Machine foundByUuidRecord = DbUtil.GetMachineByUuid(this.createdVM.GetUuid());
            if (ObjectExtension.IsNotNull(foundByUuidRecord))
            {
                if (DbUtil.IsMasterMachine(foundByUuidRecord) || DbUtil.IsReplicaVirtualMachine(foundByUuidRecord))
                {
                    //マシンマスタに登録されているVMであった場合
                    string message = String.Format(Resource.DuplicateVMName, foundByUuidRecord.Name);
                    throw new DuplicateNameException(message);
                }
            }
            HostSystem host = this.createdVM.GetAssociatedHost();
            host.RefreshName();
            // With checkedVMServer true and both manager and machine given, the VM's host must
            // equal the machine name, ignoring case, or the operation fails.
            if (checkedVMServer == true && manager != null && machine != null)
            {
                if (String.Compare(host.Name, machine.Name, true) != 0)
                {
                    throw new OperationException(string.Format(Resource.FoundVmOnNotVMS, VM.Name, machine.Name));
                }
            }

            if (checkDatastore == true && datastore != null)
            {
                this.createdVM.RefreshConfigFile();
                // The first element of the VM path is compared with the datastore name, ignoring
                // case.
                String[] dsPath = this.createdVM.GetVmPathName();
                if (String.Compare(dsPath[0], datastore.Name, true) != 0)
                {
                    throw new OperationException(string.Format(Resource.FoundVmOnNotDatastore, VM.Name,  datastore.Name));
                }
            }
            //所属するホストシステムが異なる場合はvmsの登録が完了しているものとして扱う。
            if (machine != null && String.Compare(host.Name, machine.Name, true) != 0)
            {
                {
                    Manager fdvsManager = null;
                    List<Machine> vmsList = DbUtil.GetVmsMachines(this.Manager);
                    Machine vmsMachine = vmsList.Find(target => { return String.Compare(host.Name, target.Name, true) == 0; });
                    if (vmsMachine != null)
                    {
                        fdvsManager = DbUtil.GetInstalledManager(vmsMachine);
                    }
                    if (fdvsManager != null && vmsMachine != null)
                    {
                        this.vmServerManager = fdvsManager;//FDVSを保管場所として、FDVS配下に配置することで停止時の一斉処理の漏れがないようにする
                        this.vmServerMachine = vmsMachine;
                    }
                }
            }
        }

        # endregion
        /// <summary>
        /// コピー元のスナップショットの検証
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="IsRoot"></param>
        /// <returns></returns>
        protected bool CheckReplicaSnapshot(Connection conn, bool IsRoot)
        {
            //スナップショットの検査
            if (createdVM.Snapshot == null)
            {
                return false;
            }
            VirtualMachineSnapshotObject[] snapshotObjects = VirtualMachineSnapshotObject.CreateSnapshotObject(conn, createdVM.Snapshot);
            if (snapshotObjects == null || snapshotObjects.Length == 0)
            {
                return false;
            }

            //Frozen-Replicaが存在しているか
            VirtualMachineSnapshotObject snapshot = Array.Find(snapshotObjects, target => { return String.Compare(REPLICA_SNAPSHOT_NAME, target.Name, true) == 0; });
            if (snapshot != null)
            {
                // With IsRoot set, a frozen replica that is not the first snapshot object only
                // produces a warning; the method still returns true.
                if (IsRoot && !snapshotObjects[0].Snapshot.MorEquals(snapshot.Snapshot.Self))
                {
                    //スナップショットの根がFrozen-Replicaでない時は警告
                    //基本はならない
                    NotifyMessage(Resource.RootSnapshotNotMatch, snapshotObjects[0].Name);
                }
                return true;
            }
            else if (this.CalledRegisterDuplicateNameVm)
            {
                //保管場所に同名VMゴミが残っていた

                throw new DuplicateNameException(String.Format(Resource.SnapshotNotFoundWithName, REPLICA_SNAPSHOT_NAME));
            }
            else
            {
                //他のホストのゴミが残っていた場合。。。ほんとはありえない
                throw new OperationException(String.Format(Resource.SnapshotNotFoundWithName, REPLICA_SNAPSHOT_NAME));
            }
        }

        protected bool CheckSameBaseNameReplica(Machine BaseVM)
        {
            // Only machine names starting with "Replica-" are considered; anything else, including
            // null, returns false.
            if (BaseVM == null || string.IsNullOrEmpty(BaseVM.Name) || !BaseVM.Name.StartsWith("Replica-"))
            {
                return false;
            }
            // For a BaseVM named "Replica-A" the prefix is "Replica-A-cache-", so
            // "Replica-A-cache-3" qualifies, "Replica-A-cache-x" fails the number parse, and
            // "Replica-A-cache-" fails the length check.
            string ReplicaPrefix = String.Format("{0}-cache-",BaseVM.Name);
            List<Machine> candidate = new List<Machine>();
            foreach (Machine m in DbUtil.GetVirtualMachines(this.Manager))
            {
                // When a Datastore is set, machines whose location differs, ignoring case, are
                // skipped; with no Datastore every location qualifies.
                if (this.Datastore != null && 
                    String.Compare(m.Location, Datastore.Name, true) != 0)
                {
                    //保管場所が異なるなら、そもそもコリジョンしない
                    continue;
                }
                if (m.Name.Length<=ReplicaPrefix.Length || !m.Name.StartsWith(ReplicaPrefix))
                {
                    continue;
                }
                // Replace removes every occurrence of the prefix, and the rest must parse with
                // int.TryParse for the machine to be a candidate.
                string surfix = m.Name.Replace(ReplicaPrefix, "");
                int num = 0;

                // surfixが数値に変換できない
                if(!int.TryParse(surfix,out num))
                {
                    continue;
                }
                candidate.Add(m);
            }
            if (candidate.Count==0)
            {
                return false;
            }
            // The first candidate in the order DbUtil returned replaces vm, changing the VM
            // property for the rest of the operation.
            this.vm = candidate[0];
            return true;
        }

        protected void CreateDstHostNetworkInfoObject(Connection conn)
        {
            // All distributed switches and port groups go into one pack and are refreshed together
            // in a single RefreshAll before the destination host builds its network info from
            // them.
            ManagedObjectPack mop = new ManagedObjectPack(conn);
            DistributedVirtualSwitchBase[] vdsArray = DistributedVirtualSwitchBase.FindAll(conn);

            Array.ForEach(vdsArray, mop.Add);
            #region LITHIUMADD MCUSTOM ADDITEM ADD
            DistributedVirtualPortgroup[] dvpgArray = DistributedVirtualPortgroup.FindAll(conn);

            Array.ForEach(dvpgArray, mop.Add);
            mop.RefreshAll();

            this.dstNetoworkInfoObject = this.dstHost.GetHostNetworkInfoObject(vdsArray, dvpgArray);
            #endregion
        }
        #endregion

    }
}
