/*
 * Places virtual machines on hosts by greedy scoring, then tries to rescue unplaced VMs by pushing
 * other VMs aside. Initialize fixes the target VM list and filters each VM's candidate hosts;
 * Search then, while holding the host-reservation and starting-host registry locks, repeatedly
 * re-scores the remaining VMs, takes the highest, and gives it the best-scoring host whose cost
 * reservation succeeds, updating the hosts' estimated cost and usage so later scores see the new
 * load. VMs left without a host feed a depth-limited push-out search that shifts estimated cost
 * between hosts, after which PostSearch enforces ne-groups and cascades dependency failures before
 * Output. Scores pack several clamped criteria into one long so a single comparison orders them,
 * and Cleanup releases the reservations and startup-host registrations made here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement.TaltanorDev {

// implementation of TALTANOR method

	internal abstract class Strategy_ImmediateVMPlacement<T> : StrategyBase<T> where T : IEngine_ImmediateVMPlacement {
		// MSB [Dependency ] DependencyRequired ... 1 (reserve 62-63)
		private const int baseVMScore1 = 62;
		/// <summary>
		/// VM score layout, highest field first: dependency flag at bit 62, capacity index in bits
		/// 29-61, storage size in 19-28, current-host state in 17-18, spare margin in 0-16. Each
		/// value is clamped to its width (storage size only from above), so the lower fields at
		/// their maxima add up to less than one unit of the field above them.
		/// </summary>
		private const long maxVMScore1 = 1;
		// MSB [Capacity    ] Capacity     ... 33 (reserve 29-61)
		private const int baseVMScore2 = 29;
		private const long maxVMScore2 = 8589934591;	// 1 << 33 - 1
		// MSB [StorageSize ] StorageSize  ... 10 (reserve 19-28)
		private const int baseVMScore3 = 19;
		private const long maxVMScore3 = 1023;			// 1 << 10 - 1
		// MSB [CurrentHost ] CurrentHost  ... 2 (0-3) (reserve 17,18)
		private const int baseVMScore4 = 17;
		private const long maxVMScore4 = 3;
		// MSB [SpareSpace  ] SpareSpace   ... 17 (reserve 0-16)
		private const int baseVMScore5 = 0;
		private const long maxVMScore5 = 131071;		// 1 << 17 - 1

		// MSB [Restriction] Restriction  ... 4 (reserve 59-63)
		private const int baseHostScore1 = 59;
		/// <summary>
		/// Host score layout: restriction preference at bits 59-62, active/starting/dependency
		/// state at 56-58, resource fit at 54-55, memory score at 38-53, CPU score at 18-37,
		/// current-host bit at 17, spare margin at 0-16; bit 63 is left clear.
		/// </summary>
		private const long maxHostScore1 = 15;			// 1 << 4 - 1
		// MSB [ActiveHost] ActiveHost/StartHost/Dependency ... 3 (0-7) (reserve 56-58)
		private const int baseHostScore2 = 56;
		private const long maxHostScore2 = 7;
		// LSB [ResoUsage]  free remain ... 2 (0-3) (reserve 54,55)
		private const int baseHostScore3 = 54;
		private const long maxHostScore3 = 3;
		// MSB [ResoUsage]  memory score ... 16 (reserve 38-53)
		private const int baseHostScore4 = 38;
		private const long maxHostScore4 = 65535;		// 1 << 16 - 1
		// MSB [ResoUsage]  cpu score ... 20 (reserve 18-37)
		private const int baseHostScore5 = 18;
		private const long maxHostScore5 = 1048575;		// 1 << 20 - 1
		// MSB [CurrentHost] CurrentHost  ... 1 (= 0 or 1) (reserve 17)
		private const int baseHostScore6 = 17;
		private const long maxHostScore6 = 1;
		// MSB [SpareSpace] SpareSpace    ... 17 (reserve 0-16)
		private const int baseHostScore7 = 0;
		private const long maxHostScore7 = 131071;		// 1 << 17 - 1

		/// <summary>
		/// Registry value name read at the start of the push-out search, with defaultDepthLimit
		/// passed along as the fallback.
		/// </summary>
		private const string registryKeyDepthLimit		= "AdditionalSearchDepthLimit";
		private const int    defaultDepthLimit = 3;		// default search depth

		/// <summary>
		/// CMDB cache used for host estimation setup, CPU and memory scoring and server-group
		/// lookups; Initialize creates one only when none was assigned.
		/// </summary>
		private CmdbCache_ImmediateVMPlacement cmdb;

		/// <summary>
		/// Filled once in Initialize by GetTargetVMs; Search sorts and consumes a copy, so this
		/// list keeps its order and length.
		/// </summary>
		private List<VirtualMachinePerformance> targetVMs;	// [inputn] placement target VM list
		/// <summary>
		/// For each target VM, the candidate hosts left after IsAvailable filtering. These list
		/// objects are later reordered by sorting and shrunk by RefreshCandidateHosts in place, so
		/// the stored lists change as the search runs.
		/// </summary>
		private Dictionary<VirtualMachinePerformance, List<HostMachinePerformance>> targetDestinationCandidates
			= new Dictionary<VirtualMachinePerformance, List<HostMachinePerformance>>();	// [inputn] candidate destination hosts list

		/// <summary>
		/// When false, Search skips the push-out search and goes straight to PostSearch.
		/// </summary>
		private bool enabledAdditional = true;			// [input1] whether do additional push-out minimum search 

		// dependency
		private DependencyManager dependencyManager;	// [input2] not set default DependencyManager
														// [input2.5] DependencyManager for Host may not use Machine contained in DependencyManager
		private DependencyManager dependencyManagerHost;// [input2.7] DependencyManager for Host
		/// <summary>
		/// Keyed by machine id, so adding the same machine twice keeps only the latest object;
		/// PostSearch removes entries whose machine is affected by a failed VM.
		/// </summary>
		private Dictionary<Guid, MachinePerformance> dependencyAttendant 
			= new Dictionary<Guid, MachinePerformance>();	// [input3] dependency attendant

		// no solution list
		private List<VirtualMachinePerformance> noSolutionVMs = new List<VirtualMachinePerformance>();
		
		// vm that excluded by [Dependency]
		private Dictionary<Machine, VirtualMachinePerformance> excludedByDependency = new Dictionary<Machine, VirtualMachinePerformance>();

		// capacity reservation for cost
		private CostReservationManager costReservation = new CostReservationManager();

		/// <summary>
		/// Holds the CPU and memory reservations made by Simulate; Cleanup and
		/// UnreserveHostResource release them.
		/// </summary>
		private HostReservationManager hostReservation = new HostReservationManager();

		// restriction
		private RestrictionManagerCache restrictionManagers;	// [input4] not set default RestrictionManagerCache

		// startup host registered by registryManager
		private Dictionary<Guid, Machine> startupHosts = new Dictionary<Guid, Machine>();

		#region ** Search policy parameters **

		/// <summary>
		/// get destinations from vm
		/// </summary>
		/// <param name="vm">source vm</param>
		/// <returns>allHostList</returns>
		public List<HostMachinePerformance> GetDestinationCandidates(VirtualMachinePerformance vm) {
			// Target VMs use the list prepared by Initialize; any other VM, such as a push-out
			// candidate, falls back to its cached non-temporary push-out destination list. Either
			// way the returned list is the stored instance, not a copy.
			List<HostMachinePerformance> destinations;
			if (!targetDestinationCandidates.TryGetValue(vm, out destinations))
				return GetPushoutDestinationCandidates(vm, false);
			return destinations;
		}

		// must implement
		protected abstract List<VirtualMachinePerformance> GetTargetVMs();
		// must implement
		protected abstract List<HostMachinePerformance> GetTargetDestinationCandidates(VirtualMachinePerformance vm);
		// must implement
		public abstract BalancePolicy GetBalancePolicy(Machine vm);

		public CmdbCache_ImmediateVMPlacement Cmdb {
			get { return cmdb; }
			set { cmdb = value; }
		}

		public bool EnabledAdditional {
			get { return enabledAdditional; }
			set { enabledAdditional = value; }
		}

		/// <summary>
		/// list of dependency attendant hosts/vms
		/// </summary>
		public ICollection<MachinePerformance> DependencyAttendant {
			// Live view over the attendant dictionary, so later removals in PostSearch show
			// through it.
			get { return dependencyAttendant.Values; }
		}

		/// <summary>
		/// add dependency attendant
		/// </summary>
		/// <param name="dependency">host/vm list</param>
		public void AddDependencyAttendant(ICollection<MachinePerformance> dependency) {
			foreach (MachinePerformance dependent in dependency)
				dependencyAttendant[dependent.MachineId] = dependent;
		}

		/// <summary>
		/// get host/vm if in dependency environment
		/// </summary>
		/// <param name="machine">host/vm model object</param>
		/// <returns>host/vm or null(as not dependency attendant)</returns>
		protected MachinePerformance GetDependencyAttendant(Machine machine) {
			// Returns null for machines never added through AddDependencyAttendant or already
			// removed by PostSearch.
			MachinePerformance result;
			if (!dependencyAttendant.TryGetValue(machine.Identifier, out result))
				return null;
			return result;
		}

		/// <summary>
		/// vm list of no solution search
		/// </summary>
		public List<VirtualMachinePerformance> NoSolutionVMs {
			get { return noSolutionVMs; }
		}

		/// <summary>
		/// list of host/vm that excluded by dependency others
		/// </summary>
		public Dictionary<Machine, VirtualMachinePerformance> ExcludedByDependency {
			get { return excludedByDependency; }
		}

		/// <summary>
		/// DependencyManager for VM and cleanup for Host
		/// </summary>
		public DependencyManager DependencyManager {
			get { return dependencyManager; }
			set { dependencyManager = value; }
		}

		// new depend manager
		protected virtual DependencyManager NewDependencyManager() {
			// Default VM dependency manager; Initialize calls this only when no manager was
			// assigned.
			return new DependencyManager_Startup();
		}

		/// <summary>
		/// DependencyManager for Host
		/// </summary>
		public DependencyManager DependencyManagerHost {
			get { return dependencyManagerHost; }
			set { dependencyManagerHost = value; }
		}

		// new depend manager for host
		protected virtual DependencyManager NewDependencyManagerHost() {
			// Reuses the VM manager when one exists; because Initialize builds dependencyManager
			// first, hosts and VMs share one instance by default.
			if (dependencyManager != null)
				return dependencyManager;
			return new DependencyManager_Startup();
		}

		private bool IsDependent(HostMachinePerformance host) {
			// Used when ranking hosts: a dependent host gets a lower active-host index, and a weak
			// dependency ranks between dependent and independent.
			return DependencyManagerHost.IsDependent(host.Machine);
		}
		
		private bool IsWeakDependency(HostMachinePerformance host) {
			return DependencyManagerHost.IsWeakDependency(host.Machine);
		}

		/// <summary>
		/// restriction manager cache for restriction rule of 1:1 relation VM-host
		/// </summary>
		public RestrictionManagerCache RestrictionManagers {
			get { return restrictionManagers; }
			set { restrictionManagers = value; }
		}

		// new restriction cache [Restriction]
		/// <summary>
		/// for [Restriction] environment : enable 'backEQ' at transfer of virtualserver
		/// </summary>
		protected virtual RestrictionManagerCache NewRestrictionManagerCache() {
			return new RestrictionManagerCache(false);
		}

		// get restriction priority level (0 is best)
		private int GetRestrictionPriorityLevel(VirtualMachinePerformance vm, HostMachinePerformance host) {
			// Priority level from the restriction manager for this host; RefreshScoreOfHost turns
			// level 0 into the highest restriction index.
			return RestrictionManagers.GetManager(host).GetPriorityLevel(vm.PrimaryMachine, host.Machine);
		}

		private bool IsRestrictionOK(VirtualMachinePerformance vm, HostMachinePerformance host) {
			// Decides whether a push-out destination goes into the normal list or the temporary
			// list in GetPushoutDestinationCandidates.
			return RestrictionManagers.GetManager(host).CanMove(vm.PrimaryMachine, host.Machine);
		}

		private bool HasEqRestriction(VirtualMachinePerformance vm) {
			// VMs with an eq or ne restriction are never chosen as push-out candidates.
			return RestrictionManagers.GetManager(vm).HasEq(vm.Machine);
		}

		private bool HasNeRestriction(VirtualMachinePerformance vm) {
			return RestrictionManagers.GetManager(vm).HasNe(vm.Machine);
		}

		#endregion

		#region ** Search algorithm **
		/// <summary>
		/// Initialize strategy
		/// </summary>
		public override void Initialize() {
			// With host resource usage on, current machine status is used, otherwise the status
			// before maintenance; the scope is set ahead of base.Initialize.
			MachineStatusScope = HostResourceUsage ? MachineStatusScope.Current : MachineStatusScope.BeforeMaintenance;
			
			base.Initialize();

			// Collaborators are created only when the caller has not assigned them, so assigned
			// managers and caches are kept.
			if (cmdb == null)
				cmdb = new CmdbCache_ImmediateVMPlacement();
			if (dependencyManager == null)
				dependencyManager = NewDependencyManager();
			if (dependencyManagerHost == null)
				dependencyManagerHost = NewDependencyManagerHost();
			if (restrictionManagers == null)
				restrictionManagers = NewRestrictionManagerCache();
			targetVMs = GetTargetVMs();
			
			foreach (VirtualMachinePerformance vm in targetVMs) {
				List<HostMachinePerformance> destinations = GetTargetDestinationCandidates(vm);
				// Drops hosts that are both down and faulted or that do not share storage with the
				// VM; a VM may end with an empty list and then finds no destination in Search.
				destinations.RemoveAll(delegate(HostMachinePerformance host) { return !IsAvailable(host, vm); });
				targetDestinationCandidates[vm] = destinations;
			}
		}

		// resource usage of host
		protected virtual bool HostResourceUsage {
			get { return true; }
		}
		
		// can continue using HostMachinePerformance
		private bool IsAvailable(HostMachinePerformance host, VirtualMachinePerformance vm) {
			if (!host.IsActive && host.IsFaulted) {	// for [Fault] (inactive and faulted)
				Trace1.Log("{0} : exclude {1} (fault and down)", vm.Name, host.Name);
				return false;
			}
			if (!vm.IsOnSharedStorage(host)) {
				Trace1.Log("{0} : exclude {1} (not shared storage)", vm.Name, host.Name);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Search algorithm
		/// </summary>
		public sealed override void Search() {
			// Search must follow Initialize, which sets targetVMs. An empty target list returns
			// here, so neither PostSearch nor Output runs.
			Trace1.Log("called");
			
			if (targetVMs.Count <= 0)
				return;
			
			// Both registries are process-wide singletons; holding them across the greedy loop
			// keeps other code that locks them from interleaving with the reservations and startup
			// registrations made here. The locks are taken in this fixed order and released before
			// the push-out search.
			lock(HostReservation.Instance) { lock(StartingHostRegistry.Instance) {
				// initialize for estimation
				InitForEstimation();
				
				// The first sort logs scores at Trace1; the re-sorts inside the loop log at
				// Trace5.
				List<VirtualMachinePerformance> targets = new List<VirtualMachinePerformance>(targetVMs);
				SortVMsByScore(targets, true);
				
				while (true) {
					// get VM with most heavy environment, search destination
					SearchSolution(targets[0], targetDestinationCandidates[targets[0]]);
					// Each placement changes host estimates, so the remaining VMs are re-scored
					// and re-sorted before the next pick rather than keeping the first order.
					targets.RemoveAt(0);
					if (targets.Count <= 0) break;
					SortVMsByScore(targets, false);
				}
			}}
			
			if (enabledAdditional) AdditionalSearch();
			
			PostSearch();

			Output();
		}
		
		// reset score
		private void InitForEstimation() {
			// Resets each host's estimates from the CMDB before any placement; the second argument
			// is true when host resource usage is off. StartingHostRegistry membership marks hosts
			// already being started, which feeds both VM and host scores.
			foreach (HostMachinePerformance host in hostPerfs.Values) {
				Cmdb.SetupHostEstimation(host, !HostResourceUsage);
				host.IsStarting = StartingHostRegistry.Instance.IsRegistered(host.Machine);
				Trace1.Log("{0} : cost={1}/{2},cpu={3}|{4}/{5},memory={6}|{7}/{8},starting={9}",
					host.Name, host.EstimatedCost, host.Capacity, host.EstimatedUsage, host.EstimatedReservedCpuMHz, 
					host.TotalCpuMHz, host.EstimatedMemoryUsage, host.EstimatedReservedMemorySize, host.MemorySize, host.IsStarting);
			}
		}
		
		private void SearchSolution(VirtualMachinePerformance vm, List<HostMachinePerformance> candidateHosts) {
			// Removes hosts already taken by selected ne-group members, then ranks the remaining
			// hosts for this VM.
			RefreshCandidateHosts(vm, candidateHosts);
			Trace1.Log("{0} : search destination from {1}", vm.Name, GetHostsString(candidateHosts));
			SortHostsByScore(candidateHosts, vm, true);

			foreach (HostMachinePerformance host in candidateHosts) {
				// Hosts are tried in score order; the first one whose cost reservation succeeds is
				// taken, otherwise the next host is tried.
				if (costReservation.Reserve(host, vm)) {
					// An eq group is placed as a whole on the same host, each member simulated in
					// turn.
					if (vm.IsEqGroup)
						vm.EqGroup.ForEach(delegate(VirtualMachinePerformance m) { Simulate(m, host); });
					else
						Simulate(vm, host);
					return;
				}
				Trace1.Log("{0} : capacity over at {1}", vm.Name, host.Name);
			}
			
			Trace1.Log("{0} : no destination", vm.Name);
			// Reached when every candidate refused the reservation or the list was empty; the VM
			// becomes input to the push-out search and to PostSearch.
			noSolutionVMs.Add(vm);
		}

		// ne-restriction : exclude destination host that id destination of vm within ne-group
		private void RefreshCandidateHosts(VirtualMachinePerformance vm, List<HostMachinePerformance> candidateHosts) {
			// The removal mutates the caller's list, which for target VMs is the stored candidate
			// list, so a host excluded once stays excluded for later searches of the same VM.
			if (vm.NeGroup == null || vm.NeGroup.Count <= 0)
				return;
			
			foreach (VirtualMachinePerformance nm in vm.NeGroup)
				if (nm.IsSelected && nm.SimulatedParent != null)
					candidateHosts.Remove(nm.SimulatedParent);
		}
		
		// after search  [Restriction]  :  if can not protect 'ne' relation, active VM assign 'no destination'
		private void PostSearch() {
			// First pass undoes a placement that lands on the current host of an ne-group member
			// which was not moved but is active in the CMDB, since both would then share a host.
			// The VM goes back to its parent and is counted as no solution.
			foreach (VirtualMachinePerformance vm in targetVMs) {
				if (!vm.IsSelected || vm.NeGroup == null || vm.NeGroup.Count <= 0)
					continue;
				
				foreach (VirtualMachinePerformance nm in vm.NeGroup) {
					if (!nm.IsSelected && nm.IsActiveOnCmdb && vm.SimulatedParent == nm.Parent) {
						vm.IsSelected = false;
						vm.SimulatedParent = vm.Parent;
						noSolutionVMs.Add(vm);
						Trace1.Log("{0} : against ne ({1})", vm.Name, nm.Name);
						break;
					}
				}
			}
			
			if (noSolutionVMs.Count <= 0)
				return;
			
			// Second pass: every no-solution VM that is not a weak dependency pulls down the
			// machines its dependency manager reports as affected. excludedVMs makes each machine
			// handled once, so the first failing VM that reaches it is the one recorded in
			// excludedByDependency.
			HashSet<Guid> excludedVMs = new HashSet<Guid>();
			
			foreach (VirtualMachinePerformance noSolutionVM in noSolutionVMs) {
				if (DependencyManager.IsWeakDependency(noSolutionVM.Machine))
					continue;
				
				ICollection<Machine> affecteds = DependencyManager.GetDependencyAffectedForError(noSolutionVM.Machine);
				if (affecteds == null || affecteds.Count <= 0)
					continue;
				
				foreach (Machine machine in affecteds) {
					if (excludedVMs.Contains(machine.Identifier))
						continue;

					excludedVMs.Add(machine.Identifier);
					
					// An attendant is simply dropped; a target VM is unselected, removed from the
					// push-out results and has its cost and host reservations released. Machines
					// that are neither are only marked as seen.
					if (dependencyAttendant.ContainsKey(machine.Identifier)) {
						dependencyAttendant.Remove(machine.Identifier);
						excludedByDependency[machine] = noSolutionVM;
					} else {
						VirtualMachinePerformance vm = GetVM(machine);
						if (vm != null && vm.IsTarget) {
							vm.IsSelected = false;
							additionalSearchVMs.Remove(vm);
							UnreserveHostResource(vm.Machine);
							excludedByDependency[machine] = noSolutionVM;
						}
					}
				}
			}
		}
		
		private string GetHostsString(List<HostMachinePerformance> hosts) {
			// Formats names for trace output, e.g. hosts h1 and h2 give "( h1 h2 )", and an empty
			// list gives "( )".
			StringBuilder sb = new StringBuilder("( ");
			foreach (HostMachinePerformance host in hosts) {
				sb.Append(host.Name);
				sb.Append(" ");
			}
			sb.Append(")");
			return sb.ToString();
		}

		#region ** Sort VMs by score **

		// refresh score of vm
		private void RefreshScoreOfVM(VirtualMachinePerformance vm, List<HostMachinePerformance> candidateHosts, bool verbose) {
			// Builds the VM's sort key from its balance policy and the given candidate list:
			// dependency-required flag, scarcity of room, size, state of the current host, and
			// free room on the current host.
			BalancePolicy policy = GetBalancePolicy(vm.Machine);
			long dependencyIndex = (DependencyRequiredFirst && DependencyManager.IsDependencyRequired(vm.Machine)) ? 1L : 0L;
			// Fewer placement slots give a larger index, so hard-to-place VMs sort first. Example:
			// capacity 10 with candidates having 25 and 8 free gives 2 slots, so the index is
			// 8589934591 - 2; a zero-capacity VM gets int.MaxValue slots and an index of
			// 6442450944.
			long capacityIndex = maxVMScore2 - GetSpareCountOfCapacity(vm, candidateHosts);
			if (capacityIndex > maxVMScore2) capacityIndex = maxVMScore2;
			else if (capacityIndex < 0) capacityIndex = 0;
			// Within the same scarcity, larger VMs sort ahead of smaller ones, up to the 1023
			// clamp.
			long storageSizeIndex = vm.Capacity;
			if (storageSizeIndex > maxVMScore3) storageSizeIndex = maxVMScore3;
			// With PreferredActiveHost the current host adds 3 when active and not starting, 2
			// when active and starting, 1 when starting but inactive and 0 otherwise; without it
			// the field is 0.
			long currentHostIndex =
				policy.PreferredActiveHost ?
					vm.Parent.IsActive ?
						vm.Parent.IsStarting ? 2 : 3 :
						vm.Parent.IsStarting ? 1 : 0 :
					0;
			// Free capacity on the current host, clamped to 0-131071; more slack on the source
			// ranks the VM higher.
			long spareMarginIndex = vm.Parent.Capacity - vm.Parent.EstimatedCost;
			if (spareMarginIndex > maxVMScore5) spareMarginIndex = maxVMScore5;
			else if (spareMarginIndex < 0) spareMarginIndex = 0;
			vm.Score =
				(dependencyIndex  << baseVMScore1) +
				(capacityIndex    << baseVMScore2) +
				(storageSizeIndex << baseVMScore3) +
				(currentHostIndex << baseVMScore4) +
				spareMarginIndex;
			
			(verbose ? Trace1 : Trace5).Log("{0} : score={1}({2},{3},{4},{5},{6})",vm.Name, vm.Score,
				dependencyIndex, capacityIndex, storageSizeIndex, currentHostIndex, spareMarginIndex);
		}

		// sort list of vm by score
		private void SortVMsByScore(List<VirtualMachinePerformance> vmList, bool verbose) {
			// Scores are recomputed on every call because Simulate changes the hosts' estimated
			// cost and state.
			foreach (VirtualMachinePerformance vm in vmList)
				RefreshScoreOfVM(vm, GetDestinationCandidates(vm), verbose);
			// Descending by score; ties go to the VM whose current host has the higher sub-score,
			// active and not starting being highest.
			vmList.Sort(delegate(VirtualMachinePerformance vm1, VirtualMachinePerformance vm2) {
				return
					(vm1.Score < vm2.Score) ? 1 :
					(vm1.Score > vm2.Score) ? -1 :
					GetSubScore(vm2) - GetSubScore(vm1);
			});
		}

		// get spare count (free capacity/storageSize)
		private int GetSpareCountOfCapacity(VirtualMachinePerformance vm, List<HostMachinePerformance> candidateHosts) {
			// A VM with no capacity needs no room, so it is treated as having unlimited slots and
			// gets a low capacity index.
			if (vm.Capacity <= 0)
				return int.MaxValue;
			int result = 0;
			foreach (HostMachinePerformance host in candidateHosts) {
				// Hosts that cannot take the VM at all add nothing; for the rest spare1 is at
				// least vm.Capacity, so each adds at least one slot.
				if (WillCapacityOver(host, vm))
					continue;
				int spare1 = host.Capacity - host.EstimatedCost;
				if (spare1 <= 0)
					continue;
				int spare2 = spare1 / vm.Capacity;
				if (spare2 > 0)
					result += spare2;
			}
			return result;
		}

		// get active sub score
		private int GetSubScore(VirtualMachinePerformance vm) {
			// Inactive hosts give 1 if starting, else 0; active hosts give 2 if starting, else 3.
			if (!vm.Parent.IsActive)
				return vm.Parent.IsStarting ? 1 : 0;
			return vm.Parent.IsStarting ? 2 : 3;
		}

		// dependent required VM first
		protected virtual bool DependencyRequiredFirst {
			// Overridable; when true, VMs the dependency manager marks as dependency-required take
			// the top score bit and are placed first.
			get { return true; }
		}

		#endregion
		
		#region ** Sort hosts by score **
		
		// refresh score of hosts
		private void RefreshScoreOfHost(HostMachinePerformance host, VirtualMachinePerformance vm, BalancePolicy policy, bool verbose) {
			// [Restriction] 0-15 (4bit)
			long restrictionIndex = maxHostScore1 - GetRestrictionPriorityLevel(vm, host);
			// Restriction level 0 maps to 15 and higher levels to smaller values; a level of 15 or
			// more gives 0.
			if (restrictionIndex > maxHostScore1) restrictionIndex = maxHostScore1;
			else if (restrictionIndex < 0) restrictionIndex = 0;
			// [ActiveHost] 0-7(3bit)
			long activeHostIndex =
				policy.PreferredActiveHost ?
					host.IsActive ?
						host.IsStarting ? 6 : 7 :
						host.IsStarting ? (IsDependent(host) ? (IsWeakDependency(host) ? 3L : 1) : 5) : (IsDependent(host) ? (IsWeakDependency(host) ? 2L : 0) : 4) :
					IsDependent(host) ? (IsWeakDependency(host) ? 1L : 0) : 2;
			// [ResoUsage]
			long destUsageIndex1 = 0, destUsageIndex2 = 0;
			// The active-host index above ranks, with PreferredActiveHost, active hosts (7, or 6
			// if starting) over inactive ones, and among inactive hosts independent over weakly
			// dependent over dependent: starting 5/3/1, stopped 4/2/0. Without the preference only
			// dependency counts: 2, 1 or 0.
			long destUsageIndex = 0;
			if (policy.EnabledResourceUsage) {
				// These values are overshoot: reserved amount plus this VM's increment minus the
				// host total, so zero or below means the reservation still fits. Example: 64000
				// memory with 60000 reserved and a 2000 increment gives -2000, a fit.
				long cpuRemain = host.EstimatedReservedCpuMHz + (long)vm.EstimatedCpuReservationIncrement(host) - host.TotalCpuMHz;
				long memRemain = host.EstimatedReservedMemorySize + (long)vm.EstimatedMemoryReservationIncrement(host) - host.MemorySize;
				// Fit rank: both fit 3, only memory fits 2, only CPU fits 1, neither 0.
				destUsageIndex1 = memRemain <= 0 ? (cpuRemain <= 0 ? 3 : 2) : (cpuRemain <= 0 ? 1 : 0);
				// Memory and CPU scores come from the CMDB cache, which receives the overshoot, a
				// callback for the VM's estimated increase and the field maximum; all three
				// resource fields stay 0 when the policy disables resource usage.
				destUsageIndex2 = Cmdb.CalculateMemoryScore(host, memRemain, delegate { return vm.EstimatedMemoryIncrement(host); }, maxHostScore4);
				destUsageIndex = Cmdb.CalculateCpuScore(host, cpuRemain, delegate(TargetCpuRange range) {
						return vm.EstimatedCpuIncrement(host, range);
					}, maxHostScore5);
			}
			// [SpareCapacity] 11-67592 (17bit)
			long currentHostIndex = policy.PreferredCurrentHost ? (host == vm.Parent ? 1L : 0L) : 0;
			// Room left on the host after this VM's estimated cost increment, clamped to 0-131071,
			// so emptier hosts win the remaining ties.
			long spareMarginIndex = host.Capacity - host.EstimatedCost - vm.EstimatedCostIncrement(host);
			if (spareMarginIndex > maxHostScore7) spareMarginIndex = maxHostScore7;
			else if (spareMarginIndex < 0) spareMarginIndex = 0;
			// set score
			host.Score = (restrictionIndex  << baseHostScore1) +
			             (activeHostIndex   << baseHostScore2) +
			             (destUsageIndex1   << baseHostScore3) +
			             (destUsageIndex2   << baseHostScore4) +
			             (destUsageIndex    << baseHostScore5) +
			             (currentHostIndex  << baseHostScore6) +
			             (spareMarginIndex  << baseHostScore7);
			(verbose ? Trace1 : Trace5).Log("{0} : score={1}({2},{3},{4},{5},{6},{7},{8})",host.Name, host.Score,
				restrictionIndex, activeHostIndex, destUsageIndex1, destUsageIndex2, destUsageIndex, currentHostIndex, spareMarginIndex);
		}
		
		// sort list of hosts by specified attribute
		private void SortHostsByScore(List<HostMachinePerformance> hosts, VirtualMachinePerformance vm, bool verbose) {
			// The policy is looked up once per sort and shared by every host's score and by the
			// tie-break.
			BalancePolicy policy = GetBalancePolicy(vm.Machine);
			foreach (HostMachinePerformance host in hosts)
				RefreshScoreOfHost(host, vm, policy, verbose);
			// Descending by score. Equal scores compare as 0 when both active and current-host
			// preferences are on; otherwise the host sub-score decides.
			hosts.Sort(delegate(HostMachinePerformance host1, HostMachinePerformance host2) {
				return
					(host1.Score < host2.Score) ? 1 :
					(host1.Score > host2.Score) ? -1 :
					(policy.PreferredActiveHost && policy.PreferredCurrentHost) ? 0 :
					GetSubScore(host2, vm) - GetSubScore(host1, vm);
			});
		}
		
		// get sub score
		private int GetSubScore(HostMachinePerformance host, VirtualMachinePerformance vm) {
			// Active and not starting 30, active starting 20, inactive starting 10, other 0, plus
			// 1 for the VM's current host; e.g. an active, starting current host gives 21.
			return
				((host.IsActive ?
				  host.IsStarting ? 20 : 30 :
				  host.IsStarting ? 10 : 0) +
				 (host == vm.Parent ? 1 : 0));
		}

		#endregion

		// simulate migration
		private void Simulate(VirtualMachinePerformance vm, HostMachinePerformance destHost) {
			// hasMigration is false when the VM stays on its current host; usableParent treats the
			// VM's load as present on its current host, which decides below whether usage is added
			// and removed.
			bool hasMigration = (vm.Parent != destHost);
			bool usableParent = vm.Parent.IsActive && (vm.HasActualStatus ? vm.IsActive : vm.IsActiveOnCmdb);
			
			// at startup
			if (!destHost.IsActive && !destHost.IsStarting) {
				// A host that is neither active nor starting has to be started; it is registered
				// and marked starting and selected, so later scores treat it as starting.
				Trace1.Log("{0} : startup host {1}", vm.Name, destHost.Name);
				// Only hosts this call actually registered are remembered, so Cleanup and
				// UnregisterStartupHost release only those registrations.
				if (StartingHostRegistry.Instance.Register(destHost.Machine))
					startupHosts[destHost.MachineId] = destHost.Machine;
				destHost.IsStarting = true;
				destHost.IsSelected = true;
			}

			// calculate host cost and usage
			TargetCpuRange targetCpuRange = Cmdb.GetTargetCpuRange(destHost);
			int usageIncrement = vm.EstimatedCpuIncrement(destHost, targetCpuRange);
			int memUsageIncrement = vm.EstimatedMemoryIncrement(destHost);
			int cpuReservationIncrement = vm.EstimatedCpuReservationIncrement(destHost);
			int memReservationIncrement = vm.EstimatedMemoryReservationIncrement(destHost);
			// The reservation is recorded whether or not the VM moves.
			hostReservation.Reserve(destHost, vm, usageIncrement, memUsageIncrement, targetCpuRange, Cmdb.UseVMSizeAsHostMemoryUsage);
			// set simulated usage to destination
			if (!usableParent || hasMigration) {
				// Added when the VM moves or when its load was not counted on a usable current
				// host.
				destHost.EstimatedUsage += usageIncrement;
				destHost.EstimatedMemoryUsage += memUsageIncrement;
				destHost.EstimatedReservedCpuMHz += cpuReservationIncrement;
				destHost.EstimatedReservedMemorySize += memReservationIncrement;
			}
			// unset simulated usage from source
			if (usableParent) {
				if (hasMigration) {
					// Removed from the source only when the VM was counted there and moves; each
					// value floors at 0, e.g. 30 minus 40 gives 0.
					vm.Parent.EstimatedUsage = (vm.Parent.EstimatedUsage > usageIncrement) ? (vm.Parent.EstimatedUsage - usageIncrement) : 0;
					vm.Parent.EstimatedMemoryUsage = (vm.Parent.EstimatedMemoryUsage > memUsageIncrement) ? (vm.Parent.EstimatedMemoryUsage - memUsageIncrement) : 0;
					vm.Parent.EstimatedReservedCpuMHz = (vm.Parent.EstimatedReservedCpuMHz > cpuReservationIncrement) ? (vm.Parent.EstimatedReservedCpuMHz - cpuReservationIncrement) : 0;
					vm.Parent.EstimatedReservedMemorySize = (vm.Parent.EstimatedReservedMemorySize > memReservationIncrement) ? (vm.Parent.EstimatedReservedMemorySize - memReservationIncrement) : 0;
				}
			}
			
			// calculate host cost
			if (!vm.IsActiveOnCmdb || hasMigration)
				destHost.EstimatedCost += vm.Capacity;
			// unset simulated usage from source
			if (vm.IsActiveOnCmdb) {
				// Cost follows CMDB activity rather than live status: a VM active in the CMDB
				// carries its capacity from the old host to the new one, while an inactive one
				// only adds to the destination. The source cost floors at 0.
				if (hasMigration)
					vm.Parent.EstimatedCost = (vm.Parent.EstimatedCost > vm.Capacity) ? (vm.Parent.EstimatedCost - vm.Capacity) : 0;
			}

			// Marks the placement; PostSearch and RefreshCandidateHosts read SimulatedParent and
			// IsSelected for ne checks.
			vm.SimulatedParent = destHost;
			vm.IsSelected = true;
			Trace1.Log("{0} : destination is {1} (move={2},active={3},starting={4},cost={5},cpu={6}|{7},memory={8}|{9})",
				vm.Name, destHost.Name, hasMigration, destHost.IsActive, destHost.IsStarting, destHost.EstimatedCost,
				destHost.EstimatedUsage, destHost.EstimatedReservedCpuMHz, destHost.EstimatedMemoryUsage, destHost.EstimatedReservedMemorySize);
		}
		
		// cleanup startup order
		public override void Cleanup() {
			// Releases every cost and host reservation made during the search, then the startup
			// registrations under the same lock that UnregisterStartupHost takes.
			Trace1.Log("called");
			
			// unset reservations
			costReservation.UnreserveAll();
			hostReservation.UnreserveAll();

			// unregister startup host
			lock (startupHosts) {
				foreach (Machine machine in startupHosts.Values)
					StartingHostRegistry.Instance.Unregister(machine);
				startupHosts.Clear();
			}
		}
		
		/// <summary>
		/// Releases one VM's cost and host reservations; PostSearch calls it for target VMs
		/// excluded by a failed dependency.
		/// </summary>
		public void UnreserveHostResource(Machine vm) {
			costReservation.Unreserve(vm);
			hostReservation.Unreserve(vm);
		}

		public void UnregisterStartupHost(Machine host) {
			// Hosts this instance did not register are ignored, so registrations made elsewhere
			// stay in place.
			lock (startupHosts) {
				if (!startupHosts.ContainsKey(host.Identifier))
					return;
				StartingHostRegistry.Instance.Unregister(host);
				startupHosts.Remove(host.Identifier);
			}
		}

		#endregion

		#region ** additional search **
		
		/// <summary>
		/// Overwritten from the registry at the start of each push-out search; a nested search at
		/// this depth does not recurse further.
		/// </summary>
		private int additionalSearchDepthLimit = 3;							// depth limit

		/// <summary>
		/// VMs the push-out search has placed or is trying to place, both unplaced targets and VMs
		/// pushed out for them; PostSearch also removes excluded VMs from it.
		/// </summary>
		private List<VirtualMachinePerformance> additionalSearchVMs = new List<VirtualMachinePerformance>();	// target vm of additional search
		/// <summary>
		/// Pushed-out VMs parked on a host outside their own candidate list, which later search
		/// rounds must re-home.
		/// </summary>
		private HashSet<VirtualMachinePerformance> temporaryPushoutVMs = new HashSet<VirtualMachinePerformance>();	// vm of additional search pushout with temporary
		/// <summary>
		/// Keyed by the VM's machine id: the host a pushed-out or placed VM was moved to, used to
		/// undo or chain moves.
		/// </summary>
		private Dictionary<Guid, HostMachinePerformance> pushoutDestinations = new Dictionary<Guid, HostMachinePerformance>();	// hostId-> oldDestHost of pushout vm
		
		/// <summary>
		/// VMs whose push-out search finished; later searches skip them and they cannot be pushed
		/// again.
		/// </summary>
		private HashSet<VirtualMachinePerformance> additionalSearchDone = new HashSet<VirtualMachinePerformance>();			// searched vm
		/// <summary>
		/// VMs on the current recursion path; a VM in it is not searched again, which stops cycles.
		/// </summary>
		private HashSet<VirtualMachinePerformance> additionalSearchInProgress = new HashSet<VirtualMachinePerformance>();	// in searching vm
		/// <summary>
		/// VMs whose direct push-out failed; cleared whenever estimated cost shifts, since an
		/// earlier failure may then succeed.
		/// </summary>
		private HashSet<VirtualMachinePerformance> pushoutFailed = new HashSet<VirtualMachinePerformance>();				// pushout search failed vm
		/// <summary>
		/// Depth at which a VM's search last failed; cleared at the start of each pass.
		/// </summary>
		private Dictionary<VirtualMachinePerformance, int> failedDepth = new Dictionary<VirtualMachinePerformance, int>();	// search failed vm

		// caches at addtional search
		private Dictionary<Guid, HashSet<VirtualMachinePerformance>> pushoutMap = new Dictionary<Guid, HashSet<VirtualMachinePerformance>>();	// vmId-> vm that pushout for vm (include remove from this host)
		/// <summary>
		/// Keyed by host id: VMs simulated as leaving that host. A VM placed on the host later
		/// depends on them, since it uses the room they freed.
		/// </summary>
		private Dictionary<Guid, HashSet<VirtualMachinePerformance>> gooutVMs = new Dictionary<Guid, HashSet<VirtualMachinePerformance>>();	// hostId-> vm that gooutd from host (exclule destination of pushout vm)
		/// <summary>
		/// Cache of the normal and temporary push-out destination lists per VM, built once and
		/// reused for the rest of the search.
		/// </summary>
		private Dictionary<VirtualMachinePerformance, List<HostMachinePerformance>[]> pushoutDestinationCandidates = new Dictionary<VirtualMachinePerformance, List<HostMachinePerformance>[]>();	// vmId-> pushout destination hosts (not disabled, temporary moved vm)

		/// <summary>
		/// additional search vms with push-out
		/// </summary>
		public List<VirtualMachinePerformance> AdditionalSearchVMs {
			get { return additionalSearchVMs; }
		}
		
		/// <summary>
		/// read only AdditionalSearchVMs
		/// </summary>
		/// <param name="vm">vm</param>
		/// <returns>true if temporary vm</returns>
		public bool IsTemporaryPushoutVM(VirtualMachinePerformance vm) {
			// True for VMs parked on a host outside their own candidate list.
			return temporaryPushoutVMs.Contains(vm);
		}

		/// <summary>
		/// get pushout destination by companion vm
		/// </summary>
		/// <param name="pushout">pushout vm of companion additional search vm</param>
		/// <returns>destination host of pushout</returns>
		public HostMachinePerformance GetPushoutDestination(VirtualMachinePerformance pushout) {
			// Null when the VM was never moved by the push-out search or its move was undone.
			if (!pushoutDestinations.ContainsKey(pushout.MachineId))
				return null;
			return pushoutDestinations[pushout.MachineId];
		}

		/// <summary>
		/// Hook run after the depth limit is read and before targets are chosen.
		/// </summary>
		protected virtual void PreAdditionalSearch() {}

		private bool AdditionalSearch() {
			if (noSolutionVMs.Count <= 0)
				return false;
			
			// The depth limit is reread on each call, falling back to defaultDepthLimit.
			additionalSearchDepthLimit = EngineRegistry.GetValue(registryKeyDepthLimit, defaultDepthLimit);	// get depthLimit from ctrl_registry
			Trace1.Log("depthLimit={0}", additionalSearchDepthLimit);
			
			// preprocess
			PreAdditionalSearch();

			// * virtual, active, !IsEq, !targetVM, target is available destination
			List<VirtualMachinePerformance> additionalTargets = new List<VirtualMachinePerformance>();
			// Eq-group VMs and VMs with no candidate hosts are left out.
			foreach (VirtualMachinePerformance vm in noSolutionVMs)
				if (!vm.IsEqGroup && targetDestinationCandidates.ContainsKey(vm) &&
				    targetDestinationCandidates[vm].Count > 0) additionalTargets.Add(vm);	// exclude can't search
			if (additionalTargets.Count <= 0) return false;
			
			// sort by priority of vm
			SortAdditionalTargetVMs(additionalTargets);
			// Targets are added before searching so IsPushoutCandidate and GetPushoutCandidates
			// treat these unplaced targets as movable.
			additionalSearchVMs.AddRange(additionalTargets);
			
			HashSet<VirtualMachinePerformance> failed;
			// A first pass allows only restriction-respecting destinations; if it fails, a second
			// pass also allows temporary ones, reusing placements already done. Only when both
			// fail are the failed VMs, and any VM whose placement relied on them, dropped.
			if (!AdditionalSearch(additionalTargets, false, out failed))
				if (!AdditionalSearch(additionalTargets, true, out failed))
					RemoveFailed(additionalSearchVMs, failed);
			
			// resolve no-solution vms
			foreach (VirtualMachinePerformance vm in additionalSearchVMs)
				noSolutionVMs.Remove(vm);
			
			// Every VM still listed, pushed-out ones included, is taken off the no-solution list;
			// the result tells whether any push-out placement survived.
			return 0 < additionalSearchVMs.Count;
		}

		private bool AdditionalSearch(List<VirtualMachinePerformance> targets, bool permitTemporary, out HashSet<VirtualMachinePerformance> failed) {
			Trace1.Log("permitTemporary={0}", permitTemporary);
			
			// do search
			failed = new HashSet<VirtualMachinePerformance>();
			pushoutFailed.Clear();
			failedDepth.Clear();
			
			// Each target starts a fresh recursion path containing only itself; targets already
			// placed or parked as temporary are skipped.
			foreach (VirtualMachinePerformance vm in targets) {
				if (additionalSearchDone.Contains(vm) || temporaryPushoutVMs.Contains(vm)) continue;
				additionalSearchInProgress.Clear();
				additionalSearchInProgress.Add(vm);
				if (!AdditionalSearch(vm, permitTemporary, 0))
					failed.Add(vm);
			}
			// Without parked VMs the pass succeeds exactly when no target failed.
			if (temporaryPushoutVMs.Count <= 0)
				return failed.Count <= 0;

			// pushout temporary additional search
			List<VirtualMachinePerformance> search = new List<VirtualMachinePerformance>();
			// Parked VMs must themselves find a host; each round searches those not yet placed or
			// failed, since searching can park more. After 10 rounds any still unresolved count as
			// failed.
			for (int loop = 0; loop < 10; loop++) {
				search.Clear();
				foreach (VirtualMachinePerformance pushout in temporaryPushoutVMs)
					if (!failed.Contains(pushout) && !additionalSearchDone.Contains(pushout))
						search.Add(pushout);
				if (search.Count <= 0)
					return failed.Count <= 0;
				
				foreach (VirtualMachinePerformance vm in search) {
					additionalSearchInProgress.Clear();
					additionalSearchInProgress.Add(vm);
					if (!AdditionalSearch(vm, permitTemporary, 0))
						failed.Add(vm);
				}
			}

			// impossible pushout
			foreach (VirtualMachinePerformance pushout in temporaryPushoutVMs)
				if (!failed.Contains(pushout) && !additionalSearchDone.Contains(pushout))
					failed.Add(pushout);
			
			return failed.Count <= 0;
		}
		
		/// <summary>
		/// Drops failed VMs, then repeats until stable: any remaining VM that pushed out a failed
		/// VM fails too. Example: A pushed out B and C pushed out A; if B failed, A is removed, and
		/// C with it or in a later round.
		/// </summary>
		private void RemoveFailed(List<VirtualMachinePerformance> vmList, HashSet<VirtualMachinePerformance> failed) {
			// remove failed
			foreach (VirtualMachinePerformance fail in failed)
				vmList.Remove(fail);
			
			// remove depends on failed
			HashSet<VirtualMachinePerformance> remove = new HashSet<VirtualMachinePerformance>();
			while (true) {
				foreach (VirtualMachinePerformance vm in vmList) {
					foreach (VirtualMachinePerformance pushout in GetPushoutVMs(vm)) {
						if (failed.Contains(pushout)) {
							failed.Add(vm);
							remove.Add(vm);
							Trace1.Log("{0} : no destination (depends on {1})", vm.Name, pushout.Name);
							break;
						}
					}
				}
				if (remove.Count <= 0)
					return;
				foreach (VirtualMachinePerformance vm in remove)
					vmList.Remove(vm);
				remove.Clear();
			}
		}

		// depthFirstSearch
		private bool AdditionalSearch(VirtualMachinePerformance vm, bool permitTemporary, int depth) {
			// A VM already placed succeeds at once.
			if (additionalSearchDone.Contains(vm)) {
				Trace5.Log("{0} : depth={1} : already done", vm.Name, depth);
				return true;
			}
			// A failure recorded at this depth or shallower had at least as much depth left, so it
			// is not retried.
			if (failedDepth.ContainsKey(vm) && failedDepth[vm] <= depth) {
				Trace5.Log("{0} : depth={1} : already failed", vm.Name, depth);
				return false;
			}
			
			Trace1.Log("{0} : depth={1}", vm.Name, depth);
			
			List<VirtualMachinePerformance> pushoutList = new List<VirtualMachinePerformance>();
			
			// get destination hosts
			List<HostMachinePerformance> destctinationHosts = GetDestinationCandidates(vm);
			RefreshCandidateHosts(vm, destctinationHosts);
			// sort destination hosts
			SortHostsByScore(destctinationHosts, vm, false);
		
			foreach (HostMachinePerformance destHost in destctinationHosts) {
				if (destHost.IsNotActive) continue; // except starting nodes

				// shortage of capacity 
				int shortage = ((vm.IsActiveOnCmdb && vm.Parent == destHost) ? 0 : vm.Capacity) - (destHost.Capacity - destHost.EstimatedCost);
				// The shortage just computed is the capacity still missing on destHost; a VM
				// already counted there needs no room of its own. Example: capacity 20 on a host
				// with capacity 100 and cost 95 gives 15, and pushing out VMs of 10 and 8 brings
				// it to 5 and then 0.
				Trace1.Log("{0} : host={1}({2}/{3}), shortage={4}/{5}", vm.Name, destHost.Name,
					destHost.EstimatedCost, destHost.Capacity, shortage, vm.Capacity);
				
				// can move without push-out?
				if (shortage <= 0) {
					SimulateStartupOrMoveWithPushout(vm, destHost, pushoutList);
					return true;
				}
				
				// Candidates are tried in order; each either moves straight to another host or is
				// searched recursively to make room for itself.
				foreach (VirtualMachinePerformance pushout in GetPushoutCandidates(vm, destHost, permitTemporary)) {
					if (pushout == vm) continue; // for safety at additional loop
					
					// get pushout destination host
					bool isSimulatePushout = false;
					// A VM that already failed a direct move is not tried again until estimated
					// cost changes.
					if (!pushoutFailed.Contains(pushout)) {
						isSimulatePushout = SimulatePushout(pushout, false);
						if (!isSimulatePushout) pushoutFailed.Add(pushout);
					}
					if (!isSimulatePushout) {
						// Skips VMs on the current path and stops recursion at the depth limit.
						if (additionalSearchInProgress.Contains(pushout) || depth >= additionalSearchDepthLimit) continue; // for miss
						bool isAdded = false;
						// isAdded records whether this call added the VM, so a failure removes
						// only what this call added.
						if (!additionalSearchVMs.Contains(pushout)) {
							additionalSearchVMs.Add(pushout);
							isAdded = true;
						}
						additionalSearchInProgress.Add(pushout);
						if (!AdditionalSearch(pushout, permitTemporary, depth + 1)) {
							// In the temporary pass a VM whose recursive search fails may still be
							// parked on a restriction-violating host.
							if (!permitTemporary || !SimulatePushout(pushout, true)) {
								if (!isAdded) continue;
								additionalSearchVMs.Remove(pushout);
								continue;
							}
						}
					}
					// The VM now counts as making room on destHost, whether it moved directly, by
					// recursion or as parked.
					pushoutList.Add(pushout);
					
					shortage = (shortage > pushout.Capacity) ? (shortage - pushout.Capacity) : 0;	// virtual decremnet
					Trace1.Log("{0} : pushout={1}({2}), shortage={3}", vm.Name, pushout.Name, pushout.Capacity, shortage);
					if (shortage <= 0) {
						SimulateStartupOrMoveWithPushout(vm, destHost, pushoutList);
						return true;
					}
				}
				// The host could not be freed, so the direct push-out moves are undone before the
				// next host is tried.
				if (pushoutList.Count > 0) {
					UndoSimulatePushout(pushoutList);
					pushoutList.Clear();
				}
			}
			
			Trace1.Log("{0} : no destination", vm.Name);
			// Recorded so later attempts at this depth or deeper fail at once.
			failedDepth[vm] = depth;
			return false;
		}
		
		private bool SimulatePushout(VirtualMachinePerformance vm, bool isTemporary) {
			// The first host in score order that can take the VM's whole capacity wins; only cost
			// is checked, not CPU or memory.
			List<HostMachinePerformance> destinations = GetPushoutDestinationCandidates(vm, isTemporary);
			if (destinations.Count <= 0)
				return false;
			
			// destination hosts sorted
			SortHostsByScore(destinations, vm, false);
			
			// only capacity
			HostMachinePerformance destHost = null;
			foreach (HostMachinePerformance destination in destinations) {
				if (WillCapacityOver(destination, vm)) continue;
				destHost = destination;
				break;
			}
			
			if (destHost == null) {
				Trace1.Log("{0} : pushout (temp={1}) : no destination", vm.Name, isTemporary);
				return false;
			}

			// Capacity moves from the current host to the chosen one, and the destination is
			// recorded for undo.
			vm.Parent.EstimatedCost -= vm.Capacity;	// virtual decrement
			destHost.EstimatedCost += vm.Capacity;
			
			pushoutDestinations[vm.MachineId] = destHost;
			Trace1.Log("{0} : pushout (temp={1}) : {2}->{3}/{4}", vm.Name, isTemporary, destHost.Name, destHost.EstimatedCost, destHost.Capacity);
			// Costs changed, so earlier direct push-out failures are forgotten.
			pushoutFailed.Clear();
			return true;
		}
		
		private void UndoSimulatePushout(List<VirtualMachinePerformance> vmList) {
			// Reverses the recorded move of each VM in the list and forgets its destination; VMs
			// without a record are left alone.
			foreach (VirtualMachinePerformance vm in vmList) {
				HostMachinePerformance destHost;
				if (pushoutDestinations.TryGetValue(vm.MachineId, out destHost)) {
					destHost.EstimatedCost -= vm.Capacity;	// virtual decrement undo
					vm.Parent.EstimatedCost += vm.Capacity;
					pushoutDestinations.Remove(vm.MachineId);
					Trace1.Log("{0} : undo pushout : {1}->{2}/{3}", vm.Name, destHost.Name, destHost.EstimatedCost, destHost.Capacity);
				}
			}
			pushoutFailed.Clear();
		}
		
		private void SimulateStartupOrMoveWithPushout(VirtualMachinePerformance vm, HostMachinePerformance destHost, List<VirtualMachinePerformance> pushoutVMs) {
			// First links each pushed-out VM to the room it uses and marks it as leaving its host.
			ComplementSimulatePushout(pushoutVMs);
			
			if (vm.IsActiveOnCmdb) {
				// If the VM had already been pushed out, its capacity comes off that push-out host
				// rather than its original parent.
				HostMachinePerformance parentHost = pushoutDestinations.ContainsKey(vm.MachineId) ? pushoutDestinations[vm.MachineId] : vm.Parent;
				parentHost.EstimatedCost -= vm.Capacity;	// virtual decrement
				
				pushoutFailed.Clear();
			}
			// A VM inactive in the CMDB only adds to the destination.
			destHost.EstimatedCost += vm.Capacity;	// virtual increment

			vm.SimulatedParent = destHost;
			// The VM depends on the VMs it pushed out and on every VM that earlier left destHost.
			AddPushoutVMs(vm, pushoutVMs);
			AddPushoutVMs(vm, GetGooutVMs(destHost));
			// Moving off its original parent makes this VM a source of room for later placements
			// on that host.
			if (vm.IsActiveOnCmdb && destHost != vm.Parent)
				AddGooutVM(vm);
			additionalSearchDone.Add(vm);
			// An existing entry is kept rather than overwritten.
			if (!pushoutDestinations.ContainsKey(vm.MachineId))
				pushoutDestinations[vm.MachineId] = destHost;
			Trace1.Log("{0} : destination is {1} (cost={2}/{3})",
				vm.Name, destHost.Name, destHost.EstimatedCost, destHost.Capacity);
		}
		
		private void ComplementSimulatePushout(List<VirtualMachinePerformance> pushoutVMs) {
			foreach (VirtualMachinePerformance pushout in pushoutVMs) {
				// The indexer throws if a VM in the list has no recorded destination.
				HostMachinePerformance pushoutDest = pushoutDestinations[pushout.MachineId];
				AddPushoutVMs(pushout, GetGooutVMs(pushoutDest));
				AddGooutVM(pushout);
				if (additionalSearchVMs.Contains(pushout)) {
					// For a VM that is itself being searched: if the host it was pushed to is
					// outside its candidate list it is parked as temporary, otherwise that host
					// becomes its final placement.
					if (!GetDestinationCandidates(pushout).Contains(pushoutDest)) {
						temporaryPushoutVMs.Add(pushout);
					} else {
						pushout.SimulatedParent = pushoutDest;
						additionalSearchDone.Add(pushout);
						Trace1.Log("{0} : destination is {1} (cost={2}/{3})",
							pushout.Name, pushoutDest.Name, pushoutDest.EstimatedCost, pushoutDest.Capacity);
					}
				}
			}
		}
		
		/// <summary>
		/// Strictly greater, so a VM that fills the host exactly still fits: 90 used of 100 plus 10
		/// fits, plus 11 does not.
		/// </summary>
		private bool WillCapacityOver(HostMachinePerformance host, VirtualMachinePerformance vm) {
			return host.EstimatedCost + vm.Capacity > host.Capacity;
		}

		private string GetVMsString(List<VirtualMachinePerformance> vmList) {
			// Joins names with commas; an empty list gives an empty string.
			StringBuilder sb = new StringBuilder("");
			foreach (VirtualMachinePerformance vm in vmList) {
				sb.Append(vm.Name);
				sb.Append(",");
			}
			if (sb.Length > 0)
				sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

		// sort by permutation to preferred host
		private void SortAdditionalTargetVMs(List<VirtualMachinePerformance> additionalTargets) {
			// Orders no-solution VMs: first those with no slot even after counting movable
			// neighbours, then larger capacity first.
			foreach (VirtualMachinePerformance vm in additionalTargets) {
				// Zero-capacity VMs score 0 and sort last.
				if (vm.Capacity <= 0) {
					vm.Score = 0;
					Trace1.Log("{0} : score=0", vm.Name);
					continue;
				}
				int spare = 0;
				// Counts slots per candidate host, treating room held by movable VMs as free.
				foreach (HostMachinePerformance host in GetDestinationCandidates(vm)) {
					int freespace = host.Capacity - host.EstimatedCost;
					foreach (VirtualMachinePerformance child in host.Children) {
						// A child counts as movable when active in the CMDB, not reserved, either
						// not a target or itself awaiting push-out search, and with some candidate
						// host other than this one.
						if (child.IsActiveOnCmdb && !child.IsReserved) {
							if (!targetVMs.Contains(child) || additionalTargets.Contains(child)) {
								List<HostMachinePerformance> childDestinations = GetDestinationCandidates(child);
								if (childDestinations.Count > 0) {
									if (childDestinations.Count != 1 || childDestinations[0] != host)
										freespace = freespace + child.Capacity;
								}
							}
						}
					}
					int spare1 = freespace / vm.Capacity;
					if (spare1 > 0) spare = spare + spare1;
				}
				// minusSpare is 1 only when no slot was found and 0 otherwise; e.g. spare 3 gives
				// -2, clamped to 0.
				long minusSpare = 1 - spare;
				if (minusSpare > maxVMScore1) minusSpare = maxVMScore1;
				else if (minusSpare < 0) minusSpare = 0;
				long capacity = vm.Capacity;
				if (capacity > maxVMScore2) capacity = maxVMScore2;
				// Scarcity takes bit 62 and capacity the bits below it, matching the VM score
				// layout.
				vm.Score = (minusSpare << baseVMScore1) + (capacity << baseVMScore2);
				Trace1.Log("{0} : score={1}({2},{3})", vm.Name, vm.Score, minusSpare, capacity);
			}
			SortByScoreDescending(additionalTargets);
		}
		
		// get VMs of pushout from VM
		public HashSet<VirtualMachinePerformance> GetPushoutVMs(VirtualMachinePerformance vm) {
			// Returns a fresh empty set when none, or else the stored set itself, which
			// RemoveFailed iterates.
			if (!pushoutMap.ContainsKey(vm.MachineId)) return new HashSet<VirtualMachinePerformance>();
			return pushoutMap[vm.MachineId];
		}
		
		// add to pushout map
		private void AddPushoutVMs(VirtualMachinePerformance vm, ICollection<VirtualMachinePerformance> pushoutCollection) {
			HashSet<VirtualMachinePerformance> pushoutVMs;
			if (!pushoutMap.TryGetValue(vm.MachineId, out pushoutVMs)) {
				pushoutVMs = new HashSet<VirtualMachinePerformance>();
				pushoutMap[vm.MachineId] = pushoutVMs;
			}
			// Union keeps each VM once however often it is added.
			pushoutVMs.UnionWith(pushoutCollection);
		}
		
		// get gooutVMs
		private HashSet<VirtualMachinePerformance> GetGooutVMs(HostMachinePerformance host) {
			// Keyed by host id; unknown hosts give a fresh empty set.
			if (!gooutVMs.ContainsKey(host.MachineId)) return new HashSet<VirtualMachinePerformance>();
			return gooutVMs[host.MachineId];
		}
		// add to gooutVMs
		private void AddGooutVM(VirtualMachinePerformance vm) {
			HashSet<VirtualMachinePerformance> hostGooutVMs;
			// Keyed by the VM's original parent, even for a VM that had been pushed to another
			// host.
			if (!gooutVMs.TryGetValue(vm.Parent.MachineId, out hostGooutVMs)) {
				hostGooutVMs = new HashSet<VirtualMachinePerformance>();
				gooutVMs[vm.Parent.MachineId] = hostGooutVMs;
			}
			hostGooutVMs.Add(vm);
		}

		private List<VirtualMachinePerformance> GetPushoutCandidates(VirtualMachinePerformance source, HostMachinePerformance host, bool permitTemporary) {
			// Builds the push-out order for one host: VMs already in the push-out search first,
			// then other movable VMs, then, in the temporary pass, searched VMs that only have
			// restriction-violating destinations. Each group is sorted by a VM score recomputed
			// against push-out destinations, overwriting the VM's stored score.
			List<VirtualMachinePerformance> pushoutCandidates = new List<VirtualMachinePerformance>();
			List<VirtualMachinePerformance> priorityCandidates = new List<VirtualMachinePerformance>();
			List<VirtualMachinePerformance> temporaryCandidates = new List<VirtualMachinePerformance>();
			List<HostMachinePerformance> destinations;
			foreach (VirtualMachinePerformance child in host.Children) {
				if (IsPushoutCandidate(child, source)) {
					destinations = GetPushoutDestinationCandidates(child, false);
					if (destinations.Count > 0) {
						RefreshScoreOfVM(child, destinations, false);
						if (additionalSearchVMs.Contains(child))
							pushoutCandidates.Add(child);
						else
							priorityCandidates.Add(child);
					} else if (permitTemporary && additionalSearchVMs.Contains(child)) {
						destinations = GetPushoutDestinationCandidates(child, true);
						if (destinations.Count > 0) {
							RefreshScoreOfVM(child, destinations, false);
							temporaryCandidates.Add(child);
						}
					}
				}
			}
			SortByScoreDescending(pushoutCandidates);
			SortByScoreDescending(priorityCandidates);
			SortByScoreDescending(temporaryCandidates);
			pushoutCandidates.AddRange(priorityCandidates);
			pushoutCandidates.AddRange(temporaryCandidates);
			return pushoutCandidates;
		}

		private bool IsPushoutCandidate(VirtualMachinePerformance vm, VirtualMachinePerformance source) {
			// Rejects VMs not active in the CMDB, reserved, already placed or already moved,
			// targets not in the push-out search, and restricted VMs.
			if (!vm.IsActiveOnCmdb) return false;
			if (vm.IsReserved) return false;
			if (additionalSearchDone.Contains(vm)) return false;		// search completed VM
			if (pushoutDestinations.ContainsKey(vm.MachineId)) return false;	// visited pushout VM
			if (targetVMs.Contains(vm) && !additionalSearchVMs.Contains(vm)) return false;	// target VM(without additional VM)
			if (HasEqRestriction(vm)) return false;	// [Restriction]
			if (HasNeRestriction(vm)) return false;	// [Restriction]

			List<HostMachinePerformance> destinations = GetDestinationCandidates(vm);
			if (destinations.Count <= 0) return false;	// no pushout destination
			// A VM whose only candidate is its own host has nowhere to go.
			if (destinations.Count == 1 && destinations[0] == vm.Parent) return false;	// without current node of pushout

			// [ServerGroup] pushout only within the same running group as source
			ServerGroup vmGroup = cmdb.GetRunningGroup(vm);
			// A VM outside any running server group can be pushed for any source; otherwise the
			// source must be in the same group.
			if (vmGroup == null) return true;
			ServerGroup sourceGroup = cmdb.GetRunningGroup(source);
			if (sourceGroup == null) return false;
			return vmGroup.Identifier == sourceGroup.Identifier;
		}

		/// <summary>
		/// get destination host list of passed VM for additional push out search
		/// </summary>
		public List<HostMachinePerformance> GetPushoutDestinationCandidates(VirtualMachinePerformance vm, bool isTemporary) {
			List<HostMachinePerformance>[] result;
			// Both lists are built on the first request and cached; callers get the cached
			// instances, so their sorting and removals persist.
			if (pushoutDestinationCandidates.TryGetValue(vm, out result))
				return result[isTemporary ? 1 : 0];
			result = new List<HostMachinePerformance>[2];
			// get can use hosts(enabled and active and not itself and not migartion destination(state?))
			result[0] = AllHost(delegate(HostMachinePerformance host) { return IsPushoutDestinationCandidate(host, vm); });
			SortHostsByScore(result[0], vm, false);
				
			// check restriction of additional search
			result[1] = new List<HostMachinePerformance>();
			// Hosts failing the restriction check move from index 0 to index 1, in score order;
			// index 1 serves only temporary moves.
			foreach (HostMachinePerformance destination in result[0])
				if (!IsRestrictionOK(vm, destination))
					result[1].Add(destination);
			foreach (HostMachinePerformance destination in result[1])
				result[0].Remove(destination);
			pushoutDestinationCandidates[vm] = result;

			return result[isTemporary ? 1 : 0];
		}
		
		private bool IsPushoutDestinationCandidate(HostMachinePerformance host, VirtualMachinePerformance vm) {
			// Accepts destination-enabled, active hosts other than the VM's own, sharing its
			// storage, within its server-group scope and, for FT VMs, available as FT primary.
			if (!host.IsDestination) return false;
			if (host.IsNotActive) return false;
			if (host == vm.Parent) return false;
			if (!vm.IsOnSharedStorage(host)) return false;	// [FT] not on shared storage (or shared disk not replicate)
			if (!IsInPushoutDestinationScope(host, vm)) return false;	// [FT] [ServerGroup]
			if (vm.IsFT && !Cmdb.IsAvailableForFTPrimary(host, vm)) return false;	// [FT] for FT group not available host
			return true;
		}

		private bool IsInPushoutDestinationScope(HostMachinePerformance host, VirtualMachinePerformance vm) {
			// [ServerGroup] if VM belong ServerGroup, pushout destination restricts hosts that being belongs same ServerGroup
			ServerGroup parentGroup = cmdb.GetRunningGroup(vm.Parent);
			// The group is taken from the VM's current host: no group allows any host, otherwise
			// the host must be in the same group.
			if (parentGroup == null) return true;
			ServerGroup hostGroup = cmdb.GetRunningGroup(host);
			if (hostGroup == null) return false;
			return parentGroup.Identifier == hostGroup.Identifier;
		}

		#endregion
	}
}
