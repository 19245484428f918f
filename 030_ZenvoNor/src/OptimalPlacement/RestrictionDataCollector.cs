/*
 * Reads server definitions, machines and VM parent servers through MyTransaction sessions, and
 * caches what it finds in dictionaries that live as long as the collector. Repeated lookups in one
 * calculation therefore avoid reading again. Host ids lead to definitions (hostMap), definitions
 * to machines (hostMachineMap, machineMap), groups to their host lists (groupHostMap,
 * filteredHostMap), and VMs to their parent machines (parentMap). Read failures are swallowed and
 * misses are not cached, so a failed lookup is tried again on the next call.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.OptimalPlacement {
	/// <summary>
	///   サーバグループの計算に必要な関係者情報を収集し、コンポーネントの内部で
	///   利用しやすいデータ構造に整えて保持するコンポーネントのクラスです。
	/// </summary>
	internal class RestrictionDataCollector {
		/// <summary>
		///   識別子から配置先を参照する辞書
		/// </summary>
		private Dictionary<Guid, ServerDefinition>    hostMap;

		/// <summary>
		///   取得済みのマシンを識別子から参照する辞書
		/// </summary>
		private Dictionary<Guid, Machine>             machineMap;

		/// <summary>
		///   配置先に対応付くマシンの辞書
		/// </summary>
		private Dictionary<Guid, Machine>             hostMachineMap;

		/// <summary>
		///   サーバグループから派生する配置先辞書
		/// </summary>
		private Dictionary<Guid, ServerDefinition[]>  groupHostMap;

		/// <summary>
		///   サーバグループと実行中グループの組から派生する配置先辞書
		/// </summary>
		private Dictionary<KeyValuePair<Guid, Guid>, ServerDefinition[]>  filteredHostMap;

		/// <summary>
		///   子 VM から親の物理サーバを参照する辞書
		/// </summary>
		private Dictionary<Guid, Machine>             parentMap;

		/// <summary>
		///   サーバグループの配置先辞書を初期化します。
		/// </summary>
		internal RestrictionDataCollector() {
			hostMap        = new Dictionary<Guid, ServerDefinition>();
			machineMap     = new Dictionary<Guid, Machine>();
			hostMachineMap = new Dictionary<Guid, Machine>();
			groupHostMap   = new Dictionary<Guid, ServerDefinition[]>();
			filteredHostMap = new Dictionary<KeyValuePair<Guid, Guid>, ServerDefinition[]>();
			parentMap      = new Dictionary<Guid, Machine>();
		}

		#region Properties
		public Dictionary<Guid, Machine> HostMachineMap {
			get { return hostMachineMap; }
		}
		#endregion

		/// <summary>
		///   指定されたグループに含まれているマシンの一覧を取得し、配置先と
		///   マシンのマッピングを目的とした辞書オブジェクトを生成します。
		/// </summary>
		/// <param name="owner">対象となるグループ</param>
		/// <param name="running">実行中のグループ</param>
		/// <returns>配置先概要とその配置先マシンの辞書</returns>
		public Dictionary<Guid, Machine> GetGroupMachines(ServerGroup owner, ServerGroup running) {
			// A group whose definitions cannot be read gives an empty dictionary instead of null.
			var hosts     = GetServerDefinitions(owner, running);
			if( hosts == null ) {
				return new Dictionary<Guid, Machine>();
			}
			var hostIds   = new List<Guid>(hosts.Count);
			hosts.ForEach(host => {
				hostIds.Add(host.Identifier);
			});
			return GetMachinesFromHostIds(hostIds);
		}

		/// <summary>
		///   指定された配置先に対応する物理サーバを取得し、対応付を持つ辞書オブジェクトを取得します。
		/// </summary>
		/// <param name="hosts">取得を対象となる配置先の一覧</param>
		/// <returns>配置先概要とその配置先マシンの辞書</returns>
		public Dictionary<ServerDefinition, Machine> GetMachines(ICollection<ServerDefinition> hosts) {
			var hostIds = new List<Guid>(hosts.Count);
			foreach( var host in hosts ) {
				// Passed definitions are cached so the result can be keyed by definition objects.
				// If a definition with the same id is already cached, that cached object is kept
				// and becomes the key in the result.
				if( !hostMap.ContainsKey(host.Identifier) ) {
					hostMap[host.Identifier] = host;
				}
				hostIds.Add(host.Identifier);
			}

			var byHost    = GetMachinesFromHostIds(hostIds);
			var byMachine = new Dictionary<ServerDefinition, Machine>();
			// Only hosts whose machine was found appear in the result.
			foreach( var hostId in byHost.Keys ) {
				ServerDefinition host = hostMap[hostId];
				byMachine[host] = byHost[hostId];
			}

			return byMachine;
		}

		/// <summary>
		///   指定された仮想マシンと、その親マシンの情報の対応テーブルを生成して取得します。
		///   親マシンが存在しない場合には、対応付は行いません。
		/// </summary>
		/// <param name="vmList">調べる仮想マシンの一覧</param>
		/// <returns>仮想マシンをキーとして、物理マシンを値とした辞書</returns>
		public Dictionary<Guid, Machine> GetParentMap(ICollection<Machine> vmList) {
			Dictionary<Guid, Machine> result = new Dictionary<Guid, Machine>();
			List<Machine> remains = new List<Machine>();
			foreach( var vm in vmList ) {
				// Only machines with the VirtualMachine flag are looked up; all others are left
				// out of the result.
				if( (vm.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine ) {
					if( parentMap.ContainsKey(vm.Identifier) ) {
						result[vm.Identifier] = parentMap[vm.Identifier];
					} else {
						remains.Add(vm);
					}
				}
			}
			if( remains.Count == 0 ) {
				return result;
			}
			// A session is opened only when some VM is not yet in parentMap.
			using( var session = MyTransaction.Begin() ) {
				RetrieveParentMachine(session, remains, result);
			}
			return result;
		}

		/// <summary>
		///   指定された子マシンの一覧に対する親物理マシンを取得し、その結果を取得します。
		/// </summary>
		/// <param name="children">親マシンを特定する子マシンの一覧</param>
		/// <param name="to">結果格納用の辞書</param>
		private void RetrieveParentMachine(MyTransaction session, ICollection<Machine> children, Dictionary<Guid, Machine> to) {
			foreach( var child in children ) {
				var host = session.mDao.GetVMServer(child);
				// VMs without a parent server are left out and not cached, so they are looked up
				// again next time.
				if( host == null ) {
					continue;
				}
				var hostId = host.Identifier;
				// Reusing the cached Machine keeps one object per machine id, so VMs on the same
				// server get the same parent instance.
				if( machineMap.ContainsKey(hostId) ) {
					host = machineMap[hostId];
				} else {
					machineMap[hostId] = host;
				}
				parentMap[child.Identifier]  = host;
				to[child.Identifier]         = host;
			}
		}

		/// <summary>
		///   指定された識別子一覧に対し、対応付のある物理サーバと識別子の辞書を取得します。
		/// </summary>
		/// <param name="hostIds">配置先概要サーバの識別子一覧</param>
		/// <returns>指定された配置先概要を介して取得した物理サーバ一覧の辞書</returns>
		public Dictionary<Guid, Machine> GetMachinesFromHostIds(ICollection<Guid> hostIds) {
			var mapping = new Dictionary<Guid, Machine>();
			// A session is opened even when every id is already cached.
			using( var session = MyTransaction.Begin() ) {
				foreach( Guid key in hostIds ) {
					if( hostMachineMap.ContainsKey(key) ) {
						mapping[key] = hostMachineMap[key];
					} else {
						var machine = GetMachine(session, key);
						if( machine != null ) {
							mapping[key] = machine;
						}
					}
				}
			}
			return mapping;
		}

		/// <summary>
		///   指定された識別子に対し、対応付のある物理サーバを返します。
		/// </summary>
		/// <param name="hostId">配置先概要サーバの識別子</param>
		/// <returns>取得した物理サーバの情報</returns>
		private Machine GetMachine(MyTransaction session, Guid hostId) {
			if( hostMachineMap.ContainsKey(hostId) ) {
				return hostMachineMap[hostId];
			}
			Machine result = null;
			// Any exception during either read leaves result null. A null result is not cached, so
			// the host is tried again on the next call.
			try {
				var host = session.sdDao.Read(hostId);
				if( host != null ) {
					hostMap[hostId] = host;
				}
				result = session.mDao.Read(host.MachineId);
			} catch {
				// 接続エラーを無視
			}
			if( result != null ) {
				machineMap[result.Identifier]   = result;
				hostMachineMap[hostId] = result;
			}
			return result;
		}

		/// <summary>
		///   指定された識別子から配置先概要を取得します。
		/// </summary>
		/// <param name="session">配置先概要を取得するための通信モジュール</param>
		/// <param name="hostId">配置先概要を一意に示す識別子</param>
		/// <returns>配置先概要</returns>
		private ServerDefinition GetServerDefinition(MyTransaction session, Guid hostId) {
			if( hostMap.ContainsKey(hostId) ) {
				return hostMap[hostId];
			}
			ServerDefinition result = null;
			// A failed or empty read returns null and is not cached, so the next call reads again.
			try {
				result = session.sdDao.Read(hostId);
			} catch {
				// 接続エラーを無視
			}
			if( result != null ) {
				hostMap[hostId] = result;
			}
			return result;
		}

		/// <summary>
		///   指定されたグループオブジェクトに含まれる配置先の一覧を取得します。
		/// </summary>
		/// <param name="owner">配置先概要を収集する元となるサーバグループ</param>
		/// <returns>配置先の一覧</returns>
		public List<ServerDefinition> GetServerDefinitions(ServerGroup owner) {
			return GetServerDefinitions(owner, null);
		}

		public List<ServerDefinition> GetServerDefinitions(ServerGroup owner, ServerGroup running) {
			bool isRunning = running != null;

			// Results filtered by the running group are cached under the owner and running group
			// ids, and unfiltered results under the owner's id. Callers always get a copy, so
			// changing the returned list never changes the cache.
			var filterKey = isRunning ? new KeyValuePair<Guid, Guid>(owner.Identifier, running.Identifier) : default(KeyValuePair<Guid, Guid>);
			if( isRunning && filteredHostMap.ContainsKey(filterKey) ) {
				return new List<ServerDefinition>(filteredHostMap[filterKey]);
			}
			if( !isRunning && groupHostMap.ContainsKey(owner.Identifier) ) {
				return new List<ServerDefinition>(groupHostMap[owner.Identifier]);
			}

			using( var session = MyTransaction.Begin() ) {
				// A filtered lookup can reuse an unfiltered list already cached for the owner
				// without reading again. A list read for a filtered lookup, however, is not stored
				// in groupHostMap.
				var all = groupHostMap.ContainsKey(owner.Identifier) ? groupHostMap[owner.Identifier] : session.GetServerDefinitions(owner);
				// A null list is returned as null and not cached.
				if( all == null ) {
					return null;
				}

				Array.ForEach(all, host => {
					hostMap[host.Identifier] = host;
				});

				// フィルタリングしない場合
				if( !isRunning ) {
					groupHostMap[owner.Identifier] = all;
					return new List<ServerDefinition>(all);
				}

				// フィルタする場合
				var filtered = new List<ServerDefinition>(Array.FindAll(all, host => host.RunningGroupId == running.Identifier));

				// フィルターの結果を登録して返却する
				filteredHostMap[filterKey] = filtered.ToArray();
				return filtered;
			}
		}
	}
}
