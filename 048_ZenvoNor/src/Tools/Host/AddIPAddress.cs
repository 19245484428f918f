/*
 * Adds one IP address definition to a named host in a general server group, or to a run of
 * numbered hosts when -hc is given. ParseParams resets every field and reads the group path, host
 * name and NIC number. It takes -monitor and -hc from the options, and reads the address, mask,
 * gateway and prefix length from the positional values starting at index 3. Invoke reads those
 * fields, looks up the group, walks the host names and calls AddIPAddressDefinition for each host
 * that exists, changing the address between hosts. For IPv4 the requested count must fit the host
 * count of the subnet.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Collections.Generic;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.Host
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// Add IP Address Command.
    /// Command Format:addipaddress GroupPath HostName NicNumber ipAdr1 <ipAdr2> <ipAdr3> <ipAdr4> [Option]
    /// </summary>
    [Command("addipaddress", Alias = "add ipaddress")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 9, Options = new[] { "-monitor", "-hc" })]
    [Command("add ipaddress", Help = "COMMANDAddIPAddress", Description = "TargetAddIPAddress")]
    class AddIPAddress : CommandBase
    {
        // Set by Invoke from the group path; ParseParams only clears it.
        private ServerGroup group = null;
        // Starts as the parsed address; Invoke replaces it before each found host after the first,
        // so after a run it holds the last address assigned.
        private IPAddress ipAddress = null;
        private IPAddress netMask = null;
        private IPAddress gateway = null;
        private string groupPath = "";
        private string hostName = null;
        // Number of hosts to process; 0 after the reset means -hc has not been seen yet, and
        // ParseParams turns it into 1 when the option is absent.
        private ulong maxHostCount = 0;
        // Filled by Utility.CheckNicNumber from the third argument; AddIPAddressDefinition stores
        // it and counts the existing definitions on the same NIC.
        private int nicNumber = 0;
        private bool monitor = false;
        // Only copied into the new definition when the address is IPv6.
        private int subnetPrefixLength = 0;

        /// <summary>
        /// Command parameter parsing.
        /// </summary>
        /// <param name="args">parameters</param>
        /// <returns>Confirmation result</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // More than six positional parameters are rejected before any field is reset, so the
            // fields keep their earlier values on this path.
            if (CommandParams.Length > 6)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Every field is reset here; the -hc duplicate check below depends on maxHostCount
            // being 0 at this point.
            group = null;
            groupPath = "";
            hostName = null;
            maxHostCount = 0;
            nicNumber = 0;
            ipAddress = null;
            netMask = null;
            gateway = null;
            monitor = false;
            subnetPrefixLength = 0;

            // Forward slashes in the group path become backslashes before the server lookup.
            groupPath = args[0].Replace(@"/", @"\");
            Logger.DebugLogging(" GroupName : " + args[0]);
            hostName = args[1];
            Logger.DebugLogging(" HostName : " + args[1]);

            Utility.CheckNicNumber(args[2], out nicNumber);

            // Option analysis
            for (int i = 3; i < args.Length; i++)
            {
                // Tokens not starting with '-' are the positional address values; they are passed
                // over here and read later by TryGetIPAddressFromCommandParams.
                if (args[i][0] != '-')
                {
                    // unnecessary
                }
                else if (args[i].Equals("-monitor", StringComparison.CurrentCultureIgnoreCase))
                {
                    Utility.CheckFlg(ref monitor, args[i]);
                }
                else if (args[i].Equals("-hc", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A nonzero count means -hc was already given, so a second -hc is rejected.
                    if (maxHostCount > 0)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                        return false;
                    }
                    else if ((++i) >= args.Length)
                    {
                        // The pre-increment has moved i onto the value slot; when -hc is the last
                        // token, the message names the option through args[i - 1].
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                        return false;
                    }
                    else if (!Utility.GetCount(args, i, ref maxHostCount))
                    {
                        // Utility.GetCount parses args[i] into maxHostCount; on failure the
                        // message shows both the option and the value.
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                        return false;
                    }
                }
                else
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[i]);
                    return false;
                }
            }
            // Without -hc exactly one host is processed.
            if (maxHostCount == 0)
            {
                maxHostCount = 1;
            }

            Dictionary<string, object> dict;
            // Positional values from index 3 on supply the address, mask, gateway and prefix
            // length; on failure this method returns false without setting
            // ParameterCheckErrorString itself.
            if (!TryGetIPAddressFromCommandParams(3, out dict))
            {
                return false;
            }
            // A key absent from the dictionary leaves the field null, or 0 for the prefix length.
            ipAddress = dict.ContainsKey(IP_Address) ? (IPAddress)dict[IP_Address] : null;
            netMask = dict.ContainsKey(SubNetMask) ? (IPAddress)dict[SubNetMask] : null;
            gateway = dict.ContainsKey(DefaultGateway) ? (IPAddress)dict[DefaultGateway] : null;
            subnetPrefixLength = dict.ContainsKey(SubNetPrefixLength) ? (int)dict[SubNetPrefixLength] : 0;

            // The explicit null check below still runs after this shared validation, because this
            // command requires an address.
            if (!IsValidIPAddress(ipAddress, netMask, gateway, monitor, subnetPrefixLength))
            {
                return false;
            }

            if (ipAddress == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", IP_Address);
                return false;
            }

            // The host-count limit applies to IPv4 only. Utility.GetHostCount derives a count from
            // the address and mask, and -hc may not exceed it: for example, -hc 10 fails if it
            // reports 6. IPv6 addresses skip this check.
            if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
            {
                UInt32 hostCount = 0;
                if (!Utility.GetHostCount(ipAddress, netMask, ref hostCount))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, IP_Address, ipAddress.ToString());
                    return false;
                }
                else if (maxHostCount > hostCount)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IpAddressOver);
                    return false;
                }
            }

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Adds the IP address to the specified host(s).
        /// </summary>
        /// <returns>null</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            ServerDefinition serverDef = null;

            // The same proxy serves the group lookup, the host enumeration and every create call.
            UniversalConnectorServerClient uc_Client = Context.Instance.Proxy;


            // Get Group
            group = uc_Client.QueryGroupByPath(ViewType.GroupView, groupPath);
            // group type check.
            if (group.Type != ServerGroupType.General)
            {
                // Any group type other than General is rejected before anything is created.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", group.Type));
            }

            // get all server lists.
            ServerDefinitionCollection allServerDefinitions = uc_Client.EnumerateServerDefinitionOfGroup(group.Identifier);
            // Becomes true at the first host that gets an address; every later found host first
            // has ipAddress advanced.
            bool hostFound = false;
            // dupCount runs from 1 to maxHostCount and counts attempts, not successes, so a name
            // that matches no host still uses up one slot.
            for (ulong dupCount = 1; dupCount <= maxHostCount; dupCount++)
            {
                // A single host uses the name as given. In a run, a first name without trailing
                // digits is replaced by its successor from GetNextHostName, while a name ending in
                // digits is used as the first host. Every later iteration takes the successor of
                // the previous name.
                if (maxHostCount > 1)
                {
                    if (dupCount == 1)
                    {
                        if (!(new Regex("^(.*?)([0-9]+)$")).IsMatch(hostName))
                        {
                            hostName = GetNextHostName(hostName, allServerDefinitions);
                        }
                    }
                    else
                    {
                        hostName = GetNextHostName(hostName, allServerDefinitions);
                    }
                }

                // search serverDefinition
                serverDef = null;
                // Host names are matched case-insensitively against the definitions fetched once
                // before the loop.
                foreach (ServerDefinition sd in allServerDefinitions)
                {
                    if (sd.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        serverDef = sd;
                        break;
                    }
                }

                // A missing host is reported on the console and in the debug log, and the loop
                // moves on instead of failing.
                if (serverDef == null)
                {
                    // message output
                    string message = string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName,
                       "Group");
                    Logger.ConsoleWriteLine(message, null);
                    Logger.DebugLogging(message);

                }
                else
                {
                    // The address only changes between found hosts. The first found host gets the
                    // parsed address, and each later one gets what Utility.GetNextIPAddress
                    // produces from the previous value, whatever gaps occur in the names.
                    if (hostFound)
                    {
                        // Get next ip address.
                        Utility.GetNextIPAddress(ref ipAddress, netMask);
                    }
                    // Set a host.
                    AddIPAddressDefinition(uc_Client, serverDef);
                    hostFound = true;
                }
            }

            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// Check IP Address.
        /// </summary>
        /// <returns>
        /// true: valid
        /// </returns>
        private bool CheckIPAddress()
        {
            Logger.StartMessage();

            byte[] ipAdr = ipAddress.GetAddressBytes();
            byte[] subNet = netMask.GetAddressBytes();

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Add IP address with the given parameter
        /// </summary>
        /// <param name="uc_Client">proxy</param>
        /// <param name="serverDefinition">Target host</param>
        private void AddIPAddressDefinition(UniversalConnectorServerClient uc_Client, ServerDefinition serverDefinition)
        {
            Logger.StartMessage();
            IpAddressDefinition ipAddressdefinition = new IpAddressDefinition();
            // nicIndex is one more than the number of existing definitions on the same NIC, so the
            // new address comes after them: two existing addresses on NIC 2 give index 3.
            int nicIndex = 1;

            // retrieve ip address definition by server definition id from universal connector
            foreach (IpAddressDefinition ipDef in uc_Client.EnumerateIPAddressDefinitionByServerDefinitionId(serverDefinition.Identifier))
            {
                if (nicNumber == ipDef.NicNumber)
                {
                    nicIndex++;
                }
            }

            ipAddressdefinition.Identifier = Guid.Empty;
            ipAddressdefinition.IpAddress = ipAddress;
            // The mask and gateway are assigned only when given; otherwise the definition keeps
            // its own initial values.
            if (netMask != null)
            {
                ipAddressdefinition.NetMask = netMask;
            }
            if (gateway != null)
            {
                ipAddressdefinition.Gateway = gateway;
            }
            ipAddressdefinition.NicNumber = nicNumber;
            ipAddressdefinition.NicIndex = nicIndex;
            ipAddressdefinition.Monitoring = monitor;
            // The prefix length is set only for IPv6; for IPv4 the mask carries that information.
            if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                ipAddressdefinition.SubnetPrefixLength = subnetPrefixLength;
            }

            //create ip address definition.
            uc_Client.CreateIPAddressDefinition(serverDefinition.Identifier, ipAddressdefinition);

            // debug log
            foreach (var field in ipAddressdefinition.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                // Writes every non-public instance field of the created definition to the debug
                // log, using reflection.
                Logger.DebugLogging(field.Name + " : " + field.GetValue(ipAddressdefinition));
            }

            Logger.CompleteMessage();
            return;
        }


        /// <summary>Gets the next host name.</summary>
        /// <param name="hostName">Name of the current host.</param>
        /// <param name="serverDefList">Server definition list.</param>
        /// <returns>next host name.</returns>
        static string GetNextHostName(string hostName, ServerDefinitionCollection serverDefList)
        {
            string baseName = "";
            decimal baseNum = 0;
            int numLen = 1;

            // split
            baseNum = Utility.SplitNameAndNumber(hostName, out baseName, out numLen);

            // next num
            baseNum++;

            // create format
            CultureInfo pc = CultureInfo.CurrentCulture;
            // The format is built in two steps. If the split gives "web", 7 and width 3, fmt
            // becomes "web{0:000}" and the result is "web008". The width is a minimum, so 999
            // becomes 1000.
            string fmt = string.Format(CultureInfo.CurrentCulture, "{0}{{0:{1}}}",
                baseName, new string('0', numLen));

            // create host name
            string nextName = string.Format(pc, fmt, baseNum);

            return nextName;

        }

    }
}
