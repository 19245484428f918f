/*
 * Runs the deployment scenarios registered for a machine at a given scenario point by handing them
 * to an inner SysDeploymentServer part. Invoke validates the machine, scenario point and deploy
 * line parameters, then resolves the machine's server definition, its running group and that
 * group's parent. It gathers the matching scenarios from those four owners into one collection.
 * The inner part receives this collection with a fixed set of other parameters, and its progress
 * and status events are copied onto this part while it runs; Cancel is passed through to it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// Distribute the software to managed resources (namely server) from 
    /// a utility server. 
    /// <note>
    /// This part makes use of SysDeploymentServer as the inner loop.
    /// </note>
    /// </summary>
    public class DistributeSoftware : PartBase
    {
        /// <summary>
        /// Only Machine, ScenarioPoint and DeployLine are registered as inputs of this part; the
        /// other keys name entries of the parameter dictionary built for the inner part.
        /// </summary>
        private const string MACHINE = "Machine";
        private const string SCENARIOPOINT = "ScenarioPoint";
        private const string SERVERGROUP = "ServerGroup";
        private const string SERVERDEFINITION = "ServerDefinition";
        private const string OPTION = "Option";
        private const string SCENARIO = "Scenario";
        private const string DEPLOYLINE = "DeployLine";
        private const string DEPLOYKIND = "DeployKind";
        private const string ISOSIMAGE = "IsOSImage";
        private const string ISDATALUNEXIST = "IsDataLunExist";

        /// <summary>
        /// Created once in the constructor, so Cancel can reach it whether or not Invoke has
        /// started.
        /// </summary>
        private SysDeploymentServer sysDeploymentServer;

        /// <summary>
        /// Initialize the instance.
        /// </summary>
        public DistributeSoftware()
        {
            // Set the parts descript.
            this.PartsDescription = Resource.DistributeSoftware_PartsDescription;

            // Set the parameter
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            // Both are taken as strings and parsed into enums in Invoke.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIOPOINT, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DEPLOYLINE, typeof(string)));

            //set lock target key
            this.LockTarget.AddLockTargetKey(MACHINE, LockAction.AddAndRemove, true);

            this.sysDeploymentServer = new SysDeploymentServer();
        }

        /// <summary>
        /// Start the operation.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// 1. The type of parameter is different which is described in "Input parameters" section.
        /// 2. A necessary parameter is not input.
        /// </exception>
        /// <exception cref="ZenvoNor.ActionSequence.CancelException">
        /// Cancel request is received from event dispatcher.
        /// </exception>
        public override void Invoke()
        {
            // Get the parameters from PartsParams
            var machine = (this.PartsParams[MACHINE]) as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }
            string point = (this.PartsParams[SCENARIOPOINT]) as string;
            if (string.IsNullOrEmpty(point))
            {
                this.ThrowArgumentNullException(SCENARIOPOINT);
            }
            // Enum.IsDefined with a string matches member names exactly and case-sensitively. A
            // numeric string such as "1", or a name in other casing, is therefore rejected here
            // before Enum.Parse runs.
            if (!Enum.IsDefined(typeof(ScenarioPoint), (this.PartsParams[SCENARIOPOINT]) as string))
            {
                this.ThrowArgumentException(SCENARIOPOINT);
            }
            ScenarioPoint scenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), (this.PartsParams[SCENARIOPOINT]) as string);

            if (!Enum.IsDefined(typeof(ZenvoNor.DataAccess.AS_DEPLOY_LINE), (this.PartsParams[DEPLOYLINE]) as string))
            {
                this.ThrowArgumentException(DEPLOYLINE);
            }
            AS_DEPLOY_LINE deployline = (ZenvoNor.DataAccess.AS_DEPLOY_LINE)
                                                                        Enum.Parse(typeof(ZenvoNor.DataAccess.AS_DEPLOY_LINE),
                                                                                                            (this.PartsParams[DEPLOYLINE]) as string);
            // deploylineUnknown is a defined name, so it passes the check above and has to be
            // rejected separately.
            if (deployline == AS_DEPLOY_LINE.deploylineUnknown)
            {
                this.ThrowFailOperationException(Resource.SysDeploymentServer_deploylineUnknown);
            }

            // The server definition, running group and parent server group must all exist; each
            // one is also a scenario owner queried below.
            var serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            if (serverDef == null)
            {
                this.ThrowFailOperationException(Resource.DistributeSoftware_SrvDefNull);
            }
            var runningGroup = ZenvoNor.DataAccess.ServerGroup.GetRunning(machine);
            if (runningGroup == null)
            {
                this.ThrowFailOperationException(Resource.DistributeSoftware_ModelGroupNull);
            }
            var serverGroup = ZenvoNor.DataAccess.ServerGroup.GetParent(runningGroup);
            if (serverGroup == null)
            {
                this.ThrowFailOperationException(Resource.DistributeSoftware_ServerGroupNull);
            }
            // Cancellation is checked once here, after the lookups and before any scenario is read
            // or the inner part is started.
            if (this.IsCanceled == true)
            {
                this.ThrowCancelException();
            }

            // This collection acts only as a gate: if no scenario is enabled for the machine, the
            // part writes a status description and ends normally.
            ScenarioCollection scenarios = DeploymentUtl.GetEnableDpmScanarioForServer(machine);

            if (0 >= scenarios.Count)
            {
                this.StatusDescription = string.Format(
                    CultureInfo.InvariantCulture,
                    Resource.SysDeploymentServer_noList,
                    machine.Name);
                this.Logger(DLevel.TRACE, "The scenario which can be assigned to an running machine does not exist.");
                return;
            }

            ScenarioCollection scenarioCollection = new ScenarioCollection();

            // Scenarios are appended owner by owner: machine, server definition, running group,
            // then parent group. SetScenarioExtendParameters tags each one with the identifier of
            // the owner it came from and with the scenario point.
            ScenarioCollection machineScenarios = ZenvoNor.DataAccess.Scenario.Enumerate(machine, scenarioPoint);
            foreach (var scenario in machineScenarios)
            {
                DeploymentUtl.SetScenarioExtendParameters(scenario, machine.Identifier, scenarioPoint);
                scenarioCollection.Add(scenario);
            }

            ScenarioCollection definitionScenarios = ZenvoNor.DataAccess.Scenario.Enumerate(serverDef, scenarioPoint);
            foreach (var scenario in definitionScenarios)
            {
                DeploymentUtl.SetScenarioExtendParameters(scenario, serverDef.Identifier, scenarioPoint);
                scenarioCollection.Add(scenario);
            }

            ScenarioCollection serverGroupScenarios = ZenvoNor.DataAccess.Scenario.Enumerate(runningGroup, scenarioPoint);
            foreach (var scenario in serverGroupScenarios)
            {
                DeploymentUtl.SetScenarioExtendParameters(scenario, runningGroup.Identifier, scenarioPoint);
                scenarioCollection.Add(scenario);
            }

            ScenarioCollection rootScenarios = ZenvoNor.DataAccess.Scenario.Enumerate(serverGroup, scenarioPoint);
            foreach (var scenario in rootScenarios)
            {
                DeploymentUtl.SetScenarioExtendParameters(scenario, serverGroup.Identifier, scenarioPoint);
                scenarioCollection.Add(scenario);
            }
            // With no scenario at this point, the part ends without a status message, unlike the
            // earlier empty case.
            if (0 >= scenarioCollection.Count)
            {
                this.Logger(DLevel.TRACE, "deployment list doesn't exist.");
                return;
            }

            // 配備シナリオパラメータ
            Dictionary<string, object> partsParams = new Dictionary<string, object>();
            partsParams.Add(MACHINE, machine);
            // ServerGroup and ServerDefinition are passed as null and Option as false. DeployLine
            // is passed back as its enum name, so it is the same string that was validated.
            partsParams.Add(SERVERGROUP, null);
            partsParams.Add(SERVERDEFINITION, null);
            partsParams.Add(OPTION, false);              // Option
            partsParams.Add(SCENARIO, scenarioCollection);
            partsParams.Add(DEPLOYLINE, deployline.ToString());
            partsParams.Add(DEPLOYKIND, "NOTHING_CONCERNED");
            partsParams.Add(ISOSIMAGE, true);
            partsParams.Add(ISDATALUNEXIST, false);
            /**** Deploy ****/
            this.sysDeploymentServer.SetPartsParameter(this.JobId, this.stage, partsParams);

            // The handlers are attached before the inner Invoke, so every progress and status
            // change it raises during the run is mirrored on this part.
            this.sysDeploymentServer.ProgressEventHandler += new EventHandler(this.UpdateProgress);
            this.sysDeploymentServer.StatusDescriptionEventHandler += new EventHandler(this.UpdateDescription);
            this.sysDeploymentServer.StatusDescriptionWithLevelEventHandler += new EventHandler(this.UpdateDescriptionWithLevel);
            this.sysDeploymentServer.Invoke();
        }

        /// <summary>
        /// Copies the inner part's current progress instead of reading it from the event arguments.
        /// </summary>
        private void UpdateProgress(object sender, EventArgs args)
        {
            this.Progress = this.sysDeploymentServer.Progress;
        }

        private void UpdateDescription(object sender, EventArgs args)
        {
            this.StatusDescription = this.sysDeploymentServer.StatusDescription;
        }

        /// <summary>
        /// Only MessageEventArgs are forwarded, with the inner part kept as sender; any other
        /// argument type is ignored.
        /// </summary>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            var messageArgs = args as ZenvoNor.MessageEventArgs;
            if (messageArgs == null)
            {
                return;
            }
            this.StatusDescriptionWithLevel(sender, messageArgs);
        }

        public override void Cancel()
        {
            // This part's own cancel handling runs first, then the request is passed to the inner
            // part so the running deployment receives it too.
            base.Cancel();
            if (this.sysDeploymentServer != null)
            {
                this.sysDeploymentServer.Cancel();
            }
        }
    }
}
