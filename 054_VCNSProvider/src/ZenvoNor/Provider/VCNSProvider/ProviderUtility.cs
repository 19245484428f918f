/*
 * Static helpers for the provider: naming the calling method for log entries, and resolving
 * between host names and IPv4 addresses through DNS.
 */
namespace ZenvoNor.Provider.VCNSProvider
{
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.VCNSProvider.Adapter;
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;

    public static class ProviderUtility
    {
        public static string GetMethodName()
        {
            // Frame 1 skips this method itself, so the caller's type and method name are returned,
            // such as "CollectAll.MainOperation".
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();

            return string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
        }

        public static IPAddress GetHostIPAddress(string hostName)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                throw new ArgumentException(Resources.ErrorHostName);
            }

            IPAddress resultIP = null;
            // Any DNS failure is swallowed, so callers get null both for an unresolvable name and
            // for a name with no IPv4 address.
            try
            {
                foreach (IPAddress ip in Dns.GetHostAddresses(hostName))
                {
                    // Only the first IPv4 address is kept; IPv6 results are skipped.
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        resultIP = ip;
                        break;
                    }
                }
            }
            catch { }

            return resultIP;
        }

        public static string GetHostName(IPAddress ip)
        {
            // A failed reverse lookup yields an empty string instead of an exception;
            // GetVirtualCenterServer passes this result on as the host name to search for.
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(ip);
                return (hostEntry == null) ? string.Empty : hostEntry.HostName;
            }
            catch { }

            return string.Empty;
        }
    }//class
}
