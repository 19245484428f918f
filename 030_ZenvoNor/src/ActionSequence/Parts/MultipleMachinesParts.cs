using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// An outer multiple-machines part: gathers its target machines, adds the machines they
    /// require through their dependencies (as automatic targets, or checked when they are not
    /// automatic), groups the machines into the ones that stand alone and the dependency groups,
    /// and runs them through inner parts (<typeparamref name="TParts"/>), by priority when the
    /// part asks for it. The inner parts' machine events are passed on as this part's own.
    /// </summary>
    public abstract class MultipleMachinesParts<TParts, TDependencyManager> : MultipleMachinesPartsBase
        where TParts : MultipleMachinesInternal<TDependencyManager>, new()
        where TDependencyManager : DependencyManager, new()
    {
        protected delegate void ExecuteMachinesDelegate(MachineSet individual, List<MachineSet> dependency);

        private readonly TDependencyManager dependencyManager = new TDependencyManager();
        private readonly List<Machine> targetMachines = new List<Machine>();
        private readonly List<TParts> runningParts = new List<TParts>();
        private readonly HashSet<Guid> completed = new HashSet<Guid>();

        protected TDependencyManager DependencyManager
        {
            get { return dependencyManager; }
        }

        /// <summary>The machines to work on, in the order they were given (automatic targets included once added).</summary>
        protected List<Machine> TargetMachines
        {
            get { return targetMachines; }
        }

        protected IEnumerable<Guid> TargetMachineIds
        {
            get { return targetMachines.Select(m => m.Identifier); }
        }

        protected bool HasTargetMachines
        {
            get { return targetMachines.Count > 0; }
        }

        protected void AddTargetMachine(Machine machine)
        {
            if (machine == null) return;
            if (targetMachines.Any(m => m.Identifier == machine.Identifier)) return;
            targetMachines.Add(machine);
        }

        /// <summary>The placement restrictions the inner parts follow; by default the ones of the CMDB.</summary>
        protected RestrictionManagerCache RestrictionManagers { get; set; }

        /// <summary>Whether the machines a target requires are added as targets, whatever their dependency setting says.</summary>
        public bool AutoDependency
        {
            set { DependencyManager.OverrideAutoDependency(value); }
        }

        protected bool IsTargetOrAutoTarget(Machine machine)
        {
            return DependencyManager.IsTargetOrAutoTarget(machine);
        }

        #region what a part may change

        /// <summary>Placement restrictions are not followed.</summary>
        protected virtual bool IgnoreRestriction
        {
            get { return false; }
        }

        /// <summary>The inner parts reserve the resources of the machines they start.</summary>
        protected virtual bool UseResourceReservation
        {
            get { return false; }
        }

        /// <summary>With several targets, one failure does not stop the others: the part ends with a summary of the failures.</summary>
        protected virtual bool UseSummaryException
        {
            get { return targetMachines.Count > 1; }
        }

        /// <summary>The machines are run in groups of the same priority, the lowest value first.</summary>
        protected virtual bool EnablePriority
        {
            get { return false; }
        }

        /// <summary>The machine's work is told to the sequence (and so to its execute status).</summary>
        protected virtual bool IsEventTarget(Machine machine)
        {
            return true;
        }

        /// <summary>A required machine that is left out of the dependency check: one the dependency does not make automatic that is a target itself.</summary>
        protected virtual bool ExcludeDependencyRequired(Machine depMachine, DependencyProperty dp)
        {
            return DependencyManager.IsTarget(depMachine);
        }

        /// <summary>Checks the status of a required machine that is not run by this part.</summary>
        protected virtual void CheckDependencyRequiredStatus(Machine depMachine, MachineStatus status) { }

        /// <summary>Checks what the dependency groups imply beyond each machine's own status.</summary>
        protected virtual void CheckDependencyRequiredExtended(List<MachineSet> dependency) { }

        /// <summary>Fails the machines that need a required machine that cannot be had.</summary>
        protected virtual void ErrorProcessDependencyRequired(Machine depMachine, string detail) { }

        protected virtual TParts CreateInternalParts()
        {
            return new TParts();
        }

        #endregion

        protected override void Execute()
        {
            DependencyManager.TargetMachines = targetMachines.ToDictionary(m => m.Identifier);
            CheckDependencyRequired();
            if (IsCanceled)
            {
                ThrowCancelException();
            }

            MachineSet individual;
            List<MachineSet> dependency;
            GroupMachines(out individual, out dependency);
            CheckDependencyRequiredExtended(dependency);
            ExecuteMachines(individual, dependency);

            if (Exception == null && UseSummaryException && completed.Count < targetMachines.Count && !IsCanceled)
            {
                Exception = new FailOperationException(string.Format(Resource.Action_Machine_Failed_Detail, ActionType, string.Join(", ", targetMachines.Where(m => !completed.Contains(m.Identifier)).Select(m => m.Name)), string.Empty));
            }
        }

        /// <summary>
        /// Adds the machines the targets require: an automatic one becomes a target, the others
        /// are checked by their current status.
        /// </summary>
        private void CheckDependencyRequired()
        {
            var required = new Dictionary<Guid, Machine>();
            foreach (Machine machine in targetMachines.ToArray())
            {
                DependencyProperty dp = DependencyManager.GetDependencyProperty(machine);
                if (dp == null || !dp.Enabled)
                {
                    continue;
                }
                foreach (Machine dep in DependencyManager.GetDependencyRequired(machine, dp))
                {
                    if (ExcludeDependencyRequired(dep, dp))
                    {
                        continue;
                    }
                    if (DependencyManager.IsAutoDependency(dep))
                    {
                        AddTargetMachine(dep);
                        continue;
                    }
                    required[dep.Identifier] = dep;
                }
            }
            if (required.Count <= 0)
            {
                return;
            }

            IGetMachineStatus[] operations = OperationFactory.GetMachineStatus(MachineStatusScope.Normal, required.Values);
            ExecuteGetMachineStatus(operations);
            foreach (Machine dep in required.Values)
            {
                MachineStatus status = null;
                foreach (IGetMachineStatus operation in operations)
                {
                    if (operation.Exception == null && operation.MachineStatus.TryGetValue(dep.Identifier, out status))
                    {
                        break;
                    }
                }
                if (status == null)
                {
                    ErrorProcessDependencyRequired(dep, string.Format(Resource.Action_Detail_DependencyMachineFailed, ActionType, Resource.Dependency_Machine_Destination, dep.Name));
                    continue;
                }
                CheckDependencyRequiredStatus(dep, status);
            }
        }

        /// <summary>
        /// Machines with a dependency among the targets go into one group per connected set; the
        /// others stand alone.
        /// </summary>
        private void GroupMachines(out MachineSet individual, out List<MachineSet> dependency)
        {
            individual = new MachineSet();
            dependency = new List<MachineSet>();
            var grouped = new HashSet<Guid>();
            foreach (Machine machine in targetMachines)
            {
                if (grouped.Contains(machine.Identifier) || completed.Contains(machine.Identifier))
                {
                    continue;
                }
                var group = new MachineSet();
                var pending = new Queue<Machine>();
                pending.Enqueue(machine);
                grouped.Add(machine.Identifier);
                while (pending.Count > 0)
                {
                    Machine m = pending.Dequeue();
                    group.Add(m);
                    foreach (Machine other in DependencyManager.GetAllDependencySourceAndDestination(m))
                    {
                        if (!grouped.Contains(other.Identifier) && targetMachines.Any(t => t.Identifier == other.Identifier))
                        {
                            grouped.Add(other.Identifier);
                            pending.Enqueue(targetMachines.First(t => t.Identifier == other.Identifier));
                        }
                    }
                }
                if (group.Single.Count > 1)
                {
                    dependency.Add(group);
                }
                else
                {
                    individual.Add(machine);
                }
            }
        }

        /// <summary>Runs the machines; by priority when the part asks for it.</summary>
        protected virtual void ExecuteMachines(MachineSet individual, List<MachineSet> dependency)
        {
            if (EnablePriority)
            {
                ExecuteMachinesWithPriority(individual, dependency);
                return;
            }
            ExecuteInternalParts(individual, dependency);
        }

        /// <summary>
        /// Runs the machines one priority after the other (lowest value first); a dependency
        /// group goes with the lowest priority of its members.
        /// </summary>
        protected void ExecuteMachinesWithPriority(MachineSet individual, List<MachineSet> dependency)
        {
            var byPriority = new SortedDictionary<int, KeyValuePair<MachineSet, List<MachineSet>>>();
            Func<int, KeyValuePair<MachineSet, List<MachineSet>>> at = priority =>
            {
                KeyValuePair<MachineSet, List<MachineSet>> entry;
                if (!byPriority.TryGetValue(priority, out entry))
                {
                    entry = new KeyValuePair<MachineSet, List<MachineSet>>(new MachineSet(), new List<MachineSet>());
                    byPriority[priority] = entry;
                }
                return entry;
            };
            if (individual != null)
            {
                foreach (Machine machine in individual.Single)
                {
                    at(machine.Priority).Key.Add(machine);
                }
                foreach (VMSet vmSet in individual.VMSet)
                {
                    at(vmSet.All.Min(m => m.Priority)).Key.Add(vmSet);
                }
            }
            if (dependency != null)
            {
                foreach (MachineSet group in dependency)
                {
                    at(group.All.Min(m => m.Priority)).Value.Add(group);
                }
            }
            foreach (var entry in byPriority.Values)
            {
                if (IsCanceled)
                {
                    CancelProcess(entry.Key.All.Concat(entry.Value.SelectMany(g => g.All)));
                    continue;
                }
                ExecuteInternalParts(entry.Key, entry.Value);
            }
        }

        /// <summary>Runs the given machines through one inner part.</summary>
        private void ExecuteInternalParts(MachineSet individual, List<MachineSet> dependency)
        {
            if ((individual == null || individual.IsEmpty) && (dependency == null || dependency.Count <= 0))
            {
                return;
            }
            TParts parts = CreateInternalParts();
            parts.DependencyManager = DependencyManager;
            parts.DependencySet = dependency ?? new List<MachineSet>();
            parts.RestrictionManagers = RestrictionManagers ?? new RestrictionManagerCache(IgnoreRestriction);
            parts.TargetPMs = new List<MachinePerformance>();
            parts.TargetVMs = new List<VirtualMachinePerformance>();

            var dependent = new HashSet<Guid>(parts.DependencySet.SelectMany(g => g.All).Select(m => m.Identifier));
            var hosts = new Dictionary<Guid, HostMachinePerformance>();
            using (MyTransaction trans = MyTransaction.Begin())
            {
                var machines = new List<Machine>();
                if (individual != null) machines.AddRange(individual.Single);
                machines.AddRange(parts.DependencySet.SelectMany(g => g.All));
                foreach (Machine machine in machines)
                {
                    if (IsVM(machine))
                    {
                        var vm = NewVMPerformance(machine, trans, hosts);
                        if (vm == null) continue;
                        vm.Dependency = dependent.Contains(machine.Identifier);
                        parts.TargetVMs.Add(vm);
                    }
                    else
                    {
                        var pm = new MachinePerformance(machine);
                        SetTarget(pm);
                        pm.Dependency = dependent.Contains(machine.Identifier);
                        parts.TargetPMs.Add(pm);
                    }
                }
                if (individual != null)
                {
                    foreach (VMSet vmSet in individual.VMSet)
                    {
                        var members = vmSet.All.Select(m => NewVMPerformance(m, trans, hosts)).Where(vm => vm != null).ToList();
                        if (members.Count > 0)
                        {
                            parts.TargetVMs.Add(members.Count == 1 ? members[0] : new VirtualMachinePerformance(members));
                        }
                    }
                }
            }
            // Machines that failed already (no host found) were told; with none left no inner part runs.
            if (parts.TargetPMs.Count == 0 && parts.TargetVMs.Count == 0) return;

            parts.ProgressEventHandler += (sender, args) => { Progress = parts.Progress; };
            parts.StatusDescriptionEventHandler += (sender, args) => { StatusDescription = parts.StatusDescription; };
            parts.StatusDescriptionWithLevelEventHandler += (sender, args) => StatusDescriptionWithLevel(this, args as MessageEventArgs);
            parts.CreateDescriptionLogTargetEventHandler += (sender, args) => CreateDescriptionLogTarget(args);
            parts.MachineStarted += (sender, args) => { if (IsEventTarget(args.Machine)) NotifyMachineStarted(args); };
            parts.MachineProgressChanged += (sender, args) => { if (IsEventTarget(args.Machine)) NotifyMachineProgressChanged(args); };
            parts.MachineCompleted += (sender, args) =>
            {
                if (!args.Canceled && args.Exception == null)
                {
                    lock (completed) { completed.Add(args.Machine.Identifier); }
                }
                if (IsEventTarget(args.Machine)) NotifyMachineCompleted(args);
            };
            parts.SetPartsParameter(JobId, Stage, new Dictionary<string, object>());

            lock (runningParts) { runningParts.Add(parts); }
            try
            {
                if (IsCanceled)
                {
                    parts.Cancel();
                }
                parts.Invoke();
            }
            catch (CancelException)
            {
                throw;
            }
            catch (Exception e)
            {
                // With a summary, the failure is kept and the other machines go on.
                if (!UseSummaryException) throw;
                Exception = e;
            }
            finally
            {
                lock (runningParts) { runningParts.Remove(parts); }
            }
        }

        private VirtualMachinePerformance NewVMPerformance(Machine vm, MyTransaction trans, Dictionary<Guid, HostMachinePerformance> hosts)
        {
            Machine host = trans.GetHostVMServer(vm);
            if (host == null)
            {
                ErrorProcess(vm, Resource.Action_Machine_Failed_Detail, ActionType, vm.Name, string.Empty);
                return null;
            }
            HostMachinePerformance hostPerf;
            if (!hosts.TryGetValue(host.Identifier, out hostPerf))
            {
                hostPerf = new HostMachinePerformance(host, null, true, false);
                hosts[host.Identifier] = hostPerf;
            }
            var vmPerf = new VirtualMachinePerformance(vm, hostPerf);
            hostPerf.Children.Add(vmPerf);
            SetTarget(vmPerf);
            return vmPerf;
        }

        private void SetTarget(MachinePerformance m)
        {
            m.IsSpecifiedTarget = DependencyManager.IsTarget(m.Machine) && !DependencyManager.IsAutoTarget(m.Machine);
            m.IsAutoTarget = DependencyManager.IsAutoTarget(m.Machine);
        }

        /// <summary>Tells the machine failed, with the formatted message, and keeps the failure for the part's end.</summary>
        protected void ErrorProcess(Machine machine, string messageFormat, params object[] args)
        {
            string message = string.Format(messageFormat, args);
            NotifyAndLog(EventHistoryLevel.Warning, message);
            var e = new FailOperationException(message);
            Exception = e;
            if (IsEventTarget(machine))
            {
                NotifyMachineCompleted(machine, false, e);
            }
        }

        /// <summary>Tells the machine's work was canceled.</summary>
        protected void CancelProcess(Machine machine)
        {
            if (IsEventTarget(machine))
            {
                NotifyMachineCompleted(machine, true, null);
            }
        }

        private void CancelProcess(IEnumerable<Machine> machines)
        {
            foreach (Machine machine in machines)
            {
                CancelProcess(machine);
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            TParts[] parts;
            lock (runningParts) { parts = runningParts.ToArray(); }
            foreach (TParts p in parts)
            {
                p.Cancel();
            }
        }

        public override void Unlock()
        {
            base.Unlock();
            TParts[] parts;
            lock (runningParts) { parts = runningParts.ToArray(); }
            foreach (TParts p in parts)
            {
                p.Unlock();
            }
        }
    }
}
