/*
 * Plans where virtual machines go during failover: each target VM on the source host is moved or
 * started elsewhere, placed together with the VMs and hosts it depends on, or handed over as an
 * outsource target. SelectAdditional first walks the dependency graph, splits targets into
 * dependency-bound, outsourced and invalid ones, and collects the extra VMs and hosts that must
 * come up with them. SearchForRestrictedVM then places dependency-bound and restricted VMs in a
 * fixed order. Move, Undo and Startup keep estimated host load consistent for trial placements,
 * and startupVMList records which VMs they charged. ResetPerfs restores the target and outsource
 * lists between passes, and GetCandidateScore ranks results so that any unplaced target marks a
 * result as incomplete.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;


namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// The class which extends 'VMPlacementStrategy'.
    /// This class is used to request VM"Placement" automatically.<br/>
    /// called by Failover.
    /// </summary>

    /// <summary> The class which extends 'VMPlacementStrategy'. This is acquired target VM placement.
    /// This class also performs in in support of a failover.</summary>
    /// <remarks>
    /// <pre>
    /// This class is derived from VMPlacementStrategy.
    /// Please follow up for the detail about a class and a method of VMPlacementStrategy.
    ///
    /// History: 2010.08.10 Initial Version
    /// </pre>
    /// </remarks>
    internal class Strategy_Failover : Strategy_VMPlacement<IEngine_Failover>
    {
        
		//--------------------
		// for this strategy
		//--------------------
        List<VirtualMachinePerformance> baseOutsources;
        /// <summary>
        /// TargetVM entries taken out by SetOutsource. ResetPerfs puts them, or their EQ members,
        /// back into TargetVM and TargetVMBase and then clears this list.
        /// </summary>
        List<VirtualMachinePerformance> removedTarget;
        /// <summary>
        /// VMs charged by this class's own Move (inactive VM) or Startup. Undo uses membership here
        /// to decide whether to reverse the charge itself or pass the VM to base.Undo.
        /// SearchForRelations skips additional targets already listed.
        /// </summary>
        List<VirtualMachinePerformance> startupVMList;
        /// <summary>
        /// Startup hosts already claimed by a successful dependency search, so later targets in the
        /// same pass are not offered them again; cleared by ResetPerfs.
        /// </summary>
        List<HostMachinePerformance> relationHosts;
        /// <summary>
        /// Ids of non-source hosts that are the source of a non-weak dependency, filled by
        /// SelectAdditional. SelectStartupHosts and SelectRestrictedHosts leave them out, and
        /// SearchAdditional only pushes a candidate when one of them can start.
        /// </summary>
        HashSet<Guid> hostWithRelation;
        /// <summary>
        /// For each dependency-bound target, the largest NE group size among the target and its
        /// relations; SearchForDependencyVM sorts by it descending, so targets with larger NE
        /// groups are placed first.
        /// </summary>
        Dictionary<Guid, Int64> neScoreMap;
        
        // 生死判定ポリシー
        const string registryKeyMemoryCheckPolicy = "FailoverMemoryPolicy";
        // 生死判定ポリシーのデフォルト値
        const Int32 defaultMemoryCheckPolicy = 0;
        
        // candidateのスコア（不適切な結果の場合）
        const Int64 InvalidResultScore = 1048576L;   // 1 RM
        
        /// <summary>
        /// Failover mode is fixed on here; the value is also passed to
        /// RestrictionManager.GetCandidates in SelectRestrictedHosts.
        /// </summary>
        protected override Boolean Failover
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Maps a target VM id to the ids of the VMs and hosts it must come up with, its own id
        /// removed; only targets with a real dependency get an entry.
        /// </summary>
        internal Dictionary<Guid, HashSet<Guid>> DependencyMap { get; set; }
        /// <summary>
        /// VMs outside the targets that dependencies require; after ApplyEQForAdditionalTargets, EQ
        /// peers among them are replaced by one grouped entry.
        /// </summary>
        internal List<VirtualMachinePerformance> AdditionalTargets { get; private set; }
        /// <summary>
        /// Hosts among the dependency relations that are not active and would have to be started.
        /// </summary>
        internal List<HostMachinePerformance> AdditionalStartupHost { get; private set; }
        /// <summary>
        /// Targets whose dependency chain reaches an unusable VM or host; they are removed from the
        /// targets and never picked as additional outsources.
        /// </summary>
        internal List<VirtualMachinePerformance> TargetWithInvalidRelation { get; private set; }


        /// <summary>
        /// Taken from the engine; when false, placements are only tried on hosts that share a
        /// datastore with the VM, as each IsOnSharedDatastore-or-DoMove check shows.
        /// </summary>
        protected override bool DoMove
        {
            get
            {
                return this.Engine.DoMove;
            }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Strategy_Failover()
        {
            this.startupVMList = new List<VirtualMachinePerformance>();
            this.relationHosts = new List<HostMachinePerformance>();
            this.AdditionalTargets = new List<VirtualMachinePerformance>();
            this.DependencyMap = new Dictionary<Guid, HashSet<Guid>>();
            this.TargetWithInvalidRelation = new List<VirtualMachinePerformance>();
            this.hostWithRelation = new HashSet<Guid>();
            this.removedTarget = new List<VirtualMachinePerformance>();
            this.neScoreMap = new Dictionary<Guid, long>();
        }
        
        
        /// <summary>
        /// Negates the base failover score and adds the reserved-resource score, calling
        /// ReservedResourceScore with the same constant GetRestrictedScore passes.
        /// </summary>
        protected override Double GetScore(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            return -(this.FailoverScore(vm, host)) + this.ReservedResourceScore(vm, host, 0x100000000L);
        }
        /// <summary>
        /// Number of hosts that may be started: the spare count when spares exist and CountSpare is
        /// positive, otherwise the number of hosts CanStart accepts. Falls back to 1 when none can
        /// start, so the result is never zero.
        /// </summary>
        protected override Int32 MaxStartupHost
        {
            get
            {
                if (this.Engine.HostManager.HasSpare && 0 < this.Engine.HostManager.CountSpare)
                {
                    return this.Engine.HostManager.CountSpare;
                }

                var listStartup = this.AllHost(perf => this.CanStart(perf));

                if(listStartup.Count > 0)
                    return listStartup.Count;

                return 1;
            }
        }
        /// <summary>
        /// Complete when at least one candidate scores below InvalidResultScore. GetCandidateScore
        /// adds InvalidResultScore for each unmoved target, so two startup hosts, three outsources
        /// and no pending target give 2 + 3072 = 3074 and count, while any pending target pushes
        /// the score to 1048576 or more.
        /// </summary>
        protected override Boolean HasCompleteResult
        {
            get
            {
                Boolean foundValid = false;
                foreach (Candidate candidate in this.Candidates)
                {
                    if (candidate.Score < Strategy_Failover.InvalidResultScore)
                    {
                        foundValid = true;
                        break;
                    }
                }

                if (!foundValid)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Judged from TargetVMBase: OK once no VM that IsTarget accepts is still unmoved.
        /// </summary>
        protected override Boolean SourceIsOK(HostMachinePerformance host)
        {
            return !this.TargetVMBase.Exists(vmPerf => this.IsTarget(vmPerf) && vmPerf.IsNotMoved);
        }
        /// <summary>
        /// Overcommitted capacity always rejects the host; memory usage over the limit rejects it
        /// only when UseMemoryCheck is set.
        /// </summary>
        protected override Boolean DestinationIsOK(HostMachinePerformance host)
        {
            return ! host.IsCapacityOver() && (!this.UseMemoryCheck || ! host.IsMemoryUsageOver());
        }
        /// <summary>
        /// Fills in the power status of every VM on the source host before the search reads it.
        /// </summary>
        protected override void ComplementPerformance()
        {
            StrategyBase.Trace1.Log("complement power status.");
            this.SourceHost.Children.ForEach(vmPerf => vmPerf.ComplementPowerStatus());
        }
        /// <summary>
        /// Never blocks the search; when the source host already has nothing left to move it only
        /// logs and raises an informational event.
        /// </summary>
        protected override Boolean ValidateForSearch()
        {
            if(this.SourceIsOK(this.SourceHost))
            {
                StrategyBase.Trace1.Log("Source host({0}) is already ok.", this.SourceHost.Name);
                this.NotifyMessageAndEvent(
                    EventHistoryLevel.Info,
                    PlacementEventId.Failover_Info,
                    Resource.Failover_SourceIsAlreadyOK,
                    this.SourceHost.Name);
            }
            return true;
        }
        protected override void SelectAdditional()
        {
            // Hosts that are the source of a non-weak dependency are recorded so
            // SelectStartupHosts and SelectRestrictedHosts will not pick them as plain startup
            // hosts.
            var nonSourceHosts = this.AllHost(perf => perf != this.SourceHost);
            foreach (var hostPerf in nonSourceHosts)
            {
                if(this.Engine.DependencyManager.IsDependent(hostPerf.Machine))
                {
                    if(!this.Engine.DependencyManager.IsWeakDependency(hostPerf.Machine))
                    {
                        StrategyBase.Trace1.Log("host({0}) is source of dependency", hostPerf.Name);
                        this.hostWithRelation.Add(hostPerf.MachineId);
                    }
                }
            }
            // Id lookups for every VM and host, shared by all recursive SearchRelationVM calls for
            // all targets.
            var vmMap  = new Dictionary<Guid, VirtualMachinePerformance>();
            var hostMap = new Dictionary<Guid, HostMachinePerformance>();
            this.AllVM().ForEach(vmPerf => vmMap[vmPerf.MachineId] = vmPerf);
            this.AllHost().ForEach(hostPerf => hostMap[hostPerf.MachineId] = hostPerf);

            var additionals = new HashSet<Guid>();
            foreach (var target in this.TargetVMBase)
            {
                // Fresh for each target; SearchRelationVM fills it with every VM and host id
                // reached through EQ peers and non-weak dependencies.
                var analysedRelations = new HashSet<Guid>();
                bool detectOutOfTarget, detectInvalid;
                this.SearchRelationVM(target.Machine, vmMap, hostMap, analysedRelations, out detectOutOfTarget, out detectInvalid);
                
                // A dependency cycle can bring the target back into the set, so its own id is
                // taken out before the set is stored.
                analysedRelations.Remove(target.MachineId);
                // The outcomes are exclusive and checked in this order: an unusable relation
                // outranks an unknown id or inactive host, which outranks an ordinary dependency.
                if (detectInvalid)
                {
                    StrategyBase.Trace1.Log("detect invalid relation: {0}", target.Name);
                    this.TargetWithInvalidRelation.Add(target);
                }
                else if(detectOutOfTarget)
                {
                    StrategyBase.Trace1.Log("detect outer relation: {0}", target.Name);

                    // Marked selected so later searches skip it; it leaves TargetVM and
                    // TargetVMBase in the RemoveTarget pass at the end.
                    target.IsSelected = true;
                    this.OutsourceTargets.Add(target);
                }
                else if(0 < analysedRelations.Count && this.ExistRealDependency(target, analysedRelations))
                {
                    // Example of the NE score: a target with an NE group of 2 whose relation has
                    // one of 5 gets 5; with no NE groups anywhere the score is 0.
                    this.DependencyMap[target.MachineId] = analysedRelations;

                    Int64 ne = target.NeGroup != null ? target.NeGroup.Count : 0;
                    foreach(var relation in analysedRelations)
                    {
                        if (vmMap.ContainsKey(relation))
                        {
                            var relationPerf = vmMap[relation];
                            if(relationPerf.NeGroup != null && ne < relationPerf.NeGroup.Count)
                            {
                                ne = relationPerf.NeGroup.Count;
                            }
                        }
                    }
                    this.neScoreMap[target.MachineId] = ne;

                    additionals.UnionWith(analysedRelations);

                    StrategyBase.Trace1.Log("detect relation: {0} count={1} neScore={2}", target.Name, analysedRelations.Count, ne);
                }
            }

            // Relations can hold host ids as well as VM ids, so the same id set picks both the
            // extra VMs and the inactive hosts to start.
            this.AdditionalTargets = this.AllVM(vmPerf => additionals.Contains(vmPerf.MachineId)); 
            this.AdditionalStartupHost = this.AllHost(hostPerf => additionals.Contains(hostPerf.MachineId) && hostPerf.IsNotActive);

            // Runs while TargetVM still holds the outsourced and invalid targets, since it
            // searches TargetVM for the EQ group entries of source-host peers.
            this.ApplyEQForAdditionalTargets();

            // Snapshot of the outsource list after dependency analysis; ResetPerfs rebuilds
            // OutsourceTargets from it between passes.
            this.baseOutsources = new List<VirtualMachinePerformance>(this.OutsourceTargets);
            // Outsourced and invalid targets leave both TargetVM and TargetVMBase; a VM inside an
            // EQ group takes its whole group entry with it.
            this.OutsourceTargets.ForEach(vmPerf => this.RemoveTarget(vmPerf));
            this.TargetWithInvalidRelation.ForEach(vmPerf => this.RemoveTarget(vmPerf));
        }
        /// <summary>
        /// Without an EQ restriction any relation counts. With one, the VM's group entry in
        /// TargetVM is checked: a VM found in no group counts as dependent, otherwise at least one
        /// group member must itself have a non-weak dependency. Relations that come only from EQ
        /// peers return false.
        /// </summary>
        private Boolean ExistRealDependency(VirtualMachinePerformance vmPerf, ICollection<Guid> relations)
        {
            // EQ制約がなければ依存関係の有無で判断
            if (!this.RestrictionManager.HasEq(vmPerf.Machine))
            {
                return 0 < relations.Count;
            }

            // TargetVM holds EQ peers as one grouped entry whose EqGroup lists the members.
            var targetPerf = this.TargetVM.Find(tperf => tperf.EqGroup != null && tperf.EqGroup.Contains(vmPerf));
            if (targetPerf == null)
            {
                return true;

            }
            foreach(var eqPerf in targetPerf.EqGroup)
            {
                if(this.Engine.DependencyManager.IsDependent(eqPerf.Machine))
                {
                    if(!this.Engine.DependencyManager.IsWeakDependency(eqPerf.Machine))
                    {
                        return true;
                    }
                }
            }

            StrategyBase.Trace5.Log("virtual relation only : {0}", vmPerf.Name);
            return false;
        }
        /// <summary>
        /// Replaces EQ peers among AdditionalTargets with one grouped VirtualMachinePerformance so
        /// they are started and placed together. Peers on other hosts are grouped from VMs that are
        /// active or already additional and that CanAddToEqSet accepts; peers on the source host
        /// reuse the grouped entry already in TargetVM.
        /// </summary>
        private void ApplyEQForAdditionalTargets()
        {
            var eqVms = this.AdditionalTargets.FindAll(vmPerf => this.RestrictionManager.HasEq(vmPerf.Machine));
            if (eqVms.Count == 0)
            {
                return;
            }

            var analysed = new HashSet<Guid>();
            var removes = new List<VirtualMachinePerformance>();
            var keepGroup = new List<VirtualMachinePerformance>();
            var vmMap = new Dictionary<Guid, VirtualMachinePerformance>();
            // Only VMs off the source host are indexed, so the first loop finds no peers for a VM
            // on the source host; the second loop handles those.
            this.AllVM(vmPerf => vmPerf.Parent != this.SourceHost).ForEach(vmPerf => vmMap[vmPerf.MachineId] = vmPerf);

            foreach (var eqVmPerf in eqVms)
            {
                if(analysed.Contains(eqVmPerf.MachineId))
                {
                    continue;
                }

                // EQ peers are looked for only among VMs on the same host as the VM.
                var neighbors = eqVmPerf.Parent.Children;
                var eqMachines = this.RestrictionManager.GetEqSet(eqVmPerf.Machine, neighbors, false);

                var group = new List<VirtualMachinePerformance>();
                foreach (var eqMachine in eqMachines)
                {
                    if (vmMap.ContainsKey(eqMachine.Identifier))
                    {
                        var eq = vmMap[eqMachine.Identifier];
                        if ( eq.IsActive || this.AdditionalTargets.Contains(eq))
                        {
                            if (this.CanAddToEqSet(eq))
                            {
                                group.Add(eq);
                            }
                        }
                    }
                }

                // A group of one stays an ordinary entry; only two or more peers are merged.
                if (group.Count < 2)
                {
                    continue;
                }

                var group2 = new VirtualMachinePerformance(group);
                // Every member is queued for removal; members that are not additional targets are
                // simply not found by RemoveAll.
                removes.AddRange(group);
                keepGroup.Add(group2);
                // Members are marked analysed so a later peer in eqVms does not build the same
                // group again.
                group.ForEach(vmPerf => analysed.Add(vmPerf.MachineId));
            }

            var sourceEqVms = eqVms.FindAll(vmPerf => vmPerf.Parent == this.SourceHost);
            foreach (var eqMember in sourceEqVms)
            {
                if(analysed.Contains(eqMember.MachineId))
                {
                    continue;
                }
                var targetPerf = this.TargetVM.Find(tperf => tperf.EqGroup != null && tperf.EqGroup.Contains(eqMember));
                if(targetPerf != null)
                {
                    keepGroup.Add(targetPerf);
                    // All members of the target group leave AdditionalTargets and are marked
                    // analysed, so the group is added once however many of its members were
                    // listed.
                    removes.AddRange(targetPerf.EqGroup);

                    targetPerf.EqGroup.ForEach(perf => analysed.Add(perf.MachineId));
                }
            }

            // Members are removed before the grouped entries are added; RemoveAll compares by
            // entry, so the new grouped objects are not matched.
            this.AdditionalTargets.RemoveAll(vmPerf => removes.Contains(vmPerf));

            this.AdditionalTargets.AddRange(keepGroup);
        }
        /// <summary>
        /// TargetVM holds a VM either directly or inside an EQ group entry, while TargetVMBase
        /// holds single VMs. A grouped VM removes the whole group entry and every member from
        /// TargetVMBase; a VM found in neither form leaves both lists unchanged.
        /// </summary>
        private void RemoveTarget(VirtualMachinePerformance vmPerf)
        {
            var removeTargets = new List<String>();
            if (this.TargetVM.Contains(vmPerf))
            {
                removeTargets.Add(vmPerf.Name);

                this.TargetVMBase.Remove(vmPerf);
                this.TargetVM.Remove(vmPerf);
            }
            else
            {
                // Group members are matched by MachineId.
                var targetPerf = this.TargetVM.Find(eq => eq.EqGroup != null && eq.EqGroup.Exists(perf => perf.MachineId == vmPerf.MachineId));

                if (targetPerf != null)
                {
                    this.TargetVM.Remove(targetPerf);
                    foreach(var target in targetPerf.EqGroup)
                    {
                        removeTargets.Add(target.Name);
                        this.TargetVMBase.Remove(target);
                    }
                }
            }

            StrategyBase.Trace5.Log("remove target: {0}", string.Join(", ", removeTargets));
        }
        /// <summary>
        /// Passes run in a fixed order and share one depth counter: dependency-bound VMs that are
        /// also restricted or EQ, EQ groups that are pinned, pinned single VMs, EQ VMs, then the
        /// remaining dependency-bound VMs. Each pass takes only targets still unmoved, so earlier
        /// passes win; depth ends as the total size placed.
        /// </summary>
        protected override Int32 SearchForRestrictedVM()
        {
            StrategyBase.Trace1.Log("search for restricted vm is start.(restriction = {0})", this.RestrictionManager.Enable);
            var depth  = 0;

            this.SearchForDependencyVM(ref depth, true);
            this.SearchForEqAndPinnedVM(ref depth);
            this.SearchForPinnedVM(ref depth);
            this.SearchForEqVM(ref depth);
            this.SearchForDependencyVM(ref depth, false);

            return depth;
        }
        /// <summary>
        /// Recursively collects into relations the ids reachable from target through same-host EQ
        /// peers and their non-weak dependency destinations. detectInvalid is set when a
        /// destination VM or host cannot be used. detectOutsourceTarget is set when the walk
        /// reaches an inactive host with dependencies or an id that is neither a known VM nor a
        /// host. Either flag ends the current level at once, and flags from deeper levels are ORed
        /// in.
        /// </summary>
        private void SearchRelationVM(
            Machine target, 
            Dictionary<Guid, VirtualMachinePerformance> vmMap, 
            Dictionary<Guid, HostMachinePerformance> hostMap, 
            ICollection<Guid> relations, 
            out bool detectOutsourceTarget, 
            out bool detectInvalid)
        {

            detectOutsourceTarget = false;
            detectInvalid = false;
            var analysedTargets = new List<Guid>();
            var destinations = new Dictionary<Guid, Machine>();


            var eqMachines = this.GetEqMachinesOnSameHost(target, vmMap);
            foreach (var eqMachine in eqMachines)
            {
                // The target itself is not added; the caller removes it again if a cycle brings it
                // in.
                if (eqMachine.Identifier != target.Identifier)
                {
                    relations.Add(eqMachine.Identifier);
                }
                var relationDest = this.Engine.DependencyManager.GetDependencyDestination(eqMachine);

                if (relationDest != null && !this.Engine.DependencyManager.IsWeakDependency(eqMachine))
                {
                    foreach (var dest in relationDest.Keys)
                    {
                        destinations[dest] = relationDest[dest];
                    }
                }
            }
            // Neither this node nor its peers has a dependency: nothing to walk, and relations
            // keeps only the peers just added.
            if (destinations.Count == 0)
            {
                return;
            }
            // An inactive host that still has dependencies cannot be resolved here, so the target
            // is marked for outsourcing.
            if (hostMap.ContainsKey(target.Identifier) && hostMap[target.Identifier].IsNotActive)
            {
                detectOutsourceTarget = true;
                return;
            }
            
            foreach(var relationId in destinations.Keys)
            {
                var relation = destinations[relationId];
                // A destination VM must be managed, not reserved and not in maintenance.
                if(vmMap.ContainsKey(relation.Identifier))
                {
                    var vm = vmMap[relation.Identifier];
                    if(!this.IsRelationTarget(vm))
                    {
                        detectInvalid = true;
                        return;
                    }
                }
                else if(hostMap.ContainsKey(relation.Identifier))
                {
                    var host = hostMap[relation.Identifier];
                    if( !(host.IsNotMaintenance && host.IsManaged && 
                        (host.IsNotFaulted || this.Engine.UseFaultedHost) && 
                        (host.IsNotReserved || host.IsStarting)))
                    {
                        detectInvalid = true;
                        return;
                    }
                }
                else
                {
                    detectOutsourceTarget = true;
                    return;
                }

                (relations.Contains(relation.Identifier) ? analysedTargets : relations).Add(relation.Identifier);
            }

            // Only ids that were new to relations are walked; ids already present go to
            // analysedTargets, which ends recursion on cycles. For A→B→A started at A, B is added
            // and walked, A is added from B and walked, and B is then found present and not walked
            // again.
            foreach(var destId in destinations.Keys)
            {
                var dest = destinations[destId];
                if(!analysedTargets.Contains(dest.Identifier))
                {
                    bool outerTarget, invalid;
                    this.SearchRelationVM(dest, vmMap, hostMap, relations, out outerTarget, out invalid);
                    detectOutsourceTarget |= outerTarget;
                    detectInvalid |= invalid;
                }
            }
        }
        /// <summary>
        /// Restricted VMs that are EQ groups, ordered by GetVMScore and placed with restriction
        /// priority, without narrowing to spare hosts.
        /// </summary>
        private void SearchForEqAndPinnedVM(ref Int32 depth)
        {
            if(!this.RestrictionManager.Enable)
            {
                return;
            }

            StrategyBase.Trace5.Log("search for eq-pinned vm is start.");
            var candidates = this.TargetVM.FindAll(vmPerf => vmPerf.IsNotMoved && vmPerf.EqGroup != null);
            var targets = new List<VirtualMachinePerformance>();
            foreach(var vmPerf in candidates)
            {
                if(this.RestrictionManager.IsRestricted(vmPerf.Machine))
                {
                    targets.Add(vmPerf);
                }
            }

            if (targets.Count == 0)
            {
                return;
            }

            targets.ForEach(vmPerf => vmPerf.Score = this.GetVMScore(vmPerf));
            this.SearchForRestrictedCommon(ref depth, targets, true, false);
        }
        /// <summary>
        /// Places dependency-bound targets, highest NE score first, together with the additional
        /// VMs and startup hosts SearchForRelations finds for them. With restriction true, only
        /// restricted or EQ targets are taken and the pass is skipped when restrictions are off;
        /// with false, every unmoved dependency-bound target qualifies. A target that cannot be
        /// placed, or whose relations cannot, is outsourced.
        /// </summary>
        private void SearchForDependencyVM(ref Int32 depth, Boolean restriction)
        {
            if (restriction && !this.RestrictionManager.Enable)
            {
                return;
            }

            StrategyBase.Trace5.Log("search for dependency is start(restriction={0}).",restriction);

            // An EQ group entry qualifies when any of its members has a dependency entry.
            var targets = this.TargetVM.FindAll(vmPerf =>
                vmPerf.IsNotMoved && (restriction ? this.RestrictionManager.IsRestricted(vmPerf.Machine) || this.RestrictionManager.HasEq(vmPerf.Machine) : true) &&
               (vmPerf.EqGroup != null ?
                vmPerf.EqGroup.Exists(perf => this.DependencyMap.ContainsKey(perf.MachineId)) : this.DependencyMap.ContainsKey(vmPerf.MachineId)));
            targets.ForEach(vmPerf => vmPerf.Score = neScoreMap.ContainsKey(vmPerf.MachineId) ? this.neScoreMap[vmPerf.MachineId] : 0);
            this.SortByScoreDescending(targets);

            foreach(var target in targets)
            {
                // Targets outsourced or placed earlier in this loop are flagged selected and
                // skipped.
                if(!target.IsSelected)
                {
                    StrategyBase.Trace5.Log("search for {0}", target.Name);

                    List<HostMachinePerformance> startupHostCandidates;
                    // Relations are placed first, so the load they add is already on the hosts
                    // when the target's destination is checked.
                    var relations = this.SearchForRelations(target, out startupHostCandidates);
                    if (relations == null)
                    {
                        StrategyBase.Trace1.Log("failed to search relations for {0}", target.Name);
                        this.SetOutsource(target);
                        continue;
                    }
                    // Only relations that are also targets add to depth; additional VMs outside
                    // the targets do not.
                    var modifiedRelations = relations.FindAll(perf => this.TargetVM.Contains(perf));
                    var prepSize = 0;
                    modifiedRelations.ForEach(perf => prepSize += perf.Size);

                    // find hosts community it
                    var destPriorityCandidate = this.GetDestinationCandidate(target, startupHostCandidates);
                    this.SortByScoreDescending(destPriorityCandidate);
                    foreach (var dest in destPriorityCandidate)
                    {
                        if(this.IsOnSharedDatastore(target, dest) || this.DoMove)
                        {
                            if (!this.IncludeNeMember(target, dest))
                            {
                                this.Move(target, dest);
                                var ret = this.DestinationIsOK(dest);
                                if (!ret)
                                {
                                    this.Undo(target);
                                    continue;
                                }

                                StrategyBase.Trace1.Log("dependency-search: depth={0} move:{1}-->{2}", depth, target.Name, dest.Name);
                                break;
                            }
                        }
                    }
                    // No destination worked, so every relation placement is reversed before
                    // outsourcing, leaving no load charged to hosts.
                    if (target.IsNotMoved)
                    {
                        StrategyBase.Trace1.Log("failed to search dependency : {0}", target.Name);
                        relations.ForEach(perf => this.Undo(perf));

                        this.SetOutsource(target);
                        continue;
                    }

                    // Example: a target of size 1 with two relations that are also targets of size
                    // 1 each adds 3.
                    depth += target.Size + prepSize;

                    // Relation hosts become selected and join DestinationHost, so later searches
                    // may place VMs on them; the source host is never added.
                    foreach (var hostPerf in startupHostCandidates)
                    {
                        StrategyBase.Trace1.Log("relation startup:{0}", hostPerf.Name);
                        hostPerf.IsSelected = true;
                        this.relationHosts.Add(hostPerf);

                        if (hostPerf != this.SourceHost && ! this.DestinationHost.Contains(hostPerf))
                        {
                            this.DestinationHost.Add(hostPerf);     
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The target entry leaves TargetVM and goes to removedTarget for ResetPerfs, while each
        /// member, or the VM alone, moves from TargetVMBase to OutsourceTargets. IsSelected keeps
        /// later loops from handling it again.
        /// </summary>
        private void SetOutsource(VirtualMachinePerformance vmPerf)
        {
            StrategyBase.Trace1.Log("set outsource: {0}", vmPerf.Name);
            vmPerf.IsSelected = true;
                        
            var resultTarget = vmPerf.EqGroup != null ? vmPerf.EqGroup.ToArray() : new [] { vmPerf };
            this.TargetVM.Remove(vmPerf);
            this.removedTarget.Add(vmPerf);
            foreach(var target in resultTarget)
            {
                this.OutsourceTargets.Add(target);
                this.TargetVMBase.Remove(target);
            }
        }
        /// <summary>
        /// Gathers the dependency relations of vmPerf, or of each EQ member, and starts or moves
        /// every additional VM among them, first on its current host, then on candidate hosts in
        /// score order. It is all or nothing: if any one cannot be placed, every success is undone
        /// and null is returned. Otherwise the placed VMs are returned and startupHostCandidates
        /// gets the inactive relation hosts not yet claimed.
        /// </summary>
        private List<VirtualMachinePerformance> SearchForRelations(
            VirtualMachinePerformance vmPerf,
            out List<HostMachinePerformance> startupHostCandidates)
        {
            StrategyBase.Trace5.Log("relation search for {0}", vmPerf.Name);

            // Assigned before any return, so callers always get a list, left empty on failure.
            startupHostCandidates = new List<HostMachinePerformance>();
            var targetMachines = vmPerf.EqGroup == null ? new[] { vmPerf } : vmPerf.EqGroup.ToArray();
            var relations = new HashSet<Guid>();
            foreach (var machine in targetMachines)
            {
                if (this.DependencyMap.ContainsKey(machine.MachineId))
                {
                    var relation = this.DependencyMap[machine.MachineId];
                    relations.UnionWith(relation);
                }
            }
            StrategyBase.Trace1.Log("relation of {0} : size={1}", vmPerf.Name, relations.Count);

            #region select targets
            var startupTargets = new List<VirtualMachinePerformance>();
            foreach (var additionalTarget in this.AdditionalTargets)
            {
                // Already placed or already started VMs are skipped, so a VM shared by two targets
                // is handled once.
                if (additionalTarget.IsMoved || this.startupVMList.Contains(additionalTarget))
                {
                    continue;
                }
                // Held VMs are neither started nor moved here.
                if (this.RestrictionManager.HasHold(additionalTarget.Machine))
                {
                    StrategyBase.Trace5.Log("skip: hold for {0}.", additionalTarget.Name);
                    continue;
                }

                if(vmPerf.EqGroup != null)
                {
                    // Members of the target's own EQ group are placed with the target, not as
                    // relations.
                    if(vmPerf.EqMachines.Exists(m => m.Identifier == additionalTarget.PrimaryMachine.Identifier))
                    {
                        continue;
                    }
                }
                if ((additionalTarget.EqGroup ==null ? relations.Contains(additionalTarget.MachineId) :
                    additionalTarget.EqGroup.Exists(p => relations.Contains(p.MachineId))))
                {
                    startupTargets.Add(additionalTarget);
                }
            }
            #endregion

            // execute move
            var succeedTargets = new List<VirtualMachinePerformance>();
            // Messages are logged only after every relation succeeded, so rolled-back attempts
            // leave no placement lines.
            var operationInfos = new List<String>();
            foreach(var additionalTarget in startupTargets)
            {
                var destCandidates = this.GetDestinationCandidate(additionalTarget, null);
                // Starting in place needs the parent to be an allowed destination without NE
                // conflict and accepted by CanStartupVM.
                if (destCandidates.Contains(additionalTarget.Parent) && !this.IncludeNeMember(additionalTarget, additionalTarget.Parent) && this.CanStartupVM(additionalTarget.Parent))
                {
                    this.Startup(additionalTarget);
                    var result = this.DestinationIsOK(additionalTarget.Parent);
                    if (result)
                    {
                        operationInfos.Add(string.Format("relation-search: startup:{0} on {1}", additionalTarget.Name, additionalTarget.Parent.Name));
                        succeedTargets.Add(additionalTarget);
                        continue;
                    }
                    else
                    {
                        // After a failed start in place, the move attempts below are tried.
                        this.Undo(additionalTarget);
                    }

                }
                this.SortByScoreDescending(destCandidates);
                foreach (var dest in destCandidates)
                {
                    if (!this.IncludeNeMember(additionalTarget, dest))
                    {
                        if (this.IsOnSharedDatastore(additionalTarget, dest) || this.DoMove)
                        {
                            this.Move(additionalTarget, dest);
                            var result = this.DestinationIsOK(dest);
                            if (result)
                            {
                                operationInfos.Add(string.Format("relation-search: move:{0}-->{1}", additionalTarget.Name, dest.Name));
                                succeedTargets.Add(additionalTarget);
                                break;
                            }
                            else
                            {
                                this.Undo(additionalTarget);
                            }
                        }
                    }

                }
            }

            // Example: with three relations of which the third finds no host, 2 < 3, so the first
            // two are undone and the caller outsources the target.
            if (succeedTargets.Count < startupTargets.Count)
            {
                succeedTargets.ForEach(perf => this.Undo(perf));
                return null;
            }

            // Hosts already in relationHosts belong to an earlier target and are not offered
            // twice.
            startupHostCandidates = this.AdditionalStartupHost.FindAll(perf => relations.Contains(perf.MachineId) && !this.relationHosts.Contains(perf));
            operationInfos.ForEach(msg => StrategyBase.Trace1.Log(msg));
            return succeedTargets;
        }
        /// <summary>
        /// Pinned single VMs, ordered by GetVMScore and placed with restriction priority.
        /// </summary>
        private void SearchForPinnedVM(ref Int32 depth)
        {
            if (!this.RestrictionManager.Enable)
            {
                return;
            }
            StrategyBase.Trace5.Log("search for pinned vm is start.");
            var targets = this.TargetVM.FindAll(
                vmPerf => vmPerf.IsNotMoved &&  vmPerf.EqGroup == null &&this.RestrictionManager.IsRestricted(vmPerf.Machine));
            if (targets.Count == 0)
            {
                return;
            }
            targets.ForEach(vmPerf => vmPerf.Score = this.GetVMScore(vmPerf));
            this.SearchForRestrictedCommon(ref depth, targets, true, false);
        }
        /// <summary>
        /// EQ VMs ordered by capacity, largest first; when spare hosts exist they may only go to
        /// spare hosts, ranked by spare priority instead of restriction priority.
        /// </summary>
        private void SearchForEqVM(ref Int32 depth)
        {
            if(!this.RestrictionManager.Enable)
            {
                return;
            }

            StrategyBase.Trace5.Log("search for eq vm is start.");
            var targets = this.TargetVM.FindAll(vmPerf => vmPerf.IsNotMoved && this.RestrictionManager.HasEq(vmPerf.Machine));
            if (targets.Count == 0)
            {
                return;
            }
            targets.ForEach(vmPerf => vmPerf.Score = vmPerf.Capacity);

            this.SearchForRestrictedCommon(ref depth, targets, false, true);
        }
        /// <summary>
        /// For each target in descending score, tries every allowed destination with a trial Move,
        /// DestinationIsOK and Undo, keeps the feasible hosts tied at the lowest priority score,
        /// and commits the one first after MoveInfo.CompareByScore. depth grows by the target's
        /// size for each committed move; a target with no feasible host stays unmoved.
        /// </summary>
        private void SearchForRestrictedCommon(ref Int32 depth, List<VirtualMachinePerformance> targets, Boolean usePriority, Boolean useSpare)
        {
            this.SortByScoreDescending(targets);
            foreach (var target in targets)
            {
                StrategyBase.Trace5.Log("pre-search for {0}(score={1}) use-spare={2}", target.Name, target.Score, useSpare);
                var bestScore = Int64.MaxValue;
                
                var moves = new List<MoveInfo>();

                MoveInfo bestMove;
                var haveSpare = this.Engine.HostManager.HasSpare;
                var destCandidates = this.RestrictionManager.GetCandidates(target.Machine, this.DestinationHost, true);
                if(useSpare)
                {
                    if(haveSpare)
                    {
                        // Narrowing to spare hosts happens only when spares are configured;
                        // otherwise all allowed hosts stay.
                        destCandidates = Array.FindAll(destCandidates, hostPerf => this.Engine.HostManager.IsSpareHost(hostPerf.Machine));
                    }
                }
                this.CalcuratePriorityScores(target, destCandidates, usePriority, haveSpare);

                // Sorts ascending by host score, so lower priority scores come first; scores 82
                // and 34 give the order 34, 82.
                Array.Sort(destCandidates, (perf1, perf2) =>
                {
                    var s = perf2.Score - perf1.Score;
                    if(s != 0)
                    {
                        return s < 0 ? 1 : -1;
                    }
                    return 0;
                });
                
                foreach (var dest in destCandidates)
                {
                    if (this.IncludeNeMember(target, dest))
                    {
                        continue;
                    }

                    if(!this.IsOnSharedDatastore(target, dest) && !this.DoMove)
                    {
                        continue;
                    }

                    this.Move(target, dest); 

                    var ret = this.DestinationIsOK(dest);
                    
                    // The trial move is always undone and only its verdict kept; the chosen host
                    // is moved to for real after the loop.
                    this.Undo(target);
                    
                    if (!ret)
                    {
                        continue;
                    }
                    
                    // Because hosts come in ascending score order, the first feasible host fixes
                    // bestScore and the loop stops at the first feasible host with a higher score,
                    // so only ties reach moves. Infeasible hosts never end the loop.
                    if (dest.Score > bestScore)
                    {
                        break;
                    }
                    
                    bestScore = dest.Score;
                    var moveInfo = this.CreateMoveInfoForRestricted(target, dest, true);
                    moves.Add(moveInfo);
                }

                if (moves.Count > 0)
                {
                    moves.Sort(MoveInfo.CompareByScore);
                    bestMove = moves[0];

                    this.Move(bestMove.vm, bestMove.host);
                    StrategyBase.Trace1.Log("pre-search: depth:{0} move:{1}-->{2} score={3} cost={4} (r:cpu={5}/mem={6})", depth, bestMove.vm.Name, bestMove.host.Name, bestMove.score, bestMove.host.EstimatedCost, bestMove.host.EstimatedReservedCpuMHz,bestMove.host.EstimatedReservedMemorySize);
                    depth += target.Size;
                }
                else
                {
                    StrategyBase.Trace1.Log("vm({0}) is not able to move by pre-search.", target.Name);
                }
            }
        }
        /// <summary>
        /// Lower is preferred. The restriction priority level is scaled by 32 when used, 16 is
        /// added for a host not on a shared datastore, and spare priority minus 1 is added when
        /// spares exist. Example: level 2, not shared, spare priority 3 gives 64 + 16 + 2 = 82;
        /// level 1 on shared storage with spare priority 3 gives 32 + 2 = 34.
        /// </summary>
        private void CalcuratePriorityScores(VirtualMachinePerformance vm, HostMachinePerformance[] destCandidates, Boolean useRestrictionPriority, Boolean useHostScore)
        {
            foreach (var host in destCandidates)
            {
                host.Score = useRestrictionPriority ? (this.RestrictionManager.GetPriorityLevel(vm.Machine, host.Machine)) << 5 : 0;
                if (!this.IsOnSharedDatastore(vm, host))
                {
                    host.Score += 16L;
                }
                host.Score += (useHostScore ? this.Engine.HostManager.GetPriority(host.Machine) - 1 : 0);
            }
        }
        private MoveInfo CreateMoveInfoForRestricted(VirtualMachinePerformance vm, HostMachinePerformance host, Boolean useAdditionalScore)
        {
            var move = new MoveInfo { vm = vm, host = host };
            move.score = this.GetRestrictedScore(vm, host, useAdditionalScore);
            return move;
        }
        /// <summary>
        /// Higher scores are placed first. Each allowed destination subtracts 2^20, so VMs with
        /// fewer choices go earlier, and an NE restriction adds 524288. Example: capacity 3000 with
        /// two allowed hosts gives 3000 − 2097152 = −2094152; with one host it gives −1045576.
        /// </summary>
        private Int64 GetVMScore(VirtualMachinePerformance vmPerf)
        {
            var canMove = this.RestrictionManager.GetCandidates(vmPerf.Machine, this.DestinationHost, true, true);
            return vmPerf.Capacity - ((Int64)canMove.Length << 20) +
                (this.RestrictionManager.HasNe(vmPerf.Machine) ? 524288L : 0L);
        }
        /// <summary>
        /// Starts at minus 1024 times the host's load after the move over its capacity, plus the
        /// reserved-resource score; host capacity 10000, estimated cost 4000 and VM capacity 1000
        /// give −512. With useAdditionalScore and an EQ restriction, 1024 is added for each active,
        /// managed EQ peer already on the host, so two peers turn −512 into +1536 before the
        /// reserved-resource part.
        /// </summary>
        private Double GetRestrictedScore(VirtualMachinePerformance vm, HostMachinePerformance host, Boolean useAdditionalScore)
        {
            var newScore = -(1024.0 * (host.EstimatedCost + vm.Machine.Capacity)) / host.Machine.Capacity;
            newScore += this.ReservedResourceScore(vm, host, 0x100000000L);

            if (!useAdditionalScore || !this.RestrictionManager.HasEq(vm.Machine))
            {
                return newScore;
            }

            var eqMachineInHost = new HashSet<Guid>();
            var count = 0;
            var eqSet = this.RestrictionManager.GetEqSet(vm.Machine);
            // An EQ set whose member count equals vm.Size gets no peer bonus.
            if (eqSet.Count == vm.Size)
            {
                return newScore;
            }
            foreach (var eq in this.RestrictionManager.GetEqSet(vm.Machine))
            {
                eqMachineInHost.Add(eq.Identifier);
            }

            foreach (var vmPerf in host.Children)
            {
                if (!vmPerf.IsNotActive && !vmPerf.IsNotManaged)
                {
                    if (eqMachineInHost.Contains(vmPerf.Machine.Identifier))
                    {
                        ++count;
                    }
                }

            }
            return newScore + 1024.0 * count;
        }
        /// <summary>
        /// Picks hosts to start: first those SelectRestrictedHosts needs for restricted VMs, then
        /// up to num more by BestScoredMachine. Candidates must be startable, not a
        /// dependency-source host, and spare hosts when spares exist. If num is not zero and the
        /// loop picks nothing, an empty array is returned even when restricted hosts were found.
        /// </summary>
        protected override HostMachinePerformance[] SelectStartupHosts(Int32 num)
        {
            StrategyBase.Trace5.Log("called num={0}", num);

            var hostManager = this.Engine.HostManager;
            var inactiveHosts = this.AllHost(hostPerf => 
            {
                // The score is set inside the filter, so every host AllHost checks gets it,
                // rejected ones too. A starting host loses 2^28 and a spare host loses 16777216
                // for each priority step above 1; capacity 8000 with spare priority 2 gives 8000 −
                // 16777216 = −16769216.
                hostPerf.Score = hostPerf.Capacity - (hostPerf.IsStarting ? 1L << 28 : 0) - (16777216L * (hostManager.IsSpareHost(hostPerf.Machine) ? hostManager.GetPriority(hostPerf.Machine) - 1 : 0));
                return !this.hostWithRelation.Contains(hostPerf.MachineId) && this.CanStart(hostPerf) && (!hostManager.HasSpare || hostManager.IsSpareHost(hostPerf.Machine)); 
            });
            var result = new List<HostMachinePerformance>();
            foreach(var hostPerf in this.SelectRestrictedHosts())
            {
                result.Add(hostPerf);
                // Restricted picks are removed so the loop below cannot pick them twice.
                inactiveHosts.Remove(hostPerf);
            }
            var bestSelected = false;
            for (var index = 0; index < num; index++)
            {
                var hostPerf = base.BestScoredMachine(inactiveHosts);
                
                if (hostPerf == null)
                {
                    break;
                }
                bestSelected = true;

                result.Add(hostPerf);
                inactiveHosts.Remove(hostPerf);
            }

            if(!bestSelected && num != 0)
            {
                return new HostMachinePerformance[0];
            }

            result.ForEach(hostPerf => StrategyBase.Trace1.Log("startup candidate: machine={0} score={1}",hostPerf.Name, hostPerf.Score));
            return result.ToArray();
        }
        /// <summary>
        /// Returns inactive hosts that must start because some restricted, non-held target has no
        /// running destination with room for it; the stranded VMs are covered greedily by
        /// RecursiveSelectHosts. Empty when restrictions are off or no host can start.
        /// </summary>
        protected  HostMachinePerformance[] SelectRestrictedHosts()
        {
            StrategyBase.Trace5.Log("called");
            if (!this.RestrictionManager.Enable)
            {
                return new HostMachinePerformance[0];
            }

            var allHost = this.AllHost(hostPerf => this.CanStart(hostPerf) && !this.hostWithRelation.Contains(hostPerf.MachineId));
            if (allHost.Count == 0)
            {
                return new HostMachinePerformance[0];
            }
            var destHost = this.AllHost(hostPerf => this.IsDestination(hostPerf));
            var unableList = new List<VirtualMachinePerformance>();
            var destHostMachines = this.TargetVM.FindAll(perf =>
                this.RestrictionManager.IsRestricted(perf.Machine) && !this.RestrictionManager.HasHold(perf.Machine)).
                ConvertAll<MachinePerformance>(perf => perf);
            foreach (VirtualMachinePerformance vmPerf in destHostMachines)
            {

                var dest = this.RestrictionManager.GetCandidates(vmPerf, destHost, this.Failover);

                // Unless a forced restriction applies, only spare hosts count when spares exist.
                if(!this.RestrictionManager.ContainForceRestriction(vmPerf.Machine))
                {
                    if (this.Engine.HostManager.HasSpare)
                    {
                        dest = Array.FindAll(dest, hostPerf => this.Engine.HostManager.IsSpareHost(hostPerf.Machine));
                    }
                }
                // Room means capacity of at least estimated cost plus the VM's capacity: 8000
                // against 6500 + 1500 counts, 8000 against 6500 + 2000 does not.
                if (dest.Length == 0 || !(Array.Exists(dest, hostPerf => hostPerf.Capacity >= hostPerf.EstimatedCost + vmPerf.Capacity)))
                {
                    unableList.Add(vmPerf);
                }
            }
            var result = this.RecursiveSelectHosts(unableList, allHost);
            result.ForEach(hostPerf => StrategyBase.Trace5.Log("select host -> {0}", hostPerf.Name));
            return result.ToArray();
        }
        /// <summary>
        /// Greedy cover: takes the best host for the remaining VMs, drops every VM that can move to
        /// it, and repeats. Both collections are changed in place. The returned list holds the last
        /// pick first and the first pick last. Each level removes one host, so the recursion ends
        /// once hosts or VMs run out or no candidate remains.
        /// </summary>
        private List<HostMachinePerformance> RecursiveSelectHosts(ICollection<VirtualMachinePerformance> restrictedVMs, ICollection<HostMachinePerformance> inactiveHosts)
        {
            var best = this.SelectBestHost(restrictedVMs, inactiveHosts);
            if (best == null)
            {
                return new List<HostMachinePerformance>();
            }
            inactiveHosts.Remove(best);
            var additionalRelations = new List<VirtualMachinePerformance>();
            foreach(var restrictedVM in restrictedVMs)
            {
                if(this.RestrictionManager.CanMove(restrictedVM, best, true))
                {
                    additionalRelations.Add(restrictedVM);
                }
            }
            additionalRelations.ForEach(vmPerf => restrictedVMs.Remove(vmPerf));
            
            var rest = restrictedVMs.Count == 0 ? new List<HostMachinePerformance>() : this.RecursiveSelectHosts(restrictedVMs, inactiveHosts);
            
            rest.Add(best);
            return rest;
        }
        /// <summary>
        /// A VM with exactly one candidate host decides at once. Otherwise each candidate of a VM
        /// gets 1024/n², n being that VM's candidate count, and the highest total wins. Example:
        /// VM1 with hosts A, B gives each 256, and VM2 with A, C, D, E gives each 64, so A totals
        /// 320 and is returned. Null when there are no VMs, no hosts or no candidates at all.
        /// </summary>
        private HostMachinePerformance SelectBestHost(ICollection<VirtualMachinePerformance> restrictedVMs, ICollection<HostMachinePerformance> inactiveHosts)
        {
            if(restrictedVMs.Count == 0 || inactiveHosts.Count == 0)
            {
                return null;
            }

            var scores = new Dictionary<HostMachinePerformance, Double>();
            foreach (var vmPerf in restrictedVMs)
            {
                var dest = this.RestrictionManager.GetCandidates(vmPerf, inactiveHosts, true, false);
                if (dest.Length == 1)
                {
                    return dest[0];
                }

                foreach(var hostPerf in dest)
                {
                    if(!scores.ContainsKey(hostPerf))
                    {
                        scores[hostPerf] = 0;
                    }

                    scores[hostPerf] += 1024.0 / (dest.Length * dest.Length);
                }
            }

            HostMachinePerformance ret = null;
            var maxScore = Double.NegativeInfinity;
            foreach(var host in scores.Keys)
            {
                // The strict comparison keeps the first host found on a tie.
                if(maxScore < scores[host])
                {
                    ret = host;
                    maxScore = scores[host];
                }
            }
            return ret;
        }
        /// <summary>
        /// When spares exist, additional destinations are limited to spare hosts.
        /// </summary>
        protected override List<HostMachinePerformance> GetDestinationAdditional(List<HostMachinePerformance> candidates)
        {
            if(!this.Engine.HostManager.HasSpare)
            {
                return candidates;
            }
            return candidates.FindAll(hostPerf => this.Engine.HostManager.IsSpareHost(hostPerf.Machine));
        }
        /// <summary>
        /// VMs in maintenance or reserved are kept out of EQ groups.
        /// </summary>
        protected override Boolean CanAddToEqSet(VirtualMachinePerformance vmPerf)
        {
            return vmPerf.IsNotMaintenance && vmPerf.IsNotReserved;
        }
        protected override Boolean ValidateMemoryStatus()
        {
            // 生死判定値が0の場合
            //（memory_usageを無効）無条件に生死判定NG（ゲストの終了不可）
            Int32 checkPolicy = EngineRegistry.GetValue(
                Strategy_Failover.registryKeyMemoryCheckPolicy,
                Strategy_Failover.defaultMemoryCheckPolicy);
            if (checkPolicy == 0)
            {
                StrategyBase.Trace5.Log("memory check failed because failover_mem_policy is 0.");
                return false;
            }
            // Any non-zero policy defers to the base memory check.
            return base.ValidateMemoryStatus();
        }
        /// <summary>
        /// Lower is better: each inactive startup host adds 1, each outsource 1024, and each target
        /// still unmoved InvalidResultScore. Example: one startup host and two outsources give
        /// 2049; one unmoved target adds 1048576.
        /// </summary>
        protected override Double GetCandidateScore(Strategy_VMPlacement<IEngine_Failover>.Candidate candidate)
        {
            var pendingTargets = this.TargetVM.FindAll(vmPerf => vmPerf.IsNotMoved); 
            var startupHost = candidate.StartupHosts.FindAll(hostPerf => hostPerf.IsNotActive);

            return
                startupHost.Count
                + 1024L * candidate.Outsources.Count
                + Strategy_Failover.InvalidResultScore * pendingTargets.Count;
        }
        protected override void SendNotifyForEmptyResult()
        {
            base.SendNotifyForEmptyResult();

            // After the base notice, an informational message is added when the TargetIsNotFound
            // flag is set.
            if ((this.Flags & StrategyFlags.TargetIsNotFound) == StrategyFlags.TargetIsNotFound)
            {
                this.NotifyMessage(
                    EventHistoryLevel.Info,
                    Resource.VMPlacement_TargetHostIsNotFound);
            }
        }

        /// <summary>
        /// Reverses the list changes of the previous pass: outsourced entries return to TargetVM
        /// and their members, or the VM alone, to TargetVMBase. The base reset then runs, the
        /// startup and relation-host records are cleared, and OutsourceTargets is rebuilt from the
        /// SelectAdditional snapshot. Before SelectAdditional runs, that snapshot is null and
        /// OutsourceTargets is left as it is.
        /// </summary>
        protected override void ResetPerfs()
        {
            foreach(var vmPerf in this.removedTarget)
            {
                this.TargetVM.Add(vmPerf);
                if(vmPerf.EqGroup == null)
                {
                    this.TargetVMBase.Add(vmPerf);
                }
                else
                {
                    this.TargetVMBase.AddRange(vmPerf.EqGroup);
                }
            }
            this.removedTarget.Clear();
            
            base.ResetPerfs();

            this.startupVMList.Clear();
            this.relationHosts.Clear();
            if (this.baseOutsources != null)
                this.OutsourceTargets = new List<VirtualMachinePerformance>(this.baseOutsources);
        }


        protected override void OutputResultAdditional()
        {
            // Adds the extra outsource targets to the output.
            this.SelectAdditionalOutsourceTarget();
        }

        /// <summary>
        /// Second attempt after an empty result: once reset, a candidate is pushed only if some
        /// dependency-source host can start, and it carries the extra outsource targets chosen by
        /// SelectAdditionalOutsourceTarget.
        /// </summary>
        protected override void SearchAdditional()
        {
            StrategyBase.Trace1.Log("search additional (due: result is empty)");

            this.ResetPerfs();

            //start_up host
            var relationHosts = this.AllHost(hostPerf => this.hostWithRelation.Contains(hostPerf.MachineId) && this.CanStart(hostPerf));
            if (relationHosts.Count == 0)
            {
                return;
            }

            this.SelectAdditionalOutsourceTarget();
 
            this.PushCandidate();
        }
        /// <summary>
        /// Adds to OutsourceTargets the members of each target entry that is active, unselected,
        /// not reserved, not in maintenance, managed, free of invalid relations and NE group
        /// members, not yet outsourced, and allowed on at least one host other than the source.
        /// Members already selected are skipped.
        /// </summary>
        private void SelectAdditionalOutsourceTarget()
        {
            foreach(var target in this.TargetVM)
            {
                if(target.IsNotActive || target.IsSelected || target.IsReserved || target.IsMaintenance || target.IsNotManaged || this.TargetWithInvalidRelation.Contains(target))
                {
                    continue;
                }
                if(target.NeGroup != null && 0 < target.NeGroup.Count)
                {
                    continue;
                }

                if (this.OutsourceTargets.Contains(target))
                {
                    continue;
                }

                // Any host other than the source counts here, not only current destinations.
                var dest = this.RestrictionManager.GetCandidates(target.Machine, this.AllHost(hostPerf => hostPerf != this.SourceHost), true, true);
                if(dest.Length == 0)
                {
                    continue;
                }

                StrategyBase.Trace5.Log("outsource candidate: {0}", target.Name);
                var targets = target.EqGroup != null ? target.EqGroup : new List<VirtualMachinePerformance> { target };
                foreach (var vm in targets)
                {
                    if(vm.IsSelected)
                    {
                        continue;
                    }
                    StrategyBase.Trace1.Log("outsource additional: {0}", vm.Name);
                    this.OutsourceTargets.Add(vm);
                }
            }
        }

        /// <summary>
        /// A destination must be flagged as one, active, not reserved, and not faulted unless the
        /// engine uses faulted hosts; it must also share storage with the source host unless DoMove
        /// is set.
        /// </summary>
        internal override Boolean IsDestination(HostMachinePerformance hostPerf)
        {
            if(hostPerf.IsDestination && hostPerf.IsActive && (hostPerf.IsNotFaulted || this.Engine.UseFaultedHost) && hostPerf.IsNotReserved)
            {
                return this.DoMove || hostPerf.HasSameStorage(this.SourceHost);
            }
            return false;
        }
        
        /// <summary>
        /// Unlike IsDestination, a faulted host is never accepted here even when the engine uses
        /// faulted hosts; a reserved host qualifies only while starting.
        /// </summary>
        internal override Boolean CanStart(HostMachinePerformance hostPerf)
        {
            return hostPerf.IsDestination && hostPerf.IsNotActive && hostPerf.IsNotFaulted && (hostPerf.IsNotReserved || hostPerf.IsStarting);
        }

        /// <summary>
        /// Active VMs go through base.Move. An inactive VM is to be started on the host, so its
        /// full capacity and memory size are charged there, and it is recorded in startupVMList for
        /// Undo. Its EQ members follow to the same simulated parent and are marked selected.
        /// </summary>
        public override void Move(VirtualMachinePerformance vm, HostMachinePerformance to)
        {
            if (vm.IsActive)
            {
                base.Move(vm, to);
                return;
            }

            this.startupVMList.Add(vm);
            to.EstimatedCost += vm.Capacity;
            to.EstimatedMemoryUsage += vm.MemorySize;
            to.EstimatedReservedCpuMHz += vm.ReservedCpuMHz;
            to.EstimatedReservedMemorySize += vm.ReservedMemorySize;
            vm.SimulatedParent = to;
            vm.IsSelected = true;

            if (vm.EqGroup != null)
            {    
                foreach(var eq in vm.EqGroup)
                {
                    eq.SimulatedParent = to;
                    eq.IsSelected = true;

                }
            }
        }

        /// <summary>
        /// Reverses charges made by Move for an inactive VM or by Startup; any other VM goes to
        /// base.Undo. The host is read from SimulatedParent and the amounts mirror the charge:
        /// capacity and memory size for an inactive VM, no cost and memory usage for an active one.
        /// </summary>
        public override void Undo(VirtualMachinePerformance vm)
        {
            if (!this.startupVMList.Contains(vm))
            {
                base.Undo(vm);
                return;
            }

            this.startupVMList.Remove(vm);

            var host = vm.SimulatedParent;
            var cost = vm.IsActive ? 0 : vm.Capacity;
            var memUsage = vm.IsActive ? vm.MemoryUsage : vm.MemorySize;
            host.EstimatedCost -= cost;
            host.EstimatedMemoryUsage -= memUsage;
            host.EstimatedReservedCpuMHz -= vm.ReservedCpuMHz;
            host.EstimatedReservedMemorySize -= vm.ReservedMemorySize;
            // The simulated parent is reset and the selection flag cleared for the VM itself and
            // for its EQ members.
            vm.SimulatedParent = vm.Parent;
            vm.IsSelected = false;

            if (vm.EqGroup != null)
            {
                vm.EqGroup.ForEach(eqVm => { eqVm.SimulatedParent = eqVm.Parent; eqVm.IsSelected = false; });
            }

        }

        /// <summary>
        /// Starts a VM on its current host instead of moving it: the parent is charged and
        /// SimulatedParent is left unchanged. An active VM adds its memory usage and reserved
        /// values with no cost; an inactive one adds capacity and memory size.
        /// </summary>
        private void Startup(VirtualMachinePerformance vm)
        {
            this.startupVMList.Add(vm);
            var host = vm.Parent;
            var cost = vm.IsActive ? 0 : vm.Capacity;
            var memUsage = vm.IsActive ? vm.MemoryUsage : vm.MemorySize;
            host.EstimatedCost += cost;
            host.EstimatedMemoryUsage += memUsage;
            host.EstimatedReservedCpuMHz += vm.ReservedCpuMHz;
            host.EstimatedReservedMemorySize += vm.ReservedMemorySize;
            vm.IsSelected = true;

            if (vm.EqGroup != null)
            {
                vm.EqGroup.ForEach(eqVm => eqVm.IsSelected = true);
            }
        }
        /// <summary>
        /// Returns the target first, followed by its active EQ peers on the same host that
        /// CanAddToEqSet accepts. A target not found in vmMap, a host for example, or one with no
        /// EQ set yields the target alone.
        /// </summary>
        private List<Machine> GetEqMachinesOnSameHost(Machine target, Dictionary<Guid, VirtualMachinePerformance> vmMap)
        {
            var result = new List<Machine>();
            result.Add(target);

            if(!vmMap.ContainsKey(target.Identifier))
            {
                return result;
            }

            var vmPerf = vmMap[target.Identifier];
            var eqMachines = this.RestrictionManager.GetEqSet(vmPerf.Machine, vmPerf.Parent.Children, false);
            if(eqMachines == null)
            {
                return result;
            }
            foreach (var eqMachine in eqMachines)
            {
                if (eqMachine.Identifier == target.Identifier)
                {
                    continue;
                }
                if (vmMap.ContainsKey(eqMachine.Identifier))
                {
                    var vmPerf2 = vmMap[eqMachine.Identifier];
                    if (vmPerf2.IsActive && this.CanAddToEqSet(vmPerf2))
                    {
                        result.Add(eqMachine);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Used for dependency destinations that are VMs; any other VM makes the target's relations
        /// invalid.
        /// </summary>
        private Boolean IsRelationTarget(VirtualMachinePerformance vmPerf)
        {
            return vmPerf.IsManaged && vmPerf.IsNotReserved && vmPerf.IsNotMaintenance;
        }

        /// <summary>
        /// Hosts where an additional VM may be started in place: not the source, active or
        /// starting, out of maintenance and not reserved.
        /// </summary>
        private Boolean CanStartupVM(HostMachinePerformance host)
        {
            if(host != this.SourceHost && (host.IsActive || host.IsStarting) && host.IsNotMaintenance && host.IsNotReserved)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds ranked destinations for vmPerf from DestinationHost plus the additional hosts
        /// without duplicates, limited to hosts the restrictions allow. When spares exist and the
        /// VM is neither held nor force-restricted, only spare hosts are kept, plus its current
        /// parent if the VM and parent are active and the parent is not the source. Returns a new
        /// list sorted by descending score.
        /// </summary>
        private List<HostMachinePerformance> GetDestinationCandidate(VirtualMachinePerformance vmPerf, List<HostMachinePerformance> additional)
        {
            StrategyBase.Trace1.Log("search for {0} cost={1}/{2}",vmPerf.Name, vmPerf.ActiveCost, vmPerf.Capacity);

            var destCandidate = new List<HostMachinePerformance>();
            destCandidate.AddRange(this.DestinationHost);
            if (additional != null)
            {
                foreach (var hostPerf in additional)
                {
                    if (!destCandidate.Contains(hostPerf))
                    {
                        destCandidate.Add(hostPerf);
                    }
                }
            }
            destCandidate = destCandidate.FindAll( hostPerf => this.RestrictionManager.CanMove(vmPerf.Machine, hostPerf.Machine, true));

            var haveSpare = this.Engine.HostManager.HasSpare;
            if (!this.RestrictionManager.HasHold(vmPerf.Machine) && !this.RestrictionManager.ContainForceRestriction(vmPerf.Machine))
            {
                if(haveSpare)
                {
                    // 移動先候補に予備系を追加
                    var acceptParent = vmPerf.IsActive && vmPerf.Parent.IsActive && vmPerf.Parent != this.SourceHost;
                    destCandidate = destCandidate.FindAll(hostPerf => this.Engine.HostManager.IsSpareHost(hostPerf.Machine) || (acceptParent && (vmPerf.Parent == hostPerf)));
                }
            }

            if (destCandidate.Count == 0)
            {
                return destCandidate;
            }

            foreach (var host in destCandidate)
            {
                var fromCurrentHost = (vmPerf.Parent.MachineId == host.MachineId) ? 1L : 0L;
                var priority = this.RestrictionManager.GetPriorityLevel(vmPerf.Machine, host.Machine, true);
                var onSameShared = this.IsOnSharedDatastore(vmPerf, host) ? 1L : 0L;
                // A non-spare host gets the maximum priority, so its spare term is zero.
                var spare =  haveSpare && this.Engine.HostManager.IsSpareHost(host.Machine) ? this.Engine.HostManager.GetPriority(host.Machine) : this.Engine.HostManager.MaxPriority;
                var cost = host.EstimatedCost;

                // Layered score, higher is better: staying on the current host adds 2^32, each
                // restriction priority step below the maximum adds 2^25, shared storage adds 2^24,
                // each spare priority step below the host maximum adds 2^20, and estimated cost is
                // subtracted. Example: current host, one restriction step, shared storage, two
                // spare steps and cost 5000 give 4294967296 + 33554432 + 16777216 + 2097152 − 5000
                // = 4347391096.
                host.Score = (fromCurrentHost << 32) + ((this.RestrictionManager.MaxPriority - priority) << 25) + (onSameShared << 24) + ((this.Engine.HostManager.MaxPriority - spare) << 20) - cost;
                StrategyBase.Trace1.Log("{0} score={1}({2},{3},{4},{5},{6})", host.Name, host.Score, fromCurrentHost, priority, onSameShared, spare, cost);

            }
            this.SortByScoreDescending(destCandidate);

            return new List<HostMachinePerformance>(destCandidate);
        }
    }
}
