/*
 * Implements the "show machine" command and its aliases, which print machines, VM servers, virtual
 * machines and related data to the console. ParseParams turns the command-line options into the
 * flags and names held in the fields. Invoke then fetches machine details through the shared
 * proxy, filters them by managed status, smart group, VM server name and VM name, and passes the
 * result to one output path: error events, a summary hint, or detail rows. The detail helpers
 * share state: each ShowMachineDetail call rebuilds formatList and the per-machine lookup
 * dictionaries before printing rows. Invoke relies on the fields that ParseParams has set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Utility = ZenvoNor.Tools.Util.Utility;
    #region ShowMachine
    /// <summary>
    /// ShowMachineCommand
    /// </summary>
    [Command("show machine", Help = "COMMANDShowMachine", Description = "TargetShowMachine")]
    [Command("showmachine", Alias = "show machine")]
    [Command("ls machine", Alias = "show machine")]
    [Command("lsmachine", Alias = "show machine")]
    [CommandConstants(Options = new string[] { "-ms", "-vms", "-vm", "-resource", "-perf", "-format", "-setting", 
       "-vertical", "-smartgroup", "-spec","-property","-osservice","-errorevent","-summaryhint"})]    
    internal class ShowMachine : CommandBase
    {
        private const Char paddingChar = '.';

        // Empty when -vms is absent or given without a value; non-empty only when a single VM
        // server name was passed.
        private String vmsName = "";
        // Empty when -vm is absent or given without a value; a non-empty value narrows output to
        // exactly one virtual machine, or Invoke throws.
        private String vmName = "";
        // Either ShowUtility.showMode_CSV or the empty string; it is passed to every ShowUtility
        // call to pick the output layout.
        private String showMode = "";
        private String smartgroupName = "";
        // Column list for the rows currently being printed; GetShowFormatType and
        // ShowMachineErrorLog each overwrite it before printing.
        private List<String> formatList = null;
        // Raw values of -format, passed unchanged to ShowUtility.GetFormatHeader; null when the
        // option is absent.
        private String [] format = null;
        // When true, a "[Section]" line is printed above each CSV header, so output that holds
        // several tables can be told apart.
        private Boolean showCsvSection = false;
        // Left at its default value when -ms is absent or has no value; Invoke compares it with
        // ManagedStatus.All and with each machine's status.
        private ManagedStatus msFlag;
        // Set whenever -vms is present, even without a name; Invoke reads the flag and the name
        // separately.
        private Boolean vmsFlag = false;
        private Boolean vmFlag = false;    
        private Boolean perfFlag = false; 
        private Boolean resourceFlag = false;
        private Boolean specFlag = false;
        private Boolean smartgroupFlag = false;
        private Boolean propertyFlag = false;
        private Boolean osserviceFlag = false;
        private Boolean errorFlag = false;
        // Filled by Enum.TryParse from the -errorevent value; only ExecuteStatus or HardwareStatus
        // pass ParseParams.
        private StatusType statusType;
        private Boolean summaryHintFlag = false;

        // Keyed by machine identifier; filled only for -perf, -resource or -spec and merged into
        // each row in ShowMachineDetail.
        private Dictionary<Guid, MachineSummary> machineSummaryList;
        // Holds at most one operating-system entry per machine; rebuilt on every GetMachineAddInfo
        // call.
        private Dictionary<Guid, InstalledSoftware> installedSoftwareList;
        // Filled only for -spec; holds whatever EnumerateMachineSettings returns, looked up by
        // machine identifier.
        private Dictionary<Guid, MachineSettings> machineSettingsList;

        /// <summary>
        /// Analysis of the ShowMachine parameter
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>True: Parameter is valid, False: Invalid parameter</returns>
        override protected Boolean ParseParams(String[] args)
        {
            // Default message for the early returns that set no message of their own, such as a
            // positional argument or a repeated option value; checks with a more specific cause
            // overwrite it.
            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);

            // Check number of parameters
            if (this.CommandParams.Length > 0)
            {
                // The command takes options only, so any positional argument fails parsing.
                return false;
            }

            // Option(-ms) check 
            if (this.OptionParamTable.ContainsKey("-ms"))
            {
                // Number of Option-parameter check
                if (this.OptionParamTable["-ms"].Length > 1)
                {
                    return false;
                }
                else if (this.OptionParamTable["-ms"].Length == 1)
                {   // Existance check of Value-parameter
                    // "on" maps to Managed and "off" to Discovered, compared without regard to
                    // case; any other single value is rejected with its text in the message.
                    if (this.OptionParamTable["-ms"][0].Equals("on", StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.msFlag = ManagedStatus.Managed;
                    }
                    else if (this.OptionParamTable["-ms"][0].Equals("off", StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.msFlag = ManagedStatus.Discovered;
                    }
                    else
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionNoExistError, this.OptionParamTable["-ms"][0]);
                        return false;
                    }
                }
            }

            // Option(-vms) check 
            if (this.OptionParamTable.ContainsKey("-vms"))
            {
                // Number of Option-parameter check
                if (this.OptionParamTable["-vms"].Length > 1)
                {
                    return false;
                }
                else if (this.OptionParamTable["-vms"].Length == 1)
                {
                   // With no value the flag is still set, and Invoke then treats every VM server
                   // as a match.
                   this.vmsName = this.OptionParamTable["-vms"][0]; //vmsName
                }
                this.vmsFlag = true;
            }

            // Option(-vm) check 
            if (this.OptionParamTable.ContainsKey("-vm"))
            {
                // Number of Option-parameter check
                if (this.OptionParamTable["-vm"].Length > 1)
                {
                    return false;
                }
                else if (this.OptionParamTable["-vm"].Length == 1)
                {
                    // With no value the flag is still set, and Invoke then treats every virtual
                    // machine as a match.
                    this.vmName = this.OptionParamTable["-vm"][0]; //vmName
                }
                this.vmFlag = true;
            }

            // Option(-format) Check
            if (this.OptionParamTable.ContainsKey("-format"))
            {
                // No count check applies here, so any number of values, including none, is
                // accepted.
                this.format = this.OptionParamTable["-format"];
            }

            // CSV is the default layout; -vertical or -setting, taking no value, switch to the
            // non-CSV layout by clearing the mode.
            this.showMode = ShowUtility.showMode_CSV;
            // Option(-vertical) check 
            if (this.OptionParamTable.ContainsKey("-vertical"))
            {
                if (this.OptionParamTable["-vertical"].Length != 0)
                {
                    return false;
                }
                else
                {
                    this.showMode = "";
                }
            }
            // Option(-setting) check 
            if (this.OptionParamTable.ContainsKey("-setting"))
            {
                if (this.OptionParamTable["-setting"].Length != 0)
                {
                    return false;
                }
                else
                {
                    this.showMode = "";
                }
            }
            // Option(-perf) check 
            if (this.OptionParamTable.ContainsKey("-perf"))
            {
                if (this.OptionParamTable["-perf"].Length != 0)
                {
                    return false;
                }
                // Set before -spec is checked, so the -spec exclusivity test below sees it.
                this.perfFlag = true;
            }
            // Option(-resource) check 
            if (this.OptionParamTable.ContainsKey("-resource"))
            {
                if (this.OptionParamTable["-resource"].Length != 0)
                {
                    return false;
                }
                this.resourceFlag = true;
            }
            // Option(-spec) check 
            if (this.OptionParamTable.ContainsKey("-spec"))
            {
                // Exclusivity is checked against flags set earlier in this method, so the order of
                // these blocks decides which conflicts can be caught.
                if (this.OptionParamTable["-spec"].Length != 0)
                {
                    return false;
                }

                // Exclusive options
                if (this.perfFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-spec", "-perf");
                    return false;
                }
                if (this.resourceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-spec", "-resource");
                    return false;
                }
                this.specFlag = true;
            }

            // Option(-smartgroup) check 
            if (this.OptionParamTable.ContainsKey("-smartgroup"))
            {
                // Number of Option-parameter check
                if (this.OptionParamTable["-smartgroup"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-smartgroup");
                    return false;
                }

                // Only the first value is used and extra values are ignored; forward slashes
                // become backslashes, so "A/B" is looked up as "A\B".
                this.smartgroupName = this.OptionParamTable["-smartgroup"][0].Replace('/', '\\');

                // Exclusive options
                if (OptionParamTable.ContainsKey("-vms"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-smartgroup", "-vms");
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-vm"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-smartgroup", "-vm");
                    return false;
                }

                this.smartgroupFlag = true;
            }

            // Option(-property) check 
            if (this.OptionParamTable.ContainsKey("-property"))
            {
                if (this.OptionParamTable["-property"].Length != 0)
                {
                    return false;
                }
                // -property needs one named virtual machine: -vm alone fails here, and -vm without
                // a value fails the empty-name check below.
                if (!this.vmFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-property", "-vm"); 
                    return false;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.vmName))
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-property", "vmName"); 
                        return false;
                    }
                }
                // Exclusive options
                if (this.vmsFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-property", "-vms");
                    return false;
                }
                if (this.smartgroupFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-property", "-smartgroup");
                    return false;
                }
                if (this.perfFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-property", "-perf");
                    return false;
                }
                if (this.resourceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-property", "-resource");
                    return false;
                }
                if (this.specFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-property", "-spec");
                    return false;
                }
                this.propertyFlag = true;
            }

            // Option(-osservice) check 
            if (this.OptionParamTable.ContainsKey("-osservice"))
            {
                if (this.OptionParamTable["-osservice"].Length != 0)
                {
                    return false;
                }
				// Check required option
                if (!(this.vmFlag ^ this.vmsFlag))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-osservice", "-vm/-vms"); 
                    return false;
                }
                else
                {
                    // Whichever of the two options was given must also carry a name, because the
                    // service listing targets a single machine.
                    if (this.vmFlag)
                    {
                        if (string.IsNullOrEmpty(this.vmName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-osservice", "vmName");
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.vmsName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-osservice", "vmsName");
                            return false;
                        }
                    }
                }
                // Exclusive options
                if (this.smartgroupFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-osservice", "-smartgroup");
                    return false;
                }
                if (this.perfFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-osservice", "-perf");
                    return false;
                }
                if (this.resourceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-osservice", "-resource");
                    return false;
                }
                if (this.specFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-osservice", "-spec");
                    return false;
                }
                if (this.propertyFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-osservice", "-property");
                    return false;
                }
                this.osserviceFlag = true;
            }

            // Option(-errorevent) check 
            if (this.OptionParamTable.ContainsKey("-errorevent"))
            {
                // Exactly one value is required: none and more than one fail with different
                // messages.
                if (this.OptionParamTable["-errorevent"].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-errorevent");
                    return false;
                }
                // Number of Option-parameter check
                if (this.OptionParamTable["-errorevent"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-errorevent");
                    return false;
                }
                // Check required option
                if (!vmsFlag && !vmFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.Specify, string.Format(CultureInfo.CurrentCulture, Resource.OrParamFormat, "-vms", "-vm"));
                    return false;
                }

                // Exclusive options
                if (this.perfFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-errorevent", "-perf");
                    return false;
                }
                if (this.resourceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-errorevent", "-resource");
                    return false;
                }
                if (this.specFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-errorevent", "-spec");
                    return false;
                }
                if (this.propertyFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-errorevent", "-property");
                    return false;
                }
                if (this.osserviceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-errorevent", "-osservice");
                    return false;
                }
                // Set before the type is validated; a bad type still ends parsing with false, so
                // the flag is never acted on.
                this.errorFlag = true;

                // Parsing ignores case, so "hardwarestatus" matches HardwareStatus; Enum.TryParse
                // also accepts numeric text, which then meets the same two-member check.
                if (Enum.TryParse(this.OptionParamTable["-errorevent"][0], true, out statusType))
                {
                    if ((statusType != StatusType.ExecuteStatus) && (statusType != StatusType.HardwareStatus))
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "-errorevent", this.OptionParamTable["-errorevent"][0]);
                        return false;
                    }
                }
                else
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "-errorevent", this.OptionParamTable["-errorevent"][0]);
                    return false;
                }
            }

            // Option(-summaryhint) check 
            if (this.OptionParamTable.ContainsKey("-summaryhint"))
            {
                if (this.OptionParamTable["-summaryhint"].Length != 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-summaryhint");
                    return false;
                }
                // Check required options
                if (!(this.vmFlag ^ this.vmsFlag))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-summaryhint", "-vm/-vms"); 
                    return false;
                }
                else
                {
                    if (this.vmFlag)
                    {
                        if (string.IsNullOrEmpty(this.vmName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-summaryhint", "vmName");
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.vmsName))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-summaryhint", "vmsName");
                            return false;
                        }
                    }
                }
                // Exclusive options
                if (this.smartgroupFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-smartgroup");
                    return false;
                }
                if (this.perfFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-perf");
                    return false;
                }
                if (this.resourceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-resource");
                    return false;
                }
                if (this.specFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-spec");
                    return false;
                }
                if (this.propertyFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-property");
                    return false;
                }
                if (this.osserviceFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-osservice");
                    return false;
                }
                if (this.errorFlag)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-summaryhint", "-errorevent");
                    return false;
                }
                this.summaryHintFlag = true;
            }

            // Cleared on success so no earlier default or partial message remains.
            this.ParameterCheckErrorString = "";
            return true;
        }

        /// <summary>
        /// Instance of the machines that match given arguments
        /// </summary>
        /// <returns>Information of machines</returns>
        override protected String Invoke()
        {
            // Every data request in this command goes through this shared proxy from
            // Context.Instance.
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Despite its name, it also holds all listed machines when neither -vm nor -vms is
            // given, and all smart-group members.
            List<MachineDetail> vmsMachineDetailList = new List<MachineDetail>();
            List<MachineDetail> vmMachineDetailList = new List<MachineDetail>();
            // Final virtual-machine list after name and host filtering; only this list reaches the
            // VM display paths.
            List<MachineDetail> workVmMachineDetailList = new List<MachineDetail>();
            Guid vmsMachineId = Guid.Empty;

            // -smartgroup option
            if (this.smartgroupName.Length > 0)
            {
                // Smart-group mode skips the VM/VM-server split; ParseParams has already rejected
                // -vms and -vm here, so only the managed-status filter applies.
                List<Guid> targetMachineIdList = new List<Guid>(proxy.EnumerateMachineIdBySmartGroupPath(string.Empty, this.smartgroupName));

                // Machine information acquisition
                foreach (MachineDetail machineDetail in proxy.EnumerateMachineDetailByMachineIds(targetMachineIdList.ToArray()))
                {
                    if (this.msFlag == ManagedStatus.All  || this.msFlag == machineDetail.Machine.ManagedStatus)
                    {
                        vmsMachineDetailList.Add(machineDetail);
                    }
                }
            }
            else
            {
                 // Machine information acquisition
                foreach (MachineDetail machineDetail in proxy.EnumerateMachineDetail())
                {
                    // A machine is kept when the filter is ManagedStatus.All or equals the
                    // machine's own status.
                    if (this.msFlag == ManagedStatus.All  || this.msFlag == machineDetail.Machine.ManagedStatus)
                    {
                        // Not exist -vms option and -vm option
                        if (!this.vmsFlag && !this.vmFlag)
                        {
                            vmsMachineDetailList.Add(machineDetail);
                        }
                        else
                        {
                            // -vms option and -vm option (Creating temporary table for VM machines)
                            if ((machineDetail.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                            {
                                vmMachineDetailList.Add(machineDetail);
                            }
                            else
                            {
                                // -vms option
                                if ((!this.vmsFlag) || (((machineDetail.Machine.Type & MachineType.VMServer) == MachineType.VMServer)
                                    && ((string.IsNullOrEmpty(this.vmsName)) || (this.vmsName.Equals(machineDetail.Machine.Name, StringComparison.CurrentCultureIgnoreCase)))))
                                {
                                    vmsMachineDetailList.Add(machineDetail);
                                }
                            }
                        }
                    }
                }
            }

            // -vms
            if (!String.IsNullOrEmpty(vmsName))
            {
                // A named VM server must resolve to exactly one machine: no match throws NotFound3
                // and several matches by name throw SameMachineNameExist.
                if (vmsMachineDetailList.Count == 0)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, new string[] { vmsName }));
                }
                if (vmsMachineDetailList.Count != 1)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.SameMachineNameExist, new string[] { vmsName }));
                }
                // Later used to keep only virtual machines hosted on this server.
                vmsMachineId = vmsMachineDetailList[0].Machine.Identifier;
            }
            // -vm
            foreach (MachineDetail vmMachineDetail in vmMachineDetailList.ToArray())
            {
                // An empty -vm name matches every virtual machine; otherwise names are compared
                // without regard to case.
                if ((String.IsNullOrEmpty(vmName)) || (vmName.Equals(vmMachineDetail.Machine.Name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    if (vmsMachineId != Guid.Empty)
                    {
                        //-vms has been specified
                        if (vmMachineDetail.ExtendedParameters.ContainsKey("VMServerIdentifier"))
                        {
                            if (vmsMachineId == new Guid(vmMachineDetail.ExtendedParameters["VMServerIdentifier"]))
                            {
                                workVmMachineDetailList.Add(vmMachineDetail);
                            }
                        }
                    }
                    else if (vmFlag)
                    {
                        //-vms has not been specified and -vm has been specified
                        workVmMachineDetailList.Add(vmMachineDetail);
                    }
                }
            }
            //-vm has been specified
            if (!String.IsNullOrEmpty(vmName))
            {
                // Same one-match rule as for -vms; after it a named -vm leaves exactly one item in
                // the list.
                if (workVmMachineDetailList.Count == 0)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, new string[] { vmName }));
                }
                if (workVmMachineDetailList.Count != 1)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.SameMachineNameExist, new string[] { vmName }));
                }
            }

            // show machine error log
            if (errorFlag)
            {
                // When both -vms and -vm are given, the VM servers are reported and the
                // virtual-machine list is ignored.
                if (vmsFlag)
                {
                    ShowMachineErrorLog(vmsMachineDetailList, MachineType.VMServer);
                }
                else
                {
                    ShowMachineErrorLog(workVmMachineDetailList, MachineType.VirtualMachine);
                }
                // All output has gone to the console, so null is returned.
                return null;
            }

            // show machine summary hint
            if (this.summaryHintFlag)
            {
                // ParseParams required exactly one named -vm or -vms, and the count checks above
                // ensured the chosen list holds one element, so index 0 is present.
                if (vmsFlag)
                {
                    ShowMachineSummaryHint(vmsMachineDetailList[0]);
                }
                else
                {
                    ShowMachineSummaryHint(workVmMachineDetailList[0]);
                }
                return null;
            }

            // show machine detail
            if (!String.IsNullOrEmpty(vmsName) && !vmFlag && !osserviceFlag)
            {
                // -vms option and -vm option not exist
                this.showCsvSection = true;
                ShowMachineDetail(vmsMachineDetailList, MachineType.VMServer);
                ShowMachineDetail(workVmMachineDetailList, MachineType.VirtualMachine);
                ShowTemplate(vmsMachineDetailList);
            }
            else if (vmsFlag && String.IsNullOrEmpty(vmsName) && vmFlag && String.IsNullOrEmpty(vmName))
            {
                // -vms option and -vm option exist
                this.showCsvSection = true;
                ShowMachineDetail(vmsMachineDetailList, MachineType.VMServer);
                ShowMachineDetail(workVmMachineDetailList, MachineType.VirtualMachine);
            }
            else if (vmFlag)
            {
                // -vm option exist
                if (!String.IsNullOrEmpty(vmName))
                {
                    this.showCsvSection = true;
                }
                ShowMachineDetail(workVmMachineDetailList, MachineType.VirtualMachine);
            }
            else
            {
                // -vms option exist
                MachineType machineType = vmsFlag ? MachineType.VMServer : MachineType.Machine;
                ShowMachineDetail(vmsMachineDetailList, machineType);
            }

            return null;
        }

        /// <summary>
        /// Display VMServer machine detailed information.
        /// </summary>
        /// <param name="vm">VM Machine information</param>
        private void ShowVMServerDetail(ZenvoNor.Model.Machine vm)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Looks up the host of the given virtual machine; with no host found nothing more is
            // printed.
            MachineDetail vmsMachineDetail = proxy.GetVMServerMachineByVMMachineId(vm.Identifier);
            if (vmsMachineDetail == null)
            {
                return;
            }

            List<MachineDetail> vmsMachineDetailList = new List<MachineDetail>();
            vmsMachineDetailList.Add(vmsMachineDetail);

            Console.WriteLine();
            // Prints the host with the VMServer layout; isVM is false for that call, so this does
            // not recurse further. It rebuilds formatList and the lookup dictionaries, which the
            // calling loop does not read again because a named -vm leaves one row.
            ShowMachineDetail(vmsMachineDetailList, MachineType.VMServer);

            DiskPartition dataStorePartition = null;
            // Picks the first partition on the host that carries the DataStore bit and whose name
            // equals the virtual machine's Location; an empty partition name never matches.
            foreach (DiskPartition diskPartition in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(vmsMachineDetail.Machine.Identifier))
            {
                if (((diskPartition.Type & DiskType.DataStore) == DiskType.DataStore) && !String.IsNullOrEmpty(diskPartition.Name) && diskPartition.Name == vm.Location)
                {
                    dataStorePartition = diskPartition;
                    break;
                }
            }
            // With no matching datastore, the host rows are the last output for this machine.
            if (dataStorePartition == null)
            {
                return;
            }
            // Display of DataStore
            ShowUtility.ShowDataStoreList(vmsMachineDetail.Machine.Identifier, format, showMode, dataStorePartition);
        }

        /// <summary>
        ///  Display machine detailed information.
        /// </summary>
        /// <param name="machineDetailList">Machine list</param>
        /// <param name="machineType">Machine type</param>
        private void ShowMachineDetail(List<MachineDetail> machineDetailList, MachineType machineType)
        {
            // Get additional machine information
            this.GetMachineAddInfo(machineDetailList);

            // Acquisition of the display format type
            this.GetShowFormatType(machineType);

            Boolean isVM = false;
            string showHeader = "Machine";
            // VMServer is tested first, so a type carrying both bits is labelled "VMServer" and
            // does not trigger the host display.
            if ((machineType & MachineType.VMServer) == MachineType.VMServer)
            {
                showHeader = "VMServer";
            }
            else if ((machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                showHeader = "VirtualMachine";
                isVM = true;
            }

            // Display of the header
            if (showMode == ShowUtility.showMode_CSV)
            {
                // The CSV header is skipped for -property and -osservice, whose output comes from
                // other ShowUtility calls instead of these rows.
                if (!propertyFlag && !osserviceFlag)
                {
                    if (showCsvSection)
                    {
                        Console.WriteLine("[{0}]", showHeader);
                    }
                    ShowUtility.ShowFormatHeader(formatList);
                }
            }

            int i = 1;
            // The row-number format depends on the list size and is reused for every row label
            // below.
            string showFormat = ShowUtility.GetShowLengthFormat(machineDetailList.Count);           
            // Fetched once before the loop, so each row's group path is resolved without another
            // request.
            ServerGroupCollection serverGroupCollection = Context.Instance.Proxy.EnumerateGroup();
            foreach (MachineDetail machineDetail in machineDetailList)
            {
                if (propertyFlag)
                {
                    // A false result ends the command with NotFound3 naming the -vm value.
                    if (!ShowUtility.ShowVmProperty(machineDetail.Machine, showMode))
                    {
                        throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, new string[] { this.vmName }));
                    }
                }
                else if (osserviceFlag)
                {
                    if (!ShowUtility.ShowOsService(machineDetail.Machine, showMode))
                    {
                        // The error names the -vm value when set, otherwise the -vms value,
                        // matching whichever option ParseParams required.
                        throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, new string[] { string.IsNullOrEmpty(this.vmName) ? this.vmsName : this.vmName }));
                    }
                }
                else
                {
                    // Row label such as "VirtualMachine-" followed by the row number formatted
                    // with showFormat; numbering starts at 1.
                    string showData = showHeader + "-" + String.Format(showFormat, i);
                    // Base row values from the machine detail; the calls below pass true to add
                    // more fields to the same dictionary.
                    Dictionary<String, String> modelData = ShowUtility.GetModelInfo(machineDetail, null, false);
                    // installedSoftware
                    if (this.installedSoftwareList != null && this.installedSoftwareList.ContainsKey(machineDetail.Machine.Identifier))
                    {
                        modelData = ShowUtility.GetModelInfo(this.installedSoftwareList[machineDetail.Machine.Identifier], modelData, true);
                    }
                    // machineSummaryList
                    if (this.machineSummaryList != null && this.machineSummaryList.ContainsKey(machineDetail.Machine.Identifier))
                    {
                        modelData = ShowUtility.GetModelInfo(this.machineSummaryList[machineDetail.Machine.Identifier], modelData, true);
                    }
                    // machineSettingsList
                    if (this.machineSettingsList != null && this.machineSettingsList.ContainsKey(machineDetail.Machine.Identifier))
                    {
                        // Each source is merged only when its dictionary exists and has an entry
                        // for this machine, so missing data leaves those columns as GetModelInfo
                        // built them.
                        modelData = ShowUtility.GetModelInfo(this.machineSettingsList[machineDetail.Machine.Identifier], modelData, true);
                    }

                    // Written after the merges, so the group path always wins over any
                    // OperatingGroup value they supplied.
                    modelData["OperatingGroup"] = Utility.GetGroupPath(machineDetail.ServerGroupId, serverGroupCollection);
                    ShowUtility.ShowData(showMode, modelData, formatList, showData);

                    // Display of the VM information
                    if (isVM && !String.IsNullOrEmpty(vmName))
                    {
                        ShowVMServerDetail(machineDetail.Machine);
                    }
                    // Incremented only for printed rows; -property and -osservice output uses no
                    // row numbers.
                    i++;
                }
            }
            // Blank line separates this table from whatever is printed next.
            Console.WriteLine();
        }

        /// <summary>
        /// Display the solution software to be implemented on a physical machine specified by the option formation
        /// </summary>
        /// <param name="machineDetailList">Machine information</param>
        private void ShowTemplate(List<MachineDetail> machineDetailList)
        {
            // Templates belong to one VM server, so any list other than exactly one machine with a
            // non-null Machine prints nothing.
            if (machineDetailList == null || machineDetailList.Count != 1 || machineDetailList[0].Machine == null)
            {
                    return;
            }

            String showHeader = "Template";
            // Column list comes from ShowUtility for the Scenario element with no -format
            // override; it is kept locally and formatList is left unchanged.
            List<String> header = ShowUtility.GetFormatHeader(null, ElementType.Scenario, null);

            // Displaying the header of CSV format
            if (showMode == ShowUtility.showMode_CSV)
            {
                if (showCsvSection)
                {
                    Console.WriteLine("[{0}]", showHeader);
                }
                ShowUtility.ShowFormatHeader(header);
            }

            int i = 1;

            // Acquire template list
            List<SoftwareDetail> templateList = GetTemplateList(machineDetailList[0].Machine.Identifier);

            // Sized from the template count so row labels follow the same numbering rule as the
            // machine rows.
            string showFormat = ShowUtility.GetShowLengthFormat(templateList.Count);
            // Show of data
            foreach (SoftwareDetail softwareScenario in templateList)
            {
                // Row labels read "Template-" followed by the formatted number.
                string showData = showHeader + "-" + String.Format(showFormat, i);
                Dictionary<String, String> softwareData = ShowUtility.GetSoftwareInfo(softwareScenario);
                ShowUtility.ShowData(showMode, softwareData, header, showData);
                i++;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Display the machine error for each details.
        /// </summary>
        /// <param name="machineDetailList">Machine information</param>
        /// <param name="machineType">Machine type</param>
        void ShowMachineErrorLog(List<MachineDetail> machineDetailList, MachineType machineType)
        {
            // Nothing is printed, not even a header, when there are no machines.
            if (machineDetailList == null || machineDetailList.Count == 0)
            {
                return;
            }
            String showHeader = "Machine";
            if ((machineType & MachineType.VMServer) == MachineType.VMServer)
            {
                showHeader = "VMServer";
            }
            else if ((machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                showHeader = "VirtualMachine";
            }

            // Replaces formatList with the EventHistory columns; the -format option is not applied
            // to event output.
            formatList = ShowUtility.GetFormatHeader(null, ElementType.EventHistory, null);

            // Display of the header
            if (showMode == ShowUtility.showMode_CSV)
            {
                // Unlike the detail tables, the section line here is printed in every CSV run.
                Console.WriteLine("[{0}]", showHeader);
                ShowUtility.ShowFormatHeader(formatList);
            }

            // id list
            List<Guid> targetIdList = new List<Guid>();
            machineDetailList.ForEach(machineDatail => targetIdList.Add(machineDatail.Machine.Identifier));
            if (targetIdList.Count == 0)
            {
                return;
            }
            // Each queried identifier is written to the debug log before the request.
            targetIdList.ForEach(id => Logger.DebugLogging(string.Format("ID = {0}", id)));

            // One request returns events for every listed machine, keyed by target identifier,
            // filtered by the status type chosen with -errorevent.
            Dictionary<Guid, EventHistory[]> eventList = Context.Instance.Proxy.EnumerateStatusErrorEventByTargetId(targetIdList.ToArray(), statusType);
            foreach (var eventItem in eventList)
            {
                // Events keyed to an identifier outside the list are skipped, since no machine
                // detail can label their rows.
                MachineDetail machineDetail = machineDetailList.Find(detail => Object.Equals(detail.Machine.Identifier, eventItem.Key));
                if (machineDetail != null)
                {
                    foreach (EventHistory eventHistory in eventItem.Value)
                    {
                        Dictionary<String, String> modelData = ShowUtility.GetMachineEventInfo(machineDetail.Machine, eventHistory);
                        // Event rows carry an empty label instead of a numbered one.
                        ShowUtility.ShowData(showMode, modelData, formatList, String.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Display summary hint of the machine
        /// </summary>
        /// <param name="machineDetail">Machine Detail</param>
        void ShowMachineSummaryHint(MachineDetail machineDetail)
        {
            // Display message if a virtual machine exists on the operation object physical machine
            if ((machineDetail.Machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM)
            {
                Console.WriteLine(Resource.MachineMaintenanceOwnerHasVm);
            }
        }

        /// <summary>
        /// Get additional machine information
        /// </summary>
        /// <param name="machineDetailList">Machine Detail list</param>
        void GetMachineAddInfo(List<MachineDetail> machineDetailList)
        {
            // Get installed software that was taken in the list
            this.GetInstalledSoftware(machineDetailList);

            // Get the performance information
            if (perfFlag || resourceFlag)
            {
                this.GetMachineSummary(machineDetailList);
            }
            else if (specFlag)
            {
                this.GetMachineSummarySpec(machineDetailList);
                // Settings are requested only together with the spec summary.
                this.GetMachineSettings();
            }
        }

        /// <summary>
        /// Acquisition of the display format type
        /// </summary>
        void GetShowFormatType(MachineType machineType)
        {
            List<string> typeList = new List<String>();
            // -spec replaces the type-based column sets entirely, and -perf and -resource cannot
            // appear with it.
            if (this.specFlag)
            {
                typeList.Add(ShowUtility.csvMode_Spec);
            }
            else
            {
                // The VirtualMachine bit is checked before VMServer here, the reverse of the
                // header choice in ShowMachineDetail.
                if ((machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                {
                    typeList.Add(ShowUtility.csvMode_VM);
                }
                else if ((machineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    typeList.Add(ShowUtility.csvMode_VMServer);
                }
                
                // Display items of the search condition
                if (perfFlag)
                {
                    typeList.Add(ShowUtility.csvMode_Performance);
                }
                if (resourceFlag)
                {
                    typeList.Add(ShowUtility.csvMode_Resource);
                }
            }
            // User -format values and the collected column set names both go to ShowUtility, which
            // builds the final column list.
            formatList = ShowUtility.GetFormatHeader(format, ElementType.Machine, typeList);
        }

        /// <summary>
        /// Get installed software that was taken in the list
        /// </summary>
        /// <param name="machineDetailList">machine list</param>
        void GetInstalledSoftware(List<MachineDetail> machineDetailList)
        {
            // Recreated on each call, so rows never pick up an operating system loaded for a
            // previous list.
            this.installedSoftwareList = new Dictionary<Guid, InstalledSoftware>();
            List<Guid> machineIdList = new List<Guid>();
            foreach (MachineDetail info in machineDetailList)
            {
                machineIdList.Add(info.Machine.Identifier);
            }
            // An empty machine list skips the request and leaves an empty dictionary, not null.
            if (machineIdList.Count == 0)
            {
                return;
            }

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Installed software acquisition
            foreach (var installedSoftwareArray in proxy.EnumerateInstalledSoftwareByMachineIds(machineIdList.ToArray()))
            {
                // Only the first OperatingSystem entry per machine is kept; the break also stops a
                // second entry for the same key from reaching Add.
                foreach (InstalledSoftware installedSoftware in installedSoftwareArray.Value)
                {
                    if (installedSoftware.Type == SoftwareType.OperatingSystem)
                    {
                        installedSoftwareList.Add(installedSoftwareArray.Key, installedSoftware);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acquire the solution software that is to be implemented in the VM Server
        /// </summary>
        /// <param name="vmsMachineId">VM Server machine Identify</param>
        /// <returns>Solution software list</returns>
        List<SoftwareDetail> GetTemplateList(Guid vmsMachineId)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Setting remainder solution software
            List<SoftwareDetail> remainderList = new List<SoftwareDetail>(proxy.EnumerateSoftwareDetailByVMServerId(vmsMachineId));

            return remainderList;
        }

        /// <summary>
        /// Get the performance information
        /// </summary>
        /// <param name="machineDetailList">machine list</param>
        void GetMachineSummary(List<MachineDetail> machineDetailList)
        {
            List<Guid> machineIdList = new List<Guid>();
            foreach (MachineDetail machineDetail in machineDetailList)
            {
                // Only VM servers and virtual machines are queried; other machines get no summary
                // entry.
                if ((machineDetail.Machine.Type & MachineType.VMServer) == MachineType.VMServer
                    || (machineDetail.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                {
                    machineIdList.Add(machineDetail.Machine.Identifier);
                }
            }
            // The field is assigned only when there is at least one identifier, so otherwise it
            // keeps any value from an earlier call; rows look entries up by identifier.
            if (machineIdList.Count > 0)
            {
                UniversalConnectorServerClient proxy = Context.Instance.Proxy;
                // Requests every summary scope for the listed identifiers in one call.
                machineSummaryList = proxy.EnumerateMachineSummary(machineIdList.ToArray(), MachineSummaryScope.All);
            }
        }

        /// <summary>
        /// Get machine summary specification
        /// </summary>
        /// <param name="machineDetailList">machine list</param>
        void GetMachineSummarySpec(List<MachineDetail> machineDetailList)
        {
            List<ZenvoNor.Model.Machine> machineList = new List<ZenvoNor.Model.Machine>();
            foreach (MachineDetail machineDetail in machineDetailList)
            {
                // Every machine is passed, whatever its type, and whole Machine objects are sent
                // instead of identifiers.
                machineList.Add(machineDetail.Machine);
            }

            // Replaced on every call, unlike GetMachineSummary, which skips the assignment when
            // nothing qualifies.
            machineSummaryList = Context.Instance.Proxy.EnumerateMachineSummarySpec(machineList.ToArray());
        }

        /// <summary>
        /// Get machine settings summary
        /// </summary>
        void GetMachineSettings()
        {
            // No machine filter is passed; ShowMachineDetail picks out each row's settings by
            // identifier.
            machineSettingsList = Context.Instance.Proxy.EnumerateMachineSettings();
        }
    }
    #endregion
}
