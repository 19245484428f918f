/*
 * Starts, shuts down, reboots or suspends a set of machines. The machines are chosen either by
 * group path, with optional host names, or by one selector option (-name, -path, -uuid, -mac)
 * carrying any number of values. ParseParams records the operation, the target, and the -quick and
 * -status settings in fields. Invoke turns the target into machine IDs, logging but skipping
 * entries it cannot resolve, and can keep only machines in the requested execute status. It fails
 * only when no ID is left, and the operation name itself is checked last, in Invoke's final
 * switch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// PowerControlMachine command.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 2,
        PollingInterval = 5000,
        Options = new string[] { "-name", "-path", "-uuid", "-mac", "-quick", "-status" })]
     [CommandAttribute("power-control machine", Help = "COMMANDPowerControlMachine", Description = "TargetPowerControlMachine")]
    [CommandAttribute("pcm", Alias = "power-control machine")]
    [CommandAttribute("powercontrol", Alias = "power-control machine")]
    [CommandAttribute("power", Alias = "power-control machine")]
    internal class PowerControlMachine : CommandBase
    {
        /// <summary>
        /// Operation information.
        /// </summary>
        private string operation;

        // Group path from the second positional value; when it is set, selector options are
        // refused.
        private string groupName;

        // Host names from the third positional value onward. It stays null when only a group was
        // given, which makes Invoke act on the whole group.
        private string[] hostNames;

        // The one selector option given, or null when targeting by group.
        private string optionName;

        // Values of that selector; ParseParams requires at least one when a selector is used.
        private string[] optionData;

        // True when -quick was given; it is allowed only with startup and reboot.
        private bool quick;

        // Execute-status filter from -status; None leaves the resolved IDs unfiltered.
        private ExecuteStatus executeStatus = ExecuteStatus.None;

        /// <summary>
        /// Method to parse the parameters.
        /// </summary>
        /// <param name="args">Parameter list.</param>
        /// <returns>Parsing result.</returns>
        protected override bool ParseParams(string[] args)
        {
            // The first positional value is taken as the operation without checking it here. An
            // unknown name is rejected only in Invoke.
            this.operation = this.CommandParams[0].ToLower();

            foreach (string param in this.OptionParamTable.Keys)
            {
                // Only the four selectors are counted here, so at most one selector is allowed.
                // -quick, -status and any other key fall through to default and are handled below.
                switch (param)
                {
                    case "-name":
                    case "-path":
                    case "-uuid":
                    case "-mac":
                        {
                            if (this.optionName != null)
                            {
                                this.ParameterCheckErrorString = string.Format(
                                                                         CultureInfo.CurrentCulture,
                                                                         Resource.NotSpecifyWith,
                                                                         param,
                                                                         this.optionName);
                                return false;
                            }
                            this.optionName = param;
                            continue;
                        }

                    default:
                        break;
                }
            }


            // Group targeting and selector targeting exclude each other. A second positional value
            // means a group path, and a selector given with it fails; with no group path, a
            // selector with at least one value is required. For example, startup grp h1 h2 yields
            // group grp and hosts h1 and h2.
            if (this.CommandParams.Length > 1)
            {
                if (this.optionName != null)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resource.NotSpecifyWith,
                                                             this.optionName,
                                                             "GroupName");
                    return false;
                }

                this.groupName = this.CommandParams[1];

                if (this.CommandParams.Length > 2)
                {
                    this.hostNames = new string[this.CommandParams.Length - 2];
                    Array.Copy(this.CommandParams, 2, this.hostNames, 0, this.hostNames.Length);
                }
            }
            else
            {
                if (this.optionName == null)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resource.NotOmissible,
                                                             "GroupName or Machine Information");
                    return false;
                }

                if (this.OptionParamTable[this.optionName].Length < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resource.OptionError,
                                                             this.optionName);
                    return false;
                }

                this.optionData = this.OptionParamTable[this.optionName];
            }

            // -quick option parsing.
            if (this.OptionParamTable.ContainsKey("-quick") &&
                this.OptionParamTable["-quick"].Length > 0)
            {
                                this.ParameterCheckErrorString = string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resource.InvalidValueError,
                                         "-quick",
                                         this.OptionParamTable["-quick"][0]);
                return false;
            }

            this.quick = this.OptionParamTable.ContainsKey("-quick");

            // startup or reboot if operation.
            if (this.operation != "startup" && this.operation != "reboot")
            {
                if (this.quick)
                {
                                        this.ParameterCheckErrorString = string.Format(
                                                                             CultureInfo.CurrentCulture,
                                                                             Resource.InvalidValueError,
                                                                             "Parameter",
                                                                             "-quick");
                    return false;
                }
            }

            // status option parsing.
            if (this.OptionParamTable.ContainsKey("-status"))
            {
                // -status takes exactly one value, wait or abort, in any case. Zero or several
                // values give a format error; any other word gives an invalid-value error.
                if (this.OptionParamTable["-status"].Length != 1)
                {
                                        this.ParameterCheckErrorString = string.Format(
                                                                             CultureInfo.CurrentCulture,
                                                                             Resource.FormatError,
                                                                             "Parameter",
                                                                             "-status");
                    return false;
                }

                switch (this.OptionParamTable["-status"][0].ToLower())
                {
                    case "wait":
                        this.executeStatus = ExecuteStatus.Wait;
                        break;
                    case "abort":
                        this.executeStatus = ExecuteStatus.Abort;
                        break;
                    default:
                        this.ParameterCheckErrorString = string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resource.InvalidValueError,
                                                             "-status",
                                                             this.OptionParamTable["-status"][0]);
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Process execution.
        /// </summary>
        /// <returns>CLI status.</returns>
        protected override string Invoke()
        {
            List<Guid> machineIdList = new List<Guid>();
            if (this.groupName != null)
            {
                // In the case of group name specified.
                ServerGroup group = Utility.GetGroupFromPath(this.groupName.Replace("/", "\\"));

                // Host names can only be picked from a General group. Any other group type is
                // accepted only when the whole group is targeted.
                if (group.Type != ServerGroupType.General && this.hostNames != null)
                {
                    throw new TaltanorCliArgumentException(string.Format(
                                                                                CultureInfo.CurrentCulture,
                                                                                Resource.IllegalValueError,
                                                                                this.groupName,
                                                                                "GroupName"));
                }

                if (this.hostNames != null)
                {
                    ServerDefinitionCollection definitions = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Identifier);
                    foreach (string hostName in this.hostNames)
                    {
                        // Host names match case-insensitively under the invariant culture, against
                        // definitions fetched once for the group.
                        var definition = definitions.Find(s => hostName.Equals(s.HostName, StringComparison.InvariantCultureIgnoreCase));
                        // Unresolved hosts do not stop the command. An unknown host, or a
                        // definition that is unused or has no machine, writes a message to the
                        // debug log and the console and is skipped, so the other hosts still run.
                        if (definition == null)
                        {
                            string notFoundMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, this.groupName);
                            Logger.DebugLogging(notFoundMessage);
                            Logger.ConsoleWriteLine(notFoundMessage, null);
                            continue;
                        }
                        else if (!definition.UsedFlag || definition.MachineId == Guid.Empty)
                        {
                            string notRunningMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotRunning, hostName);
                            Logger.DebugLogging(notRunningMessage);
                            Logger.ConsoleWriteLine(notRunningMessage, null);
                            continue;
                        }
                        else
                        {
                            machineIdList.Add(definition.MachineId);
                        }
                    }
                }
                else
                {
                    // The group path is passed whole as a single path, spaces included.
                    machineIdList = this.GetMachineIdListByPath(ViewType.GroupView, new string[] { this.groupName });
                }
            }
            else
            {
                // If group name is not specified, the process for the machine.
                switch (this.optionName)
                {
                    // -path resolves against the resource view, while a bare group path above uses
                    // the group view. Each selector passes all its values.
                    case "-path":
                        machineIdList = this.GetMachineIdListByPath(ViewType.ResourceView, this.optionData);
                        break;
                    case "-name":
                        machineIdList = this.GetMachineIdListByName(this.optionData);
                        break;
                    case "-uuid":
                        machineIdList = this.GetMachineIdListByUuid(this.optionData);
                        break;
                    case "-mac":
                        machineIdList = this.GetMachineIdListByMac(this.optionData);
                        break;
                    default:
                        break;
                }
            }

            // The status filter runs before the empty check. If no resolved machine is in the
            // requested status, the command fails with NotExecute.
            if (this.executeStatus != ExecuteStatus.None)
            {
                this.GetSpecifiedStatusMachineId(machineIdList);
            }

            // Reached when nothing resolved or when everything was filtered out. The error is
            // wrapped in FaultException<ArgumentException>, not TaltanorCliArgumentException.
            if (machineIdList.Count == 0)
            {
                throw new FaultException<ArgumentException>(new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotExecute)));
            }

            Dictionary<string, int> param = new Dictionary<string, int>();
            // Only startup and reboot send the parameter dictionary, with Quick set to 1 or 0.
            // Shutdown and suspend take the IDs alone.
            if (this.operation == "startup" || this.operation == "reboot")
            {
                param["Quick"] = this.quick ? 1 : 0;
            }

            switch (this.operation)
            {
                case "startup":
                    return Context.Instance.Proxy.StartupMachineWithInfo(machineIdList.ToArray(), param);

                case "shutdown":
                    return Context.Instance.Proxy.ShutdownMachine(machineIdList.ToArray());

                case "reboot":
                    return Context.Instance.Proxy.RebootMachineWithInfo(machineIdList.ToArray(), param);

                case "suspend":
                    return Context.Instance.Proxy.SuspendMachine(machineIdList.ToArray());

                // Any other operation word fails here, after the lookups and the status query have
                // already run.
                default:
                    throw new TaltanorCliArgumentException(string.Format(Resource.IllegalValueError, this.operation, "Operation"));
            }
        }

        /// <summary>
        /// Get the machine ID using the path.
        /// </summary>
        /// <param name="defaultViewType">View type to be handled.</param>
        /// <param name="pathArray">List of the machines .</param>
        /// <returns>Machine ID list.</returns>
        private List<Guid> GetMachineIdListByPath(ViewType defaultViewType, string[] pathArray)
        {
            List<string> searchPathArray = new List<string>(pathArray);
            List<string> idErrorPathList;
            // Paths that fail to resolve come back in idErrorPathList and are only printed. The
            // IDs that did resolve are still returned.
            List<Guid> machineIdList = Utility.GetMachineListFromPath(defaultViewType, searchPathArray, out idErrorPathList);

            if (idErrorPathList.Count > 0)
            {
                foreach (string idErrorPath in idErrorPathList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.IllegalValueError, "Path", idErrorPath), null);
                }
            }

            return machineIdList;
        }

        /// <summary>
        /// Gets machine ID using the machine name.
        /// </summary>
        /// <param name="nameArray">Machine name list.</param>
        /// <returns>Machine ID list.</returns>
        private List<Guid> GetMachineIdListByName(string[] nameArray)
        {
            List<string> searchNameArray = new List<string>(nameArray);
            List<string> notFoundNameList;
            // Names that are not found are printed one per line and skipped.
            List<Guid> machineIdList = Utility.GetMachineListFromName(searchNameArray, out notFoundNameList);

            if (notFoundNameList.Count > 0)
            {
                foreach (string notFoundName in notFoundNameList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.NotFound, "MachineName", notFoundName), null);
                }
            }

            return machineIdList;
        }

        /// <summary>
        /// Gets machine ID using UUID.
        /// </summary>
        /// <param name="uuidArray">Machine UUID list.</param>
        /// <returns>Machine ID list.</returns>
        private List<Guid> GetMachineIdListByUuid(string[] uuidArray)
        {
            List<string> searchUuidArray = new List<string>(uuidArray);
            List<string> idErrorPathList, notFoundPathList;
            // Malformed UUIDs and well-formed UUIDs with no machine are reported separately,
            // format errors first. Neither kind stops the rest.
            List<Guid> machineIdList = Utility.GetMachineListFromUuid(searchUuidArray, out idErrorPathList, out notFoundPathList);

            if (idErrorPathList.Count > 0)
            {
                foreach (string idErrorPath in idErrorPathList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.FormatError, "UUID", idErrorPath), null);
                }
            }

            if (notFoundPathList.Count > 0)
            {
                foreach (string notFoundPath in notFoundPathList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.NotFound, "UUID", notFoundPath), null);
                }
            }

            return machineIdList;
        }

        /// <summary>
        /// Gets machine ID using the MAC address.
        /// </summary>
        /// <param name="macArray">Machines Mac address list.</param>
        /// <returns>Machine ID list.</returns>
        private List<Guid> GetMachineIdListByMac(string[] macArray)
        {
            List<string> searchMacArray = new List<string>(macArray);
            List<string> idErrorPathList, notFoundPathList;
            // As with UUIDs, bad MAC text and unknown addresses are printed in two groups. The
            // values are passed as typed, with no dash conversion.
            List<Guid> machineIdList = Utility.GetMachineListFromMac(searchMacArray, out idErrorPathList, out notFoundPathList);

            if (idErrorPathList.Count > 0)
            {
                foreach (string idErrorPath in idErrorPathList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.FormatError, "MAC", idErrorPath), null);
                }
            }

            if (notFoundPathList.Count > 0)
            {
                foreach (string notFoundPath in notFoundPathList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(Resource.NotFound, "MAC", notFoundPath), null);
                }
            }

            return machineIdList;
        }

        /// <summary>
        /// Get machines corresponding to the specified condition.
        /// </summary>
        /// <param name="machineIdList">Machine ID list.</param>
        private void GetSpecifiedStatusMachineId(List<Guid> machineIdList)
        {
            // There is nothing to query for an empty list, so the proxy call is skipped.
            if (machineIdList.Count == 0)
            {
                return;
            }

            MachineDetail[] details =
                    Context.Instance.Proxy.EnumerateMachineDetailByMachineIds(machineIdList.ToArray());

            // Removal edits the caller's list in place while the loop walks the separate details
            // array. For example, with -status wait and IDs A, B and C, where B's ExecuteStatus is
            // Abort, only A and C remain. An ID with no returned detail is kept.
            foreach (MachineDetail detail in details)
            {
                if (this.executeStatus != detail.Machine.ExecuteStatus)
                {
                    machineIdList.Remove(detail.Machine.Identifier);
                }
            }
        }
    }
}
