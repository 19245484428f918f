/*
 * Collects and checks the settings for moving one or more virtual machines to a destination
 * server, then hands them to a MigrateVMInternal part. The destination server's manager is
 * resolved to the machine it is installed on, and the dependency manager is switched off unless
 * autoOn is set. MultipleMachinesInternal is the generic base for such internal parts. It fills
 * default lists and managers, records each target when execution starts, and orders activities
 * after the machines they depend on. It also reports a failure at most once per machine,
 * optionally passing it on to dependent targets that are also being processed.
 */
using System;
using System.Collections.Generic;

using PV_Model = ZenvoNor.Model;
using PV_Provider = ZenvoNor.Provider;
using PV_ActionSequence = ZenvoNor.ActionSequence;
using PV_Exception = ZenvoNor.ActionSequence.FailOperationException;
using PV_OptimalPlacement = ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>仮想マシンの移設を実行します。対象として、複数のVMを一度に指定する場合には、最適配置計算による効率的な移設手順を生成します。</summary>
	[ZenvoNor.ActionSequence.Parts.AccessibleAttribute()]
	public class MigrateVM : MultipleMachinesParts<MigrateVMInternal, PV_OptimalPlacement.DependencyManager_Migrate>
	{
		/// <summary>
		/// Parameter keys. Only keyTargetVMs and keyTargetVMServer are required by
		/// ValidatePartsParams; every other key is optional and its value falls back to null or
		/// false.
		/// </summary>
		public const string keyTargetVMs = "targetVMs";
		public const string keyTargetVMServer = "targetVMServer";
		public const string keyTargetDatastore = "targetDatastore";
		public const string keyDoMigrate = "doMigrate";
		public const string keyDoMove = "doMove";
		public const string keyDoFailover = "doFailover";
		public const string keyAutoOn = "autoOn";
		public const string keyMigrateWithSuspend = "migrateWithSuspend";
		public const string keyMoveWithShutdown = "moveWithShutdown";
		public const string keyMoveOnlySystemDisk = "moveOnlySystemDisk";
		public const string keyIgnoreRestriction = "ignorePlacementRule";

		// Private メンバ変数
		private PV_Model.Machine[] targetVMs;
		/// <summary>
		/// The destination server's manager as passed in; targetVmsMachine is the machine it is
		/// installed on, looked up during validation.
		/// </summary>
		private PV_Model.Manager targetVmsManager;
		private PV_Model.Machine targetVmsMachine;
		/// <summary>
		/// Optional destination datastore; it stays null when the parameter is absent and is then
		/// logged as "-".
		/// </summary>
		private PV_Model.DiskPartition targetDatastore;
		private bool doMigrate;
		private bool doMove;
		private bool doFailover;
		private bool autoOn;
		private bool migrateWithSuspend;
		private bool moveWithShutdown;
		private bool moveOnlySystemDisk; 
		private bool ignoreRestriction;
		
		
		public MigrateVM()
		{
			
			
			// Registers each parameter key together with the type its value is expected to have.
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyTargetVMs, typeof(PV_Model.Machine[])));
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyTargetVMServer, typeof(PV_Model.Manager)));
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyTargetDatastore, typeof(PV_Model.DiskPartition)));
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyDoMigrate, typeof(bool)));
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyDoMove, typeof(bool)));
			ParamKeyList.Add(new KeyValuePair<string,Type>(keyDoFailover, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyAutoOn, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMigrateWithSuspend, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMoveWithShutdown, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMoveOnlySystemDisk, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyIgnoreRestriction, typeof(bool)));
            base.PartsDescription = ZenvoNor.ActionSequence.Resource.PartsDescription_MigrateVM;
		}

        /// <summary>
        /// Reflects the ignorePlacementRule parameter, so it reads false until ValidatePartsParams
        /// has run.
        /// </summary>
        protected override bool IgnoreRestriction { get { return ignoreRestriction; } }  



        protected override string ActionType
        {
            // Chosen by autoOn: true gives Action_Type_MoveAutoOn and false gives
            // Action_Type_Move, and this string appears in every error message built below.
            get { return autoOn ? ZenvoNor.ActionSequence.Resource.Action_Type_MoveAutoOn : ZenvoNor.ActionSequence.Resource.Action_Type_Move; }
        }

        protected sealed override void ValidatePartsParams()
		{			
			if(!TryGetParameter(keyTargetVMs, out targetVMs)){
				ThrowArgumentException(keyTargetVMs);
			}
            // An empty target array is rejected here, before any machine is registered as a
            // target.
            if (targetVMs.Length <= 0)
            {
                throw new ArgumentException("no target vm");
            }
            // Targets are registered before the destination is checked, so a bad destination still
            // fails after AddTargetMachine has run for each VM.
            foreach (var m in targetVMs)
            {
                this.AddTargetMachine(m);
            }


			if(!TryGetParameter(keyTargetVMServer, out targetVmsManager)){
				ThrowArgumentException(keyTargetVMServer);
			}
            // The transaction is opened only for the lookup and is disposed before the result is
            // checked.
            using (var t = PV_OptimalPlacement.MyTransaction.Begin())
            {
                targetVmsMachine = t.GetInstalledMachine(targetVmsManager);
            }
            // A manager with no installed machine has no host to move to, so validation stops
            // here.
            if (targetVmsMachine == null)
            {
                throw new ArgumentException("invalid target vmserver");
            }

			// The return value is ignored because the datastore is optional.
			TryGetParameter(keyTargetDatastore, out targetDatastore);
			// Each flag defaults to false when its parameter is missing.
			TryGetValueParameter(keyDoMigrate, out doMigrate, false);
			TryGetValueParameter(keyDoMove, out doMove, false);
			TryGetValueParameter(keyDoFailover, out doFailover, false);
            TryGetValueParameter(keyAutoOn, out autoOn, false);
            TryGetValueParameter(keyMigrateWithSuspend, out migrateWithSuspend, false);
            TryGetValueParameter(keyMoveWithShutdown, out moveWithShutdown, false);
            TryGetValueParameter(keyMoveOnlySystemDisk, out moveOnlySystemDisk, false);
            TryGetValueParameter(keyIgnoreRestriction, out ignoreRestriction, false);
            OptimalPlacementParts.Trace.Log("vmserver={0}, datastore={1}, migrate={2}, move={3}, failover={4}, autoOn={5}", 
                targetVmsManager.HostName, (targetDatastore == null) ? "-" : targetDatastore.Name,
                doMigrate, doMove, doFailover, autoOn);
            OptimalPlacementParts.Trace.Log("migrateWithSuspend={0}, moveWithShutdown={1}, moveOnlySystemDisk={2}, ignoreRestriction={3}", 
                migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk, ignoreRestriction);

            // Without autoOn, dependency handling is disabled, so dependent machines are not dealt
            // with automatically.
            if (!autoOn)
            {
                DependencyManager.Disable();
            }
		}
		
		/// <summary>
		/// Copies the fields that ValidatePartsParams filled in. Called before validation, it would
		/// pass nulls and false flags.
		/// </summary>
		protected sealed override MigrateVMInternal CreateInternalParts()
        {
            return new MigrateVMInternal()
            {
                TargetVmsManager = targetVmsManager,
                TargetVmsMachine = targetVmsMachine,
                TargetDatastore = targetDatastore,
                DoMigrate = doMigrate,
                DoMove = doMove,
                DoFailover = doFailover,
                AutoOn = autoOn,
                MigrateWithSuspend = migrateWithSuspend,
                MoveWithShutdown = moveWithShutdown,
                MoveOnlySystemDisk = moveOnlySystemDisk,
                IgnoreRestriction = ignoreRestriction,
            };
        }

        /// <summary>
        /// A dependency machine whose operating system status is anything but Active is reported as
        /// an error.
        /// </summary>
        protected override void CheckDependencyRequiredStatus(PV_Model.Machine depMachine, PV_Provider.MachineStatus status)
        {
            // Destination Machine（未完成、インストール未了）NG
            if (status.OperatingSystemStatus != ZenvoNor.OperatingSystemStatus.Active)
            {
                ErrorProcessDependencyRequired(depMachine, string.Format(PV_ActionSequence.Resource.Action_Detail_DependencyDestinationNotActive,
                                                        depMachine.Name));
            }
        }
        /// <summary>
        /// The error is charged to every machine that depends on depMachine, not to depMachine
        /// itself. A null or empty source list reports nothing.
        /// </summary>
        protected override void ErrorProcessDependencyRequired(PV_Model.Machine depMachine, string detail)
        {
            var srcs = DependencyManager.GetAllDependencySource(depMachine);
            if (srcs == null || srcs.Count <= 0)
            {
                return;
            }
            foreach (var src in srcs)
            {
                ErrorProcess(src, ZenvoNor.ActionSequence.Resource.Action_Machine_Failed_Detail, ActionType, src.Name,
                 detail);
            }
        }
    }


    /// <summary>
    /// Base for internal parts that act on lists of physical and virtual machine performance
    /// entries. TDependencyManager must have a parameterless constructor so that a default can be
    /// created in ValidatePartsParams.
    /// </summary>
    public abstract class MultipleMachinesInternal<TDependencyManager> : MultipleMachinesPartsBase where TDependencyManager : PV_OptimalPlacement.DependencyManager, new()
    {
        public List<PV_OptimalPlacement.MachinePerformance> TargetPMs { get; set; }
        public List<PV_OptimalPlacement.VirtualMachinePerformance> TargetVMs { get; set; }
        public List<MachineSet> DependencySet { get; set; }
        public TDependencyManager DependencyManager { get; set; }
        public PV_OptimalPlacement.RestrictionManagerCache RestrictionManagers { get; set; }
        protected Dictionary<Guid, PV_OptimalPlacement.MachinePerformance> TargetMachines { get { return targetMachines; } }
        /// <summary>
        /// Keyed by MachineId and filled in PreExecute. ErrorProcess only passes failures on to
        /// machines found here.
        /// </summary>
        private Dictionary<Guid, PV_OptimalPlacement.MachinePerformance> targetMachines = new Dictionary<Guid, PV_OptimalPlacement.MachinePerformance>();
        /// <summary>
        /// Identifiers of machines already reported as failed, so each machine is reported at most
        /// once.
        /// </summary>
        private HashSet<Guid> failed = new HashSet<Guid>();

        protected abstract string DependencyRequiredType { get; }

        /// <summary>
        /// Runs base validation first, then replaces null lists and managers with empty defaults.
        /// Both lists being empty is an error. SortTargetVMs runs last, so subclasses can rely on
        /// non-null lists.
        /// </summary>
        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            if (TargetPMs == null)
            {
                TargetPMs = new List<PV_OptimalPlacement.MachinePerformance>();
            }
            if (TargetVMs == null)
            {
                TargetVMs = new List<PV_OptimalPlacement.VirtualMachinePerformance>();
            }
            if (TargetPMs.Count <= 0 && TargetVMs.Count <= 0)
            {
                throw new ArgumentException(ZenvoNor.ActionSequence.Resource.Action_NoTargetMachines);
            }
            if (DependencyManager == null)
            {
                DependencyManager = new TDependencyManager();
            }
            if (RestrictionManagers == null)
            {
                RestrictionManagers = new PV_OptimalPlacement.RestrictionManagerCache(false);
            }
            SortTargetVMs();
        }
        /// <summary>
        /// Hook for subclasses; the base class keeps the given order.
        /// </summary>
        protected virtual void SortTargetVMs()
        {
        }
        protected virtual string GetActionType(PV_Model.Machine machine)
        {
            return ActionType;
        }
        protected bool IsAutoDependency(PV_OptimalPlacement.MachinePerformance m)
        {
            return DependencyManager.IsAutoDependency(m.Machine);
        }
        protected bool IsDependencyRequired(PV_OptimalPlacement.MachinePerformance m)
        {
            return DependencyManager.IsDependencyRequired(m.Machine);
        }
        /// <summary>
        /// Placement checks go to the restriction manager that the cache returns for the host (or,
        /// for the single-argument IsRestricted, for the VM), always asking about the VM's
        /// PrimaryMachine.
        /// </summary>
        protected bool IsRestrictionOK(PV_OptimalPlacement.VirtualMachinePerformance vm, PV_Model.Machine host)
        {
            return RestrictionManagers.GetManager(host).CanMove(vm.PrimaryMachine, host);
        }
        protected bool IsRestrictionBest(PV_OptimalPlacement.VirtualMachinePerformance vm, PV_Model.Machine host)
        {
            return RestrictionManagers.GetManager(host).IsBest(vm.PrimaryMachine, host);
        }
        protected bool IsRestricted(PV_OptimalPlacement.VirtualMachinePerformance vm)
        {
            return RestrictionManagers.GetManager(vm).IsRestricted(vm.PrimaryMachine);
        }
        protected bool IsRestricted(PV_OptimalPlacement.VirtualMachinePerformance vm, PV_OptimalPlacement.HostMachinePerformance host)
        {
            return RestrictionManagers.GetManager(host).IsRestricted(vm.PrimaryMachine, host.Machine);
        }
        /// <summary>
        /// Maps machine id to model for every target. An equivalence group contributes each of its
        /// members instead of itself. A repeated id keeps the model added last.
        /// </summary>
        protected sealed override Dictionary<Guid, object> GetReliableModels()
        {
            var reliable = new Dictionary<Guid, object>();
            TargetPMs.ForEach(m => reliable[m.MachineId] = m.Machine);
            foreach (var m in TargetVMs)
            {
                if (m.IsEqGroup)
                {
                    m.EqGroup.ForEach(em => reliable[em.MachineId] = em.Machine);
                }
                else
                {
                    reliable[m.MachineId] = m.Machine;
                }
            }
            return reliable;
        }


        protected override void PreExecute()
        {
            // Walks the targets the same way as GetReliableModels, expanding equivalence groups
            // into their members.
            TargetPMs.ForEach(m => PreExecute(m));
            foreach (var m in TargetVMs)
            {
                if (m.IsEqGroup)
                {
                    m.EqGroup.ForEach(em => PreExecute(em));
                }
                else
                {
                    PreExecute(m);
                }
            }

        }
        /// <summary>
        /// Signals the machine's start and records it as a target. A machine that was added
        /// automatically as a dependency also gets a warning naming the dependency type.
        /// </summary>
        private void PreExecute(PV_OptimalPlacement.MachinePerformance m)
        {
            NotifyMachineStarted(m.Machine);
            targetMachines[m.MachineId] = m;
            if (!m.IsAutoTarget)
            {
                return;
            }
            NotifyAndLog(ZenvoNor.EventHistoryLevel.Warning, ZenvoNor.ActionSequence.Resource.Action_Machine_DependencyAutoTarget,
                 GetActionType(m.Machine), DependencyRequiredType, m.Name);
        }

        /// <summary>
        /// Makes the machine's activity wait for the activities of the machines it depends on. A
        /// machine without an activity is skipped. For a weak dependency, only dependency machines
        /// that have their own activity are requested; otherwise all dependency machines are
        /// requested. Dependencies without an activity are skipped silently.
        /// </summary>
        protected void ScheduleDependency(PV_Model.Machine machine,
                                        Dictionary<Guid, PV_OptimalPlacement.Activity> activities,
                                        Func<PV_Model.Machine, Dictionary<Guid, PV_Model.Machine>> getDependencyMachines,
                                        Func<PV_Model.Machine, Func<PV_Model.Machine, bool>, Dictionary<Guid, PV_Model.Machine>> getDependencyMachinesTo, 
                                        string actionType, string dependencyMachineType)
        {
            PV_OptimalPlacement.Activity activity;
            if (!activities.TryGetValue(machine.Identifier, out activity))
            {
                return;
            }
            Dictionary<Guid, PV_Model.Machine> deps;

            if (DependencyManager.IsWeakDependency(machine))
            {
                deps = getDependencyMachinesTo(machine, m => activities.ContainsKey(m.Identifier));
            }
            else
            {
                deps = getDependencyMachines(machine);
            }
            if (deps == null || deps.Count <= 0)
            {
                return;
            }
            foreach (var dep in deps.Values)
            {
                PV_OptimalPlacement.Activity depActivity;
                if (activities.TryGetValue(dep.Identifier, out depActivity))
                {
                    // A weak link only waits for the other activity to signal. A strong link waits
                    // for success, and a failure hook on the dependency marks this machine as
                    // failed.
                    if (DependencyManager.IsWeakDependency(machine, dep))
                    {
                        activity.ScheduleAfterNotified(depActivity, true);
                    }
                    else
                    {
                        SetPostProcessIfFailureDependency(depActivity, machine, dep, actionType, dependencyMachineType);
                        activity.ScheduleAfterSuccess(depActivity);
                    }
                    NotifyAndLog(ZenvoNor.EventHistoryLevel.Warning, ZenvoNor.ActionSequence.Resource.Action_Machine_AfterDependencyMachineCompleted, actionType,
                     machine.Name, dependencyMachineType, dep.Name);
                }
            }
        }
        /// <summary>
        /// Adds an OnEnd handler to the dependency's activity. If it ends as failure or skipped,
        /// the waiting machine is reported as failed, naming the dependency; any other result is
        /// ignored.
        /// </summary>
        private void SetPostProcessIfFailureDependency(
           PV_OptimalPlacement.Activity activity, PV_Model.Machine machine, PV_Model.Machine dep,
           string actionType, string dependencyMachineType)
        {
            activity.OnEnd += new PV_OptimalPlacement.Activity.NotifyDelegate(a =>
            {
                if (a.Result != PV_OptimalPlacement.ActivityResult.failure && a.Result != PV_OptimalPlacement.ActivityResult.skipped)
                {
                    return;
                }
                ErrorProcess(machine, ZenvoNor.ActionSequence.Resource.Action_Machine_Failed_Detail, actionType, machine.Name,
                 String.Format(ZenvoNor.ActionSequence.Resource.Action_Detail_DependencyMachineFailed, actionType, dependencyMachineType,
                                                        dep.Name));
            });
        }
        protected HashSet<Guid> Failed { get { return failed; } }

        protected virtual void UnreserveMachine(PV_Model.Machine machine)
        {
        }
        /// <summary>
        /// Builds the message, logs it, then throws and catches its own exception, so every error
        /// path, including a bad format string, ends in the same catch block. That block stores the
        /// exception, unreserves the machine, reports it as completed without success, and marks it
        /// failed. A machine already in the failed set returns at once.
        /// </summary>
        protected void ErrorProcess(PV_Model.Machine machine, string messageFormat, params object[] args)
        {
            try
            {
                if (failed.Contains(machine.Identifier))
                {
                    return;
                }
                string message = string.Format(messageFormat, args);
                NotifyAndLog(ZenvoNor.EventHistoryLevel.Warning, message);

                throw new PV_Exception(message);
            }
            catch (Exception e)
            {
                Exception = e;
                UnreserveMachine(machine);
                NotifyMachineCompleted(machine, false, e);
                failed.Add(machine.Identifier);
            }
        }
        /// <summary>
        /// After reporting the machine, it optionally passes the failure to affected machines,
        /// unless the machine's dependency is weak.
        /// </summary>
        protected void ErrorProcess(PV_Model.Machine machine, bool withAffected, string messageFormat, params object[] args)
        {
            ErrorProcess(machine, messageFormat, args);
            if (!withAffected)
            {
                return;
            }
            if (DependencyManager.IsWeakDependency(machine))
            {
                return;
            }
            var affecteds = DependencyManager.GetDependencyAffectedForError(machine);
            if (affecteds == null || affecteds.Count <= 0)
            {
                return;
            }
            // Only affected machines that are also targets are reported, using the overload that
            // does not pass failures on, so the cascade goes only one level deep. For example, if
            // A fails and the affected machines are B (a target) and C (not a target), only B is
            // reported, with a message naming A.
            foreach (var affected in affecteds)
            {
                if (targetMachines.ContainsKey(affected.Identifier))
                {
                    ErrorProcess(affected, ZenvoNor.ActionSequence.Resource.Action_Machine_Failed_Detail,
                     GetActionType(affected), affected.Name,
                     String.Format(ZenvoNor.ActionSequence.Resource.Action_Detail_DependencyMachineFailed, GetActionType(machine),
                                                            DependencyRequiredType,
                                                            machine.Name));
                }
            }
        }
    }


}
