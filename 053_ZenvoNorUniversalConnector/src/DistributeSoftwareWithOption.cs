/*
 * Builds and runs a job that distributes chosen software to machines, first writing each
 * software's command options into its scenario. InvokeImpl must call CreateScenarioList before
 * GetActionOrder. CreateScenarioList reads the scenario for each software ID in its own
 * transaction. For application and update scenarios it copies the IsReflectResult flag and the
 * non-empty command options into the extended parameters, and it stores the finished collection
 * under "scenarioList". GetActionOrder then checks the Multiplicity and RunningInterval limits,
 * keeps machines in a second transaction and makes one numbered action per machine using that
 * collection. Skipped machine names are gathered for the exception text or an information log
 * entry, and GetResult returns the job ID or, in synchronous mode, rethrows the first action's
 * exception.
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
    /// Distribute software to machines with software image API.
    /// </summary>
    internal class DistributeSoftwareWithOption : JobOperation<string>
    {
        /// <summary>
        /// Optional limits keyed by "Multiplicity" and "RunningInterval"; null is replaced by an
        /// empty dictionary in GetActionOrder.
        /// </summary>
        private Dictionary<string, int> information;

        private string apiName;
        /// <summary>
        /// Set by GetActionOrder and copied to the job in InvokeImpl; stays 0 when the key is
        /// absent.
        /// </summary>
        private int threadCountLimit = 0;
        /// <summary>
        /// Set by GetActionOrder and copied to the job in InvokeImpl; stays 0 when the key is
        /// absent.
        /// </summary>
        private int actionInterval = 0;

        private const string machineIdsParamKey = "machineIds";
        /// <summary>
        /// Holds nothing until CreateScenarioList stores the built collection under this key.
        /// </summary>
        private const string scenarioParamKey = "scenarioList";
        /// <summary>
        /// Holds the software-to-option dictionary from the constructor; only CreateScenarioList
        /// reads it.
        /// </summary>
        private const string optionParamKey = "softwareCommandOption";
        /// <summary>
        /// Extended parameter key under which each application or update scenario receives its
        /// IsReflectResult flag as text.
        /// </summary>
        private const string isReflectParamKey = "IsReflectResult";

        /// <summary>
        /// The authority of API.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }
        /// <summary>
        /// Gets a value indicating whether check role permission.
        /// </summary>
        /// <value><c>true</c> if check role permission; otherwise, <c>false</c>.</value>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }
        /// <summary>
        /// Gets the privilege keyword.
        /// </summary>
        protected override string PrivilegeKeyword
        {
            // API specific permission is checked.
            get { return "distributesoftwaretomachinewithsoftware"; }
        }
        /// <summary>
        /// Gets string of operation target ID.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                // Reads the IDs from ParameterList rather than from a field, and builds a new list
                // on each read.
                return new List<Guid>((IEnumerable<Guid>)ParameterList[machineIdsParamKey]);
            }
        }
        /// <summary>
        /// Gets string of operation target resource type.
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get
            {
                return ElementType.Machine;
            }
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
        /// Initializes a new instance of the <see cref="DistributeSoftwareWithOption"/> class.
        /// </summary>
        /// <param name="machineIds">A collection of GUID of the target machine.</param>
        /// <param name="softwareAndOption">Software IDs and their command options.</param>
        /// <param name="info">Infomation for Multiplicity and Runnning interval</param>
        public DistributeSoftwareWithOption(
            IEnumerable<Guid> machineIds,
            Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption,
            Dictionary<string, int> info)
        {
            ParameterList[machineIdsParamKey] = machineIds;
            // SoftwareAndOrder case, Set to scenarioList after that options are reflected. 
            ParameterList[optionParamKey] = softwareAndOption;
            this.information = info;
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
            // On the InvokeImpl path this is the collection CreateScenarioList built, which may be
            // empty.
            Model.ScenarioCollection scenarioCollect = (Model.ScenarioCollection)ParameterList[scenarioParamKey];
            DLevel debugLevel = DLevel.Job;
            threadCountLimit = 0;
            actionInterval = 0;

            // Multiplicity must be from 1 to 100; for example 0 throws, with that value in the
            // message.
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

            // RunningInterval must be from 0 to 99999; for example -5 throws, with that value in
            // the message.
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
                    if (scenarioCollect == null && machine.RunningStatus != RunningStatus.Running)
                    {
                        // Machines skipped by the status test are named in noOperationMachine and
                        // get no action.
                        SetNoOperationMachineName(machine.Name);
                        continue;
                    }

                    // Called for each kept machine, within the same transaction, before it is
                    // added to the list.
                    MachineUtility.CheckExistLogicalMachine(session, machine);

                    machines.Add(machine);
                }

                foreach (Model.Machine machine in machines)
                {
                    Logger.DebugLogging(DLevel.ProgramFlow,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "ActionOrder.DistributeSoftwareToMachineWithScenarioOrder: {0}",
                            machine.Name));

                    // Every machine gets the same scenario collection; order numbers run 0, 1, 2
                    // in list order, each order is evaluated once when the agent is normal and is
                    // labelled with the machine name.
                    ActionOrder order = ActionOrder.DistributeSoftwareToMachineWithScenarioOrder(Guid.Empty, policyOrder, machine, scenarioCollect);
                    order.Condition = PolicyActionCondition.EvaluateOnceWhenAgentIsNormal.ToString();
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    policyOrder++;
                    actions.Add(order);
                }

            }

            // If every machine was skipped or none was found, the skipped names become the
            // exception text and no job is built.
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
            Logger.DebugLogging(DLevel.ProgramFlow, "DistributeSiftwareWithOption : IN");

            // Create scenario list.
            CreateScenarioList();

            // Must come after CreateScenarioList, whose stored collection GetActionOrder reads,
            // and before the limit assignments, which GetActionOrder fills.
            Job job = new Job(events, GetActionOrder());

            // When some machines were skipped but others still run, the skipped ones are logged at
            // normal termination level.
            if (!string.IsNullOrEmpty(noOperationMachine))
            {
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.NormalTermination, string.Format(CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionNotAction,
                    noOperationMachine));
            }
            OutputInformationLog();
            job.ThreadCountLimit = this.threadCountLimit;
            job.ActionInterval = this.actionInterval;
            job.ActionIntervalDisableTime = null;
            // The same IsSync flag is checked again in GetResult before the action frames are
            // read.
            job.DoJob(IsSync);

            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.ProgramFlow, "JobId : " + job.JobId);
            }
            Logger.DebugLogging(DLevel.ProgramFlow, "DistributeSiftwareWithOption : OUT");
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
            // rethrown; otherwise the job ID is returned.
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

        /// <summary>
        /// Reads the scenario of software.
        /// </summary>
        /// <param name="session">Transaction (instance of Transaction).</param>
        /// <param name="softwareId">Id of software (GUID).</param>
        /// <returns>Scenario (Scenario instance).</returns>
        private Model.Scenario GetScenario(Transaction session, Guid softwareId)
        {
            // Reads the scenario whose ID equals the software ID; a null result stops the whole
            // build with a software-not-found error.
            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
            Model.Scenario scenario = scenarioDao.Read(softwareId);
            if (scenario == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
            }
            return scenario;
        }

        /// <summary>
        /// create scenario list
        /// </summary>
        private void CreateScenarioList()
        {
            // A null dictionary is reported as software not found; an empty one produces an empty
            // collection.
            Dictionary<Guid, SoftwareCommandOptionDetail> optionlist = (Dictionary<Guid, SoftwareCommandOptionDetail>)ParameterList[optionParamKey];
            if (optionlist == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
            }

            Model.ScenarioCollection scenarioCollection = new Model.ScenarioCollection();
            // This transaction is separate from the one GetActionOrder opens later.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                foreach (Guid softwareId in optionlist.Keys)
                {
                    Model.Scenario scenario = GetScenario(session, softwareId);
                    // Only application or update scenarios get options; other scenarios, such as
                    // backup images, are added unchanged.
                    if (IsApplicationOrUpdate(scenario))
                    {
                        SoftwareCommandOptionDetail value = optionlist[softwareId];
                        // Stored as the bool's text, i.e. "True" or "False".
                        scenario.ExtendedParameters[isReflectParamKey] = value.IsReflectResult.ToString();
                        foreach (SoftwareImageDetail sw in value.SoftwareImageDetailList)
                        {
                            // Null or empty command options are skipped, so any value already
                            // under that name is kept; otherwise the software image name is the
                            // key.
                            if (sw.CommandOption != null && sw.CommandOption != string.Empty)
                            {
                                scenario.ExtendedParameters[sw.Name] = sw.CommandOption;
                            }
                        }
                    }
                    // Every scenario is added, one for each key of the option dictionary, whether
                    // or not it received options.
                    scenarioCollection.Add(scenario);
                }
            }
            // Replaces any earlier value, so a later GetActionOrder sees this collection.
            ParameterList[scenarioParamKey] = scenarioCollection;
        }

        /// <summary>
        /// Determines whether a scenario is an application or update.
        /// </summary>
        /// <param name="scenario">Scenario (instance of Scenario).</param>
        /// <returns>isApplicationOrUpdate (true or false)</returns>
        private bool IsApplicationOrUpdate(Model.Scenario scenario)
        {
            // Tests the flag bits, so a type that combines ApplicationImage or UpdateImage with
            // other flags still counts.
            bool isApplicationOrUpdate = false;
            if ((scenario.Type & ScenarioType.ApplicationImage) != 0 ||
                (scenario.Type & ScenarioType.UpdateImage) != 0)
            {
                isApplicationOrUpdate = true;
            }
            return isApplicationOrUpdate;
        }
    }
}
