/*
 * Serves as the shared base for strategies that place a newly created virtual machine. It holds
 * the requested profile, definition and resource set, and records each candidate host with the
 * best-scoring resource pool offered for it. It refreshes datastore estimates, reserves storage,
 * image cache and resource-pool capacity on the chosen host, and releases them again. Initialize
 * reads three engine registry values, runs the base initialization, creates a CMDB cache if none
 * was assigned, and sorts the disk profiles largest first. Subclasses add candidates, call
 * InitForEstimation and SubStrategy to evaluate hosts, then ReserveResources for the chosen one.
 * Every reservation made through the process-wide StorageReservation and ResourcePoolReservation
 * instances is recorded here so UnreserveResources can undo it.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;

using Trace = ZenvoNor.AutomationTrace;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	/// <summary>
	/// 仮想サーバ作成配置ストラテジ
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal abstract class Strategy_Create<T> : StrategyBase<T>, IDataCache_Create where T : IEngine_Create
	{
		#region LPTによる配置方針

		/// <summary>
		/// レジストリキー
		/// </summary>
		private const string registryKeyPolicy = @"CreateVMPolicy";

		/// <summary>
		/// デフォルト値
		/// </summary>
		private const int defaultPolicy = 1;

		/// <summary>
		/// ホストを分散するかどうかのインスタンス変数
		/// </summary>
		private bool hostBalancing = true;

		#endregion // LPTによる配置方針

		#region システムディスク差分サイズ

		/// <summary>
		/// レジストリキー
		/// </summary>
		private const string registryKeySystemDiskDiffSize = @"DiffCloneVM_SystemDiskDiffSize";

		/// <summary>
		/// デフォルト値
		/// </summary>
		private const int defaultSystemDiskDiffSize = 128;

		/// <summary>
		/// システムディスク差分サイズのインスタンス変数
		/// </summary>
		private int systemDiskDiffSize = 128;

		#endregion // システムディスク差分サイズ

		#region LPTによる仮想サーバ配置仮定方針

		/// <summary>
		/// レジストリキー
		/// </summary>
		private const string keyHostResourceUsage = @"CreateVM_HostResourceUsage";

		/// <summary>
		/// デフォルト値
		/// </summary>
		private const int defaultHostResourceUsage = 0;

		/// <summary>
		/// 先物理サーバ状態取得スコープのインスタンス変数
		/// </summary>
		private bool hostResourceUsage;

		#endregion // LPTによる仮想サーバ配置仮定方針

		/// <summary>
		/// CMDBキャッシュのインスタンス変数
		/// </summary>
		private CmdbCache_Create cmdb;

		/// <summary>
		/// 制約管理キャッシュのインスタンス変数
		/// </summary>
		private RestrictionManagerCache restrictionManagers;

		/// <summary>
		/// 全物理サーバのインスタンス変数
		/// </summary>
		private List<HostMachinePerformance> allHosts;

		/// <summary>
		/// 予約リソースプール
		/// </summary>
		private ResourcePoolSummary reservedResourcePool;
		#region 仮想サーバ作成パラメータ

		/// <summary>
		/// VMProfileプロパティ
		/// サブクラスで定義
		/// </summary>
		public abstract MachineProfile VMProfile
		{
			get;
			set;
		}

		/// <summary>
		/// VM構成定義のインスタンス変数
		/// </summary>
		private ServerDefinition vmDefinition;

		/// <summary>
		/// VM構成定義リソースのインスタンス変数
		/// </summary>
		private ResourceSet vmResource;

		/// <summary>
		/// 仮想サーバ作成構成で要求されるストレージプロファイル
		/// </summary>
		private VirtualDiskProfileSet virtualDiskProfiles = new VirtualDiskProfileSet();

		/// <summary>
		/// 予約ストレージ
		/// </summary>
		private Dictionary<Guid, StoragePerformance> reservedDatastores = new Dictionary<Guid, StoragePerformance>();

		/// <summary>
		/// 予約RDMストレージ
		/// </summary>
		private Dictionary<Guid, StoragePerformance> reservedRdmStorages = new Dictionary<Guid, StoragePerformance>();

		/// <summary>
		/// 予約イメージ
		/// </summary>
		private Dictionary<StoragePerformance, ScenarioImage> reservedImages = new Dictionary<StoragePerformance, ScenarioImage>();

		/// <summary>
		/// プロファイルのコストを算出
		/// </summary>
		public int VMCost
		{
			get
			{
				// A missing profile or sub-profile yields 0 instead of throwing; the other three
				// profile-derived properties follow the same rule.
				if (VMProfile == null || VMProfile.ComputerSystemProfile == null)
				{
					return 0;
				}
				return VMProfile.ComputerSystemProfile.Cost;
			}
		}

		/// <summary>
		/// プロファイルのメモリサイズを算出
		/// </summary>
		public int VMMemorySize
		{
			get
			{
				if (VMProfile == null || VMProfile.MemoryProfile == null)
				{
					return 0;
				}
				return VMProfile.MemoryProfile.VirtualQuantity;
			}
		}

		/// <summary>
		/// プロファイルのCPUリザベーションを算出
		/// </summary>
		public int VMCpuReservation
		{
			get
			{
				if (VMProfile == null || VMProfile.CpuProfile == null)
				{
					return 0;
				}
				return VMProfile.CpuProfile.Reservation;
			}
		}

		/// <summary>
		/// プロファイルのメモリリザベーションを算出
		/// </summary>
		public int VMMemoryReservation
		{
			get
			{
				if (VMProfile == null || VMProfile.MemoryProfile == null)
				{
					return 0;
				}
				return VMProfile.MemoryProfile.Reservation;
			}
		}
		#endregion // 仮想サーバ作成パラメータ

		/// <summary>
		/// Strategy_Createクラスのコンストラクタ
		/// </summary>
		public Strategy_Create()
		{
			// ストラテジオブジェクトはVI状態を復元しなくても次の計算に影響しないため、復元しない
			RetrieveVMPlacement = false;
		}

		/// <summary>
		/// CMDBキャッシュを取得および設定する
		/// </summary>
		public CmdbCache_Create Cmdb
		{
			get { return cmdb; }
			set { cmdb = value; }
		}

		/// <summary>
		/// 制約管理キャッシュを取得および設定する
		/// </summary>
		public RestrictionManagerCache RestrictionManagers
		{
			get
			{
				// Creates a default cache only when none was assigned through the setter.
				if (restrictionManagers == null)
				{
					restrictionManagers = new RestrictionManagerCache();
				}
				return restrictionManagers;
			}
			set { restrictionManagers = value; }
		}

		/// <summary>
		/// 全先物理サーバを呼び出す（全先物理サーバリストのみ取得）
		/// </summary>
		public List<HostMachinePerformance> AllHosts
		{
			get
			{
				//     list of all host performance (targetHosts and destinationHosts)
				if (allHosts == null)
				{
					// Cached on first call, so hosts added as destinations afterwards are not
					// included.
					allHosts = AllHost();
				}
				return allHosts;
			}
		}

		/// <summary>
		/// VM構成定義を取得および設定する
		/// </summary>
		public ServerDefinition VMDefinition
		{
			get { return vmDefinition; }
			set { vmDefinition = value; }
		}

		/// <summary>
		/// VM構成定義リソースセットを取得および設定する
		/// </summary>
		public ResourceSet VMResource
		{
			get { return vmResource; }
			set { vmResource = value; }
		}

		/// <summary>
		/// ホスト分散するかどうかを取得する
		/// </summary>
		protected bool HostBalancing
		{
			get { return hostBalancing; }
		}

		/// <summary>
		/// システムディスク差分サイズを取得する
		/// </summary>
		public int SystemDiskDiffSize { get { return systemDiskDiffSize; } }

		/// <summary>
		/// 先物理サーバ状態取得スコープを取得する
		/// </summary>
		public bool HostResourceUsage
		{
			get { return hostResourceUsage; }
		}

		/// <summary>
		/// 作成ストレージプロファイルセットを取得する
		/// </summary>
		protected VirtualDiskProfileSet VirtualDiskProfiles
		{
			get { return virtualDiskProfiles; }
		}

		/// <summary>
		/// 作成ストレージプロファイルセットを追加する
		/// </summary>
		/// <param name="profiles">プロファイルのストレージセット</param>
		protected void AddVirtualDiskProfiles(ICollection<StorageProfile> profiles)
		{
			foreach (StorageProfile profile in profiles)
			{
				virtualDiskProfiles.Add(new VirtualDiskProfile(profile));
			}
		}

		/// <summary>
		/// ダミーのストレージプロファイルを追加する
		/// </summary>
		/// <param name="profile">ストレージプロファイル</param>
		protected void AddDummyProfile(StorageProfile profile)
		{
			virtualDiskProfiles.Add(new VirtualDiskProfile(profile));
			virtualDiskProfiles.HasDummy = true;
		}

		/// <summary>
		/// 割り当てリソースプールを取得する
		/// </summary>
		public ResourcePoolCompound ResourcePool
		{
			get
			{
				// Null until ReserveResourcePool has run.
				if (reservedResourcePool == null)
				{
					return null;
				}
				return reservedResourcePool.Model;
			}
		}

		/// <summary>
		/// ホストごとのリソースプールを保持するインスタンス変数
		/// </summary>
		private Dictionary<Guid, ResourcePoolSummary> hostToRPs = new Dictionary<Guid, ResourcePoolSummary>();

		/// <summary>
		/// 物理サーバ毎のリソースプールオブジェクトを取得する
		/// </summary>
		public ResourcePoolSummary GetResourcePool(HostMachinePerformance host)
		{
			ResourcePoolSummary rps;
			// Looked up by MachineId; returns null for hosts that were added without a pool.
			if (!hostToRPs.TryGetValue(host.MachineId, out rps))
			{
				return null;
			}
			return rps;
		}

		/// <summary>
		/// 仮想サーバ作成候補を追加する
		/// </summary>
		/// <param name="host"></param>
		/// <param name="resourcePool"></param>
		protected void AddCandidate(Machine host, ResourcePoolSummary resourcePool)
		{
			// The host becomes a destination even when no pool is supplied.
			AddDestinationHost(host);

			if (resourcePool == null)
			{
				return;
			}
			ResourcePoolSummary r;
			if (hostToRPs.TryGetValue(host.Identifier, out r))
			{
				// The higher-scoring pool is kept and ties keep the earlier one; with an existing
				// score of 5, a new pool scoring 5 is ignored and one scoring 7 replaces it.
				if (r.Score >= resourcePool.Score)
				{
					return;
				}
			}
			hostToRPs[host.Identifier] = resourcePool;
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		public override void Initialize()
		{
			// LPTから値取得
			int policy = EngineRegistry.GetValue<int>(registryKeyPolicy, defaultPolicy);
			// Only bit 0 is read: the default of 1 turns balancing on, and a value of 2 turns it
			// off.
			hostBalancing = (policy & 0x01) == 0x01;

			systemDiskDiffSize = EngineRegistry.GetValue<int>(registryKeySystemDiskDiffSize, defaultSystemDiskDiffSize);
			// A negative registry value falls back to 128; zero is kept.
			if (systemDiskDiffSize < 0)
			{
				systemDiskDiffSize = defaultSystemDiskDiffSize;
			}
			Trace.Log("hostBalancing={0},systemDiff={1}MB", hostBalancing, systemDiskDiffSize);

			// Any positive value enables this setting, which widens the host status scope to
			// include starting hosts.
			hostResourceUsage = EngineRegistry.GetValue<int>(keyHostResourceUsage, defaultHostResourceUsage) > 0;
			Trace.Log("hostResourceUsage={0}", hostResourceUsage);
			// The scope is set before base.Initialize runs.
			MachineStatusScope = hostResourceUsage ? MachineStatusScope.ActiveAddStarting : MachineStatusScope.Active;

			// VMStrategy.initialize
			base.Initialize();

			// A CMDB cache assigned by the caller is kept.
			if (cmdb == null)
			{
				cmdb = new CmdbCache_Create();
			}

			// Only profiles added before Initialize are sorted by this call.
			virtualDiskProfiles.SortBySizeDescending();
		}

		/// <summary>
		/// ストレージ割当
		/// </summary>
		/// <param name="host">物理サーバ</param>
		/// <param name="session">MyTransaction</param>
		protected override void AddStorages(HostMachinePerformance host, MyTransaction session)
		{
			// Clean RDM storages are added once per distinct unit size, and datastores once in
			// total. For example, raw profiles of sizes 100, 100 and 200 plus two non-raw profiles
			// give two AddRdmCleanStorages calls and one AddDatastores call.
			bool datastoreRequired = false;
			HashSet<int> unitSizeSet = new HashSet<int>();

			foreach (VirtualDiskProfile profile in virtualDiskProfiles.All)
			{
				if (profile.IsRaw)
				{
					if (unitSizeSet.Contains(profile.UnitSize))
					{
						continue;
					}
					AddRdmCleanStorages(host, profile.UnitSize, session);
					unitSizeSet.Add(profile.UnitSize);
				}
				else if (!datastoreRequired)
				{
					AddDatastores(host, session);
					datastoreRequired = true;
				}
			}
		}

		/// <summary>
		/// 個別のホスト情報用にストレージ利用可能日数などの情報を設定する
		/// </summary>
		/// <param name="host"></param>
		protected void InitForEstimation(HostMachinePerformance host)
		{
			// Wraps the single host so the list overload does the work.
			List<HostMachinePerformance> hostList = new List<HostMachinePerformance>();
			hostList.Add(host);
			InitForEstimation(hostList);
		}


		/// <summary>
		/// ストレージ利用可能日数などの情報を設定する
		/// </summary>
		/// <param name="hostList"></param>
		protected void InitForEstimation(List<HostMachinePerformance> hostList)
		{
			List<Machine> machines = new List<Machine>();
			Dictionary<Guid, HostMachinePerformance> hostDic = new Dictionary<Guid, HostMachinePerformance>();
			Dictionary<Guid, StoragePerformance> datastoreDic = new Dictionary<Guid, StoragePerformance>();
			foreach (HostMachinePerformance host in hostList)
			{
				InitHostEstimation(host);
				bool needed = false;
				foreach (StoragePerformance datastore in host.Storages)
				{
					if (!datastore.IsDatastore || !datastore.VmAvailable || datastore.IsReserved || datastoreDic.ContainsKey(datastore.Id) || !cmdb.IsPermitted(datastore, host))
					{
						continue;
					}
					datastoreDic[datastore.Id] = datastore; // 同じDatastoreを共有する予約候補を= Host2でなく先頭のHostに帰属させる
					needed = true;
				}
				// Only hosts that contribute at least one datastore not already collected are
				// queried.
				if (needed)
				{
					machines.Add(host.Machine);
					hostDic[host.MachineId] = host;
				}
			}

			if (machines.Count <= 0)
			{
				return;
			}
			IGetMachineSummary[] operations = OperationFactory.GetMachineSummary(machines, MachineSummaryScope.Storage);
			// When no summary operation is available, every collected datastore is estimated from
			// its current values.
			if (operations.Length <= 0)
			{
				Trace.Log("GetMachineSummary not supported");
				InitStoragePerformance(datastoreDic.Values);
				return;
			}

			foreach (IGetMachineSummary operation in operations)
			{
				operation.Invoke();
				// A failing operation is only logged; its datastores stay in datastoreDic and are
				// handled by the fallback at the end.
				if (operation.Exception != null)
				{
					Trace.Log("GetMachineSummary failed -> {0}", operation.Exception);
					continue;
				}
				if (operation.MachineSummary == null)
				{
					continue;
				}
				foreach (KeyValuePair<Guid, MachineSummary> pair in operation.MachineSummary)
				{
					// Summaries for hosts that were not queried, or that report no storages, are
					// ignored.
					if (pair.Value.Storages != null && pair.Value.Storages.Length > 0 && hostDic.ContainsKey(pair.Key))
					{
						HostMachinePerformance host = hostDic[pair.Key];
						foreach (Storage storage in pair.Value.Storages)
						{
							if (IsDatastore(storage))
							{
								// Matched by name on the host, then by Id in the pending set.
								// Removing the entry ensures each datastore is initialized once,
								// and the method returns as soon as none remain.
								StoragePerformance datastore = host.GetStorage(storage.Name);
								if (datastore != null && datastoreDic.ContainsKey(datastore.Id))
								{
									InitStoragePerformance(datastore, storage);
									datastoreDic.Remove(datastore.Id);
									if (datastoreDic.Count <= 0)
									{
										return;
									}
								}
							}
						}
					}
				}
			}
			// Datastores that no summary covered are estimated from their existing values.
			InitStoragePerformance(datastoreDic.Values);
		}

		/// <summary>
		/// 物理サーバから状態要求する場合は、このメソッドから状態を取得できる
		/// 後々セパレートする
		/// </summary>
		/// <param name="host"></param>
		protected virtual void InitHostEstimation(HostMachinePerformance host)
		{
		}

		/// <summary>
		/// ストレージ状態を初期化する
		/// </summary>
		/// <param name="datastore"></param>
		/// <param name="storageSummary"></param>
		private void InitStoragePerformance(StoragePerformance datastore, Storage storageSummary)
		{
			// The summary is applied before the estimate, so the estimate reads the datastore's
			// fields after Set.
			datastore.Set(storageSummary);
			InitDatastoreEstimation(datastore);
		}

		/// <summary>
		/// ストレージ状態を初期化する
		/// </summary>
		/// <param name="datastores"></param>
		private void InitStoragePerformance(ICollection<StoragePerformance> datastores)
		{
			foreach (StoragePerformance datastore in datastores)
			{
				InitDatastoreEstimation(datastore);
			}
		}

		/// <summary>
		/// StoragePerformance
		/// </summary>
		/// <param name="datastore"></param>
		private void InitDatastoreEstimation(StoragePerformance datastore)
		{
			// These totals come from the shared StorageReservation and include every reservation
			// recorded so far.
			int cost = StorageReservation.Instance.GetTotalCost(datastore);
			int usage = StorageReservation.Instance.GetTotalUsage(datastore);
			datastore.EstimatedCost = cost;
			datastore.EstimatedUsage = usage;
			// With Capacity 1000 and cost 300, FreeCapacity is 700; with Size 500 and usage 100,
			// FreeDiskPercentage is 400*100/500 = 80, using integer division. A Size of 0 yields 0
			// instead of dividing.
			datastore.FreeCapacity = datastore.Capacity - cost;
			datastore.FreeUsage = datastore.DesiredMaxUsage - usage;
			datastore.FreeDiskPercentage = datastore.Size > 0 ?
				(datastore.Size - usage) * 100 / datastore.Size : 0;
			Trace.Log("{0} : cost={1}/{2},usage={3}/{4}({5}*{6}%),shared={7}",
				datastore.Name, cost, datastore.Capacity,
				usage, datastore.DesiredMaxUsage, datastore.Size, datastore.DesiredMax,
				datastore.SharedCount);
		}

		/// <summary>
		/// ストレージがデータストアかどうかを判定する
		/// </summary>
		/// <param name="storageSummary"></param>
		/// <returns></returns>
		private bool IsDatastore(Storage storageSummary)
		{
			// A flag test, so storages with other DiskType bits set still count when the Datastore
			// bit is present.
			return ((storageSummary.DiskType & DiskType.Datastore) == DiskType.Datastore);
		}

		/// <summary>
		/// サブストラテジを取得する（イメージ指定あり）
		/// </summary>
		/// <param name="template"></param>
		/// <param name="image"></param>
		/// <param name="sourceHost"></param>
		/// <param name="sourceStorage"></param>
		/// <returns></returns>
		protected SubStrategy_Create SubStrategy(Scenario template, ScenarioImage image, HostMachinePerformance sourceHost, StoragePerformance sourceStorage)
		{
			// The sub-strategy receives this strategy's own disk profile set and definition.
			return new SubStrategy_Create(this, virtualDiskProfiles, vmDefinition, template, image, sourceHost, sourceStorage);
		}

		/// <summary>
		/// サブストラテジを取得する
		/// </summary>
		/// <returns></returns>
		protected SubStrategy_Create SubStrategy()
		{
			return new SubStrategy_Create(this, virtualDiskProfiles, vmDefinition);
		}

		/// <summary>
		/// リソースを予約する
		/// </summary>
		/// <param name="host">物理サーバ</param>
		/// <param name="substrategy">SubStrategy_Create</param>
		protected void ReserveResources(HostMachinePerformance host, SubStrategy_Create substrategy)
		{
			foreach (VirtualDiskData data in substrategy.VirtualDiskDataSet.All)
			{
				// A disk with no suitable storage on this host is traced with dst=- and skipped;
				// no reservation or destination is set for it.
				StoragePerformance datastore = data.GetBestStorage(host);
				if (datastore == null)
				{
					Trace.Log("{0}({1}) : dst=-", data.Type, data.Code);
					continue;
				}

				Trace.Log("{0}({1}) : dst={2}", data.Type, data.Code, datastore.Name);
				// An RDM disk reserves the whole storage unit and is counted as one tagged LUN.
				if (datastore.IsRdm)
				{
					ReserveRdmStorageResource(datastore);
					data.Profile.SetDestination(datastore);
					AddResourceTaggedLun(datastore.Tags, data.Profile);
				}
				else
				{
					ReserveDatastoreResource(datastore, data.Cost, data.Size);

					// A system disk also reserves image cache space on the same datastore.
					if (data.IsSystemDisk)
					{
						ReserveDatastoreResource(datastore, substrategy.Image, substrategy.GetRequiredImageCacheSize(datastore));
					}

					data.Profile.SetDestination(datastore);
					AddResourceTaggedDatastore(datastore.Tags, data.Profile);
				}
			}

			// The pool recorded by AddCandidate is reserved; hosts added without a pool reserve
			// none.
			ResourcePoolSummary poolNode = GetResourcePool(host);
			if (poolNode != null)
			{
				ReserveResourcePool(poolNode);
			}
		}

		/// <summary>
		/// データーストアリソースを予約する
		/// </summary>
		/// <param name="datastore">データーストア（予約する対象）</param>
		/// <param name="cost">値</param>
		/// <param name="usage">使用値</param>
		protected void ReserveDatastoreResource(StoragePerformance datastore, int cost, int usage)
		{
			// Nothing is reserved or recorded when both values are zero or negative, so
			// UnreserveResources will not touch this datastore.
			if (cost <= 0 && usage <= 0)
			{
				return;
			}
			StorageReservation.Instance.Reserve(datastore, vmDefinition, cost, usage);
			// Keyed by datastore Id, so reserving the same datastore twice leaves a single entry
			// and a single Unreserve call later.
			reservedDatastores[datastore.Id] = datastore;
			Trace.Log("reserved {0} at {1}", vmDefinition.HostName, datastore.Name);
		}

		/// <summary>
		/// データーストアリソースリソースを予約する（イメージ指定あり）
		/// </summary>
		/// <param name="datastore"></param>
		/// <param name="image"></param>
		/// <param name="usage"></param>
		protected void ReserveDatastoreResource(StoragePerformance datastore, ScenarioImage image, int usage)
		{
			if (usage <= 0 || image == null)
			{
				return;
			}
			StorageReservation.Instance.Reserve(datastore, image, usage);
			// Keyed by datastore, so one image entry is kept per datastore.
			reservedImages[datastore] = image;
			Trace.Log("reserved {0} at {1}", image.Name, datastore.Name);
		}

		/// <summary>
		/// RDMストレージを予約する
		/// </summary>
		/// <param name="storage">RDMストレージ（予約する対象）</param>
		protected void ReserveRdmStorageResource(StoragePerformance storage)
		{
			StorageReservation.Instance.Reserve(storage);
			reservedRdmStorages[storage.Id] = storage;
			Trace.Log("reserved {0} at {1}", vmDefinition.HostName, storage.Name);
		}

		/// <summary>
		/// リソースプールリソースを予約する
		/// </summary>
		/// <param name="resourcePool">リソースプールノード</param>
		protected void ReserveResourcePool(ResourcePoolSummary resourcePool)
		{
			ResourcePoolReservation.Instance.Reserve(resourcePool.Model, vmDefinition, vmResource);
			reservedResourcePool = resourcePool;
			Trace.Log("reserved {0} at {1}", vmDefinition.HostName, resourcePool.Name);
		}


		/// <summary>
		/// 容量ベースのリソースを割り当てる
		/// </summary>
		/// <param name="tags">タグセット</param>
		/// <param name="vp">VirtualDiskプロファイル</param>
		private void AddResourceTaggedDatastore(HashSet<string> tags, VirtualDiskProfile vp)
		{
			foreach (string tag in tags)
			{
				// Tags the disk profile already required are skipped. Only the datastore's extra
				// tags are charged to vmResource with the disk size; for datastore tags {a, b} and
				// required {a}, only b is added.
				if (vp.RequiredTags.Contains(tag))
				{
					continue;
				}
				vmResource.AddTaggedDatastore(tag, vp.Size);
			}
		}

		/// <summary>
		/// RDMリソースを割り当てる
		/// </summary>
		/// <param name="tags">タグセット</param>
		/// <param name="vp">VirtualDiskプロファイル</param>
		private void AddResourceTaggedLun(HashSet<string> tags, VirtualDiskProfile vp)
		{
			foreach (string tag in tags)
			{
				if (vp.RequiredTags.Contains(tag))
				{
					continue;
				}
				// The unit size is passed as text with a count of 1.
				vmResource.AddTaggedLun(tag, vp.UnitSize.ToString(), 1L);
			}
		}

		/// <summary>
		/// リソースを予約解除する
		/// </summary>
		public virtual void UnreserveResources()
		{
			// Storage entries are released with vmDefinition as the owner and each record set is
			// cleared afterwards; the pool reservation is released through its Model.
			foreach (StoragePerformance datastore in reservedDatastores.Values)
			{
				StorageReservation.Instance.Unreserve(datastore, vmDefinition);
			}
			reservedDatastores.Clear();

			foreach (StoragePerformance storage in reservedRdmStorages.Values)
			{
				StorageReservation.Instance.Unreserve(storage);
			}
			reservedRdmStorages.Clear();

			foreach (KeyValuePair<StoragePerformance, ScenarioImage> pair in reservedImages)
			{
				StorageReservation.Instance.Unreserve(pair.Key, pair.Value);
			}
			reservedImages.Clear();

			if (reservedResourcePool != null)
			{
				ResourcePoolReservation.Instance.Unreserve(reservedResourcePool.Model, vmDefinition);
			}
		}

	}
}
