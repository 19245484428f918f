/*
 * Deletes IP address definitions recorded for one NIC of a host in a general group. ParseParams
 * reads the raw args array: group path, host name and NIC number by position, then -ipaddress,
 * -all and -i in any order. Exactly one of -ipaddress and -all must be given. Invoke may ask for
 * confirmation first. It then finds the group by path and the host by case-insensitive name among
 * that group's server definitions. Finally it walks the host's IP address definitions, deleting
 * either the single entry matching NIC and address or every entry on that NIC. Lookup failures
 * surface as ArgumentException.
 */
using System;
using System.Globalization;
using System.Net;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Delete IP address class
    /// </summary>
    [Command("deleteipaddress",
        Alias = "delete ipaddress")]
    [Command("del ipaddress",
        Alias = "delete ipaddress")]
    [Command("delete ipaddress",
        Help = "COMMANDDeleteIPAddress",
        Description = "TargetDeleteIPAddress")]
    [Command("delipaddress",
        Alias = "delete ipaddress")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 6)]
    class DeleteIPAddress : CommandBase
    {
        /// <summary>
        /// Group
        /// </summary>
        private ServerGroup group;
        /// <summary>
        /// IP Address
        /// </summary>
        private IPAddress ipAddress = null;
        /// <summary>
        /// Group Path
        /// </summary>
        private String groupPath;
        /// <summary>
        /// Host Name
        /// </summary>
        private String hostName;
        /// <summary>
        /// NIC Number
        /// </summary>
        private int nicNumber;
        /// <summary>
        /// All delete flag
        /// </summary>
        private bool allDelete = false;
        /// <summary>
        /// Confirm flag
        /// </summary>
        private bool confirm = false;

        /// <summary>
        /// Parameter parsing
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            // Initialize
            groupPath = "";
            // Every field is reset here, and the duplicate -ipaddress check below depends on
            // ipAddress starting as null.
            hostName = null;
            nicNumber = 0;
            ipAddress = null;
            allDelete = false;
            confirm = false;

            // Group Path
            groupPath = ZenvoNor.Tools.Util.Utility.CheckView(args[0].Replace("/", "\\"), ZenvoNor.DataAccess.ViewType.GroupView);

            // Positions 0 to 2 are fixed (group path, host name, NIC number), and option scanning
            // starts at index 3.
            hostName = args[1];
            ZenvoNor.Tools.Util.Utility.CheckNicNumber(args[2], out nicNumber);
            for (int i = 3; i < args.Length; i++)
            {
                // Option names are compared lower-cased, so "-IPAddress" and "-ALL" are accepted
                // too.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    // IP Address
                    case ("-ipaddress"):
                        // A second -ipaddress is rejected because the first one already filled
                        // ipAddress.
                        if (ipAddress != null)
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined,
                                                                      "Parameter", args[i]);
                            return false;
                        }
                        // Move to the option value
                        if ((++i) >= args.Length)
                        {
                            // The option was the last argument and has no value; i has already
                            // been advanced, so args[i - 1] names the option in the message.
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        };
                        // GetIPAddress receives args and the value's index and fills ipAddress by
                        // ref. Since i now points at the value, the loop's i++ steps past it.
                        if (!ZenvoNor.Tools.Util.Utility.GetIPAddress(args, i, ref ipAddress))
                        {
                            ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.FormatError,
                                                            IP_Address, args[i]);
                            return false;
                        };
                        break;

                    case ("-all"):
                        ZenvoNor.Tools.Util.Utility.CheckFlg(ref allDelete, args[i]);
                        break;

                    case ("-i"):
                        ZenvoNor.Tools.Util.Utility.CheckFlg(ref confirm, args[i]);
                        break;

                    // Other
                    default:
                        // Any other token, including a stray value without an option, ends parsing
                        // with an error.
                        ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[i]);
                        return false;
                }
            }

            // -IPAddress and -all can'not use together
            if (allDelete && (ipAddress != null))
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-ipaddress", "-all");
                return false;
            }

            // Check require parameter
            if (!allDelete && ipAddress == null)
            {
                // Without -ipaddress or -all there is nothing to select for deletion.
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotDefined,
                                                          "Parameter", IP_Address);
                return false;
            }
            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Delete IP Address
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            //Confirmation
            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                string result = Console.ReadLine();
                // Only "y" in any letter case continues. Any other reply, including an empty line,
                // prints Resource.Break and returns before anything is queried or deleted.
                if (!result.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }
                Console.WriteLine(Resource.Continue);
            }
            ServerDefinition serverDefinition = null;
            UniversalConnectorServerClient client = Context.Instance.Proxy;
            try
            {
                // Any exception from the path query is replaced by a not-found ArgumentException
                // naming the group path.
                group = client.QueryGroupByPath(ZenvoNor.DataAccess.ViewType.GroupView, groupPath);
            }
            catch (Exception)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
            }
            // Only groups of type General are accepted; any other group type is an error.
            if (group.Type != ServerGroupType.General)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.OnlySpecifyError,
                                                          "GroupPath"));
            }
            var definitions = client.EnumerateServerDefinitionOfGroup(group.Identifier);
            bool delete = false;
            serverDefinition = null;
            foreach (var definition in definitions)
            {
                // The first definition whose HostName matches case-insensitively is used, and any
                // later ones with the same name are ignored.
                if (definition.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase))
                {
                    serverDefinition = definition;
                    break;
                }
            }
            if (serverDefinition == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound2,
                                                          "HostName", hostName, "Group"));
            }
            var ipaddresses = client.EnumerateIPAddressDefinitionByServerDefinitionId(serverDefinition.Identifier);
            foreach (var one in ipaddresses)
            {
                if (ipAddress != null)
                {
                    if ((nicNumber == one.NicNumber) && (ipAddress.ToString() == one.IpAddress.ToString()))
                    {
                        // Physical delete
                        delete = true;
                        client.DeleteIPAddressDefinition(one.Identifier);
                        // Only the first matching definition is removed.
                        break;
                    }
                }
                else
                {
                    // All delete
                    if (allDelete && (nicNumber == one.NicNumber))
                    {
                        // With -all every definition on the given NIC is deleted, and the loop
                        // keeps going.
                        delete = true;
                        client.DeleteIPAddressDefinition(one.Identifier);
                    }
                }
            }
            // A miss is an error only for -ipaddress. With -all, a NIC that has no definitions
            // ends without error and without deleting anything.
            if ((!delete) && (ipAddress != null))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                                          IP_Address, ipAddress));
            }
            Logger.CompleteMessage();
            return null;
        }
    }
}
