/*
 * Registers a machine account for one host, found by group path and host name, from two positional
 * values plus options. ParseParams reads CommandParams and OptionParamTable into the fields. On
 * the first bad or missing value it sets ParameterCheckErrorString and returns false. Invoke then
 * relies on those fields, including ipAddress, which only a successful parse assigns. It builds a
 * MachineAccount with one enabled IPMI Protocol, resolves the host through Utility.SearchHost and
 * passes account, protocol and the overwrite flag to the proxy.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Net;
using System.Net.Sockets;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// ParseParams below requires -type, -ip and -u, while -p is optional and -overwrite is a flag
    /// that must carry no values.
    /// </summary>
    [ConcealLog(Options = new String[] { PASS })]
    [Command("logicalmachine create-account",
        Help = "COMMANDCreateLogicalMachineAccount",
        Description = "TargetCreateLogicalMachineAccount")]
    [Command("lm create-account",
        Alias = "logicalmachine create-account")]
    [CommandConstants(MinParamNumber = 8, MaxParamNumber = 11, Options = new String[] { TYPE, IP, USER, PASS, OVERWRITE })]
    class CreateLogicalMachineAccount : CommandBase
    {
        private const String TYPE = "-type";
        private const String IP = "-ip";
        private const String USER = "-u";
        private const String PASS = "-p";
        private const String OVERWRITE = "-overwrite";
        // Used as the first placeholder in IllegalValueError messages when an option has the wrong
        // number of values.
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
        private string password = "";

        /// <summary>
        /// connect type
        /// </summary>
        private ConnectType connectType = ConnectType.OOB;

        /// <summary>
        /// ip address
        /// </summary>
        IPAddress ipAddress;

        /// <summary>
        /// isOverwrite
        /// </summary>
        bool isOverwrite = false;

        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Option parsing
        /// </summary>
        /// <param name="args">Option</param>
        /// <returns>Parsing the result</returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly two positional values are taken, group path then host name; any other count
            // fails before options are read.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // Forward slashes in the group path become backslashes, so "g1/sub" reaches SearchHost
            // as "g1\sub".
            groupPath = CommandParams[0].Replace("/", "\\"); host = CommandParams[1];
            if (OptionParamTable.ContainsKey(TYPE))
            {
                if (OptionParamTable[TYPE].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, TYPE);
                    return false;
                }

                // Upper-casing makes the match case-insensitive: "oob" and "Oob" both select OOB.
                string typeValue = OptionParamTable[TYPE][0].ToUpper();
                switch (typeValue)
                {
                    case "OOB":
                        connectType = ConnectType.OOB;
                        break;
                    // Any value other than OOB is rejected, and the message quotes the value as
                    // typed, not the upper-cased one.
                    default:
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, TYPE, OptionParamTable[TYPE][0]);
                        return false;
                }
            }
            else
            {
                // Omitting -type fails even though connectType starts as OOB, so the initializer
                // never decides the type on its own.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, TYPE);
                return false;
            }

            if (OptionParamTable.ContainsKey(IP))
            {
                if (OptionParamTable[IP].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, IP);
                    return false;
                }
                // TryParse accepts both IPv4 and IPv6 text, and a failed parse returns here, so
                // Invoke can dereference ipAddress without a null check.
                if (!IPAddress.TryParse(OptionParamTable[IP][0], out ipAddress))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, IP, OptionParamTable[IP][0]);
                    return false;
                }
            }
            else
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, IP);
                return false;
            }

            if (OptionParamTable.ContainsKey(USER))
            {
                if (OptionParamTable[USER].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, USER);
                    return false;
                }
                user = OptionParamTable[USER][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, USER);
                return false;
            }

            // -p is optional, and when it is absent password keeps its initial empty string.
            if (OptionParamTable.ContainsKey(PASS))
            {
                if (OptionParamTable[PASS].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, PASS);
                    return false;
                }
                password = OptionParamTable[PASS][0];
            }

            if (OptionParamTable.ContainsKey(OVERWRITE))
            {
                // The flag form is enforced: any value attached to -overwrite is an error.
                if (OptionParamTable[OVERWRITE].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OVERWRITE);
                    return false;
                }
                isOverwrite = true;
            }
            return true;
        }

        /// <summary>
        /// process
        /// </summary>
        protected override string Invoke()
        {
            MachineAccount machineAccount = new MachineAccount();
            machineAccount.Type = connectType;
            machineAccount.UserName = user;
            machineAccount.Password = password;
            machineAccount.UrlAccess = false;
            // The parsed address becomes the account's Hostname, in the text form
            // IPAddress.ToString gives, rather than the host name argument.
            machineAccount.Hostname = ipAddress.ToString();
            // The address family picks HostnameType. InterNetworkV6 gives IPv6, and any other
            // family gives IPv4.
            if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                machineAccount.HostnameType = HostnameType.IPv6;
            }
            else
            {
                machineAccount.HostnameType = HostnameType.IPv4;
            }
            // The account's own Protocols stays null because the protocol list travels as a
            // separate array argument to the proxy.
            machineAccount.Protocols = null;

            Protocol protocol = new Protocol();
            protocol.Enable = true;
            protocol.AccountProtocol = AccountProtocolType.IPMI;
            protocol.PortNo = 0;

            // SearchHost turns group path and host name into a ServerDefinition, and its
            // Identifier is the key the proxy call receives.
            ServerDefinition serverDefinition = Utility.SearchHost(groupPath, host);
            Context.Instance.Proxy.CreateMachineAccountDefinition(serverDefinition.Identifier, machineAccount, new Protocol[] { protocol }, isOverwrite);
            return null;
        }
    }
}
