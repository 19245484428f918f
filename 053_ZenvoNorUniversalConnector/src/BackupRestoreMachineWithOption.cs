/*
 * Builds and runs a job that backs up or restores a set of machines, using each machine's own
 * scenario setting for the chosen scenario point. The constructor only stores its inputs.
 * InvokeImpl calls GetActionOrder, which checks the Multiplicity and RunningInterval limits and
 * keeps them in fields. In one transaction it then reads the machines and their scenario settings,
 * writes the option values into each scenario and makes one numbered action per machine. Skipped
 * machines are gathered into a comma-separated name list, which becomes the exception text when no
 * action is left, or otherwise an information log entry. GetResult returns the job ID, or in
 * synchronous mode rethrows the first action's exception.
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
    internal class BackupRestoreMachineWithOption : JobOperation<string>
    {
        /// <summary>
        /// Decides which scenario setting is read for each machine, and whether option values go
        /// into the backup description or the backup image name.
        /// </summary>
        private ScenarioPoint scenarioSettingPoint;
        /// <summary>
        /// Optional limits keyed by "Multiplicity" and "RunningInterval"; when null, GetActionOrder
        /// replaces it with an empty dictionary, so both limits stay 0.
        /// </summary>
        private Dictionary<string, int> information;
        /// <summary>
        /// Kept both here and in ParameterList under "machineIds".
        /// </summary>
        private IEnumerable<Guid> machineIds;
        /// <summary>
        /// Only the values of this dictionary are used; its keys are ignored.
        /// </summary>
        private Dictionary<string, string> backupOption;

        private string apiName;
        /// <summary>
        /// Filled by GetActionOrder and copied to the job in InvokeImpl; stays 0 when the
        /// "Multiplicity" key is absent.
        /// </summary>
        private int threadCountLimit = 0;
        /// <summary>
        /// Filled by GetActionOrder and copied to the job in InvokeImpl; stays 0 when the
        /// "RunningInterval" key is absent.
        /// </summary>
        private int actionInterval = 0;

        private const string machineIdsParamKey = "machineIds";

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
        /// Gets a value indicating whether check role permission.
        /// </summary>
        /// <value><c>true</c> if check role permission; otherwise, <c>false</c>.</value>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }
        /// <summary>
        /// Gets string of operation target ID.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                // Builds a new list from the stored sequence on every read, so callers can change
                // the returned list without touching the field.
                return new List<Guid>(machineIds);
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
        /// Comma-separated names of machines that got no action because they are not managed or
        /// have no scenarios; this class only ever appends to it.
        /// </summary>
        private string noOperationMachine = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupRestoreMachineWithOption"/> class.
        /// </summary>
        /// <param name="scenarioPoint">Scenario point.</param>
        /// <param name="machineIds">A collection of GUID of the target machine.</param>
        /// <param name="info">Infomation for Multiplicity and Runnning interval.</param>
        /// <param name="option">Backup or restore option.</param>
        public BackupRestoreMachineWithOption(
            ScenarioPoint scenarioPoint,
            IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> option)
        {
            ParameterList[machineIdsParamKey] = machineIds;
            this.machineIds = machineIds;
            this.information = info;
            this.scenarioSettingPoint = scenarioPoint;
            this.apiName = Utility.GetMethodName(2);
            this.backupOption = option;
        }

        /// <summary>
        /// Gets the action order for job execution.
        /// </summary>
        /// <returns>ActionOrder array.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // Copies the IDs into a list before the database enumeration below.
            List<Guid> machineIds = new List<Guid>(this.machineIds);

            // Setting information value is initialized if null.
            if (this.information == null)
            {
                this.information = new Dictionary<string, int>();
            }

            DLevel debugLevel = DLevel.Job;
            this.threadCountLimit = 0;
            this.actionInterval = 0;

            // Multiplicity must be from 1 to 100 when given; for example 0 or 101 throws, with the
            // key name "Multiplicity" in the message.
            if (this.information.ContainsKey("Multiplicity"))
            {
                this.threadCountLimit = this.information["Multiplicity"];
                if (this.threadCountLimit <= 0 || this.threadCountLimit > 100)
                {
                    throw new ArgumentException(
                        String.Format(
                            global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
                            "Multiplicity"));
                }
            }

            // RunningInterval must be from 0 to 99999 when given; for example -1 throws, with the
            // key name in the message.
            if (this.information.ContainsKey("RunningInterval"))
            {
                this.actionInterval = this.information["RunningInterval"];
                if (this.actionInterval < 0 || this.actionInterval > 99999)
                {
                    throw new ArgumentException(
                        String.Format(
                            global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
                            "RunningInterval"));
                }
            }

            Logger.DebugLogging(debugLevel, "ScenarioPoint is           : " + scenarioSettingPoint.ToString());
            Logger.DebugLogging(debugLevel, "Multiplicity is            : " + this.threadCountLimit.ToString());
            Logger.DebugLogging(debugLevel, "RunningInterval is         : " + this.actionInterval.ToString());

            int policyOrder = 0;

            List<ActionOrder> actions = new List<ActionOrder>();
            // All machine and scenario reads share one transaction, which is disposed before the
            // method returns or throws.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();

                // Maps each kept machine to the scenarios prepared for it; the orders are built
                // from this map after the loop.
                Dictionary<Model.Machine, Model.ScenarioCollection> list = new Dictionary<Model.Machine, Model.ScenarioCollection>();

                // Creates ActionOrders for distributing software to machines.
                foreach (Model.Machine machine in machineDao.Enumerate(machineIds))
                {
                        // A machine whose ManagedStatus is not In is named in noOperationMachine
                        // and gets no action.
                        if (machine.ManagedStatus != ManagedStatus.In)
                        {
                            SetNoOperationMachineName(machine.Name);
                            continue;
                        }

                        // The setting is looked up per machine for the chosen point; a null
                        // setting, a null scenario list or an empty list also skips the machine.
                        Model.ScenarioSetting scenariosetting = scenarioDao.FindScenarioSetting(machine, scenarioSettingPoint);

                        if ((scenariosetting == null) || 
                            (scenariosetting.Scenarios == null) || 
                            (scenariosetting.Scenarios.Count == 0)
                            )
                        {
                            SetNoOperationMachineName(machine.Name);
                            continue;
                        }

                        Model.ScenarioCollection collection = new Model.ScenarioCollection();

                        foreach (Model.Scenario scenario in scenariosetting.Scenarios)
                        {
                            // Only settings with a non-empty SourceId get the extra parameters
                            // from DeploymentUtl, and this happens before the option values are
                            // applied.
                            if (scenariosetting.SourceId != Guid.Empty)
                            {
                                DeploymentUtl.SetScenarioExtendParameters(scenario, scenariosetting.SourceId, scenarioSettingPoint);
                            }

                            // Set image name and description into extendparameters.
                            if (scenarioSettingPoint == ScenarioPoint.Backup)
                            {
                                // Each option value overwrites the same key, so with several
                                // values only the one enumerated last remains; an empty option
                                // dictionary leaves the key unset.
                                foreach (string Description in backupOption.Values)
                                {
                                    scenario.ExtendedParameters[Model.ScenarioExtendedParametersKey.BackupDescription] = Description;
                                }
                            }
                            else
                            if (scenarioSettingPoint == ScenarioPoint.Restore)
                            {
                                // For restore the value goes to the image name key instead; any
                                // other scenario point gets neither key.
                                foreach (string ImageName in backupOption.Values)
                                {
                                    scenario.ExtendedParameters[Model.ScenarioExtendedParametersKey.BackupImageName] = ImageName;
                                }
                            }

                            collection.Add(scenario);
                        }

                        list.Add(machine, collection);
                }

                // Orders are numbered in the order list.Keys yields the machines: the first gets
                // policyOrder 0, the second 1, and so on.
                foreach (Model.Machine machine in list.Keys)
                {
                    Logger.DebugLogging(DLevel.ProgramFlow,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "ActionOrder.BackupRestoreMachine: {0}",
                            machine.Name));

                    ActionOrder order = ActionOrder.DistributeSoftwareToMachineWithScenarioOrder(Guid.Empty, policyOrder, machine, list[machine]);
                    // Every order is evaluated once when the agent is normal, and its description
                    // gains the machine name, e.g. " (web01)" for a machine named web01.
                    order.Condition =PolicyActionCondition.EvaluateOnceWhenAgentIsNormal.ToString();
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    policyOrder++;
                    actions.Add(order);
                }
            }

            // No action means every machine was skipped or none was found; the message then lists
            // the skipped names, which is an empty list if no machine was returned.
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
        /// Joins names with ", ": adding "A" and then "B" gives "A, B".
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
            // GetActionOrder runs here, before the limits are copied to the job, because it is the
            // step that fills threadCountLimit and actionInterval.
            Job job = new Job(events, GetActionOrder());

            // When some machines were skipped but others still got actions, the skipped names are
            // written as an information entry at normal termination level.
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
            // inspected.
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
            // Only in synchronous mode, and only the first action frame is checked; its exception
            // is rethrown to the caller, otherwise the job ID is returned.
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
