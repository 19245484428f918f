/*
 * Collects the host and VM performance records that a placement simulation works on, keyed by
 * machine, and fills them in from a transactional session and a performance provider. Callers
 * first register hosts and VMs through AddSourceHost, AddDestinationHost and the AddVM overloads.
 * RetrieveAll then opens one session and, for each registered host, attaches a manager, memory
 * size, storages and child VMs. Hosts whose manager cannot be found are dropped. It then passes
 * the host and VM dictionaries to the provider as MachinePerfScope allows. Host and VM records
 * live in separate dictionaries created lazily per performance type, and storage records are
 * shared between hosts through a cache keyed by partition identifier.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// 配置シミュレーション前処理のための、性能値等の情報の収集と整理を行うクラスです。
	/// </summary>
	internal class PerformanceDataCollector
	{
		/// <summary>
		/// Registry key names read by RetrieveReservedResources for the reserved CPU and memory
		/// ceilings.
		/// </summary>
		private const string keyReservedCpuMax = "ReservedCpuMax", keyReservedMemMax = "ReservedMemMax";
		/// <summary>
		/// Fallback ceilings, as fractions in 0..1, used by AdjustThreshold when the registry value
		/// lies outside that range.
		/// </summary>
		private double defaultReservedCpuMax = 0.9, defaultReservedMemMax = 0.9;

		/// <summary>
		/// Created in the constructor; its Scope is exposed through MachineStatusScope, and
		/// RetrieveAll passes it the host and VM dictionaries.
		/// </summary>
		private PerformanceData_Provider provider;
		/// <summary>
		/// 性能値実測値情報の取得範囲を指定して、情報の取得に使用するプロバイダを初期化します。
		/// </summary>
		public PerformanceDataCollector()
		{
			provider = new PerformanceData_Provider();
		}

		/// <summary>
		/// 性能値実測値情報の取得範囲を指定します。
		/// </summary>
		public ZenvoNor.Provider.MachineStatusScope MachineStatusScope
		{
			get { return provider.Scope; }
			set { provider.Scope = value; }
		}

		/// <summary>
		/// Both bits are set by default, so RetrieveAll asks the provider for host and VM values
		/// unless a caller clears one.
		/// </summary>
		private MachinePerfScope machinePerfScope = MachinePerfScope.Host | MachinePerfScope.VM;

		/// <summary>
		/// 性能値情報の取得の有無を、ホスト(物理サーバー)/VM(仮想サーバー)ごとに指定します。
		/// </summary>
		public MachinePerfScope MachinePerfScope
		{
			get { return machinePerfScope; }
			set { machinePerfScope = value; }
		}

		/// <summary>
		/// ホスト(物理サーバー)マシン性能値の取得フラグを取得します。
		/// </summary>
		private bool CollectHostPerfs
		{
			// True only when the Host bit is set, whatever other bits are present.
			get { return (machinePerfScope & MachinePerfScope.Host) == MachinePerfScope.Host; }
		}

		/// <summary>
		/// VM(仮想サーバー)マシン性能値の取得フラグを取得します。
		/// </summary>
		private bool CollectVMPerfs
		{
			// Also read by AddVM: when VM values are not collected from the provider, values
			// carried by the incoming record are copied instead.
			get { return (machinePerfScope & MachinePerfScope.VM) == MachinePerfScope.VM; }
		}

		/// <summary>
		/// When true, RetrieveHostAndVM registers every child VM the session reports for each host,
		/// besides VMs added explicitly.
		/// </summary>
		private bool retrieveVMPlacement = true;
		
		/// <summary>
		/// VM(仮想サーバー)の配置の取得を行うかどうかを指定するブール値を取得または設定します。
		/// </summary>
		protected bool RetrieveVMPlacement
		{
			get { return retrieveVMPlacement; }
			set { retrieveVMPlacement = value; }
		}

		/// <summary>
		/// ホストのパフォーマンスを予約済みの仮想リソース数で調整するかを指定します。デフォルト値はfalseです。
		/// </summary>
		protected bool UseReservedResources
		{
			// Auto property, false by default; when true, RetrieveAll finishes with
			// RetrieveReservedResources over all hosts.
			get;
			set;
		}

		/// <summary>
		/// ホストのパフォーマンス情報を取得します。
		/// </summary>
		protected Dictionary<Model.Machine, HostMachinePerformance> hostPerfs
		{
			get
			{
				// Each access goes through GetPerfs, which returns the same dictionary instance
				// every time, so changes made through this property persist.
				return GetPerfs<HostMachinePerformance>();
			}
		}

		/// <summary>
		/// VMのパフォーマンス情報を取得します。
		/// </summary>
		protected Dictionary<Model.Machine, VirtualMachinePerformance> vmPerfs
		{
			get
			{
				return GetPerfs<VirtualMachinePerformance>();
			}
		}

		/// <summary>
		/// Maps a performance type to its Dictionary&lt;Model.Machine, TPerf&gt;, held as object
		/// because the value types differ. A type other than the host and VM types gets its own
		/// empty dictionary, so GetAll&lt;MachinePerformance&gt; does not merge hosts and VMs.
		/// </summary>
		Dictionary<Type, Object> _perfs;
		private Dictionary<Model.Machine, TPerf> GetPerfs<TPerf>()
			where TPerf : MachinePerformance
		{
			// Created on first use so any accessor can be called first.
			if (_perfs == null)
			{
				_perfs = new Dictionary<Type, object>();
			}
			Type type = typeof(TPerf);
			if (!_perfs.ContainsKey(type))
			{
				_perfs.Add(type, new Dictionary<Model.Machine, TPerf>());
			}
			// The stored value was created with exactly this TPerf, so the as-cast matches.
			return _perfs[type] as Dictionary<Model.Machine, TPerf>;
		}

		/// <summary>
		/// 配下コンポーネントのパフォーマンスに基づいてホストのパフォーマンス値を擬似計算対象に追加します。
		/// </summary>
		/// <param name="machine"></param>
		/// <param name="path"></param>
		public void AddSourceHost(Model.Machine machine, string path = null)
		{
			// GetHost also matches by Identifier, so a different Machine instance for an already
			// registered host updates that record instead of adding a second one.
			var host = GetHost(machine);
			if (host != null)
			{
				// Only the source flag is raised; an earlier destination flag is kept, so a host
				// can be both.
				host.IsSource = true;
				return;
			}
			// The new record is flagged as source only; path is passed through as given and may be
			// null.
			hostPerfs[machine] = new HostMachinePerformance(machine, path, true, false);
		}

		/// <summary>
		/// 配下コンポーネントのパフォーマンスを加味しないでホストのパフォーマンス値を擬似計算対象に追加します。
		/// </summary>
		/// <param name="machine"></param>
		/// <param name="path"></param>
		public void AddDestinationHost(Model.Machine machine, string path = null)
		{
			var host = GetHost(machine);
			if (host != null)
			{
				host.IsDestination = true;
				return;
			}
			// The new record is flagged as destination only.
			hostPerfs[machine] = new HostMachinePerformance(machine, path, false, true);
		}

		/// <summary>
		/// 指定されたVMのパフォーマンス値を擬似計算対象に追加します。
		/// </summary>
		/// <param name="vm"></param>
		public void AddVM(VirtualMachinePerformance vm)
		{
			// An existing record for the same machine, found by key or Identifier, is merged into
			// rather than replaced, so it keeps its parent host and its place in that host's
			// Children.
			var oldVm = GetVM(vm.Machine);
			if (oldVm != null)
			{
				// Measured values are copied only when all three hold: the provider will not
				// supply VM values, the existing record has none, and the incoming one has them.
				if (!CollectVMPerfs && !oldVm.HasActualStatus && vm.HasActualStatus)
				{
					oldVm.Set(vm);
				}
				// Target and dependency flags accumulate with OR, so once any call sets them they
				// stay set; reserved amounts instead take the latest call's values.
				oldVm.IsSpecifiedTarget |= vm.IsSpecifiedTarget;
				oldVm.IsAutoTarget |= vm.IsAutoTarget;
				oldVm.Dependency |= vm.Dependency;
				oldVm.ReservedCpuMHz = vm.ReservedCpuMHz;
				oldVm.ReservedMemorySize = vm.ReservedMemorySize;
				return;
			}
			// The incoming record's parent decides which host the new VM hangs under. That host is
			// registered as a source if it is missing, or flagged as a source if it is present.
			var machine = vm.Parent.Machine;
			var hostPerf = GetHost(machine);
			if (hostPerf == null)
			{
				hostPerf = new HostMachinePerformance(machine, null, true, false);
				hostPerfs[machine] = hostPerf;
			}
			else
			{
				hostPerf.IsSource = true;
			}
			// A fresh record is built against the collector's own host record rather than reusing
			// the argument.
			var vmPerf = new VirtualMachinePerformance(vm.Machine, hostPerf);
			if (!CollectVMPerfs && vm.HasActualStatus)
			{
				vmPerf.Set(vm);
			}
			vmPerf.IsSpecifiedTarget = vm.IsSpecifiedTarget;
			vmPerf.IsAutoTarget = vm.IsAutoTarget;
			vmPerf.Dependency = vm.Dependency;
			vmPerf.ReservedCpuMHz = vm.ReservedCpuMHz;
			vmPerf.ReservedMemorySize = vm.ReservedMemorySize;
			// Stored under the argument's machine and also appended to the host's Children, so the
			// VM dictionary and the host's child list stay in step.
			vmPerfs[vm.Machine] = vmPerf;
			hostPerf.Children.Add(vmPerf);
		}

		/// <summary>
		/// 指定されたVMのパフォーマンス値を、親ホストMachinePerformanceを使用して擬似計算対象に追加します。
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="hostPerf"></param>
		public void AddVM(Model.Machine vm, HostMachinePerformance hostPerf)
		{
			// A VM already known by key or Identifier is left under its existing parent, so a
			// session child list does not re-parent an explicitly added VM.
			if (ContainsVM(vm))
			{
				return;
			}
			var vmPerf = new VirtualMachinePerformance(vm, hostPerf);
			vmPerfs[vm] = vmPerf;
			hostPerf.Children.Add(vmPerf);
		}

		private bool ContainsHost(Model.Machine machine)
		{
			return GetHost(machine) != null;
		}

		private bool ContainsVM(Model.Machine machine)
		{
			return GetVM(machine) != null;
		}

		/// <summary>
		/// 指定されたホスト(物理サーバー)のパフォーマンス値を取得します。
		/// </summary>
		/// <param name="machine"></param>
		/// <returns></returns>
		public HostMachinePerformance GetHost(Model.Machine machine)
		{
			// Fast path by key; the fallback scans every entry comparing Identifier, so a lookup
			// for an unregistered machine costs a full pass.
			if (hostPerfs.ContainsKey(machine))
			{
				return hostPerfs[machine];
			}
			return GetMachine<HostMachinePerformance>(machine.Identifier, hostPerfs);
		}

		/// <summary>
		/// 指定されたVM(仮想サーバー)のパフォーマンス値を取得します。
		/// </summary>
		/// <param name="machine"></param>
		/// <returns></returns>
		public VirtualMachinePerformance GetVM(Model.Machine machine)
		{
			if (vmPerfs.ContainsKey(machine))
			{
				return vmPerfs[machine];
			}
			return GetMachine<VirtualMachinePerformance>(machine.Identifier, vmPerfs);
		}

		/// <summary>
		/// Returns the first entry whose key has the given Identifier, or null when none matches,
		/// since TPerf is a class type.
		/// </summary>
		private TPerf GetMachine<TPerf>(Guid id, Dictionary<Model.Machine, TPerf> perfs)
			where TPerf : MachinePerformance
		{
			foreach (var pair in perfs)
			{
				if (pair.Key.Identifier == id)
				{
					return pair.Value;
				}
			}
			return default(TPerf);
		}

		/// <summary>
		/// 指定された複数のVMのパフォーマンス値を取得します。
		/// </summary>
		/// <param name="machines"></param>
		/// <returns></returns>
		public List<VirtualMachinePerformance> GetVMs(ICollection<Model.Machine> machines)
		{
			// Machines without a record are skipped, so the result follows the input order and can
			// be shorter than the input.
			List<VirtualMachinePerformance> list = new List<VirtualMachinePerformance>();
			foreach (Model.Machine machine in machines)
			{
				var vm = GetVM(machine);
				if (vm != null)
				{
					list.Add(vm);
				}
			}
			return list;
		}

		/// <summary>
		/// 指定された複数のホストのパフォーマンス値を取得します。
		/// </summary>
		/// <param name="machines"></param>
		/// <returns></returns>
		public List<HostMachinePerformance> GetHosts(ICollection<Model.Machine> machines)
		{
			List<HostMachinePerformance> list = new List<HostMachinePerformance>();
			foreach (Model.Machine machine in machines)
			{
				var host = GetHost(machine);
				if (host != null)
				{
					list.Add(host);
				}
			}
			return list;
		}

		/// <summary>
		/// 指定クラスの全てのマシン性能値を取得します。
		/// </summary>
		/// <typeparam name="TPerf"></typeparam>
		/// <returns></returns>
		public List<TPerf> GetAll<TPerf>() where TPerf : MachinePerformance
		{
			// Returns a new list, so callers can sort or filter it without touching the stored
			// dictionary.
			var list = new List<TPerf>();
			var perfs = GetPerfs<TPerf>();
			foreach (TPerf perf in perfs.Values)
			{
				list.Add(perf);
			}
			return list;
		}
		/// <summary>
		/// ホスト、VMを含む全てのマシン性能値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<MachinePerformance> AllMachine()
		{
			// Hosts and VMs are stored under their own types, so both are gathered here.
			var list = new List<MachinePerformance>();
			foreach (var host in hostPerfs.Values) { list.Add(host); }
			foreach (var vm in vmPerfs.Values) { list.Add(vm); }
			return list;
		}

		/// <summary>
		/// 全てのホストのパフォーマンス値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<HostMachinePerformance> AllHost()
		{
			return GetAll<HostMachinePerformance>();
		}

		/// <summary>
		/// 全てのVMのパフォーマンス値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<VirtualMachinePerformance> AllVM()
		{
			return GetAll<VirtualMachinePerformance>();
		}
		
		/// <summary>
		/// 指定クラスの全てのマシン性能値のうち、指定した検索条件デリゲートの条件に一致する情報を取得します。
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="predicate"></param>
		/// <returns></returns>
		public List<T> GetAll<T>(Predicate<T> predicate) where T : MachinePerformance
		{
			// Same copying as the parameterless overload, keeping only the entries for which
			// predicate returns true.
			var list = new List<T>();
			var perfs = GetPerfs<T>();
			foreach (T perf in perfs.Values)
			{
				if (predicate(perf))
				{
					list.Add(perf);
				}
			}
			return list;
		}

		/// <summary>
		/// ホスト、VMを含む全てのマシン性能値のうち、指定した検索条件デリゲートの条件に一致する情報を取得します。
		/// </summary>
		/// <param name="predicate"></param>
		/// <returns></returns>
		public List<MachinePerformance> AllMachine(Predicate<MachinePerformance> predicate)
		{
			// Filters the combined list, in which hosts come before VMs.
			return AllMachine().FindAll(predicate);
		}

		/// <summary>
		/// 全てのホストのパフォーマンス値のうち、指定した検索条件デリゲートの条件に一致する情報を取得します。
		/// </summary>
		/// <param name="predicate"></param>
		/// <returns></returns>
		public List<HostMachinePerformance> AllHost(Predicate<HostMachinePerformance> predicate)
		{
			return GetAll<HostMachinePerformance>(predicate);
		}

		/// <summary>
		/// 全てのVMのパフォーマンス値のうち、指定した検索条件デリゲートの条件に一致する情報を取得します。
		/// </summary>
		/// <param name="predicate"></param>
		/// <returns></returns>
		public List<VirtualMachinePerformance> AllVM(Predicate<VirtualMachinePerformance> predicate)
		{
			return GetAll<VirtualMachinePerformance>(predicate);
		}

		/// <summary>
		/// 選択済みのマシン性能値のフラグを取得するメソッドのデリゲートです。
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected static bool IsSelected(MachinePerformance m)
		{
			// Static with a matching signature, so the Selected* methods can pass it as a
			// predicate through method-group conversion.
			return m.IsSelected;
		}

		/// <summary>
		/// 選択されていないマシン性能値のフラグを取得するメソッドのデリゲートです。
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected static bool IsNotSelected(MachinePerformance m)
		{
			return m.IsNotSelected;
		}

		/// <summary>
		/// 選択済みのマシン性能値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<MachinePerformance> SelectedMachine()
		{
			return AllMachine(IsSelected);
		}

		/// <summary>
		/// 選択済みのホストのパフォーマンス値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<HostMachinePerformance> SelectedHost()
		{
			return AllHost(IsSelected);
		}

		/// <summary>
		/// 選択済みのVMのパフォーマンス値を取得します。
		/// </summary>
		/// <returns></returns>
		public List<VirtualMachinePerformance> SelectedVM()
		{
			return AllVM(IsSelected);
		}

		/// <summary>
		/// コレクションのマシン性能値をスコアの降順でソートします。
		/// </summary>
		/// <typeparam name="M"></typeparam>
		/// <param name="machines"></param>
		public void SortByScoreDescending<M>(List<M> machines) where M : MachinePerformance
		{
			// Sorts in place with the highest score first; for example, scores 3, 9, 5 become 9,
			// 5, 3.
			machines.Sort(CompareByScore);
		}

		private int CompareByScore<M>(M m1, M m2) where M : MachinePerformance
		{
			// m2 minus m1: a positive difference means m1 scored lower and sorts after m2.
			long sortValue = m2.Score - m1.Score;
			if (sortValue > 0) { return 1; }
			if (sortValue < 0) { return -1; }
			return 0;
		}

		/// <summary>
		/// コレクションに含まれるマシン性能値のうち、最高スコア値を持つ性能値を取得します。
		/// </summary>
		/// <typeparam name="M"></typeparam>
		/// <param name="machines"></param>
		/// <returns></returns>
		public M BestScoredMachine<M>(List<M> machines) where M : MachinePerformance
		{
			// Returns null for an empty list. On ties the earliest entry wins, because only a
			// strictly greater score replaces it. Every candidate is logged at Trace5.
			M best = default(M);
			foreach (M m in machines)
			{
				EngineLogger.Trace5.Log(string.Format("machine={0} : score={1}", m.Machine.Name, m.Score));
				if (best == null || m.Score > best.Score)
				{
					best = m;
				}
			}
			return best;
		}

		/// <summary>
		/// 指定マシンのパフォーマンスデータを一括して取得します。
		/// </summary>
		public void RetrieveAll()
		{
			// Session data comes first: it may add child VMs and remove hosts, so the provider
			// then sees the final set of records.
			RetrieveFromCmdb();
			if (CollectHostPerfs)
			{
				provider.Retrieve(hostPerfs);
			}
			if (CollectVMPerfs)
			{
				provider.Retrieve(vmPerfs);
			}
			if (UseReservedResources)
			{
				RetrieveReservedResources(hostPerfs);
			}
		}

		private void RetrieveFromCmdb()
		{
			// One transaction spans both steps and is disposed when the using block ends.
			using (var session = MyTransaction.Begin())
			{
				RetrieveHostAndVM(session);
				RetrieveMachine(session);
			}
		}

		private void RetrieveHostAndVM(MyTransaction session)
		{
			// Hosts to drop are collected here and removed after the loops, because hostPerfs is
			// being enumerated.
			List<Model.Machine> remove = new List<Model.Machine>();
			foreach (var hostPerf in hostPerfs.Values)
			{
				var host = hostPerf.Machine;
				hostPerf.Manager = session.GetVMServerManager(host);
				// A host without a manager is logged and skipped, getting no memory, storages or
				// children.
				if (hostPerf.Manager == null)
				{
					remove.Add(host);
					EngineLogger.Trace1.Log(string.Format("excluded {0} (unavailable now)", host.Name));
					continue;
				}
				hostPerf.MemorySize = session.GetMemorySize(host);
				AddStorages(hostPerf, session);
				if (retrieveVMPlacement)
				{
					// Children added here go into vmPerfs, so the loop below covers them as well.
					foreach (var vm in session.GetChildren(hostPerf.Manager))
					{
						EngineLogger.Trace1.Log(vm.Name + " added as child of " + host.Name);
						AddVM(vm, hostPerf);
					}
				}
			}
			// Runs after all hosts are handled, so VMs added from the child lists also get a
			// memory size and disk locations.
			foreach (var vmPerf in vmPerfs.Values)
			{
				vmPerf.MemorySize = session.GetMemorySize(vmPerf.Machine);
				vmPerf.DiskLocations = session.GetDiskLocations(vmPerf.Machine);
			}
			foreach (var machine in remove)
			{
				hostPerfs.Remove(machine);
			}
		}

		private void RetrieveMachine(MyTransaction session)
		{

		}
		/// <summary>
		/// 指定したマシンのパフォーマンスデータを、予約済みのリソースから調整して取得する場合はuseReservedResourcesをtrueにして実行してください。
		/// </summary>
		/// <param name="hosts"></param>
		public void RetrieveReservedResources(Dictionary<Model.Machine, HostMachinePerformance> hosts)
		{
			
			// Registry values outside 0..1 are replaced by the defaults: for example, 1.5 or -0.2
			// both become 0.9. The results go into static fields of HostMachinePerformance, so
			// they apply to every host record.
			HostMachinePerformance.ReservedCpuMax = AdjustThreshold(EngineRegistry.GetDouble(keyReservedCpuMax, defaultReservedCpuMax), 0.0, 1.0, defaultReservedCpuMax);
			HostMachinePerformance.ReservedMemMax = AdjustThreshold(EngineRegistry.GetDouble(keyReservedMemMax, defaultReservedMemMax), 0.0, 1.0, defaultReservedMemMax);

			foreach(var machine in hosts.Keys)
			{
				// Each host then applies the ceilings through SetReservedResources.
				var host = hosts[machine];
				host.SetReservedResources();
			}			

		}

		/// <summary>
		/// 指定値が範囲外の場合に、デフォルト値で示す範囲内の値に調整して返します。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		protected double AdjustThreshold(double value, double min, double max, double defaultValue)
		{
			// Out-of-range input falls back to defaultValue, itself clamped to the violated bound.
			// With min 0, max 1 and default 0.9, a value of 2 yields 0.9, while a default of 1.2
			// would yield 1. Values exactly at min or max pass unchanged.
			if (value < min)
			{
				return defaultValue < min ? min : defaultValue;
			}
			if (value > max)
			{
				return defaultValue > max ? max : defaultValue;
			}
			return value;
		}

		/// <summary>
		/// 指定ストレージのMachinePerformance情報を取得します。
		/// </summary>
		/// <param name="dp"></param>
		/// <returns></returns>
		protected StoragePerformance GetStorage(Model.DiskPartition dp)
		{
			StoragePerformance storage;
			// Finds only storages already cached by AddStorages and returns null otherwise.
			return storages.TryGetValue(dp.Identifier, out storage) ? storage : null;
		}

		/// <summary>
		/// Each partition is retrieved at most once across all hosts, so hosts sharing a partition
		/// hold the same StoragePerformance. When retrieve returns null, the partition is skipped
		/// and not cached, so it is tried again for the next host.
		/// </summary>
		private void AddStorages(List<Model.DiskPartition> dpList, HostMachinePerformance host, RetrieveStorageDelegate retrieve)
		{
			StoragePerformance storage;
			foreach (var dp in dpList)
			{
				if (!storages.TryGetValue(dp.Identifier, out storage))
				{
					storage = retrieve(dp);
					if (storage == null) { continue; }
					storages[dp.Identifier] = storage;
				}
				host.Storages.Add(storage);
			}
		}

		/// <summary>
		/// ホスト内パフォーマンスのストレージ情報を収集します。
		/// </summary>
		/// <param name="host"></param>
		/// <param name="session"></param>
		protected virtual void AddStorages(HostMachinePerformance host, MyTransaction session)
		{
			// Virtual so subclasses can change which storages are attached; this version adds
			// datastores first, then in-use RDM partitions.
			AddDatastores(host, session);
			AddRdmInUseStorages(host, session);
		}

		/// <summary>
		/// ホスト内パフォーマンスのデータストア情報を収集します。
		/// </summary>
		/// <param name="host"></param>
		/// <param name="session"></param>
		protected void AddDatastores(HostMachinePerformance host, MyTransaction session)
		{
			AddStorages(session.GetDatastores(host), host, dp => RetrieveStorage(dp, session));
		}

		/// <summary>
		/// ホスト内パフォーマンスの使用中RDM情報を収集します。
		/// </summary>
		/// <param name="host"></param>
		/// <param name="session"></param>
		protected void AddRdmInUseStorages(HostMachinePerformance host, MyTransaction session)
		{
			AddStorages(session.GetRdmInUseStorages(host), host, dp => RetrieveStorage(dp, session));
		}

		/// <summary>
		/// ホスト内パフォーマンスの未使用RDM情報を、指定単位毎に収集します。
		/// </summary>
		/// <param name="host"></param>
		/// <param name="unitSize"></param>
		/// <param name="session"></param>
		protected void AddRdmCleanStorages(HostMachinePerformance host, int unitSize, MyTransaction session)
		{
			// Because of the identifier cache, a partition already retrieved through another path
			// is reused as is and does not get this unitSize.
			AddStorages(session.GetRdmCleanStorages(host, unitSize), host, dp => RetrieveRdmCleanStorage(dp, unitSize, session));
		}

		/// <summary>
		/// 指定ストレージのパフォーマンスデータを取得します。
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="session"></param>
		/// <returns></returns>
		protected StoragePerformance RetrieveStorage(Model.DiskPartition dp, MyTransaction session)
		{
			// A partition without a volume yields null, which makes AddStorages skip it.
			var volume = session.GetDiskVolume(dp);
			if (volume == null) { return null; }
			return new StoragePerformance(dp, volume)
			{
				SharedCount = session.GetSharedCount(volume),
			};
		}

		/// <summary>
		/// 指定RDMパーティションのパフォーマンスデータを取得します。
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="unitSize"></param>
		/// <param name="session"></param>
		/// <returns></returns>
		protected StoragePerformance RetrieveRdmCleanStorage(Model.DiskPartition dp, int unitSize, MyTransaction session)
		{
			var storage = RetrieveStorage(dp, session);
			if (storage == null) { return null; }
			// Set after creation, so the only difference from RetrieveStorage's record is
			// UnitSize.
			storage.UnitSize = unitSize;
			return storage;
		}

		/// <summary>
		/// Shared by all hosts for the collector's lifetime and never cleared here, so a second
		/// RetrieveAll reuses records from the first.
		/// </summary>
		private Dictionary<Guid, StoragePerformance> storages = new Dictionary<Guid, StoragePerformance>();
		private delegate StoragePerformance RetrieveStorageDelegate(Model.DiskPartition dp);
	}
}
