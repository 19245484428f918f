/*
 * Lists machine accounts on the console, either as numbered blocks of labelled lines or, with
 * -setting, as CSV rows. ParseParams checks the options and stores a search key and a UUID flag,
 * which Invoke reads. Invoke uses these to choose between every account and the accounts under one
 * resolved machine. Both output paths skip accounts whose parent has a server definition. Both
 * derive the same per-protocol connection status and monitoring text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// machineaccount show command
    /// </summary>
    [Command("machine-account show", Help = "COMMANDShowMachineAccount",  Description = "TargetShowMachineAccount")]
    [CommandConstants(MaxParamNumber = 3, Options = new string[] { "-uuid", "-machine", "-setting" })]
    [Command("show machineaccount", Alias = "machine-account show")]
    class ShowMachineAccount : CommandBase
    {
        /// <summary>
        /// SearchKey
        /// </summary>
        private string searchKey;

        /// <summary>
        /// Search UUIDFlag
        /// </summary>
        private bool isUuid;


        /// <summary>
        /// Command Parameter Check
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>Checke result (True : OK, False : Error)</returns>
        protected override bool ParseParams(string[] args)
        {
            // Reset on each parse so that a key or flag from an earlier run cannot carry over. An
            // empty key later means "list every account".
            searchKey = "";
            isUuid = false;

            // The command takes no positional arguments, so the first leftover one is reported as
            // unknown.
            if (CommandParams.Length > 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", CommandParams[0]);
                return false;
            }

            // A search is by UUID or by machine name, never both.
            if (OptionParamTable.ContainsKey("-uuid") && OptionParamTable.ContainsKey("-machine")) 
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-machine", "-uuid");
                return false;
            }

            if (OptionParamTable.ContainsKey("-uuid"))
            {
                // Exactly one value is required. Both "-uuid" with no value and "-uuid a b" are
                // rejected.
                if (OptionParamTable["-uuid"].Length != 1) 
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-uuid");
                    return false;
                }

                searchKey = OptionParamTable["-uuid"][0];
                // The format is checked here, before any lookup. The flag tells
                // Utility.SearchMachine to treat the key as a UUID rather than a name.
                if (Utility.IsUUID(searchKey) == false)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-uuid", searchKey);
                    return false;
                }

                isUuid = true;
            }
            else if (OptionParamTable.ContainsKey("-machine"))
            {
                if (OptionParamTable["-machine"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-machine");
                    return false;
                }

                searchKey = OptionParamTable["-machine"][0];
            }

            if (OptionParamTable.ContainsKey("-setting"))
            {
                // -setting is a bare switch. Any value attached to it is an error.
                if (OptionParamTable["-setting"].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-setting");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Command Processing
        /// </summary>
        /// <returns>Processing Result</returns>
        protected override string Invoke()
        {
            List<MachineAccount> datas = null;
            // With no key, every account is fetched. Otherwise the key is first resolved to a
            // machine id in the resource view, and only accounts with that parent are fetched.
            if (string.IsNullOrEmpty(searchKey) == true)
            {
                datas = new List<MachineAccount>(Context.Instance.Proxy.EnumerateMachineAccount());
            }
            else
            {
                Guid parentId = ZenvoNor.Tools.Util.Utility.SearchMachine(searchKey, ViewType.ResourceView, isUuid);
                datas = new List<MachineAccount>(Context.Instance.Proxy.EnumerateMachineAccountByParentId(parentId));
            }

            // In CSV mode, the list output below is skipped entirely.
            if (OptionParamTable.ContainsKey("-setting"))
            {
                OutputCsv(datas);
                return null;
            }

            // Labels are left-aligned and padded to 25 characters so the values line up in a
            // column.
            string formatString = "  {0,-25} : {1}";
            
            // The counter advances only for accounts that are actually printed. With three
            // accounts where the second is skipped, the output is numbered [1] and [2].
            int count = 1;
            foreach (MachineAccount machineAccount in datas)
            {
                // Accounts whose parent id has a server definition are excluded from the listing.
                if (Context.Instance.Proxy.QueryServerDefinition(machineAccount.ParentId) != null)
                {
                    continue;
                }

                // These defaults are printed when the parent id does not resolve to a machine.
                string machineName = "No Data";
                string uuid = Guid.Empty.ToString();

                ZenvoNor.Model.Machine machine = Context.Instance.Proxy.QueryMachine(machineAccount.ParentId);
                if (machine != null)
                {
                    machineName = machine.Name;
                    uuid = machine.Uuid.ToString();
                }

                Console.WriteLine("  [{0}]", count++);
                Console.WriteLine(formatString, "MachineName", machineName);
                Console.WriteLine(formatString, "UUID", uuid);
                Console.WriteLine("  MachineAccount");
                Console.WriteLine(formatString, "  UserName", machineAccount.UserName);
                Console.WriteLine(formatString, "  HostName", machineAccount.Hostname);
                Console.WriteLine();

                // An account with a null protocol list prints only its header block.
                if (machineAccount.Protocols != null)
                {
                    foreach (Protocol protocol in machineAccount.Protocols )
                    {
                        // Each protocol shows its status followed by the time of the last change,
                        // converted to local time.
                        string connectStatus = string.Format(CultureInfo.CurrentCulture,
                            "{0} [{1}]", protocol.ConnectStatus, protocol.TimeOfLastChange.ToLocalTime());
                        Console.WriteLine(formatString, "  Connection Status", connectStatus);

                        if (machine != null)
                        {
                            // This is a flag test, so a Type that combines other bits with
                            // VirtualMachine or LostVirtualMachine also matches. Such machines
                            // show "-", and the continue skips the ON/OFF line.
                            if( ( ( machine.Type & MachineType.VirtualMachine ) == MachineType.VirtualMachine ) ||
                                ( ( machine.Type & MachineType.LostVirtualMachine ) == MachineType.LostVirtualMachine ) )
                            {
                                Console.WriteLine(formatString, "  Monitoring", "-");
                                continue;
                            }
                        }

                        Console.WriteLine(formatString, "  Monitoring", protocol.MonitoringEnable ? "ON" : "OFF");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// OutputCsv
        /// </summary>
        /// <param name="machineAccountList">Machine Account List</param>
        private void OutputCsv(List<MachineAccount> machineAccountList)
        {
            // The CSV writes one row per account, in the same column order as the header.
            string formatString = "{0},{1},{2},{3},{4},{5}";

            Console.WriteLine(formatString,
               "#MachineName", "UUID", "UserName", "HostName", "Connection Status", "Monitoring");

            foreach (MachineAccount machineAccount in machineAccountList)
            { 
                // This applies the same server-definition exclusion as the list output.
                if (Context.Instance.Proxy.QueryServerDefinition(machineAccount.ParentId) != null)
                {
                    continue;
                }

                string machineName = "No Data";
                string uuid = Guid.Empty.ToString();

                ZenvoNor.Model.Machine machine = Context.Instance.Proxy.QueryMachine(machineAccount.ParentId);
                if (machine != null) 
                {
                    machineName = machine.Name;
                    uuid = machine.Uuid.ToString();
                }

                // Per-protocol values are collected so that each list fits into a single CSV
                // field.
                List<string> connectStatusList = new List<string>();
                List<string> monitoringList = new List<string>();
                if (machineAccount.Protocols != null)
                {
                    foreach (Protocol protocol in machineAccount.Protocols)
                    {
                        connectStatusList.Add(string.Format(CultureInfo.CurrentCulture,
                            "{0} [{1}]", protocol.ConnectStatus, protocol.TimeOfLastChange.ToLocalTime()));

                        if (machine != null)
                        {
                            // Virtual or lost-virtual machines record "-" instead of ON/OFF, which
                            // keeps both lists the same length.
                            if( ( ( machine.Type & MachineType.VirtualMachine ) == MachineType.VirtualMachine ) ||
                                ( ( machine.Type & MachineType.LostVirtualMachine ) == MachineType.LostVirtualMachine ) )
                            {
                                monitoringList.Add("-");
                                continue;
                            }
                        }

                        monitoringList.Add(protocol.MonitoringEnable ? "ON" : "OFF");
                    }
                }

                // The lists are comma-joined and wrapped in quotes so that they stay one field
                // each. Two protocols give a quoted field like "A [t1],B [t2]", and no protocols
                // give "".
                Console.WriteLine(formatString, machineName, uuid,
                                                 machineAccount.UserName, machineAccount.Hostname, 
                                                 string.Format("\"{0}\"", string.Join(",", connectStatusList)),
                                                  string.Format("\"{0}\"", string.Join(",", monitoringList)));
            }
        }
    }
}
