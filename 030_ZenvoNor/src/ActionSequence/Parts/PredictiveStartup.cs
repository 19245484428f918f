/*
 * Builds a predictive-startup workflow for a group of VM servers, chosen either directly or as the
 * running group of a given host; the host wins when both are given. GetWorkflow runs under a
 * static lock, so calls from all instances in the process are serialized. It first checks that the
 * target's type bits mark it as a VM server. SetupEngine then reads the group's machines and
 * reserve count in one transaction and records the group ID. The busy check needs that ID, so it
 * must come after SetupEngine. A busy group yields an empty workflow instead of an engine result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class PredictiveStartup : ExecuteWorkflowParts
    {
        public const string keyTargetModel = "TargetModel";
        public const string keyTargetHost = "TargetMachine";

        private ServerGroup targetModel;
        private Machine targetHost;
        private IEngine_PredictiveStartup engine;
        /// <summary>
        /// Written by SetupEngine and read by the busy check in GetWorkflow.
        /// </summary>
        private Guid targetGroupId;
        /// <summary>
        /// Static, so it is shared by every PredictiveStartup instance.
        /// </summary>
        private static object lockObject = new Object();

        public PredictiveStartup()
        {
            this.PartsDescription = "predictive startup";
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetModel, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetHost, typeof(Machine)));
        }

        protected override sealed void ValidatePartsParams()
        {
            TryGetParameter(keyTargetModel, out targetModel);
            TryGetParameter(keyTargetHost, out targetHost);

            // Each parameter is optional on its own, but at least one of them must be given.
            if(targetHost == null && targetModel == null)
            {
                throw new ArgumentException(string.Format("{0}/{1}", keyTargetHost, keyTargetModel));
            }
        }

        protected override void ValidateWorkflow(Workflow workflow)
        {
        }

        protected override Workflow GetWorkflow()
        {
            lock (lockObject)
            {
                Trace.Log("called: group={0} host={1}",
                    targetModel == null ? "null" : targetModel.Name,
                    targetHost == null ? "null" : targetHost.Name);

                if (!IsVMServer())
                {
                    Error.Log("target({0}) is not vm server.", GetTargetName());
                    // With a host, the host wording is used and the trailing argument is empty;
                    // otherwise the group wording is used in both places.
                    bool useHost = targetHost != null;
                    string message = string.Format(
                        Resource.PredictiveStartup_IsNotVMServer,
                        useHost ? Resource.PredictiveStartup_Machine : Resource.PredictiveStartup_Group,
                        GetTargetName(),
                        useHost ? "" : Resource.PredictiveStartup_Group);
                    this.NotifyEvent(EventLogEntryType.Warning, PlacementEventId.PredictiveStartup_Warning, message);
                    this.ThrowFailOperationException(message);
                }

                SetupEngine();
                // The group counts as busy when LockStateRegistry holds it or when any placement
                // type is registered for it. Recommend_VMPlacement does both in
                // PrepareEngineProcess. The empty Workflow returned here is not null.
                if (LockStateRegistry.Instance.IsLocked(targetGroupId)
                    || OptimalPlacementRegistry.Instance.GetPlacementTypes(targetGroupId).Count > 0)
                {
                    Info.Log("skipped (other operation is running).");
                    this.NotifyMessageAndEvent(EventHistoryLevel.Info, PlacementEventId.PredictiveStartup_Info, Resource.PredictiveStartup_RunningOtherOperation);
                    return new Workflow();
                }
                return engine.ImFeelingLucky();
            }
        }

        private void SetupEngine()
        {
            ICollection<Machine> hosts;
            // Default of 1, which matches Recommend_VMPlacement.defaultReserveMachines.
            int numReserveMachines = 1;

            using (MyTransaction session = MyTransaction.Begin())
            {
                ServerGroup runningGroup = targetHost != null ? GetRunningGroup(session, targetHost) : targetModel;
                hosts = session.GetMachines(runningGroup);

                // Examples: "3" gives 3, "0" gives 0, "-2" fails the sign check, and "abc" makes
                // Parse throw into the empty catch; in both failing cases the value stays 1.
                if (runningGroup.ExtendedParameters.ContainsKey("NumReserveMachines"))
                {
                    try
                    {
                        int num = int.Parse(runningGroup.ExtendedParameters["NumReserveMachines"]);
                        if (0 <= num)
                        {
                            numReserveMachines = num;
                        }
                    }
                    catch { }
                }

                // Captured before the transaction ends so the busy check in GetWorkflow can use
                // it.
                targetGroupId = runningGroup.Identifier;
            }

            // The engine is built after the session is disposed, using the hosts collection
            // fetched inside it.
            this.engine = EngineFactory.PredictiveStartup();
            this.engine.NumReserveMachines = numReserveMachines;
            this.engine.UseFaultedHost = this.UseFaultedHost;

            foreach (Machine host in hosts)
            {
                this.engine.AddTarget(host);
            }

            SetReportingEvent(this.engine);
        }

        private bool IsVMServer()
        {
            if (targetHost != null)
            {
                // A host needs the single bit set, while a group needs both bits of mask 5 set.
                return (((int)targetHost.Type & 262144) == 262144);
            }
            return (((int)targetModel.Type & 5) == 5);
        }

        private string GetTargetName()
        {
            if (targetHost != null)
            {
                return targetHost.Name;
            }
            return targetModel.Name;
        }

        private ServerGroup GetRunningGroup(MyTransaction session, Machine machine)
        {
            // The lookup goes from the host to its server definition and then to its running
            // group; a missing link at either step fails the operation.
            ServerDefinition definition = session.GetServerDefinition(targetHost);
            if (definition == null)
            {
                Error.Log("server definition is not found.");
                this.ThrowFailOperationException(string.Format("server definition is not found (vm={0}).", targetHost.Name));
            }

            ServerGroup runningGroup = session.GetRunningGroup(definition);
            if (runningGroup == null)
            {
                string message = "running group is not found.";
                Trace.Log(message);
                this.ThrowFailOperationException(message);
            }

            return runningGroup;
        }
    }
}
