/*
 * Removes named machines from management under a resource group, and with -d also unregisters
 * them. ParseParams turns the arguments into a group path, a list of machine names and a delete
 * flag. Invoke resolves the path and each name against one snapshot of the resource-view tree. It
 * does so before changing anything, and then sets all the resolved machines to Discovered in a
 * single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Web;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Unregister Machine
    /// </summary>
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-d" })]
    [Command("unregist machine",Alias = "unregister machine")]
    [Command("unregister machine", Help = "COMMANDUnregisterMachine", Description = "TargetUnregisterMachine")]
    class UnregisterMachine : CommandBase
    {
        /// <summary>
        /// Resource Group
        /// </summary>
        private string resourceGroupPath;

        /// <summary>
        /// Machine Name
        /// </summary>
        private List<string> machineNameList;

        /// <summary>
        /// Delete Flag
        /// </summary>
        private bool isDetele;

        /// <summary>
        /// Command Parameter Check
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>Checke result (True : OK, False : Error)</returns>
        protected override bool ParseParams(string[] args)
        {
            // The first argument is the group path, and every later argument is a machine name.
            machineNameList = new List<string>();

            // Slashes are normalised, so "/RackA/Sub" becomes "\RackA\Sub". Invoke splits on the
            // backslash.
            resourceGroupPath = CommandParams[0].Replace("/", "\\");

            for (int loopCount = 1; loopCount < CommandParams.Length; loopCount++)
            {
                // Duplicates are compared ignoring case, so "srv1 SRV1" is rejected before any
                // lookup.
                if (machineNameList.Exists(delegate(string name) { return CommandParams[loopCount].Equals(name, StringComparison.InvariantCultureIgnoreCase); }))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.AlreadyDefined, "MachineName", CommandParams[loopCount]);
                    return false;
                }

                machineNameList.Add(CommandParams[loopCount]);
            }

            if (OptionParamTable.ContainsKey("-d"))
            {
                // -d is a bare switch, and any value makes the command invalid.
                if (OptionParamTable["-d"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.IllegalValueError, "Parameter", "-d");
                    return false;
                }

                isDetele = true;
            }

            return true;
        }

        /// <summary>
        /// Command Processing
        /// </summary>
        /// <returns>Processing Result</returns>
        protected override string Invoke()
        {
            List<Guid> machineIdList = new List<Guid>();
            Guid parentId = Guid.Empty;

            int matchCount = 0;
            TreeNodeItem groupNode = null;
            // The tree is fetched once and reused for every path segment and machine lookup.
            TreeNodeItem[] nodeItems = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.ResourceView);
            // The path "\" skips the group walk, which leaves parentId at its initial value for
            // the machine searches.
            if (resourceGroupPath != "\\")
            {
                foreach (string groupName in resourceGroupPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each segment is resolved under the id found for the previous one, so the
                    // segments must nest in order.
                    parentId = Utility.SearchNode(groupName, parentId, nodeItems, out matchCount, out groupNode);
                }

                // Only Rack or UserSetting groups are accepted as the parent, whatever the path
                // resolved to.
                if (groupNode == null || (groupNode.PhysicalGroupType != PhysicalGroupType.Rack && groupNode.PhysicalGroupType != PhysicalGroupType.UserSetting))
				{
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.NotFound, "GroupName", resourceGroupPath));
                }
            }

            foreach (string machineName in machineNameList)
            {
                matchCount = 0;
                // Each name is searched directly under the resolved group.
                Guid machineId = Utility.SearchMachineNode(machineName, parentId, nodeItems, out matchCount, out groupNode);
                
                // A node whose MachineType is None is not a machine, so it is reported as not
                // found.
                if (groupNode == null || groupNode.MachineType == MachineType.None)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.NotFound, "Machine Name", machineName));
                }

                // If a name matches more than one machine, the command stops rather than picking
                // one.
                if (matchCount > 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.SameMachineNameExist, machineName));
                }

                machineIdList.Add(machineId);
            }

            // This is reached only when every name resolved. A single bad name throws above, and
            // no machine is changed.
            Context.Instance.Proxy.ChangeMachinesManagedStatus(machineIdList.ToArray(),
                parentId, ManagedStatus.Discovered);

            if (isDetele)
            {
                // With -d the machines are also unregistered, and the proxy's result string
                // becomes the command's result.
                return Context.Instance.Proxy.UnregisterMachine(machineIdList.ToArray());
            }

            return null;
        }
    }
}
