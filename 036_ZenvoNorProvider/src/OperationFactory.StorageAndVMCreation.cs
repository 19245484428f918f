/*
 * Builds the plugin operation objects for OS status, dumps, power control, storage and disk-array
 * management, HBA settings, disk volumes, IOPS limits and virtual machine creation or cloning.
 * Nearly every public method first rejects null input, then collects a list of Manager models and
 * hands it to CreateOperation or CreateOperations with a lambda that calls the matching factory
 * method. That list comes from the machine, from a MachineProfile's storage profiles, from a disk
 * array read out of the CMDB, or from GetInformation for the VM server. The two private
 * GetManagerList overloads each open their own CMDB transaction. They rethrow ArgumentException
 * and ThreadAbortException unchanged and wrap any other exception in CmdbOperationException. Two
 * lazily built PriorityTable properties score the VM manager types, and the VM creation and
 * cloning methods here pass PrioritiesVMDefault.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider
{
	/// <summary>
	/// 処理クラスのファクトリです。
	/// </summary>
	public static partial class OperationFactory
	{
        #region メソッド

        /// <summary>
		/// OS状態確認管理操作を作成します。
		/// </summary>
		/// <param name="machine">オペレーションの対象を示す <see cref="Machine"/> モデルオブジェクト。</param>
		/// <returns> <param name="machine"/> で指定された <see cref="Machine"/> に適合する <see cref="PluginOperation{T}"/> 。</returns>
		public static IGetOperatingSystemStatus[] GetOperatingSystemStatus(Machine machine)
		{
			// The null check comes before GetManagerList reads the machine. The lambda captures
			// machine, so each factory receives the same target along with its own manager.
			// PrioritiesVirtualFirst is used whether or not the machine is a VM, unlike
			// DumpRequest and PowerCycle below.
			CheckArgumentIsNotNull(machine, "machine");

			//対応マネージャが指定されていない機器は、OS状態確認管理操作を作成しません。
			return CreateOperations<IGetOperatingSystemStatusFactory, IGetOperatingSystemStatus>(
				GetManagerList(machine),
				PrioritiesVirtualFirst,
				(factory, manager) => factory.GetOperatingSystemStatus(manager, machine));
		}

		/// <summary>
		/// ダンプ取得管理操作を作成します。
		/// </summary>
		/// <param name="machine">オペレーションの対象を示す <see cref="Machine"/> モデルオブジェクト。</param>
		/// <returns> <param name="machine"/> で指定された <see cref="Machine"/> に適合する <see cref="PluginOperation{T}"/> 。</returns>
		public static IDumpRequest[] DumpRequest(Machine machine)
		{
			CheckArgumentIsNotNull(machine, "machine");

			// The priority table depends on the machine kind. A machine for which IsVM is true
			// gets PrioritiesVirtualFirst, and any other machine gets PrioritiesPhysicalFirst. The
			// plural CreateOperations returns an array of operations rather than a single one.
			return CreateOperations<IDumpRequestFactory, IDumpRequest>(
				GetManagerList(machine),
				IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
				(factory, manager) => factory.DumpRequest(manager, machine));
		}

        /// <summary>
        /// サーバ電源投入/切断管理操作を作成します。
        /// </summary>
        /// <param name="machine">オペレーションの対象を示す <see cref="Machine"/> モデルオブジェクト。</param>
        /// <returns> <param name="machine"/> で指定された <see cref="Machine"/> に適合する <see cref="IPowerCycle"/> 。</returns>
        public static IPowerCycle[] PowerCycle(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");

            // Follows the same pattern as DumpRequest: the managers come from the machine, the
            // table is chosen by IsVM, and the result is an array of IPowerCycle.
            return CreateOperations<IPowerCycleFactory, IPowerCycle>(GetManagerList(machine), IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst, (factory, manager) => factory.PowerCycle(manager, machine));
        }

        /// <summary>
		/// ストレージ紐付け管理操作を作成します。
		/// </summary>
		/// <param name="machineProfile">オペレーションの対象を示す <see cref="MachineProfile"/> モデルオブジェクト。</param>
		/// <returns> <param name="machineProfile"/> で指定された <see cref="Machine"/> に適合する <see cref="IAddStorage"/> 。</returns>
		public static IAddStorage AddStorage(MachineProfile machineProfile)
		{
			// This must run before GetManagerList(machineProfile), which walks
			// machineProfile.StorageProfiles directly.
			CheckArgumentIsNotNull(machineProfile, "machineProfile");

			// Unlike the Machine-based methods, no priority table is passed, and a single
			// IAddStorage is returned. The MachineProfile overload of GetManagerList yields one
			// entry per distinct manager Identifier. For example, storage profiles targeting
			// arrays A, A and B, where A and B are both run by manager M, give the list [M].
			return CreateOperation<IAddStorageFactory, IAddStorage>(
				GetManagerList(machineProfile),
				(factory, manager) => factory.AddStorage(manager, machineProfile));
		}


		/// <summary>
		/// ストレージ紐付け解除管理操作を作成します。
		/// </summary>
		/// <param name="machineProfile">オペレーションの対象を示す <see cref="MachineProfile"/> モデルオブジェクト。</param>
		/// <returns> <param name="machineProfile"/> で指定された <see cref="Machine"/> に適合する <see cref="IRemoveStorage"/> 。</returns>
		public static IRemoveStorage RemoveStorage(MachineProfile machineProfile)
		{
			CheckArgumentIsNotNull(machineProfile, "machineProfile");

			// This is the mirror of AddStorage. It uses the same deduplicated manager list built
			// from the profile's storage targets, and the factory receives each candidate manager
			// together with the profile.
			return CreateOperation<IRemoveStorageFactory, IRemoveStorage>(
				GetManagerList(machineProfile),
				(factory, manager) => factory.RemoveStorage(manager, machineProfile));
		}


		/// <summary>
		/// ディスクアレイ追加管理操作を作成します。
		/// </summary>
		/// <param name="manager">管理ソフト。<seealso cref="Manager"/></param>
		/// <param name="diskArray">ディスクアレイ情報。<seealso cref="DiskArray"/></param>
		/// <returns>ディスクアレイ追加管理操作。</returns>
		public static IAddDiskArray AddDiskArray(Manager manager, DiskArray diskArray)
		{
			// Model values here go through CheckValueReadIsNotNull rather than
			// CheckArgumentIsNotNull, with type-style names such as "Manager" as the label.
			CheckValueReadIsNotNull(manager, "Manager");
			CheckValueReadIsNotNull(diskArray, "DiskArray");

			// The caller supplies the manager directly, so no CMDB lookup happens. This overload
			// of CreateOperation takes one Manager instead of a list.
			return CreateOperation<IAddDiskArrayFactory, IAddDiskArray>(
				manager,
				(factory, managerModel) => factory.AddDiskArray(managerModel, diskArray));
		}

		/// <summary>
		/// ディスクアレイ変更管理操作を作成します。
		/// </summary>
		/// <param name="diskArray">ディスクアレイ情報。<seealso cref="DiskArray"/></param>
		/// <param name="updatePassword">パスワードを変更するか</param>
		/// <returns>ディスクアレイ変更管理操作。</returns>
		public static IModifyDiskArray ModifyDiskArray(DiskArray diskArray, bool updatePassword)
		{
			CheckValueReadIsNotNull(diskArray, "DiskArray");

			// The manager list is built from the disk array, but the lambda does not forward
			// managerModel. The factory sees only diskArray and updatePassword.
			return CreateOperation<IModifyDiskArrayFactory, IModifyDiskArray>(
				GetManagerList(diskArray),
				(factory, managerModel) => factory.ModifyDiskArray(diskArray, updatePassword));
		}

		/// <summary>
		/// ディスクアレイ削除管理操作を作成します。
		/// </summary>
		/// <param name="diskArray">ディスクアレイ情報。<seealso cref="DiskArray"/></param>
		/// <returns>ディスクアレイ削除管理操作。</returns>
		public static IRemoveDiskArray RemoveDiskArray(DiskArray diskArray)
		{
			CheckValueReadIsNotNull(diskArray, "DiskArray");

			// As in ModifyDiskArray, the lambda ignores its manager argument and passes only the
			// disk array to the factory.
			return CreateOperation<IRemoveDiskArrayFactory, IRemoveDiskArray>(
				GetManagerList(diskArray),
				(factory, managerModel) => factory.RemoveDiskArray(diskArray));
		}

        /// <summary>
		/// HBA設定管理操作を作成します。
		/// </summary>
		/// <param name="parts">パーツ。<seealso cref="Parts"/></param>
		/// <param name="diskController">アレイの接続ポート。<seealso cref="DiskController"/></param>
		/// <returns>HBA設定管理操作。</returns>
        public static ISetHba SetHba(Parts parts, DiskController diskController)
		{
            // Both values are checked before the lambda captures them.
            CheckValueReadIsNotNull(parts, "Parts");
            CheckValueReadIsNotNull(diskController, "DiskController");

			// No manager list or priority table is supplied. This CreateOperation overload takes
			// only a factory lambda, so the HBA operation does not depend on any manager.
			return CreateOperation<ISetHbaFactory, ISetHba>(
				factory => factory.SetHba(parts, diskController));
		}
        
        /// <summary>
        /// HBA解除管理操作を作成します。
        /// </summary>
        /// <param name="parts">パーツ。<seealso cref="Parts"/></param>
        /// <param name="diskController">アレイの接続ポート。<seealso cref="DiskController"/></param>
        /// <returns>HBA解除管理操作。</returns>
        public static IReleaseHba ReleaseHba(Model.Parts parts, DiskController diskController)
        {
            CheckValueReadIsNotNull(parts, "Parts");
            CheckValueReadIsNotNull(diskController, "DiskController");

            // This is the release counterpart of SetHba and uses the same manager-less
            // CreateOperation overload with the same two captured values.
            return CreateOperation<IReleaseHbaFactory, IReleaseHba>(
                factory => factory.ReleaseHba(parts, diskController));
        }

        /// <summary>
        /// ストレージ構成管理操作を作成します。
        /// </summary>
        /// <param name="machineProfile">オペレーションの対象を示す <see cref="MachineProfile"/> モデルオブジェクト。</param>
        /// <returns> <param name="machineProfile"/> で指定された <see cref="Machine"/> に適合する <see cref="IConfigureStorage"/> 。</returns>
        public static IConfigureStorage[] ConfigureStorage(MachineProfile machineProfile)
        {
            CheckArgumentIsNotNull(machineProfile, "machineProfile");

            // This is the only MachineProfile method here that returns an array. It uses the
            // plural CreateOperations with the deduplicated manager list but with no priority
            // table.
            return CreateOperations<IConfigureStorageFactory, IConfigureStorage>(
                 GetManagerList(machineProfile),
                 (factory, manager) => factory.ConfigureStorage(manager, machineProfile));
        }

        /// <summary>
        /// ディスク割当管理操作を作成します。
        /// </summary>
        /// <param name="storageProfile">オペレーションの対象を示す <see cref="StorageProfile"/> モデルオブジェクト。</param>
        /// <returns>
        /// <param name="storageProfile"/>で指定された <see cref="Machine"/> に適合する <see cref="IBindDiskVolume" />。
        /// </returns>
        public static IBindDiskVolume BindDiskVolume(StorageProfile storageProfile)
        {
            // The profile must be non-null because its TargetGuid selects the disk array read
            // next.
            CheckValueReadIsNotNull(storageProfile, "storageProfile");

            // The new DiskArray is only an initial value. Read at the next step replaces it
            // whenever the using block completes.
            DiskArray diskArray = new DiskArray();
            // This short transaction is disposed before GetManagerList(diskArray) opens its own,
            // so the two lookups never share one transaction.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                // If Read finds no disk array for TargetGuid, the check fires with the label
                // "TargetGuid" before any manager lookup happens.
                CheckValueReadIsNotNull(diskArray, "TargetGuid");
            }

            // The managers come from the disk array that the profile targets, but the factory
            // receives the storageProfile rather than the array.
            return CreateOperation<IBindDiskVolumeFactory, IBindDiskVolume>(
                GetManagerList(diskArray),
                (factory, manager) => factory.BindDiskVolume(manager, storageProfile));
        }

        /// <summary>
        /// ディスク解除管理操作を作成します。
        /// </summary>
        /// <param name="storageProfile">オペレーションの対象を示す <see cref="StorageProfile"/> モデルオブジェクト。</param>
        /// <returns>
        /// <param name="storageProfile"/>で指定された <see cref="Machine"/> に適合する <see cref="IUnbindDiskVolume" />。
        /// </returns>
        public static IUnbindDiskVolume UnbindDiskVolume(StorageProfile storageProfile)
        {
            CheckValueReadIsNotNull(storageProfile, "storageProfile");

            // This follows the same steps as BindDiskVolume: read the target array in its own
            // transaction, check it, then look up its managers.
            DiskArray diskArray = new DiskArray();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                CheckValueReadIsNotNull(diskArray, "TargetGuid");
            }

            // The only difference from BindDiskVolume is the factory interface and the factory
            // method it calls, UnbindDiskVolume.
            return CreateOperation<IUnbindDiskVolumeFactory, IUnbindDiskVolume>(
                GetManagerList(diskArray),
                (factory, manager) => factory.UnbindDiskVolume(manager, storageProfile));
        }

        /// <summary>
		/// ディスクボリューム変更管理操作を作成します。
		/// </summary>
		/// <param name="storageProfile">ストレージプロファイルの情報。<seealso cref="StorageProfile"/></param>
		/// <returns>ディスクボリューム変更管理操作。</returns>
        public static IModifyDiskVolume ModifyDiskVolume(StorageProfile storageProfile)
        {
            CheckValueReadIsNotNull(storageProfile, "storageProfile");

            // This is the same read-and-check sequence as BindDiskVolume, keyed by
            // storageProfile.TargetGuid.
            DiskArray diskArray = new DiskArray();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                CheckValueReadIsNotNull(diskArray, "TargetGuid");
            }

			// A single IModifyDiskVolume is built from the array's managers, and each factory
			// receives the storage profile.
			return CreateOperation<IModifyDiskVolumeFactory, IModifyDiskVolume>(
				GetManagerList(diskArray),
				(factory, manager) => factory.ModifyDiskVolume(manager, storageProfile));
		}

        /// <summary>
        /// ストレージプール情報取得管理操作を作成します。
        /// </summary>
        /// <param name="diskArray">オペレーションの対象を示す <see cref="DiskArray"/> モデルオブジェクト。</param>
        /// <param name="options">パラメータ。</param>
        /// <returns><see cref="IGetStoragePool"/></returns>
        public static IGetStoragePool GetStoragePool(DiskArray diskArray, Dictionary<String, Object> options)
        {
            // Here the caller passes the disk array itself, so no CMDB read by GUID is needed. The
            // options dictionary is handed to the factory as it is.
            CheckArgumentIsNotNull(diskArray, "diskArray");

            return CreateOperation<IGetStoragePoolFactory, IGetStoragePool>(
                 GetManagerList(diskArray),
                 (factory, manager) => factory.GetStoragePool(manager, diskArray, options));
        }

        /// <summary>
        /// ディスクボリューム情報取得管理操作を作成します。
        /// </summary>
        /// <param name="diskArray">オペレーションの対象を示す <see cref="DiskArray"/> モデルオブジェクト。</param>
        /// <param name="options">パラメータ。</param>
        /// <returns><see cref="IGetDiskVolume"/></returns>
        public static IGetDiskVolume GetDiskVolume(DiskArray diskArray, Dictionary<String, Object> options)
        {
            CheckArgumentIsNotNull(diskArray, "diskArray");

            // This mirrors GetStoragePool. The disk array and options are captured and passed
            // through together with each candidate manager.
            return CreateOperation<IGetDiskVolumeFactory, IGetDiskVolume>(
                 GetManagerList(diskArray),
                 (factory, manager) => factory.GetDiskVolume(manager, diskArray, options));
        }


        /// <summary>
        /// ストレージプールに対して最大IOPS値を設定する管理操作を作成します。
        /// </summary>
        /// <param name="storageProfile">オペレーションの対象を示す <see cref="StorageProfile"/> モデルオブジェクト。</param>
        /// <returns><see cref="ISetIOPSToStoragePool"/></returns>
        public static ISetIOPSToStoragePool SetIOPSToStoragePool(StorageProfile storageProfile)
        {
            CheckValueReadIsNotNull(storageProfile, "storageProfile");

            // The target array is again resolved from TargetGuid in a dedicated transaction and
            // checked before its managers are listed.
            DiskArray diskArray = new DiskArray();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                CheckValueReadIsNotNull(diskArray, "TargetGuid");
            }


            // The pool-level IOPS operation is built from the array's managers and the storage
            // profile, in the same form as the volume operations above.
            return CreateOperation<ISetIOPSToStoragePoolFactory, ISetIOPSToStoragePool>(
                 GetManagerList(diskArray),
                 (factory, manager) => factory.SetIOPSToStoragePool(manager, storageProfile));
        }
        /// <summary>
        /// ボリュームに対して最大IOPS値を設定する管理操作を作成します。
        /// </summary>
        /// <param name="storageProfile">オペレーションの対象を示す <see cref="StorageProfile"/> モデルオブジェクト。</param>
        /// <returns><see cref="ISetIOPSToDiskVolume"/></returns>
        public static ISetIOPSToDiskVolume SetIOPSToDiskVolume(StorageProfile storageProfile)
        {
            CheckValueReadIsNotNull(storageProfile, "storageProfile");

            // This is the same lookup as SetIOPSToStoragePool, keyed by the profile's TargetGuid.
            DiskArray diskArray = new DiskArray();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                CheckValueReadIsNotNull(diskArray, "TargetGuid");
            }


            // The volume-level IOPS operation differs from the pool-level one only in its factory
            // interface and factory method.
            return CreateOperation<ISetIOPSToDiskVolumeFactory, ISetIOPSToDiskVolume>(
                 GetManagerList(diskArray),
                 (factory, manager) => factory.SetIOPSToDiskVolume(manager, storageProfile));
        }

        #endregion

        #region PrivateMethods


        /// <summary>
        /// MachineProfileに対応する <see cref="Manager"/> リストを取得します。
        /// </summary>
        /// <param name="machineProfile"><see cref="MachineProfile"/> 。</param>
        /// <returns><see cref="Manager"/> リスト。</returns>
        private static List<Manager> GetManagerList(MachineProfile machineProfile)
        {
            // managerList is the returned result. targetManagerList removes duplicate managers by
            // Identifier, and targetArrayList records disk array GUIDs that have already been
            // visited.
            List<Manager> managerList = new List<Manager>();
            Dictionary<Guid, Manager> targetManagerList = new Dictionary<Guid, Manager>();
            List<Guid> targetArrayList = new List<Guid>();

            // One transaction serves every disk array and manager read in this walk over the
            // storage profiles.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // ArgumentException and ThreadAbortException are rethrown unchanged. Any other
                // failure inside the transaction is wrapped in CmdbOperationException.
                try
                {
                    #region Dao

                    // Both DAOs come from the same transaction, so the array reads and manager
                    // enumerations below run inside it.
                    ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                    ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                    #endregion

                    //対象のディスクアレイのリストを取得する
                    foreach (StorageProfile sp in machineProfile.StorageProfiles)
                    {
                        //まだ対象リストにないディスクアレイだけを確認する
                        if (0 > targetArrayList.IndexOf(sp.TargetGuid))
                        {
                            // The GUID is recorded before the read, so later storage profiles with
                            // the same TargetGuid are skipped. This happens even if this read
                            // yields no manager.
                            targetArrayList.Add(sp.TargetGuid);
                            // A disk array is read at most once per distinct TargetGuid in the
                            // profile.
                            DiskArray diskArray = diskArrayDao.Read(sp.TargetGuid);

                            //ディスクアレイからディスクアレイ管理ソフトを取り出す
                            List<Manager> managers = new List<Manager>(managerDao.Enumerate(diskArray));

                            //ディスクアレイ管理ソフトは１個しかない前提で、同じ管理ソフトがリストになければリストに追加する
                            if (managers.Count > 0 && !targetManagerList.ContainsKey(managers[0].Identifier))
                            {
                                // Only managers[0] is considered for each array. If two arrays
                                // share a manager Identifier, the first manager object seen is the
                                // one kept.
                                targetManagerList.Add(managers[0].Identifier, managers[0]);
                            }
                        }
                    }

                    // The values of the dictionary are copied into the result list, one entry per
                    // distinct manager Identifier.
                    foreach (Guid key in targetManagerList.Keys)
                    {
                        managerList.Add(targetManagerList[key]);
                    }
                    
                }
                catch (ArgumentException) { throw; }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (Exception ex) { throw new CmdbOperationException(ex); }
            }
            // The list is empty when the profile has no storage profiles or when none of its
            // arrays has a manager.
            return managerList;
        }

        /// <summary>
        /// DiskArrayに対応する <see cref="Manager"/> リストを取得します。
        /// </summary>
        /// <param name="diskArray"><see cref="DiskArray"/> 。</param>
        /// <returns><see cref="Manager"/> リスト。</returns>
        private static List<Manager> GetManagerList(DiskArray diskArray)
        {
            // This empty list is replaced by the enumeration result at the next step whenever the
            // try block succeeds.
            List<Manager> managerList = new List<Manager>();

            // This transaction is separate from any transaction the caller has already closed,
            // such as the one in BindDiskVolume.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    #region Dao

                    ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                    ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                    #endregion
                    // All managers that managerDao returns for the array are kept, with no
                    // deduplication and no first-only rule, unlike the MachineProfile overload.
                    managerList = new List<Manager>(managerDao.Enumerate(diskArray));
                }
                catch (ArgumentException) { throw; }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (Exception ex) { throw new CmdbOperationException(ex); }
            }
            // The list can be empty when the DAO returns no managers for the array.
            return managerList;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// The table is built on first access and cached in prioritiesVMDefault, and later reads
        /// return the same instance.
        /// </summary>
        private static PriorityTable PrioritiesVMDefault
        {
            get 
            {
                // The table is filled into a temporary and only then assigned, so the cached field
                // never holds a partly filled table. If two callers both see null, each builds
                // identical contents and the last assignment wins.
                if (prioritiesVMDefault == null)
                {
                    PriorityTable tmpVMDefault = new PriorityTable();
                    // Five VM manager types score 12, IVMManagerEd scores 11, and the four IESMPRO
                    // types score 10.
                    tmpVMDefault[ManagerType.IVMManager] = 12;
                    tmpVMDefault[ManagerType.IVMService] = 12;
                    tmpVMDefault[ManagerType.IVMManagerOVM] = 12;
                    tmpVMDefault[ManagerType.IVMManagerEx] = 12;
                    tmpVMDefault[ManagerType.ELCMService] = 12;
                    tmpVMDefault[ManagerType.IVMManagerEd] = 11;

                    // The four IESMPRO types share the lowest score in this table.
                    tmpVMDefault[ManagerType.IESMPROXYSY] = 10;
                    tmpVMDefault[ManagerType.IESMPROXY] = 10;
                    tmpVMDefault[ManagerType.IESMPRO] = 10;
                    tmpVMDefault[ManagerType.IESMPROEX] = 10;
                    prioritiesVMDefault = tmpVMDefault;
                }
                return prioritiesVMDefault;
            }
        }
        /// <summary>
        /// This table has the same lazy, build-then-assign pattern as PrioritiesVMDefault, with its
        /// own cached field.
        /// </summary>
        private static PriorityTable PrioritiesVMStandaloneFirst
        {
            get
            {
                if (prioritiesVMStandaloneFirst == null)
                {
                    PriorityTable tmpVMStandaloneFirst = new PriorityTable();
                    // Compared with PrioritiesVMDefault, IVMManagerEd and the other VM types swap
                    // scores. IVMManagerEd scores 12, the others 11, and the IESMPRO types stay at
                    // 10.
                    tmpVMStandaloneFirst[ManagerType.IVMManagerEd] = 12; 
                    tmpVMStandaloneFirst[ManagerType.IVMManager] = 11;
                    tmpVMStandaloneFirst[ManagerType.IVMService] = 11;
                    tmpVMStandaloneFirst[ManagerType.IVMManagerOVM] = 11;
                    tmpVMStandaloneFirst[ManagerType.IVMManagerEx] = 11;
                    tmpVMStandaloneFirst[ManagerType.ELCMService] = 11;
                    tmpVMStandaloneFirst[ManagerType.IESMPROXYSY] = 10;
                    tmpVMStandaloneFirst[ManagerType.IESMPROXY] = 10;
                    tmpVMStandaloneFirst[ManagerType.IESMPRO] = 10;
                    tmpVMStandaloneFirst[ManagerType.IESMPROEX] = 10;
                    prioritiesVMStandaloneFirst = tmpVMStandaloneFirst;
                }
                return prioritiesVMStandaloneFirst;
            }
        }
        #endregion

        /// <summary>
        /// 仮想マシン生成管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="customProfile">カスタマイズプロファイルのモデルオブジェクト。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <param name="autoOn">電源を自動投入する場合はtrue、しない場合はfalseを入れます。投入時に指定する必要があります。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ICreateVM CreateVM(Machine vm, Scenario template, CustomProfile customProfile,
                                         Manager vmServerManager, DiskPartition datastore, bool autoOn)
        {
            // This overload passes null for machineProfile, so the factory receives no disk
            // profile.
            return CreateVM(vm, template, customProfile, null, vmServerManager, datastore, autoOn);
        }

        /// <summary>
        /// 仮想マシン生成管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="customProfile">カスタマイズプロファイルのモデルオブジェクト。</param>
        /// <param name="machineProfile">ディスク情報を含むMachineProfile。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <param name="autoOn">電源を自動投入する場合はtrue、しない場合はfalseを入れます。投入時に指定する必要があります。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ICreateVM CreateVM(Machine vm, Scenario template, CustomProfile customProfile, MachineProfile machineProfile,
                                         Manager vmServerManager, DiskPartition datastore, bool autoOn)
        {
            // vm, template, vmServerManager and customProfile must be non-null. machineProfile and
            // datastore are not checked and reach the factory as given.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(customProfile, "customProfile");

            List<Manager> managerList;
            Machine vmServerMachine;
            // GetInformation uses the template and the VM server manager to produce both the
            // candidate manager list and vmServerMachine, which the factory call needs.
            GetInformation(template, vmServerManager, out managerList, out vmServerMachine);

            // Operation selection uses PrioritiesVMDefault. The lambda forwards every input plus
            // the derived vmServerMachine.
            return CreateOperation<ICreateVMFactory, ICreateVM>(
                managerList,
                PrioritiesVMDefault,
                (factory, manager) => factory.CreateVM(manager, vm, template, customProfile,
                                                      machineProfile, vmServerManager, vmServerMachine, datastore, autoOn));
        }

        /// <summary>
        /// 仮想マシン連続生成管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="sourceVM">仮想マシンのモデルオブジェクト。</param>
        /// <param name="customProfile">カスタマイズプロファイルのモデルオブジェクト。</param>
        /// <param name="machineProfile">ディスク情報を含むMachineProfile。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <param name="autoOn">電源を自動投入する場合はtrue、しない場合はfalseを入れます。投入時に指定する必要があります。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ILinkedCreateVM LinkedCreateVM(Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile,
                                                     Manager vmServerManager, DiskPartition datastore, bool autoOn)
        {
            // This checks the same values as CreateVM, plus sourceVM.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(sourceVM, "sourceVM");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(customProfile, "customProfile");

            List<Manager> managerList;
            Machine vmServerMachine;
            // As in CreateVM, the manager list comes from the template, not from sourceVM.
            GetInformation(template, vmServerManager, out managerList, out vmServerMachine);

            // The lambda differs from CreateVM's only in adding sourceVM to the factory call.
            return CreateOperation<ILinkedCreateVMFactory, ILinkedCreateVM>(
                managerList,
                PrioritiesVMDefault,
                (factory, manager) => factory.LinkedCreateVM(manager, vm, template, sourceVM, customProfile,
                                                            machineProfile, vmServerManager, vmServerMachine, datastore, autoOn));
        }

        /// <summary>
        /// 空の仮想マシンの作成管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="machineProfile">MachineProfileのモデルオブジェクト。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ICreateEmptyVM CreateEmptyVM(Machine vm, MachineProfile machineProfile,
                                                    OsNameInformation osNameInfo, Manager vmServerManager, DiskPartition datastore)
        {
            // No template or customProfile is involved, so only vm, vmServerManager and
            // machineProfile are checked. osNameInfo and datastore are passed unchecked.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(machineProfile, "machineProfile");

            List<Manager> managerList;
            Machine vmServerMachine;
            // This GetInformation overload takes no template and derives the managers and
            // vmServerMachine from the VM server manager alone.
            GetInformation(vmServerManager, out managerList, out vmServerMachine);

            // Like the other VM creation methods, this passes PrioritiesVMDefault, and osNameInfo
            // reaches the factory unchanged.
            return CreateOperation<ICreateEmptyVMFactory, ICreateEmptyVM>(
                managerList, PrioritiesVMDefault,
                (factory, manager) => factory.CreateEmptyVM(manager, vm, machineProfile, osNameInfo,
                                                            vmServerManager, vmServerMachine, datastore));
        }

        /// <summary>
        /// 仮想マシンクローン管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ICloneVM CloneVM(Machine vm, Scenario template,
                                       Manager vmServerManager, DiskPartition datastore)
        {
            // This overload passes null for machineProfile.
            return CloneVM(vm, template, null, vmServerManager, datastore);
        }

        /// <summary>
        /// 仮想マシンクローン管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="machineProfile">Nic及びディスク情報を含むMachineProfile。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ICloneVM CloneVM(Machine vm, Scenario template, MachineProfile machineProfile,
                                       Manager vmServerManager, DiskPartition datastore)
        {
            // customProfile is not a parameter here, so only vm, template and vmServerManager are
            // checked.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managerList;
            Machine vmServerMachine;
            // The manager list is derived from the template and the VM server manager, as in
            // CreateVM.
            GetInformation(template, vmServerManager, out managerList, out vmServerMachine);

            // The lambda has no customProfile or autoOn argument, unlike CreateVM.
            return CreateOperation<ICloneVMFactory, ICloneVM>(
                managerList,
                PrioritiesVMDefault,
                (factory, manager) => factory.CloneVM(manager, vm, template, machineProfile,
                                                        vmServerManager, vmServerMachine, datastore));
        }

        /// <summary>
        /// 仮想マシンリンククローン管理操作を作成します。
        /// </summary>
        /// <param name="vm">仮想マシンのモデルオブジェクト。</param>
        /// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
        /// <param name="sourceVM">仮想マシンのモデルオブジェクト。</param>
        /// <param name="machineProfile">Nic及びディスク情報を含むMachineProfile。</param>
        /// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
        /// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
        /// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
        public static ILinkedCloneVM LinkedCloneVM(Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile,
                                            Manager vmServerManager, DiskPartition datastore)
        {
            // Here sourceVM must be non-null, because it rather than the template drives the
            // manager lookup.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(sourceVM, "sourceVM");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managerList;
            Machine vmServerMachine;
            // Unlike CloneVM, this passes sourceVM to GetInformation, so the candidate managers
            // are those found for the source machine.
            GetInformation(sourceVM, vmServerManager, out managerList, out vmServerMachine);

            // 管理ソフトリストとしては、sourceVMに対応したリストを返すべき
            return CreateOperation<ILinkedCloneVMFactory, ILinkedCloneVM>(
                managerList,
                PrioritiesVMDefault,
                (factory, manager) => factory.LinkedCloneVM(manager, vm, template, sourceVM, machineProfile,
                                                                vmServerManager, vmServerMachine, datastore));
        }


		/// <summary>
		/// 仮想マシン複製管理操作を作成します。
		/// </summary>
		/// <param name="vm">仮想マシンのモデルオブジェクト。</param>
		/// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
		/// <param name="sourceVM">仮想マシンのモデルオブジェクト。</param>
		/// <param name="customProfile">カスタマイズプロファイルのモデルオブジェクト。</param>
		/// <param name="machineProfile">ディスク情報を含むMachineProfile。</param>
		/// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
		/// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
		/// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
		public static IFullCloneVM FullCloneVM(Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile,
											 Manager vmServerManager, DiskPartition datastore)
		{
			// FullCloneVM checks the same four values as LinkedCloneVM. customProfile and
			// machineProfile may be null.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(template, "template");
			CheckArgumentIsNotNull(sourceVM, "sourceVM");
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

			List<Manager> managerList;
			Machine vmServerMachine;
			// As in LinkedCloneVM, the manager list and vmServerMachine are derived from sourceVM
			// and the VM server manager.
			GetInformation(sourceVM, vmServerManager, out managerList, out vmServerMachine);

			// 管理ソフトリストとしては、sourceVMに対応したリストを返すべき
			return CreateOperation<IFullCloneVMFactory, IFullCloneVM>(
				managerList,
				PrioritiesVMDefault,
				(factory, manager) => factory.FullCloneVM(manager, vm, template, sourceVM, customProfile, machineProfile,
																vmServerManager, vmServerMachine, datastore));
		}

		/// <summary>
		/// 空の仮想マシンの複製管理操作を作成します。
		/// </summary>
		/// <param name="vm">仮想マシンのモデルオブジェクト。</param>
		/// <param name="template">ゲストテンプレートのモデルオブジェクト。</param>
		/// <param name="vmServerManager">サーバ管理のモデルオブジェクト。</param>
		/// <param name="datastore">仮想ストレージのモデルオブジェクト。</param>
		/// <returns> <param name="vm"/> で指定された <see cref="Machine"/> に適合する <see cref="IPluginProvisioning"/> 。</returns>
		public static ICloneEmptyVM CloneEmptyVM(Machine vm, Scenario template,
								   Manager vmServerManager, DiskPartition datastore)
		{
			// This overload passes null as the third argument, in the same way as the shorter
			// CloneVM and CreateVM overloads.
			return CloneEmptyVM(vm, template, null, vmServerManager, datastore);
		}
    }
}
