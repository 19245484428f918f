/*
 * Lists restriction groups together with their parent group and member host names, either as one
 * comma-separated line per group or as a vertical block per group. ParseParams accepts at most one
 * positional group name and the value-less -vertical flag, and stores them in fields. Invoke then
 * resolves the name against the group view, chooses between server and virtual-machine restriction
 * groups, fetches them, and passes the array to one of the two output methods. Both output methods
 * keep a per-call dictionary from parent group id to display name, so each distinct parent is
 * queried from the proxy only once.
 */
using System.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    #region -Method ShowRestrictionGroup-

    /// <summary>
    /// This class is "show restrictiongroup" method.
    /// </summary>
    [Command("vmop show-group", Help = "COMMANDShowRestrictionGroup", Description = "TargetShowRestrictionGroup")]
    [CommandConstants(MaxParamNumber = 2, Options = new string[] { "-vertical" })]
    internal class ShowRestrictionGroup : CommandBase
    {
        // Optional group name from the single positional parameter; it stays null when no name is
        // given, and Invoke relies on that null.
        private string specifyGroupName;
        // Set only by a value-less -vertical option; it selects OutputVertical instead of Output.
        private Boolean vertical;

        /// <summary>
        /// Parsing the arguments that are entered.
        /// </summary>
        /// <param name="args">Argument at the time of command execution</param>
        /// <returns>True : parsing succeeded / False : parsing failed</returns>
        protected override Boolean ParseParams(String[] args)
        {
            #region - Parameter conversion -

            // At most one positional name and at most one option are accepted; since -vertical is
            // the only declared option, a second option entry is rejected here.
            if (CommandParams.Length > 1 || OptionParamTable.Count > 1)
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (CommandParams.Length == 1)
            {
                this.specifyGroupName = CommandParams[0];
            }

            if (OptionParamTable.ContainsKey("-vertical"))
            {
                // -vertical is a pure flag, so any value after it, such as "-vertical x", is a
                // parse error.
                if (OptionParamTable["-vertical"].Length != 0)
                {
                    ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-vertical");
                    return false;
                }
                else
                {
                    this.vertical = true;
                }
            }

            #endregion


            return true;
        }
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <returns></returns>
        protected override String Invoke()
        {

            // tgt stays null when no name was given or the lookup yields null; both cases fall
            // through to the server-wide query below.
            TreeNodeItem tgt = null;
            if (this.specifyGroupName != null)
            {
                TreeNodeItem[] tgs = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
                tgt = VmOperationUtility.GetGroupForRestrictionGroup(tgs, this.specifyGroupName);
            }
            // A resolved group asks for VirtualMachine restriction groups under that group's Guid,
            // while a null target asks for Server restriction groups with Guid.Empty.
            Guid targetGroupId = tgt == null ? System.Guid.Empty : tgt.Guid;
            RestrictionGroupType rgType = tgt == null ? RestrictionGroupType.Server : RestrictionGroupType.VirtualMachine;

            RestrictionGroup[] rgEnum = Context.Instance.Proxy.EnumerateRestrictionGroup(targetGroupId, rgType);
            if (this.vertical)
            {
                this.OutputVertical(rgEnum);
            }
            else
            {
                this.Output(rgEnum);
            }

            // All output has already been written to the console, so nothing is returned to the
            // caller.
            return null;
        }
        private void OutputVertical(IEnumerable<RestrictionGroup> rgEnum)
        {
            // The enumerable is copied into a list so it can be checked for emptiness; an empty
            // result prints nothing at all, not even a separator.
            List<RestrictionGroup> l = new List<RestrictionGroup>(rgEnum);
            if (l.Count == 0)
            {
                return;
            }

            // Caches parent group id to full-path name so groups that share a parent trigger only
            // one QueryGroup and GetGroupFullPath call.
            Dictionary<Guid, string> existGroup = new Dictionary<Guid, string>();

            foreach (RestrictionGroup i in l)
            {
                string parentName;
                // Member servers are fetched before the name line is printed, so a failing call
                // leaves no partial block on the console.
                ServerDefinition[] ms = Context.Instance.Proxy.EnumerateServerDefinitionByRestrictionGroup(i.Identifier);
                Console.WriteLine(" * RestrictionGroupName : {0}", i.Name);
                if (existGroup.ContainsKey(i.ParentGroupId))
                {
                    parentName = existGroup[i.ParentGroupId];
                }
                else
                {
                    ServerGroup parent = Context.Instance.Proxy.QueryGroup(i.ParentGroupId);
                    // For a Container subtype the path is built from the container's own parent,
                    // so the container itself does not appear in the shown path; an unknown parent
                    // becomes "<Unknown>", and that value is cached as well.
                    parentName = parent != null ? Context.Instance.Proxy.GetGroupFullPath(parent.SubType == ServerGroupSubType.Container ? parent.ParentGroupId : parent.Identifier) : "<Unknown>";
                    existGroup[i.ParentGroupId] = parentName;
                }

                Console.WriteLine("   GroupName            : {0}", parentName);
                foreach (ServerDefinition m in ms)
                {
                    Console.WriteLine("   HostName             : {0}", m.HostName);
                }
                Console.WriteLine("-------------------------------------------------------------");
                Console.WriteLine();
            }

        }

        private void Output(IEnumerable<RestrictionGroup> rgEnum)
        {
            // Same per-call parent-name cache as in OutputVertical, but it stores the quoted short
            // name rather than the full path.
            Dictionary<Guid, string> existGroup = new Dictionary<Guid, string>();
            // The header is always printed, even when no restriction groups are returned.
            Console.WriteLine("#GroupName, RestrictionGroupName, Member1, Member2, ...");
            List<String> cols;
            foreach (RestrictionGroup i in rgEnum)
            {
                cols = new List<string>();
                if (existGroup.ContainsKey(i.ParentGroupId))
                {
                    cols.Add(existGroup[i.ParentGroupId]);
                }
                else
                {
                    ServerGroup parent = Context.Instance.Proxy.QueryGroup(i.ParentGroupId);
                    // Known parents are wrapped in double quotes, while a missing parent yields
                    // the unquoted "(Unknown)", which is cached the same way.
                    string parentName = parent != null ? String.Format("\"{0}\"", parent.Name) : "(Unknown)";
                    cols.Add(parentName);
                    existGroup[i.ParentGroupId] = parentName;
                }
                cols.Add(String.Format("\"{0}\"", i.Name));

                ServerDefinition[] ms = Context.Instance.Proxy.EnumerateServerDefinitionByRestrictionGroup(i.Identifier);
                foreach (ServerDefinition m in ms)
                {
                    cols.Add(String.Format("\"{0}\"", m.HostName));
                }

                // For a parent "G1", group "RG1" and hosts h1 and h2, this prints
                // "G1","RG1","h1","h2"; a group with no members prints only its first two columns.
                Console.WriteLine(String.Join(",", cols));
            }
        }
    }
    #endregion
}
