/*
 * Base for VM-placement recommendations. ValidatePartsParams requires the SourceVMServer
 * parameter. CollectEngineParams checks the source's type bits and, in one transaction, loads its
 * server definition, its running and owner groups and the host map; it then reads limits from the
 * engine registry and from the running group's extended parameters. PrepareEngineProcess registers
 * the job against the target group, waits for the group lock and records history. SetupEngine runs
 * the PrepareSetup hook, reloads the hosts and builds the engine through SetupEngineImpl. It then
 * sorts each host into source, skipped or destination. PostEngineProcess records Completed or
 * Failed depending on whether a workflow came back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class Recommend_VMPlacement : RecommendationParts
    {
        public const string keySourceVMServer = "SourceVMServer";

        /// <summary>
        /// These defaults stay in effect when the matching extended parameter or registry value is
        /// missing or rejected.
        /// </summary>
        private const int defaultUsageMax = 50;
        private const int defaultUsageMin = 10;
        private const int defaultMigrationMax = 8;
        public const int defaultReserveMachines = 1;

        /// <summary>
        /// Keys read from the running group's ExtendedParameters, not from the owner group.
        /// </summary>
        private const string extUsageMax = "DesiredLoadUB";
        private const string extUsageMin = "DesiredLoadLB";
        private const string extMigrationMax = "MigrationMax";
        public const string extReserveMachines = "NumReserveMachines";

        private int usageMax = defaultUsageMax;
        private int usageMin = defaultUsageMin;
        private int migrationMax = defaultMigrationMax;
        private int numReserveMachines = defaultReserveMachines;

        private Machine sourceVMServer;
        private ServerDefinition serverDefinition;
        private ServerGroup ownerGroup, runningGroup;
        private bool useOwner;
        /// <summary>
        /// Maps server definition ID to machine. CollectEngineParams fills it, and SetupEngine and
        /// ReloadEngineParameters iterate it, so CollectEngineParams must run before either.
        /// </summary>
        private Dictionary<String,Machine> hosts;

        protected abstract IEngine_VMPlacement SetupEngineImpl();

        protected int MigrationMax { get { return this.migrationMax; } }
        protected int NumReserveMachines { get { return this.numReserveMachines; } }
        protected ServerGroup OwnerGroup { get { return this.ownerGroup; } }
        protected ServerGroup RunningGroup { get { return this.runningGroup; } }
        protected Machine SourceVMServer { get { return this.sourceVMServer; } }
        protected ServerDefinition SourceHost { get { return this.serverDefinition; } }
        /// <summary>
        /// The owner group is used when the UseOwner setting, read once in the constructor, is on;
        /// otherwise the running group is used.
        /// </summary>
        protected virtual ServerGroup TargetGroup
        {
            get {
                if (this.useOwner)
                {
                    return this.ownerGroup;
                }
                return this.runningGroup;
            }
        }

        public Recommend_VMPlacement()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keySourceVMServer, typeof(Machine)));
            this.useOwner = Settings.Default.UseOwner;
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();

            if (! TryGetParameter<Machine>(keySourceVMServer, out sourceVMServer))
            {
                ThrowArgumentException(keySourceVMServer);
            }
        }

        protected override void OnNoRecommendation()
        {
            NotifyMessage(EventHistoryLevel.Info, Resource.Recommendation_NoRecommendation);
            Trace.Log("No recommendation because of nothing to do.");
        }

        protected override void CollectEngineParams()
        {
            // Checked again because the source is dereferenced right below.
            if (sourceVMServer == null)
            {
                ThrowArgumentNullException(keySourceVMServer);
            }

            // Same single-bit VM-server test that PredictiveStartup applies to hosts.
            if (((int)sourceVMServer.Type & 262144) != 262144)
            {
                Error.Log("source({0}) is not vm server.", sourceVMServer.Name);
                this.ThrowFailOperationException(
                    string.Format(Resource.VMPlacement_SourceIsNotVMServer,sourceVMServer.Name));
            }

            using (MyTransaction session = MyTransaction.Begin())
            {
                this.serverDefinition = session.GetServerDefinition(this.sourceVMServer);
                if (serverDefinition == null)
                {
                    Trace.Log("server definition is not found");
                    ThrowFailOperationException(string.Format(
                        Resource.Recommendation_ServerDefinitionIsNotFound, sourceVMServer.Name));
                }

                this.runningGroup = session.GetRunningGroup(serverDefinition);
                this.ownerGroup = session.GetOwnerGroup(serverDefinition);
                if (runningGroup == null || ownerGroup == null)
                {
                    // When both groups are missing, the message names only the running group.
                    string message = String.Format("{0} group is not found.",
                        runningGroup == null ? "running" : "owner");
                    Trace.Log(message);
                    ThrowFailOperationException(message);
                }

                this.hosts = session.GetServerDefAndMachines(this.OwnerGroup, this.RunningGroup, this.useOwner);
            }

            // Values outside 1..int.MaxValue, such as 0 or -5, fall back to 8.
            this.migrationMax = GetRegValue(extMigrationMax, defaultMigrationMax, 1, int.MaxValue);

            // Any integer is taken as it stands; a missing key or text that cannot be parsed
            // leaves the current value.
            RetrieveIntegerFromGroup(ref usageMax, extUsageMax);
            RetrieveIntegerFromGroup(ref usageMin, extUsageMin);
            RetrieveIntegerFromGroup(ref numReserveMachines, extReserveMachines);
        }

        private void RetrieveIntegerFromGroup(ref int val, string extParamName)
        {
            // The field passed by ref keeps its value here, so the default survives.
            if (!this.runningGroup.ExtendedParameters.ContainsKey(extParamName))
            {
                Trace.Log("{0} not found. default={1}", extParamName, val);
                return;
            }
            try
            {
                // int.Parse throws on non-numeric or out-of-range text; the catch leaves val
                // unchanged.
                val = int.Parse(this.runningGroup.ExtendedParameters[extParamName]);
                Trace.Log("{0} = {1}", extParamName, val);
            }
            catch
            {
                Trace.Log("{0} int.Parse failed.", extParamName);
            }
        }

        protected override sealed IEngine SetupEngine()
        {
            // The hook runs first, so hosts are reloaded only after any lock it waits for is held.
            this.PrepareSetup();
            this.ReloadEngineParameters();

            IEngine_VMPlacement engine = SetupEngineImpl();

            engine.MaxUsage = this.usageMax;
            engine.MinUsage = this.usageMin;
            engine.UseFaultedHost = this.UseFaultedHost;
            engine.OwnerGroup = this.ownerGroup;
            engine.RunningGroup = this.runningGroup;
            engine.UseOwner = this.useOwner;
            bool hasSource = false;
            bool hasDest = false;
            // Branch order matters: a host that matches the source is added as source even if it
            // is in maintenance, and a host is offered as destination only if no earlier branch
            // claimed it.
            foreach (String serverDefId in this.hosts.Keys)            
            {
                Machine host = this.hosts[serverDefId];
                if (IsSource(host))
                {
                    engine.AddSource(host, serverDefId);
                    hasSource = true;
                    Trace.Log("{0}({1}) is source.", serverDefId, host.Name);
                }
                else if (IsInvalidState(host))
                {
                    // Only maintenance gets a user-visible message; other invalid states are just
                    // traced.
                    if(host.MaintenanceStatus == MaintenanceStatus.IN_MAINTENANCE)
                    {
                        NotifyMessage(EventHistoryLevel.Info, Resource.VMPlacement_NotifyMaintenance, host.Name);
                    }
                    Trace.Log("{0}({1}) is invalid.", serverDefId, host.Name);
                }
                else if (RestrainedVmPowerOn(host))
                {
                    Trace.Log("{0}({1}) is restrained.", serverDefId, host.Name);
                }
                else if(IsDestination(host))
                {
                    engine.AddDestination(host, serverDefId);
                    hasDest = true;
                }                               
            }

            // A missing source fails the operation. A missing destination is only traced, and the
            // engine is still returned.
            if (! hasSource)
            {
                ThrowFailOperationException("no source host");
            }

            if (! hasDest)
            {
                Trace.Log("no destination host");
            }

            return engine;
        }

        protected virtual bool IsSource(Machine host)
        {
            return host.Identifier == this.sourceVMServer.Identifier;
        }

        protected virtual bool IsDestination(Machine host)
        {
            return true;
        }

        protected virtual void PrepareSetup()
        {
        }

        /// <summary>
        /// The timeout is in seconds. A null source returns without locking. Lock and reservation
        /// conflicts are retried every second, and cancellation is checked before each attempt. Any
        /// other exception is logged and rethrown.
        /// </summary>
        protected void LockForSourceServer(int timeout)
        {
            if (this.sourceVMServer == null)
            {
                return;
            }

            Trace.Log("Try to lock for source server (timeout = {0}).", timeout);
            DateTime startTime = DateTime.Now;
            while (true)
            {
                if (this.IsCanceled) { this.ThrowCancelException(); }
                // Elapsed time is checked before each attempt; with a timeout of 5, attempts run
                // about once a second until more than 5 s have passed, and then TimeoutException
                // is thrown.
                if ((DateTime.Now - startTime).TotalSeconds > timeout)
                {
                    throw new TimeoutException("Could not lock for source server.");
                }
                try
                {
                    this.LockTarget.LockResource(sourceVMServer.Identifier, LockAction.WriteLock, true);
                    Trace.Log("target machine was locked. (machine={0}, id={1})", sourceVMServer.Name, sourceVMServer.Identifier);
                }
                catch (LockResourceException)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                catch (ReserveResourceException)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                catch
                {
                    Warning.Log("Failed to lock for target machine. (machine={0}, id={1})", sourceVMServer.Name, sourceVMServer.Identifier);
                    throw;
                }
                return;
            }
        }

        ////////////////////////////////////////////////////////////////////////
        /// Process : PrepareEngineProcess
        ////////////////////////////////////////////////////////////////////////

        protected override void PrepareEngineProcess()
        {
            // With no target group, nothing is registered, locked or recorded.
            if (this.TargetGroup != null)
            {
                // Registration comes before the lock. Cleanup in RecommendationParts undoes it,
                // and PredictiveStartup treats it as the group being busy.
                OptimalPlacementRegistry.Instance.Register(this.JobId, this.TargetGroup.Identifier, this.PlacementType);
                LockForServerGroup();
                RecommendationResultHistory.Instance.SetHistory(this.JobId, SourceVMServer, TargetGroup, PlacementType);
            }
        }

        protected override void PostEngineProcess(Workflow wf)
        {
            if (wf != null)
            {
                RecommendationResultHistory.Instance.SetResult(this.JobId, SourceVMServer, RecommendationResult.Completed);
            }
            else
            {
                RecommendationResultHistory.Instance.SetResult(this.JobId, SourceVMServer, RecommendationResult.Failed);
            }
        }

        private void LockForServerGroup()
        {
            bool firstTime = true;
            // There is no timeout; the loop waits until the lock is taken or the part is canceled.
            // The failure is logged only once.
            while (! LockStateRegistry.Instance.Lock(JobId, TargetGroup))
            {
                if (IsCanceled) { ThrowCancelException(); }

                if (firstTime)
                {
                    Trace.Log("The target group could not be locked. (group={0}, id={1}", TargetGroup.Name, TargetGroup.Identifier);
                    firstTime = false;
                }
                Thread.Sleep(1000);
            }
            Trace.Log("The target group was locked. (group={0}, id={1})", TargetGroup.Name, TargetGroup.Identifier);
        }

        private void ReloadEngineParameters()
        {
            Trace.Log("reload parameters");
            // Each host is reloaded through the DAO within one transaction, so the engine sees
            // current host state.
            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (String serverDefId in this.hosts.Keys)  
                {
                    Machine host = this.hosts[serverDefId];
                    session.mDao.Reload(host);
                }
            }
        }

        protected static int GetRegValue(string key, int defValue, int min, int max)
        {
            int val = EngineRegistry.GetValue<int>(key, defValue);
            // Example with min 1: a registry value of 0 returns defValue instead of 0.
            return ((val >= min) && (val <= max)) ? val : defValue;
        }
    }
}
