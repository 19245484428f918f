/*
 * Deletes placement restriction rules of a VMServer group, found by name in the group view tree.
 * With -all, DeleteAll passes the group id and an optional host id to a group-wide delete.
 * Otherwise Invoke resolves a source and an optional target to ids, collects every rule of the
 * group whose source and target ids both match, and deletes them in one call. ParseParams must run
 * first, because it sets the isAll flag that Invoke reads. GetTargetPath, GetHostId and
 * SearchHostId resolve a host name, optionally under a group path, to a server id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    // [Description]
    // 1. vmop delete-rule
    //   Delete placement restrictions
    //
    // [Command format]
    // taltanor vmop delete-rule <vmServerGroupName> [(<source> [<target>])|-all]
    //   <vmServerGroupName> Name of the VMServer group.
    //   <source>            Consumer name or group name.
    //   <target>            Provider name or group name.
    //   -all                All rules in the group.
    //
    // [StructuredOutputs]

    /// <summary>
    /// Processes a delete-rule subcommand.
    /// </summary>
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3,
        Options = new string[]{"-all"})]
    [Command("vmop delete-rule", Help = "COMMANDDeletePlacementRestriction",
        Description = "TargetDeletePlacementRestriction")]
    class DeletePlacementRestriction : CommandBase
    {
        // There is the parameter -all.
        private bool isAll;

        /// <summary>
        /// Gets and checks the command parameters.
        /// </summary>
        /// <param name="args">Parameters.</param>
        /// <returns>true for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            // The flag is reset on every parse, so a value left from an earlier parse cannot carry
            // over.
            isAll = false;
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }
            // -all is a flag that takes no values; a value attached to it, as in "-all x", is
            // rejected instead of being ignored.
            if (OptionParamTable.ContainsKey("-all"))
            {
                string[] arr = OptionParamTable["-all"];
                if (arr.Length != 0)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError,
                                      "Parameter", "-all");
                    return false;
                }
                isAll = true;
            }
            return true;
        }

        /// <summary>
        /// Executes a delete-rule command.
        /// </summary>
        /// <returns>Results of executing the command.</returns>
        protected override string Invoke()
        {
            string groupName = CommandParams[0];
            // The whole group view tree is fetched once and reused for the group, source and
            // target lookups below.
            TreeNodeItem[] modelNode = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView);
            TreeNodeItem groupNode = VmOperationUtility.GetModelNode(modelNode, ServerGroupType.VMServer, groupName);
            Guid groupId = groupNode.Guid;

            if (isAll)
            {
                // In -all mode the source and target positions are not read as a rule here;
                // DeleteAll reads the second parameter as an optional host.
                return DeleteAll(groupId, modelNode);
            }

            // Get source and target's guid.
            string source = CommandParams[1];
            string target = (CommandParams.Length > 2) ? CommandParams[2] : null;
            bool isGroup1, isGroup2;
            // The source is looked up with Guid.Empty as the second argument, while the target
            // below is looked up with the group id, so the two names are resolved differently.
            Guid sourceId =
                ZenvoNor.Tools.VM.SetPlacementRestriction.GetItemId(modelNode,
                                                                                  Guid.Empty, source,
                                                                                  out isGroup1);
            if (Guid.Empty == sourceId)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SrcName",
                                  source));
            }
            Guid targetId;
            if (target == null)
            {
                // Without a target, Guid.Empty is the target id, so only rules whose TargetId is
                // also Guid.Empty match below.
                targetId = Guid.Empty;
                isGroup2 = false;
            }
            else
            {
                targetId =
                    ZenvoNor.Tools.VM.SetPlacementRestriction.GetItemId(modelNode,
                                                                                      groupId,
                                                                                      target,
                                                                                      out isGroup2);
                if (Guid.Empty == targetId)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "TargetName",
                                      target));
                }
            }

            List<Guid> ruleList = new List<Guid>();
            PlacementRestrictionDetail[] ruleAll =
                Context.Instance.Proxy.EnumeratePlacementRestrictionDetailByGroupId(groupId);
            foreach (PlacementRestrictionDetail rule in ruleAll)
            {
                // A rule is kept only when both ids match. For example, "web" with no target keeps
                // rules with SourceId equal to web's id and an empty TargetId, and skips web's
                // rules that have a target.
                if ((sourceId != rule.SourceId) || (targetId != rule.TargetId))
                {
                    continue;
                }

                ruleList.Add(rule.Identifier);
            }

            if (ruleList.Count == 0)
            {
                // The error names the rule as "source=>target", for example "web=>{empty}" when no
                // target was given.
                string ruleName = string.Format("{0}=>{1}", source,
                                                (target == null) ? "{empty}" : target);
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                  "PlacementRestriction", ruleName));
            }

            // Every matching rule is deleted in a single service call, so one source/target pair
            // can remove several rules.
            Context.Instance.Proxy.DeletePlacementRestriction(ruleList.ToArray());
            return null;
        }

        /// <summary>
        /// Gets the search results of the target path. 
        /// </summary>
        /// <param name="path">Target paths.</param>
        /// <param name="treeNodeAll">Search object</param>
        /// <returns>result of search</returns>
        private TreeNodeItem GetTargetPath(string[] path, TreeNodeItem[] treeNodeAll)
        {
            Guid parentId = Guid.Empty;
            int tnCount = 0;
            TreeNodeItem target = null;
            // Each segment is searched under the node found for the previous segment. For
            // {"A","B"}, "A" is searched at the root and then "B" under A's id.
            foreach (string p in path)
            {
                parentId = Utility.SearchNode(p, parentId, treeNodeAll,
                    out tnCount, out target);
            }

            // Only the match count of the last segment is checked, so an ambiguous final name
            // throws, and the error shows the name of the node that was returned.
            if (1 < tnCount)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.DuplicateSpecify, "HostName", target.Name));
            }

            return target;
        }

        /// <summary>
        /// Gets the guid of the host.
        /// </summary>
        /// <param name="path">Target paths.</param>
        /// <param name="treeNodeAll">Search object.</param>
        /// <returns>Guid of the host or an empty Guid.</returns>
        private Guid GetHostId(string[] path, TreeNodeItem[] treeNodeAll)
        {
            Guid hostId = Guid.Empty;
            string hostName = "";
            List<ServerDefinition> hostList = null;
            // With more than one segment, the last segment is the host name and the rest is its
            // group path. For {"G1","G2","h1"}, "h1" is searched among the servers of G1\G2.
            if (path.Length > 1)
            {
                hostName = path[path.Length - 1];
                string[] path1 = new string[path.Length - 1];
                Array.Copy(path, path1, path.Length - 1);
                TreeNodeItem parentData = GetTargetPath(path1, treeNodeAll);
                if (null == parentData)
                {
                    // Guid.Empty is returned when the parent path is not found, the same value as
                    // when the host is not found.
                    return hostId;
                }
                hostList =
                    Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(parentData.Guid).ToList();
            }
            else
            {
                hostName = path[0];
                // A single segment searches every server definition, not one group.
                hostList = Context.Instance.Proxy.EnumerateServerDefinition().ToList();
            }

            return SearchHostId(hostName, hostList);
        }

        /// <summary>
        /// Gets the guid of the host in the list.
        /// </summary>
        /// <param name="hostName">Target host name.</param>
        /// <param name="hostList">Search targets.</param>
        /// <returns>Guid of the find results or an empty Guid.</returns>
        private Guid SearchHostId(string hostName, List<ServerDefinition> hostList)
        {
            // find host name (ignore case)
            List<ServerDefinition> findHost = hostList.FindAll(
                delegate(ServerDefinition host)
                {
                    // The host name is matched without regard to case, so "HOST1" and "host1" are
                    // the same host.
                    return (hostName.Equals(host.HostName, StringComparison.OrdinalIgnoreCase));
                }
            );

            if ((null == findHost) || (0 == findHost.Count))
            {
                return Guid.Empty;
            }
            else if (1 < findHost.Count)
            {
                // More than one case-insensitive match throws instead of picking one.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                          Resource.DuplicateSpecify,
                                                          "HostName", hostName));
            }
            else
            {
                return findHost[0].Identifier;
            }
        }

        /// <summary>
        /// Deletes all rules.
        /// </summary>
        /// <param name="groupId">Group Id.</param>
        /// <param name="treeNode">Tree node of all group views.</param>
        /// <returns>Results of executing the command.</returns>
        private string DeleteAll(Guid groupId, TreeNodeItem[] treeNode)
        {
            // hostId stays Guid.Empty when no host name follows the group name, and that empty id
            // is what the service receives.
            Guid hostId = Guid.Empty;
            if (2 <= CommandParams.Length)
            {
                string hostName = CommandParams[1];
                bool isGroup;
                // The name is first resolved with Guid.Empty, the way a rule source is resolved.
                // Only if that fails is it resolved again with the group id, the way a target is
                // resolved.
                hostId = SetPlacementRestriction.GetItemId(treeNode, Guid.Empty, hostName, out isGroup);
                if (hostId == Guid.Empty)
                {
                    hostId = SetPlacementRestriction.GetItemId(treeNode, groupId, hostName, out isGroup);
                }
                if (hostId == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                                      Resource.NotFound, "SourceName", hostName));
                }
            }

            Logger.DebugLogging(" * Group Id : " + groupId);
            Logger.DebugLogging(" * Host Id  : " + hostId);
            // Group id and host id are both logged before the delete call, so a failed call can be
            // matched to its inputs.
            Context.Instance.Proxy.DeletePlacementRestrictionByGroupId(groupId, hostId);

            return null;
        }

    }
}
