/*
 * Updates either the OOB or the IB account of one machine, optionally changing its address, its
 * credentials and the IPMI monitoring flag. ParseParams checks the option combinations and stores
 * the parsed values in fields. Invoke then resolves the machine, requires that it has exactly one
 * account of the requested connection type, and builds a new MachineAccount that holds only the
 * supplied values. When -mon is given, Invoke also enumerates the machine's OOB protocols and sets
 * the monitoring flag on the IPMI one. The account and any protocol change go out in a single
 * UpdateMachineAccountEx call, and its result string is returned. The IB type rejects -ip, -u and
 * -mon.
 */
namespace ZenvoNor.Tools.Machine {
    using Utility = ZenvoNor.Tools.Util.Utility;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;
    using ZenvoNor.UniversalConnector;

    /// <summary>
    /// 汎用コネクタコマンドクラス。
    /// </summary>
    [CommandAttribute("machine-account update", Help = "COMMANDUpdateMachineAccount", Description = "TargetUpdateMachineAccount")]
    [CommandAttribute("update machineaccount", Alias = "machine-account update")]

    [CommandConstantsAttribute(MinParamNumber = 6, MaxParamNumber = 13,
        Options = new string[] { "-uuid", "-machine", "-type", "-ip", "-u", "-p", "-force", "-mon" })]
    [ConcealLogAttribute(Options = new string[] { "-p" })]
    internal class UpdateMachineAccount : CommandBase {
        // Holds the machine name or UUID text taken from -machine or -uuid, one of which is
        // required.
        private string searchKey;
        private string userName;
        private string password;
        // Null unless -ip was given, in which case Invoke leaves the account host name null.
        private IPAddress ipAddress;
        private ConnectType connectType;
        private bool isUuid;
        private bool isForce;
        // Null when -mon is absent, true for "on" and false for "off"; while it is null, the
        // protocol list stays empty and the target range keeps its default.
        private bool? monitoringEnable;

        protected override bool ParseParams(string[] args) {
            // These fields are reset at the start of every parse, so values from an earlier parse
            // on the same instance do not carry over.
            this.searchKey = "";
            this.isUuid = false;
            this.isForce = false;

            if (this.CommandParams.Length > 0) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", this.CommandParams[0]);
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-uuid") && this.OptionParamTable.ContainsKey("-machine")) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-machine", "-uuid");
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-uuid")) {
                if (this.OptionParamTable["-uuid"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-uuid");
                    return false;
                }
                this.searchKey = this.OptionParamTable["-uuid"][0];
                if (!Utility.IsUUID(this.searchKey)) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-uuid", this.searchKey);
                    return false;
                }
                this.isUuid = true;
            } else if (this.OptionParamTable.ContainsKey("-machine")) {
                if (this.OptionParamTable["-machine"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-machine");
                    return false;
                }
                this.searchKey = this.OptionParamTable["-machine"][0];
            } else {
                // Unlike the show command, this command requires a target machine.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-uuid or -machine");
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-type")) {
                if (this.OptionParamTable["-type"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-type");
                    return false;
                }
                // ToLower makes the match case-insensitive, so "OOB", "Oob" and "oob" all select
                // OOB; any other word fails.
                switch (this.OptionParamTable["-type"][0].ToLower()) {
                case "oob":
                    this.connectType = ConnectType.OOB;
                    break;
                case "ib":
                    this.connectType = ConnectType.IB;
                    break;
                default:
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-type");
                    return false;
                }
            } else {
                // -type is mandatory because Invoke uses it to choose which of the machine's
                // accounts is updated.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-type");
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-ip")) {
                if (this.OptionParamTable["-ip"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-ip");
                    return false;
                }
                // This check depends on -type having been parsed above, so -type must stay ahead
                // of the -ip, -u and -mon checks for the IB rule to see the final type.
                if (this.connectType == ConnectType.IB) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-ip", "ib");
                    return false;
                }
                // TryParse accepts both IPv4 and IPv6 text and writes the parsed address straight
                // into the field.
                if (!IPAddress.TryParse(this.OptionParamTable["-ip"][0], out this.ipAddress)) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, IP_Address, this.OptionParamTable["-ip"][0]);
                    return false;
                }
            }

            if (this.OptionParamTable.ContainsKey("-u")) {
                if (this.OptionParamTable["-u"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-u");
                    return false;
                }
                if (this.connectType == ConnectType.IB) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-u", "ib");
                    return false;
                }
                this.userName = this.OptionParamTable["-u"][0];
            }

            // Unlike -u, -p is allowed with the IB type.
            if (this.OptionParamTable.ContainsKey("-p")) {
                if (this.OptionParamTable["-p"].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-p");
                    return false;
                }
                this.password = this.OptionParamTable["-p"][0];
            }

