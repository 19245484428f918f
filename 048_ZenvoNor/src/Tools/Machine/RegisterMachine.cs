/*
 * Registers machines into a resource-group tree through the remote proxy, in one of three modes
 * chosen by the options. The modes are: a new machine identified by UUID (-c), top-level machine
 * nodes moved under a group (-n), or discovered machines switched to managed under a group (the
 * default). ParseParams validates positional names and option combinations into fields, and Invoke
 * acts only on those fields. Every mode resolves the first argument, a slash- or
 * backslash-separated group path, to a group id through GetGroupNodeId, which can create missing
 * groups when -e is given. GetNewResourceIds serves only the -n mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// In the option table, -e lets missing groups be created (optionally typed 'rack' or 'group'),
    /// and -n and -c select the mode. -uuid, -mac and -force are accepted only together with -c.
    /// </summary>
    [CommandConstants(MinParamNumber = 2,
                  Options = new string[] { "-e", "-n", "-c", "-uuid", "-mac", "-force" })]
    [Command("regist machine", Alias = "register machine")]
    [Command("register machine", Help = "COMMANDRegisterMachine",
                              Description = "TargetRegisterMachine")]
    class RegisterMachine : CommandBase
    {
        // Taken from the first argument with every '/' turned into '\', so both separators work;
        // GetGroupNodeId splits it on '\'.
        private string resourceGroupPath;
        // Filled from the remaining positional parameters and unique ignoring case. In -c mode it
        // holds exactly one name, and in -n mode the single name '/' selects every top-level
        // machine node.
        private List<string> machineNameList;
        // Set by -e; when true, GetGroupNodeId creates a missing path level instead of failing.
        private bool status;
        private bool newResource;
        // Type given to groups created under -e: Rack for 'rack', UserSetting for 'group' or for
        // no value.
        private PhysicalGroupType type;
        // Optional single value of -c, passed through to the register call; it stays null when -c
        // has no value.
        private string dpmAddress;
        private string mac;
        private Guid uuid;
        // Set by -c; makes Invoke register one new machine and skip the -n and default paths.
        private bool newMachine;
        // Set by -force, which is only accepted with -c; it makes Invoke call RegisterMachineForce
        // instead of RegisterMachine.
        private bool isForce;

        // Resets every field first, so no value from an earlier parse survives, then fills them
        // from the arguments. It returns false with ParameterCheckErrorString set at the first
        // invalid parameter.
        protected override bool ParseParams(string[] args)
        {
            this.machineNameList = new List<string>();
            this.status = false;
            this.newResource = false;
            this.dpmAddress = null;
            this.uuid = Guid.Empty;
            this.mac = null;
            this.newMachine = false;
            this.isForce = false;
            this.resourceGroupPath = args[0].Replace("/", "\\");

            // Starts at index 1 because index 0 is the group path. Example: 'rack1/g1 m1 M1' fails
            // on M1 as already defined, because the comparison ignores case.
            for (int i = 1; i < CommandParams.Length; i++)
            {
                if (this.machineNameList.Exists(delegate(string name) { return this.CommandParams[i].Equals(name, StringComparison.InvariantCultureIgnoreCase); }))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined,
                        new object[] { "MachineName", CommandParams[i] });
                    return false;
                }
                this.machineNameList.Add(CommandParams[i]);
            }

            // Cross-option rules below use ContainsKey, so they hold regardless of the order in
            // which the options were typed.
            foreach (string key in OptionParamTable.Keys)
            {
                switch (key)
                {
                    // -e is the only case that breaks instead of continuing, so it alone reaches
                    // the group-type parsing after the switch; it accepts at most one value.
                    case "-e":
                        this.status = true;
                        if (OptionParamTable[key].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError,
                                new object[] { key, OptionParamTable[key][1] });
                            return (false);
                        }
                        break;
                    case "-n":
                        if (OptionParamTable[key].Length != 0)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError,
                                new object[] { key, OptionParamTable[key][0] });
                            return (false);
                        }
                        this.newResource = true;
                        continue;
                    // -c needs exactly one machine name and a -uuid, and cannot be combined with
                    // -n. Its optional single value becomes the address passed to the register
                    // call.
                    case "-c":
                        if (OptionParamTable.ContainsKey("-n"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, new object[] { "-n", key });
                            return (false);
                        }
                        if (this.machineNameList.Count == 0)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "MachineName" });
                            return (false);
                        }
                        if (this.machineNameList.Count > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, new object[] { "MachineName" });
                            return (false);
                        }
                        if (!OptionParamTable.ContainsKey("-uuid"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "-uuid" });
                            return (false);
                        }
                        if (OptionParamTable[key].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, new object[] { "Parameter", OptionParamTable[key][1] });
                            return (false);
                        }
                        if (OptionParamTable[key].Length == 1)
                        {
                            this.dpmAddress = OptionParamTable[key][0];
                        }
                        this.newMachine = true;
                        continue;
                    // -uuid, -mac and -force each fail without -c, and -c fails without -uuid, so
                    // -c and -uuid always come together.
                    case "-uuid":
                        if (!OptionParamTable.ContainsKey("-c"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "-c" });
                            return (false);
                        }
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, new object[] { "Parameter", key });
                            return (false);
                        }
                        if (!Util.Utility.IsUUID(OptionParamTable[key][0]))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, new object[] { "Parameter", OptionParamTable[key][0] });
                            return (false);
                        }
                        this.uuid = new Guid(OptionParamTable[key][0]);
                        continue;
                    case "-mac":
                        if (!OptionParamTable.ContainsKey("-c"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "-c" });
                            return (false);
                        }
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, new object[] { "Parameter", key });
                            return (false);
                        }
                        this.mac = OptionParamTable[key][0];
                        // The value is stored before validation, but a bad MAC ends the parse with
                        // false anyway.
                        if (!Util.Utility.IsMACAddress(this.mac))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, new object[] { "Parameter", this.mac });
                            return (false);
                        }
                        continue;
                    case "-force":
                        if (!OptionParamTable.ContainsKey("-c"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "-c" });
                            return (false);
                        }
                        this.isForce = true;
                        continue;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionNoExistError,
                            new object[] { key });
                        return (false);
                }
                // Reached only from -e. No value defaults to UserSetting, while 'rack' gives Rack
                // and 'group' gives UserSetting, compared ignoring case under the current culture;
                // any other value fails.
                if (OptionParamTable[key].Length == 0)
                {
                    this.type = PhysicalGroupType.UserSetting;
                    continue;
                }
                if (!OptionParamTable[key][0].Equals("rack", StringComparison.CurrentCultureIgnoreCase)
                    && !OptionParamTable[key][0].Equals("group", StringComparison.CurrentCultureIgnoreCase))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, OptionParamTable[key][0]);
                    return false;
                }
                if (OptionParamTable[key][0].Equals("rack", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.type = PhysicalGroupType.Rack;
                    continue;
                }
                if (OptionParamTable[key][0].Equals("group", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.type = PhysicalGroupType.UserSetting;
                    continue;
                }
            }

            return (true);
        }

        // Returns the proxy's string result in -c mode and null in the other modes; lookup
        // failures surface as ArgumentException rather than as a return value.
        protected override string Invoke()
        {

            List<Guid> idsList = new List<Guid>();
            Guid groupId = Guid.Empty;

            // In -c mode the group is resolved first, so with -e any missing groups are created
            // before the machine is registered under the single given name.
            if (this.newMachine)
            {
                groupId = GetGroupNodeId();
                if (groupId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new object[] { "GroupName", this.resourceGroupPath }));
                }
                if (this.isForce)
                {
                    return (Context.Instance.Proxy.RegisterMachineForce(groupId, this.uuid, this.machineNameList[0], this.mac, this.dpmAddress));
                }
                else
                {
                    return (Context.Instance.Proxy.RegisterMachine(groupId, this.uuid, this.machineNameList[0], this.mac, this.dpmAddress));
                }
            }

            // -n collects ids of top-level machine nodes. Otherwise each name must match exactly
            // one machine in Discovered status, compared through EqualsMachine ignoring case.
            if (this.newResource)
            {
                idsList = GetNewResourceIds();
            }
            else
            {
                MachineDetailCollection colMachines = Context.Instance.Proxy.EnumerateMachineDetailByManagedStatus(ManagedStatus.Discovered);
                // With no discovered machines at all, the command fails before any name is
                // checked.
                if (colMachines.Count == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3,
                        string.Empty));
                }

                foreach (string machineName in this.machineNameList)
                {
                    List<MachineDetail> machines = colMachines.FindAll(delegate(MachineDetail m)
                    {
                        return Util.Utility.EqualsMachine(machineName, m.Machine.Name, true, StringComparison.InvariantCultureIgnoreCase);
                    });
                    if ((machines == null) || (machines.Count == 0))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Machine Name", machineName));
                    }

                    // Two discovered machines matching one name are rejected rather than picking
                    // either.
                    if (machines.Count > 1)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.SameMachineNameExist, machineName));
                    }

                    idsList.Add(machines[0].Machine.Identifier);
                }
            }

            // An empty list fails here, for example '/' under -n when no top-level machine node
            // exists.
            if (idsList.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3,
                    string.Empty));
            }

            // The group is resolved only after every machine was found, so with -e no group is
            // created when a name lookup fails.
            groupId = GetGroupNodeId();
            if (groupId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new object[] { "GroupName", this.resourceGroupPath }));
            }
            // -n moves the nodes under the group in the resource view, while the default path
            // marks the discovered machines Managed under it.
            if (this.newResource)
            {
                Context.Instance.Proxy.MoveTreeNodes(ViewType.ResourceView, idsList.ToArray(), groupId);
            }
            else
            {
                Context.Instance.Proxy.ChangeMachinesManagedStatus(idsList.ToArray(), groupId, ManagedStatus.Managed);
            }
            return null;
        }
        // Walks the path one segment at a time over one snapshot of the resource-view tree,
        // passing each found node's Guid as the parent for the next segment (Guid.Empty for the
        // first). It returns the last level's Guid, or Guid.Empty when the path has no segments,
        // which both callers treat as not found.
        private Guid GetGroupNodeId()
        {
            Guid parentId = Guid.Empty;
            Guid id = new Guid();
            int nodeHitNumber = 0;
            TreeNodeItem searchedNode = new TreeNodeItem();
            TreeNodeItem[] arrayTreeNode = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.ResourceView);

            foreach (string groupName in this.resourceGroupPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                id = Util.Utility.SearchNode(groupName, parentId, arrayTreeNode, out nodeHitNumber, out searchedNode);

                // A segment matching more than one node fails, so an ambiguous path is never
                // guessed.
                if (nodeHitNumber > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit, new object[] { groupName }));
                }
                if (id == Guid.Empty && !status)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new object[] { "GroupName", this.resourceGroupPath }));
                }
                // With -e, the first missing level is created under the current parent, then the
                // whole walk restarts from a fresh tree snapshot. Example: for 'A\B\C' with only A
                // present, the walk creates B and restarts, then creates C and restarts, then
                // returns C's Guid.
                if (id == Guid.Empty && status)
                {
                    PhysicalGroup physicalGroup = new PhysicalGroup();
                    physicalGroup.Name = groupName;
                    physicalGroup.Type = this.type;
                    physicalGroup.ManagedStatus = ManagedStatus.Managed;
                    Context.Instance.Proxy.CreateResource(physicalGroup, Guid.Empty, parentId);
                    parentId = GetGroupNodeId();
                    return parentId;
                }
                // The found node's Guid becomes the parent searched under for the next segment.
                parentId = searchedNode.Guid;
            }
            return (parentId);
        }

        // Candidates are nodes that have a machine type and no parent node. A single '/' name
        // returns all of them. Otherwise each name must match exactly one candidate through
        // EqualsMachine ignoring case, and the ids come back in name order.
        private List<Guid> GetNewResourceIds()
        {
            List<Guid> resultIds = new List<Guid>();

            List<TreeNodeItem> colRooms = new List<TreeNodeItem>();

            TreeNodeItem[] arrayTreeNode = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.ResourceView);

            foreach (TreeNodeItem tree in arrayTreeNode)
            {
                if (tree.MachineType != MachineType.NULL && tree.ParentId == Guid.Empty)
                {
                    resultIds.Add(tree.Guid);
                    colRooms.Add(tree);
                }
            }

            if (this.machineNameList.Count == 1 && this.machineNameList[0].Equals("/", StringComparison.InvariantCultureIgnoreCase))
            {
                return resultIds;
            }
            else
            {
                // Cleared so that only the named matches are returned.
                resultIds.Clear();
            }
            foreach (string machineName in this.machineNameList)
            {
                List<TreeNodeItem> trees = colRooms.FindAll(delegate(TreeNodeItem m)
                {
                    return Util.Utility.EqualsMachine(machineName, m.Name, true, StringComparison.InvariantCultureIgnoreCase);
                });
                if ((trees == null) || (trees.Count == 0))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Machine Name", machineName));
                }

                if (trees.Count > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.SameMachineNameExist, machineName));
                }

                resultIds.Add(trees[0].Guid);
            }

            return resultIds;
        }
    }
}
