// The shell's helper class ZenvoNor.Tools.Util.Utility was not in the tree: written from its callers
// (CommandBase and the commands), with the members that the built files call.
namespace ZenvoNor.Tools.Util
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using ZenvoNor.DataAccess;
    using ZenvoNor.CustomizationIdentity;
    using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using Manager = ZenvoNor.Model.Manager;

    /// <summary>
    /// Helpers of the command-line shell.
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// Formats an error message from a resource format and its values.
        /// </summary>
        /// <param name="format">Message format (a resource string).</param>
        /// <param name="args">Values of its placeholders.</param>
        /// <returns>Message.</returns>
        internal static string EditErrorMessage(string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Checks that a string is an IPv4 net mask: an address whose one bits stand together
        /// from the left.
        /// </summary>
        /// <param name="netmask">Net mask text.</param>
        /// <returns>true: a net mask.</returns>
        internal static bool IsNetmask(string netmask)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(netmask) || !IPAddress.TryParse(netmask, out address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }

            byte[] bytes = address.GetAddressBytes();
            uint mask = ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
            uint inverted = ~mask;
            return (inverted & (inverted + 1)) == 0;
        }

        /// <summary>
        /// Searches a host of a group by its host name (letter case ignored), as CommandBase.GetHost(ServerGroup)
        /// does: the node of its server definition (no group, machine or manager type), which the callers read as
        /// a host.
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        /// <param name="hostName">Host name.</param>
        /// <returns>The host's node; null when the group has no such host.</returns>
        internal static TreeNodeItem SearchHost(Guid groupId, string hostName)
        {
            foreach (ServerDefinition server in Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(groupId))
            {
                if (string.Equals(server.HostName, hostName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return new TreeNodeItem { ParentId = groupId, Guid = server.Identifier, Name = server.HostName, Description = server.Description };
                }
            }

            return null;
        }

        /// <summary>
        /// Searches a host of a group by its name (letter case ignored); the group is given by its
        /// path in the group view, its levels divided by '\\' or '/'.
        /// </summary>
        /// <param name="groupPath">Group path.</param>
        /// <param name="hostName">Host name.</param>
        /// <returns>The host's definition.</returns>
        /// <exception cref="ArgumentException">The group or the host was not found.</exception>
        internal static ServerDefinition SearchHost(string groupPath, string hostName)
        {
            TreeNodeItem group = null;
            TreeNodeItem[] nodes = Context.Instance.Proxy.EnumerateTreeNodeItemTop(ViewType.GroupView);
            foreach (string name in groupPath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (group != null)
                {
                    nodes = Context.Instance.Proxy.EnumerateChildTreeNodeItem(ViewType.GroupView, group.Guid);
                }

                group = null;
                foreach (TreeNodeItem node in nodes ?? new TreeNodeItem[0])
                {
                    if (node != null && string.Equals(node.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        group = node;
                        break;
                    }
                }

                if (group == null)
                {
                    throw new ArgumentException(EditErrorMessage(Resource.NotFound, "GroupPath", groupPath));
                }
            }

            if (group != null)
            {
                foreach (ServerDefinition server in Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Guid))
                {
                    if (server.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return server;
                    }
                }
            }

            throw new ArgumentException(EditErrorMessage(Resource.NotFound, "Host", hostName));
        }

        /// <summary>
        /// Checks that a string is a UUID.
        /// </summary>
        /// <param name="value">Text.</param>
        /// <returns>true: a UUID.</returns>
        internal static bool IsUUID(this string value)
        {
            Guid uuid;
            return Guid.TryParse(value, out uuid);
        }

        /// <summary>
        /// Searches a machine by its UUID, or by its name among the machines of a view's tree
        /// (letter case ignored).
        /// </summary>
        /// <param name="key">UUID or name.</param>
        /// <param name="viewType">View whose tree holds the machine.</param>
        /// <param name="isUuid">true: key is the machine's UUID.</param>
        /// <returns>The machine's identifier.</returns>
        /// <exception cref="ArgumentException">No machine, or more than one, matches.</exception>
        internal static Guid SearchMachine(string key, ViewType viewType, bool isUuid)
        {
            Guid found = Guid.Empty;
            int count = 0;
            if (isUuid)
            {
                Guid uuid = new Guid(key);
                foreach (Machine machine in Context.Instance.Proxy.EnumerateMachine())
                {
                    if (machine.Uuid == uuid)
                    {
                        found = machine.Identifier;
                        count++;
                    }
                }
            }
            else
            {
                foreach (TreeNodeItem node in Context.Instance.Proxy.EnumerateTreeNodeItemAll(viewType) ?? new TreeNodeItem[0])
                {
                    if (node != null && node.MachineType != MachineType.Unknown && string.Equals(node.Name, key, StringComparison.CurrentCultureIgnoreCase) && node.Guid != found)
                    {
                        found = node.Guid;
                        count++;
                    }
                }
            }

            if (count == 0)
            {
                throw new ArgumentException(EditErrorMessage(Resource.NotFound, "Machine", key));
            }

            if (count > 1)
            {
                throw new ArgumentException(EditErrorMessage(Resource.DuplicateHit3, key));
            }

            return found;
        }

        /// <summary>
        /// Sets a switch option's flag; a switch given twice is an error.
        /// </summary>
        /// <param name="flag">Flag of the switch.</param>
        /// <param name="option">Switch as written.</param>
        /// <exception cref="ArgumentException">The switch was already given.</exception>
        internal static void CheckFlg(ref bool flag, string option)
        {
            if (flag)
            {
                throw new ArgumentException(EditErrorMessage(Resource.OptionDuplicateError, option));
            }

            flag = true;
        }

        /// <summary>
        /// Writes a parameter to the debug log and hands it back.
        /// </summary>
        /// <param name="label">Parameter name.</param>
        /// <param name="value">Parameter value.</param>
        /// <returns>The value.</returns>
        internal static string Logging(string label, string value)
        {
            Logger.DebugLogging(label + " : " + value);
            return value;
        }

        /// <summary>
        /// Joins the values of an option that the command line split at blanks next to a separator
        /// ("a=1," "b=2" gives "a=1,b=2"); values not joined by a separator stay apart.
        /// </summary>
        /// <param name="values">Option values.</param>
        /// <param name="separator">Separator.</param>
        /// <returns>Joined values.</returns>
        internal static string[] GetJoinedStringArrayByComma(string[] values, char separator)
        {
            List<string> joined = new List<string>();
            foreach (string value in values)
            {
                int last = joined.Count - 1;
                if (last >= 0 && (joined[last].EndsWith(separator.ToString(), StringComparison.Ordinal) || value.StartsWith(separator.ToString(), StringComparison.Ordinal)))
                {
                    joined[last] += value;
                }
                else
                {
                    joined.Add(value);
                }
            }

            return joined.ToArray();
        }

        /// <summary>
        /// Follows a path ('\\' or '/' between the levels, letter case ignored) down a view's tree.
        /// Hosts and machines stand in the tree as child nodes of their groups, so a path may end
        /// at one of them.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="path">Path.</param>
        /// <param name="matchCount">Number of the path's levels left unmatched: 0 when the whole path is found.</param>
        /// <param name="containHost">true: the path names a host or machine.</param>
        /// <returns>The node the whole path leads to; null when a level is missing.</returns>
        internal static TreeNodeItem GetTargetTreeNodeItem(ViewType viewType, string path, out int matchCount, bool containHost = false)
        {
            matchCount = 0;
            TreeNodeItem node = null;
            string[] names = (path ?? string.Empty).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
            {
                return null;
            }

            TreeNodeItem[] nodes = Context.Instance.Proxy.EnumerateTreeNodeItemTop(viewType);
            foreach (string name in names)
            {
                TreeNodeItem parent = node;
                if (node != null)
                {
                    nodes = Context.Instance.Proxy.EnumerateChildTreeNodeItem(viewType, node.Guid);
                }

                node = null;
                foreach (TreeNodeItem item in nodes ?? new TreeNodeItem[0])
                {
                    if (item != null && string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        node = item;
                        break;
                    }
                }

                // A host stands in no group view's children (they are groups and machines): the last level of a
                // path that names one is a host of its group.
                if (node == null && containHost && viewType == ViewType.GroupView && parent != null && matchCount == names.Length - 1)
                {
                    node = SearchHost(parent.Guid, name);
                }

                if (node == null)
                {
                    matchCount = names.Length - matchCount;
                    return null;
                }

                matchCount++;
            }

            matchCount = 0;
            return node;
        }

        /// <summary>
        /// Searches a node by its path, or by its name in the whole view when no '\\' or '/' is
        /// given (letter case ignored).
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="path">Path or name.</param>
        /// <param name="hitCount">Number of nodes found.</param>
        /// <param name="containHost">true: the path names a host or machine.</param>
        /// <returns>The first node found; null when none.</returns>
        internal static TreeNodeItem SearchTargetTreeNodeItem(ViewType viewType, string path, out int hitCount, bool containHost = false)
        {
            hitCount = 0;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (IsPath(path))
            {
                int levels;
                TreeNodeItem node = GetTargetTreeNodeItem(viewType, path, out levels, containHost);
                hitCount = node == null ? 0 : 1;
                return node;
            }

            TreeNodeItem found = null;
            List<Guid> ids = new List<Guid>();
            foreach (TreeNodeItem item in Context.Instance.Proxy.EnumerateTreeNodeItemAll(viewType) ?? new TreeNodeItem[0])
            {
                if (item != null && string.Equals(item.Name, path, StringComparison.CurrentCultureIgnoreCase) && !ids.Contains(item.Guid))
                {
                    ids.Add(item.Guid);
                    if (found == null)
                    {
                        found = item;
                    }
                }
            }

            hitCount = ids.Count;
            return found;
        }

        /// <summary>
        /// Reads a view given before a path ("group:a\\b"): the view's name with or without
        /// "View", letter case ignored.
        /// </summary>
        /// <param name="fullPath">Path with its view.</param>
        /// <param name="viewType">The view; GroupView when none is given.</param>
        /// <returns>The path without its view.</returns>
        internal static string GetFullPath(string fullPath, out ViewType viewType)
        {
            viewType = ViewType.GroupView;
            string[] parts = fullPath.Split(new char[] { ':' }, 2);
            if (parts.Length < 2)
            {
                return fullPath;
            }

            viewType = GetViewType(parts[0]);
            return parts[1];
        }

        /// <summary>
        /// Reads a path (a view may stand before it, else the given one) and finds it in its view.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="defaultViewType">View of a path written without one.</param>
        /// <param name="viewType">The path's view.</param>
        /// <returns>The path as the tree names it ('\\' between the levels); null when not found.</returns>
        internal static string GetFullPath(string path, ViewType defaultViewType, out ViewType viewType)
        {
            viewType = defaultViewType;
            string plain = path.IndexOf(':') >= 0 ? GetFullPath(path, out viewType) : path;

            List<string> names = new List<string>();
            TreeNodeItem[] nodes = Context.Instance.Proxy.EnumerateTreeNodeItemTop(viewType);
            TreeNodeItem node = null;
            foreach (string name in plain.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (node != null)
                {
                    nodes = Context.Instance.Proxy.EnumerateChildTreeNodeItem(viewType, node.Guid);
                }

                node = null;
                foreach (TreeNodeItem item in nodes ?? new TreeNodeItem[0])
                {
                    if (item != null && string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        node = item;
                        break;
                    }
                }

                if (node == null)
                {
                    return null;
                }

                names.Add(node.Name);
            }

            return names.Count == 0 ? null : string.Join("\\", names.ToArray());
        }

        /// <summary>
        /// Checks that a path names a node of a view.
        /// </summary>
        /// <param name="path">Path ('\\' between the levels).</param>
        /// <param name="viewType">View.</param>
        /// <returns>The path.</returns>
        /// <exception cref="ArgumentException">The view has no such path.</exception>
        internal static string CheckView(string path, ViewType viewType)
        {
            int levels;
            if (GetTargetTreeNodeItem(viewType, path, out levels) == null)
            {
                throw new ArgumentException(EditErrorMessage(Resource.NotFound, "Path", path));
            }

            return path;
        }

        /// <summary>
        /// Gets a group of a view by its path.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="path">Group path ('\\' between the levels).</param>
        /// <returns>The group; null when not found.</returns>
        internal static ServerGroup GetServerGroup(ViewType viewType, string path)
        {
            try
            {
                return Context.Instance.Proxy.QueryGroupByPath(viewType, path);
            }
            catch (System.ServiceModel.FaultException<ArgumentException>)
            {
                // The connector refuses a path that names no group.
                return null;
            }
        }

        /// <summary>
        /// Gets a group of the group view by its path.
        /// </summary>
        /// <param name="path">Group path ('\\' between the levels).</param>
        /// <returns>The group.</returns>
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">The connector's refusal of a path that names no group.</exception>
        internal static ServerGroup GetGroupFromPath(string path)
        {
            return Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, path);
        }

        /// <summary>
        /// Searches a group of the group view by its path.
        /// </summary>
        /// <param name="path">Group path ('\\' between the levels).</param>
        /// <returns>The group; null when not found.</returns>
        internal static ServerGroup SearchGroup(string path)
        {
            return GetServerGroup(ViewType.GroupView, path);
        }

        /// <summary>
        /// Gets the identifier of a machine node by its path or name.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="path">Path or name.</param>
        /// <param name="hitCount">Number of nodes found.</param>
        /// <returns>The first node's identifier; Guid.Empty when none.</returns>
        internal static Guid GetMachineId(ViewType viewType, string path, out int hitCount)
        {
            TreeNodeItem node = SearchTargetTreeNodeItem(viewType, path, out hitCount, true);
            return node == null ? Guid.Empty : node.Guid;
        }

        /// <summary>
        /// Gets the identifier of a virtual machine server of the virtual view by its path or name.
        /// </summary>
        /// <param name="vmsName">Path or name.</param>
        /// <param name="hitCount">Number of servers found.</param>
        /// <returns>The first server's identifier; Guid.Empty when none.</returns>
        internal static Guid GetVMServerIdByVmsName(string vmsName, out int hitCount)
        {
            hitCount = 0;
            Guid found = Guid.Empty;
            if (!string.IsNullOrEmpty(vmsName) && vmsName.IndexOf('\\') >= 0)
            {
                int levels;
                TreeNodeItem node = GetTargetTreeNodeItem(ViewType.VirtualView, vmsName, out levels, true);
                if (node != null && (node.MachineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    hitCount = 1;
                    found = node.Guid;
                }

                return found;
            }

            List<Guid> ids = new List<Guid>();
            foreach (TreeNodeItem item in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.VirtualView) ?? new TreeNodeItem[0])
            {
                if (item != null && (item.MachineType & MachineType.VMServer) == MachineType.VMServer
                    && string.Equals(item.Name, vmsName, StringComparison.CurrentCultureIgnoreCase) && !ids.Contains(item.Guid))
                {
                    ids.Add(item.Guid);
                }
            }

            hitCount = ids.Count;
            return ids.Count == 0 ? Guid.Empty : ids[0];
        }

        /// <summary>
        /// Searches a machine by its UUID or its name (see SearchMachine) and reads it.
        /// </summary>
        /// <param name="key">UUID or name.</param>
        /// <param name="viewType">View whose tree holds the machine.</param>
        /// <param name="isUuid">true: key is the machine's UUID.</param>
        /// <returns>The machine.</returns>
        /// <exception cref="ArgumentException">No machine, or more than one, matches.</exception>
        internal static Machine SearchMachineModel(string key, ViewType viewType, bool isUuid)
        {
            return Context.Instance.Proxy.QueryMachine(SearchMachine(key, viewType, isUuid));
        }

        /// <summary>
        /// Gets the manager type of a disk array from the array's type name.
        /// </summary>
        /// <param name="diskArray">Disk array.</param>
        /// <returns>Manager type; None for an unknown type.</returns>
        internal static ManagerType GetStorageTypeByDiskArry(DiskArray diskArray)
        {
            if (diskArray == null || string.IsNullOrEmpty(diskArray.Type))
            {
                return ManagerType.None;
            }

            switch (diskArray.Type.ToUpperInvariant())
            {
                case "CLARIX":
                case "CLARIION":
                    return ManagerType.Clarix;
                case "SYMMETRIX":
                    return ManagerType.Symmetrix;
                case "ISTORAGE":
                case "SELDATOR":
                    return ManagerType.SeldaTor;
                case "NETAPPSTORAGE":
                    return ManagerType.NetAppStorage;
                case "SMI-S":
                    return ManagerType.SmisService;
                default:
                    return ManagerType.None;
            }
        }

        /// <summary>
        /// Gets the name a manager is shown by: its host name, else its IP address, else its URL.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <returns>Name; empty when the manager has none of them.</returns>
        internal static string GetManagerName(Manager manager)
        {
            if (manager == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(manager.HostName))
            {
                return manager.HostName;
            }

            if (manager.IpAddress != null)
            {
                return manager.IpAddress.ToString();
            }

            return manager.Url == null ? string.Empty : manager.Url.ToString();
        }

        /// <summary>
        /// Highest NIC number of a machine.
        /// </summary>
        internal const int MaxNICNumber = 10;

        /// <summary>
        /// Tells whether a parameter is a path (it has '\\' or '/' between levels).
        /// </summary>
        /// <param name="value">Parameter.</param>
        /// <returns>true: a path.</returns>
        internal static bool IsPath(string value)
        {
            return !string.IsNullOrEmpty(value) && value.IndexOfAny(new char[] { '\\', '/' }) >= 0;
        }

        /// <summary>
        /// Reads a view's name: the ViewType name with or without "View", letter case ignored
        /// ("group", "GroupView"), or "operation".
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>The view.</returns>
        /// <exception cref="ArgumentException">No such view.</exception>
        internal static ViewType GetViewType(string name)
        {
            string text = (name ?? string.Empty).Trim();
            // "operation" (the commands' SubInformation) is the operation tree: the group view, which
            // the other commands (and Conversion/Path's default) take for it.
            if (string.Equals(text, "operation", StringComparison.OrdinalIgnoreCase))
            {
                return ViewType.GroupView;
            }

            if (!text.EndsWith("View", StringComparison.OrdinalIgnoreCase))
            {
                text += "View";
            }

            ViewType viewType;
            if (!Enum.TryParse(text, true, out viewType) || !Enum.IsDefined(typeof(ViewType), viewType))
            {
                throw new ArgumentException(EditErrorMessage(Resource.InvalidValueError, "View", name));
            }

            return viewType;
        }

        /// <summary>
        /// Gets the name a view is written with before a path (the inverse of GetViewType).
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <returns>Name, lower case.</returns>
        internal static string GetViewTypeString(ViewType viewType)
        {
            string name = viewType.ToString();
            return name.Substring(0, name.Length - "View".Length).ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks that a string is a MAC address: six pairs of hex digits divided by ':' or '-'.
        /// </summary>
        /// <param name="value">Text.</param>
        /// <returns>true: a MAC address.</returns>
        internal static bool IsMACAddress(string value)
        {
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9A-Fa-f]{2}([:-])[0-9A-Fa-f]{2}(\\1[0-9A-Fa-f]{2}){4}$");
        }

        /// <summary>
        /// Reads an option's count value (args[index]).
        /// </summary>
        /// <param name="args">Arguments.</param>
        /// <param name="index">Index of the value.</param>
        /// <param name="count">The count read.</param>
        /// <returns>false: the value is missing or no number.</returns>
        internal static bool GetCount(string[] args, int index, ref ulong count)
        {
            ulong value;
            if (index >= args.Length || !ulong.TryParse(args[index], NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            count = value;
            return true;
        }

        /// <summary>
        /// Reads an option's count value (args[index]) within its range.
        /// </summary>
        /// <param name="args">Arguments.</param>
        /// <param name="index">Index of the value.</param>
        /// <param name="count">The count read.</param>
        /// <param name="min">Lowest count.</param>
        /// <param name="max">Highest count.</param>
        /// <returns>false: the value is missing, no number or out of range.</returns>
        internal static bool GetCount(string[] args, int index, ref uint count, uint min, uint max)
        {
            ulong value = 0;
            if (!GetCount(args, index, ref value) || value < min || value > max)
            {
                return false;
            }

            count = (uint)value;
            return true;
        }

        /// <summary>
        /// Reads a NIC number (1 to MaxNICNumber).
        /// </summary>
        /// <param name="value">NIC number text.</param>
        /// <param name="nicNumber">NIC number.</param>
        /// <exception cref="ArgumentException">No NIC number.</exception>
        internal static void CheckNicNumber(string value, out int nicNumber)
        {
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out nicNumber) || nicNumber < 1 || nicNumber > MaxNICNumber)
            {
                throw new ArgumentException(EditErrorMessage(Resource.IllegalValueError, "NicNumber", value));
            }
        }

        /// <summary>
        /// Builds the path of a group from its parents ('\\' between the levels).
        /// </summary>
        /// <param name="groupId">Group.</param>
        /// <param name="groups">All groups.</param>
        /// <returns>Path; empty when the group is not among them.</returns>
        internal static string GetGroupPath(Guid groupId, IEnumerable<ServerGroup> groups)
        {
            Dictionary<Guid, ServerGroup> byId = new Dictionary<Guid, ServerGroup>();
            foreach (ServerGroup group in groups)
            {
                byId[group.Identifier] = group;
            }

            List<string> names = new List<string>();
            ServerGroup current;
            while (byId.TryGetValue(groupId, out current) && names.Count <= byId.Count)
            {
                names.Insert(0, current.Name);
                groupId = current.ParentGroupId;
            }

            return string.Join("\\", names.ToArray());
        }

        /// <summary>
        /// Searches a node by its name among the children of a node (letter case ignored).
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="parentId">Parent node; Guid.Empty: the top nodes.</param>
        /// <param name="items">All nodes of the view.</param>
        /// <param name="matchCount">Number of nodes found.</param>
        /// <param name="node">First node found; null when none.</param>
        /// <returns>The node's identifier; Guid.Empty when none.</returns>
        internal static Guid SearchNode(string name, Guid parentId, TreeNodeItem[] items, out int matchCount, out TreeNodeItem node)
        {
            HashSet<Guid> ids = new HashSet<Guid>();
            foreach (TreeNodeItem item in items)
            {
                ids.Add(item.Guid);
            }

            matchCount = 0;
            node = null;
            foreach (TreeNodeItem item in items)
            {
                bool child = parentId == Guid.Empty ? !ids.Contains(item.ParentId) : item.ParentId == parentId;
                if (child && string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    matchCount++;
                    if (node == null)
                    {
                        node = item;
                    }
                }
            }

            return node == null ? Guid.Empty : node.Guid;
        }

        /// <summary>
        /// Finds the machine of the given name (exact match).
        /// </summary>
        /// <param name="machines">Machines.</param>
        /// <param name="name">Name.</param>
        /// <returns>The machine; null when none has the name.</returns>
        internal static MachineDetail FindMachineDetail(IEnumerable<MachineDetail> machines, string name)
        {
            foreach (MachineDetail machine in machines)
            {
                if (machine.Machine != null && machine.Machine.Name == name)
                {
                    return machine;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads a manager type given on the command line or as a disk array's type: its name
        /// there, or the ManagerType name, letter case ignored.
        /// </summary>
        /// <param name="name">Type name.</param>
        /// <returns>Manager type; None for an unknown name.</returns>
        internal static ManagerType IsManagerType(string name)
        {
            switch ((name ?? string.Empty).ToLowerInvariant())
            {
                case "dpm":
                    return ManagerType.DpmWinLinux;
                case "vc":
                case "vcenter":
                    return ManagerType.VirtualCenter;
                case "xen":
                    return ManagerType.XenManager;
                case "esxi":
                    return ManagerType.StandaloneEsxManager;
                case "hyper-v":
                    return ManagerType.HyperVManager;
                case "hyper-v-cluster":
                    return ManagerType.HyperVCluster;
                case "kvm":
                    return ManagerType.KvmManager;
                case "nvp":
                    return ManagerType.NetvisorPro;
                case "lb":
                case "slb":
                    return ManagerType.SoftwareLoadBalancer;
                case "pfc":
                    return ManagerType.ProgrammableFlowController;
                case "istorage":
                case "seldator":
                    return ManagerType.SeldaTor;
                case "clariion":
                case "clarix":
                    return ManagerType.Clarix;
                case "netapp":
                    return ManagerType.NetAppStorage;
                case "smi-s":
                    return ManagerType.SmisService;
            }

            ManagerType type;
            if (Enum.TryParse(name, true, out type) && Enum.IsDefined(typeof(ManagerType), type))
            {
                return type;
            }

            return ManagerType.None;
        }

        /// <summary>
        /// Gets the path of a machine in a view.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="machineId">Machine.</param>
        /// <returns>Path; empty when the machine is not in the view.</returns>
        internal static string GetViewPath(ViewType viewType, Guid machineId)
        {
            Dictionary<ViewType, string> paths = Context.Instance.Proxy.GetMachineViewPath(machineId);
            string path;
            return paths != null && paths.TryGetValue(viewType, out path) && path != null ? path : string.Empty;
        }

        /// <summary>
        /// Gets the text a scenario point is shown with (its name).
        /// </summary>
        /// <param name="point">Scenario point.</param>
        /// <returns>Text.</returns>
        internal static string GetScenarioPointString(ScenarioPoint point)
        {
            return point.ToString();
        }

        /// <summary>
        /// Gets the default model of a general group: its first child group that is a model
        /// (physical, virtual machine or virtual machine server).
        /// </summary>
        /// <param name="group">Group.</param>
        /// <returns>The model; null when the group has none.</returns>
        internal static ServerGroup GetDefaultModel(ServerGroup group)
        {
            if (group == null)
            {
                return null;
            }

            foreach (ServerGroup child in Context.Instance.Proxy.EnumerateGroup())
            {
                if (child.ParentGroupId == group.Identifier
                    && (child.Type == ServerGroupType.Physical || child.Type == ServerGroupType.VM || child.Type == ServerGroupType.VMServer))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the default model of the general group of a path.
        /// </summary>
        /// <param name="groupPath">Group path ('\\' between the levels).</param>
        /// <returns>The model; null when the group or its model is missing.</returns>
        internal static ServerGroup GetDefaultModel(string groupPath)
        {
            return GetDefaultModel(GetGroupFromPath(groupPath));
        }

        /// <summary>
        /// Gets the machine type of a group: that of its default model for a general group.
        /// </summary>
        /// <param name="group">Group.</param>
        /// <returns>Type; Unknown for a general group without a model.</returns>
        internal static ServerGroupType GetModelType(ServerGroup group)
        {
            if (group.Type != ServerGroupType.General)
            {
                return group.Type;
            }

            ServerGroup model = GetDefaultModel(group);
            return model == null ? ServerGroupType.Unknown : model.Type;
        }

        /// <summary>
        /// Reads an option's IP address value (args[index]).
        /// </summary>
        /// <param name="args">Arguments.</param>
        /// <param name="index">Index of the value.</param>
        /// <param name="ipAddress">The address read.</param>
        /// <returns>false: the value is missing or no address.</returns>
        internal static bool GetIPAddress(string[] args, int index, ref IPAddress ipAddress)
        {
            IPAddress value;
            if (index >= args.Length || !IsIPAddress(args[index], out value))
            {
                return false;
            }

            ipAddress = value;
            return true;
        }

        /// <summary>
        /// Reads an IPv4 or IPv6 address.
        /// </summary>
        /// <param name="value">Text.</param>
        /// <param name="ipAddress">The address.</param>
        /// <returns>true: an address.</returns>
        internal static bool IsIPAddress(string value, out IPAddress ipAddress)
        {
            ipAddress = null;
            return !string.IsNullOrEmpty(value) && IPAddress.TryParse(value, out ipAddress)
                && (ipAddress.AddressFamily == AddressFamily.InterNetwork || ipAddress.AddressFamily == AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// Compares two addresses of one family as numbers.
        /// </summary>
        /// <param name="x">First address.</param>
        /// <param name="y">Second address.</param>
        /// <returns>Less than 0, 0 or more than 0 as x is lower than, equal to or higher than y.</returns>
        internal static int CompareIPAddress(IPAddress x, IPAddress y)
        {
            byte[] a = x.GetAddressBytes();
            byte[] b = y.GetAddressBytes();
            if (a.Length != b.Length)
            {
                return a.Length.CompareTo(b.Length);
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Tells whether a text holds a control character.
        /// </summary>
        /// <param name="value">Text.</param>
        /// <returns>true: it holds one.</returns>
        internal static bool CheckControlChar(string value)
        {
            foreach (char c in value ?? string.Empty)
            {
                if (char.IsControl(c))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares a machine name given on the command line with a machine's name.
        /// </summary>
        /// <param name="name">Name given.</param>
        /// <param name="machineName">Machine's name.</param>
        /// <param name="exactMatch">true: the whole name; false: a part of it.</param>
        /// <param name="comparison">Comparison.</param>
        /// <returns>true: the names match.</returns>
        internal static bool EqualsMachine(string name, string machineName, bool exactMatch, StringComparison comparison)
        {
            if (name == null || machineName == null)
            {
                return false;
            }

            return exactMatch ? string.Equals(name, machineName, comparison) : machineName.IndexOf(name, comparison) >= 0;
        }

        /// <summary>
        /// Searches a machine node by its name among the children of a node (letter case ignored).
        /// </summary>
        /// <param name="name">Machine name.</param>
        /// <param name="parentId">Parent node; Guid.Empty: the top nodes.</param>
        /// <param name="items">All nodes of the view.</param>
        /// <param name="matchCount">Number of machine nodes found.</param>
        /// <param name="node">First machine node found; null when none.</param>
        /// <returns>The node's identifier; Guid.Empty when none.</returns>
        internal static Guid SearchMachineNode(string name, Guid parentId, TreeNodeItem[] items, out int matchCount, out TreeNodeItem node)
        {
            List<TreeNodeItem> machines = new List<TreeNodeItem>();
            foreach (TreeNodeItem item in items)
            {
                if (item.MachineType != MachineType.None)
                {
                    machines.Add(item);
                }
            }

            HashSet<Guid> ids = new HashSet<Guid>();
            foreach (TreeNodeItem item in items)
            {
                ids.Add(item.Guid);
            }

            matchCount = 0;
            node = null;
            foreach (TreeNodeItem item in machines)
            {
                bool child = parentId == Guid.Empty ? !ids.Contains(item.ParentId) : item.ParentId == parentId;
                if (child && string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    matchCount++;
                    if (node == null)
                    {
                        node = item;
                    }
                }
            }

            return node == null ? Guid.Empty : node.Guid;
        }

        /// <summary>
        /// Gets the machines of paths of a view: a machine node gives its machine, another node
        /// the machines below it.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="paths">Paths ('\\' or '/' between the levels).</param>
        /// <param name="notFoundList">Paths not found.</param>
        /// <returns>Machine identifiers, each once.</returns>
        internal static List<Guid> GetMachineListFromPath(ViewType viewType, List<string> paths, out List<string> notFoundList)
        {
            List<Guid> ids = new List<Guid>();
            notFoundList = new List<string>();
            TreeNodeItem[] all = null;
            foreach (string path in paths)
            {
                int levels;
                TreeNodeItem node = GetTargetTreeNodeItem(viewType, path.Replace('/', '\\'), out levels, true);
                if (node == null)
                {
                    notFoundList.Add(path);
                    continue;
                }

                if (node.MachineType != MachineType.None)
                {
                    if (!ids.Contains(node.Guid))
                    {
                        ids.Add(node.Guid);
                    }

                    continue;
                }

                all = all ?? Context.Instance.Proxy.EnumerateTreeNodeItemAll(viewType) ?? new TreeNodeItem[0];
                List<Guid> parents = new List<Guid> { node.Guid };
                for (int i = 0; i < parents.Count; i++)
                {
                    foreach (TreeNodeItem item in all)
                    {
                        if (item.ParentId == parents[i] && !parents.Contains(item.Guid))
                        {
                            parents.Add(item.Guid);
                            if (item.MachineType != MachineType.None && !ids.Contains(item.Guid))
                            {
                                ids.Add(item.Guid);
                            }
                        }
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// Gets the machines of names (letter case ignored).
        /// </summary>
        /// <param name="names">Machine names.</param>
        /// <param name="notFoundList">Names no machine has.</param>
        /// <returns>Machine identifiers.</returns>
        internal static List<Guid> GetMachineListFromName(List<string> names, out List<string> notFoundList)
        {
            List<Guid> ids = new List<Guid>();
            notFoundList = new List<string>();
            Machine[] machines = Context.Instance.Proxy.EnumerateMachine().ToArray();
            foreach (string name in names)
            {
                bool found = false;
                foreach (Machine machine in machines)
                {
                    if (string.Equals(machine.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        found = true;
                        if (!ids.Contains(machine.Identifier))
                        {
                            ids.Add(machine.Identifier);
                        }
                    }
                }

                if (!found)
                {
                    notFoundList.Add(name);
                }
            }

            return ids;
        }

        /// <summary>
        /// Gets the machines of UUIDs.
        /// </summary>
        /// <param name="uuids">UUIDs.</param>
        /// <param name="formatErrorList">Values that are no UUID.</param>
        /// <param name="notFoundList">UUIDs no machine has.</param>
        /// <returns>Machine identifiers.</returns>
        internal static List<Guid> GetMachineListFromUuid(List<string> uuids, out List<string> formatErrorList, out List<string> notFoundList)
        {
            List<Guid> ids = new List<Guid>();
            formatErrorList = new List<string>();
            notFoundList = new List<string>();
            Machine[] machines = Context.Instance.Proxy.EnumerateMachine().ToArray();
            foreach (string value in uuids)
            {
                Guid uuid;
                if (!Guid.TryParse(value, out uuid))
                {
                    formatErrorList.Add(value);
                    continue;
                }

                Machine machine = Array.Find(machines, m => m.Uuid == uuid);
                if (machine == null)
                {
                    notFoundList.Add(value);
                }
                else if (!ids.Contains(machine.Identifier))
                {
                    ids.Add(machine.Identifier);
                }
            }

            return ids;
        }

        /// <summary>
        /// Gets the machines of primary MAC addresses (':' or '-' between the pairs, letter case
        /// ignored).
        /// </summary>
        /// <param name="macs">MAC addresses.</param>
        /// <param name="formatErrorList">Values that are no MAC address.</param>
        /// <param name="notFoundList">Addresses no machine has.</param>
        /// <returns>Machine identifiers.</returns>
        internal static List<Guid> GetMachineListFromMac(List<string> macs, out List<string> formatErrorList, out List<string> notFoundList)
        {
            List<Guid> ids = new List<Guid>();
            formatErrorList = new List<string>();
            notFoundList = new List<string>();
            Dictionary<string, Guid> byMac = null;
            foreach (string value in macs)
            {
                if (!IsMACAddress(value))
                {
                    formatErrorList.Add(value);
                    continue;
                }

                if (byMac == null)
                {
                    byMac = new Dictionary<string, Guid>();
                    foreach (Machine machine in Context.Instance.Proxy.EnumerateMachine())
                    {
                        string mac = Context.Instance.Proxy.GetMachinePrimaryMacAddress(machine.Identifier);
                        if (!string.IsNullOrEmpty(mac))
                        {
                            byMac[mac.Replace('-', ':').ToUpperInvariant()] = machine.Identifier;
                        }
                    }
                }

                Guid id;
                if (!byMac.TryGetValue(value.Replace('-', ':').ToUpperInvariant(), out id))
                {
                    notFoundList.Add(value);
                }
                else if (!ids.Contains(id))
                {
                    ids.Add(id);
                }
            }

            return ids;
        }

        /// <summary>
        /// Tells whether a group type is a model (physical, virtual machine or virtual machine
        /// server).
        /// </summary>
        /// <param name="type">Group type.</param>
        /// <returns>true: a model.</returns>
        internal static bool IsModel(ServerGroupType type)
        {
            return type == ServerGroupType.Physical || type == ServerGroupType.VM || type == ServerGroupType.VMServer;
        }

        /// <summary>
        /// Writes a switch as "on" or "off".
        /// </summary>
        /// <param name="value">Switch.</param>
        /// <returns>"on" or "off".</returns>
        internal static string ConvertToOnOrOff(bool value)
        {
            return value ? "on" : "off";
        }

        /// <summary>
        /// Reads a network device type given on the command line: the NetworkDeviceType name,
        /// letter case ignored.
        /// </summary>
        /// <param name="name">Type name.</param>
        /// <returns>Device type; None when the name is no network device type.</returns>
        internal static NetworkDeviceType GetNetworkDeviceType(string name)
        {
            NetworkDeviceType type;
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]) || !Enum.TryParse(name, true, out type) || !Enum.IsDefined(typeof(NetworkDeviceType), type))
            {
                return NetworkDeviceType.None;
            }

            return type;
        }

        /// <summary>
        /// Searches the nodes of a path, or of a name in the whole view when no '\\' is given.
        /// </summary>
        /// <param name="viewType">View.</param>
        /// <param name="path">Path or name.</param>
        /// <param name="containHost">true: the path names a host or machine.</param>
        /// <returns>Identifiers of the nodes found; null when none.</returns>
        internal static Guid[] SearchTreeNodeIds(ViewType viewType, string path, bool containHost)
        {
            List<Guid> ids = new List<Guid>();
            if (!string.IsNullOrEmpty(path) && path.IndexOf('\\') >= 0)
            {
                int levels;
                TreeNodeItem node = GetTargetTreeNodeItem(viewType, path, out levels, containHost);
                if (node != null)
                {
                    ids.Add(node.Guid);
                }
            }
            else
            {
                foreach (TreeNodeItem item in Context.Instance.Proxy.EnumerateTreeNodeItemAll(viewType) ?? new TreeNodeItem[0])
                {
                    if (item != null && string.Equals(item.Name, path, StringComparison.CurrentCultureIgnoreCase) && !ids.Contains(item.Guid))
                    {
                        ids.Add(item.Guid);
                    }
                }
            }

            return ids.Count == 0 ? null : ids.ToArray();
        }

        /// <summary>
        /// Gets the datastore and LUN profiles of virtual machine servers, by server name.
        /// </summary>
        /// <param name="vmsIds">Virtual machine servers.</param>
        /// <returns>Server name to its storage profiles.</returns>
        internal static Dictionary<string, List<StorageProfile>> EnumerateStorageProfile(List<Guid> vmsIds)
        {
            Dictionary<string, List<StorageProfile>> result = new Dictionary<string, List<StorageProfile>>();
            Dictionary<Guid, StorageProfile[]> profiles = Context.Instance.Proxy.EnumerateDatastoreProfile(vmsIds.ToArray());
            foreach (Guid vmsId in vmsIds)
            {
                string name = Context.Instance.Proxy.GetVMServerNameByMachineId(vmsId);
                if (string.IsNullOrEmpty(name))
                {
                    name = vmsId.ToString();
                }

                StorageProfile[] list;
                result[name] = new List<StorageProfile>(profiles != null && profiles.TryGetValue(vmsId, out list) && list != null ? list : new StorageProfile[0]);
            }

            return result;
        }

        /// <summary>
        /// Counts the IPv4 addresses from an address up to the last host address of its subnet.
        /// </summary>
        /// <param name="ipAddress">First address.</param>
        /// <param name="netMask">Net mask.</param>
        /// <param name="hostCount">Number of host addresses from ipAddress on.</param>
        /// <returns>false: no net mask, or the address is the subnet's network or broadcast address.</returns>
        internal static bool GetHostCount(IPAddress ipAddress, IPAddress netMask, ref uint hostCount)
        {
            if (ipAddress == null || netMask == null || ipAddress.AddressFamily != AddressFamily.InterNetwork || !IsNetmask(netMask.ToString()))
            {
                return false;
            }

            uint ip = ToUInt32(ipAddress);
            uint mask = ToUInt32(netMask);
            uint network = ip & mask;
            uint broadcast = network | ~mask;
            if (ip == network || ip == broadcast)
            {
                return false;
            }

            hostCount = broadcast - ip;
            return true;
        }

        /// <summary>
        /// Steps an address on to the next one.
        /// </summary>
        /// <param name="ipAddress">Address, replaced by the next one.</param>
        /// <param name="netMask">Net mask of the subnet.</param>
        internal static void GetNextIPAddress(ref IPAddress ipAddress, IPAddress netMask)
        {
            byte[] bytes = ipAddress.GetAddressBytes();
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                if (++bytes[i] != 0)
                {
                    break;
                }
            }

            ipAddress = new IPAddress(bytes);
        }

        /// <summary>
        /// Splits a name into its text and its trailing number ("host09": "host", 9, 2 digits).
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="baseName">Text before the number.</param>
        /// <param name="numberLength">Digits of the number; 1 when there is none.</param>
        /// <returns>The number; 0 when there is none.</returns>
        internal static decimal SplitNameAndNumber(string name, out string baseName, out int numberLength)
        {
            int start = name.Length;
            while (start > 0 && char.IsDigit(name[start - 1]))
            {
                start--;
            }

            baseName = name.Substring(0, start);
            numberLength = Math.Max(1, name.Length - start);
            return start == name.Length ? 0 : decimal.Parse(name.Substring(start), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads an IPv4 address as a number.
        /// </summary>
        /// <param name="address">Address.</param>
        /// <returns>Number.</returns>
        private static uint ToUInt32(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }

        /// <summary>
        /// Reads the -point value of software set on a group: online or offline.
        /// </summary>
        /// <param name="point">Value given.</param>
        /// <returns>Scenario point.</returns>
        /// <exception cref="ArgumentException">No point of a group.</exception>
        internal static ScenarioPoint GetScenarioPointGroup(string point)
        {
            return GetScenarioPoint(point, new string[] { "Online", "Offline" }, "Group", null);
        }

        /// <summary>
        /// Reads the -point value of software set on a host: preonline, online, postonline,
        /// preoffline, offline or postoffline.
        /// </summary>
        /// <param name="point">Value given.</param>
        /// <returns>Scenario point.</returns>
        /// <exception cref="ArgumentException">No point of a host.</exception>
        internal static ScenarioPoint GetScenarioPointHost(string point)
        {
            return GetScenarioPoint(point, new string[] { "PreOnline", "PostOnline", "PreOffline", "PostOffline" }, "ServerDef", "Default");
        }

        /// <summary>
        /// Reads the -point value of software set on a machine: preonline, postonline,
        /// preoffline or postoffline.
        /// </summary>
        /// <param name="point">Value given.</param>
        /// <returns>Scenario point.</returns>
        /// <exception cref="ArgumentException">No point of a machine.</exception>
        internal static ScenarioPoint GetScenarioPointMachine(string point)
        {
            return GetScenarioPoint(point, new string[] { "PreOnline", "PostOnline", "PreOffline", "PostOffline" }, "Machine", null);
        }

        /// <summary>
        /// Reads a -point value as the ScenarioPoint named by the value and the target's kind
        /// ("preonline" on a host: PreOnlineServerDef; "online" on a host: DefaultOnlineServerDef).
        /// </summary>
        /// <param name="point">Value given.</param>
        /// <param name="names">Points of the kind.</param>
        /// <param name="kind">Kind (the ScenarioPoint suffix).</param>
        /// <param name="defaultPrefix">Prefix of the kind's plain online/offline points; null when it has none.</param>
        /// <returns>Scenario point.</returns>
        private static ScenarioPoint GetScenarioPoint(string point, string[] names, string kind, string defaultPrefix)
        {
            List<string> candidates = new List<string>(names);
            if (defaultPrefix != null)
            {
                candidates.Add("Online");
                candidates.Add("Offline");
            }

            foreach (string name in candidates)
            {
                if (string.Equals(name, point, StringComparison.OrdinalIgnoreCase))
                {
                    string prefix = defaultPrefix != null && (name == "Online" || name == "Offline") ? defaultPrefix : string.Empty;
                    return (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), prefix + name + kind);
                }
            }

            throw new ArgumentException(EditErrorMessage(Resource.InvalidValueError, "-point", point));
        }

        /// <summary>
        /// Reads an OS name given on the command line as its code: a number is the code itself;
        /// a name is looked up among the connector's OS names of the type (letter case ignored).
        /// </summary>
        /// <param name="osNameOrCode">OS name or code.</param>
        /// <param name="type">Operating system type of the names.</param>
        /// <returns>The code; -1 when no OS has the name.</returns>
        internal static int GetOsNameCode(string osNameOrCode, OperatingSystemType type)
        {
            int code;
            if (int.TryParse(osNameOrCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
            {
                return code;
            }

            foreach (OsNameInformation info in Context.Instance.Proxy.EnumerateOsNameInformation(type) ?? new OsNameInformation[0])
            {
                if (string.Equals(info.OsName, osNameOrCode, StringComparison.CurrentCultureIgnoreCase))
                {
                    return info.OsNameCode;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the tenant of a group given on the command line by its path: the tenant ID the
        /// group carries.
        /// </summary>
        /// <param name="groupPath">Group path ('/' or '\\' between the levels).</param>
        /// <returns>Tenant ID; null when no such group, empty when the group has no tenant.</returns>
        internal static string GetTenantId(string groupPath)
        {
            ServerGroup group = GetGroupFromPath((groupPath ?? string.Empty).Replace('/', '\\'));
            return group == null ? null : group.TenantId;
        }

        /// <summary>
        /// Tells whether a manager type is registered with no host name of its own: the local
        /// storage managers, which the shell registers as "localhost" (add manager).
        /// </summary>
        /// <param name="type">Manager type.</param>
        /// <returns>true: the manager is known as "localhost".</returns>
        internal static bool IsNotUseHostName(ManagerType type)
        {
            return type == ManagerType.SeldaTor || type == ManagerType.Symmetrix
                || type == ManagerType.Clarix || type == ManagerType.NetAppStorage;
        }

        /// <summary>
        /// Finds a registered manager by its type and the name it is shown by.
        /// </summary>
        /// <param name="type">Manager type.</param>
        /// <param name="name">Name (host name, IP address or URL; letter case ignored).</param>
        /// <returns>The manager; null when none.</returns>
        internal static Manager QueryManagerByType(ManagerType type, string name)
        {
            foreach (Manager manager in Context.Instance.Proxy.EnumerateManager())
            {
                if (manager.Type == type && ManagerUtility.IsManagerByName(manager, name))
                {
                    return manager;
                }
            }

            return null;
        }

        /// <summary>
        /// Tells whether a group's parent path and name (and a host name, when given) make up a
        /// path given on the command line; '\\' and '/' both separate the levels, empty levels
        /// are skipped and letter case is ignored.
        /// </summary>
        /// <param name="parentPath">Path of the group's parent.</param>
        /// <param name="name">Group name.</param>
        /// <param name="path">Path to compare with.</param>
        /// <param name="hostName">Host name under the group; empty for the group itself.</param>
        /// <returns>true: the same path.</returns>
        internal static bool IsMatchGroupPath(string parentPath, string name, string path, string hostName)
        {
            char[] separators = new char[] { '\\', '/' };
            List<string> levels = new List<string>((parentPath ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries));
            levels.Add(name ?? string.Empty);
            if (!string.IsNullOrEmpty(hostName))
            {
                levels.Add(hostName);
            }

            string[] given = (path ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (given.Length != levels.Count)
            {
                return false;
            }

            for (int i = 0; i < given.Length; i++)
            {
                if (!string.Equals(given[i], levels[i], StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the key=value items of an option (the value is what follows the first '=').
        /// </summary>
        /// <param name="parameter">Option values.</param>
        /// <returns>Values by key (letter case of keys ignored); null when an item has no key or
        /// no '=', or a key is given twice.</returns>
        internal static Dictionary<string, string> GetParameterValue(string[] parameter)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            foreach (string item in parameter ?? new string[0])
            {
                int index = item == null ? -1 : item.IndexOf('=');
                if (index <= 0 || values.ContainsKey(item.Substring(0, index)))
                {
                    return null;
                }

                values.Add(item.Substring(0, index), item.Substring(index + 1));
            }

            return values;
        }

        /// <summary>
        /// Gets the built-in administrator's name of an OS type, as the CMDB names it when a host
        /// profile has no account: root for Linux, VMware and ESXi, else Administrator.
        /// </summary>
        /// <param name="type">OS type.</param>
        /// <returns>Account name.</returns>
        internal static string DefaultAccount(OperatingSystemType type)
        {
            if ((type & OperatingSystemType.Linux) == OperatingSystemType.Linux
                || (type & OperatingSystemType.VMware) == OperatingSystemType.VMware
                || (type & OperatingSystemType.ESXi) == OperatingSystemType.ESXi)
            {
                return "root";
            }

            return "Administrator";
        }

        /// <summary>
        /// Reads a device slot given on the command line: a controller name as the device slots
        /// name it, the controller type and its bus number (e.g. "ide0", "scsi1"), or the type
        /// alone (e.g. "scsi", as ctrl= is written), which names its bus 0; letter case ignored.
        /// </summary>
        /// <param name="value">Controller name.</param>
        /// <param name="type">Controller type.</param>
        /// <param name="busNumber">Bus number.</param>
        /// <param name="slot">Slot; the controller names carry none, so 0.</param>
        /// <returns>true: a controller of the device slots.</returns>
        internal static bool TryParseDeviceSlot(string value, out ControllerType type, out int busNumber, out int slot)
        {
            type = ControllerType.Unknown;
            busNumber = 0;
            slot = 0;
            DeviceSlotInformation info = FindDeviceSlot(MachineType.None, value);
            if (info == null)
            {
                return false;
            }

            type = info.Type;
            busNumber = info.BusNumber;
            return true;
        }

        /// <summary>
        /// Finds a device slot of a machine type by its controller name, or by the controller
        /// type alone (its bus 0).
        /// </summary>
        /// <param name="machineType">Machine type.</param>
        /// <param name="controller">Controller name or type.</param>
        /// <returns>The slot; null when the machine type has none of that name.</returns>
        private static DeviceSlotInformation FindDeviceSlot(MachineType machineType, string controller)
        {
            DeviceSlotInformation[] slots = DeviceSlots.EnumDeviceSlots(machineType, controller);
            string name = Array.Find(Enum.GetNames(typeof(ControllerType)), n => string.Equals(n, controller, StringComparison.OrdinalIgnoreCase));
            if (slots.Length == 0 && name != null)
            {
                slots = DeviceSlots.EnumDeviceSlots(machineType, Enum.Parse(typeof(ControllerType), name).ToString() + "0");
            }

            return slots.Length == 0 ? null : slots[0];
        }

        /// <summary>
        /// Gets the controller, bus and position of a disk or drive given as ctrl= and position=
        /// for a machine: the controller (a slot name such as "scsi0", or the type alone for its
        /// bus 0) must be one of the machine's device slots (by its hypervisor; any slot when no
        /// machine is given) and the position one that the slot supports. No controller, or AutoDetect, leaves the slot to the server (controller
        /// None, bus and position 0).
        /// </summary>
        /// <param name="controller">Controller name (e.g. "scsi0"), AutoDetect or null.</param>
        /// <param name="position">Position.</param>
        /// <param name="machineId">Machine (virtual machine or its server); Guid.Empty for none.</param>
        /// <param name="type">Controller type.</param>
        /// <param name="busNumber">Bus number.</param>
        /// <param name="number">Position number.</param>
        /// <returns>true: a slot of the machine.</returns>
        internal static bool GetDeviceSlotInformation(string controller, string position, Guid machineId, out ControllerType type, out int busNumber, out int number)
        {
            type = ControllerType.None;
            busNumber = 0;
            number = 0;
            if (controller == null || string.Equals(controller, "AutoDetect", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            Machine machine = machineId == Guid.Empty ? null : Context.Instance.Proxy.QueryMachine(machineId);
            DeviceSlotInformation info = FindDeviceSlot(machine == null ? MachineType.None : machine.Type, controller);
            if (info == null || !int.TryParse(position, NumberStyles.None, CultureInfo.InvariantCulture, out number)
                || Array.IndexOf(info.SupportedNumbers, number) < 0)
            {
                return false;
            }

            type = info.Type;
            busNumber = info.BusNumber;
            return true;
        }

        /// <summary>
        /// Reads an OS type given as -ostype, by the names that host profile create takes
        /// (letter case ignored): Windows, Linux, Windows-client.
        /// </summary>
        /// <param name="name">OS type name.</param>
        /// <returns>OS type; Unknown for another name.</returns>
        internal static OperatingSystemType GetOsType(string name)
        {
            if (string.Equals(name, "Windows", StringComparison.OrdinalIgnoreCase))
            {
                return OperatingSystemType.WindowsServer;
            }

            if (string.Equals(name, "Linux", StringComparison.OrdinalIgnoreCase))
            {
                return OperatingSystemType.Linux;
            }

            if (string.Equals(name, "Windows-client", StringComparison.OrdinalIgnoreCase))
            {
                return OperatingSystemType.WindowsClient;
            }

            return OperatingSystemType.Unknown;
        }

        /// <summary>
        /// Tells whether a group view node takes the host profile itself: a group or model node
        /// (a host node has no group type); for a host the profile is set on its definition.
        /// </summary>
        /// <param name="groupType">Group type of the node.</param>
        /// <returns>true: a group or model node.</returns>
        internal static bool IsHostProfileTarget(ServerGroupType groupType)
        {
            return groupType != ServerGroupType.Unknown;
        }

        /// <summary>
        /// Reads role names (letter case ignored) into account roles.
        /// </summary>
        /// <param name="names">Role names.</param>
        /// <param name="type">The roles together.</param>
        /// <returns>true: every name is a role.</returns>
        internal static bool TryParseAccountRoleType(string[] names, out AccountRoleType type)
        {
            type = AccountRoleType.Operator;
            if (names == null || names.Length == 0)
            {
                return false;
            }

            foreach (string name in names)
            {
                AccountRoleType role;
                if (!Enum.TryParse(name.Trim(), true, out role) || !Enum.IsDefined(typeof(AccountRoleType), role))
                {
                    return false;
                }

                type |= role;
            }

            return true;
        }

        /// <summary>
        /// Splits the values of -account: each value is one account, its key=value items divided
        /// by ','.
        /// </summary>
        /// <param name="values">Option values.</param>
        /// <returns>The items of each account.</returns>
        internal static string[][] ParseAccountParam(string[] values)
        {
            List<string[]> accounts = new List<string[]>();
            foreach (string value in values ?? new string[0])
            {
                accounts.Add(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }

            return accounts.ToArray();
        }

        /// <summary>
        /// Makes the local accounts of a host profile from the items of -account: Name (needed),
        /// Password and Roles (a role name; given again, the roles add up), letter case of the
        /// keys ignored.
        /// </summary>
        /// <param name="key">Option name, for the messages.</param>
        /// <param name="command">Command, which gets the message of a wrong item.</param>
        /// <param name="accounts">Items of each account.</param>
        /// <param name="source">Source of the profile.</param>
        /// <returns>Accounts; null on a wrong item.</returns>
        internal static AccountProfile[] BindAccountProfiles(string key, CommandBase command, string[][] accounts, ProfileSource source)
        {
            List<AccountProfile> profiles = new List<AccountProfile>();
            foreach (string[] items in accounts ?? new string[0][])
            {
                AccountProfile profile = new AccountProfile();
                profile.Source = source;
                profile.RoleType = AccountRoleType.Operator;
                foreach (string item in items)
                {
                    int index = item.IndexOf('=');
                    string name = index > 0 ? item.Substring(0, index) : item;
                    string value = index > 0 ? item.Substring(index + 1) : null;
                    AccountRoleType role;
                    if (value != null && string.Equals(name, "Name", StringComparison.OrdinalIgnoreCase) && value.Trim().Length > 0)
                    {
                        profile.Name = value;
                    }
                    else if (value != null && string.Equals(name, "Password", StringComparison.OrdinalIgnoreCase))
                    {
                        profile.Password = value;
                        profile.PasswordIsPlainText = true;
                    }
                    else if (value != null && string.Equals(name, "Roles", StringComparison.OrdinalIgnoreCase) && TryParseAccountRoleType(new string[] { value }, out role))
                    {
                        profile.RoleType |= role;
                    }
                    else
                    {
                        command.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, key, item);
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(profile.Name))
                {
                    command.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, key, "Name");
                    return null;
                }

                profiles.Add(profile);
            }

            return profiles.ToArray();
        }

        /// <summary>
        /// Sets a named host profile on a group or host (the connector connects the named profile
        /// by its identifier).
        /// </summary>
        /// <param name="profileId">Named profile.</param>
        /// <param name="type">ServerGroup or ServerDefinition.</param>
        /// <param name="targetId">Group or host definition.</param>
        internal static void SetHostProfileByProfileId(Guid profileId, ElementType type, Guid targetId)
        {
            CustomProfile profile = Context.Instance.Proxy.GetHostProfile(ElementType.CustomProfile, profileId);
            Context.Instance.Proxy.SetHostProfile(type, targetId, profile, new Dictionary<string, bool>());
        }

        /// <summary>
        /// Deletes parts of the host profile of a group or host and sets the rest as its own
        /// profile: the OS setting (then only its OS type is kept, which the connector needs),
        /// the DNS, first logon command and OS service lists, the accounts but the built-in
        /// administrator. Stored passwords are kept.
        /// </summary>
        /// <param name="type">ServerGroup or ServerDefinition.</param>
        /// <param name="targetId">Group or host definition.</param>
        /// <param name="parts">The parts, by their model types.</param>
        internal static void DeleteHostProfile(ElementType type, Guid targetId, List<Type> parts)
        {
            CustomProfile profile = Context.Instance.Proxy.GetHostProfile(type, targetId) ?? new CustomProfile();
            OperatingSystemType osType = profile.OsCustomSetting == null ? OperatingSystemType.Unknown : profile.OsCustomSetting.OperatingSystemType;
            if (profile.OsCustomSetting == null || parts.Contains(typeof(OsCustomSetting)))
            {
                profile.OsCustomSetting = new OsCustomSetting();
                profile.OsCustomSetting.OperatingSystemType = osType;
            }

            profile.OsCustomSetting.NamedFlag = false;
            if (parts.Contains(typeof(OrganizedDefinition)))
            {
                profile.OrganizedDefinition = new OrganizedDefinition();
            }

            if (parts.Contains(typeof(OsCustomDefinition)))
            {
                profile.OsCustomDefinition = new OsCustomDefinition();
            }

            if (parts.Contains(typeof(NetworkCustomDefinition[])))
            {
                profile.NetworkCustomDefinitions.Clear();
            }

            if (parts.Contains(typeof(FirstLogonCommand[])))
            {
                profile.FirstLogonCommands.Clear();
            }

            if (parts.Contains(typeof(OsServiceProfile[])))
            {
                profile.OsServiceProfiles.Clear();
            }

            if (parts.Contains(typeof(AccountProfile[])))
            {
                AccountProfile admin = GuiUnattended.GetBuiltinAdministrator(profile.AccountProfiles);
                profile.AccountProfiles = admin == null ? new AccountProfile[0] : new AccountProfile[] { admin };
            }

            Context.Instance.Proxy.SetHostProfile(type, targetId, profile, new Dictionary<string, bool>());
        }

        #region Group, machine profile and band control options (create/update group, set/create profile, create vm, update vmproperty)

        /// <summary>
        /// Fills the word tables of create group and update group (letter case ignored): -modeltype
        /// and -machinetype take the group types' names, -ostype the OS types' names, -pool the pool
        /// ranges' names; each also takes the word that show group prints for it ("Group", "Group
        /// and Shared" for the pool range). The words are this tree's own: no file gives them.
        /// </summary>
        /// <param name="groupTypeList">Group types by word.</param>
        /// <param name="osTypeList">OS types by word.</param>
        /// <param name="poolRangeTypeList">Pool ranges by word.</param>
        internal static void SetKeyParameter(Dictionary<string, ServerGroupType> groupTypeList, Dictionary<string, OperatingSystemType> osTypeList, Dictionary<string, PoolRange> poolRangeTypeList)
        {
            // The members' names (nameof: the enums hold other versions' names for the same
            // values, which Enum.GetName may give), and the names show group prints (ToString).
            foreach (KeyValuePair<string, ServerGroupType> type in new Dictionary<string, ServerGroupType>
            {
                { nameof(ServerGroupType.Category), ServerGroupType.Category },
                { nameof(ServerGroupType.General), ServerGroupType.General },
                { nameof(ServerGroupType.Physical), ServerGroupType.Physical },
                { nameof(ServerGroupType.VM), ServerGroupType.VM },
                { nameof(ServerGroupType.VMServer), ServerGroupType.VMServer },
            })
            {
                groupTypeList[type.Key.ToLower(CultureInfo.CurrentCulture)] = type.Value;
                groupTypeList[type.Value.ToString().ToLower(CultureInfo.CurrentCulture)] = type.Value;
            }

            foreach (KeyValuePair<string, OperatingSystemType> type in new Dictionary<string, OperatingSystemType>
            {
                { nameof(OperatingSystemType.WindowsServer), OperatingSystemType.WindowsServer },
                { nameof(OperatingSystemType.Linux), OperatingSystemType.Linux },
                { nameof(OperatingSystemType.Hpux), OperatingSystemType.Hpux },
                { nameof(OperatingSystemType.WindowsClient), OperatingSystemType.WindowsClient },
                { nameof(OperatingSystemType.WindowsIpf), OperatingSystemType.WindowsIpf },
                { nameof(OperatingSystemType.LinuxIpf), OperatingSystemType.LinuxIpf },
            })
            {
                osTypeList[type.Key.ToLower(CultureInfo.CurrentCulture)] = type.Value;
                osTypeList[type.Value.ToString().ToLower(CultureInfo.CurrentCulture)] = type.Value;
            }

            poolRangeTypeList["grouponly"] = PoolRange.GroupOnly;
            poolRangeTypeList["group"] = PoolRange.GroupOnly;
            poolRangeTypeList["groupandshared"] = PoolRange.GroupAndShared;
            poolRangeTypeList["group and shared"] = PoolRange.GroupAndShared;
        }

        /// <summary>
        /// Reads a pool range word (letter case ignored).
        /// </summary>
        /// <param name="args">Command line.</param>
        /// <param name="index">Index of the word.</param>
        /// <param name="poolRangeTypeList">Pool ranges by word (SetKeyParameter).</param>
        /// <param name="poolRange">Pool range read.</param>
        /// <returns>true: a known word.</returns>
        internal static bool GetPoolRangeType(string[] args, int index, Dictionary<string, PoolRange> poolRangeTypeList, ref PoolRange poolRange)
        {
            string word = args[index].ToLower(CultureInfo.CurrentCulture);
            if (!poolRangeTypeList.ContainsKey(word))
            {
                return false;
            }

            poolRange = poolRangeTypeList[word];
            return true;
        }

        /// <summary>
        /// Reads the names that follow an option up to the next option: one list, its names
        /// divided by ',' (blanks next to a ',' allowed). Leaves index on the last value read.
        /// </summary>
        /// <param name="args">Command line.</param>
        /// <param name="index">Index of the first value; then of the last one.</param>
        /// <returns>The names; null when one is empty.</returns>
        private static string[] GetNameList(string[] args, ref int index)
        {
            List<string> values = new List<string>();
            for (; index < args.Length && !args[index].StartsWith("-", StringComparison.Ordinal); index++)
            {
                values.Add(args[index]);
            }

            index--;
            List<string> names = new List<string>();
            foreach (string value in GetJoinedStringArrayByComma(values.ToArray(), ','))
            {
                foreach (string name in value.Split(','))
                {
                    if (name.Trim().Length == 0)
                    {
                        return null;
                    }

                    names.Add(name.Trim());
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Reads the virtual networks of -vnet (this tree's own syntax): network names divided by
        /// ',', the first one for NIC 1, the next for NIC 2, up to MaxNICNumber.
        /// </summary>
        /// <param name="args">Command line.</param>
        /// <param name="index">Index of the first value; then of the last one.</param>
        /// <param name="virtualNetworks">Network names by NIC order.</param>
        /// <returns>true: one to MaxNICNumber names, none empty.</returns>
        internal static bool GetVirtualNetwork(string[] args, ref int index, ref string[] virtualNetworks)
        {
            string[] names = GetNameList(args, ref index);
            if (names == null || names.Length == 0 || names.Length > MaxNICNumber)
            {
                return false;
            }

            virtualNetworks = names;
            return true;
        }

        /// <summary>
        /// Sets the virtual networks of a VM model: its machine profile gets one network adapter
        /// for each name (NIC 1 first), connected to that network. Without names a new model keeps
        /// its profile; an update (replace) removes every adapter.
        /// </summary>
        /// <param name="group">VM model (its adapters tagged Model), or general group (Group).</param>
        /// <param name="virtualNetworks">Network names by NIC order.</param>
        /// <param name="replace">true: the adapters replace those of the profile even when there are no names.</param>
        internal static void SetVirtualNetwork(ServerGroup group, string[] virtualNetworks, bool replace)
        {
            if (group == null || ((virtualNetworks == null || virtualNetworks.Length == 0) && !replace))
            {
                return;
            }

            MachineProfile profile = Context.Instance.Proxy.GetMachineProfile(ElementType.ServerGroup, group.Identifier, Guid.Empty) ?? new MachineProfile();
            List<NetworkProfile> networks = new List<NetworkProfile>();
            for (int i = 0; virtualNetworks != null && i < virtualNetworks.Length; i++)
            {
                NetworkProfile network = new NetworkProfile();
                network.Source = group.Type == ServerGroupType.VM ? ProfileSource.Model : ProfileSource.Group;
                network.IndexId = i + 1;
                network.ConnectedDevice = virtualNetworks[i];
                network.ResourceType = ResourceType.EthernetAdapter;
                // a LAN adapter: 007's MachineProfile reads back a profile's adapters flagged Lan or Iscsi
                network.Type = NetworkType.NetworkAdapter | NetworkType.Lan;
                networks.Add(network);
            }

            profile.NetworkProfiles.SetItems(networks);
            Context.Instance.Proxy.SetMachineProfile(ElementType.ServerGroup, group.Identifier, profile);
        }

        /// <summary>
        /// Reads the policy names of -policy (this tree's own syntax): names divided by ','.
        /// </summary>
        /// <param name="args">Command line.</param>
        /// <param name="index">Index of the first value; then of the last one.</param>
        /// <param name="policyNames">Policy names.</param>
        /// <returns>true: at least one name, none empty.</returns>
        /// <exception cref="ArgumentException">A name is given twice.</exception>
        internal static bool GetPolicyOption(string[] args, ref int index, ref string[] policyNames)
        {
            string[] names = GetNameList(args, ref index);
            if (names == null || names.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < names.Length; i++)
            {
                if (Array.FindIndex(names, name => string.Equals(name, names[i], StringComparison.CurrentCultureIgnoreCase)) != i)
                {
                    throw new ArgumentException(EditErrorMessage(Resource.DuplicateSpecify, "-policy", names[i]));
                }
            }

            policyNames = names;
            return true;
        }

        /// <summary>
        /// Looks the policy names up among the connector's policies (letter case ignored).
        /// </summary>
        /// <param name="policyNames">Policy names.</param>
        /// <returns>The names as the policies have them.</returns>
        /// <exception cref="ArgumentException">A name is no policy.</exception>
        internal static List<string> GetAvailablePolicy(string[] policyNames)
        {
            PolicyCollection policies = Context.Instance.Proxy.EnumeratePolicy();
            List<string> names = new List<string>();
            foreach (string name in policyNames)
            {
                ZenvoNor.Model.Policy policy = policies.Find(item => string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase));
                if (policy == null)
                {
                    throw new ArgumentException(EditErrorMessage(Resource.NotFound, "-policy", name));
                }

                names.Add(policy.Name);
            }

            return names;
        }

        /// <summary>
        /// Reads a switch value "on" or "off" (letter case ignored), as ConvertToOnOrOff writes it.
        /// </summary>
        /// <param name="key">Option name, for the message.</param>
        /// <param name="value">Value.</param>
        /// <returns>true for "on".</returns>
        /// <exception cref="ArgumentException">Another value.</exception>
        internal static bool ConvertToBool(string key, string value)
        {
            if (string.Equals(value, ConvertToOnOrOff(true), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (string.Equals(value, ConvertToOnOrOff(false), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            throw new ArgumentException(EditErrorMessage(Resource.IllegalValueError, key, value));
        }

        /// <summary>
        /// Gets a VM server model of the group view by its path, or by its name when that is
        /// unique.
        /// </summary>
        /// <param name="vmsModel">Path or name of the model.</param>
        /// <returns>The model's node (ParentId: its group).</returns>
        /// <exception cref="ArgumentException">No such VM server model, or the name is not unique.</exception>
        internal static TreeNodeItem VMSModel(string vmsModel)
        {
            List<TreeNodeItem> found = new List<TreeNodeItem>();
            string path = vmsModel.Replace('/', '\\').Trim('\\');
            foreach (TreeNodeItem item in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView))
            {
                if (item.GroupType == ServerGroupType.VMServer && item.Name.Equals(path.Substring(path.LastIndexOf('\\') + 1), StringComparison.CurrentCultureIgnoreCase))
                {
                    found.Add(item);
                }
            }

            if (path.Contains("\\"))
            {
                int matchCount;
                TreeNodeItem node = GetTargetTreeNodeItem(ViewType.GroupView, path, out matchCount);
                found = found.FindAll(item => node != null && item.Guid == node.Guid);
            }

            if (found.Count == 0)
            {
                throw new ArgumentException(EditErrorMessage(Resource.NotFound, "VMSModelName", vmsModel));
            }

            if (found.Count > 1)
            {
                throw new ArgumentException(EditErrorMessage(Resource.DuplicateSpecify, "VMSModelName", vmsModel));
            }

            return found[0];
        }

        /// <summary>
        /// Gets a resource pool available to a group by its name (letter case ignored).
        /// </summary>
        /// <param name="resourcePool">Pool name.</param>
        /// <param name="groupId">Group.</param>
        /// <param name="isCategoryCreate">Handed to EnumerateAvailableResourcePool.</param>
        /// <param name="mustExist">true: an unknown name is an error.</param>
        /// <returns>The pool; Guid.Empty when not found.</returns>
        /// <exception cref="ArgumentException">An unknown name that must exist.</exception>
        internal static Guid GetResourcePoolId(string resourcePool, Guid groupId, bool isCategoryCreate, bool mustExist)
        {
            foreach (ZenvoNor.Model.ResourcePoolCompound pool in Context.Instance.Proxy.EnumerateAvailableResourcePool(groupId, isCategoryCreate))
            {
                if (pool.Name.Equals(resourcePool, StringComparison.CurrentCultureIgnoreCase))
                {
                    return pool.Identifier;
                }
            }

            if (mustExist)
            {
                throw new ArgumentException(EditErrorMessage(Resource.NotFound, "ResourcePoolName", resourcePool));
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Sets the host profile of a group or host: the parts given replace those of its profile
        /// (update) or make a new one.
        /// </summary>
        /// <param name="type">ServerGroup or ServerDefinition.</param>
        /// <param name="targetId">Group or host definition.</param>
        /// <param name="os">OS setting; null keeps it.</param>
        /// <param name="definition">OS custom definition; null keeps it.</param>
        /// <param name="organized">Organized definition; null keeps it.</param>
        /// <param name="networks">Name server settings; null keeps them.</param>
        /// <param name="commands">First logon commands; null keeps them.</param>
        /// <param name="updatePasswords">Passwords given ("AccountPassword", "DomainPassword").</param>
        /// <param name="update">true: starts from the stored profile.</param>
        internal static void SetHostProfile(ElementType type, Guid targetId, OsCustomSetting os, OsCustomDefinition definition, OrganizedDefinition organized, List<NetworkCustomDefinition> networks, List<FirstLogonCommand> commands, Dictionary<string, bool> updatePasswords, bool update)
        {
            CustomProfile profile = (update ? Context.Instance.Proxy.GetHostProfile(type, targetId) : null) ?? new CustomProfile();
            profile.OsCustomSetting = os ?? profile.OsCustomSetting;
            profile.OsCustomDefinition = definition ?? profile.OsCustomDefinition;
            profile.OrganizedDefinition = organized ?? profile.OrganizedDefinition;
            // The connector keeps only parts whose OS custom definition (and, for Linux, organized
            // definition) carries the OS setting's source: a first setting gets empty ones of it.
            if (profile.OsCustomSetting != null)
            {
                profile.OsCustomDefinition = profile.OsCustomDefinition ?? new OsCustomDefinition { Source = profile.OsCustomSetting.Source };
                profile.OrganizedDefinition = profile.OrganizedDefinition ?? new OrganizedDefinition { Source = profile.OsCustomSetting.Source };
            }

            if (networks != null)
            {
                profile.NetworkCustomDefinitions.SetItems(networks);
            }

            if (commands != null)
            {
                profile.FirstLogonCommands.SetItems(commands);
            }

            Context.Instance.Proxy.SetHostProfile(type, targetId, profile, updatePasswords);
        }

        /// <summary>
        /// Sets an allocation item of a disk entry: share (500 to 4000, or L, N, H as 500, 1000,
        /// 2000), reservation and limit (0 to 99999999), as set profile's usage gives them.
        /// </summary>
        /// <param name="command">Command, which gets the message of a wrong item.</param>
        /// <param name="allocation">Disk profile.</param>
        /// <param name="name">Item name.</param>
        /// <param name="value">Item value.</param>
        /// <returns>true: a valid item.</returns>
        internal static bool SetDiskAllocation(CommandBase command, StorageProfile allocation, string name, string value)
        {
            int number;
            string word = name.ToLower(CultureInfo.CurrentCulture);
            bool valid = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            if (word == "share")
            {
                switch (value.ToLower(CultureInfo.CurrentCulture))
                {
                    case "l": number = 500; valid = true; break;
                    case "n": number = 1000; valid = true; break;
                    case "h": number = 2000; valid = true; break;
                    default: valid = valid && number >= 500 && number <= 4000; break;
                }

                allocation.Weight = number;
            }
            else if (word == "reservation" || word == "limit")
            {
                valid = valid && number >= 0 && number <= 99999999;
                if (word == "reservation")
                {
                    allocation.Reservation = number;
                }
                else
                {
                    allocation.Limit = number;
                }
            }
            else
            {
                valid = false;
            }

            if (!valid)
            {
                command.ParameterCheckErrorString = EditErrorMessage(Resource.IllegalValueError, name, value);
            }

            return valid;
        }

        /// <summary>
        /// Reads the entries of -bandcontrol (this tree's own syntax), one a value:
        /// nic,type,average,peak,burstsize,bandcontrol: the NIC number (1 to MaxNICNumber), then
        /// the traffic-shaping policy's members in their declaration order: the direction (in or
        /// out), the average and peak bandwidth and the burst size (0 or more), band control on
        /// or off. A NIC takes one entry a direction.
        /// </summary>
        /// <param name="key">Option name, for the messages.</param>
        /// <param name="command">Command, which gets the message of a wrong entry.</param>
        /// <param name="values">Option values.</param>
        /// <param name="separator">Separator of the fields.</param>
        /// <returns>Policies by NIC number; null on a wrong entry.</returns>
        internal static Dictionary<string, List<TrafficShapingPolicy>> BuildBandControl(string key, CommandBase command, string[] values, char separator)
        {
            Dictionary<string, List<TrafficShapingPolicy>> policies = new Dictionary<string, List<TrafficShapingPolicy>>();
            string[] entries = GetJoinedStringArrayByComma(values, separator);
            if (entries.Length == 0)
            {
                command.ParameterCheckErrorString = EditErrorMessage(Resource.OptionError, key);
                return null;
            }

            foreach (string entry in entries)
            {
                string[] fields = entry.Split(separator);
                int nic;
                long average = 0, peak = 0, burst = 0;
                TrafficShapingPolicy policy = new TrafficShapingPolicy();
                bool valid = fields.Length == 6
                    && int.TryParse(fields[0], NumberStyles.None, CultureInfo.InvariantCulture, out nic) && nic >= 1 && nic <= MaxNICNumber
                    && long.TryParse(fields[2], NumberStyles.None, CultureInfo.InvariantCulture, out average)
                    && long.TryParse(fields[3], NumberStyles.None, CultureInfo.InvariantCulture, out peak)
                    && long.TryParse(fields[4], NumberStyles.None, CultureInfo.InvariantCulture, out burst);
                switch (valid ? fields[1].ToLower(CultureInfo.CurrentCulture) : null)
                {
                    case "in": policy.Type = TrafficShapingType.In; break;
                    case "out": policy.Type = TrafficShapingType.Out; break;
                    default: valid = false; break;
                }

                switch (valid ? fields[5].ToLower(CultureInfo.CurrentCulture) : null)
                {
                    case "on": policy.BandControl = BandControlType.Enable; break;
                    case "off": policy.BandControl = BandControlType.Disable; break;
                    default: valid = false; break;
                }

                if (!valid)
                {
                    command.ParameterCheckErrorString = EditErrorMessage(Resource.IllegalValueError, key, entry);
                    return null;
                }

                policy.AverageBandwidth = average;
                policy.PeakBandwidth = peak;
                policy.BurstSize = burst;
                string nicNumber = fields[0].TrimStart('0');
                if (!policies.ContainsKey(nicNumber))
                {
                    policies[nicNumber] = new List<TrafficShapingPolicy>();
                }

                if (policies[nicNumber].Exists(item => item.Type == policy.Type))
                {
                    command.ParameterCheckErrorString = EditErrorMessage(Resource.DuplicateSpecify, key, entry);
                    return null;
                }

                policies[nicNumber].Add(policy);
            }

            return policies;
        }

        /// <summary>
        /// Puts the policies of BuildBandControl on the network adapters of their NIC numbers: each
        /// replaces the adapter's policy of its direction.
        /// </summary>
        /// <param name="key">Option name, for the messages.</param>
        /// <param name="command">Command, which gets the message of a NIC without adapter.</param>
        /// <param name="profiles">Network adapters.</param>
        /// <param name="policies">Policies by NIC number.</param>
        /// <returns>The adapters; null when a NIC number has no adapter.</returns>
        internal static IList<NetworkProfile> MergeNeworkProfile(string key, CommandBase command, IList<NetworkProfile> profiles, Dictionary<string, List<TrafficShapingPolicy>> policies)
        {
            foreach (KeyValuePair<string, List<TrafficShapingPolicy>> nic in policies)
            {
                NetworkProfile network = null;
                foreach (NetworkProfile profile in profiles)
                {
                    if (profile.IndexId.ToString(CultureInfo.InvariantCulture) == nic.Key)
                    {
                        network = profile;
                    }
                }

                if (network == null)
                {
                    command.ParameterCheckErrorString = EditErrorMessage(Resource.NotFound, key, "NIC " + nic.Key);
                    return null;
                }

                foreach (TrafficShapingPolicy policy in nic.Value)
                {
                    List<TrafficShapingPolicy> kept = new List<TrafficShapingPolicy>(network.TrafficShapingPolicies);
                    kept.RemoveAll(item => item.Type == policy.Type);
                    kept.Add(policy);
                    network.TrafficShapingPolicies.SetItems(kept);
                }
            }

            return profiles;
        }

        #endregion
    }
}
