/*
 * Two administrator job operations that each check a request against the configuration database
 * and turn it into one action order that runs at once. ConfigureDiskVolume checks a physical
 * machine and the disk array named by the first storage profile. It then runs assignment or
 * release checks and emits a connect or disconnect order that carries a newly built machine
 * profile. CreateDatastore checks that the machine is flagged as a hypervisor and emits a
 * datastore creation order. Both do all their database reads inside one transaction in
 * GetActionOrder. In GetResult, a synchronous run rethrows the exception recorded on the first
 * action frame, and otherwise the job ID is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    using MachineProfile = ZenvoNor.Model.MachineProfile;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;

    /// <summary>
    /// ディスクボリューム設定ジョブオペレーションクラスです。
    /// </summary>
    internal class ConfigureDiskVolume : JobOperation<string>
    {
        /// <summary>
        /// 他システム所有のディスクボリュームへの割り当て強制指定キー
        /// </summary>
        const string ForceAssignDiskVolume = "ForceAssignDiskVolume";

        /// <summary>
        /// 稼動中の物理マシンのディスクボリュームの割り当て解除強制指定キー
        /// </summary>
        const string ForceReleaseDiskVolume = "ForceReleaseDiskVolume";

        /// <summary>
        /// 構成管理における対象物理マシンのGUID
        /// </summary>
        private Guid machineId;

        /// <summary>
        /// 設定するマシンプロファイル
        /// </summary>
        private MachineProfile sourceMachineProfile;

        /// <summary>
        /// リクエストの種類
        /// </summary>
        private ProfileRequest profileRequest;

        /// <summary>
        /// machineIdのパラメータキーです。
        /// </summary>
        private string machineIdParamKey = "machineId";

        /// <summary>
        /// API名です。
        /// </summary>
        private string apiName = "";

        /// <summary>
        /// 認可レベルを表すプロパティです。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// ジョブオペレーションの名称を取得します。
        /// </summary>
        protected override string Name
        {
            get
            {
                // Returns the name fixed in the constructor; until then it is the empty string the
                // field starts with.
                return this.apiName;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineId">対象物理マシンのGUID</param>
        /// <param name="machineProfile">設定するマシンプロファイル</param>
        /// <param name="request">リクエストの種類</param>
        public ConfigureDiskVolume(Guid machineId, MachineProfile machineProfile, ProfileRequest request)
        {
            // The machine ID is kept both in ParameterList under "machineId" and in the field;
            // GetActionOrder reads only the field.
            this.ParameterList[this.machineIdParamKey] = machineId;
            this.machineId = machineId;
            this.profileRequest = request;
            this.sourceMachineProfile = machineProfile;
            // The operation name is set once here from Utility.GetMethodName with argument 2 and
            // is not changed afterwards.
            this.apiName = Utility.GetMethodName(2);
        }

        /// <summary>
        /// transactionを開始する前の冒頭で実施する。
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base checks run first, so a failure there is reported before any profile check.
            base.ValidateParameter();

            // Computer プロパティはある
            if ((this.sourceMachineProfile == null)
                || (this.sourceMachineProfile.ComputerSystemProfile == null)
                || (sourceMachineProfile.StorageProfiles == null)
                || (sourceMachineProfile.StorageProfiles.Count <= 0))
            {
                // A null profile, a missing computer system profile, or a null or empty storage
                // profile list is rejected here; GetActionOrder reads StorageProfiles[0] without
                // checking, so an empty list must not get that far.
                throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessage, "MachineProfile"));
            }
        }

        /// <summary>
        /// アクションオーダーを取得します。
        /// </summary>
        /// <returns>アクションオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actionOrders = new List<ActionOrder>();

            // Every read below shares this transaction, which is disposed when the block ends,
            // including when one of the checks throws.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                MachineProfile profile = new MachineProfile();
                ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                Machine physicalMachine = machineDao.Read(this.machineId);
                // An unknown machine ID fails before any storage data is read.
                if (physicalMachine == null)
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // Any machine whose Type includes the Server flag is rejected; only machines
                // without that flag go on.
                if (physicalMachine.Type.HasFlag(NodeType.Server))
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageServerNotPhysical));
                }

                // ｽﾄﾚｰｼﾞのﾌﾟﾛﾌｧｲﾙから情報を取得
                DiskArray volumeDiskArray = diskArrayDao.Read(this.sourceMachineProfile.StorageProfiles[0].TargetGuid);
                // Only the first storage profile's TargetGuid picks the disk array. This one array
                // is then used for the manager lookup, the HBA check and the log text for all
                // profiles.
                if (volumeDiskArray == null)
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                }
                // Unknown is kept only when the array has no managers; otherwise managerType ends
                // as the type of the last manager enumerated.
                ManagerType managerType = ManagerType.Unknown;
                IEnumerable<Manager> volumeManagers = managerDao.Enumerate(volumeDiskArray);
                foreach (var manager in volumeManagers)
                {
                    managerType = manager.Type;
                    // Any SSAM manager on the array requires the machine to be running; for
                    // example, managers of another type and SSAM with a stopped machine throw on
                    // the SSAM entry.
                    if (manager.Type == ManagerType.SSAM && physicalMachine.RunningStatus != RunningStatus.Running)
                    {
                        throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionNotRunning, physicalMachine.Name));
                    }
                }

                // 物理マシンに対応する論理マシンや仮想サーバが存在していないかを確認する。
                MachineUtility.CheckExistLogicalMachine(session, physicalMachine);

                // 使用可能なＨＢＡ数を超えていないかをチェック
                foreach (var volumeProfile in this.sourceMachineProfile.StorageProfiles)
                {
                    // Each caller profile object is stamped with this request and added to the new
                    // profile, so the entries in sourceMachineProfile.StorageProfiles carry the
                    // request too, including in the HBA check just below.
                    volumeProfile.Request = this.profileRequest;
                    profile.StorageProfiles.Add(volumeProfile);
                }
                // The HBA capacity check uses the caller's profile list together with the array
                // and manager type found above; a false result ends the job before any volume
                // check.
                if (!StorageUtility.IsEnoughStorageSetting(session, physicalMachine, volumeDiskArray, sourceMachineProfile.StorageProfiles, managerType))
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionNotAvailable, physicalMachine.Name, "HBA"));
                }

                // The new profile reuses the caller's computer system profile object rather than
                // building a new one.
                profile.ComputerSystemProfile = this.sourceMachineProfile.ComputerSystemProfile;

                #region 割り当てを行おうとするディスクボリュームの状態確認 / Check of status of disk volume

                // Volume ownership is checked only for Assign; a Release request skips this whole
                // block.
                if (this.profileRequest == ProfileRequest.Assign)
                {
                    foreach (var volumeProfile in profile.StorageProfiles)
                    {
                        // Each volume is looked up by its own profile's TargetGuid and Name; a
                        // missing volume fails the whole request.
                        DiskVolume diskVolume = diskVolumeDao.ReadByName(volumeProfile.TargetGuid, volumeProfile.Name, false);
                        if (diskVolume == null)
                        {
                            throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageDiskVolumeNotFound));
                        }
                        // Shared volumes skip every ownership check below and can be assigned to
                        // any machine.
                        if (diskVolume.SharedFlag == false)
                        {
                            // Without the force key, an unshared volume may be linked to nothing
                            // or only to this machine; both the server definition check and the
                            // machine check below must pass.
                            if (volumeProfile.ExtendedParameters.ContainsKey(ForceAssignDiskVolume) == false)
                            {
                                // 前回のホストが管理の対象となっているかどうかを取得
                                var serverDefinitions = new List<ServerDefinition>(serverDefinitionDao.Enumerate(diskVolume));
                                // More than one server definition on an unshared volume is always
                                // rejected.
                                if (serverDefinitions.Count > 1)
                                {
                                    throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                }
                                // With exactly one server definition, this machine must have a
                                // server definition of its own with the same identifier; a machine
                                // with none is rejected.
                                if (serverDefinitions.Count == 1)
                                {
                                    ServerDefinition serverDefinition = serverDefinitionDao.Read(physicalMachine);
                                    if (serverDefinition == null)
                                    {
                                        throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }
                                    Guid guid = serverDefinitions[0].Identifier;
                                    if (!guid.Equals(serverDefinition.Identifier))
                                    {
                                        throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }
                                }

                                // 前回のホストがプロビジョニング管理外の場合にチェック
                                var machines = new List<Machine>(machineDao.Enumerate(diskVolume));
                                // The same rule is applied to machines linked to the volume, to
                                // cover hosts that have no server definition.
                                if (machines.Count > 1)
                                {
                                    throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                }
                                if (machines.Count == 1)
                                {
                                    // For example, a volume linked to a different machine throws,
                                    // while a volume linked only to this machine passes.
                                    if (!machines[0].Identifier.Equals(physicalMachine.Identifier))
                                    {
                                        throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionUnsharedDiskVolume, diskVolume.Name));
                                    }
                                }
                            }
                            else
                            {
                                // When the force key is present, its value must be "true" ignoring
                                // case, so "TRUE" skips all ownership checks and "yes" is rejected
                                // as invalid input.
                                if (!volumeProfile.ExtendedParameters[ForceAssignDiskVolume].ToLower().Equals("true"))
                                {
                                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ForceAssignDiskVolume));
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 稼働中のサーバに対して割り当て解除をする場合はチェック / Check if releasing from running server

                if (this.profileRequest == ProfileRequest.Release)
                {
                    // Release checks apply only in strict mode for "Storage"; in non-strict mode,
                    // or when the machine is not running, a release goes ahead without any force
                    // key.
                    bool strictMode = ZenvoNor.Utility.IsStrictMode("Storage");
                    Logger.DebugLogging(DLevel.INFO, "IsStrictMode = " + strictMode.ToString());
                    if (strictMode)
                    {
                        if (physicalMachine.RunningStatus == RunningStatus.Running)
                        {
                            // On a running machine, every profile must carry
                            // ForceReleaseDiskVolume set to "true" ignoring case; the first
                            // profile that lacks it stops the request.
                            foreach (var volumeProfile in profile.StorageProfiles)
                            {
                                if (volumeProfile.ExtendedParameters.ContainsKey(ForceReleaseDiskVolume) == false)
                                {
                                    throw new ArgumentException(string.Format(this.Culture, Resource.ExecuteExceptionRunningMachineRelease, physicalMachine.Name));
                                }

                                if (!volumeProfile.ExtendedParameters[ForceReleaseDiskVolume].ToLower().Equals("true"))
                                {
                                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ForceReleaseDiskVolume));
                                }
                            }
                        }
                    }
                }
                #endregion

                int i = 0;
                ActionOrder actionOrder = null;
                // Assign builds a connect order, and any other request value builds a disconnect
                // order, not only Release.
                if (this.profileRequest == ProfileRequest.Assign)
                {
                    actionOrder = ActionOrder.ConnectDiskVolumeToMachineOrder(System.Guid.Empty, i, physicalMachine, profile);
                }
                else
                {
                    actionOrder = ActionOrder.DisonnectDiskVolumeToMachineOrder(System.Guid.Empty, i, physicalMachine, profile);
                }

                // The log text is built from the caller's profile list and the array and manager
                // type found above, and is appended to the description set by the order factory.
                actionOrder.Description += StorageUtility.GetDiskVolumeLogString(
                    this.Culture,
                    session,
                    volumeDiskArray,
                    this.sourceMachineProfile.StorageProfiles,
                    physicalMachine.Name,
                    managerType);
                // Every order built here gets the Immediate condition, stored as its enum name.
                actionOrder.Condition = PolicyActionCondition.Immediate.ToString();
                actionOrders.Add(actionOrder);
            }
            // A successful call always returns exactly one order.
            return actionOrders.ToArray();
        }

        /// <summary>
        /// ジョブの実行結果したジョブIDを取得します。
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>ジョブID</returns>
        protected override string GetResult(Job job)
        {
            // 非同期はジョブIDで返却
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                // Only a synchronous run with at least one action frame is checked, and only frame
                // 0's exception is rethrown. An asynchronous run returns the job ID even if an
                // action failed.
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }
            return job.JobId;
        }
    }

    /// <summary>
    /// データストア作成のジョブオペレーションクラスです。
    /// </summary>
    internal class CreateDatastore : JobOperation<string>
    {
        /// <summary>
        /// machineIdのパラメータキーです。
        /// </summary>
        private const string machineIdParamKey = "machineId";

        /// <summary>
        /// storageProfileのパラメータキーです。
        /// </summary>
        private const string storageProfileParamKey = "StorageProfile";

        /// <summary>
        /// Datastore作成のパラメータ
        /// </summary>
        private readonly CreateDatastoreSpec Spec;


        /// <summary>
        /// 認可レベルを表すプロパティです。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// processの初期化処理
        /// </summary>
        /// <param name="spec">Datastore作成のパラメータ</param>
        public CreateDatastore(CreateDatastoreSpec spec)
        {
            // The spec's machine ID and storage profile are stored in ParameterList, and
            // GetActionOrder reads them back from there with casts, so a null spec fails here.
            ParameterList[machineIdParamKey] = spec.MachineId;
            ParameterList[storageProfileParamKey] = spec.StorageProfile;

            // The spec is kept for its Properties, which are passed to the order factory.
            this.Spec = spec;
        }

        /// <summary>
        /// アクションオーダーを取得します。
        /// </summary>
        /// <returns>アクションオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actionOrders = new List<ActionOrder>();
            // The unbox to Guid works because the constructor always stores a Guid under this key.
            Guid machineId = (Guid)ParameterList[machineIdParamKey];
            StorageProfile storageProfile = (StorageProfile)ParameterList[storageProfileParamKey];

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                Machine sourceMachine = machineDao.Read(machineId);
                if (sourceMachine == null)
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
                }

                // VMサーバが利用中じゃない場合エラー
                if (!sourceMachine.Type.HasFlag(NodeType.Hypervisor))
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, sourceMachine.Name));
                }

                int i = 0;
                // Exactly one creation order is built, with index 0, using the profile read back
                // from ParameterList and the spec's Properties.
                ActionOrder actionOrder = ActionOrder.CreateDatastoreOrder(System.Guid.Empty, i, sourceMachine, storageProfile, Spec.Properties);    
                actionOrder.Description += this.getDatastoreLogString(this.Culture, session, sourceMachine.Name, storageProfile);
                actionOrder.Condition = PolicyActionCondition.Immediate.ToString();
                actionOrders.Add(actionOrder);
            }

            return actionOrders.ToArray();
        }

        /// <summary>
        /// ジョブの実行結果したジョブIDを取得します。
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>ジョブID</returns>
        protected override string GetResult(Job job)
        {
            // 非同期はジョブIDで返却
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                // This is the same rule as ConfigureDiskVolume: a synchronous run rethrows frame
                // 0's exception, and otherwise the job ID is returned.
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }
            return job.JobId;
        }

        /// <summary>
        /// ログのストレージの情報を取得
        /// </summary>
        /// <param name="Culture">カルチャ</param>
        /// <param name="session">セッション</param>
        /// <param name="vmServerName">VMサーバ名</param>
        /// <param name="storageProfile">ストレージプロファイル</param>
        /// <returns>ストレージ情報の文字列</returns>
        private string getDatastoreLogString(CultureInfo Culture, Transaction session, string vmServerName, StorageProfile storageProfile)
        {
            ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
            string diskVolName = "---";
            DiskVolume diskVolume = null;
            // The volume lookup tries keys in a fixed order: UniqueId first, then RemoteHostName
            // together with MountPoint, then IndexId and Number, using the first one the profile
            // fills in.
            if (!string.IsNullOrEmpty(storageProfile.UniqueId))
            {
                diskVolume = diskVolumeDao.ReadOfStorageVolumeByUniqueId(storageProfile.UniqueId);
            }
            else if (!string.IsNullOrEmpty(storageProfile.RemoteHostName) && !string.IsNullOrEmpty(storageProfile.MountPoint))
            {
                diskVolume = diskVolumeDao.ReadOfStorageVolumeByIpAndMountPoint(storageProfile.RemoteHostName, storageProfile.MountPoint);
            }
            else if (storageProfile.IndexId >= 0 && storageProfile.Number >= 0)
            {
                // The HBA and LUN lookup uses the machine ID from ParameterList and passes Number
                // as a string; it runs only when both IndexId and Number are non-negative.
                diskVolume = diskVolumeDao.ReadOfStorageVolumeByHbaNoAndLun((Guid)ParameterList[machineIdParamKey], Convert.ToString(storageProfile.Number), storageProfile.IndexId);
            }
            if (diskVolume != null)
            {
                diskVolName = diskVolume.Name;
            }

            // If no key applies or nothing is found, the volume shows as "---", as in "(vm01 -
            // ds1(---))".
            return string.Format("({0} - {1}({2}))", vmServerName, storageProfile.Name, diskVolName);
        }
    }
}
