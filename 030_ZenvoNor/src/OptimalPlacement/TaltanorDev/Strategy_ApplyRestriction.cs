/*
 * Selects the virtual machines whose placement restrictions should be enforced for a set of target
 * hosts, and limits where each of them may go. GetTargetVMs walks all VMs once and uses a done set
 * so that members of an EQ or NE set are handled together with their group. EQ members are folded
 * into one combined VirtualMachinePerformance. NE members each receive the list of their peers.
 * VMs with no such set are tested one by one by IsTargetVM. Destinations come from the restriction
 * manager and are drawn from all destination hosts or only target destination hosts, and both
 * lists are built lazily on first use.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;

using Trace = ZenvoNor.AutomationTrace;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	/// <summary>
	/// サーバ配置方針設定適用ストラテジ
	/// </summary>
	internal class Strategy_ApplyRestriction : Strategy_ImmediateVMPlacement<IEngine_ApplyRestriction>
	{
		/// <summary>
		/// Filled by AddTargetHost, which allows duplicates; TargetAndDestinationHosts is derived
		/// from it on first access, so all targets must be added before placement starts.
		/// </summary>
		private List<HostMachinePerformance> targetHosts = new List<HostMachinePerformance>();

		/// <summary>
		/// 適用対象物理サーバリスト
		/// </summary>
		public List<HostMachinePerformance> TargetHosts
		{
			get { return targetHosts; }
		}

		/// <summary>
		/// 適用対象物理サーバを追加する
		/// </summary>
		/// <param name="host"></param>
		public void AddTargetHost(Machine host)
		{
			AddSourceHost(host);
			targetHosts.Add(GetHost(host));
		}

		/// <summary>
		/// 移動先物理サーバリスト
		/// </summary>
		private List<HostMachinePerformance> destinationHosts;

		/// <summary>
		/// 移動先物理サーバリスト
		/// </summary>
		private List<HostMachinePerformance> DestinationHosts
		{
			get
			{
				// Built once from the IsDestination flags at first access; later flag changes are
				// not reflected.
				if (destinationHosts == null)
				{
					destinationHosts = AllHost(
						delegate(HostMachinePerformance host) { return host.IsDestination; });
				}
				return destinationHosts;
			}
		}

		/// <summary>
		/// 適用対象かつ移動先物理サーバリスト
		/// </summary>
		private List<HostMachinePerformance> targetAndDestinationHosts;

		/// <summary>
		/// 適用対象かつ移動先物理サーバリスト
		/// </summary>
		private List<HostMachinePerformance> TargetAndDestinationHosts
		{
			get
			{
				// Cached on first access, so hosts added through AddTargetHost after this point
				// never appear here.
				if (targetAndDestinationHosts == null)
				{
					targetAndDestinationHosts = new List<HostMachinePerformance>();
					foreach (HostMachinePerformance host in TargetHosts)
					{
						if (host.IsDestination)
						{
							targetAndDestinationHosts.Add(host);
						}
					}
				}
				return targetAndDestinationHosts;
			}
		}

		/// <summary>
		/// 適用対象仮想サーバリストを取得する
		/// </summary>
		/// <returns></returns>
		protected override List<VirtualMachinePerformance> GetTargetVMs()
		{
			List<VirtualMachinePerformance> targetVMs = new List<VirtualMachinePerformance>();
			HashSet<Guid> done = new HashSet<Guid>();
			foreach (VirtualMachinePerformance vm in vmPerfs.Values)
			{
				// Keyed by MachineId, so a VM already handled as a member of an earlier EQ or NE
				// set is skipped when the loop reaches it.
				if (!done.Contains(vm.MachineId) && IsTargetCandidate(vm))
				{
					RestrictionManager manager = RestrictionManagers.GetManager(vm);
					// An EQ set takes precedence: the NE set is only consulted when the EQ set is
					// null or empty.
					ICollection<Machine> eqMachines = manager.GetEqSet(vm.Machine);
					if (eqMachines != null && eqMachines.Count > 0)
					{
						AddTargetEq(eqMachines, targetVMs, done);
					}
					else
					{
						ICollection<Machine> neMachines = manager.GetNeSet(vm.Machine);
						if (neMachines != null && neMachines.Count > 0)
						{
							AddTargetNe(neMachines, targetVMs, done);
						}
						else if (IsTargetVM(vm))
						{
							vm.SetReservedResources();
							targetVMs.Add(vm);
						}
					}
				}
			}
			return targetVMs;
		}

		/// <summary>
		/// 排他配置制約である仮想サーバ群を適用対象に加える
		/// </summary>
		/// <param name="eqMachines"></param>
		/// <param name="targetVMs"></param>
		/// <param name="done"></param>
		private void AddTargetEq(ICollection<Machine> eqMachines, List<VirtualMachinePerformance> targetVMs, HashSet<Guid> done)
		{
			List<VirtualMachinePerformance> memberCandidates = new List<VirtualMachinePerformance>();
			foreach (Machine machine in eqMachines)
			{
				// Every member is marked done even when it fails IsTargetCandidate, so ineligible
				// members are not retried individually later.
				done.Add(machine.Identifier);
				VirtualMachinePerformance vm = GetVM(machine);
				if (vm != null && IsTargetCandidate(vm))
				{
					vm.SetReservedResources();
					memberCandidates.Add(vm);
				}
			}
			// Built only from the members that passed the state check, so the combined object may
			// hold fewer members than the EQ set, or none.
			VirtualMachinePerformance eq = new VirtualMachinePerformance(memberCandidates);
			if (IsTargetEq(eq))
			{
				targetVMs.Add(eq);
			}
		}

		/// <summary>
		/// 非排他配置制約である仮想サーバ群を適用対象に加える
		/// </summary>
		/// <param name="neMachines"></param>
		/// <param name="targetVMs"></param>
		private void AddTargetNe(ICollection<Machine> neMachines, List<VirtualMachinePerformance> targetVMs, HashSet<Guid> done)
		{
			List<VirtualMachinePerformance> neGroup = new List<VirtualMachinePerformance>();
			foreach (Machine neMachine in neMachines)
			{
				// As with EQ sets, every NE member is marked done whether or not it is eligible.
				done.Add(neMachine.Identifier);
				VirtualMachinePerformance vm = GetVM(neMachine);
				if (vm != null && IsTargetCandidate(vm))
				{
					vm.SetReservedResources();
					neGroup.Add(vm);
				}
			}
			foreach (VirtualMachinePerformance member in neGroup)
			{
				// Each member receives its own copy of the group minus itself; for a group A, B,
				// C, A's NeGroup becomes B, C. This happens even when the group is not targeted.
				member.NeGroup = new List<VirtualMachinePerformance>(neGroup);
				member.NeGroup.Remove(member); // remove self
			}
			// The group is added all or nothing.
			if (IsTargetNe(neGroup))
			{
				targetVMs.AddRange(neGroup);
			}
		}

		/// <summary>
		/// 適用対象仮想サーバの判定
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
			return (vm.IsActive || vm.IsActiveOnCmdb);
		}

		/// <summary>
		/// 適用対象となる仮想サーバかどうかを判定する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		private bool IsTargetVM(VirtualMachinePerformance vm)
		{
			// A VM without restrictions is never a target.
			RestrictionManager manager = RestrictionManagers.GetManager(vm);
			if (!manager.IsRestricted(vm.Machine))
			{
				return false;
			}
			// On a target host, the VM is a target unless its parent is a destination that is not
			// inactive, the manager rates that parent best, and the VM is active both live and in
			// the CMDB.
			if (TargetHosts.Contains(vm.Parent))
			{
				if (vm.Parent.IsDestination
				 && !vm.Parent.IsNotActive
				 && manager.IsBest(vm.Machine, vm.Parent.Machine)
				 && vm.IsActive
				 && vm.IsActiveOnCmdb)
				{
					return false;
				}
				return true;
			}
			// When the current host is allowed, some allowed target host must have a priority
			// level no greater than the current one; with a current level of 2, a target host at
			// level 1 or 2 qualifies, but one at level 3 does not.
			if (manager.CanMove(vm.Machine, vm.Parent.Machine))
			{
				int currentLevel = manager.GetPriorityLevel(vm.Machine, vm.Parent.Machine);
				foreach (HostMachinePerformance host in TargetHosts)
				{
					if (manager.CanMove(vm.Machine, host.Machine)
					 && manager.GetPriorityLevel(vm.Machine, host.Machine) <= currentLevel)
					{
						return true;
					}
				}
			}
			else
			{
				// When the current host is not allowed, any allowed target host makes the VM a
				// target.
				foreach (HostMachinePerformance host in TargetHosts)
				{
					if (manager.CanMove(vm.Machine, host.Machine))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 排他配置制約である仮想サーバ群が適用対象かどうかを判定する
		/// </summary>
		/// <param name="eq"></param>
		/// <returns></returns>
		private bool IsTargetEq(VirtualMachinePerformance eq)
		{
			// A set spread over several hosts is a target as soon as any member sits on a target
			// host.
			if (eq.HasMultipleParents && IsOnTargetHost(eq))
			{
				return true;
			}
			foreach (VirtualMachinePerformance member in eq.EqGroup)
			{
				if (IsTargetVM(member))
				{
					return true;
				}
				// When all members share one parent, only the first member is examined before
				// returning.
				if (!eq.HasMultipleParents)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// 非排他配置制約である仮想サーバ群が適用対象かどうかを判定する
		/// </summary>
		/// <param name="neMembers"></param>
		/// <returns></returns>
		private bool IsTargetNe(List<VirtualMachinePerformance> neMembers)
		{
			// Both flags accumulate across members: the group is a target once some member seen so
			// far is on a target host and some member seen so far shares a parent with an NE peer.
			bool targetOnHost = false;
			bool violated = false;
			foreach (VirtualMachinePerformance member in neMembers)
			{
				if (IsTargetVM(member))
				{
					return true;
				}
				if (!targetOnHost) targetOnHost = IsOnTargetHost(member);
				if (!violated)
				{
					foreach (VirtualMachinePerformance neMmeber in member.NeGroup)
					{
						// A violation means sharing the same parent object with a peer.
						if (member.Parent == neMmeber.Parent)
						{
							violated = true;
							break;
						}
					}
				}
				if (targetOnHost)
				{
					if (violated)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 仮想サーバが適用対象物理サーバ上に存在するかどうかを判定する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		private bool IsOnTargetHost(VirtualMachinePerformance vm)
		{
			// For a combined EQ object, being on a target host means any one member is on a target
			// host.
			if (!vm.IsEqGroup)
			{
				return TargetHosts.Contains(vm.Parent);
			}
			foreach (VirtualMachinePerformance eqMember in vm.EqGroup)
			{
				if (TargetHosts.Contains(eqMember.Parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 適用対象先物理サーバ候補リストを取得する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		protected override List<HostMachinePerformance> GetTargetDestinationCandidates(VirtualMachinePerformance vm)
		{
			// VMs already on a target host or belonging to an NE group may go to any destination
			// host; all others are limited to target hosts that are destinations.
			return new List<HostMachinePerformance>(RestrictionManagers.GetManager(vm).GetCandidates(vm.Machine, IsOnTargetHost(vm) || IsNe(vm) ? DestinationHosts : TargetAndDestinationHosts));
		}

		/// <summary>
		/// 仮想サーバがNE制約の影響下にあるかどうかを判定する
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		private bool IsNe(VirtualMachinePerformance vm)
		{
			return vm.NeGroup != null && vm.NeGroup.Count > 0;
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
		/// 制約管理キャッシュを取得する
		/// </summary>
		/// <returns></returns>
		protected override RestrictionManagerCache NewRestrictionManagerCache()
		{
			// Unlike the base behaviour of lazily creating a default cache, this strategy supplies
			// a cache constructed with the flag true.
			return new RestrictionManagerCache(true);
		}
	}
}
