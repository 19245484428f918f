/*
 * Implements the command that edits one host's definition inside a general group, or moves that
 * host to another group. ParseParams resets every field, then reads the group path and host name
 * from the first two arguments and walks the remaining options into fields. Invoke reads those
 * fields: it takes the move path when -changegroup was given, and otherwise finds the host,
 * applies each requested change to it and sends it back with one UpdateServerDefinition call.
 * Giving -product, -tag or -p without a value means "clear it". ParameterLogging logs the
 * arguments with the password value masked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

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
    /// Update information of a physical server
    /// </summary>
    [CommandAttribute("update host",
        Help = "COMMANDUpdateHost", Description = "TargetUpdateHost")]
    [CommandAttribute("updatehost", Alias = "update host")]
    [CommandAttribute("up host", Alias = "update host")]
    [CommandAttribute("uphost", Alias = "update host")]
    [CommandConstants(MinParamNumber = 4)]
    [ConcealLog(Original = true)]
    class UpdateHost : CommandBase
    {
        /// <summary>
        /// Resolved in Invoke from groupPath; its Type and OperatingSystemType decide which updates
        /// are accepted.
        /// </summary>
        private Model.ServerGroup group = null;
        /// <summary>
        /// Taken from args[0] with forward slashes turned into backslashes, so "a/b" is stored as
        /// "a\b".
        /// </summary>
        private string groupPath;
        /// <summary>
        /// Taken from args[1]; Invoke and MoveHost compare it with host names ignoring case.
        /// </summary>
        private string hostName = null;
        /// <summary>
        /// New host name from -name; it stays null when the host is not being renamed.
        /// </summary>
        private string uphostName = null;
        private string tagName = null;
        /// <summary>
        /// Set only when -product carries a value that passes the key format check.
        /// </summary>
        private string productKey = null;
        /// <summary>
        /// Password from -p; passflg is set alongside it and is passed on to
        /// UpdateServerDefinition.
        /// </summary>
        private string password = null;

        private List<string> hostList = new List<string>();
        private string destinationGroupPath;

        /// <summary>
        /// True only when -p was followed by a value, not when the password is being cleared.
        /// </summary>
        private bool passflg = false;
        /// <summary>
        /// Set through Utility.CheckFlg when -changegroup is parsed; when it is true, Invoke hands
        /// off to MoveHost and skips the update path.
        /// </summary>
        private bool changeGroup = false;
        private bool deleteHost = false;

        /// <summary>
        /// These three "delete" flags are set when their option appears with no value after it.
        /// Each is exclusive with the value form of the same option, so giving the option twice is
        /// rejected either way.
        /// </summary>
        private bool tagDelete = false;
        private bool productDelete = false;
        private bool passwordDelete = false;

        private string[] ipArray = { "ipaddress", "netmask", "gateway" };

        /// <summary>
        /// Lower-cased -emergency text. Invoke switches on this text rather than on
        /// optimizedPlacementFlag, because "off" and "not given" both leave that flag as None.
        /// </summary>
        private string emergency = null;
        private OptimizedPlacementFlag optimizedPlacementFlag = OptimizedPlacementFlag.None;
        private bool isSetEmergency = false;
        /// <summary>
        /// Reset to -1 in ParseParams, which means "not given"; a parsed value must be between 1
        /// and 5.
        /// </summary>
        private int priority;

        /// <summary>
        /// Lower-cased -evacuationpolicy text; "keep" also sets evacuationPolicyFlag to
        /// KeepReserved, while "open" leaves it as None.
        /// </summary>
        private string evacuationPolicy = null;
        private OptimizedPlacementFlag evacuationPolicyFlag = OptimizedPlacementFlag.None;

        /// <summary>
        /// Lower-cased -autostartup value, limited to "on" or "off"; it stays null when the option
        /// is absent.
        /// </summary>
        private string autoStartup = null;


        /// <summary>
        /// Every field is reset before parsing, so values from an earlier run of the same instance
        /// cannot leak into this one. The method returns false with ParameterCheckErrorString set
        /// on the first bad option.
        /// </summary>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // initialize
            this.group = null;
            this.groupPath = "";
            this.hostName = null;
            this.uphostName = null;
            this.productKey = null;
            this.tagName = null;
            this.password = null;
            this.passflg = false;
            this.changeGroup = false;
            this.destinationGroupPath = "";
            this.deleteHost = false;

            this.productDelete = false;
            this.tagDelete = false;
            this.passwordDelete = false;

            this.evacuationPolicy = null;
            this.evacuationPolicyFlag = OptimizedPlacementFlag.None;

            this.emergency = null;
            this.optimizedPlacementFlag = OptimizedPlacementFlag.None;
            this.isSetEmergency = false;
            this.priority = -1;

            this.autoStartup = null;

            #region parameter check

            // Slashes are normalised here, but destinationGroupPath further down is stored exactly
            // as typed.
            this.groupPath = args[0].Replace(@"/", @"\");
            this.hostName = args[1];

            // Options start at index 2, after the group path and host name. Each case that takes a
            // value advances i itself, so the loop's ++i then lands on the next option.
            for (int i = 2; i < args.Length; ++i)
            {
                // Matching uses the lower-cased token, so "-NAME" and "-name" are treated the
                // same.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-name":
                        if (!String.IsNullOrEmpty(this.uphostName))
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        // The pre-increment consumes the value. If none is left, the error names
                        // args[i - 1], which is the option itself.
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        this.uphostName = args[i];
                        break;

                    case "-product":
                        // A second -product is rejected whether the first one set a key or cleared
                        // it.
                        if (this.productDelete || !String.IsNullOrEmpty(this.productKey))
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // With no value at the end of the arguments, the option means "clear the
                        // product key".
                        if (++i >= args.Length)
                        {
                            this.productDelete = true;
                        }
                        else
                        {
                            // If the next token starts with "-", it is the next option, so the key
                            // is cleared and --i steps back. For example, "-product -tag x" clears
                            // the key and then parses "-tag x" normally.
                            if (args[i].Substring(0, 1) == "-")
                            {
                                this.productDelete = true;
                                --i;
                            }
                            else
                            {
                                this.productKey = args[i];
                                // The key must be five groups of five word characters joined by
                                // hyphens, e.g. "ABCDE-12345-FGHIJ-67890-KLMNO".
                                if (Regex.IsMatch(this.productKey, @"^\w{5}(-\w{5}){4}$") == false)
                                {
                                    this.ParameterCheckErrorString = String.Format(
                                        CultureInfo.CurrentCulture, Resource.FormatError, "ProductKey", this.productKey);
                                    return false;
                                }
                            }
                        }
                        break;

                    case "-tag":
                        if (this.tagDelete || !String.IsNullOrEmpty(this.tagName))
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // Same valueless-means-clear handling as -product; tag text has no format
                        // check.
                        if (++i >= args.Length)
                        {
                            this.tagDelete = true;
                        }
                        else
                        {
                            if (args[i].Substring(0, 1) == "-")
                            {
                                this.tagDelete = true;
                                --i;
                            }
                            else
                            {
                                this.tagName = args[i];
                            }
                        }
                        break;

                    case "-p":
                        if (this.passwordDelete || this.passflg)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }

                        // Same valueless-means-clear handling as -product; passflg is set only in
                        // the branch that stores a value.
                        if (++i >= args.Length)
                        {
                            this.passwordDelete = true;
                        }
                        else
                        {
                            if (args[i].Substring(0, 1) == "-")
                            {
                                this.passwordDelete = true;
                                --i;
                            }
                            else
                            {
                                passflg = true;
                                password = args[i];
                            }
                        }
                        break;

                    case "-changegroup":
                        Utility.CheckFlg(ref changeGroup, args[i]);
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        // The destination path is kept as typed and is resolved by
                        // GetCategoryOrModelByPath in MoveHost.
                        destinationGroupPath = args[i];
                        break;

                    case "-emergency":
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        // The values map as follows: "on" maps to Reserved, "off" to None, and
                        // "opened" to Reserved|Opened. isSetEmergency records that the option was
                        // given, since "off" alone cannot be told apart from the default.
                        this.emergency = args[i].ToLower();
                        switch (this.emergency)
                        {
                            case "on":
                                this.optimizedPlacementFlag = OptimizedPlacementFlag.Reserved;
                                break;

                            case "off":
                                this.optimizedPlacementFlag = OptimizedPlacementFlag.None;
                                break;

                            case "opened":
                                this.optimizedPlacementFlag = OptimizedPlacementFlag.Reserved | OptimizedPlacementFlag.Opened;
                                break;

                            default:
                                this.ParameterCheckErrorString = String.Format(
                                    CultureInfo.CurrentCulture, Resource.InvalidValueError, "-emergency", args[i]);
                                return false;
                        }
                        this.isSetEmergency = true;
                        break;

                    case "-priority":
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        try
                        {
                            // Any parse failure, such as non-numeric text or overflow, is caught
                            // and reported as a format error. The range check below then limits
                            // the value to 1–5, so "0" and "6" fail.
                            this.priority = Int32.Parse(args[i]);
                        }
                        catch
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.FormatError, "-priority", args[i]);
                            return false;
                        }
                        if (this.priority < 1 || this.priority > 5)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.InvalidValueError, "-priority", args[i]);
                            return false;
                        }
                        break;

                    case "-evacuationpolicy":
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        this.evacuationPolicy = args[i].ToLower();
                        switch (this.evacuationPolicy)
                        {
                            // "open" needs no flag here; Invoke clears KeepReserved for it based
                            // on the text.
                            case "open":
                                // no operation
                                break;

                            case "keep":
                                this.evacuationPolicyFlag = OptimizedPlacementFlag.KeepReserved;
                                break;

                            default:
                                this.ParameterCheckErrorString = String.Format(
                                    CultureInfo.CurrentCulture, Resource.InvalidValueError, "-evacuationpolicy", args[i]);
                                return false;
                        }
                        break;

                    case "-autostartup":
                        if (++i >= args.Length)
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        this.autoStartup = args[i].ToLower();
                        // Only "on" and "off" are accepted after lower-casing, so "ON" is valid
                        // and "yes" is not.
                        if (this.autoStartup != "on" && this.autoStartup != "off")
                        {
                            this.ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture, Resource.InvalidValueError, "-autostartup", args[i]);
                            return false;
                        }
                        break;

                    default:
                        // Any token that is not a known option, including a stray value, ends
                        // parsing with an error.
                        this.ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[i]);
                        return false;
                }
            }

            #endregion

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// The branches are checked in order: move, then delete, then update. The move and delete
        /// branches return before any of the group or model type checks below.
        /// </summary>
        protected override string Invoke()
        {
            Logger.StartMessage();

            #region case: move host

            if (changeGroup == true)
            {
                return this.MoveHost();
            }

            #endregion

            #region case: delete host

            if (deleteHost == true)
            {
                return this.DeleteHost();
            }

            #endregion

            #region case: update host

            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Updates are allowed only for hosts in a General group; any other group type throws
            // before the hosts are enumerated.
            this.group = proxy.QueryGroupByPath(ViewType.GroupView, this.groupPath);
            if (this.group.Type != ServerGroupType.General)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", this.group.Type)));
            }

            // Emergency and evacuation settings require the group's default model to be a
            // VMServer, while auto startup requires a VM model. If there is no model, the error
            // reports null as the type.
            var model = Utility.GetDefaultModel(this.group);
            if (this.isSetEmergency || !string.IsNullOrEmpty(this.evacuationPolicy))
            {
                if (model == null || model.Type != ServerGroupType.VMServer)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.TypeError, "MachineType",
                        model != null ? model.Type : null)));
                }
            }
            if (!string.IsNullOrEmpty(this.autoStartup))
            {
                if (model == null || model.Type != ServerGroupType.VM)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.TypeError, "MachineType",
                        model != null ? model.Type : null)));
                }
            }

            var hosts = proxy.EnumerateServerDefinitionOfGroup(this.group.Identifier);

            ServerDefinition selectHost = null;
            // The rename is rejected if any host in the group already has the new name, ignoring
            // case. This runs before the target is found, so renaming "web1" to "WEB1" also fails,
            // because it matches web1 itself.
            if (uphostName != null)
            {
                ServerDefinition findHost = hosts.Find(host => host.HostName.Equals(
                    uphostName, System.StringComparison.CurrentCultureIgnoreCase));
                if (findHost != null)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.AlreadyDefined, "HostName", uphostName)));
                }
            }

            // The first host whose upper-cased name equals the upper-cased hostName is chosen.
            foreach (ServerDefinition host in hosts)
            {
                if (host.HostName.ToUpper(CultureInfo.CurrentCulture) ==
                    hostName.ToUpper(CultureInfo.CurrentCulture))
                {
                    selectHost = host;
                    break;
                }
            }

            if (selectHost == null)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, "Group")));
            }
            // Changes from here on are made only to the local object; nothing is saved until
            // UpdateServerDefinition at the end, except the tag.
            if (uphostName != null)
            {
                selectHost.HostName = uphostName;
            }

            if (!string.IsNullOrEmpty(this.productKey))
            {
                // A product key can be set only when the group's OS type is WindowsClient,
                // WindowsIpf or WindowsServer. Clearing the key in the else branch has no OS check
                // and stores an empty string.
                if (this.group.OperatingSystemType != OperatingSystemType.WindowsClient &&
                    this.group.OperatingSystemType != OperatingSystemType.WindowsIpf &&
                    this.group.OperatingSystemType != OperatingSystemType.WindowsServer)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.TypeError, "OSType", this.group.OperatingSystemType)));
                }

                selectHost.ProductKey = this.productKey;
            }
            else if (productDelete)
            {
                selectHost.ProductKey = string.Empty;
            }

            if (!string.IsNullOrEmpty(this.tagName))
            {
                // The tag is sent right away through its own proxy call, separately from and
                // before the final UpdateServerDefinition.
                proxy.SetTagByHostId(selectHost.Identifier, this.tagName);
            }
            else if (tagDelete)
            {
                // Clearing sends an empty string as the tag.
                this.tagName = string.Empty;
                proxy.SetTagByHostId(selectHost.Identifier, this.tagName);
            }

            if (!String.IsNullOrEmpty(this.password))
            {
                selectHost.Password = this.password;
            }
            else if (passwordDelete)
            {
                // A cleared password becomes null, whereas a cleared product key becomes an empty
                // string.
                selectHost.Password = null;
            }

            // Only the Reserved and Opened bits change here; other bits are kept. "on" clears
            // Opened and then sets Reserved, so Reserved|Opened becomes Reserved. "off" clears
            // both bits. "opened" sets both bits.
            if (this.isSetEmergency)
            {
                switch (this.emergency)
                {
                    case "off":
                        selectHost.OptimizedPlacementFlag &=
                            ~(OptimizedPlacementFlag.Reserved | OptimizedPlacementFlag.Opened);
                        break;

                    case "on":
                        selectHost.OptimizedPlacementFlag &= ~OptimizedPlacementFlag.Opened;
                        selectHost.OptimizedPlacementFlag |= optimizedPlacementFlag;
                        break;

                    case "opened":
                        selectHost.OptimizedPlacementFlag |= optimizedPlacementFlag;
                        break;

                    default:
                        // no operation
                        break;
                }
            }

            if (!string.IsNullOrEmpty(this.evacuationPolicy))
            {
                switch (this.evacuationPolicy)
                {
                    case "open":
                        // "open" clears KeepReserved and "keep" sets it, leaving every other bit
                        // as it was.
                        selectHost.OptimizedPlacementFlag &= ~OptimizedPlacementFlag.KeepReserved;
                        break;

                    case "keep":
                        selectHost.OptimizedPlacementFlag |= evacuationPolicyFlag;
                        break;

                    default:
                        // no operation
                        break;
                }
            }

            if (!string.IsNullOrEmpty(this.autoStartup))
            {
                switch (this.autoStartup)
                {
                    case "on":
                        // The AutoStartup bit is set or cleared in the same flag field that the
                        // emergency and evacuation settings share.
                        selectHost.OptimizedPlacementFlag |= OptimizedPlacementFlag.AutoStartup;
                        break;

                    case "off":
                        selectHost.OptimizedPlacementFlag &= ~OptimizedPlacementFlag.AutoStartup;
                        break;

                    default:
                        // no operation
                        break;
                }
            }

            // A priority is written only when one was parsed (1–5); the default of -1 leaves the
            // host's current priority unchanged.
            if (this.priority > 0)
            {
                selectHost.Priority = this.priority;
            }

            // The single write-back of the edited definition; passflg tells the call whether a new
            // password value was supplied.
            proxy.UpdateServerDefinition(selectHost, this.passflg);

            #endregion

            Logger.CompleteMessage();

            return null;
        }

        #region MoveHost

        /// <summary>
        /// Moves one host to another group. If the source group is not General, the host is
        /// searched for in its parent group; a Category source is rejected outright.
        /// </summary>
        private string MoveHost()
        {
            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Get group to which target machine belongs
            ServerGroup moveFromGroup = proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
            if (moveFromGroup.Type == ServerGroupType.Category)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", moveFromGroup.Type)));
            }
            Logger.DebugLogging("SourceGroupName: " + proxy.GetGroupFullPath(moveFromGroup.Identifier));

            // Get destination group
            ServerGroup moveToGroup = proxy.GetCategoryOrModelByPath(this.destinationGroupPath);
            Logger.DebugLogging("DestinationGroupName: " + proxy.GetGroupFullPath(moveToGroup.Identifier));

            // For a General group, the hosts are enumerated from that group itself; otherwise they
            // are enumerated from its parent.
            ServerGroup parentGroup = moveFromGroup;
            if (moveFromGroup.Type != ServerGroupType.General)
            {
                parentGroup = proxy.GetParentGroup(moveFromGroup.Identifier);
            }

            if (parentGroup == null)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound3, "Group")));
            }

            // Guid.Empty stays in place as the "not found" marker unless a host name matches,
            // ignoring case.
            Guid id = Guid.Empty;
            ServerDefinitionCollection hosts = proxy.EnumerateServerDefinitionOfGroup(parentGroup.Identifier);
            foreach (ServerDefinition host in hosts)
            {
                if (hostName.Equals(host.HostName, StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    id = host.Identifier;
                    break;
                }
            }
            if (id == Guid.Empty)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, "Group")));
            }

            // MoveHost takes an array of ids; here it always holds just the one found host.
            proxy.MoveHost(new Guid[] { id }, moveToGroup.Identifier);

            return null;
        }

        #endregion

        #region DeleteHost

        /// <summary>
        /// Scans every server definition known to the proxy, not only those in groupPath. Each host
        /// whose owner group is not General is logged and then deleted; hostName and groupPath are
        /// not used.
        /// </summary>
        private string DeleteHost()
        {
            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Get hosts
            var hosts = proxy.EnumerateServerDefinition();

            ServerGroup g;
            string mssg;
            foreach (var host in hosts)
            {
                // Get group to which target machine belongs
                g = proxy.QueryGroup(host.OwnerGroupId);
                // If the owner group is not a general group, this host is illegal, so delete it
                if (g.Type != ServerGroupType.General)
                {
                    mssg = string.Format("illegal Host : {0} is deleted", host.HostName);
                    Logger.DebugLogging(mssg);
                    proxy.DeleteServerDefinition(host.Identifier);
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Builds a copy of CommandParams in which the token after "-p" is replaced by "****". For
        /// example, "g h -p secret" is logged as "g h -p ****".
        /// </summary>
        protected override void ParameterLogging()
        {
            // private パスワードを伏字にして出力する為に作成
            List<string> parameters = new List<string>();
            if (CommandParams.Length == 0)
            {
                return;
            }

            for (int i = 0; i < CommandParams.Length; i++)
            {
                var param = CommandParams[i];
                parameters.Add(param);
                // The comparison lower-cases the token, so "-P" is masked too.
                if (string.Equals("-p", param.ToLower()) == true)
                {
                    i++;
                    if (i >= CommandParams.Length)
                    {
                        break;
                    }
                    // If the token after -p starts with "-", it is another option rather than a
                    // password, so --i lets the loop log it normally. If -p is the last token, the
                    // loop simply ends.
                    if (CommandParams[i].Substring(0, 1) != "-")
                    {
                        parameters.Add("****");
                    }
                    else
                    {
                        --i;
                    }
                }
            }
            ZenvoNor.Tools.Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", parameters.ToArray())));
        }
    }
}
