using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// A node of the monitored resource tree: the root (the management server), a server group
    /// or a server. A node path names the nodes from the root down, separated by '\', such as
    /// "host\group\server"; its level is the depth of its last name.
    /// </summary>
    [Serializable]
    public abstract class Node
    {
        private const char separator = '\\';

        private static string[] Split(string nodePath)
        {
            return (nodePath ?? string.Empty).Trim(separator).Split(separator);
        }

        /// <summary>The level of the node that the path names.</summary>
        public static RmTargetNodeLevel GetLevel(string nodePath)
        {
            return (RmTargetNodeLevel)Math.Min(Split(nodePath).Length - 1, (int)RmTargetNodeLevel.Server);
        }

        /// <summary>The name of the node that the path names.</summary>
        public static string GetNodeName(string nodePath)
        {
            return GetNodeName(nodePath, GetLevel(nodePath));
        }

        /// <summary>The name, within the path, of the node at the given level.</summary>
        public static string GetNodeName(string nodePath, RmTargetNodeLevel level)
        {
            string[] names = Split(nodePath);
            return (int)level < names.Length ? names[(int)level] : string.Empty;
        }
    }

    /// <summary>The root of the resource tree, which holds the default connection setting.</summary>
    [Serializable]
    public class RootNode : Node
    {
        public ConnectionSetting ConnectionSettingInformation;
    }

    /// <summary>A server group; it uses its own connection setting or its parent's.</summary>
    [Serializable]
    public class ServerGroupNode : Node
    {
        public Node Parent;
        public AcquireConnectionSettingRule GetConnectionRule;
        public ConnectionSetting ConnectionSettingInformation;
    }

    /// <summary>A server; it uses its own connection setting or its group's.</summary>
    [Serializable]
    public class ServerNode : Node
    {
        public Node Parent;
        public AcquireConnectionSettingRule GetConnectionRule;
        public ConnectionSetting ConnectionSettingInformation;
    }
}
