/*
 * Replaces the machine behind one host of a server group by asking the proxy to take it over. The
 * replacement is either a named machine from the group's pool (-pool), one from the shared pool
 * (-shared), or Guid.Empty when neither option is given. ParseParams accepts exactly two
 * positional parameters, the group path and the host name, plus at most one of the two options
 * with a single value. Invoke finds the group, uses its type to pick the group holding the host
 * definitions, locates the definition by host name and checks that it has a machine in use. It
 * then looks up the optional replacement and calls TakeOverMachine.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.Tools.Machine
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    [Command("replace machine", Help = "COMMANDReplaceMachine", Description = "TargetReplaceMachine")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 4,Options = new string[] { "-pool", "-shared" })]
    class ReplaceMachine : CommandBase
    {
        #region fields
        // Kept as typed for error messages; Invoke re-reads the first parameter and converts '/'
        // to '\' for the query.
        private string serverGroupPath;
        private string hostName;
        // Option key that named the replacement, or null when neither option was given.
        private string optionName;
        private string machineName;
        #endregion

        #region protected method

        protected override bool ParseParams(string[] args)
        {
            //check parameters
            if (this.CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            this.serverGroupPath = this.CommandParams[0];
            this.hostName = this.CommandParams[1];
            // Together with the check above, this accepts exactly two positional parameters; every
            // parse failure reports the same ParameterNumberError.
            if (this.CommandParams.Length >= 3)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            foreach (string key in base.OptionParamTable.Keys)
            {
                switch (key.ToLower())
                {
                    case "-pool":
                    case "-shared":
                        // Each option needs exactly one value, the replacement machine's name, as
                        // in '-pool m5'.
                        if ((OptionParamTable[key].Length == 0) || (OptionParamTable[key].Length >= 2))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                            return false;
                        }
                        // Only one of -pool and -shared may be given; whichever is seen second
                        // fails here.
                        if (this.optionName != null)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                            return false;
                        }
                        this.optionName = key;
                        this.machineName = OptionParamTable[key][0];
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                        return false;
                }
            }
            return true;
        }

        protected override string Invoke()
        {
            //check serverGroupPath.
            string groupPath = this.CommandParams[0].Replace('/', '\\');
            // The group is looked up by path in the group view; a missing group, or a Category or
            // VM group, fails.
            ServerGroup serverGroup = Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
            if (serverGroup == null)
            {
                //can not find group.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Group", this.serverGroupPath));
            }
            if ((serverGroup.Type == ServerGroupType.Category) || (serverGroup.Type == ServerGroupType.VM))
            {
                //error group type.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", serverGroup.Type));
            }

            ServerGroup queryGroup = null;
            // For a Physical or VMServer group the host definitions are read from its parent
            // group. Any other allowed type is used directly, but it must have subgroups and the
            // first subgroup must not be a VM group.
            if ((serverGroup.Type == ServerGroupType.Physical) || (serverGroup.Type == ServerGroupType.VMServer))
            {
                queryGroup = Context.Instance.Proxy.GetParentGroup(serverGroup.Identifier);
            }
            else
            {
                queryGroup = serverGroup;
                ServerGroupCollection subgroups = new ServerGroupCollection();
                subgroups = Context.Instance.Proxy.EnumerateSubgroup(serverGroup.Identifier);
                if (subgroups.Count <= 0)
                {
                    throw new ArgumentException(Resource.NotFoundModel);
                }
                if (subgroups[0].Type == ServerGroupType.VM)
                {
                    //error group type.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", subgroups[0].Type));
                }
            }

            //find serverDefinition
            ServerDefinitionCollection defsFromGroup = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(queryGroup.Identifier);
            ServerDefinition serverDefinition = null;
            foreach (ServerDefinition definition in defsFromGroup)
            {
                // Host names compare case-insensitively, and the first matching definition wins.
                if (definition.HostName.ToLower() == this.hostName.ToLower())
                {
                    serverDefinition = definition;
                    break;
                }
            }
            if (serverDefinition == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new string[] { "HostName", this.hostName }));
            }

            // The host must be in use and bound to both a machine and a running group; the machine
            // id is the take-over source and the running group selects the shared pool.
            if ((!serverDefinition.UsedFlag) || (serverDefinition.MachineId == Guid.Empty)
                || (serverDefinition.RunningGroupId == Guid.Empty))
            {
                throw new ArgumentException(Resource.NotExistMachineInHost);
            }

            // The machine currently serving the host, passed as the source of the take-over.
            Guid machineResourceGroupId = serverDefinition.MachineId;

            MachineDetailCollection machines = null;
            Model.Machine machine = null;
            if (!string.IsNullOrEmpty(this.optionName))
            {
                if (this.optionName == "-pool")
                {
                    // The pool is read from the group named on the command line, not from the
                    // parent group used for the definitions.
                    machines = Context.Instance.Proxy.EnumeratePoolMachineDetailByServerGroupId(
                        serverGroup.Identifier, Guid.Empty);
                }
                else if (this.optionName == "-shared")
                {
                    // The shared pool is keyed by the host's running group.
                    machines = Context.Instance.Proxy.EnumerateSharedPoolMachineDetail(
                        serverDefinition.RunningGroupId, Guid.Empty);
                }
                else
                {
                    machines = new MachineDetailCollection();
                }
                //machine search
                foreach (MachineDetail machineDetail in machines)
                {
                    if(machineDetail.Machine == null)
                    {
                        continue;
                    }
                    // A machine is matched by UnitName when that is set and by Name otherwise,
                    // ignoring case. Entries without a Machine are skipped, and the first match is
                    // used.
                    string name = string.IsNullOrEmpty(machineDetail.Machine.UnitName) ? machineDetail.Machine.Name : machineDetail.Machine.UnitName;
                    if (string.IsNullOrEmpty(name) || (name.ToLower() != this.machineName.ToLower()))
                    {
                        continue;
                    }

                    machine = machineDetail.Machine;
                    break;
                }
                if (machine == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound5
                        , "MachineName"
                        , this.machineName)
                        );
                }

                // A powered-on replacement is rejected.
                if (machine.RunningStatus == RunningStatus.On)
                {
                    throw new ArgumentException(Resource.DstMachineRunning, machine.Name);
                }
            }

            // Without an option the target is Guid.Empty, and the proxy's string result is
            // returned.
            Guid targetId = (machine == null) ? Guid.Empty : machine.Identifier;
            return Context.Instance.Proxy.TakeOverMachine(machineResourceGroupId, targetId);
        }

        #endregion
    }
}
