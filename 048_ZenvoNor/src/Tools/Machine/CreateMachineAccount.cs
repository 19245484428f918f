/*
 * Checks the options for creating a machine account, then builds a MachineAccount and sends it to
 * the proxy's CreateMachineAccount. ParseParams resets its fields first, then stores the search
 * key, password, IP address, connection type, range and monitoring choice. Invoke reads those
 * fields and reads the -u value again straight from OptionParamTable, so it relies on ParseParams
 * having returned true. The rules depend on -type: OOB needs -ip and may take -mon, while IB
 * rejects both. When -mon is set, Invoke replaces the target range and sends one IPMI protocol
 * that carries the monitoring flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <LIST> 
    /// [@COMMAND_LINE@ machine-account create]
    /// *@DESCRIPTION@
    /// *     machine-account create [-uuid UUID | -machine Machine] -type OOB   [-ip IP_Address] -u AccountName [-p AccountPassword] [-overwrite] [-range none|default] [-force] 
    /// *     machine-account create [-uuid UUID | -machine Machine] -type IB    [-ip IP_Address] -u AccountName [-p AccountPassword] [-overwrite] [-mon on|off] [-force] 
    /// *@PARAM@
    /// * -uuid            : UUID\n"
    /// * -type            : Machine account type\n\n"
    /// *    OOB           : Out of band connection (module)\n"
    /// *    IB            : In band connection (agent)\n"
    /// * -machine         : Machine name\n"
    /// * -ip              : IP address\n"
    /// * -u               : User name of the account\n"
    /// * -p               : Password of the account\n"
    /// * -overwrite       : Overwrite mode\n"
    /// * -range           : Target Range\n"
    /// *    none          : Not to create\n"
    /// *    default       : Default value\n"
    /// * -mon             : MonitoringEnable\n"
    /// * -force           : Allocation mode"
    /// *@SEE@
    /// </LIST>
    [ConcealLog(Options = new string[] { "-p" })]
    [Command("machine-account create", Help = "COMMANDCreateMachineAccount", Description = "TargetCreateMachineAccount")]
    [CommandAttribute("create machineaccount", Alias = "machine-account create")]
    [CommandConstants(MinParamNumber = 6, MaxParamNumber = 16, Options = new string[] { "-uuid", "-machine", "-type", "-ip", "-u", "-p", "-overwrite", "-force", "-range", "-mon" })]
    class CreateMachineAccount : CommandBase
    {
        /// <summary>
        /// 検索キー
        /// </summary>
        private String searchKey;
        /// <summary>
        /// Overwrite flag
        /// </summary>
        private bool isOverwrite;
        /// <summary>
        /// allocated flag
        /// </summary>
        private bool isForce;
        /// <summary>
        /// UUID flag 
        /// </summary>
        private bool isUuid = false;
        /// <summary>
        /// Password 
        /// </summary>
        private String password;
        /// <summary>
        /// IP address 
        /// </summary>
        private IPAddress ipAddress;
        /// <summary>
        /// connection type
        /// </summary>
        private ConnectType connectType;
        /// <summary>
        /// Range of settings 
        /// </summary>
        private TargetRange targetRange;
        /// <summary>
        /// Monitoring
        /// </summary>
        private Nullable<Boolean> monitoringEnable;

        /// <summary>
        /// Check the parameter.
        /// It is subclassed, and Override and is used.
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>result</returns>
        protected override bool ParseParams(string[] args)
        {
            // initialize
            this.searchKey = "";
            // Each parse starts from the same defaults. targetRange starts at DefaultRange and
            // password at an empty string, and these are what Invoke sends when -range or -p is
            // absent.
            this.isOverwrite = false;
            this.isForce = false;
            this.isUuid = false;
            this.password = "";
            this.connectType = ConnectType.OOB;
            this.targetRange = TargetRange.DefaultRange;
            // Null means -mon was not given; Invoke tests HasValue to decide whether to build a
            // protocol entry.
            this.monitoringEnable = null;

            //Parameter check
            if (CommandParams.Length > 0)
            {
                // The command takes options only, so any positional argument fails, and the first
                // one is named in the message.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", CommandParams[0]);
                return false;
            }
            //-uuid and -machine check
            if (OptionParamTable.ContainsKey("-uuid") && OptionParamTable.ContainsKey("-machine"))
            {
                // -uuid and -machine exclude each other, and the branches below require exactly
                // one of them.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-machine", "-uuid");
                return false;
            }
            if (OptionParamTable.ContainsKey("-uuid"))
            {
                if (OptionParamTable["-uuid"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-uuid");
                    return false;
                }
                //uuid Format check
                this.searchKey = OptionParamTable["-uuid"][0];

                // Only text in UUID form sets isUuid, and that flag later tells SearchMachine how
                // to treat searchKey.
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
                // A machine name is stored without a format check, and isUuid stays false.
                this.searchKey = OptionParamTable["-machine"][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-uuid or -machine");
                return false;
            }
            //-u check
            if (OptionParamTable.ContainsKey("-u"))
            {
                // -u needs exactly one value. It is not copied to a field; Invoke reads it again
                // and relies on this check.
                if (OptionParamTable["-u"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-u");
                    return false;
                }
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-u");
                return false;
            }
            //-p check
            if (OptionParamTable.ContainsKey("-p"))
            {
                if (OptionParamTable["-p"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-p");
                    return false;
                }
                // -p is optional; without it the password stays an empty string.
                this.password = OptionParamTable["-p"][0];
            }
            //-type check
            if (OptionParamTable.ContainsKey("-type"))
            {
                if (OptionParamTable["-type"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-type");
                    return false;
                }
                // Matching is case-insensitive through ToLower, so OOB, oob and Oob all select
                // ConnectType.OOB. -type must be parsed before the -ip and -mon checks, because
                // both depend on connectType.
                switch (OptionParamTable["-type"][0].ToLower())
                {
                    case "oob":
                        connectType = ConnectType.OOB;
                        break;
                    case "ib":
                        connectType = ConnectType.IB;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-type", OptionParamTable["-type"][0]);
                        return false;
                }
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-type");
                return false;
            }

            //-force and -overwrite option check
            if (OptionParamTable.ContainsKey("-overwrite"))
            {
                // Flag options must carry no value; for example "-overwrite yes" yields one value
                // and fails.
                if (OptionParamTable["-overwrite"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-overwrite");
                    return false;
                }
                this.isOverwrite = true;
            }

            if (OptionParamTable.ContainsKey("-force"))
            {
                if (OptionParamTable["-force"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-force");
                    return false;
                }
                isForce = true;
            }

            //-ip check
            if (OptionParamTable.ContainsKey("-ip"))
            {
                if (OptionParamTable["-ip"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-ip");
                    return false;
                }
                //Exclusion with -type ib
                if (this.connectType == ConnectType.IB)
                {
                    // An address is rejected for IB accounts.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-ip", "ib");
                    return false;
                }

                //Set address
                if (!IPAddress.TryParse(OptionParamTable["-ip"][0], out this.ipAddress))
                {
                    // TryParse writes straight into ipAddress. Text that is not an IPv4 or IPv6
                    // literal, such as a host name, ends the parse here.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, IP_Address, OptionParamTable["-ip"][0]);
                    return false;
                }
            }
            else if (this.connectType == ConnectType.OOB)
            {
                // -ip specification is necessary when -type oob
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-ip");
                // A missing -ip fails for OOB, so an OOB account always reaches Invoke with an
                // address.
                return false;
            }

            //-range check
            if (OptionParamTable.ContainsKey("-range"))
            {
                if (OptionParamTable["-range"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-range");
                    return false;
                }
                // Only none and default are accepted here; Instracted is set only inside Invoke.
                switch (OptionParamTable["-range"][0].ToLower())
                {
                    case "none":
                        this.targetRange = TargetRange.None;
                        break;
                    case "default":
                        this.targetRange = TargetRange.DefaultRange;
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-range", OptionParamTable["-range"][0]);
                        return false;
                }
            }

            //-mon check
            if (OptionParamTable.ContainsKey("-mon"))
            {
                // -type checked inside
                if (this.connectType == ConnectType.IB)
                {
                    // -mon is accepted only for OOB accounts, which matches the OOB protocol query
                    // in Invoke.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-mon", "ib");
                    return false;
                }
                if (OptionParamTable.ContainsKey("-range"))
                {
                    // Invoke replaces the range whenever -mon is set, so a -range given with it
                    // would be overwritten; the pair is refused instead.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-mon", "-range");
                    return false;
                }
                // Examples: "-mon" alone fails here; "-mon on off" fails at the next check, naming
                // off; "-mon On" lowercases to on and sets true.
                if (OptionParamTable["-mon"].Length == 0 || string.IsNullOrEmpty(OptionParamTable["-mon"][0]))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-mon");
                    return false;
                }
                if (OptionParamTable["-mon"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-mon", OptionParamTable["-mon"][1]);
                    return false;
                }
                if (OptionParamTable["-mon"][0].ToLower().Equals("on"))
                {
                    this.monitoringEnable = new Nullable<bool>(true);
                }
                else if (OptionParamTable["-mon"][0].ToLower().Equals("off"))
                {
                    this.monitoringEnable = new Nullable<bool>(false);
                }
                else
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-mon", OptionParamTable["-mon"][0]);
                    return false;
                }
            }
            // All checks passed; the fields now hold what Invoke needs.
            return true;
        }

        /// <summary>
        /// Executing indication information
        /// </summary>
        /// <returns>character string</returns>
        protected override string Invoke()
        {
            //Serach machine
            Guid machineId = Utility.SearchMachine(this.searchKey, ViewType.ResourceView, this.isUuid);


            //params
            MachineAccount account = new MachineAccount();
            account.Type = this.connectType;
            // Safe to index because ParseParams required exactly one -u value.
            account.UserName = OptionParamTable["-u"][0];
            account.Password = this.password;
            // Hostname is the address text when -ip was parsed and null otherwise; HostnameType is
            // then left unset.
            account.Hostname = this.ipAddress!=null?this.ipAddress.ToString():null;
            if (this.ipAddress != null)
            {
                // The families are compared by their names. InterNetworkV6 selects IPv6, and any
                // other family, including InterNetwork, falls to IPv4.
                if (this.ipAddress.AddressFamily.ToString() == AddressFamily.InterNetworkV6.ToString())
                {
                    account.HostnameType = HostnameType.IPv6;
                }
                else
                {
                    account.HostnameType = HostnameType.IPv4;
                }
            }
            // Protocols are not set on the account; any protocol goes in the separate array
            // argument instead.
            account.Protocols = null;
            // Without -mon this list stays empty, and an empty array is sent.
            var protocols = new List<Protocol>();
            if (this.monitoringEnable.HasValue)
            {
                // Monitoring overrides whatever range was parsed.
                this.targetRange = TargetRange.Instracted;
                // Only OOB protocols are requested, since -mon can reach here only with an OOB
                // type.
                var list = Context.Instance.Proxy.EnumerateTargetProtocolByAccount(machineId, ConnectType.OOB);
                Protocol targetProtocol = null;
                // The first entry whose key has AccountProtocol IPMI is used, and any later IPMI
                // entries are ignored.
                foreach (var target in list)
                {
                    if (target.Key.AccountProtocol == AccountProtocolType.IPMI)
                    {
                        targetProtocol = target.Key;
                        break;
                    }
                }

                if (targetProtocol == null)
                {
                    // Without an IPMI protocol the monitoring flag cannot be applied, so the
                    // command fails with NotCreate, naming the search key and the connection type.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotCreate, this.searchKey, this.connectType));
                }
                // The protocol object from the enumeration is changed in place and becomes the
                // only element of the array.
                targetProtocol.MonitoringEnable = this.monitoringEnable.Value;
                protocols.Add(targetProtocol);
            }
            // The proxy's result string becomes the command output; the force and overwrite flags
            // are passed through unchanged.
            return Context.Instance.Proxy.CreateMachineAccount(
                machineId,
                account,
                this.targetRange,
                protocols.ToArray(),
                this.isForce,
                this.isOverwrite
                );
        }
    }
}
