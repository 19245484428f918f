/*
 * Wraps Hyper-V WMI access behind one shared instance that caches a HyperVScope for each Hyper-V
 * host name and a HyperVCluster for each cluster host name. GetScope and GetCluster validate the
 * Manager and create missing entries under a lock on the scope cache. When both caches are
 * involved, the scope cache lock is always taken before the cluster cache lock. The many static
 * helpers build WQL select or associator queries that end in GetInstances or GetInstance, or call
 * WMI methods through InvokeMethod, reading ReturnValue and any Job path from the output
 * parameters. Other helpers read and write registry values through StdRegProv, list datastore
 * files over WMI or, for UNC paths, through System.IO, and map file extensions to datastore file
 * types.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Core;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV {
	/// <summary>
	/// HyperVのWMIアクセス用ユーティリティです。
	/// </summary>
	internal class HyperVWMI : HyperVWMIBase {
		/// <summary>
		/// HyperVのWMIアクセス用ユーティリティをRaw経由でアクセスするため、HyperVProvider専用のシングルトンです。
		/// </summary>
		/// <summary>EnabledState of a resource allocation (Ethernet connection): enabled / disabled.</summary>
		internal const ushort ENABLEDSTATE_ENABLE = STATE_ENABLED;
		internal const ushort ENABLEDSTATE_DISABLE = STATE_DISABLED;

		/// <summary>
		/// Created once by the static initializer. Because the constructor is private, Instance
		/// always returns this object, so every caller shares the same two caches.
		/// </summary>
		private static HyperVWMI instance = new HyperVWMI();

		/// <summary>
		/// キャッシュテーブル(Hostname,ScopeForHyperV)
		/// </summary>
		private Dictionary<string, HyperVScope> scopetable;

		/// <summary>
		/// キャッシュテーブル(Hostname,Cluster)
		/// </summary>
		private Dictionary<string, HyperVCluster> clustertable;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		private HyperVWMI() {
			// Keyed by Manager.HostName. This dictionary also serves as the lock object that
			// serializes scope creation, cluster creation, cluster removal and scope deletion, so
			// it must not be replaced after construction.
			scopetable = new Dictionary<string, HyperVScope>();
			// Keyed by the cluster Manager's HostName. Cluster creation and removal lock this
			// table only while already holding the scope table lock.
			clustertable = new Dictionary<string, HyperVCluster>();
		}

		/// <summary>
		/// HyperVのWMIアクセス用ユーティリティを取得します。
		/// </summary>
		/// <returns>HyperVのWMIアクセス用ユーティリティ</returns>
		internal static HyperVWMI Instance {
			get {
				return instance;
			}
		}

		/// <summary>
		/// WMI接続生成を行います。
		/// </summary>
		/// <param name="manager">WMI接続生成</param>
		/// <returns></returns>
		private HyperVScope CreateScope(Model.Manager manager) {
			// Called only from GetScope while that method holds the scopetable monitor, so no
			// other creation can race this one. A host name already in the table would make Add
			// throw.
			Debug.Log("New Scope: {0}", manager.HostName);
			HyperVScope scope = new HyperVScope(manager);
			Debug.Log("Scope Hostname: {0}", scope.Hostname);
			// The scope is cached before the cluster lookup, so it stays cached even when the
			// cluster cannot be reached or the lookup throws.
			scopetable.Add(manager.HostName, scope);

			//ClusterManagerを取得する
			Manager clusterManager = DaoUtility.GetClusterManagerByHostManager(manager);

			//ClusterManagerが取得できたら当該Clusterのnode情報として登録する
			if (clusterManager != null) {
				// GetCluster enters the scopetable monitor again, which succeeds because this
				// thread already owns it and Monitor locks are reentrant. The node is registered
				// under its own host name so the cluster can find this scope.
				try{
					HyperVCluster thisCluster = HyperVWMI.Instance.GetCluster(clusterManager);
					scope.Cluster = thisCluster;
					thisCluster.RegisterNode(manager.HostName, scope);
				}catch(ConnectionException){
					// A failed cluster connection is only logged. The host scope is still returned
					// and usable, with its Cluster left unset.
					Warning.Log("Failed to get Cluster({0}) even though node({1}) is running.", clusterManager.HostName, manager.HostName);
				}
			}

			return scope;
		}

		/// <summary>
		/// WMI接続からシステム情報を取得します。
		/// </summary>
		/// <param name="manager">WMI接続</param>
		/// <returns>システム情報</returns>
		internal HyperVScope GetScope(Manager manager) {
			// Shorthand that always initializes the scope and rethrows any initialization failure.
			return GetScope(manager, true);
		}

		/// <summary>
		/// WMI接続からシステム情報を取得します。
		/// </summary>
		/// <param name="manager">WMI接続</param>
		/// <param name="DoInitialize">Default値はtrue　初期化処理を実施するか</param>
		/// <returns>システム情報</returns>
		internal HyperVScope GetScope(Manager manager, bool DoInitialize) {
			// Validation order: a null host name, then an empty one, then a manager type other
			// than VM_SERVER_HV. Each is reported as OperationException before the cache is
			// touched.
			if (manager.HostName == null) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, "Hostname"));
			}
			if (manager.HostName == "") {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, "Hostname"));
			}
			if (manager.Type != ManagerType.VM_SERVER_HV) {
				throw new OperationException(string.Format(Resources.MSG_INVALID_MANAGER_TYPE, manager.HostName));
			}

			HyperVScope session = null;
			// Fast path reads the dictionary under a short lock; creation is serialized, and
			// the second TryGetValue inside the lock keeps two threads from both calling
			// CreateScope, whose Add would throw on a duplicate host name.
			bool cached;
			lock (scopetable) {
				cached = scopetable.TryGetValue(manager.HostName, out session);
			}
			if (!cached) {
				Monitor.Enter(scopetable);
				try {
					if (!scopetable.TryGetValue(manager.HostName, out session)) {
						session = CreateScope(manager);
					}
				}  finally {
					Monitor.Exit(scopetable);
				}
			}

			// Initialization runs after the cache lock is released, on whichever scope was found
			// or created. With DoInitialize false, the scope is returned as is, whether or not it
			// is initialized.
			if (!session.IsInitialized) {
				if (DoInitialize) {
					session.Initialize();
					// The failure is read from InitException after Initialize returns and that
					// same exception object is rethrown, so the caller sees its original type. The
					// scope itself stays in the cache.
					Exception e = session.InitException;
					if (e != null) {
						throw e;
					}
				}
			}

			return session;
		}

		/// <summary>
		/// 管理下の仮想マシンが使用するMACアドレスの最小値/最大値を返します
		/// </summary>
		/// <returns></returns>
		internal List<KeyValuePair<ulong, ulong>> GetVMSMacBoundaries() {
			// Collects the distinct MAC address ranges of all cached hosts. For example, scopes
			// reporting (10, 20), (10, 20) and (5, 5) yield one entry (10, 20): Contains drops the
			// duplicate, and (5, 5) is skipped because max is not greater than min.
			List<KeyValuePair<ulong, ulong>> boundaries;

			// The lock keeps the dictionary from changing during enumeration. Any exception raised
			// while reading one scope's range is swallowed, so one failing scope does not hide the
			// ranges of the others.
			lock (scopetable) {
				boundaries = new List<KeyValuePair<ulong, ulong>>();
				foreach (HyperVScope hvscope in scopetable.Values) {
					try {
						if (hvscope != null && hvscope.MacAddressRangeMax > hvscope.MacAddressRangeMin) {
							KeyValuePair<ulong, ulong> entry = new KeyValuePair<ulong, ulong>(hvscope.MacAddressRangeMin, hvscope.MacAddressRangeMax);

							if (!boundaries.Contains(entry)) {
								boundaries.Add(entry);
							}
						}
					}catch { }
				}
			}
			return boundaries;
		}

		/// <summary>
		/// Cluster用接続生成を行います。
		/// </summary>
		/// <param name="manager">Cluster用接続生成</param>
		/// <returns></returns>
		private HyperVCluster CreateCluster(Manager manager, bool initialize) {
			// Called only from GetCluster while both the scope and cluster table monitors are
			// held. The initialize flag goes straight to the HyperVCluster constructor.
			Debug.Log("New Cluster: {0}", manager.HostName);

			//Clusterの生成
			HyperVCluster cluster = new HyperVCluster(manager, initialize);
			Debug.Log("Cluster Name: {0}", cluster.ClusterName);
			// The cluster is cached before its event monitor is added. If AddMonitor throws, the
			// entry is removed again and only a debug message is written, yet the new cluster is
			// still returned. The next GetCluster for this host therefore builds a fresh one.
			clustertable.Add(manager.HostName, cluster);

			//スキャン用イベントの登録
			try {
				HyperVEventManager.AddMonitor(manager);
			}catch (Exception e) {
				clustertable.Remove(manager.HostName);
				Debug.Log(string.Format("Failed to add Monitor on {0}. ErrorMessage:{1}", manager.HostName, e.Message));
			}

			return cluster;
		}

		/// <summary>
		/// Cluster用接続生成からCluster情報を取得します。
		/// </summary>
		/// <param name="manager">Cluster用接続生成</param>
		/// <returns>Cluster情報</returns>
		internal HyperVCluster GetCluster(Manager manager) {
			return this.GetCluster(manager, true);
		}

		/// <summary>
		/// Cluster用接続生成からCluster情報を取得します。
		/// </summary>
		/// <param name="manager">Cluster用接続生成</param>
		/// <returns>Cluster情報</returns>
		internal HyperVCluster GetCluster(Manager manager, bool initialize) {
			// Same validation as GetScope, except that the manager must be of type
			// VM_SERVER_CLUSTER_WINDOWS and the messages name ClusterName.
			if (manager.HostName == null) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, "ClusterName"));
			}
			if (manager.HostName == "") {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, "ClusterName"));
			}
			if (manager.Type != ManagerType.VM_SERVER_CLUSTER_WINDOWS) {
				throw new OperationException(string.Format(Resources.MSG_INVALID_MANAGER_TYPE, manager.HostName));
			}
			
			HyperVCluster session = null;
			// The first lookup runs without a lock. On a miss, the scope table and then the
			// cluster table are locked and the lookup is repeated, so only one thread creates a
			// given cluster. RemoveCluster takes the two locks in the same order, which keeps the
			// pair from deadlocking.
			if (!clustertable.TryGetValue(manager.HostName, out session)) {
				Monitor.Enter(scopetable);
				try {
					Monitor.Enter(clustertable);
					try {
						if (!clustertable.TryGetValue(manager.HostName, out session)) {
							session = CreateCluster(manager, initialize);
						}
					} finally {
						Monitor.Exit(clustertable);
					}
				} finally {
					Monitor.Exit(scopetable);
				}
			}
			return session;
		}

		/// <summary>
		/// クラスタを削除する
		/// </summary>
		/// <param name="cluster"></param>
		internal void RemoveCluster(Manager cluster) {
			// Locks are taken in the same scope-then-cluster order as GetCluster. The event
			// monitor is removed before the cache entry. Removing a host name that is not cached
			// leaves the table unchanged.
			lock (scopetable) {
				lock (clustertable) {
					//スキャン用イベントの削除
					HyperVEventManager.RemoveMonitor(cluster);
					//クラスタを削除する
					clustertable.Remove(cluster.HostName);

					Debug.Log("Scope Deleted: {0}", cluster.HostName);
				}
			}
		}

		/// <summary>
		/// キャッシュされたスコープを取得します。
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		internal HyperVScope TryGetScope(Manager manager) {
			// Returns only what is already cached; nothing is created or initialized. A null,
			// empty or unknown host name yields null.
			if (string.IsNullOrEmpty(manager.HostName)) {
				return null;
			}
			HyperVScope session = null;
			if (scopetable.TryGetValue(manager.HostName, out session)) {
				return session;
			} else {
				return null;
			}
		}

		/// <summary>
		/// キャッシュされたクラスタを取得します。
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		internal HyperVCluster TryGetCluster(Manager manager) {
			// Like TryGetScope, but the lookup is done under the cluster table lock. A missing,
			// empty or unknown host name yields null.
			if (string.IsNullOrEmpty(manager.HostName)) {
				return null;
			}
			HyperVCluster session = null;
			lock (clustertable) {
				if (clustertable.TryGetValue(manager.HostName, out session)) {
					return session;
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// スコープを削除します。
		/// </summary>
		/// <param name="vmServerManager"></param>
		internal void DeleteScope(Manager vmServerManager) {
			// Removes only the cached scope, and a host name that is not cached is ignored by
			// Dictionary.Remove. Any cluster that registered this scope as a node is not touched
			// here.
			lock (scopetable) {
				scopetable.Remove(vmServerManager.HostName);
				Debug.Log("Scope Deleted: {0}", vmServerManager.HostName);
			}
		}

		/// <summary>
		/// 登録されていないVMServerのスコープを削除します。
		/// </summary>
		/// <param name="vmServerManager"></param>
		internal void DeleteScopeIfNotRegistered(Manager vmServerManager, HyperVScope scope) {
			// The whole check runs under the scope table lock, including the query for registered
			// servers, so no scope can be created for this host while the decision is made. The
			// scope parameter is not consulted; only the host name matters.
			lock (scopetable) {
				//登録されているVMServerはキャッシュから削除しない。
				List<Manager> allVmServers = DaoUtility.GetAllManagers(ManagerType.VM_SERVER_HV);
				foreach (Manager vserver in allVmServers) {
					// Host names are compared with ordinal, case-sensitive equality, so a
					// registered server stored with different casing does not keep the cached
					// scope.
					if(vmServerManager.HostName == vserver.HostName){
						Debug.Log("Scope deletion skipped: {0}", vmServerManager.HostName);
						return;
					}
				}
				//登録されていないサーバはキャッシュから削除する。
				scopetable.Remove(vmServerManager.HostName);
				Trace.Log("Scope Deleted: {0}", vmServerManager.HostName);
			}
		}

		/// <summary>
		/// スコープが持っているキャッシュ情報をクリアします。
		/// </summary>
		/// <param name="vmServerManager"></param>
		internal void ClearScope(Manager vmServerManager) {
			// Goes through GetScope, so the scope is created and initialized first if it is not
			// cached, and GetScope's validation exceptions propagate to the caller.
			HyperVScope scope = GetScope(vmServerManager);
			scope.Clear();
		}

		/// <summary>
		/// 指定したManagementScopeの接続先のハイパーバイザーで、指定したクラス名の中で一つでもインスタンスが取得できるか確認します。
		/// </summary>
		/// <param name="Scope">ManagementScope.</param>
		/// <param name="ClassName">クラス名.</param>
		internal static void CheckConnection(ManagementScope Scope, string ClassName) {
			// The collection is disposed without being enumerated. The method returns nothing, so
			// its only signal is an exception raised while the query is issued.
			SelectQuery query = new SelectQuery(ClassName);
			ManagementObjectCollection ObjSet = GetInstances(Scope, query);
			ObjSet.Dispose();
		}

		/// <summary>
		/// 全体のUUID重複チェックを行います
		/// </summary>
		/// <returns></returns>
		internal Dictionary<Guid, List<HyperVVM>> CheckDuplicatedUuid() {
			// uuidtable maps each VM UUID to the first VM seen with it, or to null once a
			// duplicate has been recorded in result. finished holds the UUIDs of scopes already
			// scanned.
			Dictionary<Guid, HyperVVM> uuidtable = new Dictionary<Guid, HyperVVM>();
			Dictionary<Guid, HyperVScope> finished = new Dictionary<Guid, HyperVScope>();
			Dictionary<Guid, List<HyperVVM>> result = new Dictionary<Guid,List<HyperVVM>>();

			TraceAll.Log("Checking duplicated UUID");
			List<HyperVScope> hvxlist = null;
			// Only the list of scopes is copied under the lock. The WMI queries that follow run
			// unlocked, so a slow host does not block scope creation.
			lock (scopetable) {
				hvxlist = new List<HyperVScope>(scopetable.Values);
			}

			HyperVScope hvx2;
			foreach (HyperVScope hvx in hvxlist) {
				// Two cached scopes with the same scope UUID are treated as one host. The second
				// one is only logged, so its VMs are not counted twice.
				if (finished.TryGetValue(hvx.Uuid, out hvx2)) {
					Debug.Log("Duplicated scope: {0}({1}) and {2}({3})", hvx2.Hostname, hvx2.Manager.HostName, hvx.Hostname, hvx.Manager.HostName);
					continue;
				}
				finished.Add(hvx.Uuid, hvx);
				try {
					// Disconnected hosts are skipped. VMs with an empty UUID are ignored, so they
					// never count as duplicates of each other.
					if (!hvx.IsConnected()) {
						Trace.Log("Skipped: {0}", hvx.Hostname);
						continue;
					}
					Debug.Log("Host: {0}", hvx.Hostname);

					foreach (HyperVVM vm in hvx.GetVMListByGUID(RequiredVMInfo.Setting).Values) {
						if (vm.Uuid == Guid.Empty) {
							continue;
						}
						CheckUUID(vm, uuidtable, result);
					}

				}
				catch (System.Threading.ThreadAbortException) {
					// Thread abort is rethrown so the scan can be cancelled. Every other failure
					// skips only the current host.
					throw;
				}
				catch {
					Debug.Log("Failed to access: {0}", hvx.Hostname);
				}
			}
			TraceAll.Log("Finished.");
			return result;
		}

		/// <summary>
		/// 仮想マシンのUUID重複を確認し重複しているUUIDを持つ仮想マシン情報をHyperVVMのリストにしてディクショナリ(Key-UUID)で格納し返却
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="table"></param>
		/// <param name="result"></param>
		private void CheckUUID(HyperVVM vm, Dictionary<Guid, HyperVVM> table, Dictionary<Guid, List<HyperVVM>> result) {
			// Tracks three states per UUID. Example with VMs a, b and c sharing UUID U: a stores
			// table[U] = a; b finds a non-null entry, sets it to null and adds result[U] = [a, b];
			// c finds the null marker and appends itself, giving [a, b, c].
			if (!table.ContainsKey(vm.Uuid)) {
				//該当UUIDにキーがない（登録なし、重複なし）
				table.Add(vm.Uuid, vm);
				return;
			}

			HyperVVM vm2 = table[vm.Uuid];
			if (vm2 != null) {
				//該当UUIDにキーあり（登録あり、重複なし）
				table[vm.Uuid] = null;
				result.Add(vm.Uuid, new List<HyperVVM>(new HyperVVM[] { vm2, vm  }));
				return;
			}

			//該当UUIDにキーあり（登録あり、重複あり）
			result[vm.Uuid].Add(vm);
		}

		/// <summary>
		/// 指定クラスID名に該当するインスタンスを取得
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetAllInstances(ManagementScope scope, string BaseClassName, string[] NeededClassNames) {
			SelectQuery csql;
			// With no class names, the base class is queried unfiltered. Otherwise ConditionOr
			// builds a condition on CLASS_CLASS from the given names.
			if (NeededClassNames == null || NeededClassNames.Length == 0) {
				csql = new SelectQuery(BaseClassName);
			} else {
				string cond = ConditionOr(CLASS_CLASS, NeededClassNames);
				csql = new SelectQuery(BaseClassName, cond);
			}
			return GetInstances(scope, csql);
		}

		/// <summary>
		/// ScopeからWMIオブジェクトを取得します
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetSelectedInstanceByName(ManagementScope scope, string ClassName, string PropertyName) {
			// Returns the first instance of the class whose Name matches the given value, or null
			// when none does.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, PropertyName);
			return GetSelectedInstance(scope, ClassName, cond);
		}

		/// <summary>
		/// Scopeから対象クラスの最初のインスタンスを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetSelectedInstance(ManagementScope scope, string ClassName) {
			// Returns the first instance of the class in enumeration order, or null when the class
			// has no instances.
			SelectQuery q1 = new SelectQuery(ClassName);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// Scopeから全クラス情報をコレクションで取得します。
		/// </summary>
		/// <returns>全クラス情報</returns>
		internal static ManagementObjectCollection GetSelectedInstances(ManagementScope scope, string ClassName) {
			// The returned collection belongs to the caller, who must dispose it.
			SelectQuery q1 = new SelectQuery(ClassName);
			return GetInstances(scope, q1);
		}

		/// <summary>
		/// Scopeから対象クラスかつ条件に合致するインスタンスを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetSelectedInstance(ManagementScope scope, string ClassName, string condition) {
			SelectQuery q1 = new SelectQuery(ClassName, condition);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// Scopeから条件に合致するクラス情報をコレクションで取得します。
		/// </summary>
		/// <returns>条件に合致するクラス情報</returns>
		internal static ManagementObjectCollection GetSelectedInstances(ManagementScope scope, string ClassName, string condition) {
			SelectQuery q1 = new SelectQuery(ClassName, condition);
			return GetInstances(scope, q1);
		}

		/// <summary>
		/// Scopeから対象クラスかつ条件に合致するインスタンスを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetSelectedInstance(ManagementScope scope, string ClassName, string condition, string[] Properties) {
			SelectQuery q1 = new SelectQuery(ClassName, condition, Properties);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// Scopeから条件に合致するクラス情報をコレクションで取得します。
		/// </summary>
		/// <returns>条件に合致するクラス情報</returns>
		internal static ManagementObjectCollection GetSelectedInstances(ManagementScope scope, string ClassName, string condition, string[] Properties) {
			SelectQuery q1 = new SelectQuery(ClassName, condition, Properties);
			return GetInstances(scope, q1);
		}

		/// <summary>
		/// Scopeから情報連関クエリを行います
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetRelatedInstance(ManagementScope scope, ManagementObject SrcObject, string ClassName) {
			// Runs an associators query from the source object's full path, limited to the given
			// result class.
			RelatedObjectQuery q1 = new RelatedObjectQuery(SrcObject.Path.Path, ClassName);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// Scopeから情報連関クエリを行います
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetRelatedInstance(ManagementScope scope, ManagementObject SrcObject, string ClassName, string RelationShipClass) {
			// Adds an association-class filter and leaves the other RelatedObjectQuery arguments
			// unset. The final false requests full objects rather than class definitions only.
			RelatedObjectQuery q1 = new RelatedObjectQuery(SrcObject.Path.Path, ClassName, RelationShipClass, null, null, null, null, false);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// 条件に合致した情報連関クエリの結果をコレクションで取得します。
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetRelatedInstances(ManagementScope scope, ManagementObject SrcObject, string ClassName, string RelationShipClass) {
			RelatedObjectQuery q1 = new RelatedObjectQuery(SrcObject.Path.Path, ClassName, RelationShipClass, null, null, null, null, false);
			return GetInstances(scope, q1);
		}

		/// <summary>
		/// Scopeから情報連関クエリを行います
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetRelatedInstance(ManagementScope scope, string SrcObject, string ClassName, string RelationShipClass) {
			// Takes the source as a path string, so callers that hold only a path need not bind a
			// ManagementObject.
			RelatedObjectQuery q1 = new RelatedObjectQuery(SrcObject, ClassName, RelationShipClass, null, null, null, null, false);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// Scopeから情報連関クエリを行います
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetRelatedInstance(ManagementScope scope, string SrcObject, string ClassName, string RelationShipClass, string RelatedRole, string ThisRole) {
			// RelatedRole and ThisRole fix which end of the association the result and the source
			// must occupy.
			RelatedObjectQuery q1 = new RelatedObjectQuery(SrcObject, ClassName, RelationShipClass, null, null, RelatedRole, ThisRole, false);
			return GetInstance(scope, q1);
		}

		/// <summary>
		/// 問い合わせた結果をコレクションで返却
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="q"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetInstances(ManagementScope scope, WqlObjectQuery q) {
			// The searcher is disposed once Get returns. The collection it produced remains the
			// caller's to enumerate and dispose.
			using (ManagementObjectSearcher search = new ManagementObjectSearcher(scope, q)) {
				return search.Get();
			}
		}

		/// <summary>
		/// 問い合わせた結果から、最初の一つを選別し返却
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="q"></param>
		/// <returns></returns>
		internal static ManagementObject GetInstance(ManagementScope scope, WqlObjectQuery q) {
			// Returns the first object and disposes the collection on the way out, so objects
			// beyond the first are not returned. An empty result gives null.
			using (ManagementObjectCollection objs = GetInstances(scope, q)) {
				foreach (ManagementObject obj in objs) {
					return obj;
				}
			}
			return null;
		}

		/// <summary>
		/// ホスト上のすべてのMSVM_ComputerSystemを列挙します。
		/// </summary>
		/// <param name="scope">ハイパーバイザーに対するManagementScope</param>
		/// <returns>ホスト上のすべてのMSVM_ComputerSystem</returns>
		internal static ManagementObjectCollection GetAllComputerSystem(ManagementScope scope) {
			// An unfiltered select of every Msvm_ComputerSystem on the host scope.
			return GetSelectedInstances(scope, CLASS_MSVM_COMPUTER_SYSTEM);
		}

		/// <summary>
		/// ホスト(Scope)から指定SystemNameの仮想マシンを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetComputerSystem(HyperVScope scope, Guid name, string elementname) {
			// Condition turns the GUID into a Name condition. If nothing matches, an
			// OperationException names the VM by the given element name instead of the GUID.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, name);
			ManagementObject cs = GetSelectedInstance(scope.Scope, CLASS_MSVM_COMPUTER_SYSTEM, cond);
			if (cs != null) {
				return cs;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, elementname));
		}

		/// <summary>
		/// レプリケーションで使用されている仮想マシンを列挙する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static List<string> GetReplicationVirtualMachine(HyperVScope scope) {
			List<string> csname = new List<string>();
			// Selects computer systems whose replication-mode property equals either listed value,
			// querying ScopeV2 instead of Scope. Returns their Name strings, disposing each object
			// after its name is read.
			object[] mode = new object[]{ 2, 3 };
			string cond = HyperVWMIBase.ConditionOr(PROPERTY_REPLICATION_MODE, mode);
			SelectQuery csql = new SelectQuery(CLASS_MSVM_COMPUTER_SYSTEM, cond);

			using (ManagementObjectCollection vmcoll = GetInstances(scope.ScopeV2, csql)) {
				foreach (ManagementObject vmmo in vmcoll) {
					using(vmmo){
						csname.Add(HyperVWMIBase.GetString(vmmo, PROPERTY_NAME));
					}
				}
			}

			return	csname;
		}

		/// <summary>
		/// ホスト(Scope)から指定SystemNameの仮想マシンを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetComputerSystem(HyperVScope scope, Guid name) {
			// Same lookup as the overload that takes an element name, but the not-found message
			// carries the GUID itself.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, name);
			ManagementObject cs = GetSelectedInstance(scope.Scope, CLASS_MSVM_COMPUTER_SYSTEM, cond);
			if (cs != null) {
				return cs;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, name));
		}

		/// <summary>
		/// ホスト(Scope)から指定ElementNameの仮想マシンを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="ElementName"></param>
		/// <returns></returns>
		internal static ManagementObject GetComputerSystemByElementName(HyperVScope scope, string ElementName) {
			// The WQL result is filtered again with an exact ordinal comparison of ElementName.
			// Non-matching objects are disposed; the first exact match is returned, or null when
			// none matches.
			string cond = HyperVWMIBase.Condition(PROPERTY_ELEMENT_NAME, ElementName);
			using (ManagementObjectCollection csset = GetSelectedInstances(scope.Scope, CLASS_MSVM_COMPUTER_SYSTEM, cond)) {
				foreach (ManagementObject cs in csset) {
					if (string.Equals(HyperVWMIBase.GetString(cs, PROPERTY_ELEMENT_NAME), ElementName)) {
						return cs;
					}
					cs.Dispose();
				}
			}
			return null;
		}

		/// <summary>
		/// ハイパーバイザーホスト(Scope)からVirtualSystemSettingDataを取得する
		/// </summary>
		/// <param name="scope">ターゲットとなるManagementScope</param>
		/// <returns></returns>
		internal static ManagementObject GetSettingData(HyperVScope scope, ManagementPath cspath) {
			// GetSettingDataBase already throws OperationException when nothing is found, so
			// callers of either method see the same exception.
			ManagementObject sd = GetSettingDataBase(scope, cspath);
			if (sd != null) {
				return sd;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VMSETTING, cspath.RelativePath));
		}

		/// <summary>
		/// ハイパーバイザーホスト(Scope)からVirtualSystemSettingDataを取得する
		/// </summary>
		/// <param name="scope">ターゲットとなるManagementScope</param>
		/// <returns></returns>
		internal static ManagementObject GetSettingDataBase(HyperVScope scope, ManagementPath cspath) {
			// For a computer system path X, the query reads "Associators of {X} WHERE
			// AssocClass=Msvm_SettingsDefineState". The first setting data object found is
			// returned.
			RelatedObjectQuery q = new RelatedObjectQuery("Associators of {" + cspath + "} WHERE AssocClass=Msvm_SettingsDefineState");
			ManagementObject sd = GetInstance(scope.Scope, q);
			if (sd != null) {
				return sd;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VMSETTING, cspath.RelativePath));
		}

		/// <summary>
		/// ハイパーバイザーホスト上(Scope)から全体設定用VSSDを取得する
		/// </summary>
		/// <param name="scope">ターゲットとなるManagementScope</param>
		/// <returns></returns>
		internal static ManagementObject GetGlobalSettingData(HyperVScope scope, ManagementPath cspath) {
			// Hosts reported as later than WS2012R2 are queried for CLASS_SETTING_DATA, older ones
			// for CLASS_GLOBAL_SETTING_DATA. A missing instance raises OperationException with the
			// relative path.
			RelatedObjectQuery q = new RelatedObjectQuery(cspath.Path, scope.IsLaterWS2012R2 ? CLASS_SETTING_DATA : CLASS_GLOBAL_SETTING_DATA);
			ManagementObject sd = GetInstance(scope.Scope, q);
			if (sd != null) {
				return sd;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VMSETTING, cspath.RelativePath));
		}

		/// <summary>
		/// ハイパーバイザーホスト(Scope)からスナップショットのVMSettingDataを取得
		/// </summary>
		/// <param name="scope">ターゲットとなるManagementScope</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetSnapshots(HyperVScope scope, Guid csname) {
			// SystemName is matched against the upper-case GUID string and combined through
			// Condition with setting type 5. The caller owns and disposes the returned collection.
			string cond = HyperVWMIBase.Condition(PROPERTY_SYSTEM_NAME, csname.ToString().ToUpper(), PROPERTY_SETTING_TYPE, (ushort)5);
			SelectQuery q = new SelectQuery(CLASS_SETTING_DATA, cond);
			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// VirtualSystemSettingDataに紐づくリソースを取得する
		/// </summary>
		/// <param name="scope">Virtual Hard Diskが格納されたホストを持っているスコープ</param>
		/// <param name="sdpath">VirtualSystemSettingData オブジェクトのWMIパス</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetResources(HyperVScope scope, ManagementPath sdpath) {
			// Returns all components of the setting data, of every resource class.
			// GetSpecifiedResourcesByClass narrows the same query with ResultClass.
			RelatedObjectQuery q = new RelatedObjectQuery("Associators of {" + sdpath + "} WHERE AssocClass=Msvm_VirtualSystemSettingDataComponent");
			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// 指定クラスのリソースを全て取得する
		/// </summary>
		/// <param name="scope">Virtual Hard Diskが格納されたホストを持っているスコープ</param>
		/// <param name="sdpath">VirtualSystemSettingData オブジェクトのWMIパス</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetSpecifiedResourcesByClass(HyperVScope scope, ManagementPath sdpath, string classname) {
			RelatedObjectQuery q = new RelatedObjectQuery("Associators of {" + sdpath + "} WHERE AssocClass=Msvm_VirtualSystemSettingDataComponent ResultClass=" + classname);
			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// 指定条件のリソースを全て取得する
		/// </summary>
		/// <param name="InstanceID">取得したいリソースのVirtualSystemSettingDataに依存するInstanceID</param>
		/// <param name="condition">追加条件</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetSpecifiedResourcesByCondition(HyperVScope scope, string InstanceID, string condition) {

			string cond = "";
			if (!string.IsNullOrEmpty(condition)) {
				// InstanceID is matched as a prefix. For example, InstanceID 'abc' with condition
				// 'X=1' gives "InstanceID like 'abc%' and X=1". With no condition, only the prefix
				// clause is used.
				cond = string.Format("InstanceID like '{0}%' and {1}", InstanceID, condition);
			} else {
				cond = string.Format("InstanceID like '{0}%' ", InstanceID);
			}

			SelectQuery q = new SelectQuery(CLASS_RESOURCE_ALLOCATION_SETTING_DATA, cond);

			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// 指定条件のリソースを全て取得する
		/// </summary>
		/// <param name="InstanceID">取得したいリソースのVirtualSystemSettingDataに依存するInstanceID</param>
		/// <param name="condition">追加条件</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetSpecifiedResourcesByClassNameAndCondition(HyperVScope scope, string InstanceID, string condition, string classname) {
			// Uses the same prefix rule as GetSpecifiedResourcesByCondition, but the caller
			// chooses the class to search instead of the fixed resource allocation class.
			string cond = "";
			if (!string.IsNullOrEmpty(condition)) {
				cond = string.Format("InstanceID like '{0}%' and {1}", InstanceID, condition);
			}
			else {
				cond = string.Format("InstanceID like '{0}%' ", InstanceID);
			}

			SelectQuery q = new SelectQuery(classname, cond);

			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// 対象リソースの初期値を取得する
		/// </summary>
		/// <param name="resource">対象リソースの識別子</param>
		/// <returns></returns>
		internal static ManagementObject GetDefaultResource(ManagementScope scope, string resource) {
			// Asks for the default value range of the capabilities for the given resource subtype.
			return GetResourceCapabilities(scope, resource, ValueRange.DefaultValue);
		}

		/// <summary>
		/// 対象リソースの射影値を取得する
		/// </summary>
		/// <param name="resource">対象リソースの識別子</param>
		/// <param name="range">射影種別</param>
		/// <returns></returns>
		internal static ManagementObject GetResourceCapabilities(ManagementScope scope, string resource, ValueRange range) {
			// Two-step lookup. First it finds the allocation capabilities for the subtype. Then it
			// finds the settings-define-capabilities link whose value range matches and whose
			// GroupComponent is that capability's path. The link's PartComponent path is bound as
			// a new ManagementObject on the same scope.
			string cond = HyperVWMIBase.Condition(PROPERTY_RESOURCE_SUB_TYPE, resource);
			SelectQuery q1 = new SelectQuery(CLASS_ALLOCATION_CAPABILITIES, cond);

			using (ManagementObjectCollection RASDs = GetInstances(scope, q1)) {
				foreach (ManagementObject RASD in RASDs) {
					using (RASD) {
						string cond2 = HyperVWMIBase.Condition(PROPERTY_VALUE_RANGE, (ushort)range, PROPERTY_GROUP_COMPONENT, RASD.Path.Path);
						SelectQuery q2 = new SelectQuery(CLASS_SETTING_DEFINE_CAPABILITIES, cond2);
						using (ManagementObjectCollection SDCs = GetInstances(scope, q2)) {
							foreach (ManagementObject SDC in SDCs) {
								using (SDC) {
									// The first matching link wins. As the return unwinds, the
									// using blocks dispose the link, the inner collection, the
									// capability object and the outer collection.
									return new ManagementObject(scope, new ManagementPath(SDC[PROPERTY_PART_COMPONENT] as string), null);
								}
							}
						}
						// Reached when a capability object has no link for the requested range;
						// the loop then tries the next capability.
						Logger.Debug.Log(string.Format("{0} instance is not found", CLASS_SETTING_DEFINE_CAPABILITIES));
					}
				}
			}
			Logger.Debug.Log(string.Format("{0} instance is not found", CLASS_ALLOCATION_CAPABILITIES));
			// Null means no capability object yielded a link for this subtype and range.
			return null;
		}

		/// <summary>
		/// 対象リソースの射影値を取得する
		/// </summary>
		/// <param name="subtype">対象リソースの識別子</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetResourceCapabilities(ManagementScope scope, string subtype) {
			string cond1 = HyperVWMIBase.Condition(PROPERTY_RESOURCE_SUB_TYPE, subtype);
			SelectQuery q1 = new SelectQuery(CLASS_ALLOCATION_CAPABILITIES, cond1);

			// Uses only the first capability object for the subtype and returns all of its
			// settings-define-capabilities links, whatever their value range.
			using (ManagementObject RASD = GetInstance(scope, q1)) {
				string cond2 = HyperVWMIBase.Condition(PROPERTY_GROUP_COMPONENT, RASD.Path.Path);
				SelectQuery q2 = new SelectQuery(CLASS_SETTING_DEFINE_CAPABILITIES, cond2);
				return GetInstances(scope, q2);
			}
		}

		internal static ManagementObject GetCluster(HyperVCluster cluster) {
			// Queries MSCluster_Cluster on the cluster's own scope. A missing instance is logged
			// and null is returned; nothing is thrown.
			SelectQuery cql = new SelectQuery(CLASS_CLUSTER_CLUSTER);
			ManagementObject mo = GetInstance(cluster.Scope, cql);
			if (mo == null) {
				Debug.Log("MSCluster_Cluster is not found.");
			}
			return mo;
		}



		/// <summary>
		/// Msvm_VirtualSystemManagementServiceの仮想システムサービスを取得し返却する。
		/// </summary>
		/// <param name="scope">HyperVScope</param>
		/// <returns></returns>
		internal static ManagementObject getVSManagementService(HyperVScope scope) {
			// A missing service object is reported as ConnectionException with the host name. The
			// switch and image service getters below follow the same rule.
			ManagementObject mo = GetSelectedInstance(scope.Scope, CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE);
			if (mo != null) {
				return mo;
			}
			throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
		}

		/// <summary>
		/// HyperVマネージャーのScope配下にMsvm_VirtualSwitchServiceを取得する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <returns>仮想スイッチサービス</returns>
		private static ManagementObject GetVirtualSwitchManagementService(HyperVScope scope) {
			ManagementObject mo = GetSelectedInstance(scope.Scope, CLASS_MSVM_VIRTUAL_SWITCH_MANAGEMENT_SERVICE);
			if (mo != null) {
				return mo;
			}
			throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
		}

		/// <summary>
		///  指定HyperVマネージャーからImageManagementServiceオブジェクトを取得します。
		/// </summary>
		/// <param name="scope">HyperVマネージャー(VMServer)のスコープ情報</param>
		/// <returns></returns>
		private static ManagementObject GetImageManagementService(HyperVScope scope) {
			// イメージ管理サービスオブジェクトの検索
			ManagementObject mo = GetSelectedInstance(scope.Scope, CLASS_MSVM_IMAGE_MANAGEMENT_SERVICE);
			if (mo != null) {
				return mo;
			}
			throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
		}

		/// <summary>
		/// VirtualSwitchを作成を行います
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="friendName">フレンドリ名</param>
		/// <returns></returns>
		internal static ManagementObject CreateVirtualSwitch(HyperVScope scope, string friendName) {
			// The switch's Name is a fresh GUID and only the friendly name comes from the caller,
			// so repeated calls with the same friendly name create distinct switches.
			string name = Guid.NewGuid().ToString();		//スイッチの名前はGUIDとして生成する

			using (ManagementObject vs = GetVirtualSwitchManagementService(scope)) {
				uint errorCode = 0;

				//引数設定
				ManagementPath path;
				// ScopeOfResidence is sent as null, and the learnable-address count comes from
				// VS_NUM_LEARNABLE_ADDRESS.
				using (ManagementBaseObject outParams = InvokeMethod(
					vs,
					METHOD_CREATE_SWITCH,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_FRIENDLY_NAME] = friendName;
						inParams[PROPERTY_NAME] = name;
						inParams[PROPERTY_NUM_LEARNABLE_ADDRESSES] = VS_NUM_LEARNABLE_ADDRESS;
						inParams[PROPERTY_SCOPE_OF_RESIDENCE] = null;
					})) {
					object o = outParams[PROPERTY_CREATED_VIRTUAL_SWITCH];
					path = (o != null) ? new ManagementPath(o.ToString()) : null;
					// Only ReturnValue 0 counts as success, and the created switch is then bound
					// from the returned path. Any other code becomes an OperationException
					// carrying that code.
					errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
				if (errorCode == 0) {
					return new ManagementObject(scope.Scope, path, null);
				}
				throw new OperationException(string.Format(Resources.MSG_VIRTUALSWITCH_CREATION_FAILED, errorCode));
			}
		}

		/// <summary>
		/// 指定Virtual Switchとスイッチポートを作成します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="name">ポート名</param>
		/// <param name="vs">作成のターゲットとなる仮想スイッチ</param>
		/// <returns>作成したスイッチポート</returns>
		internal static ManagementObject CreateSwitchPort(HyperVScope scope, string name, ManagementObject vs) {
			// The caller's name becomes the friendly name, and a fresh GUID becomes the port name.
			return CreateSwitchPort(scope, name, Guid.NewGuid().ToString(), vs);
		}

		/// <summary>
		/// 指定Virtual Switchとスイッチポートを作成します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="friendlyName">ポートの表示名</param>
		/// <param name="name">ポート名</param>
		/// <param name="vs">作成のターゲットとなる仮想スイッチ</param>
		/// <returns>作成したスイッチポート</returns>
		internal static ManagementObject CreateSwitchPort(HyperVScope scope, string friendlyName, string name, ManagementObject vs) {
			if (vs == null) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, PROPERTY_VIRTUAL_SWITCH));
			}

			// Empty names are replaced independently, so when both are empty, the port name and
			// the friendly name get two different GUIDs.
			if (string.IsNullOrEmpty(name)) {
				name = Guid.NewGuid().ToString();		//ポート名はGUIDとして生成する
			}

			if (string.IsNullOrEmpty(friendlyName)) {
				friendlyName = Guid.NewGuid().ToString();		//スイッチポートはGUIDとして生成する
			}

			using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
				uint errorCode = 0;

				//引数設定
				ManagementPath path;
				using (ManagementBaseObject outParams = InvokeMethod(
					vswitchservice,
					METHOD_CREATE_SWITCH_PORT,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_FRIENDLY_NAME] = friendlyName;
						inParams[PROPERTY_NAME] = name;
						inParams[PROPERTY_SCOPE_OF_RESIDENCE] = null;
						// The target switch is passed by its full WMI path.
						inParams[PROPERTY_VIRTUAL_SWITCH] = vs.Path.Path;
					})) {

					object o = outParams[PROPERTY_CREATED_SWITCH_PORT];
					path = (o != null) ? new ManagementPath(o.ToString()) : null;
					errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}

				if (errorCode == 0) {
					return new ManagementObject(scope.Scope, path, null);
				}

				throw new OperationException(string.Format(Resources.MSG_PORT_CREATION_FAILED, errorCode));
			}
		}

		/// <summary>
		/// 指定Virtual Switchを削除します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="vSwitch">削除対象の仮想スイッチ</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint DeleteVirtualSwitch(HyperVScope scope, ManagementPath vSwitch) {
			using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
				uint errorCode = 0;
				using (ManagementBaseObject outParams = InvokeMethod(
					vswitchservice,
					METHOD_DELETE_SWITCH,
					delegate(ManagementBaseObject inParams) {
						// 引数設定
						inParams[PROPERTY_VIRTUAL_SWITCH] = vSwitch.Path;
					})) {
					// A non-zero code throws, so the uint this method returns is always 0.
					errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
				if (errorCode == 0) {
					return errorCode;
				}
				throw new OperationException(string.Format(Resources.MSG_VIRTUALSWITCH_DELETE_FAILED, errorCode));
			}
		}

		/// <summary>
		/// 指定Virtual Switchを切断する（ネットワークアダプタとの接続を切断する）
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="ExternalEthernetPort">仮想スイッチのEXTERNALポート</param>
		/// <param name="InternalEthernetPort">仮想スイッチのINTERNALポート</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint TearDownVirtualSwitch(HyperVScope scope, ManagementPath ExternalEthernetPort, ManagementPath InternalEthernetPort, out HyperVJob job) {
			using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vswitchservice,
					METHOD_TEARDOWN_SWITCH,
					delegate(ManagementBaseObject inParams) {
						// 引数設定
						inParams[PROPERTY_EXTERNAL_ETHERNET_PORT] = ExternalEthernetPort.Path;
						// The internal port is optional and is sent as null when not given. The
						// external port is dereferenced and so must be set.
						inParams[PROPERTY_INTERNAL_ETHERNET_PORT] = (InternalEthernetPort == null) ? null : InternalEthernetPort.Path;
				})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					// Neither ReturnValue nor the job is checked here. The caller must inspect the
					// code and, when a job is returned, wait on it.
					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Virtual Switchのポートを削除します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="port">削除対象のスイッチポート</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint DeleteSwitchPort(HyperVScope scope, ManagementPath port) {
			// Any ManagementException is logged as an unknown port and reported as 0, so callers
			// treat such a port as already deleted. Non-zero codes from the method itself are
			// logged and returned, not thrown.
			try {
				using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
					uint errorCode = 0;
					using (ManagementBaseObject outParams = InvokeMethod(
						vswitchservice,
						METHOD_DELETE_SWITCH_PORT,
						delegate(ManagementBaseObject inParams) {
							// 引数設定
							inParams[PROPERTY_SWITCH_PORT] = port.Path;
						})) {
						errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
					}
					if (errorCode == 0) {
						Debug.Log("Switchport was deleted.");
					}else{
						Debug.Log("Failed to delete switchport{0}: {1}", errorCode, port.Path);
					}
					return errorCode;
				}
			}catch(ManagementException e) {
				Warning.Log("Unknown Port: {0}(Error: {1})", port.Path, e.ErrorCode);
				return 0;
			}
		}

		/// <summary>
		/// スイッチポートを削除する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="port"></param>
		/// <returns></returns>
		internal static uint ForceDeleteSwitchPort(HyperVScope scope, ManagementPath port) {
			// Unlike DeleteSwitchPort, both a non-zero ReturnValue and a ManagementException
			// become OperationException. The OperationException thrown inside the try is not a
			// ManagementException, so it passes the catch unchanged.
			try {
				using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
					uint errorCode = 0;
					using (ManagementBaseObject outParams = InvokeMethod(
						vswitchservice,
						METHOD_DELETE_SWITCH_PORT,
						delegate(ManagementBaseObject inParams) {
							inParams[PROPERTY_SWITCH_PORT] = port.Path;
						})) {
						errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
					}
					if (errorCode != 0) {
						throw new OperationException(string.Format(Resources.MSG_VIRTUALSWITCH_PORT_DELETE_FAILED, errorCode));
					}
					return errorCode;
				}
			} catch (ManagementException e) {
				throw new OperationException(string.Format(Resources.MSG_VIRTUALSWITCH_PORT_DELETE_FAILED, string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message)));
			}
		}

		/// <summary>
		/// 指定Virtual Switchにネットワークアダプタを組み込む
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="internalSwitchPort">組み込みを行うスイッチポート(仮想スイッチ経由で生成されたもの)</param>
		/// <param name="externalSwitchPort">組み込み先のスイッチポート(仮想スイッチ経由で生成されたもの)</param>
		/// <param name="internalEthernetPortFriendlyName">組み込みを行うスイッチポートの表示名</param>
		/// <param name="externalEthernetPort">組み込み先のスイッチポート名(物理NIC)</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint SetupVirtualSwitch(HyperVScope scope, ManagementPath internalSwitchPort, ManagementPath externalSwitchPort, string internalEthernetPortFriendlyName, ManagementPath externalEthernetPort, out HyperVJob job) {
			// The internal Ethernet port always gets a fresh GUID name, and the friendly name
			// falls back to that same GUID when empty.
			string internalEthernetPortName = Guid.NewGuid().ToString();
			if (string.IsNullOrEmpty(internalEthernetPortFriendlyName)) {
				internalEthernetPortFriendlyName = internalEthernetPortName;
			}

			using (ManagementObject vswitchservice = GetVirtualSwitchManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vswitchservice,
					METHOD_SETUP_SWITCH,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_EXTERNAL_ETHERNET_PORT] = externalEthernetPort.Path;
						inParams[PROPERTY_EXTERNAL_SWITCH_PORT] = externalSwitchPort.Path;
						inParams[PROPERTY_INTERNAL_ETHERNET_PORT_FRIENDLY_NAME] = internalEthernetPortFriendlyName;
						inParams[PROPERTY_INTERNAL_ETHERNET_PORT_NAME] = internalEthernetPortName;
						inParams[PROPERTY_INTERNAL_SWITCH_PORT] = internalSwitchPort.Path;
					})) {
					
					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// ポートに対するVLAN設定値を取得する
		/// </summary>
		/// <param name="portName">スイッチポート名</param>
		/// <returns></returns>
		internal static ManagementObject GetPortVLANEndPointSettingData(HyperVScope scope, string portName, string switchName) {
			// Builds the VLAN endpoint InstanceID from the switch and port names. For example,
			// switch 'S1' and port 'P1' give 'Microsoft:NetworkVSP:S1\P1'; the first matching
			// object or null is returned.
			string iid = string.Format("Microsoft:NetworkVSP:{0}\\{1}", switchName, portName);
			string cond = HyperVWMIBase.Condition(PROPERTY_INSTANCEID, iid);
			SelectQuery q = new SelectQuery(CLASS_MSVM_VLAN_ENDPOINT_SETTING_DATA, cond);
			return GetInstance(scope.Scope, q);
		}

		/// <summary>
		/// ホストから管理下のInstanceMacAddressとしてセットされるMacアドレスの範囲を返します
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="scope"></param>
		internal static void GetMacBoundary(out ulong min, out ulong max, ManagementScope scope) {
			// Reads both limits from the first management service setting data object on the host.
			// Converter.HexNumberToUInt64 converts each property string.
			SelectQuery q = new SelectQuery(CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE_SETTING_DATA);
			using (ManagementObject csd = GetInstance(scope, q)) {
				min = Converter.HexNumberToUInt64(csd[MAC_ADDRESS_RANGE_MIN].ToString());
				max = Converter.HexNumberToUInt64(csd[MAC_ADDRESS_RANGE_MAX].ToString());
			}
		}

		/// <summary>
		/// VirtualHardDiskの情報を取得します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="diskpath">ホストの仮想ディスク格納パス</param>
		/// <param name="ims">ImageManagementService</param>
		/// <returns>VirtualHardDiskの情報</returns>
		internal static string GetVirtualHardDiskInfo(HyperVScope scope, string diskpath, ref ManagementObject ims) {
			// The image management service is passed by ref, so a caller reading several disks can
			// fetch it once and reuse it. The caller remains responsible for disposing it.
			if (ims == null) {
				ims = GetImageManagementService(scope);
			}

			//VirtualHardDiskのプロパティを取得する
			string info = null;
			ManagementPath job = new ManagementPath();
			uint errorCode = 0;
			using (ManagementBaseObject outParams = InvokeMethod(
				ims,
				METHOD_GET_VIRTUAL_HARD_DISK_INFO,
				delegate(ManagementBaseObject inParams) {
					inParams[PROPERTY_PATH] = diskpath;
				})) {
				info = Convert.ToString(outParams.Properties[PROPERTY_INFO].Value);
				object o = outParams["Job"];
				job = o != null ? new ManagementPath(o.ToString()) : null;

				errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
			}

			// Only a synchronous success returns the info string. For JOB_RUNNING with a job path,
			// the method waits for the job only to log its final error code, then returns null
			// like any other failure.
			if (errorCode == 0) {
				return info;
			}

			if (errorCode == JOB_RUNNING && job != null) {
				HyperVJob hyperVJob = new HyperVJob(job, scope.Scope);
				hyperVJob.WaitForCompleted();
				errorCode = hyperVJob.GetErrorCode();
			}
			
			Warning.Log("Failed to get VHD info on {0}: {1}({2})", scope.Hostname, diskpath, errorCode);

			return null;
		}

		/// <summary>
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <returns></returns>
		internal static ManagementObject GetDiskDrive(ManagementScope scope, ManagementPath path) {
			return new ManagementObject(scope, path, null);
		}

		/// <summary>
		/// ダイナミック型の仮想ディスクを作成する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="path">作成する仮想ディスクのパス</param>
		/// <param name="size">作成する仮想ディスクの最大サイズ</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint CreateDynamicVirtualHardDisk(HyperVScope scope, string path, ulong size, out HyperVJob job) {
			// The disk creation, conversion and expansion methods share one pattern. Each fetches
			// the image management service, invokes the method, wraps any Job path in a HyperVJob
			// and returns ReturnValue unchecked, leaving the caller to wait on the job.
			using (ManagementObject ims = GetImageManagementService(scope)) {
				Debug.Log("Create Dynamic VHD: " + path);

				using (ManagementBaseObject outParams = InvokeMethod(
					ims,
					METHOD_CREATE_DYNAMIC_VIRTUAL_HARD_DISK,
					delegate(ManagementBaseObject inParams) {
						// The size is passed as given as the maximum internal size; no unit
						// conversion happens here.
						inParams[PROPERTY_MAX_INTERNAL_SIZE] = size;
						inParams[PROPERTY_PATH] = path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;
					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 固定型の仮想ディスクを作成する
		/// </summary>
		/// <param name="path">作成する仮想ディスクのパス</param>
		/// <param name="size">作成する仮想ディスクの最大サイズ</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint CreateFixedVirtualHardDisk(HyperVScope scope, string path, ulong size, out HyperVJob job) {
			using (ManagementObject ims = GetImageManagementService(scope)) {
				Debug.Log("Create Fixed VHD: " + path);

				using (ManagementBaseObject outParams = InvokeMethod(
					ims,
					METHOD_CREATE_FIXED_VIRTUAL_HARD_DISK,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_MAX_INTERNAL_SIZE] = size;
						inParams[PROPERTY_PATH] = path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 差分型の仮想ディスクを作成する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="path">作成する仮想ディスクのパス</param>
		/// <param name="ParentPath">親ディスクのパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint CreateDifferencingVirtualHardDisk(HyperVScope scope, string path, string ParentPath, out HyperVJob job) {
			using (ManagementObject ims = GetImageManagementService(scope)) {
				Debug.Log("Create Differencing VHD: " + path);

				using (ManagementBaseObject outParams = InvokeMethod(
					ims,
					METHOD_CREATE_DIFFERENCING_VIRTUAL_HARD_DISK,
					delegate(ManagementBaseObject inParams) {
						// A parent disk path is passed in place of a size.
						inParams[PROPERTY_PARENT_PATH] = ParentPath;
						inParams[PROPERTY_PATH] = path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定仮想ディスクの型を変換する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="DestinationPath">出力先仮想ディスクのパス</param>
		/// <param name="SourcePath">入力元仮想ディスクのパス</param>
		/// <param name="ToType">変換タイプ</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint ConvertVirtualHardDisk(HyperVScope scope, string DestinationPath, string SourcePath, VHDType ToType, out HyperVJob job) {
			using (ManagementObject ims = GetImageManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					ims,
					METHOD_CONVERTVIRTUAL_HARDDISK,
					delegate(ManagementBaseObject inParams) {
						inParams[PARAM_DESTINATION_PATH] = DestinationPath;
						inParams[PROPERTY_SOURCE_PATH] = SourcePath;
						// The VHDType enum value is cast to ushort for the Type parameter.
						inParams[PROPERTY_TYPE] = (ushort)ToType;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 対象ディスクの容量を変更する
		/// </summary>
		/// <param name="path"></param>
		/// <param name="size"></param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint ExpandVirtualHardDisk(HyperVScope scope, string path, ulong size, out HyperVJob job) {
			using (ManagementObject ims = GetImageManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					ims,
					METHOD_EXPAND_VIRTUAL_HARD_DISK,
					delegate(ManagementBaseObject inParams) {
						// The size is the new maximum internal size of the disk at path.
						inParams[PROPERTY_MAX_INTERNAL_SIZE] = size;
						inParams[PROPERTY_PATH] = path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 物理ディスクを取得する
		/// </summary>
		/// <param name="win32scope">ターゲットとなるManagementScope(Win32_Directory_Disk用)</param>
		/// <param name="index">インデックス値</param>
		/// <returns></returns>
		internal static ManagementObject GetPhysicalDisk(ManagementScope win32scope, uint index) {
			// The index is formatted directly into the WQL condition. A missing disk raises
			// OperationException with the index.
			string cond = string.Format("Index={0}", index);
			SelectQuery q = new SelectQuery(CLASS_WIN32_DISKDRIVE, cond);
			ManagementObject md = GetInstance(win32scope, q);
			if (md != null) {
				return md;
			}
			throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_REFERENCE_DISK, index));
		}

		/// <summary>
		/// RAWデバイスマッピングの物理ディスクを取得する
		/// </summary>
		/// <param name="win32scope">ターゲットとなるManagementScope(Win32_Directory_Disk用)</param>
		/// <param name="driveNumbers">インデックス値</param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetRawDeviceMappingDisk(ManagementScope win32scope, uint[] driveNumbers) {
			List<string> conditions = new List<string>();
			// Builds one Condition per drive number and joins them with ' or ', so a disk matching
			// any listed index is returned. The caller owns the returned collection.
			Array.ForEach(driveNumbers, x => conditions.Add(HyperVWMIBase.Condition(PROPERTY_INDEX, x)));
			SelectQuery q = new SelectQuery(CLASS_WIN32_DISKDRIVE, string.Join(" or ", conditions.ToArray()));
			return GetInstances(win32scope, q);
		}

		/// <summary>
		/// ディスクのパーテーション、及び、ボリュームを取得する
		/// </summary>
		/// <param name="win32scope">ターゲットとなるManagementScope</param>
		/// <param name="driveletter">ドライブレター 例 F:</param>
		/// <returns></returns>
		internal static ManagementObject GetDiskPartition(ManagementScope win32scope, string driveletter) {
			// Follows the logical disk whose DeviceID equals the drive letter, for example "F:",
			// to its Win32_DiskPartition. The first partition found is returned; otherwise a debug
			// line is logged and null is returned.
			RelatedObjectQuery q = new RelatedObjectQuery("Associators of { Win32_LogicalDisk.DeviceID=\"" + driveletter + "\" } WHERE ResultClass = Win32_DiskPartition");
			ManagementObject Pmo = GetInstance(win32scope, q);

			if (Pmo != null) {
				return Pmo;
			}
			Debug.Log(Resources.MSG_NOT_FOUND_DISKPARTITION, new string[] { driveletter });
			return null;
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上に仮想マシンを作成する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="resourceSettingData">仮想マシンのリソース情報</param>
		/// <param name="setting">仮想マシンの情報</param>
		/// <param name="csmo">作成された仮想マシン</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint DefineVirtualSystem(HyperVScope scope, string[] resourceSettingData, ManagementObject setting, out ManagementObject csmo, out HyperVJob job) {
			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_DEFINE_VIRTUAL_SYSTEM,
					delegate(ManagementBaseObject inParams) {
						inParams[PARAM_RESOURCE_SETTING_DATA] = resourceSettingData;
						inParams[PARAM_SOURCE_SETTING] = null;
						// System settings are sent as CIM DTD 2.0 text, while resource settings
						// arrive already serialized as strings. The source setting is sent as
						// null.
						inParams[PARAM_SYSTEM_SETTING_DATA] = setting.GetText(TextFormat.CimDtd20);
					})) {

					// The defined system is bound from its path when present; otherwise csmo is
					// null. ReturnValue and the job are returned for the caller to check.
					object os = outParams[PROPERTY_DEFINED_SYSTEM];
					if(os != null) {
						csmo = new ManagementObject(scope.Scope, new ManagementPath(os.ToString()), null);
					} else {
						csmo = null;
					}
					object oj = outParams["Job"];
					job = (oj != null) ? new HyperVJob(oj.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンを削除する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">削除対象の仮想マシンを指し示すパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint DestroyVirtualSystem(HyperVScope scope, ManagementPath cspath, out HyperVJob job) {
			using (ManagementObject vsms = getVSManagementService(scope))
			{
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_DESTROY_VIRTUAL_SYSTEM,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_COMPUTER_SYSTEM] = cspath.Path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンを変更する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">変更対象の仮想マシンを指し示すパス</param>
		/// <param name="data">仮想マシンが持つ変更予定のパラメータ情報</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint ModifyVirtualSystem(HyperVScope scope, ManagementPath cspath, ManagementObject data, out HyperVJob job) {
			// Calls the full overload and discards the new setting data path it returns.
			ManagementPath dmy;		//戻り値で受け取る必要がないため、利用する目的で定義した引数ダミー
			return ModifyVirtualSystem(scope, cspath, data, out job, out dmy);
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンを変更する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">変更対象の仮想マシンを指し示すパス</param>
		/// <param name="data">仮想マシンが持つ変更予定のパラメータ情報</param>
		/// <param name="job">ジョブ情報</param>
		/// <param name="newdata">新VSSDパス</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint ModifyVirtualSystem(HyperVScope scope, ManagementPath cspath, ManagementObject data, out HyperVJob job, out ManagementPath newdata) {
			// A null setting object is rejected before the service is fetched.
			if (data == null) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, PARAM_SETTING_DATA));
			}

			using (ManagementObject vsms = getVSManagementService(scope))
			{
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_MODIFY_VIRTUAL_SYSTEM,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_COMPUTER_SYSTEM] = cspath.Path;
						inParams[PARAM_SYSTEM_SETTING_DATA] = data.GetText(TextFormat.CimDtd20);
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					// When present, the modified setting data path gives the caller the new VSSD
					// path; otherwise newdata is null.
					object o2 = outParams[PROPERTY_MODIFIED_SETTING_DATA];
					newdata = (o2 != null) ? new ManagementPath(o2.ToString()) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンが持つリソースを変更する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">変更対象の仮想マシンを指し示すパス</param>
		/// <param name="data">仮想マシンが持つリソースが変更予定のパラメータ情報</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint ModifyVirtualSystemResources(HyperVScope scope, ManagementPath cspath, string[] data, out HyperVJob job) {
			// Null or empty resource data is rejected before any WMI call. Adding and removing
			// resources below follow the same rule.
			if (data == null || data.Length == 0) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
			}

			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_MODIFY_VIRTUAL_SYSTEM_RESOURCES,
					delegate(ManagementBaseObject inParams) {
						inParams[PROPERTY_COMPUTER_SYSTEM] = cspath.Path;
						inParams[PARAM_RESOURCE_SETTING_DATA] = data;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンが持つリソースを追加する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">変更対象の仮想マシンを指し示すパス</param>
		/// <param name="data">仮想マシンが持つリソースが変更予定のパラメータ情報</param>
		/// <param name="resources">リソースパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint AddVirtualSystemResources(HyperVScope scope, ManagementPath cspath, string[] data, out ManagementPath[] resources, out HyperVJob job) {
			if (data == null || data.Length == 0) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
			}

			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_ADD_VIRTUAL_SYSTEM_RESOURCES,
					delegate(ManagementBaseObject inParams) {
						inParams[PARAM_RESOURCE_SETTING_DATA] = data;
						inParams[PARAM_TARGET_SYSTEM] = cspath.Path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;
					object or = outParams[PROPERTY_NEW_RESOURCES];
					if (or != null) {
						// The NewResources array is converted element by element into
						// ManagementPath objects. resources is null when the output has no such
						// value.
						int count = ((Array)(outParams.Properties[PROPERTY_NEW_RESOURCES].Value)).Length;
						ManagementPath[] ary = new ManagementPath[count];
						for (int i = 0; i < count; i++) {
							ary[i] = new ManagementPath(((Array)(outParams.Properties[PROPERTY_NEW_RESOURCES].Value)).GetValue(i).ToString());
						}
						resources = ary;
					} else {
						resources = null;
					}
					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定Hyper-Vサーバ上の仮想マシンが持つリソースを削除する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">変更対象の仮想マシンを指し示すパス</param>
		/// <param name="data">仮想マシンが持つリソースが変更予定のパラメータ情報</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint RemoveVirtualSystemResources(HyperVScope scope, ManagementPath cspath, ManagementPath[] data, out HyperVJob job) {
			if (data == null || data.Length == 0) {
				throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
			}

			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_REMOVE_VIRTUAL_SYSTEM_RESOURCES,
					delegate(ManagementBaseObject inParams) {
						// data was checked above as non-null and non-empty, so this branch always
						// runs and sends the full path string of each given resource.
						if (data != null) {
							int count = data.Length;
							string[] ary = new string[count];
							for (int i = 0; i < count; i++) {
								ary[i] = ((ManagementPath)data.GetValue(i)).Path;
							}
							inParams[PARAM_RESOURCE_SETTING_DATA] = ary;
						} else {
							inParams[PARAM_RESOURCE_SETTING_DATA] = null;
						}
						inParams[PARAM_TARGET_SYSTEM] = cspath.Path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定したクラスに対するインスタンスを生成したものを返却する
		/// </summary>
		/// <returns></returns>
		public static ManagementObject CreateInstance(ManagementScope scope, string className) {
			// The class object is disposed once the instance is created. The returned instance is
			// a new, unsaved object for the caller to fill in.
			using (ManagementClass manCl = GetManagementClass(scope, className)) {
				return manCl.CreateInstance();
			}
		}

		/// <summary>
		/// 指定したクラスに対するマネージメントクラスを生成したものを返却する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="className"></param>
		/// <returns></returns>
		public static ManagementClass GetManagementClass(ManagementScope scope, string className) {
			// Binds the class by name on the given scope; the caller disposes it.
			ManagementPath man = new ManagementPath(className);
			return new ManagementClass(scope, man, null);
		}

		/// <summary>
		/// 指定仮想システムのスナップショットを取得する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="name">対象の仮想マシンのSystemName</param>
		/// <param name="snapshotPath">作成されたスナップショットパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint CreateSnapshot(HyperVScope scope, Guid name, out ManagementPath snapshotPath, out HyperVJob job) {
			using (ManagementObject vsms = getVSManagementService(scope)) {
				// The VM is looked up by GUID first, so a missing VM raises OperationException
				// before the snapshot method is invoked.
				using (ManagementObject csmo = GetComputerSystem(scope, name)) {
					using (ManagementBaseObject outParams = InvokeMethod(
						vsms,
						METHOD_CREATE_VIRTUAL_SYSTEM_SNAPSHOT,
						delegate(ManagementBaseObject inParams) {
							inParams[PARAM_SOURCE_SYSTEM] = csmo.Path.Path;
						})) {

						object o = outParams["Job"];
						job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;
						object osp = outParams[PARAM_SNAPSHOT_SETTING_DATA];
						// Returns the created snapshot's setting data path when the output has
						// one, otherwise null.
						snapshotPath = (osp != null) ? new ManagementPath(osp.ToString()) : null;

						return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
					}
				}
			}
		}

		/// <summary>
		/// 指定仮想システムのスナップショットを削除する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="snapshot">削除するスナップショットパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint RemoveSnapshot(HyperVScope scope, ManagementObject snapshot, out HyperVJob job) {
			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_REMOVE_VIRTUAL_SYSTEM_SNAPSHOT,
					delegate(ManagementBaseObject inParams) {
						// The snapshot is identified by its full WMI path.
						inParams[PARAM_SNAPSHOT_SETTING_DATA] = snapshot.Path.Path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定仮想マシンを指定スナップショット時に戻す
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="vmPath">仮想マシンのパス</param>
		/// <param name="snapshot">戻すスナップショットパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint RevertVM(HyperVScope scope, ManagementPath vmPath, ManagementObject snapshot, out HyperVJob job) {
			
			//戻り値の初期化(必須)
			job = null;

			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_APPLY_VIRTUAL_SYSTEM_SNAPSHOT,
					delegate(ManagementBaseObject inParams) {
						// The apply method receives both the target VM path and the snapshot
						// setting data path.
						inParams[PROPERTY_COMPUTER_SYSTEM] = vmPath.Path;
						inParams[PARAM_SNAPSHOT_SETTING_DATA] = snapshot.Path.Path;
				})) {
					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定スナップショット及び子スナップショットを削除する
		/// </summary>
		/// <param name="scope">Hyper-Vスコープ</param>
		/// <param name="snapshot">削除するスナップショットパス</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns></returns>
		internal static uint RemoveSnapshotTree(HyperVScope scope,ManagementObject snapshot,out HyperVJob job) {
			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_REMOVE_VIRTUAL_SYSTEM_SNAPSHOT_TREE,
					delegate(ManagementBaseObject inParams) {
						inParams[PARAM_SNAPSHOT_SETTING_DATA] = snapshot.Path.Path;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 指定された名称と同じスナップショット名のスナップショットを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="vm"></param>
		/// <param name="findName"></param>
		/// <returns></returns>
		internal static ManagementObject GetSnapshotByName(HyperVScope scope, HyperVVM vm, string findName) {
			// Combines system name, setting type 5 and element name. Two or more matches raise
			// DuplicateNameException because the target cannot be chosen. One match is returned,
			// and no match gives null.
			string cond = HyperVWMIBase.Condition(PROPERTY_SYSTEM_NAME, vm.Name, PROPERTY_SETTING_TYPE, (ushort)5, PROPERTY_ELEMENT_NAME, findName);
			SelectQuery q = new SelectQuery(CLASS_SETTING_DATA, cond);
			using (ManagementObjectCollection mos = GetInstances(scope.Scope, q)) {
				if (mos.Count > 1) {
					//指定されたスナップショットが複数存在した場合
					string message = string.Format(Resources.MSG_SNAPSHOT_CANNOT_DECIDE_TARGET, findName);
					throw new DuplicateNameException(message);
				}

				foreach (ManagementObject mo in mos) {
					return mo;
				}
			}
			return null;
		}

		/// <summary>
		/// スナップショットの親子関係データを全て取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetSnapshotsRelations(HyperVScope scope) {
			// Returns every parent-child setting relation on the host, not only those of one VM.
			SelectQuery q = new SelectQuery(CLASS_PARENT_CHILD_SETTING_DATA);
			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// ルートスナップショット（最上位階層に位置するスナップショット）を全て取得
		/// 仮想マシンのスナップショットがない場合は、ゼロ件の結果コレクションが返却される
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="systemName"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetAllRootSnapshot(HyperVScope scope, Guid systemName) {
			// The condition reads like "<SYSTEM_NAME>='<guid>' and <PARENT> IS NULL and
			// <SETTING_TYPE>='5'". The GUID here is the lower-case ToString form, whereas
			// GetSnapshots upper-cases it.
			string cond = string.Format("{0}='{1}' and {2} IS NULL and {3}='5'"
									, PROPERTY_SYSTEM_NAME, systemName.ToString()
									, PROPERTY_PARENT                           //Parentを設定するのはVssdのみ
									, PROPERTY_SETTING_TYPE);					//リソースはprevious種別のVssdとして設定をされるため、セッティングタイプのフィールドも必須

			SelectQuery q = new SelectQuery(CLASS_SETTING_DATA, cond);

			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// カレント（現在稼働中の構成）のスナップショットを返します。
		/// 現在稼働中の構成の場合は、”ゼロ件”の結果であることに注意してください。
		/// 上記現象は、HyperVの仕様であり、現在稼働中の構成には有効なコンフィグレーションが存在しません。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="csPath"></param>
		/// <returns></returns>
		internal static ManagementObject GetCurrentSnapshot(HyperVScope scope, ManagementPath csPath) {
			// Follows the previous-setting association from the computer system, with the setting
			// data as the related role and the computer system as ManagedElement.
			RelatedObjectQuery q = new RelatedObjectQuery(csPath.Path, CLASS_SETTING_DATA, CLASS_PREVIOUS_SETTING_DATA, null, null, PARAM_SETTING_DATA, "ManagedElement", false);

			//カレントのスナップショットが設定されていない場合はnullが返る
			return GetInstance(scope.Scope, q);
		}

		/// <summary>
		/// 指定スナップショットの子供を全て取得する。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="snapshotPath"></param>
		/// <returns></returns>
		internal static ManagementObjectCollection GetChildSnapshots(HyperVScope scope, ManagementPath snapshotPath) {
			// The roles make the given snapshot the Antecedent, so only settings that depend on it
			// directly are returned.
			RelatedObjectQuery q = new RelatedObjectQuery(snapshotPath.Path, CLASS_SETTING_DATA, CLASS_PARENT_CHILD_SETTING_DATA, null, null, PROPERTY_DEPENDENT, PROPERTY_ANTECEDENT, false);
			return GetInstances(scope.Scope, q);
		}

		/// <summary>
		/// スナップショットのスクリーンショットを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="sdPath"></param>
		/// <returns></returns>
		internal static byte[] GetSnapshotScreenShot(HyperVScope scope, ManagementPath sdPath) {
			ManagementBaseObject[] summaryInfomation;
			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_GET_SUMMARY_INFORMATION,
					delegate(ManagementBaseObject inParams) {
						// Requests one summary item, code 5, for exactly one setting data path.
						inParams[PARAM_REQUESTED_INFORMATION] = new uint[] { 5 };
						inParams[PARAM_SETTING_DATA] = new string[] { sdPath.Path };
				})) {

					summaryInfomation = (ManagementBaseObject[])outParams.Properties[PROPERTY_SUMMARY_INFORMATION].Value;
					Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}

			byte[] thumb = null;
			// Only the first summary entry is read; a missing thumbnail leaves the result null.
			if (summaryInfomation[0][PROPERTY_THUMBNAIL_IMAGE] != null) {
				thumb = (byte[])summaryInfomation[0][PROPERTY_THUMBNAIL_IMAGE];
			}

			return thumb;
		}

		/// <summary>
		/// 指定SystemNameの仮想マシンの実行状況を変更する
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <param name="cspath">上げ下げをしたい仮想マシンのパス</param>
		/// <param name="state">変更したい状態</param>
		/// <param name="job">ジョブ情報</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint RequestStateChange(HyperVScope scope, ManagementPath cspath, ushort state, out HyperVJob job) {
			// Binds the VM directly from its path and invokes the state change on it. The result
			// code and job are returned unchecked.
			using (ManagementObject cs = new ManagementObject(scope.Scope, cspath, null)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					cs,
					METHOD_REQUEST_STATE_CHANGE,
					delegate(ManagementBaseObject inParams) {
						inParams["RequestedState"] = state;
					})) {

					object o = outParams["Job"];
					job = (o != null) ? new HyperVJob(o.ToString(), scope.Scope) : null;

					return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}
		}

		/// <summary>
		/// 仮想マシンのゲストOSへ操作による正常終了を要求する
		/// </summary>
		/// <param name="name">対象となる仮想マシンの仮想システム名</param>
		/// <returns></returns>
		internal static uint InitiateShutdown(HyperVScope scope, Guid name) {
			// Matches shutdown components by SystemName. The first one found is invoked with Force
			// set to true and its code is returned. A VM without a shutdown component yields 0 and
			// nothing is invoked.
			SelectQuery q = new SelectQuery(CLASS_MSVM_SHUTDOWN_COMPONENT, HyperVWMIBase.Condition(PROPERTY_SYSTEM_NAME, name.ToString()));
			uint errorCode = 0;
			using (ManagementObjectCollection shutdownComps = GetInstances(scope.Scope, q)) {
				foreach (ManagementObject shutdownComp in shutdownComps) {
					using(shutdownComp){
						//操作でシャットダウンを実行
						using (ManagementBaseObject outParams = InvokeMethod(
							shutdownComp,
							METHOD_INITIATE_SHUTDOWN,
							delegate(ManagementBaseObject inParams) {
								inParams[PROPERTY_FORCE] = true;
								inParams[PROPERTY_REASON] = "Operated by TALTANOR.";
							})) {
							errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
							return errorCode;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// クラスタサービスの開始・停止を監視し、実行状態になるのを待つ
		/// </summary>
		/// <remarks>
		/// クラスタサービスが実行中でない場合に、実行状態になるのを待つ
		/// </remarks>
		/// <param name="scope"></param>
		internal static void WaitClusterServiceStartup(HyperVScope scope) {
			// Returns at once when the service is already running. Otherwise it sleeps 1000 ms
			// before each check, making at most as many checks as the timeout value. For example,
			// a value of 3 allows three checks over about three seconds, after which
			// OperationException is thrown.
			if (!IsClusterServiceRunning(scope.Win32Scope)) {
				int minutes = HyperVOperation.GetTimeout(HyperVPowerOperation.KEY_CLUSTER_SERVICE_STARTUP_TIMEOUT, HyperVPowerOperation.defaultClusterServiceStartupTimeout);

				for (int i = 1; i <= minutes; i++) {
					System.Threading.Thread.Sleep(1000);
					if (IsClusterServiceRunning(scope.Win32Scope)) {
						Debug.Log("Cluster Service's running state confirmed in {0}s.", i);
						return;
					}
				}
				throw new OperationException(Resources.MSG_CONFIRM_CLUSTER_SERVICE_STATE_TIMEOUT);
			}
		}

		/// <summary>
		/// クラスタサービスが実行中であるかを判定する
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static bool IsClusterServiceRunning(ManagementScope scope) {
			// Looks up the cluster service by name on the given Win32 scope. Running means State
			// equals SERVICE_STATE_RUNNING exactly; a missing service counts as not running.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, SERVICE_NAME_CLUSTER_SERVICE);
			using (ManagementObject SvcInstance = GetSelectedInstance(scope, CLASS_WIN32_SERVICE, cond)) {
				if (SvcInstance != null) {
					return HyperVWMIBase.GetString(SvcInstance, PROPERTY_STATE).Equals(SERVICE_STATE_RUNNING);
				}
				return false;
			}
		}

		/// <summary>
		/// 仮想マシンの状態を取得する
		/// </summary>
		/// <param name="name">対象となる仮想マシンの仮想システム名</param>
		/// <returns></returns>
		internal static ushort GetEnabledState(HyperVScope scope, Guid name) {
			// GetComputerSystem throws when the VM is absent, so no default state is ever
			// returned.
			using (ManagementObject mo = GetComputerSystem(scope, name)) {
				return HyperVWMIBase.GetValue<ushort>(mo, PROPERTY_ENABLED_STATE);
			}
		}

		/// <summary>
		/// Win32_OperatingSystemクラスを取得します。
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementObject GetOperatingSystem(HyperVScope scope) {

			// Win32_OperatingSystemの検索
			SelectQuery q = new SelectQuery(CLASS_WIN32_OPERATING_SYSTEM);
			// Queries Win32Scope, not the virtualization scope. A missing instance is logged and
			// null is returned.
			ManagementObject mo = GetInstance(scope.Win32Scope, q);
			if (mo != null) {
				return mo;
			}
			Debug.Log("Win32_OperatingSystem is not found.");
			return null;
		}

		/// <summary>Windows' shutdown reason "other" (SHTDN_REASON_MAJOR_OTHER), passed to Win32Shutdown.</summary>
		internal const int SHUTDOWN_REASON_MAJOR_OTHER = 0x00000000;

		/// <summary>
		/// Win32_OperatingSystemのWin32Shutdownを実行します。
		/// </summary>
		/// <param name="os">Win32_OperatingSystem</param>
		/// <returns>リターンコード</returns>
		internal static uint Win32Shutdown(ManagementObject os, int Flags, int Reserved) {
			//操作してシャットダウンを実行
			using (ManagementBaseObject outParams = InvokeMethod(os, METHOD_WIN32_SHUTDOWN, delegate(ManagementBaseObject inParams) {
				// Flags and Reserved are passed through unchanged, and the raw return code is
				// returned.
				inParams[PARAM_FLAGS] = Flags;
				inParams[PARAM_RESERVED] = Reserved;
			})) {
				return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
			}
		}

		internal static string GetHostname(HyperVScope scope) {
			SelectQuery q = new SelectQuery(CLASS_WIN32_COMPUTER_SYSTEM);
			// Returns the Name of Win32_ComputerSystem from the Win32 scope, or null after a debug
			// log when none is found.
			using (ManagementObject cs = GetInstance(scope.Win32Scope, q)) {
				if (cs != null) {
					return (string)cs[PROPERTY_NAME];
				}
			}
			Debug.Log("Win32_ComputerSystem is not found.");
			return null;
		}

		/// <summary>
		/// 該当するHyper-Vサーバが持つターミナルサービスが使っているポート番号を取得する
		/// </summary>
		/// <param name="scope"></param>	
		/// <returns>ポート番号</returns>
		internal static int GetTerminalServiceListenPort(HyperVScope scope) {
			using (ManagementObject tss = GetSelectedInstance(scope.Scope, CLASS_MSVM_TERMINAL_SERVICE)) {
				if (tss != null) {
					// The listener port is read as uint and cast to int. A missing terminal
					// service becomes ConnectionException.
					return (int)HyperVWMIBase.GetValue<uint>(tss, PROPERTY_LISTENER_PORT);
				}
			}
			throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
		}

		internal static string[] GetKvpExchangeComponent(HyperVScope scope, ManagementPath cspath) {
			// Returns the guest intrinsic exchange items of the VM's key-value exchange device, or
			// null when the VM has no such device.
			string[] kvpexchange = null;
			using(ManagementObject kvp = GetSystemDevice(scope, cspath, CLASS_KVP_EXCHANGE)){
				if (kvp != null) {
					kvpexchange = (string[])kvp[PROPERTY_GUEST_INTRINSIC_EXCHANGE_ITEMS];
				}
			}
			return kvpexchange;
		}

		/// <summary>
		/// 指定された仮想マシンのハートビートの操作状態を取得します。
		/// </summary>
		/// <param name="cspath"></param>
		/// <returns></returns>
		internal static ushort GetHeartbeatStatus(HyperVScope scope, ManagementPath cspath) {
			ushort status = 0;
			using (ManagementObject heartbeat = GetSystemDevice(scope, cspath, CLASS_HEARTBEAT)) {
				if (heartbeat != null) {
					// Only the first OperationalStatus entry is used, and 0 means no heartbeat
					// device was found. GetVirtualMachineStatus treats the value 2 as operating.
					status = ((ushort[])heartbeat[PROPERTY_OPERATIONAL_STATUS])[0];
				}
			}
			return status;
		}

		/// <summary>
		/// 指定されたManagementPathに紐づいたデバイスを取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="cspath"></param>
		/// <param name="device"></param>
		/// <returns></returns>
		internal static ManagementObject GetSystemDevice(HyperVScope scope, ManagementPath cspath, string device) {
			// Runs an associators query over Msvm_SystemDevice limited to the device class, and
			// returns the first device found or null.
			RelatedObjectQuery q = new RelatedObjectQuery("Associators of {" + cspath + "} WHERE AssocClass=Msvm_SystemDevice ResultClass=" + device);
			return GetInstance(scope.Scope, q);
		}

		/// <summary>
		/// HyperVホストから全てのVM情報のオブジェクトを返す
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="RequestedInformation"></param>
		/// <returns>VMのGUIDをキーにManagementBaseObjectを格納したDictionary オブジェクト</returns>
		internal Dictionary<Guid, ManagementBaseObject> GetAllVMSummaries(HyperVScope scope, uint[] RequestedInformation) {

			// An instance method, though it uses none of the cache state. Passing null SettingData
			// requests summaries for all VMs on the host. A non-zero code or an empty reply gives
			// an empty dictionary.
			Dictionary<Guid, ManagementBaseObject> result = new Dictionary<Guid, ManagementBaseObject>();
			ManagementBaseObject[] objSummaryInformations;
			uint errorCode = 0;

			using (ManagementObject vsms = getVSManagementService(scope)) {
				using (ManagementBaseObject outParams = InvokeMethod(
					vsms,
					METHOD_GET_SUMMARY_INFORMATION,
					delegate(ManagementBaseObject inParams) {
						inParams[PARAM_REQUESTED_INFORMATION] = RequestedInformation;
						inParams[PARAM_SETTING_DATA] = null;
				})) {

					objSummaryInformations = (ManagementBaseObject[])outParams.Properties[PROPERTY_SUMMARY_INFORMATION].Value;
					errorCode = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
				}
			}

			//ManagementBaseオブジェクトからGuidを抽出し、Guidをキーに追加する
			if (errorCode == 0) {
				if (objSummaryInformations != null) {
					foreach (ManagementBaseObject obj in objSummaryInformations) {
						// Each entry is keyed by the GUID parsed from its Name, so Name must parse
						// as a GUID. A repeated Name would make Add throw.
						Guid guid = new Guid(GetString(obj, PROPERTY_NAME));
						result.Add(guid, obj);
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// 指定されたホスト上にあるすべての仮想マシン（スナップショットは除く）に対する
		/// 稼働状態をVirtualMachineStatus形式で取得します。
		/// </summary>
		/// <param name="scope">ターゲットとなるVMServerのManagementScope</param>
		/// <returns>仮想マシンの稼働状態</returns>
		internal static VirtualMachineStatus[] GetVirtualMachineStatus(HyperVScope scope) {
			List<VirtualMachineStatus> stats = new List<VirtualMachineStatus>();
			using (ManagementObjectCollection collection = GetAllComputerSystem(scope.Scope)) {
				foreach (ManagementObject mo in collection) {
					using (mo) {
						// スナップショットを除外する
						string name = GetString(mo, PROPERTY_NAME);
						string elementName = GetString(mo, PROPERTY_ELEMENT_NAME);
						// Entries whose ElementName equals their Name are skipped; every remaining
						// Name is parsed as a GUID.
						if (elementName.Equals(name)) {
							continue;
						}

						// A heartbeat status of 2 marks the guest OS as operating. Any other
						// value, including 0 for no heartbeat device, counts as not responding.
						// Each VM costs one extra associator query for this.
						VirtualMachineStatus stat = new VirtualMachineStatus();
						stat.Name = new Guid(name);
						stat.ElementName = elementName;
						stat.CSPath = mo.Path;
						// OS稼働状態
						if (2 == GetHeartbeatStatus(scope, mo.Path)) {
							stat.OperatingSystemStatus = OperatingSystemStatus.OPERATING;
						} else {
							stat.OperatingSystemStatus = OperatingSystemStatus.NOT_RESPONDING;
						}
						// VM稼働状態
						ushort[] vmops = (ushort[])(mo[PROPERTY_OPERATIONAL_STATUS]);
						// Only the first OperationalStatus value is mapped. The power state comes
						// from EnabledState through Converter.ConvertPowerStatus.
						stat.OperationalStatus = (OperationalStatus)vmops[0];
						// VM電力状態
						stat.PowerStatus = Converter.ConvertPowerStatus(HyperVWMIBase.GetValue<ushort>(mo, PROPERTY_ENABLED_STATE));
						// コレクションに追加する。
						stats.Add(stat);
					}
				}
			}
			return stats.ToArray();
		}

		/// <summary>
		/// 指定したパスのWin32_Directoryオブジェクトを取得します。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="fullpath">Directoryのパス</param>
		/// <returns>Win32_Directory</returns>
		internal static ManagementObject GetDirectory(ManagementScope scope, string fullpath) {
			// Normalizes the trailing separator. 'C:\VMs\' becomes 'C:\VMs', while a drive root
			// 'C:\' is cut to 'C:' and then gets its backslash back, so a drive root keeps its
			// backslash.
			if (fullpath.EndsWith("\\")) {
				fullpath = fullpath.Substring(0, fullpath.Length - 1);
				if (fullpath.EndsWith(":")) {
					fullpath = fullpath + "\\";
				}
			}
			// A missing directory yields null.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, fullpath);
			SelectQuery q = new SelectQuery(CLASS_WIN32_DIRECTORY, cond);
			ManagementObject dir = GetInstance(scope, q);
			if (dir != null) {
				return dir;
			}
			return null;
		}

		/// <summary>
		/// 指定したパスのCIM_DataFileオブジェクトを取得します。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="fullpath">ファイルのパス</param>
		/// <returns>CIM_DataFile</returns>
		internal static ManagementObjectCollection GetFile(ManagementScope scope, string fullpath) {
			// Exact Name match on CIM_DataFile. The caller owns the returned collection, which is
			// empty when no file matches.
			string cond = HyperVWMIBase.Condition(PROPERTY_NAME, fullpath);
			SelectQuery q = new SelectQuery(CLASS_DATAFILE, cond);
			return GetInstances(scope, q);
		}

		/// <summary>
		/// Win32_Directoryのサブディレクトリを取得する
		/// </summary>
		/// <param name="Win32Scope"></param>
		/// <param name="dir">Win32_Directory</param>
		/// <returns>Win32_Directory</returns>
		internal static ManagementObjectCollection GetSubDirectory(ManagementScope Win32Scope, ManagementObject dir) {
			// With the directory as the GroupComponent of Win32_SubDirectory, only its direct
			// subdirectories are returned, not its parent.
			RelatedObjectQuery q = new RelatedObjectQuery(dir.Path.Path, null, CLASS_WIN32_SUB_DIRECTORY, null, null, null, PROPERTY_GROUP_COMPONENT, false);
			return GetInstances(Win32Scope, q);
		}

		/// <summary>
		/// Win32_Directoryのファイルを取得する
		/// </summary>
		/// <param name="Win32Scope"></param>
		/// <param name="dir">Win32_Directory</param>
		/// <returns>CIM_DataFileCollection</returns>
		internal static ManagementObjectCollection GetFiles(ManagementScope Win32Scope, ManagementObject dir) {
			// The directory-contains-file association gives the files that sit directly in the
			// directory.
			RelatedObjectQuery q = new RelatedObjectQuery(dir.Path.Path, null, CLASS_DIRECTORY_CONTAINS_FILE, null, null, null, null, false);
			return GetInstances(Win32Scope, q);
		}

		/// <summary>
		/// ファイルの取得を行います。
		/// </summary>
		/// <param name="Win32Scope"></param>
		/// <param name="dir">ディレクトリのパス</param>
		/// <param name="fileExtensions">ファイルの拡張子</param>
		/// <returns>CIM_DataFileCollection</returns>
		internal static ManagementObjectCollection GetFiles(ManagementScope Win32Scope, string dir, string[] fileExtensions) {
			// Splits at the first backslash, so 'D:\VMs\disk\' gives drive 'D:' and path
			// '\VMs\disk\'. The extensions are OR-ed together in parentheses and combined with the
			// drive and path condition.
			string driveName = dir.Substring(0, dir.IndexOf("\\"));
			string pathName = dir.Substring(dir.IndexOf("\\"));

			string cond = string.Format("({0}) and {1}", ConditionOr(PROPERTY_EXTENSION, fileExtensions), Condition(PROPERTY_DRIVE, driveName, PROPERTY_PATH, pathName));
			SelectQuery q = new SelectQuery(CLASS_DATAFILE, cond);
			return GetInstances(Win32Scope, q);
		}

		/// <summary>
		/// ディレクトリを削除する
		/// </summary>
		/// <param name="DirName">フルパス形式のディレクトリ名</param>
		/// <param name="ISForceDetele">強制的にディレクトリを削除するかを指示するフラグ</param>
		/// <returns>削除の成功可否</returns>
		internal static bool RemoveDirectoryByCondition(ManagementScope Win32Scope, string DirName, bool ISForceDetele) {
			using (ManagementObject Win32_Dir = GetDirectory(Win32Scope, DirName))
			{

				// A directory that does not exist counts as already removed.
				if (Win32_Dir == null)
					return true;

				// Without the force flag, any subdirectory or file makes the method return false
				// before anything is deleted.
				if (!ISForceDetele)
				{
					//サブディレクトリが存在しないことを確認
					using (ManagementObjectCollection subdirictorys = GetSubDirectory(Win32Scope, Win32_Dir))
					{

						if (subdirictorys != null && subdirictorys.Count != 0)
						{
							Debug.Log("Subdirectory exists in {0}", new string[] { DirName });
							return false;
						}
					}

					//ファイルが存在しないことを確認
					using (ManagementObjectCollection files = GetFiles(Win32Scope, Win32_Dir))
					{
						if (files != null && files.Count != 0)
						{
							Debug.Log("File exists in {0}", new string[] { DirName });
							return false;
						}
					}
				}

				//引数なしのInvokeを実行
				using (ManagementBaseObject outParam = Win32_Dir.InvokeMethod(METHOD_DELETE, null, null))
				{
					//実行後処理
					uint n = Convert.ToUInt32(outParam.Properties[HyperVWMIBase.ARGUMENT_RETURN_VALUE].Value);
					// Win32_Directory Delete takes no arguments. A non-zero result is logged and
					// reported as false.
					if (n != 0)
					{
						Debug.Log("Failed to delete Directory({0}). Error: {1}", new string[] { DirName, n.ToString() });
						return false;
					}
				}

				Debug.Log("Directory({0}) removed.", DirName);
				return true;
			}
		}

		/// <summary>
		/// 仮想マシンのサムネイル画像を取得します。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="cspath"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="imageData"></param>
		/// <returns></returns>
		internal static uint GetVirtualSystemThumbnailImage(HyperVScope scope, ManagementPath cspath, UInt16 width, UInt16 height, out byte[] imageData) {
			using (ManagementObject msvsmset = getVSManagementService(scope)) {
				// The thumbnail method targets the VM's setting data path, not the computer system
				// path. So the setting data is looked up first, and GetSettingData throws if it is
				// missing.
				using (ManagementObject data = GetSettingData(scope, cspath)) {
					using (ManagementBaseObject outParams = InvokeMethod(
						msvsmset,
						METHOD_GET_VIRTUAL_SYSTEM_THUMBNAIL_IMAGE,
						delegate(ManagementBaseObject inParams) {
							inParams[PARAM_HEIGHT_PIXELS] = height;
							inParams[PARAM_TARGET_SYSTEM] = data.Path.Path;
							inParams[PARAM_WIDTH_PIXELS] = width;
						})) {

						// imageData is taken from the output whatever ReturnValue says, so the
						// caller must check the returned code before using it.
						imageData = (byte[])outParams.Properties[PROPERTY_IMAGE_DATA].Value;

						return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
					}
				}
			}
		}

		/// <summary>
		/// StdRegProv用のManagementClassを作成します。
		/// </summary>
		/// <param name="scope"></param>
		/// <returns></returns>
		internal static ManagementClass GetRegClass(HyperVScope scope) {
			// StdRegProv is bound on Win32Scope. Every registry helper below creates and disposes
			// its own instance.
			ManagementPath regMgPath = new ManagementPath(CLASS_STD_REG_PROV);
			return new ManagementClass(scope.Win32Scope, regMgPath, null);
		}

		/// <summary>
		/// 指定したパスにサブキーを作成する。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey">サブキー</param>
		/// <returns></returns>
		internal static uint CreateKey(HyperVScope scope, string subkey) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//   例）HKEY_LM\Software\xxx 配下にabc-defを作成する場合
			//       HKEY_LM      : hDefKey
			//       Software\xxx : Regpath
			//       abc-def      : subkey
			
			string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);

			using (ManagementClass regClass = GetRegClass(scope)) {
				// Creates REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, filled in with subkey, under
				// HKEY_LOCAL_MACHINE and returns StdRegProv's code.
				using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_CREATE_KEY, delegate(ManagementBaseObject inParams) {
					inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
					inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
				})) {
					return (uint)regIn[ARGUMENT_RETURN_VALUE];
				}
			}
		}

		/// <summary>
		/// 指定したパスのサブキーを削除する。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey"></param>
		/// <returns></returns>
		internal static uint DeleteKey(HyperVScope scope, string subkey) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//  例）HKEY_LM\Software\xxx 配下にabc-defを削除する場合
			//     HKEY_LM      : hDefKey
			//     Software\xxx : Regpath
			//     abc-def      : subkey
			List<string> subkeylist = EnumKey(scope, REGISTRY_PATH_FOR_PORT_GROUP);

			//対象キーが存在するか確認	
			if (subkeylist.Contains(subkey)) {
				// Deletion is attempted only when EnumKey lists the subkey under
				// REGISTRY_PATH_FOR_PORT_GROUP. A missing subkey returns 0 without a call, so a
				// second delete also returns 0.
				string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);

				using (ManagementClass regClass = GetRegClass(scope)) {
					using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_DELETE_KEY, delegate(ManagementBaseObject inParams) {
						inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
						inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
					})) {
						return (uint)regIn[ARGUMENT_RETURN_VALUE];
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// 指定したサブキーの以下にあるキーを列挙する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="regPath"></param>
		/// <returns></returns>
		internal static List<string> EnumKey(HyperVScope scope, string regPath) {
			using (ManagementClass regClass = GetRegClass(scope)) {
				using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_ENUM_KEY, delegate(ManagementBaseObject inParams) {
					inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
					inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
				})) {
					// A failed enumeration and a key without subkeys both give an empty list, so
					// callers cannot tell them apart.
					uint retval = (uint)regIn[ARGUMENT_RETURN_VALUE];
					if (retval == 0) {
						string[] keyarray = (string[])regIn[PARAM_S_NAMES];
						if (keyarray != null) {
							return new List<string>(keyarray);
						}
					}
				}
			}
			return new List<string>();
		}

		/// <summary>
		/// 指定したサブキー以下の値を列挙します。
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey"></param>
		/// <returns></returns>
		internal static List<string> EnumerateValues(HyperVScope scope, string subkey) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//   例）HKEY_LM\Software\xxx 配下にabc-defを作成する場合
			//       HKEY_LM      : hDefKey
			//       Software\xxx : Regpath
			//       abc-def      : subkey
			string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);

			using (ManagementClass regClass = GetRegClass(scope)) {
				using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_ENUM_VALUES, delegate(ManagementBaseObject inParams) {
					inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
					inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
				})) {
					// Reads the sNames output like EnumKey does; failure or no values yields an
					// empty list.
					uint retval = (uint)regIn[ARGUMENT_RETURN_VALUE];
					if (retval == 0) {
						string[] keyarray = (string[])regIn[PARAM_S_NAMES];
						if (keyarray != null) {
							return new List<string>(keyarray);
						}
					}
				}
			}
			return new List<string>();
		}

		/// <summary>
		/// 指定したサブキー、値名のDWORD値を取得する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static object GetDWORDValue(HyperVScope scope, string subkey, string name, object defaultValue) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//   例）HKEY_LM\Software\xxx 配下にabc-defを作成する場合
			//       HKEY_LM      : hDefKey
			//       Software\xxx : Regpath
			//       abc-def      : subkey

			string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);

			using (ManagementClass regClass = GetRegClass(scope)) {
				using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_GET_DWORD_VALUE, delegate(ManagementBaseObject inParams) {
					inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
					inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
					inParams[ARGUMENT_S_VALUE_NAME] = name;
				})) {
					uint retval = (uint)regIn[ARGUMENT_RETURN_VALUE];
					if (retval == 0) {
						// On success, returns the DWORD boxed as uint. Any non-zero code returns
						// the caller's defaultValue unchanged, whatever its type.
						return (uint)regIn[ARGUMENT_U_VALUE];
					}
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// 指定したサブキー、値名にuValueのDWORD値を設定する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey"></param>
		/// <param name="valueName"></param>
		/// <param name="uValue"></param>
		/// <returns></returns>
		internal static uint SetDWORDValue(HyperVScope scope, string subkey, string valueName, uint uValue) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//   例）HKEY_LM\Software\xxx 配下にabc-defを作成する場合
			//       HKEY_LM      : hDefKey
			//       Software\xxx : Regpath
			//       abc-def      : subkey
			
			string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);

			using (ManagementClass regClass = GetRegClass(scope)) {
				using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_SET_DWORD_VALUE, delegate(ManagementBaseObject inParams) {
					inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
					inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
					inParams[ARGUMENT_S_VALUE_NAME] = valueName;
					inParams[ARGUMENT_U_VALUE] = uValue;
				})) {
					return (uint)regIn[ARGUMENT_RETURN_VALUE];
				}
			}
		}

		/// <summary>
		/// 指定したサブキーの値 ValueName を削除する
		/// </summary>
		/// <param name="scope"></param>
		/// <param name="subkey"></param>
		/// <param name="valueName"></param>
		/// <returns></returns>
		internal static uint DeleteValue(HyperVScope scope, string subkey, string valueName) {
			//regPathはRegistry上にあるキーの絶対パスを指します。
			//   例）HKEY_LM\Software\xxx 配下にabc-defを作成する場合
			//       HKEY_LM      : hDefKey
			//       Software\xxx : Regpath
			//       abc-def      : subkey
			List<string> valuelist = EnumerateValues(scope, subkey);

			//対象キーが存在するか確認	
			if (valuelist.Contains(valueName)) {
				// As with DeleteKey, the value is deleted only if EnumerateValues lists it;
				// otherwise 0 is returned without a call.
				string regPath = string.Format(REGISTRY_PATH_FOR_PORT_GROUP_FORMAT, subkey);
				using (ManagementClass regClass = GetRegClass(scope)) {
					using (ManagementBaseObject regIn = InvokeMethod(regClass, METHOD_DELETE_VALUE, delegate(ManagementBaseObject inParams) {
						inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
						inParams[ARGUMENT_S_SUB_KEY_NAME] = regPath;
						inParams[ARGUMENT_S_VALUE_NAME] = valueName;
					})) {
						return (uint)regIn[ARGUMENT_RETURN_VALUE];
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// 指定したマウスのボタンの状態を取得します。
		/// </summary>
		/// <param name="mouseMo">マウスへのManagementObject</param>
		/// <param name="bi">ボタンの番号。0が左ボタン。</param>
		/// <param name="isDown">指定したボタンが現在押されているかどうか。</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint GetButtonState(ManagementObject mouseMo, uint bi, out bool isDown) {
			using (ManagementBaseObject outParams = InvokeMethod(
				mouseMo,
				METHOD_GET_BUTTON_STATE,
				delegate(ManagementBaseObject inParams) {
					inParams[PARAM_BUTTON_INDEX] = bi;
				})) {
				// isDown is set from the output parameter even when ReturnValue is non-zero.
				isDown = Convert.ToBoolean(outParams.Properties[PROPERTY_IS_DOWN].Value);

				return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
			}
		}

		/// <summary>
		/// 指定したマウスの絶対座標を設定します。
		/// </summary>
		/// <param name="mouseMo">マウスへのManagementObject</param>
		/// <param name="horizontalPosition">水平座標</param>
		/// <param name="verticalPosition">垂直座標</param>
		/// <returns>リターンコード。0が成功、それ以外は失敗を示す。</returns>
		internal static uint SetAbsolutePosition(ManagementObject mouseMo, uint horizontalPosition, uint verticalPosition) {
			using (ManagementBaseObject outParams = InvokeMethod(
				mouseMo,
				METHOD_SET_ABSOLUTE_POSITION,
				delegate(ManagementBaseObject inParams) {
					// The coordinates are passed unchanged as absolute positions, and the raw code
					// is returned.
					inParams[PARAM_HORIZONTAL_POSITION] = horizontalPosition;
					inParams[PARAM_VERTICAL_POSITION] = verticalPosition;
				})) {

				return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
			}
		}

		/// <summary>
		/// 指定したパスの配下にあるファイルを取得します。（配下のディレクトリも含める）
		/// </summary>
		/// <param name="win32Scope"></param>
		/// <param name="path"></param>
		/// <param name="fileExt"></param>
		/// <param name="includeSubDirFiles"></param>
		/// <param name="includeSubDir"></param>
		/// <returns></returns>
		internal static List<DatastoreFile> GetAllFiles(ManagementScope win32Scope, string path, string fileExt, bool includeSubDirFiles, bool includeSubDir) {

			try {
				// Lists direct files first, then recurses into each subdirectory when
				// includeSubDirFiles is set, then adds the direct subdirectories when
				// includeSubDir is set. Each recursive level also adds its own subdirectories, so
				// nested directories appear at every depth.
				List<DatastoreFile> files = GetDirectFiles(win32Scope, path, fileExt); //データストアの情報取得

				if (includeSubDirFiles) {
					// Paths starting with two backslashes are UNC paths, read through System.IO
					// from this process. All other paths are walked through WMI on the host.
					if (path.StartsWith(@"\\")) {
						System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
						if (dir.Exists) {
							System.IO.DirectoryInfo[] subDirs = dir.GetDirectories();
							foreach (System.IO.DirectoryInfo subDir in subDirs) {
								files.AddRange(GetAllFiles(win32Scope, subDir.FullName, fileExt, includeSubDirFiles, includeSubDir));
							}
						}
					} else {
						using (ManagementObject dir = GetDirectory(win32Scope, path))
						{
							if (dir != null) {
								using (ManagementObjectCollection subDirs = GetSubDirectory(win32Scope, dir)) {
									foreach (ManagementObject subDir in subDirs) {
										files.AddRange(GetAllFiles(win32Scope, GetString(subDir, PROPERTY_NAME), fileExt, includeSubDirFiles, includeSubDir));
									}
								}
							}
						}
					}
				}

				if (includeSubDir) {
					files.AddRange(GetDirectDirectories(win32Scope, path));
				}
				return files;
			} catch (Exception ex) {
				// Any failure at one level returns an empty list for that level. Because each
				// recursive call has its own catch, a failing subdirectory drops only its own
				// subtree.
				Logger.Warning.Log("Getting file list is failed. {0}", new object[] { ex.Message });
				return new List<DatastoreFile>();
			}
		}

		/// <summary>
		/// 指定したパスのファイルを取得します。
		/// </summary>
		/// <param name="win32Scope"></param>
		/// <param name="path"></param>
		/// <param name="fileExt"></param>
		/// <returns></returns>
		internal static List<DatastoreFile> GetDirectFiles(ManagementScope win32Scope, string path, string fileExt) {
			List<DatastoreFile> files = new List<DatastoreFile>();
			if (path.StartsWith(@"\\")) {
				System.IO.FileInfo[] filesCol = new System.IO.DirectoryInfo(path).GetFiles();
				foreach (System.IO.FileInfo file in filesCol) {
					// System.IO extensions include the dot, so fileExt is compared in the same
					// form, for example '.vhdx', ignoring case.
					if (string.IsNullOrEmpty(fileExt) || fileExt.Equals(file.Extension, StringComparison.OrdinalIgnoreCase)) {
						DatastoreFile ds = new DatastoreFile();

						ds.Name = string.IsNullOrEmpty(fileExt) ? file.Name : file.FullName;	//拡張子指定がなければファイル名、指定がある場合は絶対パスとして扱う。
						ds.CreationTime = file.CreationTime;			//作成日時
						ds.LastAccessTime = file.LastAccessTime;		//最終アクセス日時
						ds.LastUpdateTime = file.LastWriteTime;		//更新日時
						ds.Size = file.Length;						//ファイルサイズ
						ds.Type = GetFileType(file.Extension);		//ファイル形式
						files.Add(ds);
					}
				}
			} else {
				using (ManagementObject dir = GetDirectory(win32Scope, path))
				{
					if (dir != null) {
						using (ManagementObjectCollection filesCol = GetFiles(win32Scope, dir)) {
							foreach (ManagementObject file in filesCol) {
								string fileExtension = GetString(file, PROPERTY_EXTENSION);

								// WMI's Extension has no dot, so one is prepended before the same
								// case-insensitive comparison. The file type comes from the bare
								// extension, which GetFileType also accepts.
								if (string.IsNullOrEmpty(fileExt) || fileExt.Equals("." + fileExtension, StringComparison.OrdinalIgnoreCase)) {
									DatastoreFile ds = new DatastoreFile();
									ds.Name = string.IsNullOrEmpty(fileExt) ? GetSingleName(GetString(file, PROPERTY_NAME)) : GetString(file, PROPERTY_NAME);	//拡張子指定がなければファイル名、指定がある場合は絶対パスとして扱う。
									ds.CreationTime = HyperVWMIBase.GetDatetime(file, PROPERTY_CREATIONTIME);			//作成日時
									ds.LastAccessTime = HyperVWMIBase.GetDatetime(file, PROPERTY_LASTACCESSTIME);		//最終アクセス日時
									ds.LastUpdateTime = HyperVWMIBase.GetDatetime(file, PROPERTY_LASTUPDATETIME);		//更新日時
									// FileSize is read as ulong and cast to long.
									ds.Size = (long)HyperVWMIBase.GetValue<ulong>(file, PROPERTY_FILE_SIZE);			//ファイルサイズ
									ds.Type = GetFileType(fileExtension);												//ファイル形式
									files.Add(ds);
								}
							}
						}
					} else {
						Warning.Log("Directory is not found. (Directory:{0})", path);
					}
				}
			}
			return files;
		}

		/// <summary>
		/// 指定したパスのディレクトリを取得します。
		/// </summary>
		/// <param name="win32scope"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		internal static List<DatastoreFile> GetDirectDirectories(ManagementScope win32scope, string path) {
			List<DatastoreFile> files = new List<DatastoreFile>();

			// Lists only direct subdirectories, each named with a trailing backslash. No size is
			// set for directories.
			if (path.StartsWith(@"\\")) {
				System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
				System.IO.DirectoryInfo[] dirs = dir.GetDirectories();
				foreach (System.IO.DirectoryInfo d in dirs) {
					DatastoreFile df = new DatastoreFile();
					df.Name = d.Name + "\\";									//名前+ディレクトリ記号の"\\"
					df.CreationTime = d.CreationTime;							//作成日時
					df.LastAccessTime = d.LastAccessTime;							//最終アクセス日時
					df.LastUpdateTime = d.LastWriteTime;							//更新日時
					df.Type = DatastoreFileType.DIR;								//ディレクトリ種別
					files.Add(df);
				}
			} else {
				using (ManagementObject dir = GetDirectory(win32scope, path))
				{
					if (dir != null) {
						using (ManagementObjectCollection dirs = GetSubDirectory(win32scope, dir)) {
							foreach (ManagementObject d in dirs) {
								DatastoreFile df = new DatastoreFile();
								df.Name = GetSingleName(GetString(d, PROPERTY_NAME)) + "\\";								//名前+ディレクトリ記号の"\\"
								df.CreationTime = HyperVWMIBase.GetDatetime(d, PROPERTY_CREATIONTIME);		//作成日時
								df.LastAccessTime = HyperVWMIBase.GetDatetime(d, PROPERTY_LASTACCESSTIME);	//最終アクセス日時
								df.LastUpdateTime = HyperVWMIBase.GetDatetime(d, PROPERTY_LASTUPDATETIME);	//更新日時
								df.Type = DatastoreFileType.DIR;											//ディレクトリ種別
								files.Add(df);
							}
						}
					} else {
						Warning.Log("Directory is not found. (Directory:{0})", path);
					}
				}
			}

			return files;
		}

		/// <summary>
		/// パスからファイル名を抜き出す
		/// </summary>
		/// <param name="fullPath"></param>
		/// <returns></returns>
		internal static string GetSingleName(string fullPath) {
			// Empty segments are dropped, so a trailing separator still gives the last real name:
			// 'C:\VMs\disk.vhdx' gives 'disk.vhdx', and 'C:\VMs\' gives 'VMs'.
			string[] paths = fullPath.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

			return paths[paths.Length - 1];
		}

		/// <summary>
		/// 指定したサフィックスからファイル形式を判定する
		/// </summary>
		/// <param name="suffix"></param>
		/// <returns></returns>
		internal static DatastoreFileType GetFileType(string suffix) {

			// Upper-casing makes the match case-insensitive, and each extension is listed with and
			// without its dot. For example, '.vhdx' and 'VHDX' give VHD, 'avhd' gives
			// DIFFERENCING_VHD, and 'txt' gives OTHER.
			switch (suffix.ToUpper()) {
				case "VHD":
				case ".VHD":
				case "VHDX":
				case ".VHDX":
				case "VHDS":
				case ".VHDS":
					return DatastoreFileType.VHD;
				case "AVHD":
				case ".AVHD":
				case "AVHDX":
				case ".AVHDX":
					return DatastoreFileType.DIFFERENCING_VHD;
				case "ISO":
				case ".ISO":
					return DatastoreFileType.ISO;
				case "XML":
				case ".XML":
				case "VMCX":
				case ".VMCX":
					return DatastoreFileType.VMCX;
				case "VSV":
				case ".VSV":
				case "BIN":
				case ".BIN":
					return DatastoreFileType.VM_SAVED_STATE;
				default:
					return DatastoreFileType.OTHER;
			}
		}

		/// <summary>
		/// 指定したパスのディレクトリを削除を行います。
		/// </summary>
		/// <param name="path"></param>
		internal static void DeleteSMBDirectory(string path) {

			try {
				System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
				// DirectoryInfo.Delete without arguments removes only an empty directory. Any
				// failure becomes an OperationException whose message appends the original message
				// to the path, with the original kept as the inner exception.
				dir.Delete();
			} catch (Exception ex) {
				throw new OperationException(string.Format(Resources.MSG_DIRECTORY_DELETE_ERROR, path) + ex.Message, ex);
			}
		}

		/// <summary>
		/// 指定したパスのファイルを削除を行います。
		/// </summary>
		/// <param name="path"></param>
		internal static void DeleteSMBFile(string path) {

			try {
				System.IO.FileInfo file = new System.IO.FileInfo(path);
				// Failures are wrapped the same way as for directories. FileInfo.Delete does not
				// throw for a file that does not exist.
				file.Delete();
			} catch (Exception ex) {
				throw new OperationException(string.Format(Resources.MSG_FILE_DELETE_ERROR, path) + ex.Message, ex);
			}
		}

		/// <summary>
		/// 指定したパスのサブディレクトリ情報を取得を行います
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static List<DatastoreFile> SetSubDirectoryData(string path) {
			List<DatastoreFile> dirFiles = new List<DatastoreFile>();

			System.IO.DirectoryInfo baseDir = new System.IO.DirectoryInfo(path);
			// Builds the same directory entries as the UNC branch of GetDirectDirectories, each
			// named with a trailing backslash.
			System.IO.DirectoryInfo[] subDirs = baseDir.GetDirectories();

			foreach (System.IO.DirectoryInfo subDir in subDirs) {
				System.IO.DirectoryInfo files = new System.IO.DirectoryInfo(subDir.FullName);
				DatastoreFile dirFile = new DatastoreFile();
				dirFile.Name = files.Name + "\\";							//名前+ディレクトリ記号の"\\"
				dirFile.CreationTime = files.CreationTime;					//作成日時
				dirFile.LastAccessTime = files.LastAccessTime;				//最終アクセス日時
				dirFile.LastUpdateTime = files.LastWriteTime;				//更新日時
				dirFile.Type = DatastoreFileType.DIR;						//ディレクトリ種別
				dirFiles.Add(dirFile);
			}
			return dirFiles;
		}

		/// <summary>
		/// VM移動後のプロセッサ数設定を返す
		/// </summary>
		/// <param name="hvvm"></param>
		/// <param name="TargetScope"></param>
		/// <param name="Limit"></param>
		/// <param name="Reservation"></param>
		internal static void GetNewProcessorSettingInfo(HyperVVM hvvm, HyperVScope TargetScope, out ulong Limit, out ulong Reservation) {
			//データ値を初期化する
			Limit = hvvm.ProcessorLimit;
			// Both values start as the VM's current settings and are returned unchanged when the
			// source and target hosts have the same clock speed.
			Reservation = hvvm.ProcessorReservation;

			//移動先サーバのCPUクロックが移動元と異なる場合
			if (hvvm.Scope.MaxClockSpeed != TargetScope.MaxClockSpeed) {
				// Limits of 0 or already at the source host's maximum are kept as is; other values
				// are mapped through the TALTANOR value so they keep their meaning on a host with a
				// different clock speed.
				if (hvvm.ProcessorLimit != 0 && hvvm.ProcessorLimit != hvvm.Scope.ProcessorData.LimitMax) {
					//Hyper-Vの上限値に応じて、SSCのCPU Limit値を再構成する
					Limit = Converter.CPULimitToHyperV(Converter.CpuLimitToTALTANOR(hvvm), hvvm, TargetScope, 0);
				}

				// The reservation follows the same rule as the limit: a value of 0, or one equal
				// to the source host's ReservationMax, stays as it is.
				if (hvvm.ProcessorReservation != 0 && hvvm.ProcessorReservation != hvvm.Scope.ProcessorData.ReservationMax) {
					//Hyper-Vの下限値に応じて、SSCのReservation値を再構成する
					Reservation = Converter.CpuReservationToHyperV(Converter.CpuReservationToTALTANOR(hvvm), hvvm, TargetScope, 0);
				}
			}
		}

		/// <summary>
		/// ディスクの識別子リソースを取得します
		/// </summary>
		/// <param name="RegClass">StdRegProv用のManagementClass</param>
		/// <param name="Port">ディスクのポート番号</param>
		/// <param name="Bus">ディスクのバス番号</param>
		/// <param name="Target">ディスクのターゲット番号</param>
		/// <param name="Lun">ディスクのLUN番号</param>
		/// <returns>ディスク識別子のバイト配列（取得できなかった場合はnull）</returns>
		internal static byte[] GetDiskIdentifier(ManagementClass RegClass, UInt64 Port, UInt64 Bus, UInt64 Target, UInt64 Lun) {
			try {
				// The registry path is REG_DISK_IDENTIFIER_KEY filled with port, bus, target and
				// LUN, in that order. The binary value REG_DEVICE_IDENTIFIER_PAGE is read from
				// under HKEY_LOCAL_MACHINE.
				using (ManagementBaseObject Params = InvokeMethod(RegClass, METHOD_GET_BINARY_VALUE, delegate(ManagementBaseObject inParams) {
						inParams[ARGUMENT_H_DEF_KEY] = HKEY_LOCAL_MACHINE;
						inParams[ARGUMENT_S_SUB_KEY_NAME] =
							String.Format(
							REG_DISK_IDENTIFIER_KEY,
							Port,
							Bus,
							Target,
							Lun
							);
						inParams[ARGUMENT_S_VALUE_NAME] = REG_DEVICE_IDENTIFIER_PAGE;
				})) {
					// A non-zero code, a COM error and any other exception all end in null; only
					// the logged message tells them apart.
					UInt32 n = (UInt32)Params[ARGUMENT_RETURN_VALUE];
					if (n == 0) {
						return (byte[])Params[ARGUMENT_U_VALUE];
					}
				}
			} catch (System.Runtime.InteropServices.COMException ex) {
				Error.Log("Fail to get disk identifier, because cluster server occured error. Error message:{0}", ex.Message);
			} catch (Exception ex) {
				Error.Log("Getting disk identifier is failure. Error message:{0}", ex.Message);
			}
			return null;
		}

		/// <summary>
		/// 指定したディレクトリ配下の一時ファイル名を生成して返却
		/// </summary>
		/// <param name="DirectoryPath"></param>
		/// <param name="TempFileExtension"></param>
		/// <returns></returns>
		internal static string BuildTempFileName(string DirectoryPath, string TempFileExtension) {
			if (string.IsNullOrEmpty(DirectoryPath)) {
				return null;
			}
			// The extension is appended as given, so it must carry its own dot: 'C:\tmp' with
			// '.xml' gives 'C:\tmp\<new GUID>.xml'. A null or empty directory returns null.
			return Path.Combine(DirectoryPath, string.Format("{0}{1}", Guid.NewGuid().ToString(), TempFileExtension));
		}

		#region 拡張サービス情報
		/// <summary>
		/// Hyper-Vの拡張サービスで使用するアドイン情報
		/// </summary>
		private static string[] VirtualSystemManagementServiceSettingDataProperties = new string[]{
			// AddVirtualSystemResources の実行でディスクドライブ等のハードウェアを追加する場合においても
			// VMの作成処理と同様に "DefaultVirtualHardDiskPath" のワークフォルダが作成されます。
			// よって、当処理では専用のワークフォルダを作成処理を省略するため、デフォルトワークフォルダを指定しています。
			"DefaultVirtualHardDiskPath"
		};
		#endregion
	}
}
