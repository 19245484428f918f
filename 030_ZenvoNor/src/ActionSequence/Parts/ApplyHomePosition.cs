/*
 * Builds a workflow that moves virtual machines back to the home hosts given by a keyword, for a
 * target group and, optionally, one host. GetWorkflow first runs SetupEngine. SetupEngine resolves
 * the candidate VMs, keeps those that have a home position, and passes them to the placement
 * engine together with the VM server hosts of the home positions' running groups. The engine then
 * searches and schedules inactive VMs. PostSearch runs after the search, checks the VMs the engine
 * could not place, and records a failure in Exception rather than throwing it. ValidateWorkflow
 * reports success when nothing had to move and no error was recorded.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class ApplyHomePosition : ExecuteWorkflowParts
    {
        /// <summary>
        /// Parameter keys registered in the constructor with their expected types. The group and
        /// the keyword are required; the host is optional.
        /// </summary>
        public const string keyTargetGroup = "TargetGroup";
        public const string keyTargetHost = "TargetHost";
        public const string keyTargetKeyword = "Keyword";

        /// <summary>
        /// Registry value whose bit 0 sets the engine's EnabledAdditional flag. The default 1 turns
        /// it on, while a stored 2 would turn it off.
        /// </summary>
        const string registryKeyPolicy = "ApplyPositionPolicy";
        const int defaultPolicy = 1;
        /// <summary>
        /// Registry value whose bit 0 decides whether an inactive VM with no acceptable placement
        /// fails the part. With the default 0 such a VM is only logged as a warning.
        /// </summary>
        const string registryKeyErrorPolicy = "ApplyPositionErrorPolicy";
        const int defaultErrorPolicy = 0;

        private ServerGroup targetGroup;
        /// <summary>
        /// Optional; when it is null, every VM of the target group that has a home position is
        /// considered.
        /// </summary>
        private ServerDefinition targetHost;
        private string keyword;

        private bool enableAdditional = true;
        
        /// <summary>
        /// Created anew by each SetupEngine call. GetWorkflow, PostSearch and IsAcceptable rely on
        /// SetupEngine having run first, while Cleanup tolerates a null engine.
        /// </summary>
        private IEngine_ApplyHomePosition engine;
        private List<Machine> emptyPosition;

        /// <summary>
        /// Number of VMs handed to the engine as targets. SetupEngine sets it, and GetWorkflow
        /// reads it to skip the search when it is zero.
        /// </summary>
        private int numTargetHost;        
 
        public ApplyHomePosition()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetHost, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetKeyword, typeof(string)));
            PartsDescription = Resource.PartsDescription_ApplyHomePosition;
            emptyPosition = new List<Machine>();
         }

        /// <summary>
        /// The as casts turn values of the wrong type into null, which is then treated as missing.
        /// A non-string keyword or a non-group target therefore fails with an argument exception,
        /// just like an absent one.
        /// </summary>
        protected sealed override void ValidatePartsParams()
        {
            Object obj;
            if (PartsParams.TryGetValue(ApplyHomePosition.keyTargetGroup, out obj))
            {
                this.targetGroup = obj as ServerGroup;
            }
            if (PartsParams.TryGetValue(ApplyHomePosition.keyTargetHost, out obj))
            {
                this.targetHost = obj as ServerDefinition;
            }
            if (PartsParams.TryGetValue(keyTargetKeyword, out obj))
            {
                this.keyword = obj as String;
            }

            // Both SetPositionUtil and GetPositions need the keyword to find home positions.
            if (this.keyword == null)
            {
                ThrowArgumentException(keyTargetKeyword);
            }


            if (this.targetGroup == null)
            {
                ThrowArgumentException(ApplyHomePosition.keyTargetGroup);
            }            
        }

        protected override Workflow GetWorkflow()
        {
            // SetupEngine must come first because it both builds the engine and computes
            // numTargetHost.
            SetupEngine();

            if (this.IsCanceled)
            {
                ThrowCancelException();
            }

            Workflow workflow;

            // Returning here happens before the try block, so PostSearch does not run and
            // Exception stays untouched.
            if (this.numTargetHost == 0)
            {
                NotifyAndLog(EventHistoryLevel.Information, Resource.ApplyHomePosition_TargetHostsAreNotFound);
                Trace.Log("target is not found.");
                return null;
            }

            NotifyAndLog(EventHistoryLevel.Information, Resource.ApplyHomePosition_NotifyInfo, 
                targetGroup.Name,
                targetHost == null ? String.Empty : targetHost.HostName,
                keyword);
            
             try
            {
            IEngine_ApplyHomePosition engine = this.engine;

                // The workflow from the search is passed into ScheduleInactiveVMs, and that call's
                // result is what gets returned, so the search must run first.
                workflow = engine.ImFeelingLucky();

                workflow = engine.ScheduleInactiveVMs(workflow);

                return workflow;
            }
            finally
            {
                // Runs in finally so the unplaced VMs are checked even when the search throws.
                // PostSearch catches its own exceptions, so an exception from the search still
                // propagates unchanged.
                PostSearch();
            }
        }

        /// <summary>
        /// A null or empty workflow means no move was needed, unless an exception was stored
        /// earlier; in that case nothing is reported here. A host target is reported in preference
        /// to the group.
        /// </summary>
        protected sealed override void ValidateWorkflow(Workflow workflow)
        {
            if (workflow != null && workflow.IsNotEmpty)
            {
                return;
            }

            if (this.Exception != null)
            {
                return;
            }

            if (this.targetHost != null)
            {
                NotifyAndLog(EventHistoryLevel.Success, Resource.ApplyHomePosition_TargetHostIsAlreadyOK,
                        targetHost.HostName);
                return;
            }

            if (this.targetGroup != null)
            {
                NotifyAndLog(EventHistoryLevel.Success, Resource.ApplyHomePosition_TargetGroupIsAlreadyOK,
                          targetGroup.Name);
                return;
            }
        }
   

        protected override void Cleanup()
        {
            Trace.Log("called");
            base.Cleanup();
            // engine stays null until SetupEngine has run, hence the check.
            if (this.engine != null)
            {
                this.engine.Cleanup();
            }
        }

        /// <summary>
        /// True when the engine's position manager allows the VM to stay on the host it currently
        /// runs on. A VM the search left without a solution is then still acceptable where it is.
        /// </summary>
        private bool IsAcceptable(VirtualMachinePerformance vm)
        {
            PositionManager manager = engine.PositionManager;
            bool _located = manager.CanMove(vm.Machine, vm.Parent.Machine);
            Trace.Log("{0} : acceptable={1}", vm.Name, _located);

            return _located;
        }

        private void PostSearch()
        {
            try
            {
                // Nothing needs checking when the engine placed every VM, active or inactive.
                if (engine.NoSolutionVMs.Count <= 0 && engine.NoSolutionWithInactiveVMs.Count <= 0)
                {
                    return;
                }

                bool hasError = false;
                foreach (VirtualMachinePerformance vm in engine.NoSolutionVMs)
                {
                    // In this list, an active VM that cannot stay where it is counts as an error,
                    // and so does any VM that is not active.
                    if (!this.IsAcceptable(vm) || !vm.IsActive)
                    {
                        this.NotifyAndLog(EventHistoryLevel.None, Resource.ApplyHomePosition_NoSolution_VM, vm.Name, "active");
                        hasError = true;
                    }
                }

                // Bit 0 of the error policy. With the default 0, an inactive VM that cannot stay
                // is logged as a warning and does not fail the part; with bit 0 set, it is logged
                // at level None and sets hasError.
                bool inactiveIsError = (EngineRegistry.GetValue<int>(registryKeyErrorPolicy, defaultErrorPolicy) & 1) == 1;
                foreach (VirtualMachinePerformance vm in engine.NoSolutionWithInactiveVMs)
                {
                    if (!this.IsAcceptable(vm))
                    {
                        EventHistoryLevel level = inactiveIsError ? EventHistoryLevel.None : EventHistoryLevel.Warning;
                        this.NotifyAndLog(level, Resource.ApplyHomePosition_NoSolution_VM, vm.Name, "inactive");
                        hasError |= inactiveIsError;
                    }
                }

                if (hasError)
                {
                    // The exception is thrown only to be caught below and stored in Exception.
                    // ValidateWorkflow then sees it and skips its success message.
                    base.ThrowFailOperationException(Resource.ApplyHomePosition_NoSolution_SomeVMs);
                }
            }
            catch (Exception ex)
            {
                // Any exception raised in the checks above, including one from reading the
                // registry, is recorded here rather than propagated.
                base.Exception = ex;
            }
        }

        private void SetupEngine()
        {
            // Bit 0 of the policy value decides the flag; for example, a stored 3 enables it and a
            // stored 2 disables it.
            enableAdditional = (EngineRegistry.GetValue(registryKeyPolicy, defaultPolicy) & 1) == 1;
            Trace.Log("additional={0}", enableAdditional);

            this.engine = EngineFactory.ApplyHomePosition();
            this.engine.EnabledAdditional =  enableAdditional;
            SetReportingEvent(engine);

            // Keys are the server definitions of candidate VMs and values are their machines.
            // HomePositionUtil then maps each definition to its home host for the keyword, or to
            // null when it has none.
            Dictionary<ServerDefinition, Machine> runningVMs = this.GetTargetVMs(targetGroup, targetHost);
            HomePositionUtil positionUtil = new HomePositionUtil(runningVMs.Keys);
            engine.SetPositionUtil(positionUtil, keyword);
            Dictionary<ServerDefinition, ServerDefinition> homePositions = positionUtil.GetPositions(keyword);

            int numTargetHost = 0;
            foreach (ServerDefinition def in runningVMs.Keys)
            {
                // Only VMs with a non-null home host become engine targets. For example, 5
                // candidates of which 3 have home hosts give numTargetHost 3.
                if (homePositions.ContainsKey(def) && homePositions[def] != null)
                {
                    Machine vm = runningVMs[def];
                    Trace.Log("target={0}(vm:{1})->{2}", def.HostName, vm.Name, homePositions[def].HostName);
                    engine.AddTargetVM(vm);
                    numTargetHost ++;
                }
            }

            this.numTargetHost = numTargetHost;
            // With no targets, the destination hosts are not collected; GetWorkflow sees the zero
            // count and returns null.
            if (numTargetHost == 0)
            {
                return;
            }

            // The set holds each running group once, even when many VMs share home hosts in the
            // same group, so each group's hosts are read only once.
            HashSet<Guid> usedGroups = new HashSet<Guid>();
            foreach (ServerDefinition def in homePositions.Keys)
            {
                if (homePositions[def] != null)
                {
                    usedGroups.Add(homePositions[def].RunningGroupId);
                }
            }

            // Every host of those groups becomes a host the engine works on, but only hosts
            // passing the checks below may receive VMs.
            List<Machine> mspServerHosts = GetVMServerHosts(usedGroups);
            foreach (Machine mspHost in mspServerHosts)
            {
                engine.AddTargetHost(mspHost);
                // A host may receive VMs only when all of these hold: it is managed, it is in a
                // valid state, it is not reserved unless it is registered as starting, it is not
                // faulted unless UseFaultedHost allows it, and it is not restrained from powering
                // on VMs.
                bool destination =
                     IsManaged(mspHost)
                  && !IsInvalidState(mspHost)
                  && (!IsReserved(mspHost) || IsStarting(mspHost))
                  && (!IsFaulted(mspHost) || UseFaultedHost)
                  && !RestrainedVmPowerOn(mspHost)
                  ;
                if (destination)
                {
                    engine.AddDestinationHost(mspHost);
                }
            }
        }

        /// <summary>
        /// Group ids that do not resolve to a group are skipped. The hosts of the groups that are
        /// found are appended in the order the ids are enumerated.
        /// </summary>
        private List<Machine> GetVMServerHosts(ICollection<Guid> vmsRunningGroupIds)
        {
            List<Machine> mspServerHosts = new List<Machine>();
            using ( MyTransaction txn = MyTransaction.Begin())
            {
                foreach ( Guid grpid in vmsRunningGroupIds)
                {
                    ServerGroup group = txn.sgDao.Read(grpid);
                    if (group != null)
                    {
                        Machine[] hosts = txn.GetMachines(group);
                        foreach (Machine host in hosts)
                        {                 
                            mspServerHosts.Add(host);
                        }
                    }
                }
            }
            return mspServerHosts;
        }

        /// <summary>
        /// The running-group type, not the group's own type, decides how candidates are collected.
        /// Any other type, including Unassigned from a guest OS group without children, is rejected
        /// as a bad TargetGroup.
        /// </summary>
        private Dictionary<ServerDefinition, Machine> GetTargetVMs(ServerGroup group, ServerDefinition host)
        {
            ServerGroupType type = GetRunningGroupType(group);
            if (type == ServerGroupType.VmGroup)
            {
                return GetTargetHostByVMGroup(group, host);
            }
            if (type == ServerGroupType.VmsManager)
            {
                return GetTargetHostByVMSGroup(group, host);
            }
            throw new ArgumentException(keyTargetGroup);
        }

        /// <summary>
        /// Collects the VMs running on the VM server hosts of the group. When a host is given, the
        /// result keeps only the VMs currently on that host plus the VMs whose home position for
        /// the keyword is that host.
        /// </summary>
        private Dictionary<ServerDefinition, Machine> GetTargetHostByVMSGroup(ServerGroup group, ServerDefinition host)
        {
            Dictionary<ServerDefinition, Machine> vms = new Dictionary<ServerDefinition, Machine>();
            HashSet<Guid> targetIds = new HashSet<Guid>();

            ServerGroup parent = group;
            ServerGroup child = null;

            using (MyTransaction txn = MyTransaction.Begin())
            {
                // A VmsManager group is read under its owner group, and the hosts are then looked
                // up through both groups. A missing owner fails the part.
                if (group.Type == ServerGroupType.VmsManager)
                {
                    child = group;
                    parent = txn.sgDao.Read(group.ParentGroupId);
                    if (parent == null)
                    {
                        ThrowFailOperationException("Owner group is not found.");
                    }
                }

                Machine mspHost = null;

                if (host != null)
                {
                    mspHost = txn.GetMachine(host);
                    // The given host must have a machine, belong to the owner group and, when a
                    // child group is used, run in that child group. Otherwise the TargetHost
                    // parameter is rejected.
                    if (mspHost == null || host.OwnerGroupId != parent.Identifier || (child != null && host.RunningGroupId != child.Identifier))
                    {
                        ThrowArgumentException(keyTargetHost);
                    }
                }

                Machine[] hosts = txn.GetMachines(parent, child);
                foreach (Machine mspServerHost in hosts)
                {
                    // Each VM server host's manager lists the VMs it runs; VMs without a server
                    // definition are ignored.
                    Model.Manager mspGuestOS = txn.GetVMServerManager(mspServerHost);
                    foreach (Machine vmHost in txn.GetChildren(mspGuestOS))
                    {
                        ServerDefinition def = txn.GetServerDefinition(vmHost);
                        if (def != null)
                        {
                            vms[def] = vmHost;
                            if (host != null && mspHost != null && mspServerHost.Identifier == mspHost.Identifier)
                            {
                                targetIds.Add(def.Identifier);
                            }
                        }
                    }
                }
            }

            if (host != null)
            {
                // Home positions are computed over all VMs of the group, not only those on the
                // host, so VMs running elsewhere whose home is this host are found too.
                HomePositionUtil positionUtil = new HomePositionUtil(vms.Keys);
                Dictionary<ServerDefinition, ServerDefinition> destinations = positionUtil.GetPositions(keyword);

                foreach (ServerDefinition def in destinations.Keys)
                {
                    if (destinations[def] != null)
                    {
                        ServerDefinition destHost = destinations[def];
                        if (destHost.Identifier == host.Identifier)
                        {
                            targetIds.Add(def.Identifier);
                        }
                    }
                }

                // {位置先}に含まないホストについては、再配置する必要がないものとして、計算対象から除外します。
                Dictionary<ServerDefinition, Machine> targets = new Dictionary<ServerDefinition, Machine>();
                foreach (ServerDefinition def in vms.Keys)
                {
                    if (targetIds.Contains(def.Identifier))
                    {
                        targets[def] = vms[def];
                    }
                }

                vms = targets;
            }

            return vms;
        }

        /// <summary>
        /// For a VM group, the candidates are the group's machines themselves. A given host must be
        /// owned by or run in the group and is then the only candidate. If it has no machine, the
        /// result is empty and GetWorkflow reports that no target was found.
        /// </summary>
        private Dictionary<ServerDefinition, Machine> GetTargetHostByVMGroup(ServerGroup group, ServerDefinition host)
        {
            Dictionary<ServerDefinition, Machine> vms = new Dictionary<ServerDefinition, Machine>();

            ServerGroup parent = group;
            ServerGroup child = null;

            using (MyTransaction txn = MyTransaction.Begin())
            {
                if (host != null)
                {
                    if (host.OwnerGroupId != parent.Identifier && host.RunningGroupId != parent.Identifier)
                    {
                        ThrowArgumentException(keyTargetHost);
                    }
                    Machine mspHost = txn.GetMachine(host);
                    if (mspHost != null)
                    {
                        vms[host] = mspHost;
                    }
                    return vms;
                }

                // A VmGroup is read under its parent group. If the parent cannot be found, the
                // result is empty rather than an error.
                if (group.Type == ServerGroupType.VmGroup)
                {
                    child = group;
                    parent = txn.sgDao.Read(group.ParentGroupId);
                    if (parent == null)
                    {
                        return vms;
                    }
                }

                Machine[] hosts = txn.GetMachines(parent, child);
                foreach (Machine mspHost in hosts)
                {
                    ServerDefinition def = txn.GetServerDefinition(mspHost);
                    if (def != null)
                    {
                        vms[def] = mspHost;
                    }
                }
            }
            return vms;
        }

        /// <summary>
        /// A guest OS group takes the type of its first enumerated child. When it has no children,
        /// the type stays Unassigned.
        /// </summary>
        private ServerGroupType GetRunningGroupType(ServerGroup group)
        {
            if (group.Type != ServerGroupType.VmGuestOSGroup)
            {
                return group.Type;
            }
            
            ServerGroupType type = ServerGroupType.Unassigned;
            using (MyTransaction txn = MyTransaction.Begin())
            {
                foreach (ServerGroup child in txn.sgDao.Enumerate(group))
                {
                    type = child.Type;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Hosts registered as starting may still be used as destinations even while reserved.
        /// </summary>
        private bool IsStarting(Machine host)
        {
            return StartingHostRegistry.Instance.IsRegistered(host);
        }
    }
}
