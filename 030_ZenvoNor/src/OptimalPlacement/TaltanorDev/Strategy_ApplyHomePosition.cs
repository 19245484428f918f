/*
 * Decides which virtual machines are sent back to their home hosts and which hosts may receive
 * them. Callers register target VMs by identifier and target hosts before placement runs.
 * GetTargetVMs filters the registered VMs by their state. GetTargetDestinationCandidates keeps
 * target hosts that are destinations in the same running server group as the VM's current parent,
 * then lets the RestrictionManager from PositionManagerCache narrow that list.
 * PositionManagerCache must be set before placement, because NewRestrictionManagerCache hands it
 * to the base class and both candidate methods call it directly.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;

using Trace = ZenvoNor.AutomationTrace;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	/// <summary>
	/// ホームポジション適用ストラテジ
	/// </summary>
	internal class Strategy_ApplyHomePosition : Strategy_ImmediateVMPlacement<IEngine_ApplyHomePosition>
	{
		/// <summary>
		/// Holds identifiers rather than VM objects, so registering the same VM twice has no
		/// effect; the actual performance objects are found by matching against the base class's VM
		/// data.
		/// </summary>
		private HashSet<Guid> targetVmIds = new HashSet<Guid>();
		/// <summary>
		/// Unlike targetVmIds this list allows duplicates, so calling AddTargetHost twice for one
		/// host stores it twice.
		/// </summary>
		private List<HostMachinePerformance> targetHosts = new List<HostMachinePerformance>();

		/// <summary>
		/// ホームポジション適用対象物理サーバリスト
		/// </summary>
		public IList<HostMachinePerformance> TargetHosts
		{
			get { return targetHosts; }
		}

		/// <summary>
		/// ホームポジション適用対象仮想サーバリスト
		/// </summary>
		public IList<VirtualMachinePerformance> TargetVMs
		{
			// Returns every registered VM found in the VM data without the IsTargetCandidate state
			// filter that GetTargetVMs applies.
			get { return AllVM(delegate(VirtualMachinePerformance vm) { return targetVmIds.Contains(vm.Machine.Identifier); }); }
		}

		/// <summary>
		/// ホームポジション適用対象仮想サーバを追加する
		/// </summary>
		/// <param name="vm"></param>
		public void AddTargetVM(Machine vm)
		{
			targetVmIds.Add(vm.Identifier);
		}

		/// <summary>
		/// ホームポジション適用対象物理サーバを追加する
		/// </summary>
		/// <param name="host"></param>
		public void AddTargetHost(Machine host)
		{
			// The host is registered as a source host first; the list then stores the
			// HostMachinePerformance returned by GetHost, not the Machine.
			AddSourceHost(host);
			targetHosts.Add(GetHost(host));
		}

		/// <summary>
		/// ポジション管理キャッシュ
		/// </summary>
		internal PositionManagerCache PositionManagerCache { get; set; }

		/// <summary>
		/// ホームポジション適用対象仮想サーバリストを取得する
		/// </summary>
		/// <returns></returns>
		protected override List<VirtualMachinePerformance> GetTargetVMs()
		{
			List<VirtualMachinePerformance> targetVMs = new List<VirtualMachinePerformance>();
			foreach (VirtualMachinePerformance vm in vmPerfs.Values)
			{
				if (targetVmIds.Contains(vm.Machine.Identifier) && IsTargetCandidate(vm))
				{
					targetVMs.Add(vm);
				}
			}
			return targetVMs;
		}

		/// <summary>
		/// ホームポジション適用対象先物理サーバ候補リストを取得する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		protected override List<HostMachinePerformance> GetTargetDestinationCandidates(VirtualMachinePerformance vm)
		{
			RestrictionManager manager = PositionManagerCache.GetManager(vm);
			List<HostMachinePerformance> destinationHosts = new List<HostMachinePerformance>();
			// If the VM's current parent has no running group, no host passes the check below and
			// the manager receives an empty list.
			ServerGroup group = Cmdb.GetRunningGroup(vm.Parent);
			foreach (HostMachinePerformance host in targetHosts)
			{
				// A host is skipped if either host has no running group, as in
				// IsInactiveDestinationCandidate.
				ServerGroup hostGroup = host.IsDestination ? Cmdb.GetRunningGroup(host) : null;
				// Groups are compared by Identifier, not by reference.
				if (group != null && hostGroup != null && hostGroup.Identifier == group.Identifier)
				{
					destinationHosts.Add(host);
				}
			}
			HostMachinePerformance[] candidates = manager.GetCandidates(vm.Machine, destinationHosts);
			return new List<HostMachinePerformance>(candidates);
		}

		/// <summary>
		/// ホームポジション適用対象先物理サーバ候補の配列を取得する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		public HostMachinePerformance[] GetInactiveDestinationCandidates(VirtualMachinePerformance vm)
		{
			// Unlike GetTargetDestinationCandidates, this scans every host from AllHost rather
			// than only targetHosts, and applies the stricter checks in
			// IsInactiveDestinationCandidate.
			List<HostMachinePerformance> inactiveDestinationHosts = AllHost(
				delegate(HostMachinePerformance host) { return IsInactiveDestinationCandidate(host, vm); }
			);
			RestrictionManager manager = PositionManagerCache.GetManager(vm);
			return manager.GetCandidates(vm.Machine, inactiveDestinationHosts);
		}

		/// <summary>
		/// ホームポジション適用対象先物理サーバ候補の判定
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		private bool IsInactiveDestinationCandidate(HostMachinePerformance host, VirtualMachinePerformance vm)
		{
			if (!host.IsDestination)
			{
				return false;
			}
			// A host is rejected only when it is neither active, selected nor starting; any one of
			// the three is enough to keep it.
			if (!host.IsActive && !host.IsSelected && !host.IsStarting)
			{
				return false;
			}
			// The VM's current parent is compared by reference and never offered as its own
			// destination.
			if (host == vm.Parent)
			{
				return false;
			}
			if (!vm.IsOnSharedStorage(host))
			{
				Trace.Log("{0} : exclude {1} (not shared storage)", vm.Name, host.Name);
				return false;
			}
			ServerGroup Src_group = Cmdb.GetRunningGroup(host);
			ServerGroup Dst_group = Cmdb.GetRunningGroup(vm.Parent);
			// A missing running group on either side rejects the host, so an ungrouped VM gets no
			// candidates at all.
			if ((Src_group == null) || (Dst_group == null))
			{
				return false;
			}
			if (Src_group.Identifier != Dst_group.Identifier)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// バランス方針を取得する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		public override BalancePolicy GetBalancePolicy(Machine vm)
		{
			return BalancePolicy.Default;
		}

		/// <summary>
		/// ホームポジション適用対象仮想サーバの判定
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		private bool IsTargetCandidate(VirtualMachinePerformance vm)
		{
			if (vm.IsMaintenance)
			{
				return false;
			}
			if (vm.IsNotManaged)
			{
				return false;
			}
			if (vm.IsReserved)
			{
				return false;
			}
			// After the exclusions, the VM qualifies if it is active either by its live state or
			// according to the CMDB.
			return (vm.IsActive || vm.IsActiveOnCmdb);
		}

		/// <summary>
		/// 制約管理キャッシュを取得する
		/// </summary>
		/// <returns></returns>
		protected override RestrictionManagerCache NewRestrictionManagerCache()
		{
			// Returns the externally assigned cache instead of building one, so the value is null
			// if PositionManagerCache was never set.
			return PositionManagerCache;
		}
	}
}
