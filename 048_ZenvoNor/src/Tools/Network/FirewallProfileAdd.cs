/*
 * Adds one packet filtering rule to an existing firewall profile. ParseParams reads three
 * positional values (the profile name, the protocol and the handling) and stores them in fields
 * along with the optional address, port and order options; TryParsePortNumber enforces the port
 * rules. Invoke loads the profile by name, builds the new rule, gives it a number, and saves the
 * whole profile back with UpdateFirewallProfile. Existing rules may have their numbers shifted up
 * to make room for the new one.
 */
namespace ZenvoNor.Tools.Network {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// FirewallProfileAddコマンドクラス。
    /// </summary>
    [CommandAttribute("firewallprofile add", Help = "COMMANDFirewallProfileAdd", Description = "TargetFirewallProfileAdd")]
    [CommandConstantsAttribute(MinParamNumber = 3, MaxParamNumber = 13,
        Options = new string[] { "-sip", "-sport", "-dip", "-dport","-order" })]

    internal class FirewallProfileAdd : CommandBase {

        private const string PROFILENAME = "ProfileName";
        private const string PROTOCOL = "Protocol";
        private const string PROTOCOL_ICMP = "Protocol (ICMP)";
        private const string PROTOCOL_ALL = "Protocol (ALL)";
        private const string HANDLING = "Handling";
        private const string OPTION_SIP = "-sip";
        private const string OPTION_SPORT = "-sport";
        private const string OPTION_DIP = "-dip";
        private const string OPTION_DPORT = "-dport";
        private const string OPTION_ORDER = "-order";
        // The port range is inclusive at both ends.
        private const int PORTNUMMIN = 1;
        private const int PORTNUMMAX = 65535;

