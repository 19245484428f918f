// The shell's helper class ZenvoNor.Tools.Util.VmOperationUtility was not in the tree: written from
// its callers (the placement restriction, restriction group, home position, resource pool monitor
// and evacuate commands), with the members that they call.
namespace ZenvoNor.Tools.Util
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using System;
using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;

    /// <summary>
    /// Helpers of the virtual machine operation commands, over the nodes of the group view.
    /// </summary>
    internal static class VmOperationUtility
    {
        /// <summary>
        /// Splits a path given with '/' or '\\' between its levels.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>Its levels.</returns>
        internal static string[] ParsePath(string path)
        {
            return (path ?? string.Empty).Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Finds the node a path leads to among the nodes of a view (letter case ignored); the
        /// top nodes are those whose parent is not among the nodes.
        /// </summary>
        /// <param name="items">All nodes of the view.</param>
        /// <param name="names">Levels of the path.</param>
        /// <returns>The node; null when a level is missing.</returns>
        private static TreeNodeItem FindNode(TreeNodeItem[] items, string[] names)
        {
            HashSet<Guid> ids = new HashSet<Guid>();
            foreach (TreeNodeItem item in items)
            {
                ids.Add(item.Guid);
            }

            TreeNodeItem node = null;
            foreach (string name in names)
            {
                TreeNodeItem next = null;
                foreach (TreeNodeItem item in items)
                {
                    bool child = node == null ? !ids.Contains(item.ParentId) : item.ParentId == node.Guid;
                    if (child && string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        next = item;
                        break;
                    }
                }

                if (next == null)
                {
                    return null;
                }

                node = next;
            }

            return node;
        }

        /// <summary>
        /// Selects the node of a group path.
        /// </summary>
        /// <param name="items">All nodes of the group view.</param>
        /// <param name="groupPath">Group path ('/' or '\\' between the levels).</param>
        /// <param name="groupType">Type the group must have; Unknown: any type.</param>
        /// <returns>The node.</returns>
        /// <exception cref="ArgumentException">No such group, or another type.</exception>
        internal static TreeNodeItem SelectGroupNode(TreeNodeItem[] items, string groupPath, ServerGroupType groupType = ServerGroupType.Unknown)
        {
            TreeNodeItem node = FindNode(items ?? new TreeNodeItem[0], ParsePath(groupPath));
            if (node == null)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "GroupName", groupPath));
            }

            if (groupType != ServerGroupType.Unknown && node.GroupType != groupType)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.TypeError, "GroupName", groupPath));
            }

            return node;
        }

        /// <summary>
        /// Selects the node of a model (a group of the given type) by its path.
        /// </summary>
        /// <param name="items">All nodes of the group view.</param>
        /// <param name="groupType">Type of the model.</param>
        /// <param name="groupPath">Model path.</param>
        /// <returns>The node.</returns>
        /// <exception cref="ArgumentException">No such model, or another type.</exception>
        internal static TreeNodeItem GetModelNode(TreeNodeItem[] items, ServerGroupType groupType, string groupPath)
        {
            return SelectGroupNode(items, groupPath, groupType);
        }

        /// <summary>
        /// Selects the virtual machine server model that holds restriction groups.
        /// </summary>
        /// <param name="items">All nodes of the group view.</param>
        /// <param name="groupPath">Model path.</param>
        /// <returns>The node.</returns>
        internal static TreeNodeItem GetGroupForRestrictionGroup(TreeNodeItem[] items, string groupPath)
        {
            return SelectGroupNode(items, groupPath, ServerGroupType.VMServer);
        }

        /// <summary>
        /// Selects a restriction group by its name (letter case ignored).
        /// </summary>
        /// <param name="groups">Restriction groups.</param>
        /// <param name="name">Name.</param>
        /// <returns>The group; null when none has the name.</returns>
        internal static RestrictionGroup SelectRestrictionGroup(IEnumerable<RestrictionGroup> groups, string name)
        {
            foreach (RestrictionGroup group in groups ?? new RestrictionGroup[0])
            {
                if (group != null && string.Equals(group.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Selects a resource pool by its name (letter case ignored).
        /// </summary>
        /// <param name="pools">Resource pools.</param>
        /// <param name="name">Name.</param>
        /// <returns>The pool; null when none has the name.</returns>
        internal static ResourcePoolCompound SelectResourcePool(IEnumerable<ResourcePoolCompound> pools, string name)
        {
            foreach (ResourcePoolCompound pool in pools ?? new ResourcePoolCompound[0])
            {
                if (pool != null && string.Equals(pool.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return pool;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a host by its name among the hosts of a model, then of its group; a model's hosts are those of its group
        /// that run in it (as 030's HostTagManager takes them).
        /// </summary>
        /// <param name="items">All nodes of the group view.</param>
        /// <param name="hostName">Host name.</param>
        /// <param name="groupId">Group of the hosts.</param>
        /// <param name="modelId">Model of the hosts; Guid.Empty when none.</param>
        /// <returns>The host's identifier.</returns>
        /// <exception cref="ArgumentException">No such host.</exception>
        internal static Guid GetSourceHostId(TreeNodeItem[] items, string hostName, Guid groupId, Guid modelId)
        {
            foreach (Guid id in new Guid[] { modelId, groupId })
            {
                if (id == Guid.Empty)
                {
                    continue;
                }

                foreach (ServerDefinition server in Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(id))
                {
                    if (string.Equals(server.HostName, hostName, StringComparison.CurrentCultureIgnoreCase)
                        && (id != groupId || modelId == Guid.Empty || server.RunningGroupId == modelId))
                    {
                        return server.Identifier;
                    }
                }
            }

            throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "HostName", hostName));
        }

        /// <summary>
        /// Finds a host given by its group's path and its name as the last level.
        /// </summary>
        /// <param name="path">Levels of the path.</param>
        /// <param name="items">All nodes of the group view.</param>
        /// <returns>The host; null when the group or the host is missing.</returns>
        internal static ServerDefinition GetHost(string[] path, TreeNodeItem[] items)
        {
            if (path == null || path.Length < 2)
            {
                return null;
            }

            string[] groupPath = new string[path.Length - 1];
            Array.Copy(path, groupPath, groupPath.Length);
            TreeNodeItem group = FindNode(items ?? new TreeNodeItem[0], groupPath);
            if (group == null)
            {
                return null;
            }

            foreach (ServerDefinition server in Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Guid))
            {
                if (string.Equals(server.HostName, path[path.Length - 1], StringComparison.CurrentCultureIgnoreCase))
                {
                    return server;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks that a host belongs to a group of the given type.
        /// </summary>
        /// <param name="host">Host.</param>
        /// <param name="groupType">Type.</param>
        /// <param name="items">All nodes of the group view.</param>
        /// <exception cref="ArgumentException">The host's group has another type.</exception>
        internal static void ValidateHostType(ServerDefinition host, ServerGroupType groupType, TreeNodeItem[] items)
        {
            ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(host.Identifier);
            // a host's group is a general group: it takes a host of a group that holds a model of the type
            if (group == null || (group.Type != groupType
                && !(items ?? new TreeNodeItem[0]).Any(e => e != null && e.ParentId == group.Identifier && e.GroupType == groupType)))
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.TypeError, "HostName", host.HostName));
            }
        }

        /// <summary>
        /// Maps the hosts named as members of a restriction group to their names; a member is the
        /// name of a host of the model, or a path of a host.
        /// </summary>
        /// <param name="items">All nodes of the group view.</param>
        /// <param name="group">Model of the restriction group.</param>
        /// <param name="locations">Host names or paths.</param>
        /// <returns>Host identifier to host name.</returns>
        /// <exception cref="ArgumentException">A host is missing.</exception>
        internal static Dictionary<Guid, string> GetMemberMap(TreeNodeItem[] items, TreeNodeItem group, string[] locations)
        {
            Dictionary<Guid, string> members = new Dictionary<Guid, string>();
            foreach (string location in locations)
            {
                string[] path = ParsePath(location);
                ServerDefinition host = path.Length > 1 ? GetHost(path, items) : null;
                if (path.Length == 1)
                {
                    // a host lives in the model's general group (its parent)
                    Guid id = GetSourceHostId(items, path[0], group.ParentId, group.Guid);
                    members[id] = path[0];
                    continue;
                }

                if (host == null)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "HostName", location));
                }

                members[host.Identifier] = host.HostName;
            }

            return members;
        }

        /// <summary>
        /// Gets the name a resource type is written with (the names set resource pool monitor
        /// reads).
        /// </summary>
        /// <param name="type">Resource type.</param>
        /// <returns>Name.</returns>
        internal static string GetResourceTypeName(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Processor:
                    return "cpu";
                case ResourceType.Vcpu:
                    return "vcpu";
                case ResourceType.Memory:
                    return "memory";
                case ResourceType.LogicalDisk:
                    return "storage";
                case ResourceType.ComputerSystem:
                    return "vm";
                default:
                    return type.ToString().ToLower(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Reads which ways of moving a machine the options allow; with none given, all are.
        /// </summary>
        /// <param name="options">Move options given.</param>
        /// <param name="migrationKey">Option of migration.</param>
        /// <param name="moveKey">Option of move.</param>
        /// <param name="failoverKey">Option of failover.</param>
        /// <param name="isMigration">Migration allowed.</param>
        /// <param name="isMove">Move allowed.</param>
        /// <param name="isFailover">Failover allowed.</param>
        internal static void GetMoveMethodParameter(List<string> options, string migrationKey, string moveKey, string failoverKey, out bool isMigration, out bool isMove, out bool isFailover)
        {
            bool all = options == null || options.Count == 0;
            isMigration = all || options.Contains(migrationKey);
            isMove = all || options.Contains(moveKey);
            isFailover = all || options.Contains(failoverKey);
        }

        /// <summary>
        /// Tells whether a restriction flag holds a bit.
        /// </summary>
        /// <param name="flag">Flag.</param>
        /// <param name="bit">Bit.</param>
        /// <returns>true: the bit is set.</returns>
        internal static bool HasFlag(RestrictionFlag flag, RestrictionFlag bit)
        {
            return (flag & bit) == bit;
        }

        /// <summary>
        /// Drops the bits that tell a source or target is a restriction group.
        /// </summary>
        /// <param name="flag">Flag.</param>
        /// <returns>The flag's strength bits.</returns>
        internal static RestrictionFlag TrimFlag(RestrictionFlag flag)
        {
            return flag & ~(RestrictionFlag.SourceIsGroup | RestrictionFlag.TargetIsGroup);
        }

        /// <summary>
        /// Gets the shown names of a placement restriction's source and target, and its flag.
        /// </summary>
        /// <param name="detail">Restriction.</param>
        /// <param name="sourceName">Source host or restriction group name.</param>
        /// <param name="targetName">Target host or restriction group name.</param>
        /// <param name="flag">Flag, lower case.</param>
        internal static void GetRestrictionItemName(PlacementRestrictionDetail detail, out string sourceName, out string targetName, out string flag)
        {
            sourceName = detail.SourceHostName;
            targetName = detail.TargetHostName;
            flag = TrimFlag(detail.Flag).ToString().ToLower(CultureInfo.CurrentCulture);
        }
    }
}
