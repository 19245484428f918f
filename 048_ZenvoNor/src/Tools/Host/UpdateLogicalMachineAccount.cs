/*
 * Changes the machine account of a host found by group path and host name. ParseParams requires
 * the two positional values and -type. The options -ip, -u and -p are each optional and set their
 * field only when present. Invoke copies those fields into a new MachineAccount and leaves
 * Hostname null, with HostnameType not assigned, when no address was given. It then resolves the
 * host with Utility.SearchHost and sends the account with an empty protocol list to the proxy's
 * update call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Net;
using System.Net.Sockets;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    [Command("logicalmachine update-account",
        Help = "COMMANDUpdateLogicalMachineAccount",
        Description = "TargetUpdateLogicalMachineAccount")]
    [Command("lm update-account",
        Alias = "logicalmachine update-account")]
    [ConcealLog(Options = new String[] { PASS })]
    [CommandConstants(MinParamNumber = 6, MaxParamNumber = 10, Options = new String[] { TYPE, IP, USER, PASS })]
    class UpdateLogicalMachineAccount : CommandBase
    {
        private const String TYPE = "-type";
        private const String IP = "-ip";
        private const String USER = "-u";
        private const String PASS = "-p";
        private const String PARAM = "Parameter";

        /// <summary>
        /// group path
        /// </summary>
        private string groupPath;

        /// <summary>
        /// host
        /// </summary>
        private string host;

        /// <summary>
        /// user
        /// </summary>
        private string user;

        /// <summary>
        /// password
        /// </summary>
        private string password;

        /// <summary>
        /// connect type
        /// </summary>
        private ConnectType connectType = ConnectType.OOB;

        /// <summary>
        /// ip address
        /// </summary>
        IPAddress ipAddress;

        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Option parsing
        /// </summary>
        /// <param name="args">Option</param>
        /// <returns>Parsing the result</returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly two positional values, group path then host name, are required.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // Slashes in the group path become backslashes, e.g. "g1/sub" becomes "g1\sub", before
            // SearchHost sees it.
            groupPath = CommandParams[0].Replace("/", "\\"); host = CommandParams[1];
            if (OptionParamTable.ContainsKey(TYPE))
            {
                if (OptionParamTable[TYPE].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, TYPE);
                    return false;
                }

                // Case is ignored, and only OOB is accepted.
                string typeValue = OptionParamTable[TYPE][0].ToUpper();
                switch (typeValue)
                {
                    case "OOB":
                        connectType = ConnectType.OOB;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, TYPE, OptionParamTable[TYPE][0]);
                        return false;
                }
            }
            else
            {
                // -type is required here even though connectType starts as OOB.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, TYPE);
                return false;
            }

            // Unlike the create command, -ip may be left out. ipAddress then stays null, and
            // Invoke sends a null Hostname.
            if (OptionParamTable.ContainsKey(IP))
            {
                if (OptionParamTable[IP].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, IP);
                    return false;
                }
                if (!IPAddress.TryParse(OptionParamTable[IP][0], out ipAddress))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, IP, OptionParamTable[IP][0]);
                    return false;
                }
            }

            // -u is optional, and without it user stays null and is sent as a null UserName.
            if (OptionParamTable.ContainsKey(USER))
            {
                if (OptionParamTable[USER].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, USER);
                    return false;
                }
                user = OptionParamTable[USER][0];
            }

            // -p is optional. Since password has no initializer, it is null when absent, unlike
            // the empty string the create command defaults to.
            if (OptionParamTable.ContainsKey(PASS))
            {
                if (OptionParamTable[PASS].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, PASS);
                    return false;
                }
                password = OptionParamTable[PASS][0];
            }
            return true;
        }

        /// <summary>
        /// process
        /// </summary>
        protected override string Invoke()
        {
            MachineAccount machineAccount = new MachineAccount();
            // ParentId is Guid.Empty on the account object, and the host is identified by the
            // separate serverDefinition.Identifier argument to the update.
            machineAccount.ParentId = Guid.Empty;
            machineAccount.Type = connectType;
            machineAccount.UserName = user;
            machineAccount.Password = password;
            machineAccount.Hostname = null;
            // HostnameType is set only when an address was given: IPv6 for InterNetworkV6, IPv4
            // for any other family.
            if (ipAddress != null)
            {
                machineAccount.Hostname = ipAddress.ToString();
                if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    machineAccount.HostnameType = HostnameType.IPv6;
                }
                else
                {
                    machineAccount.HostnameType = HostnameType.IPv4;
                }
            }
            machineAccount.Protocols = null;

            // An empty array of protocol and flag pairs is sent, so this update supplies no
            // protocol entries.
            KeyValuePair<Protocol, bool>[] protocols = new KeyValuePair<Protocol, bool>[0];

            // SearchHost turns group path and host name into the ServerDefinition whose Identifier
            // the update call receives.
            ServerDefinition serverDefinition = Utility.SearchHost(groupPath, host);
            Context.Instance.Proxy.UpdateMachineAccountDefinition(serverDefinition.Identifier, machineAccount, protocols);
            return null;
        }
    }
}