        private string FirewallProfileName = string.Empty;
        private ProtocolType Protocol;
        private TrafficHandlingType Handling;
        private string SourceIP = string.Empty;
        // Stays 0 when -sport is absent, a value outside the accepted range that therefore marks
        // "not given"; DestinationPort works the same way.
        private int SourcePort;
        private string DestinationIP = string.Empty;
        private int DestinationPort;
        // 0 means no -order was given, which Invoke treats as "append at the end"; any parsed
        // value is always positive.
        private int OrderNumber;
        protected override bool ParseParams(string[] args) {
            if (this.CommandParams.Length != 3) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            this.FirewallProfileName = this.CommandParams[0];
            // Enum.TryParse with ignoreCase also accepts numeric text, so IsDefined rejects
            // numbers that have no named member. NotConfigured is refused as a protocol choice.
            if (!Enum.TryParse(this.CommandParams[1], true, out this.Protocol) || !Enum.IsDefined(typeof(ProtocolType), this.Protocol) || this.Protocol == ProtocolType.NotConfigured ) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, PROTOCOL, this.CommandParams[1]);
                return false;
            }
            // The handling value goes through the same three checks.
            if (!Enum.TryParse(this.CommandParams[2], true, out this.Handling) || !Enum.IsDefined(typeof(TrafficHandlingType), this.Handling) || this.Handling == TrafficHandlingType.NotConfigured) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, HANDLING, this.CommandParams[2]);
                return false;
            }

            // The address text is stored as given, with no format check here.
            if (this.OptionParamTable.ContainsKey(OPTION_SIP)) {
                if (this.OptionParamTable[OPTION_SIP].Length < 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_SIP);
                    return false;
                }
                this.SourceIP = this.OptionParamTable[OPTION_SIP][0];
            }
            if (this.OptionParamTable.ContainsKey(OPTION_SPORT)) {
                // TryParsePortNumber reads Protocol, so the positional values must be parsed
                // before the options.
                if (!TryParsePortNumber(OPTION_SPORT, out this.SourcePort)) {
                    return false;
                }
            }
            if (this.OptionParamTable.ContainsKey(OPTION_DIP)) {
                if (this.OptionParamTable[OPTION_DIP].Length < 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_DIP);
                    return false;
                }
                this.DestinationIP = this.OptionParamTable[OPTION_DIP][0];
            }
            if (this.OptionParamTable.ContainsKey(OPTION_DPORT)) {
                if (!TryParsePortNumber(OPTION_DPORT, out this.DestinationPort)) {
                    return false;
                }
            }
            if (this.OptionParamTable.ContainsKey(OPTION_ORDER)) {
                if (this.OptionParamTable[OPTION_ORDER].Length < 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_ORDER);
                    return false;
                }
                // Zero and negative orders are rejected, which keeps 0 free to mean "not given".
                if (!Int32.TryParse(this.OptionParamTable[OPTION_ORDER][0], out this.OrderNumber) || this.OrderNumber <= 0) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_ORDER, this.OptionParamTable[OPTION_ORDER][0]);
                    return false;
                }
            }

            return true;
        }

        // Ports are refused outright for the ICMP and All protocols, before the value is examined.
        // Otherwise the value must fall within 1 to 65535; for example, "-dport 70000" parses as a
        // number but is rejected because it exceeds 65535.
        private bool TryParsePortNumber(string s, out int result) {
            result = 0;
            if (this.Protocol == ProtocolType.Icmp) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, PROTOCOL_ICMP, s);
                return false;
            }
            if (this.Protocol == ProtocolType.All) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, PROTOCOL_ALL, s);
                return false;
            }
            if (this.OptionParamTable[s].Length < 1) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, s);
                return false;
            }
            if (!Int32.TryParse(this.OptionParamTable[s][0], out result) || result < PORTNUMMIN || result > PORTNUMMAX ) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, s, this.OptionParamTable[s][0]);
                return false;
            }
            return true;
        }

        protected override string Invoke() {
            Logger.StartMessage();

            // プロファイルの取得
            FirewallProfile profile = NetworkUtility.GetFirewallProfile(this.FirewallProfileName);
            // Fails with NotDefined when no profile has this name.
            if (profile == null) {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, PROFILENAME, this.FirewallProfileName));
            }

            // フィルタプロファイルの作成
            PacketFilteringProfile target = new PacketFilteringProfile();
            target.Protocol = this.Protocol;
            target.Handling = this.Handling;
            target.SourceIpAddress = this.SourceIP;
            target.SourcePort = this.SourcePort;
            target.DestinationIpAddress = this.DestinationIP;
            target.DestinationPort = this.DestinationPort;

            // Append case: an empty profile, no -order, or an order past the end all get Count +
            // 1; for example, with three rules and -order 7, the new rule becomes number 4.
            if (profile.PacketFilteringProfiles.Count == 0 || this.OrderNumber == 0 || this.OrderNumber > profile.PacketFilteringProfiles.Count) {
                target.Number = profile.PacketFilteringProfiles.Count + 1;
            } else {
                // Insert case: every rule numbered at or above the requested order moves up by
                // one; for example, rules 1, 2, 3 with -order 2 become 1, 3, 4, and the new rule
                // takes 2.
                for (int i = 0; i < profile.PacketFilteringProfiles.Count; i++) {
                    if (profile.PacketFilteringProfiles[i].Number >= this.OrderNumber) {
                        profile.PacketFilteringProfiles[i].Number++;
                    }
                }
                target.Number = this.OrderNumber;
            }

            // The new rule goes at the end of the list whatever its number, and SetItems replaces
            // the profile's rules with this list.
            List<PacketFilteringProfile> profileList = new List<PacketFilteringProfile>(profile.PacketFilteringProfiles);
            profileList.Add(target);
            profile.PacketFilteringProfiles.SetItems(profileList.ToArray());
            
            // Firewallプロファイルの更新
            Context.Instance.Proxy.UpdateFirewallProfile(profile);

            Logger.CompleteMessage();
            return null;
        }
    }
}
