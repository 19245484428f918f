// The shell's helper class ZenvoNor.Tools.Util.Utility was not in the tree: written from its callers
// (CommandBase and the commands), with the members that the built files call.
namespace ZenvoNor.Tools.Util
{
    using System;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;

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
        /// Searches a host of a group by its name (letter case ignored).
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        /// <param name="hostName">Host name.</param>
        /// <returns>The host's node; null when the group has no such host.</returns>
        internal static TreeNodeItem SearchHost(Guid groupId, string hostName)
        {
            TreeNodeItem[] nodes = Context.Instance.Proxy.EnumerateChildTreeNodeItem(ViewType.GroupView, groupId);
            if (nodes == null)
            {
                return null;
            }

            foreach (TreeNodeItem node in nodes)
            {
                if (node != null && string.Equals(node.Name, hostName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches a host of a group by its name (letter case ignored); the group is given by its
        /// path in the group view, its levels divided by '\\'.
        /// </summary>
        /// <param name="groupPath">Group path.</param>
        /// <param name="hostName">Host name.</param>
        /// <returns>The host's definition.</returns>
        /// <exception cref="ArgumentException">The group or the host was not found.</exception>
        internal static ServerDefinition SearchHost(string groupPath, string hostName)
        {
            TreeNodeItem group = null;
            TreeNodeItem[] nodes = Context.Instance.Proxy.EnumerateTreeNodeItemTop(ViewType.GroupView);
            foreach (string name in groupPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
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
        internal static bool IsUUID(string value)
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
    }
}
