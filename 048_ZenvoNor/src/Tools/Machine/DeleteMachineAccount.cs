/*
 * Deletes every account of one connection type from one machine. ParseParams rejects positional
 * arguments, takes exactly one of -uuid or -machine as the search key, and requires -type to be
 * OOB or IB. Invoke then resolves the machine, lists its accounts and keeps those of the chosen
 * type. It sends all of their IDs in one DeleteMachineAccountSpec. No other options are accepted.
 */
using System;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <LIST>
    /// [@COMMAND_LINE@ machine-account delete]
    /// *@DESCRIPTION@
    /// *     machine-account delete [-uuid UUID | -machine Machine] -type OOB   
    /// *     machine-account delete [-uuid UUID | -machine Machine] -type IB    
    /// *@PARAM@
    /// * -uuid            	: UUID\n"
    /// * -type            	: Machine account type
    /// *    OOB           	: Out of band connection (module)\n"
    /// *    IB            	: In band connection (agent)\n"
    /// * -machine         	: Machine name\n"
    /// *@SEE@
    /// </LIST>
    [Command("machine-account delete", Help = "COMMANDDeleteMachineAccount", Description = "TargetDeleteMachineAccount")]
    [CommandAttribute("delete machineaccount", Alias = "machine-account delete")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 4, Options = new string[] { "-uuid", "-machine", "-type" })]
    class DeleteMachineAccount : CommandBase
    {
        /// <summary>
        /// Search key
        /// </summary>
        private String searchKey;
        /// <summary>
        /// connection type
        /// </summary>
        private ConnectType connectType;
        /// <summary>
        /// UUID flag
        /// </summary>
        private bool isUuid = false;

        /// <summary>
        /// Check the parameter.
        /// It is subclassed, and Override and is used.
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>result</returns>
        protected override bool ParseParams(string[] args)
        {
            //Parameter initialization
            this.searchKey = "";
            // Only searchKey and isUuid are reset here. connectType is always assigned below on
            // success, because -type is required.
            this.isUuid = false;

            //Parameter check
            if (CommandParams.Length > 0)
            {
                // Any positional argument is rejected, and the first one is named in the message.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", CommandParams[0]);
                return false;
            }
            //-uuid and -machine check
            if (OptionParamTable.ContainsKey("-uuid") && OptionParamTable.ContainsKey("-machine"))
            {
                // -uuid and -machine exclude each other, and one of them must be present.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-machine", "-uuid");
                return false;
            }
            //-uuid check
            if (OptionParamTable.ContainsKey("-uuid"))
            {
                if (OptionParamTable["-uuid"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-uuid");
                    return false;
                }
                //uuid Format check
                this.searchKey = OptionParamTable["-uuid"][0]; 
                
                // isUuid is set only when the value has UUID form, and it later tells
                // SearchMachine how to read the key.
                if (!Utility.IsUUID(searchKey))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-uuid", searchKey);
                    return false;
                }
                this.isUuid = true;
            }
            else if (OptionParamTable.ContainsKey("-machine"))
            {
                if (OptionParamTable["-machine"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-machine");
                    return false;
                }
                // A machine name is stored as given, with no format check.
                this.searchKey = OptionParamTable["-machine"][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-uuid or -machine");
                return false;
            }

            //-type check
            if (OptionParamTable.ContainsKey("-type"))
            {
                if (OptionParamTable["-type"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-type");
                    return false;
                }
                // Matching is case-insensitive. An unknown value reports IllegalValueError with
                // Parameter and -type, not the rejected text.
                switch (OptionParamTable["-type"][0].ToLower())
                {
                    case "oob":
                        connectType = ConnectType.OOB;
                        break;
                    case "ib":
                        connectType = ConnectType.IB;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-type");
                        return false;
                }
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-type");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Executing indication information
        /// </summary>
        /// <returns>character string</returns>
        protected override string Invoke()
        {
            //Search for a machine
            Guid machineId = Utility.SearchMachine(this.searchKey, ViewType.ResourceView, this.isUuid);

            //Search machine Account
            MachineAccount[] accounts = Context.Instance.Proxy.EnumerateMachineAccountByParentId(machineId)
                .Where(a => a.Type == connectType).ToArray();

            // No account of the chosen type, including a machine with no accounts at all, fails
            // with NotFound instead of sending an empty delete.
            if (accounts.Length == 0)
            {
                // No account
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, connectType, "-type"));
            }

            //Deletion
            DeleteMachineAccountSpec spec = new DeleteMachineAccountSpec()
            {
                MachineAccountIds = accounts.Select(a=>a.Identifier).ToArray(),
                MachineId = machineId ,
            };

            // All matching accounts go in one call. For example, two OOB accounts produce a spec
            // with both IDs and the one machine ID. The proxy's string is returned as the output.
            return Context.Instance.Proxy.DeleteMachineAccountEx(spec);
        }
    }
}
