/*
 * Creates an empty virtual machine on a VM server from a MachineProfile, can attach ISO or floppy
 * image files, and moves the new machine through execute statuses. Lock registers the server
 * definition and the image files as lock targets. Invoke validates the parameters, passes the
 * server, datastore and VM to CheckDestinationAsLocked, and reloads the server and files. It then
 * adds image-file drives to the profile, runs the CreateEmptyVM operation with one possible retry,
 * and locks the new VM. Finally it sets Setup, the cost, maintenance when needed, the access
 * history and Finish. Every parameter is read on demand from PartsParams, and the created machine
 * is published under the instanceVM key.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    #region CreateEmptyVirtualMachine

    /// <summary>
    /// 仮想マシンを作成するためのパートです。<br />
    /// 空のマシンを作成する。<br />
    /// </summary>
    [Accessible]
    public class CreateEmptyVirtualMachine : CreateVirtualMachineBase
    {
        /// <summary>
        /// 使用する物理マシンを指定するパラメータキー文字列です。
        /// </summary>
        public const string TARGET_VM = "vm";

        /// <summary>
        /// サーバ定義を指定するパラメータキー文字列です。
        /// </summary>
        public const string SERVER_DEFINITION = "serverdefinition";

        /// <summary>
        /// VM 作成先の VM サーバを指定するパラメータキー文字列です。
        /// </summary>
        public const string TARGET_VMS = "vmServerManager";

        /// <summary>
        /// データストアを指定するパラメータキー文字列です。
        /// </summary>
        public const string TARGET_DATASTORE = "datastore";

        /// <summary>
        /// 作成したインスタンス VM を取り出すための返却値用パラメータキー文字列です。
        /// </summary>
        public const string INSTANCE_VM = "instanceVM";

        /// <summary>
        /// 代替物理マシン名を指定するパラメータキー文字列です。<br />
        /// ［仮想マシンを作成(CreateVirtualMachine)］ Ver3.0.0現在、仮想マシン名に、物理マシン名を使用しているため、<br />
        /// 仮想マシン名称重複エラー発生時に、リトライするための代替物理マシン名を指定する。
        /// </summary>
        public const string ALTERNATIVE_VMNAME = "alternative_vmname";

        /// <summary>
        /// サーバグループを指定するパラメータキー文字列です。
        /// </summary>
        public const string SERVER_GROUP = "serverGroup";

        /// <summary>
        /// MachineProfile を指定するパラメータキー文字列です。
        /// この MachineProfile を元に VM に対して CreateVM する。
        /// </summary>
        public const string MACHINE_PROFILE = "machineProfile";

        /// <summary>
        /// OS 名称情報を指定するパラメータキー文字列です。
        /// </summary>
        public const string OS_NAME_INFO = "osNameInfo";

        /// <summary>
        /// ファイルパスを指定するパラメータキー文字列です。
        /// </summary>
        public const string IMAGE_FILES = "imageFiles";

        // CreateVirtualMachineBase が 3000 を使用しているので 2901 を使用する。
        private const int CRATEEMPTYVM_EVENTID = 2901;

        /// <summary>
        /// Each of these properties reads PartsParams on every access and casts with as, so a value
        /// of the wrong type shows up as null. The vm object returned here is the one
        /// CreateVirtualMachine renames on a duplicate-name retry.
        /// </summary>
        private Machine vm
        {
            get { return this.PartsParams[TARGET_VM] as Machine; }
        }

        private ServerDefinition serverDefinition
        {
            get { return this.PartsParams[SERVER_DEFINITION] as ServerDefinition; }
        }

        private Manager vmServerManager
        {
            get { return this.PartsParams[TARGET_VMS] as Manager; }
        }

        private DiskPartition datastore
        {
            get { return this.PartsParams[TARGET_DATASTORE] as DiskPartition; }
        }

        /// <summary>
        /// Reads the INSTANCE_VM key, which is the same key that CreateVirtualMachine and Invoke
        /// pass to SetReturnValue for the created machine.
        /// </summary>
        private Machine instanceVM
        {
            get { return this.PartsParams[INSTANCE_VM] as Machine; }
        }

        private string alternativeVmname
        {
            get { return this.PartsParams[ALTERNATIVE_VMNAME] as string; }
        }

        private ServerGroup serverGroup
        {
            get { return this.PartsParams[SERVER_GROUP] as ServerGroup; }
        }

        private MachineProfile machineProfile
        {
            get { return this.PartsParams[MACHINE_PROFILE] as MachineProfile; }
        }

        private OsNameInformation osNameInfo
        {
            get { return this.PartsParams[OS_NAME_INFO] as OsNameInformation; }
        }

        private DatastoreFile[] imageFiles
        {
            get { return this.PartsParams[IMAGE_FILES] as DatastoreFile[]; }
        }

        /// <summary>
        /// 新規VM作成パートのインスタンスが初期化されます。
        /// </summary>
        public CreateEmptyVirtualMachine()
        {
            #region Partに渡されるパラメータ定義

            // Declares the accepted keys and their types. Only TARGET_VM's description below is
            // built with the extra true argument.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VM, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER_DEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VMS, typeof(Manager)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_DATASTORE, typeof(DiskPartition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(INSTANCE_VM, typeof(Machine)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ALTERNATIVE_VMNAME, typeof(String)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(SERVER_GROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(MACHINE_PROFILE, typeof(MachineProfile)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(OS_NAME_INFO, typeof(OsNameInformation)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(IMAGE_FILES, typeof(DatastoreFile[])));

            this.PartsParamsDescription.Add(TARGET_VM,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_TARGET_VM, true));
            this.PartsParamsDescription.Add(SERVER_DEFINITION,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_SERVER_DEFINITION));
            this.PartsParamsDescription.Add(TARGET_VMS,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_TARGET_VMS));
            this.PartsParamsDescription.Add(TARGET_DATASTORE,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_TARGET_DATASTORE));
            this.PartsParamsDescription.Add(INSTANCE_VM,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_INSTANCE_VM));
            this.PartsParamsDescription.Add(ALTERNATIVE_VMNAME,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_ALTERNATIVE_VMNAME));
            this.PartsParamsDescription.Add(SERVER_GROUP,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_SERVER_GROUP));
            this.PartsParamsDescription.Add(MACHINE_PROFILE,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_MACHINEPROFILE));
            this.PartsParamsDescription.Add(OS_NAME_INFO,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_OSNAME));
            this.PartsParamsDescription.Add(IMAGE_FILES,
                new ParamsDescription( Resource.CreateEmptyVirtualMachine_Param_IMAGE_FILES));
            #endregion
            // パートの説明をセットする。
            this.PartsDescription = Resource.CreateEmptyVirtualMachine_PartsDescription;
            this.EventStart = 3072;
            this.EventEnd = 3073;
            this.EventCancel = 3074;
            this.EventError = 3075;
        }

        #region API

        /// <summary>
        /// サーバ定義とイメージファイルをロック対象に登録してロックします。
        /// </summary>
        public override void Lock()
        {
            // The server definition is locked for IP number use, and each image file is locked for
            // an internal task. Files whose Identifier is Guid.Empty are left out, just as Reload
            // skips them.
            if (serverDefinition != null)
            {
                LockTarget.AddLockTargetId(serverDefinition.Identifier, LockAction.UseIpNumber, true);
            }

            if(imageFiles != null)
            {
                foreach(DatastoreFile imageFile in imageFiles)
                {
                    if(imageFile.Identifier != Guid.Empty)
                    {
                        LockTarget.AddLockTargetId(imageFile.Identifier, LockAction.InternalTask, true);
                    }
                }
            }

            base.Lock();
        }

        /// <summary>
        /// 仮想マシン（インスタンス VM）を空のまま作成を行います。
        /// </summary>
        public override void Invoke()
        {
            // Order matters here. Parameters are validated before anything reads them, the
            // destination lock is checked before reloading, and the profile is completed before
            // the create operation uses it.
            this.ValidateParameter();

            // Uses the same event ID as the event log entry written by ValidateParameter.
            CheckDestinationLock();

            //ロックがかかっているVMSサーバから再取得する。
            Reload();

            //MachineProfileにネットワーク帯域制御量をセットする
            CreateMachineProfile();

            // VM を作成する。
            this.CreateVirtualMachine();

            // 作成された VM にロックをかける。
            LockCreatedVm();

            // VM を実行状態にする。
            Machine machine = null;
            // Each step is given the machine returned by the previous one, so later updates start
            // from the copy just written rather than the parameter object.
            try
            {
                // 新規 VM を Setup 状態（実行中）にし、支払額を設定し、参照日時をセットする。
                machine = this.SetExecuteStatus(this.instanceVM, ExecuteStatus.Setup);
                // The cost comes from the profile's ComputerSystemProfile, which ValidateParameter
                // has already checked for null.
                machine = this.SetMachineCost(machine.Identifier, this.machineProfile.ComputerSystemProfile.Cost);

                // 作成した IbVmDisk に ExistDisk がなければメンテナンスにする。
                if (VMOperationUtil.GetSpecifiedExistDisk(this.machineProfile) == null)
                {
                    machine = this.SetMaintenanceStatus(machine);
                }

                this.RegisterMachineAccessHistory(machine);

                machine = this.SetExecuteStatus(machine, ExecuteStatus.Finish);
            }
            catch (Exception)
            {
                // Setup 状態のまま途中で失敗した場合は、Failed をセットする。
                machine = this.SetExecuteStatus(this.instanceVM, ExecuteStatus.Failed);
                throw;
            }
            finally
            {
                // Runs on success and failure alike. After success the Finish record is published;
                // after a failure, the record the catch block marked Failed is published instead.
                if (machine != null)
                {
                    this.SetReturnValue(INSTANCE_VM, machine);
                }
            }
        }
        #endregion

        #region Validate Parameter
        /// <summary>
        /// Any failed check writes a CreateVirtualMachine failure entry to the event log under this
        /// part's event ID, then rethrows the original exception.
        /// </summary>
        private void ValidateParameter()
        {
            try
            {
                // Only vm, machineProfile and vmServerManager are checked here. The datastore,
                // server definition, image files and other parameters are not.
                this.CheckParameterIsNotNull(this.vm, Resource.Part_MachineInfo);
                this.CheckParameterIsNotNull(this.machineProfile, Resource.Part_MachineProfileInfo);
                this.CheckParameterIsNotNull(this.vmServerManager, Resource.Part_ManagerInfo);

                // Runs after the null check on machineProfile, because it dereferences the
                // profile's members.
                this.CheckMachineProfile();
            }
            catch
            {
                this.EventLogWriter(string.Format(Resource.AS_EVLOG_CreateVirtualMachine_FAILED, Resource.InvalidParameter_forEventlog), CRATEEMPTYVM_EVENTID);
                throw;
            }
        }

        private void CheckMachineProfile()
        {
            this.CheckParameterIsNotNull(this.machineProfile.ComputerSystemProfile, Resource.Part_MachineProfileInfo);
            this.CheckParameterIsNotNull(this.machineProfile.CpuProfile, Resource.Part_MachineProfileInfo);
            this.CheckParameterIsNotNull(this.machineProfile.MemoryProfile, Resource.Part_MachineProfileInfo);
            // A profile with no SystemDisk storage entry fails here with the same
            // MachineProfileInfo message as a missing profile.
            this.CheckParameterIsNotNull(this.GetSystemDiskProfile(), Resource.Part_MachineProfileInfo);
        }

        private StorageProfile GetSystemDiskProfile()
        {
            // Returns the first SystemDisk entry found and ignores any later ones; returns null
            // when there is none.
            foreach (StorageProfile profile in this.machineProfile.StorageProfiles)
            {
                if (profile.Type == StorageType.SystemDisk)
                {
                    return profile;
                }
            }

            return null;
        }
        #endregion

        #region Destination Lock Check
        private void CheckDestinationLock()
        {
            CheckDestinationAsLocked(vmServerManager, datastore, vm, CRATEEMPTYVM_EVENTID);
        }
        #endregion

        #region Database Data Reload
        /// <summary>
        /// Runs after CheckDestinationLock, so the server and files are reloaded after the
        /// destination lock check. Files with an empty Identifier are not reloaded.
        /// </summary>
        private void Reload()
        {
            //VMSサーバを再取得する。
            DataAccess.Manager.Reload(vmServerManager);

            //Iso/Floppyファイルを再取得する。
            if (this.imageFiles != null)
            {
                foreach (DatastoreFile file in this.imageFiles)
                {
                    if (file.Identifier != Guid.Empty)
                    {
                        DataAccess.DatastoreFile.Reload(file);
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        private void CreateMachineProfile()
        {
            //イメージファイルプロファイルをOSレス用に変換してマシンプロファイルに追加
            if (this.imageFiles != null)
            {
                // Each image file becomes a new StorageProfile with the file's name and the
                // optical base settings, and is appended after the existing StorageProfiles. For
                // example, two files add two entries at the end.
                Array.ForEach(Array.ConvertAll<DatastoreFile, StorageProfile>(
                    this.imageFiles, this.CreateOpticalStorageProfile), this.machineProfile.StorageProfiles.Add);
            }

            //ネットワーク帯域制御量設定
            DataAccess.TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy(this.machineProfile);

            //各Profileに不足情報があれば埋める。
            foreach (StorageProfile profile in this.machineProfile.StorageProfiles)
            {
                // The loop covers both the original profiles and the ones just appended.
                // Re-applying the base settings to the appended ones leaves them as they were.
                this.ComplementStorageProfile(profile);
            }
        }

        /// <summary>
        /// Serves as the converter for Array.ConvertAll. The name is set after the base settings,
        /// which do not touch Name.
        /// </summary>
        private StorageProfile CreateOpticalStorageProfile(DatastoreFile file)
        {
            StorageProfile storageProfile = new StorageProfile();
            this.SetOpticalDriveBaseInfo(storageProfile);
            storageProfile.Name = file.Name;
            return storageProfile;
        }

        private void ComplementStorageProfile(StorageProfile profile)
        {
            if (profile == null)
            {
                return;
            }

            // Only profiles whose Type is Floppy count as optical here. Profiles of any other type
            // pass through untouched.
            if (this.IsOpticalDrive(profile))
            {
                this.ComplementedOpticalDrive(profile);
            }
        }

        private void ComplementedOpticalDrive(StorageProfile profile)
        {
            this.SetOpticalDriveBaseInfo(profile);
        }

        private bool IsOpticalDrive(StorageProfile profile)
        {
            return (profile.Type == StorageType.Floppy);
        }

        /// <summary>
        /// IsOpticalDrive recognises profiles by the Floppy type written here, so every profile
        /// made by CreateOpticalStorageProfile counts as optical.
        /// </summary>
        private void SetOpticalDriveBaseInfo(StorageProfile profile)
        {
            profile.Request = ProfileRequest.Nothing;
            profile.Type = StorageType.Floppy;
            profile.ResourceType = ResourceType.DVD;
        }

        private void CreateVirtualMachine()
        {
            try
            {
                // An AddressConflictException triggers one more attempt with the same parameters.
                // A DuplicateNameException does so only when alternative_vmname is supplied, after
                // renaming vm to it. For example, a duplicate name with alternative "vm02" renames
                // vm to "vm02" and retries once. If that attempt fails as well, the outer handler
                // logs it and the status shows "vm02".
                try
                {
                    this.CreateVirtualMachineUnit();
                }
                catch (AddressConflictException)
                {
                    this.CreateVirtualMachineUnit();    // Retry
                }
                catch (DuplicateNameException)
                {
                    if (this.alternativeVmname == null)
                    {
                        throw;
                    }

                    this.vm.Name = this.alternativeVmname;

                    this.CreateVirtualMachineUnit();    // Retry
                }
            }
            catch (Exception ex)
            {
                // Covers errors from the first attempt that are not handled above as well as any
                // error from a retry. The status uses vm.Name as it stands at that point.
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                this.StatusDescription = string.Format(Resource.CreateEmptyVirtualMachine_Fail, vm.Name);
                throw;
            }

            // Reached only after a successful attempt. Each attempt replaces base.Operation, so
            // the VM is read from the last attempt's ICreateEmptyVM operation.
            this.SetReturnValue(INSTANCE_VM, ((ICreateEmptyVM)base.Operation).VM);
        }

        private void CreateVirtualMachineUnit()
        {
            // A new operation is requested on every attempt, so a retry uses the current vm name.
            base.Operation = OperationFactory.CreateEmptyVM(this.vm, this.machineProfile, this.osNameInfo, this.vmServerManager, this.datastore);

            if (base.Operation == null)
            {
                base.ThrowNotSupportedException(Resource.CreateEmptyVirtualMachine_NotSupport);
            }

            ProviderOperation providerOperation = new ProviderOperation(this);
            providerOperation.InvokeOperation(base.Operation);
        }

        private void LockCreatedVm()
        {
            // A failure while adding or locking the new VM sets a status naming it and rethrows
            // the original exception.
            try
            {
                // 作成した新規 VM にロックをかける。
                LockTarget.AddLockTargetId(this.instanceVM.Identifier, LockAction.CreateInstanceVM, true);

                base.Lock();
            }
            catch (Exception)
            {
                this.StatusDescription = string.Format(Resource.CreateVirtualMachine_LockFail, this.instanceVM.Name);
                throw;
            }
        }

        /// <summary>
        /// VM の実行状態をセットします。
        /// </summary>
        /// <param name="vm">実行状態をセットする対象の VM 情報</param>
        /// <param name="status">VM の実行状態</param>
        private Machine SetExecuteStatus(Machine vm, ExecuteStatus status)
        {
            Machine latestVm = DataAccess.Machine.Read(vm.Identifier);      // ロック時と不整合が起きないように、最新の VM 情報を取得する。

            latestVm.ExecuteStatus = status;

            // A failure in the update or in the log-target step is logged and turned into a
            // FailOperationException naming the VM. The freshly read machine is returned so the
            // caller continues from it.
            try
            {
                DataAccess.Machine.Update(latestVm);
                var logTargetEvetArgs = new MachineLogTargetEventArgs(latestVm, StatusType.ExecuteStatus);
                CreateDescriptionLogTarget(this, logTargetEvetArgs);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, "{0} : {1}", ex.GetType().Name, ex.Message);
                ThrowFailOperationException(string.Format(Resource.CreateVirtualMachine_CannotSetExecute, latestVm.Name));
            }
            return latestVm;
        }

        /// <summary>
        /// Unlike SetExecuteStatus, this does not re-read the machine. It updates the object it is
        /// given, so it depends on the caller passing the copy just returned by SetMachineCost.
        /// </summary>
        private Machine SetMaintenanceStatus(Machine vm)
        {
            vm.SetMaintenance(MaintenanceOwner.User);

            try
            {
                DataAccess.Machine.Update(vm);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, "{0} : {1}", ex.GetType().Name, ex.Message);
                ThrowFailOperationException(string.Format(Resource.CreateVirtualMachine_CannotSetMaintenance, vm.Name));
            }

            return vm;
        }
        #endregion
    }
    #endregion
}
