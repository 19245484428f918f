/*
 * Builds and runs a job that distributes software to a set of machines. When a scenario collection
 * is given it is used for every machine; when it is null or empty, the isForce flag is passed
 * instead. The constructor stores the machine IDs, scenarios and force flag in ParameterList.
 * GetActionOrder reads them back, checks the Multiplicity and RunningInterval limits, filters the
 * machines in one transaction and creates one numbered action per remaining machine. Skipped
 * machine names build up in a comma-separated field, which is used as the exception text when no
 * action is left, or otherwise as an information log entry. InvokeImpl applies the limits to the
 * job and runs it, and GetResult returns the job ID or, in synchronous mode, rethrows the first
 * action's exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Implements of distribute software to machines API.
    /// Distribute software to machines by policy-action.
    /// </summary>
    internal class DistributeSoftwareToMachines : JobOperation<string>
    {
        /// <summary>
        /// ParameterList keys shared by the constructor and GetActionOrder; the value stored under
        /// the scenario key may be null.
        /// </summary>
        private const string machineIdsParamKey = "machineIds";
        private const string scenarioParamKey = "scenarioList";
        private const string forceParamKey = "isForce";

        /// <summary>
        /// May be null; GetActionOrder then uses an empty dictionary, so both limits stay 0.
        /// </summary>
        private Dictionary<string, int> information;

        private string apiName;
        /// <summary>
        /// Set by GetActionOrder and copied to the job in InvokeImpl.
        /// </summary>
        private int threadCountLimit = 0;
        private int actionInterval = 0;

        /// <summary>
        /// The authority of API.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }
        /// <summary>
        /// Name of API.
        /// </summary>
        protected override string Name
        {
            get { return apiName; }
        }
        

        /// <summary>
        /// Comma-separated names of machines that got no action; this class only ever appends to
        /// it.
        /// </summary>
        private string noOperationMachine = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributeSoftwareToMachines"/> class.
        /// </summary>
        /// <param name="machineIds">A collection of GUID of the target machine.</param>
        /// <param name="scenarioCollect">Scenarios to be distributed to the machine.</param>
        /// <param name="isForce">Indicates whether to ignore the condition of the scenario.</param>
        /// <param name="info">Infomation for Multiplicity and Runnning interval</param>
        public DistributeSoftwareToMachines(
            IEnumerable<Guid> machineIds, Model.ScenarioCollection scenarioCollect, bool isForce,
            Dictionary<string, int> info)
        {
            ParameterList[machineIdsParamKey] = machineIds;
            ParameterList[scenarioParamKey] = scenarioCollect;
            ParameterList[forceParamKey] = isForce;
            information = info;
            this.apiName = Utility.GetMethodName(2);


        }

        /// <summary>
        /// Gets the action order for job execution.
        /// </summary>
        /// <returns>ActionOrder array.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // Cast back from ParameterList, so the value the constructor stored must still be an
            // IEnumerable<Guid>.
            IEnumerable<Guid> machineIds = (IEnumerable<Guid>)ParameterList[machineIdsParamKey];

            // Setting information value is initialized if null.
            if (this.information == null)
            {
                this.information = new Dictionary<string, int>();
            }
            Model.ScenarioCollection scenarioCollect = (Model.ScenarioCollection)ParameterList[scenarioParamKey];
            // Unboxed from ParameterList; it is passed on only when no scenarios are given (see
            // the order choice below).
            bool isForce = (bool)ParameterList[forceParamKey];
            DLevel debugLevel = DLevel.Job;
            threadCountLimit = 0;
            actionInterval = 0;

            // Multiplicity must be from 1 to 100; the invalid value itself, e.g. 150, goes into
            // the message.
            if (this.information.ContainsKey("Multiplicity"))
            {
                threadCountLimit = this.information["Multiplicity"];
                if (threadCountLimit <= 0 || threadCountLimit > 100)
                {
                    throw new ArgumentException(
                        String.Format(
                            Resource.ArgumentExceptionMessageInputDataIsInvalid,
                            threadCountLimit));
                }
            }

            // RunningInterval must be from 0 to 99999; for example 100000 throws, with that number
            // in the message.
            if (this.information.ContainsKey("RunningInterval"))
            {
                actionInterval = this.information["RunningInterval"];
                if (actionInterval < 0 || actionInterval > 99999)
                {
                    throw new ArgumentException(
                        String.Format(
                            Resource.ArgumentExceptionMessageInputDataIsInvalid,
                            actionInterval));
                }
            }

            Logger.DebugLogging(debugLevel, "Multiplicity is            : " + threadCountLimit.ToString());
            Logger.DebugLogging(debugLevel, "RunningInterval is         : " + actionInterval.ToString());

            Logger.DebugLogging(debugLevel, "force is                   : " + isForce.ToString());

            int policyOrder = 0;

            List<ActionOrder> actions = new List<ActionOrder>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();

                List<Model.Machine> machines = new List<Model.Machine>();

                // Creates ActionOrders for distributing software to machines.
                foreach (Model.Machine machine in machineDao.Enumerate(machineIds))
                {

                    // Machine status is running or the specified backup image. 
                    // If scenarioList == null, the machine must be running.
                    if (scenarioCollect == null &&  machine.RunningStatus != RunningStatus.Running)
                    {
                        // With no scenario collection, only machines whose RunningStatus is
                        // Running are kept; when a collection is given, every machine found passes
                        // this test.
                        SetNoOperationMachineName(machine.Name);
                        continue;
                    }

                    // Called for each machine that passed the status test, within the same
                    // transaction, before it is added.
                    MachineUtility.CheckExistLogicalMachine(session, machine);

                    machines.Add(machine);
                }

                // Logs the description of backup image scenarios.
                string descript;
                // Used for logging only: for each scenario with the BackupImage flag set, the
                // BackupDescription extended parameter is written to the debug log.
                if (scenarioCollect != null)
                {
                    foreach (Model.Scenario scenario in scenarioCollect)
                    {
                        if ((scenario.Type & ScenarioType.BackupImage) != 0)
                        {
                            descript = "";
                            scenario.ExtendedParameters.TryGetValue(Model.ScenarioExtendedParametersKey.BackupDescription, out descript);
                            Logger.DebugLogging(DLevel.ProgramFlow, "Description=" + descript);
                        }
                    }
                }

                foreach (Model.Machine machine in machines)
                {
                    Logger.DebugLogging(DLevel.ProgramFlow,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "ActionOrder.DistributeSoftwareToMachine: {0}",
                            machine.Name));
                    // A null or empty collection selects the order that takes isForce; otherwise
                    // the same collection is given to every machine and isForce is not passed.
                    ActionOrder order = ((scenarioCollect == null || scenarioCollect.Count == 0) ?
                                ActionOrder.DistributeSoftwareToMachineOrder(Guid.Empty, policyOrder, machine, isForce) :
                                ActionOrder.DistributeSoftwareToMachineWithScenarioOrder(Guid.Empty, policyOrder, machine, scenarioCollect));

                    // Each order is evaluated once when the agent is normal; order numbers run 0,
                    // 1, 2 in list order, and the description gains the machine name in
                    // parentheses.
                    order.Condition =PolicyActionCondition.EvaluateOnceWhenAgentIsNormal.ToString();
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    policyOrder++;
                    actions.Add(order);
                }
            }

            // If every machine was skipped or none was found, nothing runs and the skipped names
            // become the exception text.
            if (actions.Count == 0)
            {
                Logger.DebugLogging(DLevel.ProgramFlow, "Target == null");
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionNotAction,
                    noOperationMachine));
            }

            return actions.ToArray();
        }

        /// <summary>
        /// Joins names with ", ": "A", then "A, B".
        /// </summary>
        private void SetNoOperationMachineName(string addName)
        {
            if (string.IsNullOrEmpty(this.noOperationMachine))
            {
                this.noOperationMachine += addName;
            }
            else
            {
                this.noOperationMachine = this.noOperationMachine + ", " + addName;
            }
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <returns>Job identifier.</returns>
        protected override string InvokeImpl()
        {
            EventBase[] events = new EventBase[] { EventData };
            // GetActionOrder must run before the limits are copied to the job below, because it is
            // the step that sets them.
            Job job = new Job(events, GetActionOrder());

            if (!string.IsNullOrEmpty(noOperationMachine))
            {
                // When some machines were skipped but others still run, the skipped machines are
                // logged at normal termination level.
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.NormalTermination, string.Format(CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionNotAction,
                    noOperationMachine));
            }
            OutputInformationLog();
            job.ThreadCountLimit = this.threadCountLimit;
            job.ActionInterval = this.actionInterval;
            job.ActionIntervalDisableTime = null;
            job.DoJob(IsSync);

            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.ProgramFlow, "JobId : " + job.JobId);
            }
            return this.GetResult(job);

        }

        /// <summary>
        /// Gets API calling result.
        /// You can override this to format result.
        /// </summary>
        /// <param name="job">Job instance.</param>
        /// <returns>Job ID.</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode the first action frame's exception, if there is one, is
            // rethrown; the other frames are not inspected.
            if (IsSync
                && job.GetActionFrame().Length > 0)
            {
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }
            return job.JobId;
        }
    }
}
