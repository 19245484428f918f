/*
 * Removes software entries from a server group, or from one host in that group, at a chosen
 * scenario point, then sends the remaining list back through the service proxy. The class is
 * registered under four command names; only "delete software" carries help text, and the other
 * three name it as their alias. Invoke relies on the private fields that ParseParams fills from
 * the arguments after the command words. It then looks up the group and optional host through the
 * proxy held in Context.Instance, rebuilds the software order and calls SetSoftwareAll once with
 * the target id.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System;
using System.Globalization;

namespace ZenvoNor.Tools.Image
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// MainShell.SearchCommand matches these names word by word against the leading arguments.
    /// "delsoftware" and "deletesoftware" are single words, so each matches one leading argument.
    /// </summary>
    [Command("del software", Alias = "delete software")]
    [Command("delete software", Help = "COMMANDDeleteSoftware", Description = "TargetDeleteSoftware")]
    [Command("delsoftware", Alias = "delete software")]
    [Command("deletesoftware", Alias = "delete software")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 8)]
    internal class DeleteSoftware : CommandBase
    {
        /// <summary>
        /// Parametor
        /// </summary>
        private string groupPath;
        private string hostName;
        private string softName;
        /// <summary>
        /// Set only when point is not "all". It is then derived from point through the group
        /// converter or the host converter, depending on whether -host was given.
        /// </summary>
        private ScenarioPoint scenarioPoint;
        private string point;
        /// <summary>
        /// When true, Invoke asks for confirmation on the console before making any proxy call.
        /// </summary>
        private bool confirm;

        /// <summary>
        /// Parse parameters for <see cref="DeleteSoftware"/> class.
        /// </summary>
        /// <param name="args">Command arguments.</param>
        /// <returns>True if successful; false otherwise.</returns>
        protected override bool ParseParams(string[] args)
        {
            // The empty strings are what the duplicate-option checks below test against. args[0]
            // is read as the group path, with every "/" turned into "\", so "/grp/sub" becomes
            // "\grp\sub".
            groupPath = "";
            hostName = "";
            softName = "";
            point = "";
            confirm = false;

            // Group root path
            groupPath = Utility.CheckView(args[0].Replace("/", @"\"), ViewType.GroupView);

            // Parameter check
            for (int i = 1; i < args.Length; i++)
            {
                // -i
                if (args[i].Equals("-i", StringComparison.CurrentCultureIgnoreCase))
                {
                    // -i is matched case-insensitively before the switch, so it never reaches the
                    // unknown-parameter default branch.
                    Utility.CheckFlg(ref confirm, args[i]);
                    continue;
                }

                // Tokens are lowercased first, so "-HOST" and "-host" are treated alike. Any other
                // token, including a stray value, ends parsing with ValueUnKnown.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    // -host -soft (Not required)
                    case "-host":
                        // A value must follow the option, so "-host" as the last argument fails
                        // here.
                        if (args.Length <= i + 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i]);
                            return false;
                        }
                        else if (!string.IsNullOrEmpty(hostName))
                        {
                            // A second -host is rejected because hostName is no longer empty.
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // The pre-increment consumes the value so that the loop's own increment
                        // moves past it. For example, [grp, -host, srv1, -point, A] leaves i on
                        // srv1 before the next pass, which then reads -point.
                        hostName = args[++i];

                        continue;
                    // -soft follows the same rules as -host. When -soft is omitted, Invoke removes
                    // every entry at the chosen point.
                    case "-soft":
                        if (args.Length <= i + 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i]);
                            return false;
                        }
                        else if (!string.IsNullOrEmpty(softName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        softName = args[++i];

                        continue;

                    // -point A
                    case "-point":
                        if (!string.IsNullOrEmpty(point))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // Counts the non-option tokens after -point, stopping at the next token
                        // that starts with "-". "-point A B" counts two and fails with
                        // NotSpecifiedTwoOrMore, while "-point -soft x" counts none.
                        string point_MasterStr = "";
                        int numPointMaster = 0;
                        for (int j = i + 1; j < args.Length; j++)
                        {
                            point_MasterStr = args[j];

                            if (point_MasterStr.StartsWith("-"))
                            {
                                break;
                            }

                            numPointMaster += 1;

                            if (numPointMaster < 1)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-point");
                                return false;
                            }
                            else if (numPointMaster > 1)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-point");
                                return false;
                            }
                        }

                        // Zero values fail with OptionError; this happens when -point is last or
                        // is directly followed by another option.
                        if (numPointMaster < 1)
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-point");
                            return false;
                        }

                        // Exactly one value was found, so it is the next argument.
                        point = args[++i];

                        continue;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", args[i]);
                        return false;
                }
            }

            // -point is the only mandatory option.
            if (string.IsNullOrEmpty(point))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", "-point");
                return false;
            }
            else if (point.Equals("all", StringComparison.CurrentCultureIgnoreCase))
            {
                // The value is normalised to lowercase and the method returns early, leaving
                // scenarioPoint unset. Invoke checks for "all" before it reads scenarioPoint.
                point = "all";
                return true;
            }

            // The host form and the group form convert the point value with different converters.
            if (string.IsNullOrEmpty(hostName))
            {
                scenarioPoint = Utility.GetScenarioPointGroup(point);
            }
            else
            {
                scenarioPoint = Utility.GetScenarioPointHost(point);
            }

            return true;
        }

        /// <summary>
        /// Invoke the DeleteSoftware.
        /// </summary>
        /// <returns>Result.</returns>
        protected override string Invoke()
        {
            // Any answer other than "y", in any case, aborts with a null result before the proxy
            // is used.
            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                string confirmStr = Console.ReadLine();
                if (!confirmStr.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }
                else
                {
                    Console.WriteLine(Resource.Continue);
                }
            }

            #region 引き当て

            // flag records whether at least one entry was removed. priority is the next number
            // given to a kept entry at the chosen point.
            bool flag = false;
            int priority = 1;
            ScenarioRelation address = null;

            // Proxy
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Group
            ServerGroup serverGroup;
            try
            {
                // A failed lookup is rethrown as ArgumentException. It carries the caught
                // exception's inner exception, not the caught exception itself.
                serverGroup = proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
            }
            catch (Exception e)
            {
                // No group exists.
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath), e.InnerException);
            }

            // Category groups are rejected before any software is read.
            if (serverGroup.Type == ServerGroupType.Category)
            {
                // Miss an operation
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", serverGroup.Type));
            }

            // id ends up as either the server definition id or the group id, and that id is passed
            // to SetSoftwareAll. With "all", nothing is added, so SetSoftwareAll receives the
            // empty collection.
            ScenarioRelationCollection software = new ScenarioRelationCollection();
            Guid id = Guid.Empty;
            SoftwareDetail[] list = null;

            // Server or Group
            if (!string.IsNullOrEmpty(hostName))
            {
                // The first host whose name matches case-insensitively wins. Guid.Empty after the
                // loop means no host matched.
                foreach (ServerDefinition definition in proxy.EnumerateServerDefinitionOfGroup(serverGroup.Identifier))
                {
                    // Server
                    if (definition.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        id = definition.Identifier;
                        break;
                    }
                }

                if (id == Guid.Empty)
                {
                    // No server exists.
                    throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "HostName", hostName));
                }

                // Obtain software
                list = proxy.EnumerateSoftwareDetailByServerDefinitionId(id);
            }
            else
            {
                // Group
                id = serverGroup.Identifier;

                // Obtain software
                list = proxy.EnumerateSoftwareDetailByServerGroupId(id);
            }

            // Priority recalculation
            if (!point.Equals("all", StringComparison.CurrentCultureIgnoreCase))
            {
                // Sorting by ascending priority makes the renumbering below follow the existing
                // order.
                System.Array.Sort<SoftwareDetail>(list, (SoftwareDetail comp1, SoftwareDetail comp2) => { return comp1.Priority - comp2.Priority; });

                foreach (SoftwareDetail comp in list)
                {
                    address = new ScenarioRelation();

                    // Consistency check store point
                    if (comp.ScenarioPoint == scenarioPoint)
                    {
                        // Magnetization point specification OK
                        if (string.IsNullOrEmpty(softName) || comp.Name.Equals(softName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Software specification OK
                            flag = true;
                            // Removed entries are left out of the collection and do not use up a
                            // priority number.
                            continue;
                        }
                    }

                    // Kept entries at the chosen point are renumbered from 1, while entries at
                    // other points keep their priority. For example, A=1, B=2, C=3 at the point
                    // with -soft B gives A=1 and C=2.
                    address.ScenarioPoint = comp.ScenarioPoint;
                    address.ScenarioId = comp.Identifier;

                    // Magnetization point specification OK
                    if (comp.ScenarioPoint == scenarioPoint)
                    {
                        // Change priority
                        address.Priority = priority++;
                    }
                    else
                    {
                        address.Priority = comp.Priority;
                    }

                    software.Add(address);
                }

                // The command fails if nothing was removed. Without -soft, the error message names
                // an empty software name.
                if (!flag)
                {
                    // No software exists.
                    throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SoftwareName", softName));
                }
            }

            #endregion

            // Set applications
            proxy.SetSoftwareAll(id, software);

            // On success the command prints nothing itself and returns null.
            return null;
        }
    }
}
