using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using ZenvoNor;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// utility class for Virtual Network Provider.
    /// </summary>
    public static class ProviderUtility
    {
        #region Public Methods

        /// <summary>
        /// Get the method name.
        /// </summary>
        /// <returns>return the method name.</returns>
        public static string GetMethodName()
        {
            // Frame 1 is the caller, so the name returned is the caller's Type.Method. Inlining by
            // the JIT can change which frame this is.
            var frame = new StackFrame(1);
            var method = frame.GetMethod();
            return string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
        }

        /// <summary>
        /// Get the IP address by the HOST name.
        /// </summary>
        /// <param name="hostName">The host name to resolve the name.</param>
        /// <returns>when the name is not correct, null is returned.</returns>
        public static IPAddress GetHostIPAddress(string hostName)
        {
            // Only null or empty input throws; a name that cannot be resolved yields null instead.
            if (string.IsNullOrEmpty(hostName))
            {
                throw new ArgumentException(Resources.ErrorHostName);
            }

            IPAddress returnValue = null;
            try
            {
                // Only the first IPv4 address is returned, and IPv6 results are ignored.
                foreach (IPAddress hostAddress in Dns.GetHostAddresses(hostName))
                {
                    if (hostAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Any resolution failure is swallowed, so callers must treat null as "not
                        // resolvable".
                        returnValue = hostAddress;
                        break;
                    }
                }
            }
            catch
            {
            }

            return returnValue;
        }

        /// <summary>
        /// convert mac address format (xx:xx:xx:xx:xx:xx => xxxx.xxxx.xxxx).
        /// </summary>
        /// <param name="macAddress">mac address</param>
        /// <returns>converted mac address.</returns>
        public static string ConvertMacAddress(string macAddress)
        {
            // Null or empty input returns null rather than throwing.
            if (string.IsNullOrEmpty(macAddress))
            {
                return null;
            }

            // remove separators (':' and '-')
            macAddress = macAddress.Replace(":", "");
            // Separators are removed first, because PhysicalAddress.Parse on .NET Framework 4.5
            // accepts only bare hex or dash-separated input.
            macAddress = macAddress.Replace("-", "");

            // targetMac fotmat char → byte int
            try
            {
                // Input that cannot be parsed lands in the catch and returns null.
                var address = PhysicalAddress.Parse(macAddress);
                byte[] addressBytes = address.GetAddressBytes();

                // output string to FDB driver macaddress(exam.:aabb.ccdd.eeff)
                macAddress = string.Empty;
                // A dot goes after bytes 1 and 3, giving groups of 4 hex digits. For example,
                // aa:bb:cc:dd:ee:ff becomes AABB.CCDD.EEFF in upper case.
                for (int count = 0; count < addressBytes.Length; count++)
                {
                    macAddress = macAddress + (string.Format(CultureInfo.CurrentCulture, "{0:X2}", addressBytes[count]));
                    if (1 == count || 3 == count)
                    {
                        macAddress = macAddress + ("." );
                    }
                }
            }
            catch
            {
                return null;
            }

            return macAddress;
        }
        #endregion
    }
}
