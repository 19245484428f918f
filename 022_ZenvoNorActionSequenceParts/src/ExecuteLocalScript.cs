/*
 * Runs one local-script scenario, chosen by name, against a machine as an action-sequence part.
 * The constructor declares the parameters and event numbers; Invoke requires only the scenario
 * name, takes the first scenario whose name matches and whose type carries the LocalScript flag,
 * and fails with a status error if there is none. After a cancel check the scenario is wrapped in
 * a SoftwareDetail, a custom profile is fetched when a server definition was given, and a provider
 * RunScenario operation is created and invoked. Each outcome writes an event log entry; failures
 * are logged and rethrown, and success sets an end status description.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.PlugInUtility;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    using Scenario = ZenvoNor.Model.Scenario;
    /// <summary>
    /// Enumerates the ExecuteLocalScript.<br />
    /// ExecuteLocalScript.
    /// </summary>
    [AccessibleAttribute]
    public class ExecuteLocalScript : PartBase
    {
        /// <summary>
        /// Sets the key of ServerGroup<br />.
        /// </summary>
        private const string SERVERGROUP = "ServerGroup";

        /// <summary>
        /// Sets the key of Machine<br />.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// Sets the key of ServerDefinition<br />.
        /// </summary>
        private const string SERVERDEFINITION = "ServerDefinition";

        /// <summary>
        /// Sets the key of Scenario<br />.
        /// </summary>
        private const string SCENARIO = "Scenario";

        /// <summary>
        /// Sets the key of Option<br />.
        /// </summary>
        private const string OPTION = "Option";

        /// <summary>
        /// Sets the key of Deployline<br />.
        /// </summary>
        private const string DEPLOYLINE = "DeployLine";

        /// <summary>
        /// Sets the key of DeployKind<br />.
        /// </summary>
        private const string DEPLOYKIND = "DeployKind";

        /// <summary>
        /// Initializes a new instance of the ExecuteLocalScript class. <br />
        /// Constructor
        /// </summary>
        public ExecuteLocalScript()
        {
            this.PartsDescription = Resource.ExecuteLocalScript_PartsDescription;
            
            // Describes the four parameters for display; Invoke enforces only Scenario, so the
            // other three may be absent.
            this.PartsParamsDescription.Add(ExecuteLocalScript.MACHINE, new ParamsDescription(Resource.ExecuteLocalScript_Machine, true));
            this.PartsParamsDescription.Add(ExecuteLocalScript.SERVERGROUP, new ParamsDescription(Resource.ExecuteLocalScript_ServerGroup, true));
            this.PartsParamsDescription.Add(ExecuteLocalScript.SERVERDEFINITION, new ParamsDescription(Resource.ExecuteLocalScript_ServerDefinition, true));
            this.PartsParamsDescription.Add(ExecuteLocalScript.SCENARIO, new ParamsDescription(Resource.ExecuteLocalScript_Scenario));
            
            // Declares each parameter key with its expected type; a value of another type reads as
            // null in Invoke.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ExecuteLocalScript.SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ExecuteLocalScript.MACHINE, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ExecuteLocalScript.SERVERDEFINITION, typeof(ZenvoNor.Model.ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ExecuteLocalScript.SCENARIO, typeof(string)));
            
            // Sets the event numbers this part uses for start, end, cancel and error.
            this.EventStart = 3156;
            this.EventEnd = 3157;
            this.EventCancel = 3158;
            this.EventError = 3159;
        }

        /// <summary>
        /// Invoke a method. <br />
        /// Start a method.
        /// </summary>
        public override void Invoke()
        {
            // A missing machine is replaced by a new empty Machine rather than rejected, so the
            // event log text still has a machine to name and the provider receives that empty
            // object.
            ZenvoNor.Model.Machine machine = this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (machine == null)
            {
                machine = new ZenvoNor.Model.Machine();
            }

            // Server group and server definition are not checked and may be null; a null server
            // definition only skips the custom profile lookup.
            ZenvoNor.Model.ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;

            ZenvoNor.Model.ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ZenvoNor.Model.ServerDefinition;

            string scenarioName = this.PartsParams[SCENARIO] as string;
            if (string.IsNullOrEmpty(scenarioName))
            {
                this.ThrowArgumentNullException(SCENARIO);
            }

            // Scans all scenarios in enumeration order and keeps at most one: the first whose name
            // equals scenarioName exactly and whose Type includes LocalScript. For example, with
            // two scenarios named A, the first of another type and the second a local script, the
            // first only writes a trace line and the second is selected.
            ScenarioCollection allScenario = DataAccessBase<Scenario, ScenarioCollection>.Enumerate();
            ScenarioCollection selectScenarios = new ScenarioCollection();
            foreach (Scenario scenario in allScenario)
            {
                if (scenarioName == scenario.Name)
                {
                    if ((scenario.Type & ScenarioType.LocalScript) == ScenarioType.LocalScript)
                    {
                        selectScenarios.Add(scenario);
                        break;
                    }
                    else
                    {
                        PartsLog.Logger(DLevel.Trace, "Name is match,but ScenarioType is not LocalScript.");
                    }
                }
            }

            // No match by name and type ends the part with a failure status before any provider
            // work.
            if (selectScenarios.Count <= 0)
            {
                this.ThrowFailStatusException(Resource.ExecuteLocalScript_NotFound);
            }

            // Cancellation is checked once, before the operation is created; no further cancel
            // check is made here between scenarios.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            // One ProviderOperation is shared by every scenario run below.
            ProviderOperation operation = new ProviderOperation(this, false, true);
            List<SoftwareDetail> softwareList = new List<SoftwareDetail>();
            SoftwareDetail software;
            foreach (Scenario scenario in selectScenarios)
            {
                software = new SoftwareDetail(scenario);
                softwareList.Add(software);
            }

            ZenvoNor.Model.CustomProfile customProfile = null;

            // The profile is looked up with a null first argument and the server definition;
            // without a definition customProfile stays null and is passed on as null.
            if (serverDefinition != null)
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.CustomProfile dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
                    customProfile = dao.GetCustomProfile(null, serverDefinition);
                }
            }

            // Since selection keeps at most one scenario, this loop runs at most once per call.
            foreach (SoftwareDetail renameProcess in softwareList)
            {
                try
                {
                    // A null operation from the factory is turned into a not-supported failure.
                    this.Operation = ZenvoNor.Provider.OperationFactory.RunScenario(machine, renameProcess, customProfile, serverGroup);
                    if (this.Operation == null)
                    {
                        this.ThrowNotSupportedException(Resource.RunScenario_NotSupport);
                    }

                    // The stored Operation is run through the shared ProviderOperation as an
                    // IRunScenario; the information event is written only after it returns.
                    operation.InvokeOperation<ZenvoNor.Provider.IRunScenario>((ZenvoNor.Provider.IRunScenario)
                                                                             this.Operation);

                    PartsLog.PutEventLog(
                       string.Format(ZenvoNor.ActionSequence.Resource.EventLog_2502_Info_SysDeploymentServer,
                                                machine.Name, renameProcess.Name),
                       EventLogEntryType.Information,
                       EventLogId.SPROV_PART_SYS_DEPLOYMENTSERVER_INFO_2502);
                }
                catch (NotSupportedException)
                {
                    // Not-supported and cancel failures write only the error event before
                    // rethrowing, without the status description the general handler adds.
                    PartsLog.PutEventLog(
                       string.Format(ZenvoNor.ActionSequence.Resource.EventLog_2501_Error_SysDeploymentServer,
                                                machine.Name, renameProcess.Name),
                       EventLogEntryType.Error,
                       EventLogId.SPROV_PART_SYS_DEPLOYMENTSERVER_ERROR_2501);
                    throw;
                }
                catch (CancelException)
                {
                    PartsLog.PutEventLog(
                       string.Format(ZenvoNor.ActionSequence.Resource.EventLog_2501_Error_SysDeploymentServer,
                                                machine.Name, renameProcess.Name),
                       EventLogEntryType.Error,
                       EventLogId.SPROV_PART_SYS_DEPLOYMENTSERVER_ERROR_2501);
                    throw;
                }
                catch (global::System.Exception exception)
                {
                    // Any other failure first reports a failed-distribution status with the
                    // scenario's name and managed name, then writes the error event, logs the
                    // exception type and message, and rethrows.
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                        string.Format(global::System.Globalization.CultureInfo.InvariantCulture, 
                             ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_FailDistribute, 
                             renameProcess.Name, renameProcess.ManagedName), EventHistoryLevel.TypeUnKnown, this.Progress));
                    PartsLog.PutEventLog(
                        string.Format(ZenvoNor.ActionSequence.Resource.EventLog_2501_Error_SysDeploymentServer,
                                machine.Name, renameProcess.Name),
                        EventLogEntryType.Error,
                        EventLogId.SPROV_PART_SYS_DEPLOYMENTSERVER_ERROR_2501);
                    this.Logger(DLevel.Error, exception.GetType().Name);
                    this.Logger(DLevel.Error, exception.Message);
                    throw;
                }

                // Reached only when the run and its event log succeeded; the status description
                // reports the end of distribution for this scenario.
                this.StatusDescription = string.Format(global::System.Globalization.CultureInfo.InvariantCulture, 
                    ZenvoNor.ActionSequence.Resource.SysDeploymentServer_StatusDescription_EndDistribute, 
                    renameProcess.Name, renameProcess.ManagedName);
            }
        }
    }
}
