/*
 * Lists machine accounts with group, host, account user name and account host name. ParseParams
 * accepts zero, one or two positional values, and their count picks the scope in Invoke. No values
 * lists accounts related to any host, a group path alone lists that group's accounts, and group
 * plus host lists one host's accounts. For each account Invoke fetches the server definition by
 * ParentId to fill host and group names, then prints one numbered row through ShowUtility.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Tools.Util;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command("logicalmachine show-account",
        Help = "COMMANDShowLogicalMachineAccount",
        Description = "TargetShowLogicalMachineAccount")]
    [Command("lm show-account",
        Alias = "logicalmachine show-account")]
    [CommandConstants(MaxParamNumber = 3, Options = new String[] { VERTICAL })]
    class ShowLogicalMachineAccount : CommandBase
    {
        private const String VERTICAL = "-vertical";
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
        /// Format mode of output
        /// </summary>
        private string mode = "";

        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Option parsing
        /// </summary>
        /// <param name="args">Option</param>
        /// <returns>Parsing the result</returns>
        protected override bool ParseParams(string[] args)
        {
            // More than two positional values is an error. Zero is allowed and leaves groupPath
            // and host null, which Invoke reads as no filter.
            if (CommandParams.Length > 2)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            if (CommandParams.Length > 0)
            {
                groupPath = CommandParams[0].Replace("/", "\\");
            }

            if (CommandParams.Length == 2)
            {
                host = CommandParams[1];
            }

            // With -vertical, mode stays empty; without it, mode is showMode_CSV. Invoke passes
            // the mode to ShowData and also uses it to decide whether a header row is printed.
            if (OptionParamTable.ContainsKey(VERTICAL))
            {
                // -vertical is a flag and must carry no values.
                if (OptionParamTable[VERTICAL].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, VERTICAL);
                    return false;
                }
            }
            else
            {
                mode = ShowUtility.showMode_CSV;
            }
            return true;
        }

        /// <summary>
        /// performed the process
        /// </summary>
        /// <returns>process result</returns>
        protected override string Invoke()
        {
            List<MachineAccount> machineAccounts = new List<MachineAccount>();
            // IsNullOrEmpty covers fields that were never assigned, since groupPath and host stay
            // null when their values are not given.
            if (string.IsNullOrEmpty(groupPath))
            {
                machineAccounts.AddRange(Context.Instance.Proxy.EnumerateMachineAccountRelatedHost());
            }
            else if (string.IsNullOrEmpty(host))
            {
                ServerGroup group = Utility.SearchGroup(groupPath);
                machineAccounts.AddRange(Context.Instance.Proxy.EnumerateMachineAccountByGroup(group.Identifier));
            }
            else
            {
                ServerDefinition serverDefinition = Utility.SearchHost(groupPath, host);
                machineAccounts.AddRange(Context.Instance.Proxy.EnumerateMachineAccountByParentId(serverDefinition.Identifier));
            }

            // The same four names key the values dictionary below and go with it to ShowData as
            // the header list.
            List<string> headers = new List<string>(new string[] { "GroupName", "HostName", "AccountUserName", "AccountHostName" });
            if (mode == ShowUtility.showMode_CSV)
            {
                // The header row is printed only in CSV mode, which means -vertical was not given.
                ShowUtility.ShowFormatHeader(headers);
            }

            int no = 1;
            foreach (var machineAccount in machineAccounts)
            {
                // Both names stay "No Data" when the account's ParentId resolves to no server
                // definition.
                string groupName = "No Data";
                string hostName = "No Data";
                ServerDefinition serverDefinition = Context.Instance.Proxy.QueryServerDefinition(machineAccount.ParentId);
                if (serverDefinition != null)
                {
                    hostName = serverDefinition.HostName;
                    // Without a group filter, each account's group is looked up from its server
                    // definition. With a filter, the typed path is shown instead.
                    if (string.IsNullOrEmpty(groupPath))
                    {
                        //groupPath is not specified, search group has the target host name.
                        ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(serverDefinition.Identifier);
                        if (group != null)
                        {
                            // A full path such as "\g1\sub" ends up as "g1/sub" after the next
                            // line.
                            groupName = Context.Instance.Proxy.GetGroupFullPath(group.Identifier);
                            //Change back-slash to slash for display.
                            groupName = groupName.Replace("\\", "/").TrimStart("/".ToCharArray());
                        }
                    }
                    else
                    {
                        // The typed path is shown with its backslashes turned back into slashes.
                        groupName = groupPath.Replace("\\", "/");
                    }
                }

                Dictionary<string, string> values = new Dictionary<string, string>();
                values.Add("GroupName", groupName);
                values.Add("HostName", hostName);
                values.Add("AccountUserName", machineAccount.UserName);
                values.Add("AccountHostName", machineAccount.Hostname);

                // Rows are numbered from 1 in the order the proxy returned the accounts.
                ShowUtility.ShowData(mode, values, headers, (no++).ToString());
            }
            Console.WriteLine();
            return null;
        }
    }
}
