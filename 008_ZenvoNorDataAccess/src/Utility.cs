namespace ZenvoNor.DataAccess
{
    using System.Diagnostics;
    using System.Reflection;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helpers of the data access layer (written from its callers: DataAccessBase names the public
    /// operation in its start and end log lines).
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// Name of the method depth frames up from the caller: 1 is the method calling GetMethodName.
        /// </summary>
        internal static string GetMethodName(int depth = 1)
        {
            MethodBase method = new StackFrame(depth).GetMethod();
            return method == null ? string.Empty : method.Name;
        }

        /// <summary>
        /// Display name of a manager node (008 Node's tree): its host name, else its IP address, else
        /// the host of its https URL; "" when none applies.
        /// </summary>
        internal static string GetNodeName(ZenvoNor.Model.Manager manager)
        {
            if (!string.IsNullOrEmpty(manager.HostName))
            {
                return manager.HostName;
            }
            if (manager.IpAddress != null)
            {
                return manager.IpAddress.ToString();
            }
            if (manager.Url != null)
            {
                Match match = Regex.Match(manager.Url.ToString(), @"^https://(?<host>[^:/]+)(:(?<port>[0-9]+))?[/$]?(?<etc>.*)$");
                if (match.Success)
                {
                    return match.Groups["host"].Value;
                }
            }
            return string.Empty;
        }
    }
}
