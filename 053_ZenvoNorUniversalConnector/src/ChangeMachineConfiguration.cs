/*
 * Builds a job that applies one requested machine profile to one or more virtual machines. The
 * constructor stores the machine ids and profile in ParameterList, and ValidateParameter reads
 * them back into fields, sets the force and sync flags from the extra options and checks the name
 * and custom properties. GetActionOrder needs those fields. It reads each machine in one CMDB
 * transaction, refuses a Ready machine with pending changes unless forced, and emits one
 * SetVirtualMachine order per machine. When storage changes are requested, GenerateMachineProfile
 * first merges the request into the machine's stored profile. GetResult returns the job id,
 * rethrowing the first action exception when run synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// <para>Vm設定変更を行うジョブです。</para>
	/// <para>Vm設定変更を行ジョブで構成されます。</para>
	/// </summary>
	internal class ChangeMachineConfiguration : JobOperation<string>
	{
		#region 定数

		/// <summary>
		/// Key under which the constructor stores the machine ids in ParameterList and
		/// ValidateParameter reads them back.
		/// </summary>
		private const string ids = "machineIds";

		/// <summary>
		/// Key for the requested profile in ParameterList; also named in the error
		/// GenerateMachineProfile throws for a missing stored profile.
		/// </summary>
		private const string profile = "machineProfile";

		#endregion


		#region メンバ

		/// <summary>
		/// Filled only by ValidateParameter; stays null until then.
		/// </summary>
		private MachineProfile machineProfile;

		private Guid[] machineIds;

		/// <summary>
		/// Extra options keyed "Force" and "Sync", where a value above zero switches the option on;
		/// null is replaced by an empty dictionary in ValidateParameter.
		/// </summary>
		private Dictionary<string, int> information;

		private string apiName;

		/// <summary>
		/// When true, GetActionOrder skips the check that rejects changes to a Ready machine.
		/// </summary>
		private bool force;

		#endregion


		#region ローカルクラス

		/// <summary>
		/// Bundles a VM with its VM server's manager, host machine and datastores so CheckFileName
		/// can look up an import file.
		/// </summary>
		internal class GetDatastoreFileSpec
		{
			internal Machine Vm { get; set; }

			internal Manager VmServerManager { get; set; }

			internal Machine VmServerMachine { get; set; }

			internal IEnumerable<DiskPartition> Datastores { get; set; }

			internal DiskPartition FindDatastore(string name)
			{
				// Matches names ignoring case and takes the first hit; returns null when no
				// datastore matches.
				return Datastores.FirstOrDefault(d => string.Compare(d.Name, name, true) == 0);
			}

			/// <summary>
			/// Returns null when the datastore is unknown; otherwise StorageUtility searches it for
			/// the path as a virtual disk.
			/// </summary>
			internal DatastoreFile Find(string datastoreName, string filePath)
			{
				var datastore = FindDatastore(datastoreName);
				if (datastore == null) {
					return null;
				}
				return StorageUtility.GetDatastoreFile(VmServerManager, datastore, filePath, DatastoreFileType.VirtualDisk);
			}

		}

		#endregion


		#region プロパティ

		/// <summary>
		/// 処理名を取得します。
		/// </summary>
		protected override string Name
		{
			get
			{
				return apiName;
			}
		}

		/// <summary>
		/// 操作を行うユーザのロールを取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.Administrators;
			}
		}

		/// <summary>
		/// ロールによる操作権限チェックを行うか否かを取得します。
		/// </summary>
		protected override bool CheckRolePermission
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 対象となるリソースのリストを取得します。
		/// </summary>
		protected override List<Guid> TargetResourceIdList
		{
			get
			{
				// Builds a new list on each call from machineIds, which is set only once
				// ValidateParameter has run.
				return new List<Guid>(machineIds);
			}
		}

		/// <summary>
		/// 対象となるリソースのタイプを取得します。
		/// </summary>
		protected override ElementType TargetResourceType
		{
			get
			{
				return ElementType.Machine;
			}
		}

		#endregion


		#region コンストラクタ

		/// <summary>
		/// ChangeMachineConfigurationクラスを初期化します。
		/// </summary>
		/// <param name="machineIds">仮想マシンのIDリスト。</param>
		/// <param name="machineProfile">仮想マシンのプロファイル。</param>
		/// <param name="info">追加情報。</param>
		public ChangeMachineConfiguration(
			Guid[] machineIds,
			MachineProfile machineProfile,
			Dictionary<string, int> info)
		{
			// The arguments are kept in ParameterList rather than in fields; ValidateParameter
			// copies them into machineIds and machineProfile.
			ParameterList[ids] = machineIds;
			ParameterList[profile] = machineProfile;

			this.information = info;
			this.apiName = Utility.GetMethodName(2);
		}

		#endregion


		#region メソッド

		/// <summary>
		/// 操作の継承先クラスでパラメータのチェックを行います。
		/// </summary>
		protected override void ValidateParameter()
		{
			base.ValidateParameter();

			// These casts fill the fields that GetActionOrder and IsDifference rely on, so this
			// must run before them.
			this.machineIds = (Guid[])ParameterList[ids];
			this.machineProfile = (MachineProfile)ParameterList[profile];

			if (information == null) {
				information = new Dictionary<string, int>();
			}
			if (information.ContainsKey("Force")) {
				force = information["Force"] > 0;
			}

			// An explicit Sync option wins. Without it a single machine runs synchronously, while
			// several machines leave IsSync at its default; e.g. three ids and no "Sync" key leave
			// IsSync unchanged.
			if (information.ContainsKey("Sync")) {
				IsSync = information["Sync"] > 0;

			} else if (machineIds.Length == 1) {
				IsSync = true;
			}

			// The name is checked only for a single machine, because with several machines
			// GetActionOrder clears it. It is rejected when longer than 80 characters or when
			// Utility.IsFreeString reports a match for the pattern of characters other than space,
			// digits, ASCII letters, hyphen, underscore and parentheses.
			if (machineIds.Length == 1 &&
				machineProfile.ComputerSystemProfile != null &&
				machineProfile.ComputerSystemProfile.Name != null)
			{
				if (machineProfile.ComputerSystemProfile.Name.Length > 80 ||
					Utility.IsFreeString(machineProfile.ComputerSystemProfile.Name, "[^ 0-9a-zA-Z\\-_()]"))
				{
					throw new ArgumentException(
						string.Format(
						CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageDataIsTooLong,
						machineProfile.ComputerSystemProfile.Name));
				}
			}

			if (machineProfile.CustomSettingProfile != null) {
				CustomPropertyUtility.CheckNameRegulation(machineProfile.CustomSettingProfile.Properties);
			}
		}

		/// <summary>
		/// アクションオーダーを取得します。
		/// </summary>
		protected override ActionOrder[] GetActionOrder()
		{
			var orders = new List<ActionOrder>();
			List<Machine> machines;
			using (var tran = Cmdb.Default.GetTransaction())
			{
				var machineDao = tran.GetDao<Dao.Machine>();
				var managerDao = tran.GetDao<Dao.Manager>();
				var diskPartitionDao = tran.GetDao<Dao.DiskPartition>();
				var machineProfileDao = tran.GetDao<Dao.MachineProfile>();

				// Every id must resolve to a machine; if the count read differs from the count
				// requested, the job fails with the ids key name.
				machines = new List<Machine>(machineDao.Enumerate(machineIds));
				if (machines == null || machineIds.Length != machines.Count) {
					throw new ArgumentNullException(ids);
				}

				// Gives the orders sequence numbers 0, 1, 2 in machine order.
				int count = 0;
				foreach (var vm in machines) {

					// A Ready machine is refused unless Force is set, it is in critical
					// maintenance, or the request changes nothing. IsDifference looks only at the
					// requested profile, so for a Ready machine it gives the same answer each
					// time.
					if (force == false && vm.RunningStatus == RunningStatus.Ready) {
						if (vm.MaintenanceStatus != MaintenanceStatus.CriticalMaintenanceNow &&
							this.IsDifference())
						{
							throw new ExecuteException(Resource.ExecuteExceptionRunning);
						}
					}

					MachineProfile tmp = null;
					// Storage requests refer to the machine's existing disks by name, so the
					// stored profile is loaded and the request merged into it together with the VM
					// server's datastores.
					if (machineProfile.StorageProfiles.Count > 0) {
						tmp = machineProfileDao.GetMachineProfile(vm);
						var vmServerManager = managerDao.GetVMServer(vm);
						var vmServerMachine = machineDao.Read(vmServerManager.InstalledMachineId);
						var datastores = diskPartitionDao.Enumerate(vmServerMachine);


						var spec = new GetDatastoreFileSpec()
						{
							Vm = vm,
							VmServerManager = vmServerManager,
							VmServerMachine = vmServerMachine,
							Datastores = datastores,
						};

						GenerateMachineProfile(spec, tmp, machineProfile);
					} else {
						// ストレージの指定がない場合は、パラメータをそのまま使います。
						tmp = new MachineProfile();
						tmp.Copy(machineProfile);
					}

					// Several machines cannot share one computer name, so the name is dropped from
					// each order's profile.
					if (machineProfile.ComputerSystemProfile != null && machineIds.Length > 1) {
						tmp.ComputerSystemProfile.Name = null;
					}

					Logger.DebugLogging(
						DLevel.DebugSublayer3,
						string.Format(
						CultureInfo.CurrentCulture,
						"ActionOrder.SetVirtualMachine: Machine is {0}", vm.Name));

					var order =
						ActionOrder.SetVirtualMachineOrder(
						Guid.Empty, count++, vm, tmp);

					// Appends the machine name in parentheses so each order's description can be
					// told apart.
					order.Description = order.Description +
						string.Format(CultureInfo.CurrentCulture, " ({0})", vm.Name);

					orders.Add(order);
				}
			}
			return orders.ToArray();
		}

		/// <summary>
		/// Merges the requested profile into the stored target profile in place. The target must
		/// have a computer system profile and at least one Root storage, or ArgumentException is
		/// thrown.
		/// </summary>
		private void GenerateMachineProfile(
			GetDatastoreFileSpec spec,
			MachineProfile targetMachineProfile,
			MachineProfile machineProfile)
		{
			if (targetMachineProfile == null || targetMachineProfile.ComputerSystemProfile == null) {
				throw new ArgumentException(
					string.Format(
					CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, profile));
			}

			if (targetMachineProfile.StorageProfiles == null ||
				targetMachineProfile.StorageProfiles.Count == 0)
			{
				var name = targetMachineProfile.ComputerSystemProfile.Name;
				if (string.IsNullOrEmpty(name)) {
					name = "machine";
				}
				throw new ArgumentException(
					string.Format(
					CultureInfo.CurrentCulture,
					Resource.ExecuteExceptionNotAvailable, name, "System Disk"));
			}

			// Looks for a Root storage; without one the machine has no system disk and the merge
			// stops.
			var flg = false;
			foreach (var tmp in targetMachineProfile.StorageProfiles)
			{
				if (tmp.Type == StorageType.Root) {
					flg = true;
					break;
				}
			}
			if (flg == false) {
				var name = targetMachineProfile.ComputerSystemProfile.Name;
				if (string.IsNullOrEmpty(name)) {
					name = "machine";
				}
				throw new ArgumentException(
					string.Format(
					CultureInfo.CurrentCulture,
					Resource.ExecuteExceptionNotAvailable, name, "System Disk"));
			}

			// Name and cost are taken from the request only when it asks for an Update.
			if (machineProfile.ComputerSystemProfile != null &&
				machineProfile.ComputerSystemProfile.Request == ProfileRequest.Update)
			{
				targetMachineProfile.ComputerSystemProfile.Request = ProfileRequest.Update;
				targetMachineProfile.ComputerSystemProfile.Name =
					machineProfile.ComputerSystemProfile.Name;
				targetMachineProfile.ComputerSystemProfile.Cost =
					machineProfile.ComputerSystemProfile.Cost;
			}

			// CPU and memory are replaced by fresh objects; when the request has none, the target
			// ends up with an empty allocation rather than its stored one.
			targetMachineProfile.CpuProfile = new ResourceAllocationBase();
			if (machineProfile.CpuProfile != null) {
				targetMachineProfile.CpuProfile.Copy(machineProfile.CpuProfile);
			}
			targetMachineProfile.MemoryProfile = new ResourceAllocationBase();
			if (machineProfile.MemoryProfile != null) {
				targetMachineProfile.MemoryProfile.Copy(machineProfile.MemoryProfile);
			}

			// Create and Import plans are gathered here and added after the loop, so the search of
			// existing storage never matches them. The id list holds each non-empty partition id
			// of a DiskPartition plan once.
			var newStoragePlans = new List<StorageProfile>();
			var diskPartitionIdArray = new List<Guid>();
			foreach (var plan in machineProfile.StorageProfiles)
			{
				if ((plan.DiskType & DiskType.DiskPartition) == DiskType.DiskPartition &&
					!diskPartitionIdArray.Contains(plan.DiskPartitionId) &&
					plan.DiskPartitionId != Guid.Empty)
				{
					diskPartitionIdArray.Add(plan.DiskPartitionId);
				}

				if (plan.Request == ProfileRequest.Create) {
					newStoragePlans.Add(plan);

				} else {
					// An Import file must exist on a datastore of the VM server. The plan then
					// still goes through the disk search, where a name clash with an existing disk
					// throws.
					if (plan.Request == ProfileRequest.Import) {
						CheckFileName(spec, plan.Location, plan.Name);
						newStoragePlans.Add(plan);
					}

					// ディスクの検索
					foreach (var diskProfile in GetStorageProfileByDisk(targetMachineProfile.StorageProfiles))
					{
						// Disks are matched by name with a culture-sensitive, case-sensitive
						// comparison; a plan with no name matches no disk.
						if (string.IsNullOrEmpty(plan.Name)) {
							continue;
						}
						if (!plan.Name.Equals(diskProfile.Name, StringComparison.CurrentCulture)) {
							continue;
						}

						if (plan.Request == ProfileRequest.Delete ||
							plan.Request == ProfileRequest.Detach)
						{
							// The system disk cannot be deleted or detached.
							if ((diskProfile.Type & StorageType.Root) == StorageType.Root) {
								throw new ArgumentException(
									string.Format(
									CultureInfo.CurrentCulture,
									Resource.ExecuteExceptionNotUsed));
							}

							diskProfile.Request = plan.Request;

						} else if (
							plan.Request == ProfileRequest.Create ||
							plan.Request == ProfileRequest.Import)
						{
							throw new ArgumentException(
								string.Format(
								CultureInfo.CurrentCulture,
								Resource.ArgumentExceptionMessageAlreadyRegistered,
								plan.Name));
						} else if (plan.Request == ProfileRequest.Update) {
							// Update copies the whole requested plan onto the matching disk.
							diskProfile.Copy(plan);
						}
					}

					// 光学ドライブの検索
					foreach (var opticalDriveProfile in GetStorageProfileByOpticalDrive(targetMachineProfile.StorageProfiles))
					{
						// Optical drives are matched by controller type, bus number and position
						// rather than by name.
						if (opticalDriveProfile.ControllerType != plan.ControllerType) {
							continue;
						}
						if (opticalDriveProfile.BusNumber != plan.BusNumber) {
							continue;
						}
						if (opticalDriveProfile.Position != plan.Position) {
							continue;
						}

						if (plan.Request == ProfileRequest.Delete) {
							opticalDriveProfile.Request = plan.Request;
						} else if (
							plan.Request == ProfileRequest.Create ||
							plan.Request == ProfileRequest.Import)
						{
							throw new ArgumentException(
								string.Format(
								CultureInfo.CurrentCulture,
								Resource.ArgumentExceptionMessageAlreadyRegistered, plan.Name));
						} else if (plan.Request == ProfileRequest.Update) {
							opticalDriveProfile.Copy(plan);
						}
					}
				}
			}

			// ロック.
			var ids = diskPartitionIdArray.ToArray();
			var locks = LockResource(ids);

			// ロック解除
			UnlockResource(locks);

			// New disks go at the end of the stored list, after all existing storage has been
			// matched.
			if (newStoragePlans.Count > 0) {
				foreach (var tmp in newStoragePlans) {
					targetMachineProfile.StorageProfiles.Add(tmp);
				}
			}

			// Networks are not merged: the requested list replaces the stored one wholesale.
			targetMachineProfile.NetworkProfiles.Clear();
			foreach (var tmp in machineProfile.NetworkProfiles) {
				targetMachineProfile.NetworkProfiles.Add(tmp);
			}

			// The custom settings object is shared with the request, not copied.
			targetMachineProfile.CustomSettingProfile = machineProfile.CustomSettingProfile;
		}

		/// <summary>
		/// 処理結果を取得します。
		/// </summary>
		/// <param name="job">ジョブ。</param>
		protected override string GetResult(Job job)
		{
			// When run synchronously, the first action with a recorded exception has it rethrown;
			// otherwise only the job id is returned.
			if (IsSync) {
				// 同期処理の場合はエラー処理.
				var frame = job.GetActionFrame();
				for (int i = 0; i < frame.Length; i++) {
					var exception = frame[i].HappenedException;
					if (exception != null) {
						throw exception;
					}
				}
			}

			return job.JobId;
		}

		/// <summary>
		/// StorageProfileのイテレータを取得します。
		/// このイテレータは、ディスク情報のリストになります。
		/// </summary>
		/// <param name="storageProfiles">StorageProfileのリスト。</param>
		/// <returns>IEnumerable＜StorageProfile＞。</returns>
		private IEnumerable<StorageProfile> GetStorageProfileByDisk(IList<StorageProfile> storageProfiles)
		{
			// Yields Root and Basic storages lazily, in list order.
			foreach (var tmp in storageProfiles) {
				if (IsDiskProfile(tmp)) {
					yield return tmp;
				}
			}
		}

		/// <summary>
		/// StorageProfileのイテレータを取得します。
		/// このイテレータは、光学ドライブ情報のリストになります。
		/// </summary>
		/// <param name="storageProfiles">StorageProfileのリスト。</param>
		/// <returns>IEnumerable＜StorageProfile＞。</returns>
		private IEnumerable<StorageProfile> GetStorageProfileByOpticalDrive(IList<StorageProfile> storageProfiles)
		{
			foreach (var tmp in storageProfiles) {
				if (IsOpticalDriveProfile(tmp)) {
					yield return tmp;
				}
			}
		}

		/// <summary>
		/// 指定したStorageProfileは、ディスク情報か否かを取得します。
		/// </summary>
		/// <param name="profile">StorageProfile。</param>
		/// <returns>true：ディスク、false：ディスクでない。</returns>
		private bool IsDiskProfile(StorageProfile profile)
		{
			// Only Root and Basic count as disks; optical drives and other types do not.
			if (profile.Type == StorageType.Root ||
				profile.Type == StorageType.Basic)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指定したStorageProfileは、光学ドライブ情報か否かを取得します。
		/// </summary>
		/// <param name="profile">StorageProfile。</param>
		/// <returns>true：光学ドライブ、false：光学ドライブでない。</returns>
		private bool IsOpticalDriveProfile(StorageProfile profile)
		{
			if (profile.Type == StorageType.OpticalDrive) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 設定変更情報に、変更なし(NoChange)以外が含まれるか否かを取得します。
		/// </summary>
		/// <returns>true：変更あり、false：変更なし。</returns>
		private bool IsDifference()
		{
			// Stops at the first part that requests anything other than NoChange.
			return this.IsDifference(machineProfile.ComputerSystemProfile) ||
				this.IsDifference(machineProfile.CpuProfile) ||
				this.IsDifference(machineProfile.MemoryProfile) ||
				this.IsDifference(machineProfile.NetworkProfiles) ||
				this.IsDifference(machineProfile.StorageProfiles);
		}

		/// <summary>
		/// 設定変更情報に、変更なし(NoChange)以外が含まれるか否かを取得します。
		/// </summary>
		/// <returns>true：変更あり、false：変更なし。</returns>
		private bool IsDifference(ComputerSystemProfile profile)
		{
			// A missing part counts as no change.
			if (profile == null) {
				return false;
			}
			if (profile.Request == ProfileRequest.NoChange) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 設定変更情報に、変更なし(NoChange)以外が含まれるか否かを取得します。
		/// </summary>
		/// <returns>true：変更あり、false：変更なし。</returns>
		private bool IsDifference(ResourceAllocationBase resource)
		{
			if (resource == null) {
				return false;
			}
			if (resource.Request == ProfileRequest.NoChange) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 設定変更情報に、変更なし(NoChange)以外が含まれるか否かを取得します。
		/// </summary>
		/// <returns>true：変更あり、false：変更なし。</returns>
		private bool IsDifference(IList<NetworkProfile> profiles)
		{
			// Any network entry with a request other than NoChange counts as a change; an empty
			// list counts as none.
			foreach (var tmp in profiles)
			{
				if (tmp.Request != ProfileRequest.NoChange) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 設定変更情報に、変更なし(NoChange)以外が含まれるか否かを取得します。
		/// </summary>
		/// <returns>true：変更あり、false：変更なし。</returns>
		private bool IsDifference(IList<StorageProfile> profiles)
		{
			// Only disks are checked, so requests on optical drives alone never count as a change.
			foreach (var tmp in this.GetStorageProfileByDisk(profiles)) {
				if (tmp.Request != ProfileRequest.NoChange) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 指定したファイル名が、データストア上に存在するかをチェックします。
		/// </summary>
		/// <param name="spec">GetDatastoreFileSpecクラスの情報。</param>
		/// <param name="datastoreName">データストア名。</param>
		/// <param name="filePath">ファイルパス。</param>
		private void CheckFileName(GetDatastoreFileSpec spec, string datastoreName, string filePath)
		{
			// Throws when the datastore is unknown or the file is not found on it.
			var datastoreFile = spec.Find(datastoreName, filePath);
			if (datastoreFile == null) {
				throw new ArgumentException(
					string.Format(
					CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessageFileNotFound,
					datastoreName,
					filePath));
			}
		}

		#endregion

	}
}
