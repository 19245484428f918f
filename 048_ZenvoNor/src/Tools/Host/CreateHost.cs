/*
 * Creates one or more host definitions in a general server group through a single proxy call.
 * ParseParams resets its fields and takes the group path and host name. It reads options for host
 * count, monitoring, product key, password, tag, emergency and evacuation settings, automatic
 * startup and priority, folding the emergency, evacuation and startup choices into one
 * OptimizedPlacementFlag value. Positional values after the host name, when present, give an
 * optional IP address with mask, gateway and prefix length. Invoke checks the group and its
 * default model against the chosen options, builds a ServerDefinition and an optional
 * IpAddressDefinition, and passes both, with the count and tag, to CreateHost.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;
using System.Net.Sockets;

namespace ZenvoNor.Tools.Host
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Create host command.
    /// Commannd Format:createhost GroupPath hostName <Option> 
    /// </summary>
    [Command("create host",
    Help = "COMMANDCreateHost", Description = "TargetCreateHost")]
    [Command("addhost", Alias = "create host")]
    [CommandConstants(MinParamNumber = 2,
    Options = new[] { "-monitor", "-hc", "-product", "-p", "-emergency", "-priority", "-evacuationpolicy", "-autostartup" })]
    [ConcealLog(Options = new[] { "-p" })]
    [Command("add host", Alias = "create host")]
    [Command("createhost", Alias = "create host")]
    class CreateHost : CommandBase
    {
        /// <summary>Maximum number of hosts</summary>
        private ulong maxHostCount;
        private IPAddress ipAddress;
        private IPAddress netMask;
        private IPAddress gateway;
        private string groupPath;
        private string hostName;
        private string productKey;
        private string password;
        private bool monitor;
        // Set through Utility.CheckFlg whenever -hc appears.
        private bool countFlg;
        private string tag;
        // Collects bits from -emergency, -evacuationpolicy and -autostartup; stays None when none
        // of them is given.
        private OptimizedPlacementFlag optimizedPlacementFlag;
        // True once -emergency or -evacuationpolicy is given; Invoke then requires a VMServer
        // default model.
        private bool isSetEmergency;
        // True once -autostartup is given; Invoke then requires a VM default model.
        private bool isSetAutoStartup;
        private int subnetPrefixLength;
        // -1 until -priority supplies a value from 1 to 5; copied unchanged into the server
        // definition.
        private int priority;
        private List<string> hostList = new List<string>();
        /// <summary>
        /// Command parameter parsing.
        /// </summary>
        /// <param name="args">parameters</param>
        /// <returns>Confirmation result</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // More than five positional parameters are rejected before the fields are reset.
            if (CommandParams.Length > 5)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            groupPath = "";
            hostName = null;
            // Defaults to one host; -hc overwrites it.
            maxHostCount = 1;
            ipAddress = null;
            netMask = null;
            gateway = null;
            monitor = false;
            productKey = null;
            password = null;
            countFlg = false;
            tag = "";
            optimizedPlacementFlag = OptimizedPlacementFlag.None;
            isSetEmergency = false;
            isSetAutoStartup = false;
            subnetPrefixLength = 0;
            priority = -1;

            // Forward slashes in the group path become backslashes before the lookup in Invoke.
            groupPath = args[0].Replace(@"/", @"\");
            Logger.DebugLogging(" GroupName : " + args[0]);
            hostName = args[1];
            Logger.DebugLogging(" HostName : " + args[1]);

            // Option analysis
            for (int i = 2; i < args.Length; i++)
            {
                // Options match case-insensitively because the token is lowered; option values are
                // read from args and keep their case.
                string tmpParam = args[i].ToLower(CultureInfo.CurrentCulture);
                switch (tmpParam)
                {
                    // -hc reads the next token as the count through Utility.GetCount; the
                    // pre-increment moves i past the value, so the loop does not treat the value
                    // as an option.
                    case "-hc":
                        Utility.CheckFlg(ref countFlg, args[i]);
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);

                            return false;
                        }
                        else if (!Utility.GetCount(args, i, ref maxHostCount))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }
                        Logger.DebugLogging(" " + args[i - 1] + " : " + args[i]);
                        break;
                    case "-monitor":
                        Utility.CheckFlg(ref monitor, args[i]);
                        break;
                    // -product may appear once; its value is format-checked after the loop.
                    case "-product":
                        if (!string.IsNullOrEmpty(productKey))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        else if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        productKey = args[i];
                        Logger.DebugLogging(" " + args[i - 1] + " : " + args[i]);
                        break;
                    // A second -p is rejected only when the first one gave a non-empty value.
                    case "-p":
                        if (!string.IsNullOrEmpty(password))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        password = args[i];
                        // The password value is not written to the debug log; -p is listed in
                        // ConcealLog for this command.
                        Logger.DebugLogging(" " + args[i - 1] + " : ********");
                        break;
                    // -tag takes any value, and a later -tag replaces an earlier one.
                    case "-tag":
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        tag = args[i];
                        break;
                    // "on" sets Reserved, "opened" sets Reserved and Opened, and "off" adds
                    // nothing; all three still mark isSetEmergency. Values are lowered first, so
                    // "ON" also matches.
                    case "-emergency":
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        string strEmergency = args[i].ToLower();
                        switch (strEmergency)
                        {
                            case "on":
                                optimizedPlacementFlag |= OptimizedPlacementFlag.Reserved;
                                break;
                            case "off":
                                break;
                            case "opened":
                                optimizedPlacementFlag |= (OptimizedPlacementFlag.Reserved | OptimizedPlacementFlag.Opened);
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-emergency", args[i]);
                                return false;
                        }
                        isSetEmergency = true;
                        break;
                    // The value must parse as Int32 and lie in 1..5: "0" or "6" fails with
                    // InvalidValueError, and "x" fails with FormatError.
                    case "-priority":
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        try
                        {
                            priority = Int32.Parse(args[i]);
                        }
                        catch
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-priority", args[i]);
                            return false;
                        }
                        if (priority < 1 || priority > 5)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-priority", args[i]);
                            return false;
                        }
                        break;
                    // "keep" adds KeepReserved and "open" adds nothing; either one sets
                    // isSetEmergency, so it also triggers the VMServer check in Invoke.
                    case "-evacuationpolicy":
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        string strOptimizedPlacementFlag = args[i].ToLower();
                        switch (strOptimizedPlacementFlag)
                        {
                            case "open":
                                break;
                            case "keep":
                                optimizedPlacementFlag |= OptimizedPlacementFlag.KeepReserved;
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-evacuationpolicy", args[i]);
                                return false;
                        }
                        isSetEmergency = true;
                        break;
                    // "on" adds AutoStartup and "off" adds nothing; either value triggers the VM
                    // model check in Invoke.
                    case "-autostartup":
                        if ((++i) >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        string strAutoStartup = args[i].ToLower();
                        switch (strAutoStartup)
                        {
                            case "off":
                                break;
                            case "on":
                                optimizedPlacementFlag |= OptimizedPlacementFlag.AutoStartup;
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-autostartup", args[i]);
                                return false;
                        }
                        isSetAutoStartup = true;
                        break;
                    // Tokens not matched here, including the positional address values, are passed
                    // over.
                    default:
                        break;
                }
            }

            // optional IP
            if (CommandParams.Length > 2)
            {
                // Positional values after the group path and host name carry the IP settings, read
                // from index 2. With only two positional values the address stays null, and Invoke
                // creates no address definition.
                Dictionary<string, object> dict;
                if (!TryGetIPAddressFromCommandParams(2, out dict))
                {
                    return false;
                }
                ipAddress = dict.ContainsKey(IP_Address) ? (IPAddress)dict[IP_Address] : null;
                netMask = dict.ContainsKey(SubNetMask) ? (IPAddress)dict[SubNetMask] : null;
                gateway = dict.ContainsKey(DefaultGateway) ? (IPAddress)dict[DefaultGateway] : null;
                subnetPrefixLength = dict.ContainsKey(SubNetPrefixLength) ? (int)dict[SubNetPrefixLength] : 0;
            }

            // Validation also runs when no address was given, with every value null or 0.
            if (!IsValidIPAddress(ipAddress, netMask, gateway, monitor, subnetPrefixLength))
            {
                return false;
            }


            // ProductKey
            if (!string.IsNullOrEmpty(productKey))
            {
                // Accepts five groups of five word characters joined by hyphens, for example
                // ABCDE-12345-FGHIJ-67890-KLMNO.
                if (!Regex.IsMatch(productKey, @"^\w{5}(-\w{5}){4}$"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "ProductKey", productKey);
                    return false;
                }
            }
            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Creates the host(s) in the specified group.
        /// </summary>
        /// <returns>null</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            ServerGroup group = Context.Instance.Proxy.QueryGroupByPath(ViewType.GroupView, groupPath);

            if (group.Type != ServerGroupType.General)
            {
                // Only General groups are accepted.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", group.Type));
            }

            // This default model is what the emergency and startup options are checked against; a
            // null model fails either check.
            ServerGroup defModel = Utility.GetDefaultModel(group);

            if (isSetEmergency)
            {
                if (defModel == null ||
                    defModel.Type != ServerGroupType.VMServer)
                {
                    // When the group has no default model, the message shows null as the type.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "MachineType", defModel == null ? null : defModel.Type));
                }
            }

            if (isSetAutoStartup)
            {
                if (defModel == null ||
                    defModel.Type != ServerGroupType.VM)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "MachineType", defModel == null ? null : defModel.Type));
                }
            }

            ServerDefinition definition = new ServerDefinition();
            definition.HostName = hostName;
            definition.ProductKey = productKey;
            // If product key was specified, check OS type.
            if (definition.ProductKey != null && group.OperatingSystemType != OperatingSystemType.WindowsClient
                && group.OperatingSystemType != OperatingSystemType.WindowsIpf
                && group.OperatingSystemType != OperatingSystemType.WindowsServer)
            {
                // A product key is accepted only for the WindowsClient, WindowsIpf and
                // WindowsServer OS types of the group.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "OSType", group.OperatingSystemType));
            }

            // An absent or empty password leaves the definition's password unset.
            if (!string.IsNullOrEmpty(password))
            {
                definition.Password = password;
            }
            definition.OptimizedPlacementFlag = optimizedPlacementFlag;
            definition.Priority = priority;
            IpAddressDefinition ipAddressdefinition = null;

            // An address definition is built only when an address was parsed. It always goes to
            // NIC 1 at index 1, without counting existing entries as AddIPAddress does.
            if (ipAddress != null)
            {
                ipAddressdefinition = new IpAddressDefinition();

                ipAddressdefinition.Identifier = Guid.Empty;
                ipAddressdefinition.IpAddress = ipAddress;
                if (netMask != null)
                {
                    ipAddressdefinition.NetMask = netMask;
                }
                if (gateway != null)
                {
                    ipAddressdefinition.Gateway = gateway;
                }
                ipAddressdefinition.NicNumber = 1;
                ipAddressdefinition.NicIndex = 1;
                ipAddressdefinition.Monitoring = monitor;
                // The prefix length is copied only for IPv6 addresses.
                if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ipAddressdefinition.SubnetPrefixLength = subnetPrefixLength;
                }
            }


            // One call creates all the hosts. maxHostCount is passed as int, and
            // ipAddressdefinition may be null.
            Context.Instance.Proxy.CreateHost(group.Identifier, definition, (int)maxHostCount, ipAddressdefinition, tag);

            Logger.CompleteMessage();

            return null;

        }
    }
}
