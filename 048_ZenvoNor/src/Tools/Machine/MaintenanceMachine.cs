/*
 * Runs one maintenance action, such as power on, reset, dump or LED control, on exactly one
 * managed machine. ParseParams accepts positional values only if each is a known operation name,
 * and allows just one. It also requires exactly one selector option among -name, -fullpath, -uuid
 * and -mac, and stores that selector's values in optionData. Invoke looks up the selector's lookup
 * method and the operation's proxy call in tables keyed by those names, resolves the machine IDs,
 * and refuses to act unless exactly one machine matched. The selector methods read optionData, so
 * ParseParams must have run and succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// MaintenanceMachine command.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 3,
        MaxParamNumber = 3,
        Options = new string[] { "-name", "-fullpath", "-uuid", "-mac" })]
    [CommandAttribute("maintenancemachine", Alias = "maintenance machine")]
    [CommandAttribute("maintenance machine", Help = "COMMANDMaintenanceMachine", Description = "TargetMaintenanceMachine")]
    internal class MaintenanceMachine : CommandBase
    {
        /// <summary>
        /// PowerOn operation name.
        /// </summary>
        private const string PowerOnOperation = "poweron";

        /// <summary>
        /// PowerOff operation name.
        /// </summary>
        private const string PowerOffOperation = "poweroff";

        /// <summary>
        /// Reset operation name.
        /// </summary>
        private const string ResetOperation = "reset";

        /// <summary>
        /// PowerCycle operation name.
        /// </summary>
        private const string PowerCycleOperation = "powercycle";

        /// <summary>
        /// Dump operation name.
        /// </summary>
        private const string DumpOperation = "dump";

        /// <summary>
        /// LedOn operation name.
        /// </summary>
        private const string LedOnOperation = "ledon";

        /// <summary>
        /// LedOff operation name.
        /// </summary>
        private const string LedOffOperation = "ledoff";

        /// <summary>
        /// AcpiShutDown operation name.
        /// </summary>
        private const string AcpiShutDownOperation = "acpishutdown";

        // Lower-cased name of the requested operation. It stays null until ParseParams finds one,
        // and a non-null value there means a second operation was given.
        private string operation;

        /// <summary>
        /// Option parameter name.
        /// </summary>
        private string optionName;

        /// <summary>
        /// Option parameter list.
        /// </summary>
        private string[] optionData;

        /// <summary>
        /// Method executing an operation on machines.
        /// </summary>
        /// <param name="machineIds">Machine ID list.</param>
        /// <returns>CLI status.</returns>
        private delegate string operationMethod(Guid[] machineIds);

        /// <summary>
        /// Method getting machine IDs from the option.
        /// </summary>
        /// <returns>Machine ID list.</returns>
        private delegate List<Guid> optionMethod();

        /// <summary>
        /// Method to parse the parameters.
        /// </summary>
        /// <param name="args">Parameter list.</param>
        /// <returns>Parsing result.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Check Operation.
            foreach (string param in this.CommandParams)
            {
                // Lower-casing makes operation names case-insensitive: PowerOn and POWERON both
                // match poweron. Any positional value that is not an operation name throws at once
                // instead of setting the error string.
                string lowerParameter = param.ToLower();
                switch (lowerParameter)
                {

                    case MaintenanceMachine.PowerOnOperation:
                    case MaintenanceMachine.PowerOffOperation:
                    case MaintenanceMachine.ResetOperation:
                    case MaintenanceMachine.PowerCycleOperation:
                    case MaintenanceMachine.DumpOperation:
                    case MaintenanceMachine.LedOnOperation:
                    case MaintenanceMachine.LedOffOperation:
                    case MaintenanceMachine.AcpiShutDownOperation:
                        // A second operation is rejected, even if it repeats the first. The
                        // message names both the new value and the earlier one.
                        if (this.operation != null)
                        {
                            this.ParameterCheckErrorString = string.Format(
                                                                 CultureInfo.CurrentCulture,
                                                                 Resource.NotSpecifyWith,
                                                                 lowerParameter,
                                                                 this.operation);
                            return false;
                        }
                        this.operation = lowerParameter;
                        continue;
                    default:
                        throw new TaltanorCliArgumentException(
                            string.Format(Resource.IllegalValueError, "Operation", lowerParameter));
                }
            }

            // If it is determined not to exist Operation, it ends in error.
            if (this.operation == null)
            {
                this.ParameterCheckErrorString = string.Format(
                                                     CultureInfo.CurrentCulture,
                                                     Resource.NotOmissible,
                                                     "Operation");
                return false;
            }

            // Check Option.
            foreach (string param in this.OptionParamTable.Keys)
            {
                // Option keys are compared as given, unlike operations. An option outside the four
                // selectors throws, and a second selector fails with both names in the message.
                switch (param)
                {
                    case "-name":
                    case "-fullpath":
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
                        throw new TaltanorCliArgumentException(
                            string.Format(Resource.IllegalValueError, "Option", param));

                }
            }

            // If no selector option was given, it ends in error. A
            // selector given with no values leaves optionData empty, and the later optionData[0]
            // reads fail.
            if (this.optionName == null)
            {
                this.ParameterCheckErrorString = string.Format(
                                                     CultureInfo.CurrentCulture,
                                                     Resource.NotOmissible,
                                                     "Option");
                return false;
            }
            // Only the chosen selector's values are kept. The name, full-path and MAC lookups use
            // just the first value, while the UUID lookup uses them all.
            this.optionData = this.OptionParamTable[this.optionName];
            return true;
        }
        /// <summary>
        /// Process execution.
        /// </summary>
        /// <returns>CLI status.</returns>
        protected override string Invoke()
        {
            // Maps each selector to the label shown in the not-found message.
            Dictionary<string, string> optionNameTable = new Dictionary<string, string>()
            { 
                {"-name", "MachineName"},
                {"-fullpath", "FullPath"},
                {"-uuid", "UUID"},
                {"-mac", "MAC"}
            };
            // The dispatch tables are keyed by the same strings ParseParams accepts, so each
            // accepted name has an entry. Adding a selector or an operation needs a matching
            // constant, case label and table entry.
            Dictionary<string, optionMethod> getMachinesIdMethod = new Dictionary<string, optionMethod>()
            {
                {"-name", this.GetMachineIdListByName}, 
                {"-fullpath", this.GetMachineIdListByFullPath},
                {"-uuid", this.GetMachineIdListByUuid},
                {"-mac", this.GetMachineIdListByMac}
            };
            Dictionary<string, operationMethod> operationMethods = new Dictionary<string, operationMethod>() 
            {
                {MaintenanceMachine.PowerOnOperation, Context.Instance.Proxy.PowerOnMachine},
                {MaintenanceMachine.PowerOffOperation, Context.Instance.Proxy.PowerOffMachine},
                {MaintenanceMachine.ResetOperation, Context.Instance.Proxy.ResetMachine},
                {MaintenanceMachine.PowerCycleOperation, Context.Instance.Proxy.PowerCycleMachine},
                {MaintenanceMachine.DumpOperation, Context.Instance.Proxy.DumpMachine},
                {MaintenanceMachine.LedOnOperation, Context.Instance.Proxy.LedTurnOnMachine},
                {MaintenanceMachine.LedOffOperation, Context.Instance.Proxy.LedTurnOffMachine},
                {MaintenanceMachine.AcpiShutDownOperation, Context.Instance.Proxy.AcpiShutdownMachine}
            };

            List<Guid> machineIdList = null;
            machineIdList = getMachinesIdMethod[this.optionName].Invoke();
            // Exactly one match is required. An empty list reports the selector label and the
            // first value, for example MachineName with the given name. Two or more matches, such
            // as two UUIDs resolving to two machines, fail with a duplicate-hit message, and
            // nothing is run.
            if (machineIdList.Count == 0)
            {
                throw new TaltanorCliArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, optionNameTable[this.optionName], this.optionData[0]));
            }
            else if (machineIdList.Count > 1)
            {
                throw new TaltanorCliArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
            }
            // The operation receives a one-element array holding the single resolved ID. Its
            // returned string becomes the command's status.
            return operationMethods[this.operation].Invoke(machineIdList.ToArray());

        }

        private List<Guid> GetMachineIdListByName()
        {
            // The search is an And-joined wrapper around one condition: MachineName equals the
            // first value. So only machines with exactly that name match.
            SmartGroupCondition sgcWrap = new SmartGroupCondition();
            sgcWrap.JoinType = ConditionJoinType.And;

            SmartGroupCondition sgcMechineName = new SmartGroupCondition();
            sgcMechineName.TargetType = ConditionTargetType.MachineName;
            sgcMechineName.FormulaType = ConditionFormulaType.Equal;
            sgcMechineName.FormulaValue = optionData[0];

            List<SmartGroupCondition> list = new List<SmartGroupCondition>();
            list.Add(sgcMechineName);
            sgcWrap.ConditionList = list;


            // Only machines whose ManagedStatus is Managed are returned, so an unmanaged machine
            // with that name counts as not found.
            MachineDetail[] machines = Context.Instance.Proxy.EnumerateMachineDetailBySmartSearchAndManagedStatus
                (
                    Guid.Empty,
                    sgcWrap,
                    ManagedStatus.Managed
                 );

            List<Guid> machineIdList = new List<Guid>();
            for (int index = 0; index < machines.Length; index++)
            {
                machineIdList.Add(machines[index].Machine.Identifier);
            }

            return machineIdList;
        }

        private List<Guid> GetMachineIdListByFullPath()
        {
            int result = 0;
            List<Guid> machineIdList = new List<Guid>();
            // The out result from the tree search is not read; only the returned node decides the
            // outcome.
            TreeNodeItem targetNodeItem = Utility.SearchTargetTreeNodeItem(ViewType.ResourceView, optionData[0], out result, false);
            if (targetNodeItem == null)
            {
                return machineIdList;
            }

            // A node that exists but has an Undefined MachineType is not added. The empty list
            // then makes Invoke report it as not found.
            if (targetNodeItem.MachineType != MachineType.Undefined)
            {
                machineIdList.Add(targetNodeItem.Guid);
            }

            return machineIdList;
        }

        private List<Guid> GetMachineIdListByUuid()
        {
            List<string> searchUuidArray = new List<string>(this.optionData);
            // Every value must match the 8-4-4-4-12 hexadecimal layout, for example
            // 0123abcd-0123-0123-0123-0123456789ab. The first value that does not match throws a
            // format error naming it, before any lookup.
            Regex regex = new Regex(@"^[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}$");
            foreach (string searchUuid in searchUuidArray)
            {
                if (!regex.IsMatch(searchUuid))
                {
                    throw new TaltanorCliArgumentException(
                                           string.Format(
                                               CultureInfo.CurrentCulture,
                                               Resource.FormatError,
                                               "UUID",
                                               searchUuid));
                }
            }
            {
                List<string> idErrorPathList, notFoundPathList;
                // The error and not-found lists are not read here. UUIDs that do not resolve
                // simply add no ID, and Invoke judges the final count.
                List<Guid> machineIdList = Utility.GetMachineListFromUuid(searchUuidArray, out idErrorPathList, out notFoundPathList);
                return machineIdList;
            }

        }

        private List<Guid> GetMachineIdListByMac()
        {
            // Dashes become colons before lookup, so 00-11-22-33-44-55 is searched as
            // 00:11:22:33:44:55. Only the first value is used.
            List<string> searchMacArray = new List<string>() { this.optionData[0].Replace('-', ':') };

            List<string> idErrorPathList, notFoundPathList;
            List<Guid> machineIdList = Utility.GetMachineListFromMac(searchMacArray, out idErrorPathList, out notFoundPathList);

            // A value the lookup puts in the error list becomes a format error quoting the text as
            // typed. The not-found list is not checked here; if no ID comes back, Invoke raises
            // its not-found error.
            if (idErrorPathList.Count > 0)
            {
                throw new TaltanorCliArgumentException(
                                       string.Format(
                                           CultureInfo.CurrentCulture,
                                           Resource.FormatError,
                                           "MAC",
                                           this.optionData[0]));
            }

            return machineIdList;
        }
    }
}
