/*
 * Sets, replaces or deletes the host profile of a group-view node, which is either a group or a
 * server definition under one. ParseParams resolves the path to a tree node and its ServerGroup,
 * then chooses the element type and the profile source. It then either looks up a named public
 * profile, or loads the node's current profile and merges each option (-os, -dns, -dns4, -dns6,
 * -wins4, -extend, -osservice, -account, -delete) into fields on the instance. Invoke acts only on
 * that state: a found profileId comes first, then a non-null deleteProfileList, and otherwise a
 * CustomProfile is built from the merged parts and sent through the proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Globalization;
using ZenvoNor.Tools;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Three Command attributes give alternative spellings whose Alias is "set hostprofile", and
    /// the fourth carries that spelling with its help and description resource keys;
    /// CommandConstants lists the option switches that follow.
    /// </summary>
    [ConcealLog(Original = true)]
    [Command("sethostprofile", Alias = "set hostprofile")]
    [Command("set hprofile", Alias = "set hostprofile")]
    [Command("hostprofile set", Alias = "set hostprofile")]
    [Command("set hostprofile", Help = "COMMANDSetHostProfile", Description = "TargetSetHostProfile")]
    [CommandConstants(
        MinParamNumber = 2,
        Options = new string[]{
        SetHostProfile.keyOS,
        SetHostProfile.keyDNS,
        SetHostProfile.keyExt,
        SetHostProfile.keyDelete,
        SetHostProfile.keyDNS4,
        SetHostProfile.keyDNS6,
        SetHostProfile.keyWINS4,
        SetHostProfile.keyHost,
        SetHostProfile.keyOsType,
        SetHostProfile.keyService,
        SetHostProfile.keyAccount,
        }
    )]
    internal class SetHostProfile : CommandBase
    {
        #region Field

        // Guid of the node whose profile is read or written; copied from targetNode after any
        // -host substitution and passed with elmType to the profile, sysprep and delete calls.
        private Guid targetId = Guid.Empty;

        // Node resolved from the path argument, replaced by GetHost's result when -host is given;
        // its GroupType decides elmType, source and whether the node itself or its parent is
        // queried as targetGroup.
        private TreeNodeItem targetNode = null;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected Guid profileId = Guid.Empty;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change class to protected unit testing
        /// </summary>
        protected ServerGroup targetGroup = null;

        // Highest NIC number accepted by -dns, -dns4, -dns6 and -wins4 on targets that do not use
        // linuxNicMax.
        private readonly int winNicMax = Utility.MaxNICNumber;

        // Starts as the existing profile's OS setting, or null when the existing parts are
        // discarded; -ostype or -os create it on demand, and it supplies the built-in
        // administrator's name and password in CheckAndSetOptionParams.
        protected OsCustomSetting osSetting = null;

        // Domain or workgroup part of the profile, loaded from the existing profile and given
        // defaults by SetOSInformation.
        protected OsCustomDefinition osDefinition = null;

        // Holds product id, licence mode, owner, organisation and time zone; on non-Linux targets
        // SetOSInformation creates it with per-seat licensing and the environment's default time
        // zone, while the Linux branch creates it bare.
        protected OrganizedDefinition organizedDefinition = null;

        // DNS and WINS entries per NIC: -dns rebuilds the whole list, whereas -dns4, -dns6 and
        // -wins4 replace only entries of their own server type and IP version.
        protected List<NetworkCustomDefinition> networkDefinitions = null;

        // First-logon commands kept from the existing profile; an -extend command= value replaces
        // the whole list.
        protected List<FirstLogonCommand> commandList = null;

        // OS services kept from the existing profile and replaced entirely by -osservice; null
        // when existing parts are discarded.
        protected List<OsServiceProfile> osServiceList;

        // Built-in administrator, picked from the existing accounts or created in
        // CheckAndSetOptionParams when an OS setting exists; its name, role, source and password
        // are filled there from osSetting.
        protected AccountProfile builtinAdminAccount;

        // Accounts sent with the profile: replaced by the -account results plus the built-in
        // administrator, or kept from the existing profile when -account is absent.
        protected List<AccountProfile> localAccounts = null;

        // Role set by -os roles=: Administrator OR-ed with any parsed roles;
        // CheckAndSetOptionParams applies it to the built-in administrator unless it equals
        // Operator.
        protected AccountRoleType adminAccountRoleType;

        // Extra roles an account may carry; their OR is used as a mask, so any role bit outside
        // Controller and WSMan is refused by both -account and -os roles=.
        private static AccountRoleType[] roleTable = new AccountRoleType[]
        {
            AccountRoleType.Controller,
            AccountRoleType.WSMan,
        };

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected ElementType elmType;
        // Receives the view GetFullPath resolved the path into; anything other than GroupView
        // rejects the path.
        private ViewType viewType;
        // OS type from -ostype; Unknown when the option is absent, and later code treats Unknown
        // as "not given".
        private OperatingSystemType type = OperatingSystemType.Unknown;
        // OS type the options are validated against, chosen in ParseParams from -ostype, the
        // existing profile or the group; it drives the Linux-only rules such as the NIC limit, a
        // third DNS address and the -wins4 refusal.
        private OperatingSystemType targetType = OperatingSystemType.Unknown;
        // OS type of the node's existing profile; stays Unknown when there is no profile or it has
        // no OS setting.
        private OperatingSystemType hostprofileType = OperatingSystemType.Unknown;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected List<Type> deleteProfileList = null;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected Dictionary<string, bool> updatePasswords = new Dictionary<string, bool>();

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected ProfileSource source;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool os = false;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool dns = false;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool extend = false;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool osservice = false;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool account = false;

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change field from private to protected for unit testing
        /// </summary>
        protected bool deleteProfileFlag = false;

        // Keys of updatePasswords, the map sent with the profile to flag whether the account and
        // domain passwords were set by this command.
        private const string ACCOUNT_PASSWORD = "AccountPassword";

        // Besides keying updatePasswords, this name is compared case-insensitively in
        // ParameterLogging to mask a domain password given in -os.
        private const string DOMAIN_PASSWORD = "DomainPassword";

        // Option switches exactly as they appear as keys of OptionParamTable; the values of each
        // switch arrive as a string array.
        private const string keyOS = "-os";
        private const string keyDNS = "-dns";
        private const string keyExt = "-extend";
        private const string keyDelete = "-delete";
        private const string keyLicense = "-license";
        private const string keyDNS4 = "-dns4";
        private const string keyDNS6 = "-dns6";
        private const string keyWINS4 = "-wins4";
        private const string keyHost = "-host";
        // Marker CheckEmptyLicense writes for an empty license= value; SetOSInformation compares
        // it case-insensitively and turns it back into a null product id.
        private const string EmptyLicense = "EMPTY_LICENSE";
        private const string keyOsType = "-ostype";
        private const string keyService = "-osservice";
        private const string keyAccount = "-account";
        // NIC numbers above 1 are refused for Linux-like targets.
        private const int linuxNicMax = 1;
        
        #endregion

        #region to Server
        /// <summary>
        /// [SP-2216 Implement Unit Test] Change method from private to protected for unit testing
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // パラメータが0個以下または3個以上はエラー
            // Path のみまたは Path HostProfileName の 2個または 
            // Path -host のみ
            if (CommandParams.Length < 1)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            // More than two positional arguments is an error; the second one, when present, is
            // read as a public profile name.
            if (CommandParams.Length > 2)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            // With a profile name, -host is the only option allowed and it must stand alone: "path
            // name -host" passes, "path name -os ..." fails. The second clause (one argument, no
            // options) never enters the inner check, so a bare path passes and later reaches the
            // load-and-merge path with nothing to merge.
            if ((CommandParams.Length == 2 && this.OptionParamTable.Count > 0) ||
                (CommandParams.Length == 1 && this.OptionParamTable.Count == 0))
            {
                if (this.OptionParamTable.Count > 0)
                {
                    if (!this.OptionParamTable.ContainsKey(keyHost) || this.OptionParamTable.Count > 1)
                    {
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                        return false;
                    }
                }
            }

            // Slashes become backslashes before resolving, so "a/b" and "a\b" reach GetFullPath as
            // the same string; the call also reports which view the path belongs to.
            string path = Utility.GetFullPath(CommandParams[0].Replace('/', '\\'), ViewType.GroupView, out viewType);
            if (viewType != ViewType.GroupView || String.IsNullOrEmpty(path))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", CommandParams[0]);
                return false;
            }

            // ノードの取得
            int foundNodeNumber = 0;
            // Look the node up in the group view; a missing node or one with an empty Guid is
            // reported as not found.
            targetNode = Utility.GetTargetTreeNodeItem(ViewType.GroupView, path, out foundNodeNumber, true);
            if (targetNode == null || targetNode.Guid == Guid.Empty)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", CommandParams[0]);
                return false;
            }
            // Group ... GroupView
            if (targetNode.GroupType == ServerGroupType.Category)
            {
                // Category groups cannot carry a host profile and are refused by type.
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", targetNode.GroupType);
                return false;
            }
            // PGroupのHostView側を指定したらエラー
            if (targetNode.MachineType != default(MachineType) ||
                targetNode.ManagerType != default(ManagerType) ||
                targetNode.PhysicalGroupType != default(PhysicalGroupType))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", CommandParams[0]);
                return false;
            }
            // -hostが指定されていたらGeneratedNodeに差し替え
            if (OptionParamTable.ContainsKey(keyHost))
            {
                // GetHost supplies the node to work on instead; on null this method returns false
                // without writing an error string of its own.
                targetNode = GetHost(this.targetNode);
                if (targetNode == null)
                {
                    return false;
                }
            }
            if (OptionParamTable.ContainsKey(keyOsType))
            {
                // -ostype needs exactly one value: none gives OptionError, and two or more give
                // FormatError with the values joined by spaces.
                if (OptionParamTable[keyOsType].Length == 0)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, keyOsType);
                    return false;
                }
                else if (OptionParamTable[keyOsType].Length != 1)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.FormatError, keyOsType, String.Join(" ", OptionParamTable[keyOsType]));
                    return false;
                }
                // Unknown means the name was not recognised, and it is also the "no -ostype"
                // marker in later code, so it has to be refused here rather than stored.
                type = Utility.GetOsType(OptionParamTable[keyOsType][0]);
                if (type == OperatingSystemType.Unknown)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.TypeError, "OsType", OptionParamTable[keyOsType][0]);
                    return false;
                }
            }
            
            // ノードのGuid取得
            this.targetId = targetNode.Guid;
            // ホストプロファイルを設定できるノードかチェックして取得する
            if (Utility.IsHostProfileTarget(targetNode.GroupType))
            {
                // A node that can hold a host profile is queried as a group; otherwise, for a
                // server definition, the parent group is loaded. targetGroup has to be set at this
                // point because the licence check that follows reads its type and identifier.
                this.targetGroup = Context.Instance.Proxy.QueryGroup(targetNode.Guid);
            }
            else
            {
                this.targetGroup = Context.Instance.Proxy.QueryGroup(targetNode.ParentId);
            }

            // [SP-1925 対応(大部)] 空のライセンスを文字定数"EmptyLicense"に変換
            this.CheckEmptyLicense();
            // [SP-2091 対応(大部)] 機種またはサーバ定義がVM Serverかのチェック
            this.CheckModelTypeforESXLisence();

            // 子供がいないならグループ Host
            if (Utility.IsHostProfileTarget(targetNode.GroupType))
            {
                // Host-profile targets are stored as ServerGroup elements and everything else as
                // ServerDefinition; elmType travels with targetId to every profile call.
                elmType = ElementType.ServerGroup;
            }
            else
            {
                elmType = ElementType.ServerDefinition;
            }

            // プロファイル作成元のチェック
            if (elmType == ElementType.ServerGroup)
            {
                if (targetNode.GroupType == ServerGroupType.General)
                {
                    // Source records where the profile parts come from: General groups give Group,
                    // other group types give Model, and server definitions give Host; each part
                    // built later is stamped with it.
                    source = ProfileSource.Group;
                }
                else
                {
                    source = ProfileSource.Model;
                }
            }
            else
            {
                source = ProfileSource.Host;
            }

            // -hostは指定時にALLウォッチが入るのでチェックを通ります。
            if (CommandParams.Length == 2)
            {
                // A profile name means "apply this public profile": SetPublicProfile only records
                // its Guid, and parsing stops here without reading other options, which the
                // earlier check limited to -host.
                string profileName = this.CommandParams[1];

                if (!SetPublicProfile(profileName))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ProfileName", profileName);
                    return false;
                }

                return true;
            }

            // Without a profile name, start from the node's current host profile so that options
            // only change the parts they name.
            CustomProfile publicProfile = Context.Instance.Proxy.GetHostProfile(elmType, targetId);

            if (publicProfile != null)
            {
                osSetting = publicProfile.OsCustomSetting;

                bool nullFlag = false;
                // A set NamedFlag forces the existing parts to be discarded below, whatever the OS
                // types are.
                if (osSetting != null && osSetting.NamedFlag)
                {
                    nullFlag = true;
                }

                if (osSetting != null)
                {
                    this.hostprofileType = osSetting.OperatingSystemType;
                }
                bool sameType = false;
                // The existing parts are dropped when NamedFlag is set or a known -ostype differs
                // from a known existing type. Example: an existing WindowsServer profile with
                // -ostype resolving to Linux sets sameType true, which nulls osSetting,
                // osDefinition, organizedDefinition and the services and skips the copies below.
                if (nullFlag || (type != OperatingSystemType.Unknown && hostprofileType != OperatingSystemType.Unknown && type != hostprofileType))
                {
                    sameType = true;
                    /////////////////////////////////////////////
                    // osType 違い
                    // -dns パラメータ以外は新規追加
                    /////////////////////////////////////////////
                }

                /////////////////////////////////////////////
                // null で上書きが必要な場合
                osSetting = sameType ? null : osSetting;
                osDefinition = sameType ? null : publicProfile.OsCustomDefinition;
                organizedDefinition = sameType ? null : publicProfile.OrganizedDefinition;
                if (!sameType && publicProfile.NetworkCustomDefinitions != null && publicProfile.NetworkCustomDefinitions.Count > 0)
                {
                    // Copy into a new list so later Clear and Remove calls on this field leave the
                    // fetched profile's collection alone; a null or empty source leaves the field
                    // null.
                    networkDefinitions = new List<NetworkCustomDefinition>();
                    networkDefinitions.AddRange(publicProfile.NetworkCustomDefinitions);
                }
                if (!sameType && publicProfile.FirstLogonCommands != null && publicProfile.FirstLogonCommands.Count > 0)
                {
                    commandList = new List<FirstLogonCommand>();
                    commandList.AddRange(publicProfile.FirstLogonCommands);
                }
                // Services are copied with ToList for the same reason; when parts are discarded
                // the field is null and Invoke sends null.
                osServiceList = sameType ? null : publicProfile.OsServiceProfiles.ToList();

                //osType違いアカウント新規…

                if (!sameType && publicProfile.AccountProfiles != null && publicProfile.AccountProfiles.Count > 0)
                {
                    // Accounts are copied likewise, and the built-in administrator is picked out
                    // of them so CheckAndSetOptionParams can update its name, role and password.
                    localAccounts = new List<AccountProfile>();
                    localAccounts.AddRange(publicProfile.AccountProfiles);

                    builtinAdminAccount = ZenvoNor.CustomizationIdentity.GuiUnattended.GetBuiltinAdministrator(localAccounts);
                }
            }

            // ターゲットのOSタイプを取得する。
            // ホスト上がるのか、グループ上がるのかでパターンが複数有る
            // targetType
            // -osTypeで指定されたパラメータよりホストプロファイル上(またはグループ)のプロダクトキー指定が正しい
            // ホストプロファイル上(またはグループ)のプロダクトキー指定よりもtype上の値が正しい
            if (Utility.IsHostProfileTarget(targetNode.GroupType))
            {
                // Group targets take -ostype when it is given and otherwise the group's own type.
                if (type == OperatingSystemType.Unknown)
                {
                    targetType = targetGroup.OperatingSystemType;
                }
                else
                {
                    targetType = type;
                }
            }
            else
            {
                if (type == OperatingSystemType.Unknown)
                {
                    // Server definitions fall back from -ostype to the existing profile's type and
                    // then to the parent group's; e.g. no -ostype and an existing Linux profile
                    // gives Linux.
                    if (hostprofileType == OperatingSystemType.Unknown)
                    {
                        targetType = targetGroup.OperatingSystemType;
                    }
                    else
                    {
                        targetType = hostprofileType;
                    }
                }
                else
                {
                    targetType = type;
                }
            }

            // Options are checked and merged only once targetType is fixed, because the NIC
            // limits, the WINS rules and the -os key set all depend on it.
            if (!CheckAndSetOptionParams())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change method from private to protected for unit testing
        /// </summary>
        /// <returns></returns>
        protected bool CheckAndSetOptionParams()
        {
            // -delete may appear alone or with -host only: "-delete dns -host" passes, "-delete
            // dns -os ..." fails. Invoke handles a delete request and nothing else, so no other
            // option could take effect alongside it.
            if (OptionParamTable.ContainsKey(keyDelete))
            {
                if (OptionParamTable.Count > 2 ||
                    (OptionParamTable.Count == 2 && !OptionParamTable.ContainsKey(keyHost)))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture
                        , Resource.InvalidValueError, "Parameter", keyDelete);
                    return false;
                }
            }
            // ターゲットのOSタイプを取得する。
            if (targetGroup.Identifier == Guid.Empty)
            {
                // An empty group Identifier makes the group's own OS type replace the target type
                // chosen in ParseParams.
                targetType = targetGroup.OperatingSystemType;
            }

            // DNSオプション指定チェック
            if (!this.CheckNameServerOption())
            {
                return false;
            }

            // Both flags start false and are raised only in SetOSInformation, when a password is
            // given or no domain password is stored; they must exist before the indexer read
            // further down, which would otherwise throw KeyNotFoundException.
            updatePasswords[ACCOUNT_PASSWORD] = false;
            updatePasswords[DOMAIN_PASSWORD] = false;
 
            //型指定がある場合
            if (type != OperatingSystemType.Unknown)
            {
                // With -ostype, make sure an OS setting exists and carries the resolved type, even
                // when -os is absent.
                if (osSetting == null)
                {
                    osSetting = new OsCustomSetting();
                }
                osSetting.OperatingSystemType = targetType;
            }

            if (OptionParamTable.ContainsKey(keyOS))
            {
                // Handlers run in a fixed order: -os, -dns, -extend and -delete, then -dns4,
                // -dns6, -wins4, -osservice and -account; the first one that returns false stops
                // the rest.
                if (!SetOSInformation(OptionParamTable[keyOS]))
                {
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(keyDNS))
            {
                if (!SetDNSInformation(OptionParamTable[keyDNS]))
                {
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(keyExt))
            {
                if (!SetExtendInformation(OptionParamTable[keyExt]))
                {
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(keyDelete))
            {
                if (!SetDeleteParameter(OptionParamTable[keyDelete]))
                {
                    return false;
                }
            }

            // -dns4, -dns6 and -wins4 each replace only the entries of their own kind and IP
            // version; CheckNameServerOption has already kept them apart from -dns, which rebuilds
            // the whole list.
            if (OptionParamTable.ContainsKey(keyDNS4) && !SetDNSAddress(OptionParamTable[keyDNS4], keyDNS4, IpVersionType.IPv4))
            {
                return false;
            }
            if (OptionParamTable.ContainsKey(keyDNS6) && !SetDNSAddress(OptionParamTable[keyDNS6], keyDNS6, IpVersionType.IPv6))
            {
                return false;
            }
            if (OptionParamTable.ContainsKey(keyWINS4) && !SetWINSAddress(OptionParamTable[keyWINS4], keyWINS4, IpVersionType.IPv4))
            {
                return false;
            }
            if (OptionParamTable.ContainsKey(keyService) && !SetServiceName(OptionParamTable[keyService], keyService))
            {
                return false;
            }
            if (OptionParamTable.ContainsKey(keyAccount))
            {
                 // Split the -account values into per-account groups and turn them into profiles
                 // tagged with this source; a null result from BindAccountProfiles means they were
                 // refused.
                 string[][] accounts = Utility.ParseAccountParam(OptionParamTable[keyAccount]);
                 AccountProfile[] profiles = Utility.BindAccountProfiles(keyAccount, this, accounts, this.source);
                 if (profiles == null)
                 {
                     return false;
                 }

                 // OR of the allowed extra roles; a profile whose RoleType has any bit outside
                 // this mask fails with InvalidValueError on Roles.
                 var sumRole = roleTable.Aggregate((a, b) => a | b);
                 foreach (var profile in profiles)
                 {
                     if (((profile.RoleType & (~sumRole)) > 0))
                     {
                         this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Roles", profile.RoleType);
                         return false;
                     }
                 }

                 // -account replaces every local account, then the built-in administrator is
                 // re-added so it stays in the profile.
                 localAccounts = profiles.ToList();
                 if (this.builtinAdminAccount != null)
                 {
                    localAccounts.Add(this.builtinAdminAccount);
                 }
            }
            else
            {
                // Without -account the existing accounts are kept; when there are none, the list
                // starts with only the built-in administrator, if one was found.
                if (this.localAccounts == null)
                {
                    this.localAccounts = new List<AccountProfile>();
                    if (this.builtinAdminAccount != null)
                    {
                        this.localAccounts.Add(this.builtinAdminAccount);
                    }
                }
            }

            if (osSetting != null)
            {
                // flag says whether the OS default password is copied onto the built-in
                // administrator: it is raised by an -os password= value, or forced below when the
                // account is new.
                bool flag = this.updatePasswords[ACCOUNT_PASSWORD];
                // [SP-1969対応](大部)
                if (builtinAdminAccount == null)
                {
                    // A new built-in account starts as Administrator and joins localAccounts, so
                    // it is sent even without -account.
                    builtinAdminAccount = new AccountProfile();
                    builtinAdminAccount.Builtin = true;
                    builtinAdminAccount.RoleType = AccountRoleType.Administrator;
                    // ビルトインを設定する場合、パスワードは常に指定されている必要有
                    flag = true;
                    localAccounts.Add(builtinAdminAccount);
                }
                // The name follows the OS default account, which SetOSInformation fills in from
                // the OS type when none is given.
                this.builtinAdminAccount.Name = osSetting.DefaultAccount;
                // An adminAccountRoleType of Operator leaves the role unchanged; any other value,
                // such as Administrator plus the roles from -os roles=, replaces it.
                this.builtinAdminAccount.RoleType = this.adminAccountRoleType == AccountRoleType.Operator
                    ? builtinAdminAccount.RoleType
                    : this.adminAccountRoleType;
                this.builtinAdminAccount.Source = this.source;
                if (flag)
                {
                    // PasswordIsPlainText copies the ACCOUNT_PASSWORD flag: true when the password
                    // came from this command line, false when a new built-in account takes over
                    // the stored setting's password.
                    builtinAdminAccount.Password = osSetting.DefaultPassword;
                    builtinAdminAccount.PasswordIsPlainText = updatePasswords[ACCOUNT_PASSWORD];
                }
            }
            return true;
        }

        private bool CheckNameServerOption()
        {
            // -dns sets DNS and WINS together per NIC, while -dns4, -dns6 and -wins4 each edit one
            // kind; mixing -dns with any of them fails with CombinationError.
            bool isDNS = this.OptionParamTable.ContainsKey(keyDNS);
            bool isDNS4 = this.OptionParamTable.ContainsKey(keyDNS4);
            bool isDNS6 = this.OptionParamTable.ContainsKey(keyDNS6);
            bool isWINS4 = this.OptionParamTable.ContainsKey(keyWINS4);

            // -dnsと(-dns4|-dns6|-wins4)の組み合わせチェック
            if (isDNS)
            {
                if (isDNS4 || isDNS6 || isWINS4)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "keyDNS", String.Format("{0}|{1}|{2}", keyDNS4, keyDNS6, keyWINS4));
                    return false;
                }
            }
            
            // -osがLinuxの場合は-wins4不可
            switch (targetType)
            {
                // Linux targets take no WINS server, so -wins4 is refused; other types, Hpux and
                // LinuxIpf included, pass this check.
                case OperatingSystemType.Linux:
                    if (isWINS4)
                    {
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "Linux", keyWINS4);
                        return false;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// HostProfile登録処理.
        /// </summary>
        /// <returns>処理結果</returns>
        /// <remarks>
        ///  [IN]MXC2016-09-045-1202 Result Mgmt HostProfileの設定に失敗する場合、設定失敗メッセージをコマンド実行結果に出力しない。 20170529
        /// </remarks>
        protected override string Invoke()
        {
            // There are three exclusive outcomes: a public profile found by name is applied by its
            // Guid; otherwise a -delete request removes the listed part types; otherwise the
            // merged parts are sent as a whole profile.
            if (profileId != Guid.Empty)
            {
                Utility.SetHostProfileByProfileId(this.profileId, this.elmType, this.targetId);
            }
            else if (deleteProfileList != null)
            {
                Utility.DeleteHostProfile(this.elmType, this.targetId, this.deleteProfileList);
            }
            else
            {
                CustomProfile customProfile = new CustomProfile();

                // Missing parts are replaced by empty objects, while missing collections go
                // through as null to SetItems and AccountProfiles.
                customProfile.OsCustomSetting = this.osSetting != null ? this.osSetting : new OsCustomSetting();
                customProfile.OsCustomDefinition = this.osDefinition != null ? this.osDefinition : new OsCustomDefinition();
                customProfile.OrganizedDefinition = this.organizedDefinition != null ? this.organizedDefinition : new OrganizedDefinition();
                customProfile.NetworkCustomDefinitions.SetItems(this.networkDefinitions != null ? this.networkDefinitions.ToArray() : null);
                customProfile.FirstLogonCommands.SetItems(this.commandList != null ? this.commandList.ToArray() : null);
                customProfile.OsServiceProfiles.SetItems(this.osServiceList != null ? this.osServiceList.ToArray() : null);
                customProfile.AccountProfiles = this.localAccounts != null ? this.localAccounts.ToArray() : null;

                // Log a summary of what is about to be sent, with passwords shown only as present
                // or absent.
                this.PrintDebugLog(customProfile);

                // updatePasswords is passed with the profile to flag which passwords this command
                // set.
                Context.Instance.Proxy.SetHostProfile(this.elmType, this.targetId, customProfile, updatePasswords);
            }
            // Always returns null, whichever branch ran.
            return null;
        }


        /// <summary>
        /// [SP-2216 Implement Unit Test] Change method from private to protected for unit testing
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        protected bool SetPublicProfile(string profileName)
        {
            if (profileName == null)
            {
                return false;
            }

            // Candidates are the reference profiles the proxy offers for this target and element
            // type.
            List<CustomProfile> publicProfiles = new List<CustomProfile>(Context.Instance.Proxy.EnumerateReferenceHostProfile(targetId, elmType));
            CustomProfile result = publicProfiles.Find(delegate(CustomProfile p)
            {
                // Profiles without an OS setting never match; names compare case-insensitively,
                // e.g. "Web" matches "WEB", and the first match wins.
                if (p.OsCustomSetting == null)
                {
                    return false;
                }
                return p.ProfileName.Equals(profileName, StringComparison.OrdinalIgnoreCase);
            });

            if (result == null)
            {
                return false;
            }

            // Only the Guid is kept; Invoke applies it through SetHostProfileByProfileId.
            this.profileId = result.Identifier;

            return true;
        }
        
        // Merges the -os key=value pairs into osSetting, osDefinition and organizedDefinition.
        // Stored values get defaults first, then keys are applied by OS family: Linux, Hpux and
        // LinuxIpf accept password, domainname, license, accountname and roles, while other types
        // also take DomainType, sysprepfile, owner, orgname, timezone, productkey,
        // connectednumber, domainaccount and domainpassword. osname is handled for both families,
        // unlisted keys fail, and the domain requirements are checked last.
        private bool SetOSInformation(string[] parameter)
        {
            // [条件] [SP-2022 対応(大部)] -osオプションが指定されること
            if (parameter == null)
            {
                return false;
            }
            // [SP-1925 対応(大部)] 空のライセンスが取得されないことを確認
            // 00-02-00002:<keyOS>の "license="が指定されていない場合はここでは返却されない
            // ※パラメータチェックはここですでに終わっている前提
            Dictionary<string, string> osItems = Utility.GetParameterValue(parameter);
            // GetParameterValue turns the "key=value" items into a dictionary; a null result means
            // they could not be read.
            if (osItems == null)
            {
                return false;
            }

            if (osSetting == null)
            {
                osSetting = new OsCustomSetting();
            }
            // Every -os call stamps the setting with the current source and the resolved target
            // type, overriding the loaded values.
            osSetting.Source = source;
            osSetting.OperatingSystemType = targetType;
            // osName が指定されていない場合は変更無しのため処理を行わない
            // ※osNameは必須パラメータ。ここでチェックすることを禁止する
            // 00-02-00022:<keyOS>値にosName指定、ボディにて定義値未登録で定義値を自動登録してくれる訳ではない
            // 00-03-00020:

            if (osItems.ContainsKey("osname"))
            {
                if (String.IsNullOrEmpty(osItems["osname"]) == true)
                {
                    this.ParameterCheckErrorString = String.Format(Resource.OptionError, "osname");
                    return false;
                }
                // The name is resolved against the OS type set just above, so a name can be valid
                // for one type and not another; -1 means not found.
                int nameCode = Utility.GetOsNameCode(osItems["osname"], osSetting.OperatingSystemType);
                if (nameCode == -1)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "osname", osItems["osname"]);
                    return false;
                }
                // After the code is stored the key is removed, because the switches below refuse
                // any key they do not list.
                osSetting.OperatingSystemNameCode = nameCode;
                // 編集後にValueが使われない様に削除
                osItems.Remove("osname");
            }
            // サーバ人数指定は廃止
            osSetting.NamedFlag = false;
            // Together with the reset of NamedFlag above, this takes the setting out of the named
            // mode that triggers a full discard in ParseParams.
            osSetting.Name = null;
            // Empty stored values are normalised: the default password and domain suffix become
            // null, the network name becomes "workgroup", and the domain account and password
            // become empty strings.
            osSetting.DefaultPassword = (String.IsNullOrEmpty(osSetting.DefaultPassword) ? null : osSetting.DefaultPassword);
            if (osDefinition == null)
            {
                osDefinition = new OsCustomDefinition();
            }
            osDefinition.Source = source;
            osDefinition.NetworkName = (String.IsNullOrEmpty(osDefinition.NetworkName) ? "workgroup" : osDefinition.NetworkName);
            osDefinition.DomainAccount = (String.IsNullOrEmpty(osDefinition.DomainAccount) ? String.Empty : osDefinition.DomainAccount);
            osDefinition.DomainPassword = (String.IsNullOrEmpty(osDefinition.DomainPassword) ? String.Empty : osDefinition.DomainPassword);
            // With no stored domain password the DOMAIN_PASSWORD flag is raised, even though none
            // was typed.
            if (String.IsNullOrEmpty(osDefinition.DomainPassword))
            {
                this.updatePasswords[DOMAIN_PASSWORD] = true;
            }
            osDefinition.DomainSuffix = (String.IsNullOrEmpty(osDefinition.DomainSuffix) ? null : osDefinition.DomainSuffix);
            bool network = false;
            bool domAccount = false;
            bool domPassword = false;
            // Linux,HP-UXの場合の格納
            if ((osSetting.OperatingSystemType == OperatingSystemType.Linux)
                || (osSetting.OperatingSystemType == OperatingSystemType.Hpux)
                || (osSetting.OperatingSystemType == OperatingSystemType.LinuxIpf))
            {
                //ここでnetworkNameは処理しないので、フラグを立てて回避
                network = true;
                domAccount = true;
                domPassword = true;
                //Linuxで作成されたイメージを元に作成すると、ホストプロファイルがdomainになっている為、ここでDomainにしちゃいます
                osDefinition.DomainType = DomainType.Domain;

                // Linux-like loop: domainname sets the DNS suffix here, not the network name it
                // sets on other types.
                foreach (KeyValuePair<string, string> pair in osItems)
                {
                    switch (pair.Key.ToLower())
                    {
                        case "password":
                            osSetting.DefaultPassword = pair.Value;
                            updatePasswords[ACCOUNT_PASSWORD] = true;
                            break;
                        case "domainname":
                            osDefinition.DomainSuffix = pair.Value;
                            break;
                        case "license":
                            // [SP-1925 対応(大部)] 空のライセンス値の場合
                            string license = null;
                            // EMPTY_LICENSE, in any case, clears the product id; other values must
                            // be five groups of five letters or digits joined by hyphens, e.g.
                            // ABCDE-12345-FGHIJ-67890-KLMNO.
                            if (pair.Value.ToUpper().Equals(EmptyLicense))
                            {
                                // プロダクトキーは設定しない
                                license = null;
                            }
                            else
                            {
                                // 通常はvalidation
                                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9]{5}-){4}[a-zA-Z0-9]{5}$");
                                if (!regex.IsMatch(pair.Value))
                                {
                                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, pair.Key, pair.Value);
                                    return false;
                                }
                                // バリデーションを通った物はそのまま入れる
                                license = pair.Value;
                            }
                            Logger.DebugLogging(license);
                            // The licence lives in organizedDefinition, created bare here when
                            // missing because this branch skips the per-seat and time zone
                            // defaults.
                            if (organizedDefinition == null)
                            {
                                organizedDefinition = new OrganizedDefinition();
                            }
                            organizedDefinition.ProductId = license;
                            break;
                        case "accountname":
                            // Blank or whitespace-only account names are refused instead of
                            // falling back to the default account.
                            if (string.IsNullOrWhiteSpace(pair.Value))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }
                            osSetting.DefaultAccount = pair.Value;
                            break;
                        case "roles":
                            // roles= first resets the role to Administrator; "None" in any case
                            // stops there, otherwise the comma-separated roles are parsed and
                            // OR-ed in. Example: roles=Controller gives Administrator|Controller.
                            this.adminAccountRoleType = AccountRoleType.Administrator;
                            if (string.Compare(pair.Value, "None", true) == 0)
                            {
                                // continue moves on to the next -os key, so the break below is
                                // skipped.
                                continue;
                            }
                            AccountRoleType arType = AccountRoleType.Operator;
                            if (!Utility.TryParseAccountRoleType(pair.Value.Split(','), out arType))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }

                            var sumValue = roleTable.Aggregate((a, b) => a | b);
                            // Roles outside the roleTable mask are refused.
                            if ((arType & (~sumValue)) > 0)
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }

                            this.adminAccountRoleType |= arType;
                            break;
                        default:
                            // Unknown keys fail, including ones that only the other branch
                            // accepts, such as owner or timezone.
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyOS, pair.Key);
                            return false;
                    }
                }
            }
            else
            {
                if (organizedDefinition == null)
                {
                    organizedDefinition = new OrganizedDefinition();
                    // A new organized definition starts per seat with the environment's
                    // DefaultTimeZoneCode, or an empty code when that setting is missing.
                    organizedDefinition.LicenseMode = LicenseMode.PerSeat;
                    Dictionary<string, string> settings = Context.Instance.Proxy.EnumerateEnvironmentSettings();
                    if (settings != null && settings.ContainsKey("DefaultTimeZoneCode"))
                    {
                        organizedDefinition.TimezoneCustomCode = settings["DefaultTimeZoneCode"];
                    }
                    else
                    {
                        organizedDefinition.TimezoneCustomCode = String.Empty;
                    }
                }
                organizedDefinition.Source = source;
                // An empty product id becomes an empty string, and an Unknown domain type becomes
                // WorkGroup.
                organizedDefinition.ProductId = (String.IsNullOrEmpty(organizedDefinition.ProductId) ? String.Empty : organizedDefinition.ProductId);
                string driveKey = null;
                osDefinition.DomainType = (osDefinition.DomainType == DomainType.Unknown ? DomainType.WorkGroup : osDefinition.DomainType);
                // DomainType is handled in a first pass so that domainaccount and domainpassword,
                // which are checked against the domain type, see the final value whatever order
                // the keys came in.
                foreach (string key in osItems.Keys)
                {
                    if (key.Equals("DomainType", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!osItems[key].Equals("workgroup", StringComparison.OrdinalIgnoreCase) &&
                            !osItems[key].Equals("domain", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyOS, "DomainType");
                            return false;
                        }
                        DomainType dType = (osItems[key].Equals("domain", StringComparison.OrdinalIgnoreCase) ? DomainType.Domain : DomainType.WorkGroup);
                        // Moving to Domain clears the network name so the final check demands a
                        // domainname: an existing workgroup profile given DomainType=domain and no
                        // domainname fails with NotOmissible for -os DomainName.
                        if (osDefinition.DomainType != dType && dType == DomainType.Domain)
                        {
                            osDefinition.NetworkName = null;
                        }
                        osDefinition.DomainType = dType;
                        driveKey = key;
                        break;
                    }
                }
                if (driveKey != null)
                {
                    // Remove DomainType so the switch below, which has no case for it, does not
                    // refuse it.
                    osItems.Remove(driveKey);
                }
                foreach (KeyValuePair<string, string> pair in osItems)
                {
                    switch (pair.Key.ToLower())
                    {
                        case "password":
                            osSetting.DefaultPassword = pair.Value;
                            updatePasswords[ACCOUNT_PASSWORD] = true;
                            break;
                        case "sysprepfile":
                            // The sysprep file must be one of the paths the proxy lists for this
                            // target, compared case-insensitively.
                            List<string> sysprepPathList = this.EnumerateSysPrepFilePath();
                            if (!sysprepPathList.Exists(delegate(string sysprep) { return sysprep.Equals(pair.Value, StringComparison.OrdinalIgnoreCase); }))
                            {
                                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-os SysprepFile", pair.Value);
                                return false;
                            }
                            osSetting.AnsFilePath = pair.Value;
                            break;
                        case "owner":
                            organizedDefinition.Owner = pair.Value;
                            break;
                        case "orgname":
                            organizedDefinition.Organization = pair.Value;
                            break;
                        case "timezone":
                            // Time zone lookup order: a decimal code present in the list; then the
                            // first zone whose name or display text contains the value, ignoring
                            // case; then the value read as hex, e.g. "1A" as 26. A hex parse that
                            // throws is ignored and leaves zone null.
                            TimeZoneInformation[] timeZones = Context.Instance.Proxy.EnumerateTimeZones();
                            int timezoneCode = 0;

                            if (int.TryParse(pair.Value, out timezoneCode) && timeZones.Any(t => t.TimeZoneCode == timezoneCode))
                            {
                                organizedDefinition.TimezoneCustomCode = timezoneCode.ToString();
                            }
                            else
                            {
                                TimeZoneInformation zone = timeZones.FirstOrDefault(
                                    (TimeZoneInformation t) => { return (t.TimeZoneName.IndexOf(pair.Value, StringComparison.OrdinalIgnoreCase) > -1 || t.Display.IndexOf(pair.Value, StringComparison.OrdinalIgnoreCase) > -1); });
                                if (zone == null)
                                {
                                    try
                                    {
                                        int hex = System.Convert.ToInt32(pair.Value, 16);
                                        zone = timeZones.FirstOrDefault((TimeZoneInformation t) => { return (t.TimeZoneCode == hex); });
                                    }
                                    catch { }
                                }
                                if (zone != null)
                                {
                                    organizedDefinition.TimezoneCustomCode = zone.TimeZoneCode.ToString();
                                }
                            }
                            // An empty code once the lookup is done fails with IllegalValueError.
                            if (String.IsNullOrEmpty(organizedDefinition.TimezoneCustomCode))
                            {
                                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "timezone", pair.Value);
                                return false;
                            }
                            break;
                        case "productkey":
                            // Same product key shape as the Linux licence: five hyphen-joined
                            // groups of five letters or digits.
                            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9]{5}-){4}[a-zA-Z0-9]{5}$");
                            if (!regex.IsMatch(pair.Value))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, pair.Key, pair.Value);
                                return false;
                            }
                            organizedDefinition.ProductId = pair.Value;
                            break;
                        case "connectednumber":
                            // connectednumber applies only to WindowsServer: an integer switches
                            // licensing to per server with that maximum, e.g. connectednumber=10
                            // gives PerServer and MaxConnection 10.
                            switch (osSetting.OperatingSystemType)
                            {
                                case OperatingSystemType.WindowsServer:
                                    int maxConnection = 0;
                                    if (!int.TryParse(pair.Value, out maxConnection))
                                    {
                                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyOS, pair.Key);
                                        return false;
                                    }
                                    organizedDefinition.LicenseMode = LicenseMode.PerServer;
                                    organizedDefinition.MaxConnection = maxConnection;
                                    break;
                                default:
                                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyOS, pair.Key);
                                    return false;
                            }
                            break;
                        case "domainname":
                            // On these types domainname is the workgroup or domain name; network
                            // records that it was given now.
                            osDefinition.NetworkName = pair.Value;
                            network = true;
                            break;
                        case "domainaccount":
                            // Domain account and password are accepted only once the domain type
                            // is Domain.
                            switch (osDefinition.DomainType)
                            {
                                case DomainType.Domain:
                                    osDefinition.DomainAccount = pair.Value;
                                    domAccount = true;
                                    break;
                                case DomainType.WorkGroup:
                                default:
                                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, pair.Key, pair.Value);
                                    return false;
                            }
                            break;
                        case "domainpassword":
                            switch (osDefinition.DomainType)
                            {
                                case DomainType.Domain:
                                    osDefinition.DomainPassword = pair.Value;
                                    updatePasswords[DOMAIN_PASSWORD] = true;
                                    domPassword = true;
                                    break;
                                case DomainType.WorkGroup:
                                default:
                                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, pair.Key, pair.Value);
                                    return false;
                            }
                            break;
                        case "accountname":
                            if (string.IsNullOrWhiteSpace(pair.Value))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }
                            osSetting.DefaultAccount = pair.Value;
                            break;
                        case "roles":
                            this.adminAccountRoleType = AccountRoleType.Administrator;
                            if (string.Compare(pair.Value, "None", true) == 0)
                            {
                                continue;
                            }
                            AccountRoleType arType = AccountRoleType.Operator;
                            if (!Utility.TryParseAccountRoleType(pair.Value.Split(','), out arType))
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }

                            var sumValue = roleTable.Aggregate((a, b) => a | b);
                            if ((arType & (~sumValue)) > 0)
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError, pair.Key, pair.Value);
                                return false;
                            }

                            this.adminAccountRoleType |= arType;
                            break;
                        default:
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyOS, pair.Key);
                            return false;
                    }
                }
            }
            //DomainTypeがDomainだったら、domainName,domainAccount,domainPasswordは値が必ず必要
            if ((osDefinition.DomainType == DomainType.Domain) && !network)
            {
                // A Domain profile must end with a network name, domain account and domain
                // password, either given now or already stored; Linux-like types pass these checks
                // through the flags set in their branch.
                if (String.IsNullOrEmpty(osDefinition.NetworkName))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-os DomainName");
                    return false;
                }
            }
            if ((osDefinition.DomainType == DomainType.Domain) && !domAccount)
            {
                if (String.IsNullOrEmpty(osDefinition.DomainAccount))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-os DomainAccount");
                    return false;
                }
            }
            if ((osDefinition.DomainType == DomainType.Domain) && !domPassword)
            {
                if (String.IsNullOrEmpty(osDefinition.DomainPassword))
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-os DomainPassword");
                    return false;
                }
            }
            if (string.IsNullOrWhiteSpace(this.osSetting.DefaultAccount))
            {
                // With no account name from either source, use the OS type's default account name.
                osSetting.DefaultAccount = Utility.DefaultAccount(this.osSetting.OperatingSystemType);
            }
            return true;
        }

        // Rebuilds every DNS and WINS entry from -dns items of the form "nic,addr[,addr...]". NIC
        // numbers are checked and gathered into a map before the list is cleared; each NIC then
        // gets one DNS entry and, on non-Linux targets, a WINS entry for addresses beyond the
        // second. An invalid address returns false after the clear.
        private bool SetDNSInformation(string[] parameter)
        {
            // [条件] パラメータは定義されていること
            if (parameter == null || parameter.Length == 0)
            {
                return false;
            }
            // [SP-1344 再確認結果] dnsパラメータはNICと1対1の関係で定義されているため、
            // -dnsは指定されているが-dns4,-dns6,-wins4は指定されていない場合も考慮する
            Dictionary<int, string[]> dnsItems = new Dictionary<int, string[]>();
            // NICの最大数をチェックする
            int nicMax = (targetType == OperatingSystemType.Linux)
                || (targetType == OperatingSystemType.Hpux)
                || (targetType == OperatingSystemType.LinuxIpf)
                ? linuxNicMax : winNicMax;

            foreach (string item in parameter)
            {
                string[] values = item.Split(',');
                // Two to five comma parts are allowed: the NIC number plus up to four addresses.
                if (values.Length < 2 || values.Length > 5)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, SetHostProfile.keyDNS, item);
                    return false;
                }
                int nic;
                // Non-numeric NIC numbers and numbers above the limit fail; e.g. on Linux "2,a1"
                // fails because the limit is 1.
                if (!int.TryParse(values[0], out nic) || nic > nicMax)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, SetHostProfile.keyDNS, values[0]);
                    return false;
                }
                // [仕様] 同一デバイスを重複指定することは出来ません。
                if (dnsItems.ContainsKey(nic))
                {
                    // SP-2216 Modify the message
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture,
                        Resource.DuplicateSpecify, SetHostProfile.keyDNS, "NIC No.");
                    return false;
                }
                // Keep only the address parts; "1,a1,,a2" stores ["a1", "", "a2"], and the empty
                // entry is skipped below.
                string[] values2 = new string[values.Length - 1];
                Array.Copy(values, 1, values2, 0, values2.Length);
                dnsItems[nic] = values2;
            }
            
            // NetworkCustomDefinitionが存在しない場合はインスタンス生成
            if (this.networkDefinitions == null)
            {
                this.networkDefinitions = new List<NetworkCustomDefinition>();
            }
            // 既に存在する場合はクリア
            else
            {
                // Clearing drops every entry, WINS included, so NICs not named in this -dns lose
                // their servers.
                this.networkDefinitions.Clear();
            }

            foreach (KeyValuePair<int, string[]> pair in dnsItems)
            {
                NetworkCustomDefinition dns = null;
                NetworkCustomDefinition wins = null;

                dns = new NetworkCustomDefinition();
                dns.Source = this.source;
                dns.NicNumber = pair.Key;
                // 00-01-00104:正常、DNSとして登録される
                dns.NameServerType = NameServerType.Dns;
                dns.PrimaryIpAddress = null;
                dns.SecondaryIpAddress = null;
                dns.TertiaryIpAddress = null;

                foreach (string value in pair.Value)
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        IPAddress addr;
                        if (!IPAddress.TryParse(value, out addr))
                        {
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, SetHostProfile.keyDNS, value);
                            return false;
                        }
                        // IPバージョンは無視
                        
                        // DNSをセット
                        if (dns.PrimaryIpAddress == null)
                        {
                            // Addresses fill slots in order: DNS primary and secondary, a tertiary
                            // only on Linux, then on other types WINS primary and secondary. On
                            // Windows "1,a1,a2,a3,a4" gives DNS a1/a2 and WINS a3/a4; on Linux a
                            // fourth address has no slot and is not stored.
                            dns.PrimaryIpAddress = addr;
                        }
                        else if (dns.SecondaryIpAddress == null)
                        {
                            dns.SecondaryIpAddress = addr;
                        }
                        else if (dns.TertiaryIpAddress == null && targetType == OperatingSystemType.Linux)
                        {
                            dns.TertiaryIpAddress = addr;
                        }
                        // WINSをセット
                        else if (targetType != OperatingSystemType.Linux)
                        {
                            // WINS takes IPv4 only; an IPv6 address in a WINS slot fails.
                            if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                            {
                                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, 
                                    Resource.InvalidValueError
                                    , "-dns(WINS)", addr);
                                return false;
                            }
                            if (wins == null)
                            {
                                wins = new NetworkCustomDefinition();
                                wins.Source = this.source;
                                wins.NicNumber = pair.Key;
                                wins.NameServerType = NameServerType.Wins;
                                wins.PrimaryIpAddress = null;
                                wins.SecondaryIpAddress = null;
                            }
                            if (wins.PrimaryIpAddress == null)
                            {
                                wins.PrimaryIpAddress = addr;
                            }
                            else
                            {
                                wins.SecondaryIpAddress = addr;
                            }
                        }
                    }
                }
                if (dns != null)
                {
                    // Each entry must keep one address family across its slots before it is added.
                    if (!CheckIPVersion(dns))
                    {
                        return false;
                    }
                    networkDefinitions.Add(dns);
                }
                if (wins != null)
                {
                    if (!CheckIPVersion(wins))
                    {
                        return false;
                    }
                    networkDefinitions.Add(wins);
                }
            }

            return true;
        }

        // Checks that the secondary and tertiary addresses share the primary's address family,
        // stopping at the first empty slot; e.g. an IPv4 primary with an IPv6 secondary fails with
        // TypeError naming the secondary.
        private bool CheckIPVersion(NetworkCustomDefinition netDef)
        {
            if (netDef.PrimaryIpAddress == null)
            {
                return true;
            }
            System.Net.Sockets.AddressFamily af = netDef.PrimaryIpAddress.AddressFamily;
            if (netDef.SecondaryIpAddress == null)
            {
                return true;
            }
            if (af != netDef.SecondaryIpAddress.AddressFamily)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.TypeError, SetHostProfile.keyDNS, netDef.SecondaryIpAddress.ToString());
                return false;
            }
            if (netDef.TertiaryIpAddress == null)
            {
                return true;
            }
            if (af != netDef.TertiaryIpAddress.AddressFamily)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.TypeError, SetHostProfile.keyDNS, netDef.TertiaryIpAddress.ToString());
                return false;
            }
            return true;
        }

        // Reads -extend key=value pairs; "command" is the only known key, and its comma-separated
        // value replaces the first-logon command list.
        private bool SetExtendInformation(string[] parameter)
        {

            // [条件] パラメータは定義されていること
            if (parameter == null || parameter.Length == 0)
            {
                return false;
            }
            Dictionary<string, string> extendItems = Utility.GetParameterValue(parameter);
            if (extendItems == null)
            {
                return false;
            }
            // [SP-1344 再確認結果] OrderNumberは要素の順番に意味は無い > 0 になっていれば良い
            // [仕様] 同種の追加情報をまとめてPreferenceId、OrderNumberの順に出力する
            //       コマンド実行順序は追加情報の出力と同一
            foreach (KeyValuePair<string, string> pair in extendItems)
            {
                switch (pair.Key.ToLower())
                {
                    case "command":
                        // Empty pieces are dropped, so "a.bat,,b.bat" gives two commands.
                        string[] cmds = pair.Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (commandList == null)
                        {
                            commandList = new List<FirstLogonCommand>();
                        }
                        else
                        {
                            commandList.Clear();
                        }
                        foreach (string cmd in cmds)
                        {
                            FirstLogonCommand flc = new FirstLogonCommand();
                            flc.Source = source;
                            flc.CommandLine = cmd;
                            // OrderNumber is set after Add, so it equals the 1-based position:
                            // a.bat gets 1, b.bat gets 2.
                            commandList.Add(flc);
                            // [SP-1344 再確認結果対応] commandの順序はcommandListの格納順に依存する
                            flc.OrderNumber = commandList.Count;
                        }
                        break;
                    default:
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, SetHostProfile.keyExt, pair.Key);
                        return false;
                }
            }

            return true;
        }

        // Turns -delete values into the profile part types Invoke asks the proxy to delete;
        // creating deleteProfileList is what sends Invoke down the delete path.
        private bool SetDeleteParameter(string[] parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            deleteProfileList = new List<Type>();
            // -delete with no values selects every part.
            if (parameter.Length == 0)
            {
                deleteProfileFlag = true;
                os = true;
                dns = true;
                extend = true;
                osservice = true;
                account = true;
            }
            foreach (string item in parameter)
            {
                // Values compare case-insensitively, and any name outside the five known ones
                // fails.
                switch (item.ToLower())
                {
                    case "os":
                        os = true;
                        break;
                    case "dns":
                        dns = true;
                        break;
                    case "extend":
                        extend = true;
                        break;
                    case "osservice":
                        osservice = true;
                        break;
                    case "account":
                        account = true;
                        break;
                    default:
                        this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, SetHostProfile.keyDelete, item);
                        return false;
                }
            }

            // VM化リリース対応で該当処理を修正
            if (os)
            {
                // "os" covers three parts, namely the OS setting, organized definition and OS
                // definition; each other flag maps to one array type. Example: "-delete dns
                // extend" lists NetworkCustomDefinition[] and FirstLogonCommand[].
                deleteProfileList.Add(typeof(OsCustomSetting));
                deleteProfileList.Add(typeof(OrganizedDefinition));
                deleteProfileList.Add(typeof(OsCustomDefinition));
            }
            if (dns)
            {
                deleteProfileList.Add(typeof(NetworkCustomDefinition[]));
            }
            if (extend)
            {
                deleteProfileList.Add(typeof(FirstLogonCommand[]));
            }
            if (osservice)
            {
                deleteProfileList.Add(typeof(OsServiceProfile[]));
            }
            if (account)
            {
                deleteProfileList.Add(typeof(AccountProfile[]));
            }

            return true;
        }

        // A license key in -os is accepted only for VM Server groups: a General group is judged by
        // its first subgroup, any other group by itself. Failure is thrown as ArgumentException
        // rather than written to the error string, and the check reads targetGroup, so ParseParams
        // calls it only after loading the group.
        private void CheckModelTypeforESXLisence()
        {
            if ((OptionParamTable != null) && (OptionParamTable.ContainsKey(keyOS)))
            {
                Dictionary<string, string> osItems = Utility.GetParameterValue(OptionParamTable[keyOS]);

                foreach (string key in osItems.Keys)
                {
                    if (key.ToLower().Equals("license"))
                    {
                        //情報を取得済の為、XMLよりグループの種類を確認して判定
                        ServerGroupCollection sgc = new ServerGroupCollection();
                        if (targetGroup.Type == ServerGroupType.General)
                        {
                            sgc = Context.Instance.Proxy.EnumerateSubgroup(targetGroup.Identifier);
                        }
                        else
                        {
                            sgc.Add(targetGroup);
                        }
                        if (sgc.Count <= 0)
                        {
                            // With no group to check, e.g. a General group that has no subgroups,
                            // NotFoundModel is thrown.
                            throw new ArgumentException(Resource.NotFoundModel);
                        }
                        else
                        {
                            if (sgc[0].Type != ServerGroupType.VMServer)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", sgc[0].Type));
                            }
                        }
                        break;
                    }
                }
            }
        }
        #endregion
        #region local
        /// <summary>
        /// [SP-1925 対応(大部)] 空のライセンスを文字定数に変換
        /// </summary>
        private void CheckEmptyLicense()
        {
            // Runs before the licence check and option parsing. It rewrites, in place, any -os
            // item that splits on '=' into a part containing "license" and an empty value:
            // "License=" becomes "license=EMPTY_LICENSE". Items that split into three parts, such
            // as "license=a=b", are left alone.
            if (OptionParamTable != null && OptionParamTable.ContainsKey(keyOS))
            {
                for (int i = 0; i < OptionParamTable[keyOS].Length; i++)
                {
                    string value = OptionParamTable[keyOS][i];
                    if (value.ToLower().Contains("license"))
                    {
                        string[] kv = value.Split(new char[] { '=' });
                        if (kv.Length == 2 && string.IsNullOrEmpty(kv[1]))
                        {
                            OptionParamTable[keyOS][i] = string.Format("license={0}", EmptyLicense);
                            Logger.DebugLogging(OptionParamTable[keyOS][i]);
                        }
                    }
                }
            }
        }

        // Removes entries of one server type and IP version before -dns4, -dns6 or -wins4 adds its
        // own. A null list is only created, since there is nothing to remove, and the loop runs
        // backwards so removals do not shift entries not yet visited.
        private void DeleteNetworkCustomDefinition(NameServerType type, IpVersionType ipVersion)
        {
            if (networkDefinitions == null)
            {
                //[SP-1760 対応済]
                networkDefinitions = new List<NetworkCustomDefinition>();
                return;
            }

            //配列の後ろから要素を削除するform文を記述する
            for (int i = networkDefinitions.Count - 1; i >= 0; i--)
            {
                if (networkDefinitions[i].NameServerType == type && networkDefinitions[i].IpVersion == ipVersion)
                {
                    networkDefinitions.Remove(networkDefinitions[i]);
                }
            }
        }

        // Handles -dns4 or -dns6: drops existing DNS entries of that IP version, reads the
        // "nic,addr..." items through GetNicInfo, and adds one DNS entry per NIC whose addresses
        // all match the requested version.
        private bool SetDNSAddress(string[] parameter, string key, IpVersionType ipVersion)
        {
            Logger.DebugLogging("SetDNSAddress");
            if (parameter == null || parameter.Length == 0)
            {
                return false;
            }
            // 登録済みのDNSをクリアする
            DeleteNetworkCustomDefinition(NameServerType.Dns, ipVersion);

            Dictionary<int, string[]> dnsInfoList = GetNicInfo(parameter, key);
            if (dnsInfoList == null)
            {
                return false;
            }

            // Regist DNS information
            foreach (KeyValuePair<int, string[]> pair in dnsInfoList)
            {
                // Matching entries were just removed and GetNicInfo refuses repeated NICs, so
                // Search returns a new definition here.
                NetworkCustomDefinition dns = Search(pair.Key, NameServerType.Dns, ipVersion);
                dns.Source = source;
                foreach (string item in pair.Value)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        IPAddress addr;
                        addr = null;
                        if (!IPAddress.TryParse(item, out addr))
                        {
                            this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, 
                                Resource.InvalidValueError, 
                                key, item);
                            return false;
                        }

                        // The version must match the switch: an IPv6 address under -dns4 fails,
                        // and so does an IPv4 address under -dns6.
                        if ((ipVersion == IpVersionType.IPv4 && addr.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                            || (ipVersion == IpVersionType.IPv6 && addr.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6))
                        {
                            this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, 
                                Resource.InvalidValueError, 
                                key, addr);
                            return false;
                        }

                        Logger.DebugLogging(string.Format("NIC = [{0}], Address = [{1}]", dns.NicNumber, addr));
                        // Slots fill in order; a third address is stored only for Linux, the only
                        // type for which GetNicInfo allows three.
                        if (dns.PrimaryIpAddress == null)
                        {
                            dns.PrimaryIpAddress = addr;
                        }
                        else if (dns.SecondaryIpAddress == null)
                        {
                            dns.SecondaryIpAddress = addr;
                        }
                        else if (dns.TertiaryIpAddress == null && targetType == OperatingSystemType.Linux)
                        {
                            dns.TertiaryIpAddress = addr;
                        }
                    }
                }
                if (dns != null)
                {
                    if (!CheckIPVersion(dns))
                    {
                        return false;
                    }
                    networkDefinitions.Add(dns);
                }
            }
            return true;
        }

        // Handles -wins4 like SetDNSAddress but for WINS: IPv4 addresses only, at most two per NIC
        // because GetNicInfo limits non-Linux targets, and CheckNameServerOption has already
        // refused -wins4 on Linux.
        private bool SetWINSAddress(string[] parameter, string key, IpVersionType ipVersion)
        {
            Logger.DebugLogging("SetWINSAddress");
            if (parameter == null || parameter.Length == 0)
            {
                return false;
            }
            // 登録済みのWINSをクリアする
            DeleteNetworkCustomDefinition(NameServerType.Wins, ipVersion);
            
            Dictionary<int, string[]> winsInfoList = GetNicInfo(parameter, key);
            if (winsInfoList == null)
            {
                return false;
            }

            // Regist WINS information
            foreach (KeyValuePair<int, string[]> pair in winsInfoList)
            {
                NetworkCustomDefinition wins = Search(pair.Key, NameServerType.Wins, ipVersion);
                wins.Source = source;
                foreach (string item in pair.Value)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        IPAddress addr;
                        addr = null;
                        if (!IPAddress.TryParse(item, out addr))
                        {
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, key, item);
                            return false;
                        }

                        if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        {
                            this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, key, addr);
                            return false;
                        }

                        Logger.DebugLogging(string.Format("NIC = [{0}], Address = [{1}]", wins.NicNumber, addr));
                        // The first address becomes primary and the next secondary.
                        if (wins.PrimaryIpAddress == null)
                        {
                            wins.PrimaryIpAddress = addr;
                        }
                        else
                        {
                            wins.SecondaryIpAddress = addr;
                        }
                    }
                }
                if (!CheckIPVersion(wins))
                {
                    return false;
                }
                networkDefinitions.Add(wins);
            }
            return true;
        }

        // Replaces the service list with one OsServiceProfile per -osservice value, each tagged
        // with the source; no values fails with OptionError.
        private bool SetServiceName(string[] parameter, string key)
        {
            if (parameter == null || parameter.Length ==0)
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
                return false;
            }

            osServiceList = parameter.Select(n => new OsServiceProfile() { Name = n, Source = source }).ToList();
            return true;
        }

        // Parses "nic,addr..." items into a map from NIC number to address strings, returning null
        // after setting the error string. Non-Linux targets allow two addresses and NIC numbers up
        // to winNicMax; Linux allows three addresses and NIC 1 at most. Example: "1,a1,a2" gives
        // {1: [a1, a2]}, while "1,a1,a2,a3" fails on Windows.
        private Dictionary<int, string[]> GetNicInfo(string[] parameter, string key)
        {
            Dictionary<int, string[]> dnsItems = new Dictionary<int, string[]>();
            // Set max value
            int nicNumber = 2;
            int nicMax = winNicMax;
            if (targetType == OperatingSystemType.Linux)
            {
                nicMax = linuxNicMax;
                nicNumber = 3;
            }

            foreach (string item in parameter)
            {
                string[] values = item.Split(',');
                if (values.Length < 2 || values.Length > nicNumber + 1)
                {
                    // 00-01-00032:-4パラメータ数が4以上
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, key, item);
                    return null;
                }
                int nic;
                if (!int.TryParse(values[0], out nic) || nic > nicMax)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, key, values[0]);
                    return null;
                }
                // Each NIC may appear once per switch.
                if (dnsItems.ContainsKey(nic))
                {
                    // SP-2216 Modify the message
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, key, "NIC No.");
                    return null;
                }
                string[] values2 = new string[values.Length - 1];
                Array.Copy(values, 1, values2, 0, values2.Length);
                dnsItems[nic] = values2;
            }

            return dnsItems;
        }

        // Finds the entry for a NIC, server type and IP version, or returns a new one that is not
        // yet in the list; callers add the result to networkDefinitions themselves.
        private NetworkCustomDefinition Search(int nicNo, NameServerType type, IpVersionType ipVersion)
        {
            // search key-list
            foreach (NetworkCustomDefinition nd in networkDefinitions)
            {
                if (nd.NicNumber == nicNo && nd.NameServerType == type && nd.IpVersion == ipVersion)
                {
                    return nd;
                }
            }
            return new NetworkCustomDefinition() { NicNumber = nicNo, NameServerType = type, IpVersion = ipVersion };
        }

        /// <summary>
        /// [SP-2216 Implement Unit Test] Change method from private to protected for unit testing
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> EnumerateSysPrepFilePath()
        {
            // virtual, so a derived class can supply the list without the proxy; elmType and
            // targetId must already be set.
            return new List<string>(Context.Instance.Proxy.EnumerateSysPrepFilePath(elmType, targetId));
        }

        // Writes the command line to the debug log with password values replaced by ****. In -os
        // items, keys "password" and "DomainPassword" are masked in any case; -account values are
        // split on spaces and commas, and each "Password=value" piece is masked. Example:
        // "Name=u1,Password=p" logs as "Name=u1 Password=****".
        protected override void ParameterLogging()
        {
            List<string> cmdtxt = new List<string>();
            // Positional arguments come first, then each switch followed by its values.
            cmdtxt.Add(string.Join(" ", this.CommandParams));
            foreach (KeyValuePair<string, string[]> pair in this.OptionParamTable)
            {
                cmdtxt.Add(pair.Key);
                if (string.Equals(pair.Key, keyOS, StringComparison.CurrentCultureIgnoreCase))
                {
                    //-os key1=val1 key2=val2... 
                    foreach (KeyValuePair<string, string> innerpair in Utility.GetParameterValue(pair.Value))
                    {
                        if (string.Equals("password", innerpair.Key, StringComparison.CurrentCultureIgnoreCase)
                            || string.Equals(SetHostProfile.DOMAIN_PASSWORD, innerpair.Key, StringComparison.CurrentCultureIgnoreCase))
                        {
                            cmdtxt.Add(innerpair.Key + "=" + "****");
                        }
                        else
                        {
                            cmdtxt.Add(innerpair.Key + "=" + innerpair.Value);
                        }
                    }
                }
                else if (string.Equals(pair.Key, keyAccount, StringComparison.CurrentCultureIgnoreCase))
                {
                    //-Account key1=val1,key2:val2
                    //key1=val1 key2=val2 を取り出し
                    char[] separator1 = new char[2] { ' ', ',' };
                    List<string> accountValues = new List<string>();
                    foreach (string item in pair.Value)
                    {
                        string[] accounts = item.Split(separator1, StringSplitOptions.RemoveEmptyEntries);
                        if (accounts.Length > 0)
                        {
                            accountValues.AddRange(accounts);
                        }
                    }
                    char[] separator2 = new char[1] { '=' };
                    foreach (string item in accountValues)
                    {
                        string[] kv = item.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                        // Only pieces that split into exactly two non-empty parts with the key
                        // Password are masked; every other piece is logged as written.
                        if ((kv.Length == 2)
                            && (string.Equals("Password", kv[0], StringComparison.CurrentCultureIgnoreCase)))
                        {
                            cmdtxt.Add(kv[0] + "=****");
                        }
                        else
                        {
                            cmdtxt.Add(item);
                        }
                    }
                }
                else
                {
                    cmdtxt.Add(string.Join(" ", pair.Value));
                }
            }

            Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", cmdtxt.ToArray())));
        }
        // Logs a summary of the profile before it is sent: passwords appear only as true or false
        // for present, and any exception while logging is swallowed so it cannot stop Invoke.
        protected void PrintDebugLog(CustomProfile customProfile)
        {
            try
            {
                if (customProfile.OsCustomSetting != null)
                {
                    Logger.DebugLogging(string.Format(
                            CultureInfo.CurrentCulture,
                            " * OsSetting Password : {0}, OS : {1}, AnsFile : {2}",
                            !string.IsNullOrWhiteSpace(customProfile.OsCustomSetting.DefaultPassword),
                            customProfile.OsCustomSetting.OperatingSystemNameCode,
                            customProfile.OsCustomSetting.AnsFilePath));
                }
                if (customProfile.AccountProfiles != null)
                {
                    foreach (AccountProfile a in customProfile.AccountProfiles)
                    {
                        Logger.DebugLogging(string.Format(
                        CultureInfo.CurrentCulture,
                        " * Accout Name : {0}, Password : {1}, Roles : {2}, Groups : {3}",
                        a.Name,
                        !string.IsNullOrWhiteSpace(a.Password),
                        a.RoleType,
                        a.GroupNames));
                    }
                }
            }
            catch { }
        }
        #endregion


    }
}
