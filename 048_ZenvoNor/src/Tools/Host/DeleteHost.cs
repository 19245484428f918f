/*
 * Deletes named hosts, or every host, from a general server group. ParseParams takes the group
 * path from the first argument and collects the remaining arguments as lower-cased host names. It
 * treats -i as a request for confirmation and rejects a repeated name. Invoke asks for
 * confirmation when -i was given, resolves the group, and deletes the matching server definitions,
 * removing each matched name from hostList. It then throws for the first name that matched
 * nothing; hosts deleted before that point stay deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Host
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Delete host(s) command.
    /// Command Format:deletehost [Svr Grp path/]HostName1 [HostName2][Option]
    /// </summary>
    [Command("delete host",
    Help = "COMMANDDeleteHost", Description = "TargetDeleteHost")]
    [CommandAttribute("delhost", Alias = "delete host")]
    [CommandConstants(MinParamNumber = 1)]
    [CommandAttribute("remove host", Alias = "delete host")]
    [CommandAttribute("del host", Alias = "delete host")]
	[CommandAttribute("deletehost", Alias = "delete host")] //Add "deletehost" as alias
	[CommandAttribute("removehost", Alias = "delete host")] //Add "removehost" as alias
    class DeleteHost : CommandBase
    {
        /// <summary>
        /// Lower-cased names still to delete. Invoke removes each name as its host is deleted, so
        /// whatever remains afterwards was not found.
        /// </summary>
        List<string> hostList = new List<string>();

        private string groupPath;

        /// <summary>
        /// Set by -i; Invoke then waits for a console answer of y.
        /// </summary>
        private bool confirm;
        /// <summary>
        /// IPAddressOptions.
        /// </summary>
        private string[] ipArray = { "ipaddress", "netmask", "gateway" };
        /// <summary>
        /// Command parameter parsing.
        /// </summary>
        /// <param name="args">parameters</param>
        /// <returns>Confirmation result</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            groupPath = "";
            hostList.Clear();
            confirm = false;

            // The first argument passes through Utility.CheckView for the group view; an empty
            // result is treated as a missing group name.
            groupPath = Utility.CheckView(args[0].Replace(@"/", @"\"), ViewType.GroupView);
            if (string.IsNullOrEmpty(groupPath))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible,
                    "GroupName");
                return false;
            }


            for (int i = 1; i < args.Length; i++)
            {
                // Lower-casing makes both the duplicate check and the later match against host
                // names case-insensitive, so Web01 and web01 count as the same name.
                string param = args[i].ToLower(CultureInfo.CurrentCulture);
                if (param.ToLower(CultureInfo.CurrentCulture) == "-i")
                {
                    Utility.CheckFlg(ref confirm, param);
                    continue;
                }

                if (hostList.Contains(param))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.ParameterAlreadySpecify, "HostName", args[i]);
                    return false;
                }
                hostList.Add(param);
            }

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Execute delete hosts command.
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            UniversalConnectorServerClient uc_Client = Context.Instance.Proxy;
            string confirmChar;
            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                confirmChar = Console.ReadLine();
                // Any answer other than y, in either case, stops the command before the server is
                // contacted.
                if (!confirmChar.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }
                Console.WriteLine(Resource.Continue);
            }

            ServerGroup group;
            // Any failure of the group lookup is reported as the group not being found.
            try
            {
                group = uc_Client.QueryGroupByPath(ViewType.GroupView, groupPath);
            }
            catch (Exception)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName",
                    groupPath));
            }

            // Only General groups are accepted.
            if (group.Type != ServerGroupType.General)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OnlySpecifyError,
                    "GroupPath"));
            }

            // When no host names are given, every host in the group is deleted.
            bool isAllDelete = (hostList.Count == 0) ? true : false;

            foreach (ServerDefinition sd in uc_Client.EnumerateServerDefinitionOfGroup(group.Identifier))
            {
                string hostName;
                if (!isAllDelete)
                {
                    // Server names are lowered the same way as the parsed names before comparing.
                    hostName = sd.HostName.ToLower(CultureInfo.CurrentCulture);
                    if (!hostList.Contains(hostName))
                    {
                        continue;
                    }
                    hostList.Remove(hostName);
                }
                uc_Client.DeleteServerDefinition(sd.Identifier);
                // Once every requested name has been matched, the scan stops early.
                if (!isAllDelete && hostList.Count == 0)
                {
                    break;
                }
            }

            // If HostName is specfied but no Host exist, report an error.
            foreach (string host in hostList)
            {
                // The loop throws on its first pass, so only the first unmatched name is reported,
                // and deletions already made are not undone.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", host,
                                                           "Group"));
            }

            Logger.CompleteMessage();
            return null;
        }
    }
}