            if (this.OptionParamTable.ContainsKey("-force")) {
                // -force is a bare flag and takes no value.
                if (this.OptionParamTable["-force"].Length != 0) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-force");
                    return false;
                }
                this.isForce = true;
            }
            
            if (this.OptionParamTable.ContainsKey("-mon")) {
                // The IB check comes before the value checks, so -mon with the IB type reports the
                // combination error even when its value is missing.
                if (this.connectType == ConnectType.IB) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-mon", "ib");
                    return false;
                }
                // A missing or empty value is reported as an option error, while a second value is
                // named in the error; for example, "-mon on off" names "off".
                if (this.OptionParamTable["-mon"].Length == 0 || string.IsNullOrEmpty(this.OptionParamTable["-mon"][0])) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-mon");
                    return false;
                }
                if (this.OptionParamTable["-mon"].Length > 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-mon",this.OptionParamTable["-mon"][1]);
                    return false;
                }
                // This match is also case-insensitive, so "ON" and "Off" are both accepted.
                if (this.OptionParamTable["-mon"][0].ToLower().Equals("on")) {
                    this.monitoringEnable = true;
                } else if (this.OptionParamTable["-mon"][0].ToLower().Equals("off")) {
                    this.monitoringEnable = false;
                } else {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-mon", this.OptionParamTable["-mon"][0]);
                    return false;
                }
            }

            return true;
        }

        protected override string Invoke()
        {
            // The machine is resolved first because its identifier is used for both the account
            // lookup and the protocol lookup.
            Guid machineId = Utility.SearchMachine(this.searchKey, ViewType.ResourceView, this.isUuid);
            // Only accounts of the requested type are kept; zero matches and several matches both
            // end in the NotFound error below.
            MachineAccount[] machineAccounts = Context.Instance.Proxy.EnumerateMachineAccountByParentId(machineId).Where(a => a.Type == this.connectType).ToArray();
            if (machineAccounts.Length != 1) {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, this.connectType, "-type"));
            }

            // The new account carries only values parsed from the options, so UserName and
            // Password stay null when their options were omitted. The existing account is
            // identified separately through MachineAccountId.
            MachineAccount account = new MachineAccount();
            account.ParentId = Guid.Empty;
            account.Type = this.connectType;
            account.UserName = this.userName;
            account.Password = this.password;
            account.Hostname = null;
            // Without -ip, Hostname stays null and HostnameType is left unset.
            if (this.ipAddress != null)
            {
                account.Hostname = ipAddress.ToString();
                // The address family is compared by its enum name: InterNetworkV6 maps to IPv6,
                // and anything else, which from IPAddress.TryParse means InterNetwork, maps to
                // IPv4.
                string addressFamily = Convert.ToString(ipAddress.AddressFamily);
                if (addressFamily == Convert.ToString(System.Net.Sockets.AddressFamily.InterNetworkV6))
                {
                     account.HostnameType = HostnameType.IPv6;
                }
                else
                {
                    account.HostnameType = HostnameType.IPv4;
                }
            }

            account.Protocols = null;
            // When -mon was not given, the default range and an empty protocol list are sent.
            TargetRange targetRange = TargetRange.DefaultRange;
            Dictionary<Protocol, bool> protocolList = new Dictionary<Protocol, bool>();
            
            if (this.monitoringEnable != null)
            {
                // ParseParams rejects -mon for the IB type, so the connection type here is OOB,
                // which matches the fixed OOB protocol query below.
                targetRange = TargetRange.Instracted;

                var protocols = Context.Instance.Proxy.EnumerateTargetProtocolByAccount(machineId, ConnectType.OOB);
                Protocol reqProtocol = null;
                // The first protocol whose account protocol is IPMI is taken, and any later ones
                // are ignored.
                foreach(var ret in protocols)
                {

                    if (ret.Key.AccountProtocol == AccountProtocolType.IPMI)
                    {
                        reqProtocol = ret.Key;
                        break;
                    }
                }
                // If the machine has no IPMI protocol, the command fails before any update is
                // sent.
                if (reqProtocol == null)
                {
                    //プロトコルがなければエラー
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotCreate, this.searchKey, this.connectType));
                }

                // The null check guarding this block ensures the nullable has a value when it is
                // cast.
                reqProtocol.MonitoringEnable = (bool)this.monitoringEnable;

                // This protocol is stored with the value false, so the list that is sent holds at
                // most this one entry.
                protocolList.Add(reqProtocol, false);
            }

            // The account, the protocol change and the force flag travel in one request, and its
            // return string becomes the command's result.
            var retVal = Context.Instance.Proxy.UpdateMachineAccountEx(
                                                    new UpdateMachineAccountSpec
                                                    {
                                                        Account = account,
                                                        IsForce = this.isForce,
                                                        MachineAccountId = machineAccounts[0].Identifier,
                                                        MachineId = machineId,
                                                        ProtocolList = protocolList.ToArray(),
                                                        TargetRange = targetRange 
                                                    });

            return retVal;
        }
    }
}
