/*
 * Holds the state and helpers for deploying to the running machines of a server group and its
 * subgroups. The constructor registers the ServerGroup, Option and Scenario parameters and a
 * DeepRead lock on the group. EnumLogicalServer flattens the group tree with the recursive
 * EnumerateSubGroup and collects the running machines. SetPvmStatus sets one machine's execute
 * status by running a SetStatus part. Cancel forwards cancellation to the child
 * SysDeploymentServer parts held in Dep.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// OSInstallServer
    /// </summary>
    public class SysDeploymentServerGroupAll : PartBase
    {
        /// <summary>
        /// The delegate which carries out invoke of OSModificationServer
        /// </summary>
        private delegate void invokeDelegate();

        /// <summary>Parameter key name of ServerGroup</summary>
        private const string SERVERGROUP = "ServerGroup";

        /// <summary>Machine to install</summary>
        private const string MACHINE = "Machine";

        /// <summary>Parameter key name of ServerDefinition</summary>
        private const string SERVERDEFINITION = "ServerDefinition";

        /// <summary>All-server OS installation Option</summary>
        private const string OPTION = "Option";

        /// <summary>Parameter key name of CONFIG FILE</summary>
        private const string SCENARIO = "Scenario";

        /// <summary>kick delyment</summary>
        private const string DEPLOYLINE = "DeployLine";

        /// <summary>Sysdeploy File Type</summary>
        private const string DEPLOYKIND = "DeployKind";

        /// <summary>image data flag</summary>
        private const string ISOSIMAGE = "IsOSImage";

        /// <summary>check data lun</summary>
        private const string ISDATALUNEXIST = "IsDataLunExist";

        /// <summary>Set the target number of virtual machines.</summary>
        private int InstallCount;

        /// <summary>Set the completion number.</summary>
        private int CompleteCount;

        /// <summary>
        /// Both arrays start empty rather than null, so Cancel can loop over Dep before any child
        /// exists.
        /// </summary>
        private invokeDelegate[] myDelegate = new invokeDelegate[0];
        private SysDeploymentServer[] Dep = new SysDeploymentServer[0];

        /// <summary>
        /// Constructor
        /// </summary>
        public SysDeploymentServerGroupAll()
            : base()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.SysDeploymentServerGroupAll_PartsDescription;
            // Only three keys are registered, although the class defines more key constants.
            // MACHINE is used as a key in SetPvmStatus.
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        OPTION, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(
                        SCENARIO, typeof(ScenarioCollection)));
            // The group key gets a DeepRead lock, which fits the walk over the whole subgroup
            // tree.
            LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.DeepRead, true);
            this.Weight = 10;
        }

        /// <summary>
        /// The cancellation method in an SysDeploymentServerGroupAll parts.
        /// </summary>
        public override void Cancel()
        {
            // base.Cancel runs first. Each non-null child then gets Cancel, which
            // SysDeploymentServer forwards to its SysDeploymentServerByManager.
            base.Cancel();

            // SysDeploymentServer cancel execute
            foreach (SysDeploymentServer target in Dep)
            {
                if (target != null)
                {
                    // Request cancel
                    target.Cancel();
                }
            }
        }

        /// <summary>
        /// SetPvmStatus
        /// </summary>
        /// <param name="machine"><see cref="Machine"/></param>
        /// <param name="status"><see cref="ExecuteStatus"/></param>
        /// <returns>Machine</returns>
        private Machine SetPvmStatus(Machine machine, ExecuteStatus status)
        {
            // A DataAccessException or ArgumentException raised while building or running
            // SetStatus gives a null result instead of propagating. Any other exception reaches
            // the caller.
            try
            {
                // SetStatus receives Machines as null, the single machine under the Machine key,
                // Mode "ExecuteStatus" and the status as its enum member name from ToString.
                Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
                paramsDictionary.Add("Machines", null);
                paramsDictionary.Add(MACHINE, machine);
                paramsDictionary.Add("Mode", "ExecuteStatus");
                paramsDictionary.Add("Status", status.ToString());

                SetStatus invokeObject = new SetStatus();
                invokeObject.SetPartsParameter(this.JobId, this.stage, paramsDictionary);
                // The handler is attached before Invoke so that log targets raised during Invoke
                // reach this part.
                invokeObject.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);
                invokeObject.Invoke();
                // The machine is read back from SetStatus's parameters after Invoke. The result is
                // null when that entry is not a Machine.
                machine = invokeObject.PartsParameters[MACHINE] as Machine;
                return machine;
            }
            catch (DataAccessException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// EnumLogicalServer
        /// </summary>
        /// <param name="serverGroup"><see cref="ServerGroup"/></param>
        /// <param name="machineList">list of machine</param>
        /// <returns>false:exception has occurred, otherwise true.</returns>
        private bool EnumLogicalServer(ServerGroup serverGroup, List<Machine> machineList)
        {
            try
            {
                // Subgroups are collected first and the root group is appended last, so the root's
                // running machines come after those of every subgroup.
                ServerGroupCollection serverGroupList = new ServerGroupCollection();
                this.EnumerateSubGroup(serverGroup, serverGroupList);
                serverGroupList.Add(serverGroup);

                foreach (ServerGroup subGroup in serverGroupList)
                {
                    // Only running machines are added. The list is appended to, never cleared, so
                    // on a caught exception it may already hold machines from earlier groups while
                    // false is returned.
                    foreach (Machine tgtMachine in ZenvoNor.DataAccess.Machine.EnumerateRunning(subGroup))
                    {
                        machineList.Add(tgtMachine);
                    }
                }
            }
            catch (DataAccessException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// EnumerateSubGroup
        /// </summary>
        /// <param name="group"><see cref="ServerGroup"/></param>
        /// <param name="list"><see cref="ServerGroupCollection"/></param>
        private void EnumerateSubGroup(ServerGroup group, ServerGroupCollection list)
        {
            // Each child is added and then recursed into before its next sibling, giving
            // pre-order. For root A with children B (which has child D) and C, the list becomes B,
            // D, C.
            ServerGroupCollection groups = ZenvoNor.DataAccess.ServerGroup.Enumerate(group);
            foreach (ServerGroup element in groups)
            {
                list.Add(element);
                this.EnumerateSubGroup(element, list);
            }
        }

        /// <summary>
        /// UpdateDescriptionWithLevel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            MessageEventArgs e2 = args as MessageEventArgs;

            if (e2 == null)
            {
                return;
            }

            // Events whose args are not MessageEventArgs, or whose sender is not a PartBase, are
            // ignored. Otherwise the message is forwarded with the original sender.
            PartBase parts = sender as PartBase;

            if (parts == null)
            {
                return;
            }

            this.StatusDescriptionWithLevel(sender, e2);
        }
    }
}
