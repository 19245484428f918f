/*
 * Builds the data a host-profile screen displays, and writes that screen's posted form back onto a
 * profile. The read side starts at InitProfileInfo. It fans out into per-section Hashtables of
 * keyed values, menus and table views, built from a CustomProfile and from lookups through manager
 * objects; an "isempty" key marks a section with no stored data. The write side starts at
 * SetHostProfile. It loads a profile, overwrites it in a fixed order from fields of the current
 * HTTP request, then hands it to the profile manager with a map of changed passwords.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.Model;
using ZenvoNor;
using System.Net;

namespace WebConsole.Web.Util
{
    #region OS profile情報取得関数
    /// <summary>
    /// OS profile情報を取得するクラス
    /// </summary>
    public class HostProfileUtility
    {
        /// <summary>
        /// Gives the upper bound of the NIC-count combobox that initNICNumberCombobox builds.
        /// </summary>
        public static int GetMaxNICNumber()
        {
            // Reads the ceiling from the "Common" section, with 10 passed as the default argument,
            // then clamps it to 1..256. A setting of 300 yields 256, and 0 or any negative value
            // yields 1.
            int maxNICNumber = CustomConfigManager.Instance.GetIntValue("Common", "NICSetting.MaxNICNumber", 10);
            if (maxNICNumber > 256)
            {
                maxNICNumber = 256;
            }
            else if (maxNICNumber < 1)
            {
                maxNICNumber = 1;
            }
            return maxNICNumber;
        }

        /// <summary>
        /// OS profile情報を取得するメソッド
        /// </summary>
        /// <param name="profile">ホストプロファイル</param>
        /// <param name="osType">ホストＯＳ</param>
        /// <param name="type">ホストプロファイルのタイプ</param>
        /// <param name="targetId">ホストプロファイルのId</param>
        /// <returns>OS profile情報が格納されたHashtable</returns>
        public static Hashtable InitProfileInfo(CustomProfile profile, OperatingSystemType osType, ElementType type, Guid targetId)
        {
            // Apart from "isreferrence", every key is added on both paths, so the result always
            // holds nicinfo, profileid and the four section entries. Hashtable.Add would throw if
            // a key were added twice, so each key appears on one path only.
            Hashtable profileInfoTable = new Hashtable();
            if (profile != null)
            {
                // isreferrence is added only for a profile whose OS setting carries the named
                // flag; a directly set profile has no such key at all, not a false value.
                if (profile.OsCustomSetting != null && profile.OsCustomSetting.NamedFlag)
                {
                    profileInfoTable.Add("isreferrence", true);
                }
                // The definitions are copied into an array because initNICListTable reads them by
                // index; for a null profile the same builder runs on null and returns its empty
                // layout for osType.
                profileInfoTable.Add("nicinfo", initNICListTable(new List<NetworkCustomDefinition>(profile.NetworkCustomDefinitions).ToArray(), osType));
                // The profile id is turned into its string form here; a null profile gets an empty
                // string instead.
                profileInfoTable.Add("profileid", TALTANORUtility.GuidToString(profile.Identifier));
            }
            else
            {
                profileInfoTable.Add("nicinfo", initNICListTable(null, osType));
                profileInfoTable.Add("profileid", string.Empty);
            }
            // These builders accept a null profile and supply their own defaults, which is why
            // they sit outside the null check above.
            profileInfoTable.Add("extendsetting", initExtendSetting(profile));
            profileInfoTable.Add("servicesetting", initServiceSetting(profile));
            profileInfoTable.Add("ossetting", initOSSetting(profile, osType, type, targetId));
            // The NIC-count menu depends only on configuration, never on the profile.
            profileInfoTable.Add("nicnumbercombobox", initNICNumberCombobox());
            return profileInfoTable;
        }

        /// <summary>
        /// Builds items 1 through GetMaxNICNumber() with no item selected. With a maximum of 4 the
        /// items have action and name "1" to "4" and ids "nicnumbercombobox1" to
        /// "nicnumbercombobox4".
        /// </summary>
        public static TALTANORMenu initNICNumberCombobox()
        {
            int maxNICNumber = GetMaxNICNumber();
            TALTANORMenu nicNumberCombobox = new TALTANORMenu();
            nicNumberCombobox.id = "nicnumbercombobox";
            nicNumberCombobox.name = "nicnumbercombobox";

            for (int i = 1; i <= maxNICNumber; i++)
            {
                TALTANORMenuItem menu = new TALTANORMenuItem();
                menu.action = i.ToString();
                menu.name = i.ToString();
                menu.id = nicNumberCombobox.id + i.ToString();

                nicNumberCombobox.Add(menu);
            }
            return nicNumberCombobox;
        }

        /// <summary>
        /// OS設定情報を取得するメソッド
        /// </summary>
        /// <param name="profile">ホストプロファイル</param>
        /// <param name="osType">ホストＯＳ</param>
        /// <param name="type">ホストプロファイルのタイプ</param>
        /// <param name="targetId">ホストプロファイルのId</param>
        /// <returns>OS profile情報が格納されたHashtable</returns>
        private static Hashtable initOSSetting(CustomProfile profile, OperatingSystemType osType, ElementType type, Guid targetId)
        {
            // Holds the OS-section values for the page. Full values come only when the profile has
            // both an OS setting and an OS definition; otherwise the last branch fills every key
            // either full branch could add with defaults.
            Hashtable ossetting = new Hashtable();
            if (profile != null && profile.OsCustomSetting != null && profile.OsCustomDefinition != null)
            {
                // The section's origin label comes from the OS definition's Source through
                // GetDefinationSourceText.
                ossetting.Add("source", GetDefinationSourceText(profile.OsCustomDefinition.Source));
                ossetting.Add("OSName", initOSNameByType(profile.OsCustomSetting.OperatingSystemType, profile.OsCustomSetting.OperatingSystemNameCode));

                // With no stored accounts the table still gets one built-in administrator row from
                // createDefaultAccountProfile, named after the profile's own OS type.
                if (profile.AccountProfiles != null && profile.AccountProfiles.Count > 0)
                {
                    ossetting.Add("localaccountsettingtable", initLocalAccountSettingTable(new List<AccountProfile>(profile.AccountProfiles).ToArray(), false));
                }
                else
                {
                    ossetting.Add("localaccountsettingtable", initLocalAccountSettingTable(new AccountProfile[] { createDefaultAccountProfile(profile.OsCustomSetting.OperatingSystemType) }, false));
                }
                // The stored answer-file path in AnsFilePath is preselected in the SysPrep list
                // fetched for this type and target.
                ossetting.Add("syspreplistcombox", initSysPrepCombox(profile.OsCustomSetting.AnsFilePath, type, targetId));
                // Bitwise test: the branch runs when none of the Linux, Hpux or LinuxIpf flags is
                // fully present in the profile's OS type. That branch carries owner, organization,
                // time zone, product key, license and domain fields, while the else branch carries
                // only domain suffix and license text.
                if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Linux) != OperatingSystemType.Linux
                   && (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Hpux) != OperatingSystemType.Hpux
                   && (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.LinuxIpf) != OperatingSystemType.LinuxIpf)
                {
                    if (profile.OrganizedDefinition != null)
                    {
                        // Only a null owner or organization falls back to the localized
                        // placeholder; an empty string is kept as it is.
                        ossetting.Add("owner", profile.OrganizedDefinition.Owner == null ? Resources.Messages.Text_WindowsUser : profile.OrganizedDefinition.Owner);
                        ossetting.Add("organization", profile.OrganizedDefinition.Organization == null ? Resources.Messages.Text_Organization : profile.OrganizedDefinition.Organization);
                        // The stored time-zone code is preselected by exact string match inside
                        // initTimeZoneCombox.
                        ossetting.Add("timezonelistcombox", initTimeZoneCombox(profile.OrganizedDefinition.TimezoneCustomCode));
                        ossetting.Add("productkey", string.IsNullOrEmpty(profile.OrganizedDefinition.ProductId) ? string.Empty : profile.OrganizedDefinition.ProductId);
                        // isperserver is true only for the PerServer license mode; every other
                        // mode reports false.
                        ossetting.Add("isperserver", profile.OrganizedDefinition.LicenseMode == LicenseMode.PerServer);
                        // haslicensemode and connectnumber are added only when the WindowsServer
                        // or WindowsIpf bits are present, so for any other type these keys are
                        // absent rather than false.
                        if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer ||
                                    (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
                        {
                            ossetting.Add("haslicensemode", true);
                            if (profile.OrganizedDefinition.LicenseMode == LicenseMode.PerServer)
                            {
                                // A non-positive connection limit shows as blank: MaxConnection 25
                                // gives "25", and 0 gives "".
                                ossetting.Add("connectnumber", profile.OrganizedDefinition.MaxConnection > 0 ? profile.OrganizedDefinition.MaxConnection.ToString() : string.Empty);
                            }
                            else
                            {
                                ossetting.Add("connectnumber", string.Empty);
                            }
                        }
                    }
                    else
                    {
                        // Without an organized definition the values fall back to the placeholder
                        // owner and organization, the environment default time zone, no product
                        // key, and a non-per-server license.
                        ossetting.Add("owner", Resources.Messages.Text_WindowsUser);
                        ossetting.Add("organization", Resources.Messages.Text_Organization);
                        // GetCurrentTimeZoneCode returns an empty string when no default is
                        // configured, and an empty code leaves the time-zone menu with nothing
                        // selected.
                        ossetting.Add("timezonelistcombox", initTimeZoneCombox(GetCurrentTimeZoneCode()));
                        ossetting.Add("productkey", string.Empty);
                        ossetting.Add("isperserver", false);
                        if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer ||
                                    (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
                        {
                            ossetting.Add("haslicensemode", true);
                            ossetting.Add("connectnumber", string.Empty);
                        }
                    }

                    // isworkgroup is added for every domain type except Domain, so a domain member
                    // has no isworkgroup key at all.
                    if (profile.OsCustomDefinition.DomainType != DomainType.Domain)
                    {
                        ossetting.Add("isworkgroup", true);
                    }
                    // Null and empty names are both normalised to an empty string, so the value is
                    // never null.
                    ossetting.Add("domainname", string.IsNullOrEmpty(profile.OsCustomDefinition.NetworkName) ? string.Empty : profile.OsCustomDefinition.NetworkName);
                    ossetting.Add("domainaccount", string.IsNullOrEmpty(profile.OsCustomDefinition.DomainAccount) ? string.Empty : profile.OsCustomDefinition.DomainAccount);
                    // Only whether a domain password is stored is exposed here; the password text
                    // itself is not placed in the table.
                    ossetting.Add("hassetdomainpassword", !string.IsNullOrEmpty(profile.OsCustomDefinition.DomainPassword));
                }
                else
                {
                    // The Linux-type layout carries only the domain suffix and the product id,
                    // which is shown under the "license" key.
                    ossetting.Add("domainsuffix", string.IsNullOrEmpty(profile.OsCustomDefinition.DomainSuffix) ? string.Empty : profile.OsCustomDefinition.DomainSuffix);
                    if (profile.OrganizedDefinition != null)
                    {
                        ossetting.Add("license", string.IsNullOrEmpty(profile.OrganizedDefinition.ProductId) ? string.Empty : profile.OrganizedDefinition.ProductId);
                    }
                    else
                    {
                        ossetting.Add("license", string.Empty);
                    }
                }
            }
            else
            {
                // The fallback adds every key that either full branch could add, so a lookup of
                // any of them finds a value; isempty marks the section as undefined.
                ossetting.Add("isempty", true);
                ossetting.Add("source", string.Empty);
                // With no OS setting, the name menu is built from the osType argument with code 0,
                // so nothing is preselected. A profile that has a setting but no definition still
                // shows its stored OS name.
                if (profile == null || profile.OsCustomSetting == null)
                {
                    ossetting.Add("OSName", initOSNameByType(osType, 0));
                }
                else
                {
                    ossetting.Add("OSName", initOSNameByType(profile.OsCustomSetting.OperatingSystemType, profile.OsCustomSetting.OperatingSystemNameCode));
                }
                // The default account row is named from the osType argument here, not from the
                // profile's OS setting.
                ossetting.Add("localaccountsettingtable", initLocalAccountSettingTable(new AccountProfile[] { createDefaultAccountProfile(osType) }, false));
                ossetting.Add("owner", Resources.Messages.Text_WindowsUser);
                ossetting.Add("syspreplistcombox", initSysPrepCombox(null, type, targetId));
                ossetting.Add("organization", Resources.Messages.Text_Organization);
                ossetting.Add("timezonelistcombox", initTimeZoneCombox(GetCurrentTimeZoneCode()));
                ossetting.Add("productkey", string.Empty);
                // In this fallback haslicensemode is true whatever the OS type, whereas the full
                // branch adds it only for server or IPF types.
                ossetting.Add("haslicensemode", true);
                ossetting.Add("isperserver", false);
                ossetting.Add("connectnumber", string.Empty);
                ossetting.Add("isworkgroup", true);
                ossetting.Add("domainname", string.Empty);
                ossetting.Add("domainaccount", string.Empty);
                ossetting.Add("hassetdomainpassword", false);
                ossetting.Add("domainsuffix", string.Empty);
                ossetting.Add("license", string.Empty);
            }
            return ossetting;
        }

        /// <summary>
        /// Builds the six-column account table; isResourceView changes only the boolean passed by
        /// each row's edit link. The accounts are sorted first, and the row ids and checkbox flags
        /// are then taken from the sorted array, so all three stay aligned by index. A null or
        /// empty array gives the columns with no rows.
        /// </summary>
        public static TALTANORTableView initLocalAccountSettingTable(AccountProfile[] accounts, bool isResourceView)
        {
            TALTANORTableView tableView = new TALTANORTableView();
            AccountSettingTableModel model = new AccountSettingTableModel(6, isResourceView);
            if (accounts != null && accounts.Length > 0)
            {
                accounts = sortLocalAccountSettingTable(accounts);
                model.SetObjects(accounts, getAccountRowId(accounts), GetAccountDisableCheckboxFlags(accounts));
            }
            tableView = TALTANORUtility.CreateTALTANORTableView(model);
            return tableView;
        }

        /// <summary>
        /// Returns one flag per account in array order, true when the Administrator role bit is
        /// set. Its positions must match the objects given to SetObjects, which is why it runs on
        /// the already sorted array.
        /// </summary>
        private static bool[] GetAccountDisableCheckboxFlags(AccountProfile[] accounts)
        {
            List<Boolean> flagList = new List<Boolean>();
            foreach (AccountProfile account in accounts)
            {
                flagList.Add((account.RoleType & AccountRoleType.Administrator) == AccountRoleType.Administrator);
            }
            return flagList.ToArray();
        }

        /// <summary>
        /// Row ids are the accounts' identifiers in array order; a null or empty array gives an
        /// empty array.
        /// </summary>
        private static string[] getAccountRowId(AccountProfile[] accounts)
        {
            List<string> rowids = new List<string>();
            if (accounts != null && accounts.Length > 0)
            {
                foreach (AccountProfile a in accounts)
                {
                    rowids.Add(TALTANORUtility.GuidToString(a.Identifier));
                }
            }
            return rowids.ToArray();
        }

        /// <summary>
        /// Orders accounts by Name with string.CompareTo, which compares using the current culture.
        /// sortLocalAccountSettingTable uses it for the user-defined accounts.
        /// </summary>
        public class accountCompare : IComparer<AccountProfile>
        {
            int IComparer<AccountProfile>.Compare(AccountProfile accountX, AccountProfile accountY)
            {
                return accountX.Name.CompareTo(accountY.Name);
            }
        }

        /// <summary>
        /// Turns AccountProfile rows into table cells. Besides its visible text, each cell's value
        /// carries a marker string; the "builtin" and "true"/"false" markers use the same literals
        /// that SetAccountInformation looks for in posted entries.
        /// </summary>
        public class AccountSettingTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Chooses the boolean literal written into each row's edit link in column 5.
            /// </summary>
            private bool isResourceView;

            public AccountSettingTableModel(int columnCount, bool isResourceView)
                : base(columnCount)
            {
                this.isResourceView = isResourceView;
            }

            /// <summary>
            /// Maps column indexes 0 to 5 to cells; any other index returns null. In columns 0, 2
            /// and 3 an administrator is recognised by the Administrator role bit, not by the
            /// Builtin property.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = null;
                AccountProfile account = (AccountProfile)obj;
                switch (column)
                {
                    case 0://アカウント名
                        cell = TALTANORTableCell.CreateTextCell(account.Name);
                        // The cell value marks administrator rows with the literal "mangeraccount"
                        // and leaves other rows empty.
                        if ((account.RoleType & AccountRoleType.Administrator) == AccountRoleType.Administrator)
                        {
                            cell.value = "mangeraccount";
                        }
                        else
                        {
                            cell.value = "";
                        }
                        break;
                    case 1://パスワード
                        // The text is a fixed six-dot mask whenever a password exists, whatever
                        // its length, while the cell value holds the password itself.
                        cell = TALTANORTableCell.CreateTextCell(!string.IsNullOrEmpty(account.Password) ? "●●●●●●" : "");
                        cell.value = account.Password;
                        break;
                    case 2://グループ
                        // Administrator rows show "-" and get no value; other rows carry the group
                        // names as both text and value.
                        if ((account.RoleType & AccountRoleType.Administrator) == AccountRoleType.Administrator)
                        {
                            cell = TALTANORTableCell.CreateTextCell("-");
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(account.GroupNames);
                            cell.value = account.GroupNames;
                        }
                        break;
                    case 3://内蔵アカウント
                        // Only administrator rows get the enabled image, with value "builtin"; the
                        // other rows get an empty text cell.
                        if ((account.RoleType & AccountRoleType.Administrator) == AccountRoleType.Administrator)
                        {
                            cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable);
                            cell.value = "builtin";
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }
                        break;
                    case 4://Controller / WSMan
                        string controllerFlag = "false";
                        string wsmanFlag = "false";
                        // The value always has the form controller|wsman: an account with only the
                        // WSMan bit gives "false|true", and one with neither bit gives
                        // "false|false". The enabled image appears when either bit is set.
                        if ((account.RoleType & AccountRoleType.Controller) == AccountRoleType.Controller
                            || (account.RoleType & AccountRoleType.WSMan) == AccountRoleType.WSMan)
                        {
                            cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_Enable);
                            if ((account.RoleType & AccountRoleType.Controller) == AccountRoleType.Controller)
                            {
                                controllerFlag = "true";
                            }
                            if ((account.RoleType & AccountRoleType.WSMan) == AccountRoleType.WSMan)
                            {
                                wsmanFlag = "true";
                            }
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }
                        cell.value = controllerFlag + "|" + wsmanFlag;
                        break;
                    case 5://編集ボタン
                        string fun = "";
                        // The edit link passes the account identifier and the isResourceView flag
                        // as a literal true or false.
                        if (isResourceView)
                        {
                            fun = "javascript:editLocalAccountSetting('" + TALTANORUtility.GuidToString(account.Identifier) + "', true);";
                        }
                        else
                        {
                            fun = "javascript:editLocalAccountSetting('" + TALTANORUtility.GuidToString(account.Identifier) + "', false);";
                        }
                        cell = TALTANORTableCell.CreateImageLinkCell("", fun, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css = ("center");
                        cell.value = "false";
                        break;
                }
                return cell;
            }
        }

        /// <summary>
        /// Puts built-in accounts first, in their original order, followed by the user-defined
        /// accounts sorted by name. For example, [bob (user), Administrator (built-in), alice
        /// (user)] becomes [Administrator, alice, bob]. The array must not be empty, which
        /// initLocalAccountSettingTable ensures before calling.
        /// </summary>
        private static AccountProfile[] sortLocalAccountSettingTable(AccountProfile[] accounts)
        {
            List<AccountProfile> templist = new List<AccountProfile>();
            List<AccountProfile> builtinlist = new List<AccountProfile>();
            if (accounts.Length > 1)
            {
                for (int i = 0; i < accounts.Length; i++)
                {
                    if (accounts[i].Builtin)
                    {
                        //内蔵アカウント
                        builtinlist.Add(accounts[i]);
                    }
                    else
                    {
                        //ユーザー定義アカウント
                        templist.Add(accounts[i]);
                    }
                }
                AccountProfile[] author = templist.ToArray();
                // Array.Sort is not stable, so two user accounts with the same name may come out
                // in either order.
                Array.Sort(author, new accountCompare());
                for (int i = 0; i < author.Length; i++)
                {
                    builtinlist.Add(author[i]);
                }
            }
            else
            {
                // A one-element array is returned unchanged, whether or not that account is
                // built-in.
                builtinlist.Add(accounts[0]);
            }
            return builtinlist.ToArray();
        }

        /// <summary>
        /// Builds the placeholder built-in account used when no accounts are stored. It is named
        /// "root" when all Linux flag bits are present in osType and "Administrator" otherwise,
        /// with the Administrator role, no password and no groups.
        /// </summary>
        public static AccountProfile createDefaultAccountProfile(OperatingSystemType osType)
        {
            AccountProfile administratorAccount = new AccountProfile();
            if ((osType & OperatingSystemType.Linux) != OperatingSystemType.Linux)
            {
                administratorAccount.Name = "Administrator";
            }
            else
            {
                administratorAccount.Name = "root";
            }
            administratorAccount.RoleType = AccountRoleType.Administrator;
            administratorAccount.Builtin = true;
            administratorAccount.Password = null;
            administratorAccount.GroupNames = null;
            return administratorAccount;
        }

        /// <summary>
        /// OS profile情報からネットワーク設定情報を取得するメソッド
        /// </summary>
        /// <param name="networkCustomDefinitions">ネットワーク設定定義</param>
        /// <param name="osType">ホストＯＳ</param>
        /// <returns>ネットワーク設定情報</returns>
        private static Hashtable initNICListTable(NetworkCustomDefinition[] networkCustomDefinitions, OperatingSystemType osType)
        {
            // Holds either a table view, for the Windows types, or flat DNS keys, for the Linux
            // types, along with isempty and source.
            Hashtable nicinfo = new Hashtable();
            // The switch tests osType for exact equality, so any value not listed in a case
            // returns an empty Hashtable with neither isempty nor source.
            switch (osType)
            {
                case OperatingSystemType.WindowsServer:
                case OperatingSystemType.WindowsClient:
                case OperatingSystemType.WindowsIpf:
                    TALTANORTableView nicListTable = new TALTANORTableView();
                    // Windows types get a six-column table: NIC number, primary DNS, secondary
                    // DNS, primary WINS, secondary WINS and an edit link.
                    NICListTableModelForWindows model = new NICListTableModelForWindows(6);
                    if (null != networkCustomDefinitions && networkCustomDefinitions.Length > 0)
                    {
                        // Definitions belonging to one NIC, such as its IPv4 DNS, IPv6 DNS and
                        // WINS entries, are merged into a single row by changeTableDataFormat. The
                        // row ids are then built from the merged array so that they match the row
                        // order.
                        NICDefinition[] nicDefinitions = HostProfileUtility.changeTableDataFormat(networkCustomDefinitions);
                        model.SetObjects(nicDefinitions, getRowId(nicDefinitions));
                        nicListTable = TALTANORUtility.CreateTALTANORTableView(model);
                        nicinfo.Add("isempty", false);
                        // The source label is taken from the first definition only.
                        nicinfo.Add("source", GetDefinationSourceText(networkCustomDefinitions[0].Source));
                    }
                    else
                    {
                        // With no definitions the view is given the bare model directly, so the
                        // column structure is still present without any rows.
                        nicListTable.tableModel = model;
                        nicinfo.Add("isempty", true);
                        nicinfo.Add("source", string.Empty);
                    }
                    nicinfo.Add("niclisttable", nicListTable);
                    break;
                case OperatingSystemType.Linux:
                case OperatingSystemType.Hpux:
                case OperatingSystemType.LinuxIpf:
                    if (networkCustomDefinitions != null && networkCustomDefinitions.Length > 0)
                    {
                        // Only one or two definitions are mapped to keys; with more than two no
                        // DNS key is added, though isempty is still false and a source is still
                        // set.
                        switch (networkCustomDefinitions.Length)
                        {
                            case 1:
                                // A single definition fills primarydns, seconddns and tertiarydns
                                // when it is IPv4, and the keys ending in ipv6 otherwise. Each key
                                // is added only for a non-null address.
                                if (networkCustomDefinitions[0].IpVersion == IpVersionType.IPv4)
                                {
                                    if (networkCustomDefinitions[0].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydns", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddns", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydns", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                                    }
                                }
                                else
                                {
                                    if (networkCustomDefinitions[0].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydnsipv6", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddnsipv6", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydnsipv6", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                                    }
                                }
                                break;
                            case 2:
                                if (networkCustomDefinitions[0].IpVersion == IpVersionType.IPv4)
                                {
                                    if (networkCustomDefinitions[0].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydns", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddns", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydns", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[1].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydnsipv6", networkCustomDefinitions[1].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[1].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddnsipv6", networkCustomDefinitions[1].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[1].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydnsipv6", networkCustomDefinitions[1].TertiaryIpAddress.ToString());
                                    }
                                }
                                else
                                {
                                    if (networkCustomDefinitions[1].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydns", networkCustomDefinitions[1].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[1].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddns", networkCustomDefinitions[1].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[1].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydns", networkCustomDefinitions[1].TertiaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].PrimaryIpAddress != null)
                                    {
                                        nicinfo.Add("primarydnsipv6", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].SecondaryIpAddress != null)
                                    {
                                        nicinfo.Add("seconddnsipv6", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                                    }
                                    if (networkCustomDefinitions[0].TertiaryIpAddress != null)
                                    {
                                        nicinfo.Add("tertiarydnsipv6", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                                    }
                                }
                                break;
                        }
                        nicinfo.Add("isempty", false);
                        nicinfo.Add("source", GetDefinationSourceText(networkCustomDefinitions[0].Source));
                    }
                    else
                    {
                        nicinfo.Add("isempty", true);
                        nicinfo.Add("source", string.Empty);
                    }

                    break;
            }
            return nicinfo;
        }

        /// <summary>
        /// Turns merged NICDefinition rows into the six cells that initNICListTable's column layout
        /// expects, ending with an edit link per NIC.
        /// </summary>
        public class NICListTableModelForWindows : TALTANORTableModel
        {
            public NICListTableModelForWindows(int columnCount)
                : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = null;
                NICDefinition nicDefinition = (NICDefinition)obj;
                switch (column)
                {
                    case 0://ネットワーク番号

                        // The number is shown centred as text, and the integer itself is set as
                        // the cell's sort value.
                        cell = TALTANORTableCell.CreateNumberCell(nicDefinition.NicNumber.ToString());
                        cell.css = ("center");
                        cell.SetSortValue(nicDefinition.NicNumber);
                        break;
                    case 1://プライマリ DNS
                        if (nicDefinition.PrimaryIPv6DNS == null)
                        {
                            if (null != nicDefinition.PrimaryDNS)
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.PrimaryDNS.ToString());
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                            }
                        }
                        else
                        {
                            if (null != nicDefinition.PrimaryDNS)
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.PrimaryDNS.ToString() + "," + nicDefinition.PrimaryIPv6DNS.ToString());
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.PrimaryIPv6DNS.ToString());
                            }
                        }
                        break;
                    case 2://セカンダリ DNS
                        // Uses the same rule as column 1, applied to the secondary IPv4 and IPv6
                        // pair.
                        if (nicDefinition.SecondIPv6DNS == null)
                        {
                            if (null != nicDefinition.SecondDNS)
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.SecondDNS.ToString());
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                            }
                        }
                        else
                        {
                            if (null != nicDefinition.SecondDNS)
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.SecondDNS.ToString() + "," + nicDefinition.SecondIPv6DNS.ToString());
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(nicDefinition.SecondIPv6DNS.ToString());
                            }
                        }
                        break;
                    case 3://プライマリ WINS
                        if (null != nicDefinition.PrimaryWINS)
                        {
                            cell = TALTANORTableCell.CreateTextCell(nicDefinition.PrimaryWINS.ToString());
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        break;
                    case 4://セカンダリ WINS
                        if (null != nicDefinition.SecondWINS)
                        {
                            cell = TALTANORTableCell.CreateTextCell(nicDefinition.SecondWINS.ToString());
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        break;
                    case 5://編集ボタン
                        // The edit link passes the merged definition's identifier in string form.
                        string fun = "javascript:editNIC('"+ TALTANORUtility.GuidToString(nicDefinition.Identifier) + "');";
                        cell = TALTANORTableCell.CreateImageLinkCell("", fun, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css=("center");
                        break;
                }
                return cell;
            }
        }
        #region 抽出extend設定リスト情報
        /// <summary>
        /// extend設定リスト情報を生成するメソッド
        /// </summary>
        /// <param name="profile">ホストプロファイル</param>
        /// <returns>extend設定リスト情報</returns>
        private static Hashtable initExtendSetting(CustomProfile profile)
        {
            // Commands are joined with '\n' and no trailing newline, so commands a, b and c give
            // "a\nb\nc". GetCommandList splits posted text on the same character.
            Hashtable extendinfo = new Hashtable();
            string commandlist = "";
            if (null != profile && profile.FirstLogonCommands != null && profile.FirstLogonCommands.Count > 0)
            {
                // The source label comes from the first command only.
                extendinfo.Add("source", GetDefinationSourceText(profile.FirstLogonCommands[0].Source));
                for (int i = 0; i < profile.FirstLogonCommands.Count; i++)
                {
                    if (i == profile.FirstLogonCommands.Count - 1)
                    {
                        commandlist += profile.FirstLogonCommands[i].CommandLine;
                    }
                    else
                    {
                        commandlist += profile.FirstLogonCommands[i].CommandLine + '\n';
                    }
                }
            }
            else
            {
                // isempty is added only when there are no commands, and commandlist is always
                // present, as an empty string in that case.
                extendinfo.Add("isempty", true);
                extendinfo.Add("source", string.Empty);
            }

            extendinfo.Add("commandlist", commandlist);

            return extendinfo;
        }
        #endregion

        #region 抽出service設定リスト情報
        /// <summary>
        /// service設定リスト情報を生成するメソッド
        /// </summary>
        /// <param name="profile">ホストプロファイル</param>
        /// <returns>service設定リスト情報</returns>
        private static Hashtable initServiceSetting(CustomProfile profile)
        {
            // Services are joined the same way as the extend commands: names separated by '\n', no
            // trailing newline, and an isempty key only when there are none.
            Hashtable serviceinfo = new Hashtable();

            string servicelist = "";
            if (null != profile && profile.OsServiceProfiles != null && profile.OsServiceProfiles.Count > 0)
            {
                // The source label comes from the first service only.
                serviceinfo.Add("source", GetDefinationSourceText(profile.OsServiceProfiles[0].Source));
                for (int i = 0; i < profile.OsServiceProfiles.Count; i++)
                {
                    if (i == profile.OsServiceProfiles.Count - 1)
                    {
                        servicelist += profile.OsServiceProfiles[i].Name;
                    }
                    else
                    {
                        servicelist += profile.OsServiceProfiles[i].Name + '\n';
                    }
                }
            }
            else
            {
                serviceinfo.Add("isempty", true);
                serviceinfo.Add("source", string.Empty);
            }

            serviceinfo.Add("servicelist", servicelist);

            return serviceinfo;
        }
        #endregion
        #endregion
        #region 抽出host profile list情報
        /// <summary>
        /// host profile list情報を生成するメソッド
        /// </summary>
        /// <param name="osType">ホストＯＳ</param>
        /// <param name="selectedProfileId">選択されたhost profileのID</param>
        /// <param name="targetId">対象のID</param>
        /// <param name="targetType">対象のタイプ</param>
        /// <returns>host profile list情報</returns>
        public static TALTANORMenu InitHostProfileListCombox(OperatingSystemType osType,
            Guid selectedProfileId, Guid targetId, ElementType targetType)
        {
            // Builds the reference-profile dropdown from the two option groups. When
            // selectedProfileId is not empty and no listed profile matched it, that profile is
            // fetched by id and added as one extra selected top-level item, so the current choice
            // still appears.
            TALTANORMenu serverList = new TALTANORMenu();
            serverList.id = (@"hostprofilelistcombox");
            serverList.name = (@"hostprofilelistcombox");
            bool hasselectedProfileId = false;
            // The out flag reports whether any listed item matched selectedProfileId and was
            // marked selected.
            serverList.menuitems = GetReferrenceProfileList(osType, selectedProfileId, targetId, targetType, out hasselectedProfileId);
            if (!hasselectedProfileId)
            {
                Guid none = Guid.Empty;
                if (!none.Equals(selectedProfileId))
                {
                    IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                    CustomProfile customprofile = manager.GetHostProfile(ElementType.CustomProfile, selectedProfileId);
                    // The extra item is skipped when the fetched profile has an empty name.
                    if (!string.IsNullOrEmpty(customprofile.ProfileName))
                    {
                        TALTANORMenuItem itemForDelete = new TALTANORMenuItem();
                        itemForDelete.name = customprofile.ProfileName;
                        itemForDelete.id = itemForDelete.action = TALTANORUtility.GuidToString(selectedProfileId);
                        itemForDelete.selected = true;
                        serverList.Add(itemForDelete);
                    }
                }
            }
            return serverList;
        }

        public static TALTANORMenu InitHostProfileAndModelListCombox(OperatingSystemType osType,
                Guid selectedProfileId, Guid targetId, ElementType targetType)
        {
            // Same option groups as InitHostProfileListCombox under a different id, but with no
            // extra item for an unlisted selection.
            TALTANORMenu serverList = new TALTANORMenu();
            serverList.id = (@"hostprofileandmodellistcombox");
            serverList.name = (@"hostprofileandmodellistcombox");
            serverList.menuitems = GetReferrenceProfileList(osType, selectedProfileId, targetId, targetType);
            return serverList;
        }

        private static TALTANORMenuItem[] GetReferrenceProfileList(
            OperatingSystemType osType, Guid selectedProfileId, Guid targetId,
            ElementType targetType)
        {
            // Convenience overload that discards the matched-selection flag.
            bool hasselectedProfileId = false;
            return GetReferrenceProfileList(osType,selectedProfileId,targetId,targetType,out hasselectedProfileId);
        }


        private static TALTANORMenuItem[] GetReferrenceProfileList(
            OperatingSystemType osType, Guid selectedProfileId, Guid targetId,
            ElementType targetType, out bool hasSelectedProfileId)
        {
            // Always returns exactly two option groups, shared at index 0 and private at index 1,
            // even when both are empty.
            TALTANORMenuItem[] itemList = new TALTANORMenuItem[2];
            TALTANORMenuItem shareOption = new TALTANORMenuItem();

            shareOption.name = Resources.Messages.Text_Public;
            shareOption.menuItemType = "OptGroup";
            TALTANORMenuItem privateOption = new TALTANORMenuItem();

            privateOption.name = Resources.Messages.Text_Private;
            privateOption.menuItemType = "OptGroup";
            itemList[0] = shareOption;
            itemList[1] = privateOption;
            hasSelectedProfileId = false;

            IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            CustomProfile[] profileList = manager.EnumerateReferenceHostProfile(targetId, targetType);
            foreach (CustomProfile profile in profileList)
            {
                // A profile is listed when its OS type contains every bit of osType, so an osType
                // with no bits set lists every profile. A WindowsServer request, for example, also
                // matches a type that has those bits plus others.
                if ((profile.OsCustomSetting.OperatingSystemType & osType) == osType)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = profile.ProfileName;
                    item.id = item.action = TALTANORUtility.GuidToString(profile.Identifier);
                    if (selectedProfileId == profile.Identifier)
                    {
                        item.selected = true;
                        hasSelectedProfileId = true;
                    }
                    // Profiles whose pool type is neither Dedicated nor Shared are matched but
                    // placed in no group, so they do not appear.
                    switch (profile.OsCustomSetting.ResourcePoolType)
                    {
                        case ResourcePoolType.Dedicated:
                            privateOption.Add(item);
                            break;
                        case ResourcePoolType.Shared:
                            shareOption.Add(item);
                            break;
                    }
                }
            }
            return itemList;
        }
        #endregion

        #region 抽出OSType情報

        /// <summary>
        /// Offers only WindowsServer, Linux and WindowsClient, in the order Enum.GetValues returns
        /// them, which is ascending by underlying value.
        /// </summary>
        public static TALTANORMenu initOSTypeComboxinResourceView(OperatingSystemType osType)
        {
            TALTANORMenu osTypeMenu = new TALTANORMenu();
            osTypeMenu.id = (@"ostypelistcombox");
            osTypeMenu.name = (@"ostypelistcombox");
            // each OS type once (aliases of other versions share a value; All holds every bit)
            Array valueArray = Enum.GetValues(typeof(OperatingSystemType)).Cast<OperatingSystemType>().Distinct().ToArray();
            for (int i = 0; i < valueArray.Length; i++)
            {
                OperatingSystemType temp = (OperatingSystemType)valueArray.GetValue(i);
                if (temp == OperatingSystemType.WindowsServer
                    || temp == OperatingSystemType.Linux
                    || temp == OperatingSystemType.WindowsClient)
                {
                    TALTANORMenuItem itemOS = new TALTANORMenuItem();
                    // An item is selected when all of osType's bits lie within its value, so an
                    // osType with no bits set selects all three items.
                    if ((temp & osType) == osType)
                    {
                        itemOS.selected = true;
                    }
                    // The id and action use ModelUtility's string form of the type, while the
                    // label comes from TALTANORUtility.
                    string strTemp = ModelUtility.ConvertOsTypeToString(temp);
                    itemOS.id = strTemp;
                    itemOS.action = strTemp;
                    itemOS.name = TALTANORUtility.GetStringOperatingSystemType(temp);
                    osTypeMenu.Add(itemOS);
                }
            }
            return osTypeMenu;
        }
        public static TALTANORMenu initOSTypeComboxinOperatingView(OperatingSystemType osType, ServerGroupType machineType)
        {
            TALTANORMenu osTypeMenu = new TALTANORMenu();
            osTypeMenu.id = (@"ostypelistcombox");
            osTypeMenu.name = (@"ostypelistcombox");
            // When CheckVPCC is true and the machine type is VM, only the Windows client entry is
            // offered, with no selected flag. The VMServer case below offers the server and Linux
            // entries.
            if (TALTANORUtility.CheckVPCC() && machineType == ServerGroupType.VM)
            {
                TALTANORMenuItem clientitem = new TALTANORMenuItem();
                string clientString = ModelUtility.ConvertOsTypeToString(OperatingSystemType.WindowsClient);
                clientitem.id = clientString;
                clientitem.action = clientString;
                clientitem.name = TALTANORUtility.GetStringOperatingSystemType(OperatingSystemType.WindowsClient);
                osTypeMenu.Add(clientitem);
                return osTypeMenu;
            }
            else if (TALTANORUtility.CheckVPCC() && machineType == ServerGroupType.VMServer)
            {
                TALTANORMenuItem serveritem = new TALTANORMenuItem();
                string serverString = ModelUtility.ConvertOsTypeToString(OperatingSystemType.WindowsServer);
                serveritem.id = serverString;
                serveritem.action = serverString;
                serveritem.name = TALTANORUtility.GetStringOperatingSystemType(OperatingSystemType.WindowsServer);
                // These two entries are selected by exact equality, not by the bit test used in
                // the general branch.
                if (osType == OperatingSystemType.WindowsServer)
                {
                    serveritem.selected = true;
                }
                osTypeMenu.Add(serveritem);
                TALTANORMenuItem linuxitem = new TALTANORMenuItem();
                string linuxString = ModelUtility.ConvertOsTypeToString(OperatingSystemType.Linux);
                linuxitem.id = linuxString;
                linuxitem.action = linuxString;
                linuxitem.name = TALTANORUtility.GetStringOperatingSystemType(OperatingSystemType.Linux);
                if (osType == OperatingSystemType.Linux)
                {
                    linuxitem.selected = true;
                }
                osTypeMenu.Add(linuxitem);
                return osTypeMenu;
            }
            else
            {
            // each OS type once (aliases of other versions share a value; All holds every bit)
            Array valueArray = Enum.GetValues(typeof(OperatingSystemType)).Cast<OperatingSystemType>().Distinct().ToArray();
            // All other cases list the same three types, with the same bit-test selection as
            // initOSTypeComboxinResourceView.
            for (int i = 0; i < valueArray.Length; i++)
            {
                OperatingSystemType temp = (OperatingSystemType)valueArray.GetValue(i);
                if (temp == OperatingSystemType.WindowsServer
                    || temp == OperatingSystemType.Linux
                    || temp == OperatingSystemType.WindowsClient)
                {
                    TALTANORMenuItem itemOS = new TALTANORMenuItem();
                    if ((temp & osType) == osType)
                    {
                        itemOS.selected = true;
                    }
                    string strTemp = ModelUtility.ConvertOsTypeToString(temp);
                    itemOS.id = strTemp;
                    itemOS.action = strTemp;
                    itemOS.name = TALTANORUtility.GetStringOperatingSystemType(temp);
                    osTypeMenu.Add(itemOS);
                }
            }
            return osTypeMenu;
            }
        }
        #endregion
        #region 抽出TimeZone情報
        /// <summary>
        /// Lists every non-null zone from ModelUtility.EnumTimeZones. An item is selected only when
        /// the string form of its code equals timezoneCode exactly, so a null or empty code selects
        /// nothing.
        /// </summary>
        public static TALTANORMenu initTimeZoneCombox(string timezoneCode)
        {
            TimeZoneInformation[] timezones = ModelUtility.EnumTimeZones();
            TALTANORMenu timeZoneMenu = new TALTANORMenu();
            timeZoneMenu.id = (@"timezonelistcombox");
            timeZoneMenu.name = (@"timezonelistcombox");
            if (timezones != null && timezones.Length > 0)
            {
                foreach (TimeZoneInformation timezone in timezones)
                {
                    if (timezone != null)
                    {
                        TALTANORMenuItem itemOS = new TALTANORMenuItem();
                        if (!string.IsNullOrEmpty(timezoneCode))
                        {
                            if (timezone.TimeZoneCode.ToString().Equals(timezoneCode))
                            {
                                itemOS.selected = true;
                            }
                        }
                        itemOS.action = timezone.TimeZoneCode.ToString();
                        itemOS.name = timezone.Display;
                        // Item ids are the combobox id followed by the zone code; the action is
                        // the code alone.
                        itemOS.id = timeZoneMenu.id + timezone.TimeZoneCode.ToString();
                        timeZoneMenu.Add(itemOS);
                    }
                }
            }
            return timeZoneMenu;
        }
        #endregion
        #region 抽出OSName情報
        /// <summary>
        /// Builds the OS-name menu. A zero OS type means no type is chosen yet, and a nonzero type
        /// lists only that type's names. An item is selected only when oscode is positive and equal
        /// to its code.
        /// </summary>
        public static TALTANORMenu initOSNameByType(OperatingSystemType osType, int oscode)
        {
            IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            if ((int)osType == 0)
            {
                OsNameInformation[] WindowsClientInfo = manager.EnumerateOsNameInformation(OperatingSystemType.WindowsClient);
                // Under CheckVPCC a type-less request offers only the Windows client names, as a
                // flat menu.
                if (TALTANORUtility.CheckVPCC())
                {
                    TALTANORMenu tempWindownServerMenu = CreateOSMemu(WindowsClientInfo, oscode);
                    return tempWindownServerMenu;
                }
                OsNameInformation[] WindowsServerInfo = manager.EnumerateOsNameInformation(OperatingSystemType.WindowsServer);
                OsNameInformation[] LinuxInfo = manager.EnumerateOsNameInformation(OperatingSystemType.Linux);
                TALTANORMenu windowServerMenu = new TALTANORMenu();
                windowServerMenu.id = (@"osnamelist");
                windowServerMenu.name = (@"osnamelist");
                //create first default item as none
                TALTANORMenuItem itemDefault = new TALTANORMenuItem();
                itemDefault.id = "0";
                itemDefault.action = "0";
                itemDefault.name = string.Empty;
                windowServerMenu.Add(itemDefault);
                TALTANORMenuItem WindowsServerMenu = new TALTANORMenuItem();
                WindowsServerMenu.name = Resources.Messages.Text_OSType_WindowsServer;
                WindowsServerMenu.menuItemType = "OptGroup";
                windowServerMenu.Add(CreateOSMenuItem(WindowsServerMenu, WindowsServerInfo, oscode));

                TALTANORMenuItem LinuxMenu = new TALTANORMenuItem();
                LinuxMenu.name = Resources.Messages.Text_OSType_Linux;
                LinuxMenu.menuItemType = "OptGroup";
                windowServerMenu.Add(CreateOSMenuItem(LinuxMenu, LinuxInfo, oscode));

                TALTANORMenuItem tempClientMenu = new TALTANORMenuItem();
                tempClientMenu.name = Resources.Messages.Text_OSType_WindowsClient;
                tempClientMenu.menuItemType = "OptGroup";
                windowServerMenu.Add(CreateOSMenuItem(tempClientMenu, WindowsClientInfo, oscode));
                return windowServerMenu;
            }
            else
            {
                // For a chosen type the names come straight from EnumerateOsNameInformation for
                // that type.
                OsNameInformation[] osNameinfor = manager.EnumerateOsNameInformation(osType);
                TALTANORMenu osTypeMenu = CreateOSMemu(osNameinfor, oscode);
                return osTypeMenu;
            }
        }
        /// <summary>
        /// Maps a localized OS-type label back to its enum value by exact, case-sensitive equality;
        /// unknown, null or empty text gives None. The tests are independent ifs, so if two labels
        /// had the same text, the last matching test would decide.
        /// </summary>
        public static OperatingSystemType ConvertStringToOSType(string stype)
        {
            OperatingSystemType osType = OperatingSystemType.None;
            if (!string.IsNullOrEmpty(stype))
            {
                if (stype.Equals(Resources.Messages.Text_OSType_WindowsClient))
                {
                    osType = OperatingSystemType.WindowsClient;
                }
                if (stype.Equals(Resources.Messages.Text_OSType_WindowsServer))
                {
                    osType = OperatingSystemType.WindowsServer;
                }
                if (stype.Equals(Resources.Messages.Text_OSType_Linux))
                {
                    osType = OperatingSystemType.Linux;
                }
                if (stype.Equals(Resources.Messages.Text_OSType_LinuxIpf))
                {
                    osType = OperatingSystemType.LinuxIpf;
                }
                if (stype.Equals(Resources.Messages.Text_OSType_WindowsIpf))
                {
                    osType = OperatingSystemType.WindowsIpf;
                }
                if (stype.Equals(Resources.Messages.Text_OSType_Hpux))
                {
                    osType = OperatingSystemType.Hpux;
                }
            }
            return osType;
        }

        /// <summary>
        /// Builds a flat name list. Unlike CreateOSMenuItem, it keeps entries whose name is empty.
        /// An oscode of 0 or less selects nothing.
        /// </summary>
        public static TALTANORMenu CreateOSMemu(OsNameInformation[] osnameinfor, int oscode)
        {
            TALTANORMenu oSMenu = new TALTANORMenu();
            oSMenu.id = (@"osnamelist");
            oSMenu.name = (@"osnamelist");
            if (osnameinfor != null)
            {
                foreach (OsNameInformation os in osnameinfor)
                {
                    TALTANORMenuItem itemOSName = new TALTANORMenuItem();
                    itemOSName.id = os.OsNameCode.ToString();
                    itemOSName.name = os.OsName;
                    itemOSName.action = os.OsNameCode.ToString();
                    if ( oscode>0 && oscode == os.OsNameCode)
                    {
                        itemOSName.selected = true;
                    }
                    oSMenu.Add(itemOSName);
                }
            }
            return oSMenu;
        }

        /// <summary>
        /// Adds the named entries to the given group item and returns that same item, so the call
        /// can be passed straight to a menu's Add. Entries with an empty name are skipped.
        /// </summary>
        public static TALTANORMenuItem CreateOSMenuItem(TALTANORMenuItem menu, OsNameInformation[] osnameinfor, int oscode)
        {
            if (osnameinfor != null)
            {
                foreach (OsNameInformation os in osnameinfor)
                {
                    if (!string.IsNullOrEmpty(os.OsName))
                    {
                        TALTANORMenuItem itemOSName = new TALTANORMenuItem();
                        itemOSName.id = os.OsNameCode.ToString();
                        itemOSName.name = os.OsName;
                        itemOSName.action = os.OsNameCode.ToString();
                        if (oscode > 0 && oscode == os.OsNameCode)
                        {
                            itemOSName.selected = true;
                        }
                        menu.Add(itemOSName);
                    }
                }
            }
            return menu;
        }
        #endregion

        #region 抽出システム共通管理-環境設定情報

        #region システム共通管理-環境設定情報取得
        /// <summary>
        /// システム共通管理-環境設定情報取得
        /// </summary>
        /// <returns>システム共通管理-環境設定情報</returns>
        public static string GetCurrentTimeZoneCode()
        {
            // Looks up "DefaultTimeZoneCode" in the environment settings; a missing map or key
            // gives an empty string.
            IEnvironmentSettingManager manager = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
            Dictionary<string, string> envionmentProfile = manager.EnumerateEnvironmentSettings();
            if (envionmentProfile != null && envionmentProfile.ContainsKey("DefaultTimeZoneCode"))
            {
                return envionmentProfile["DefaultTimeZoneCode"];
            }
            return string.Empty;
        }
        #endregion
        #endregion

        #region 抽出SysPrep情報
        /// <summary>
        /// Always starts with a "not set" item whose action is empty and whose id is not assigned.
        /// Each path from EnumerateSysPrepFilePath follows, used as action, id and name at once.
        /// Selection is an exact string match against sysprep, so a null or empty value leaves the
        /// "not set" entry unselected as well.
        /// </summary>
        public static TALTANORMenu initSysPrepCombox(string sysprep, ElementType type, Guid targetId)
        {
            TALTANORMenu syspreplistcombox = new TALTANORMenu();
            syspreplistcombox.id = (@"syspreplistcombox");
            syspreplistcombox.name = (@"syspreplistcombox");
            TALTANORMenuItem syspreplistNone = new TALTANORMenuItem();
            syspreplistNone.action = "";
            syspreplistNone.name = Resources.Messages.Text_Not_Setting;
            syspreplistcombox.Add(syspreplistNone);
            IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

            string[] syspreps = manager.EnumerateSysPrepFilePath(type, targetId);
            foreach (string temp in syspreps)
            {
                TALTANORMenuItem itemSysPrep = new TALTANORMenuItem();
                if(!string.IsNullOrEmpty(sysprep) && sysprep == temp)
                {
                    itemSysPrep.selected = true;
                }
                itemSysPrep.action = itemSysPrep.id = itemSysPrep.name = temp;
                syspreplistcombox.Add(itemSysPrep);
            }
            return syspreplistcombox;
        }
        #endregion

        /// <summary>
        /// 定義元の表示文字列を取得するメソッド
        /// </summary>
        /// <param name="source">定義元</param>
        /// <returns>定義元の表示文字列</returns>
        private static string GetDefinationSourceText(ProfileSource source)
        {
            // Scenario is shown with the template label, and any value not listed gives an empty
            // string. GetProfileSourceEnum maps back only the host, model and group labels.
            string sourceText = string.Empty;
            switch (source)
            {
                case ProfileSource.Host:
                    sourceText = Resources.Messages.Text_Host;
                    break;
                case ProfileSource.Model:
                    sourceText = Resources.Messages.Text_Model;
                    break;
                case ProfileSource.Group:
                    sourceText = Resources.Messages.Text_Group;
                    break;
                case ProfileSource.Scenario:
                    sourceText = Resources.Messages.Text_Template;
                    break;
                case ProfileSource.NamedHostProfile:
                    sourceText = Resources.Messages.Text_Named_Profile;
                    break;
                default:
                    sourceText = string.Empty;
                    break;
            }
            return sourceText;
        }

        #region OS profile情報設定関数
        #region OS profile情報更新
        /// <summary>
        /// host profileを更新するメソッド
        /// </summary>
        /// <param name="type">host profileのタイプ</param>
        /// <param name="targetId">host profileのID</param>
        /// <param name="profileId">host profileのprofile ID</param>
        /// <returns>result</returns>
        public static CustomProfile SetHostProfile(ElementType type, Guid targetId, Guid profileId,bool isClearLicense)
        {
            // Records which passwords the form changed. It is filled only on the direct-setting
            // path, so saving a reference to a named profile sends an empty map.
            Dictionary<string, bool> updatepasswords = new Dictionary<string, bool>();

            var manager
                = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

            CustomProfile profile = null;
            // On the named path, the named profile itself is loaded, marked as a reference with
            // its own id as Name, and saved onto the target under type and targetId. No posted
            // section fields are read on this path.
            if (profileId != Guid.Empty)//非公開プライベートホストプロファイルを参照する場合
            {
                profile = manager.GetHostProfile(ElementType.CustomProfile, profileId);
                if (null != profile && null != profile.OsCustomSetting)
                {
                    profile.OsCustomSetting.NamedFlag = true;
                    profile.OsCustomSetting.Name = TALTANORUtility.GuidToString(profileId);
                }
            }
            else//指定のホストに直接設定する場合
            {
                // UpdateBaseInfo must run first, because it sets the OS type that the section
                // updaters read to choose between the Windows and Linux field sets.
                profile = manager.GetHostProfile(type, targetId);
                UpdateBaseInfo(profile);
                UpdateHostProfileSetting(profile, updatepasswords);
            }
            // clear license info
            if (isClearLicense && profile.OrganizedDefinition != null)
            {
                profile.OrganizedDefinition.ProductId = string.Empty;
            }
            return manager.SetHostProfile(type, targetId, profile, updatepasswords);
        }
        /// <summary>
        /// 更新基本信息
        /// </summary>
        /// <param name="profile">更新的 Host Profile</param>
        public static void UpdateBaseInfo(CustomProfile profile)
        {
            // Guarantees an OS setting object exists so that the assignments below have a target.
            if (profile.OsCustomSetting == null)
            {
                profile.OsCustomSetting = new OsCustomSetting();
            }
            // Keeping a named reference needs both the reference checkbox and a non-empty
            // selection. Otherwise the OS setting is replaced by a fresh object, which drops any
            // earlier reference name and values.
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["referenceprofile-checkbox"])
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["hostprofilelistcombox"]))
            {
                profile.OsCustomSetting.NamedFlag = true;
                profile.OsCustomSetting.Name = System.Web.HttpContext.Current.Request["hostprofilelistcombox"];
            }
            else
            {
                profile.OsCustomSetting.ProfileName = "";
                profile.OsCustomSetting = new OsCustomSetting();
            }
            // The OS type is applied last so that it lands on whichever object the branch above
            // left in place; the "ostype" field is parsed by ConvertStringToEnum.
            OperatingSystemType osType
                = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(
                    typeof(OperatingSystemType)
                    , System.Web.HttpContext.Current.Request["ostype"]);
            profile.OsCustomSetting.OperatingSystemType = osType;
        }
        /// <summary>
        /// HostProfile 関連定義の設定
        /// </summary>
        public static void UpdateHostProfileSetting(CustomProfile profile,
            Dictionary<string, bool> updatePasswords)
        {
            // The order matters. UpdateOSSetting may replace OsCustomSetting but copies its
            // OperatingSystemType, which UpdateDNSSetting then reads to pick the Windows or Linux
            // fields.
            UpdateOSSetting(profile, updatePasswords);

            UpdateDNSSetting(profile);

            UpdateExtendSetting(profile);

            UpdateServiceSetting(profile);
        }

        #region OS設定と関連ページ情報の更新関数
        /// <summary>
        /// OS設定情報の更新
        /// </summary>
        private static void UpdateOSSetting(CustomProfile profile, Dictionary<string, bool> updatePasswords)
        {
            // With the OS checkbox on, the section is rebuilt from posted fields into new objects
            // rather than edited in place, so anything not posted is reset. Every path adds the
            // DomainPassword key exactly once, because Dictionary.Add rejects a duplicate and
            // SetHostProfile passes in a fresh dictionary.
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["ossetting-checkbox"]))
            {

                OsCustomSetting osCustomSetting = new OsCustomSetting();
                OrganizedDefinition CustomInfo = new OrganizedDefinition();
                OsCustomDefinition CustomDefinition = new OsCustomDefinition();

                // This is the same Windows-style test as in initOSSetting: none of the Linux, Hpux
                // or LinuxIpf flags is fully present.
                if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Linux) != OperatingSystemType.Linux
                    && (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Hpux) != OperatingSystemType.Hpux
                    && (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.LinuxIpf) != OperatingSystemType.LinuxIpf)
                {
                    osCustomSetting.OperatingSystemType = profile.OsCustomSetting.OperatingSystemType;
                    // Each rebuilt object takes its Source from the "hostprofilesource" label,
                    // which GetProfileSourceEnum turns back into an enum.
                    osCustomSetting.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    osCustomSetting.OperatingSystemNameCode = TALTANORUtility.ParseStringToInt(System.Web.HttpContext.Current.Request["osnamelist"]);
                    osCustomSetting.AnsFilePath = System.Web.HttpContext.Current.Request["syspreplistcombox"];
                    profile.OsCustomSetting = osCustomSetting;

                    CustomInfo.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    CustomInfo.Owner = System.Web.HttpContext.Current.Request["owner"];
                    CustomInfo.Organization = System.Web.HttpContext.Current.Request["organization"];
                    CustomInfo.TimezoneCustomCode = System.Web.HttpContext.Current.Request["timezonelistcombox"];
                    CustomInfo.ProductId = System.Web.HttpContext.Current.Request["productkey"];
                    // The license mode is assigned only for server or IPF types; for other Windows
                    // types it is left unassigned on the new object.
                    if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer ||
                           (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
                    {
                        // Any licensemode value other than "perserver", including a missing one,
                        // selects PerSeat; a connection limit is parsed only for per-server.
                        if ("perserver".Equals(System.Web.HttpContext.Current.Request["licensemode"]))
                        {
                            CustomInfo.LicenseMode = LicenseMode.PerServer;
                            CustomInfo.MaxConnection = TALTANORUtility.ParseStringToInt(System.Web.HttpContext.Current.Request["connectnumber"]);
                        }
                        else
                        {
                            CustomInfo.LicenseMode = LicenseMode.PerSeat;
                        }
                    }
                    profile.OrganizedDefinition = CustomInfo;

                    CustomDefinition.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    // For a workgroup, the domain account and password are set to empty strings,
                    // and the workgroup name goes into NetworkName.
                    if ("workgroup".Equals(System.Web.HttpContext.Current.Request["workgroupsetting"]))
                    {
                        CustomDefinition.DomainType = DomainType.WorkGroup;
                        CustomDefinition.NetworkName = System.Web.HttpContext.Current.Request["workgroupname"];
                        CustomDefinition.DomainAccount = string.Empty;
                        CustomDefinition.DomainPassword = string.Empty;
                    }
                    else
                    {
                        CustomDefinition.DomainType = DomainType.Domain;
                        CustomDefinition.NetworkName = System.Web.HttpContext.Current.Request["domainname"];
                        CustomDefinition.DomainAccount = System.Web.HttpContext.Current.Request["domainaccount"];
                        // A new domain password is taken only when the update checkbox is ticked,
                        // and the DomainPassword flag tells the manager whether the definition
                        // carries a new value. With the box unticked, the new definition has no
                        // password and the flag is false.
                        if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["updatedomainpassword-checkbox"]))
                        {
                            updatePasswords.Add("DomainPassword", true);
                            CustomDefinition.DomainPassword = System.Web.HttpContext.Current.Request["domainpassword"];
                        }
                        else
                        {
                            updatePasswords.Add("DomainPassword", false);
                        }
                    }
                    profile.OsCustomDefinition = CustomDefinition;
                }
                else
                {
                    // The Linux-type path keeps only the OS type, name code, license text and
                    // domain suffix; no SysPrep path is assigned.
                    osCustomSetting.OperatingSystemType = profile.OsCustomSetting.OperatingSystemType;
                    osCustomSetting.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    osCustomSetting.OperatingSystemNameCode = TALTANORUtility.ParseStringToInt(System.Web.HttpContext.Current.Request["osnamelist"]);

                    CustomInfo.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    CustomInfo.ProductId = System.Web.HttpContext.Current.Request["license"];

                    CustomDefinition.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]); ;
                    CustomDefinition.DomainSuffix = System.Web.HttpContext.Current.Request["domainsuffix"];
                    profile.OsCustomSetting = osCustomSetting;
                    profile.OrganizedDefinition = CustomInfo;
                    profile.OsCustomDefinition = CustomDefinition;

                    // No domain password exists on this path, so the flag is false. After either
                    // branch, the account list is rebuilt entirely from the posted
                    // accountSettingsArray.
                    updatePasswords.Add("DomainPassword", false);
                }
                //ローカルアカウントの設定応答
                profile.AccountProfiles = 
                    SetAccountInformation(
                    new List<AccountProfile>(profile.AccountProfiles).ToArray(),GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]));
            }
            else
            {
                // With the checkbox off, the definitions and accounts are dropped and the name
                // code zeroed, but the OS type stays for the later DNS step.
                profile.OsCustomDefinition = null;
                profile.OrganizedDefinition = null;
                profile.AccountProfiles = null;
                profile.OsCustomSetting.OperatingSystemNameCode = 0;
                updatePasswords.Add("DomainPassword", false);
            }
        }

        /// <summary>
        /// Builds the account list only from the posted accountSettingsArray; the accounts argument
        /// is overwritten, so a missing field yields an empty array. The field is a comma-separated
        /// list of entries, each split on '|' and read at indexes 0 to 7, so every non-empty entry
        /// needs at least eight fields. Splitting happens before URL-decoding, so commas and pipes
        /// inside values must arrive percent-encoded.
        /// </summary>
        public static AccountProfile[] SetAccountInformation(AccountProfile[] accounts,ProfileSource profileSource)
        {
            List<AccountProfile> profileinfo = new List<AccountProfile>();
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["accountSettingsArray"]))
            {
                string[] accountSettingsArray = System.Web.HttpContext.Current.Request["accountSettingsArray"].Split(',');
                if (accountSettingsArray != null && accountSettingsArray.Length > 0)
                {
                    for (int i = 0; i < accountSettingsArray.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(accountSettingsArray[i]))
                        {
                            string[] accountinfo = accountSettingsArray[i].Split('|');
                            AccountProfile profile = new AccountProfile();
                            profile.Source = profileSource;
                            // '+' is rewritten to %2b before UrlDecode, which would otherwise turn
                            // it into a space, so "a+b" stays "a+b" while "a%40b" becomes "a@b".
                            profile.Name = System.Web.HttpUtility.UrlDecode(accountinfo[0].Replace("+", "%2b"));
                            if (!string.IsNullOrEmpty(accountinfo[1]))
                            {
                                profile.Password = System.Web.HttpUtility.UrlDecode(accountinfo[1].Replace("+", "%2b"));
                            }
                            // Field 3 equal to "builtin" makes a built-in administrator with no
                            // groups. Any other value makes an Operator whose groups come from
                            // field 2, or an empty string.
                            if (!string.IsNullOrEmpty(accountinfo[3]) && accountinfo[3] == "builtin")
                            {
                                profile.Builtin = true;
                                profile.RoleType = AccountRoleType.Administrator;
                                profile.GroupNames = null;
                            }
                            else
                            {
                                profile.Builtin = false;
                                profile.RoleType = AccountRoleType.Operator;
                                if (!string.IsNullOrEmpty(accountinfo[2]))
                                {
                                    profile.GroupNames = System.Web.HttpUtility.UrlDecode(accountinfo[2].Replace("+", "%2b"));
                                }
                                else
                                {
                                    profile.GroupNames = "";
                                }
                            }
                            // Fields 4 and 5 add the Controller and WSMan bits when equal to
                            // "true", matching the controller|wsman pair that column 4 of the
                            // table writes.
                            if (accountinfo[4] == "true")
                            {
                                profile.RoleType = profile.RoleType | AccountRoleType.Controller;
                            }
                            if (accountinfo[5] == "true")
                            {
                                profile.RoleType = profile.RoleType | AccountRoleType.WSMan;
                            }
                            // The password is set from field 1 whenever that field is non-empty;
                            // fields 7 and 6 only decide PasswordIsPlainText, which is true when
                            // either equals "true". For example,
                            // "Administrator|p%40ss||builtin|true|false|false|false" gives a
                            // built-in account with Administrator and Controller roles, password
                            // "p@ss", and PasswordIsPlainText false.
                            if (accountinfo[7] == "true")
                            {
                                if (!string.IsNullOrEmpty(accountinfo[1]))
                                {
                                    profile.Password = System.Web.HttpUtility.UrlDecode(accountinfo[1].Replace("+", "%2b"));
                                }
                                profile.PasswordIsPlainText = true;
                            }
                            else if (accountinfo[6] == "true")
                            {
                                profile.PasswordIsPlainText = true;
                                if (!string.IsNullOrEmpty(accountinfo[1]))
                                {
                                    profile.Password = System.Web.HttpUtility.UrlDecode(accountinfo[1].Replace("+", "%2b"));
                                }
                            }
                            else
                            {
                                profile.PasswordIsPlainText = false;
                            }
                            profileinfo.Add(profile);
                        }
                    }
                }
            }
            accounts = profileinfo.ToArray();
            return accounts;
        }

        /// <summary>
        /// Merges the posted name servers into the profile's existing network definitions, matching
        /// on NIC number, name-server type and IP version, and writes the result back into the same
        /// collection.
        /// </summary>
        public static void UpdateDNSSetting(CustomProfile profile)
        {
            //ネットワーク設定編集
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["dns-wins-checkbox"]))
            {
                // The existing definitions are copied into a list so that entries can be removed
                // and appended during the merge.
                List<NetworkCustomDefinition> resultDefs = null;
                if (null != profile.NetworkCustomDefinitions)
                {
                    resultDefs = new List<NetworkCustomDefinition>(profile.NetworkCustomDefinitions);
                }
                else
                {
                    resultDefs = new List<NetworkCustomDefinition>();
                }
                List<NetworkCustomDefinition> dnsDefs = GetDNSSettingInfo(profile.OsCustomSetting.OperatingSystemType);

                // A matched existing entry is updated in place, and the posted entry is removed so
                // it cannot match twice. An unmatched existing entry is removed, with i-- so that
                // the element shifted into slot i is not skipped. For example, existing {NIC1 DNS
                // v4, NIC2 WINS} with posted {NIC1 DNS v4, NIC1 DNS v6} leaves NIC1 v4 updated,
                // NIC2 WINS removed and NIC1 v6 appended.
                for (int i = 0; i < resultDefs.Count; i++)
                {
                    bool defflag=false;
                    for (int j = 0; j < dnsDefs.Count; j++)
                    {
                        if (resultDefs[i].NicNumber == dnsDefs[j].NicNumber
                            && resultDefs[i].NameServerType == dnsDefs[j].NameServerType
                            && resultDefs[i].IpVersion == dnsDefs[j].IpVersion)
                        {
                            resultDefs[i].Source = dnsDefs[j].Source;
                            resultDefs[i].PrimaryIpAddress = dnsDefs[j].PrimaryIpAddress;
                            resultDefs[i].SecondaryIpAddress = dnsDefs[j].SecondaryIpAddress;
                            resultDefs[i].TertiaryIpAddress = dnsDefs[j].TertiaryIpAddress;
                            dnsDefs.RemoveAt(j);
                            //見つかったらループ終了
                            defflag = true;
                            break;
                        }
                    }
                    //見つからなかったら
                    if (!defflag)
                    {
                        //削除する
                        resultDefs.RemoveAt(i);
                        i--;
                    }
                }
                //追加
                if (dnsDefs.Count > 0)
                {
                    // Posted entries that matched nothing are new and are appended after the kept
                    // ones.
                    resultDefs.AddRange(dnsDefs);
                }
                if (resultDefs.Count > 0)
                {
                    // The profile's collection is cleared and refilled rather than replaced; both
                    // branches clear it, so an empty merge leaves no definitions.
                    profile.NetworkCustomDefinitions.Clear();
                    foreach (var item in resultDefs) profile.NetworkCustomDefinitions.Add(item);
                }
                else
                {
                    profile.NetworkCustomDefinitions.Clear();
                }
            }
            else
            {
                // With the DNS/WINS checkbox off, all network definitions are removed.
                profile.NetworkCustomDefinitions.Clear();
            }
        }

        /// <summary>
        /// DNS wins情報を取得するメソッド
        /// </summary>
        /// <returns>DNS wins情報</returns>
        private static List<NetworkCustomDefinition> GetDNSSettingInfo(OperatingSystemType osType)
        {
            List<NetworkCustomDefinition> definitionsList 
                = new List<NetworkCustomDefinition>();
            // Matches osType exactly; any value not listed returns an empty list, which makes
            // UpdateDNSSetting remove every stored definition.
            switch (osType)
            {
                case OperatingSystemType.WindowsServer:
                case OperatingSystemType.WindowsClient:
                case OperatingSystemType.WindowsIpf:
                    string[] dnslinearray = null;
                    int dnslinelength;
                    // nicDefinitions is a comma-separated list of rows. Each row is split on '|'
                    // into NIC number, primary DNS, secondary DNS, primary WINS and secondary
                    // WINS, so every row needs at least five fields.
                    if (System.Web.HttpContext.Current.Request["nicDefinitions"] != null && System.Web.HttpContext.Current.Request["nicDefinitions"] != "")
                    {
                        dnslinearray = System.Web.HttpContext.Current.Request["nicDefinitions"].Split(',');
                        dnslinelength = dnslinearray.Length;
                    }
                    else
                    {
                        dnslinelength = 0;
                    }
                    for (int i = 0; i < dnslinelength; i++)
                    {
                        string[] dnsinfo = dnslinearray[i].Split('|');
                        // A DNS field holds one address, or an IPv4 and an IPv6 address joined by
                        // '_'. A lone address containing ':' is taken as IPv6, and a field with
                        // three or more parts sets nothing. Tertiary addresses are never set on
                        // this path.
                        if (!string.IsNullOrEmpty(dnsinfo[1]) || !string.IsNullOrEmpty(dnsinfo[2]))
                        {
                            NetworkCustomDefinition ipv4DNS = new NetworkCustomDefinition();
                            NetworkCustomDefinition ipv6DNS = new NetworkCustomDefinition();
                            ipv4DNS.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                            ipv6DNS.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                            ipv4DNS.NameServerType = NameServerType.Dns;
                            ipv6DNS.NameServerType = NameServerType.Dns;
                            // The NIC number must parse as an integer; int.Parse throws a
                            // FormatException otherwise.
                            ipv4DNS.NicNumber = int.Parse(dnsinfo[0]);
                            ipv6DNS.NicNumber = int.Parse(dnsinfo[0]);
                            ipv4DNS.IpVersion = IpVersionType.IPv4;
                            ipv6DNS.IpVersion = IpVersionType.IPv6;
                            if (string.IsNullOrEmpty(dnsinfo[1]))
                            {
                                ipv4DNS.PrimaryIpAddress = null;
                                ipv6DNS.PrimaryIpAddress = null;
                            }
                            else
                            {
                                string[] DNS = dnsinfo[1].Split('_');
                                switch (DNS.Length)
                                {
                                    case 1:
                                        if (DNS[0].IndexOf(':') >= 0)
                                        {
                                            ipv4DNS.PrimaryIpAddress = null;
                                            ipv6DNS.PrimaryIpAddress = NetworkUtility.ParseIP(DNS[0]);
                                        }
                                        else
                                        {
                                            ipv4DNS.PrimaryIpAddress = IPAddress.Parse(DNS[0]);
                                            ipv6DNS.PrimaryIpAddress = null;
                                        }
                                        break;
                                    case 2:
                                        ipv4DNS.PrimaryIpAddress = IPAddress.Parse(DNS[0]);
                                        ipv6DNS.PrimaryIpAddress = NetworkUtility.ParseIP(DNS[1]);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            if (string.IsNullOrEmpty(dnsinfo[2]))
                            {
                                ipv4DNS.SecondaryIpAddress = null;
                                ipv6DNS.SecondaryIpAddress = null;
                            }
                            else
                            {
                                string[] DNS = dnsinfo[2].Split('_');
                                switch (DNS.Length)
                                {
                                    case 1:
                                        if (DNS[0].IndexOf(':') >= 0)
                                        {
                                            ipv4DNS.SecondaryIpAddress = null;
                                            ipv6DNS.SecondaryIpAddress = NetworkUtility.ParseIP(DNS[0]);
                                        }
                                        else
                                        {
                                            ipv4DNS.SecondaryIpAddress = IPAddress.Parse(DNS[0]);
                                            ipv6DNS.SecondaryIpAddress = null;
                                        }
                                        break;
                                    case 2:
                                        ipv4DNS.SecondaryIpAddress = IPAddress.Parse(DNS[0]);
                                        ipv6DNS.SecondaryIpAddress = NetworkUtility.ParseIP(DNS[1]);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Separate IPv4 and IPv6 definitions are kept only when they received
                            // at least one address, so a NIC can yield zero, one or two DNS
                            // definitions.
                            if (ipv4DNS.PrimaryIpAddress != null || ipv4DNS.SecondaryIpAddress != null)
                            {
                                definitionsList.Add(ipv4DNS);
                            }
                            if (ipv6DNS.PrimaryIpAddress != null || ipv6DNS.SecondaryIpAddress != null)
                            {
                                definitionsList.Add(ipv6DNS);
                            }
                        }
                        if (!string.IsNullOrEmpty(dnsinfo[3]) || !string.IsNullOrEmpty(dnsinfo[4]))
                        {
                            NetworkCustomDefinition wins = new NetworkCustomDefinition();
                            wins.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                            wins.NameServerType = NameServerType.Wins;
                            wins.NicNumber = int.Parse(dnsinfo[0]);

                            wins.PrimaryIpAddress = !string.IsNullOrEmpty(dnsinfo[3]) ? IPAddress.Parse(dnsinfo[3]) : null;
                            wins.SecondaryIpAddress = !string.IsNullOrEmpty(dnsinfo[4]) ? IPAddress.Parse(dnsinfo[4]) : null;
                            
                            definitionsList.Add(wins);
                        }
                    }
                    break;
                case OperatingSystemType.Linux:
                case OperatingSystemType.Hpux:
                case OperatingSystemType.LinuxIpf:
                    // The Linux layout has no per-NIC rows. The six -linux fields produce at most
                    // one IPv4 and one IPv6 DNS definition, both on NIC 1, mirroring the flat keys
                    // that initNICListTable fills.
                    if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["primarydns-linux"])
                        || !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["seconddns-linux"])
                        || !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["tertiarydns-linux"]))
                    {
                        NetworkCustomDefinition dns = new NetworkCustomDefinition();
                        dns.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                        dns.NameServerType = NameServerType.Dns;
                        dns.NicNumber = 1;
                        dns.IpVersion = IpVersionType.IPv4;

                        dns.PrimaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["primarydns-linux"]) ? IPAddress.Parse(System.Web.HttpContext.Current.Request["primarydns-linux"]) : null;
                        dns.SecondaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["seconddns-linux"]) ? IPAddress.Parse(System.Web.HttpContext.Current.Request["seconddns-linux"]) : null;
                        dns.TertiaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["tertiarydns-linux"]) ? IPAddress.Parse(System.Web.HttpContext.Current.Request["tertiarydns-linux"]) : null;

                        definitionsList.Add(dns);
                    }
                    if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["primarydnsipv6-linux"])
                        || !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["seconddnsipv6-linux"])
                        || !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["tertiarydnsipv6-linux"]))
                    {
                        NetworkCustomDefinition dnsipv6 = new NetworkCustomDefinition();
                        dnsipv6.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                        dnsipv6.NameServerType = NameServerType.Dns;
                        dnsipv6.NicNumber = 1;
                        dnsipv6.IpVersion = IpVersionType.IPv6;

                        dnsipv6.PrimaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["primarydnsipv6-linux"]) ? NetworkUtility.ParseIP(System.Web.HttpContext.Current.Request["primarydnsipv6-linux"]) : null;
                        dnsipv6.SecondaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["seconddnsipv6-linux"]) ? NetworkUtility.ParseIP(System.Web.HttpContext.Current.Request["seconddnsipv6-linux"]) : null;
                        dnsipv6.TertiaryIpAddress = !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["tertiarydnsipv6-linux"]) ? NetworkUtility.ParseIP(System.Web.HttpContext.Current.Request["tertiarydnsipv6-linux"]) : null;

                        definitionsList.Add(dnsipv6);
                    }
                    break;
            }
            return definitionsList;
        }

        /// <summary>
        /// With the checkbox on, the existing command collection is refilled in place with Clear
        /// and Add; with it off, the commands are cleared.
        /// </summary>
        private static void UpdateExtendSetting(CustomProfile profile)
        {
            //extend設定編集
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["extendsetting-checkbox"]))
            {
                List<FirstLogonCommand> commandlist = null;
                commandlist = GetCommandList();
                profile.FirstLogonCommands.Clear();
                    foreach (var item in commandlist) profile.FirstLogonCommands.Add(item);
            }
            else
            {
                profile.FirstLogonCommands.Clear();
            }
        }

        private static List<FirstLogonCommand> GetCommandList()
        {
            List<FirstLogonCommand> commandlist = new List<FirstLogonCommand>();
            string srcstr = System.Web.HttpContext.Current.Request["commandlines"];
            // '+' is rewritten to %2b before UrlDecode so that a literal plus survives instead of
            // turning into a space.
            string commandlines = System.Web.HttpUtility.UrlDecode(srcstr.Replace("+", "%2b"));
            string[] commandsettings;
            if (string.IsNullOrEmpty(commandlines))
            {
                commandsettings = new string[0];
            }
            else
            {
                // Lines are split on '\n', the same separator initExtendSetting joins with.
                commandsettings = commandlines.Split('\n');
            }
            int commandOrder = 0;
            for (int i = 0; i < commandsettings.Length; i++)
            {
                // Blank or whitespace-only lines are skipped and the rest trimmed. OrderNumber
                // counts only the kept lines, starting at 1, so "a\n\n b " yields a as 1 and b as
                // 2.
                if (!string.IsNullOrEmpty(commandsettings[i].Trim()))
                {
                    FirstLogonCommand CommandProfile = new FirstLogonCommand();
                    CommandProfile.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    CommandProfile.OrderNumber = ++commandOrder;
                    CommandProfile.CommandLine = commandsettings[i].Trim();
                    // Every parsed command gets an empty identifier.
                    CommandProfile.Identifier = Guid.Empty;
                    commandlist.Add(CommandProfile);
                }
            }
            return commandlist;
        }

        /// <summary>
        /// Uses the same replace-in-place and clear-when-off rule as UpdateExtendSetting, applied
        /// to the service list.
        /// </summary>
        private static void UpdateServiceSetting(CustomProfile profile)
        {
            //servie設定編集
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["servicesetting-checkbox"]))
            {
                List<OsServiceProfile> servicelist = null;
                servicelist = GetServiceList();
                profile.OsServiceProfiles.Clear();
                    foreach (var item in servicelist) profile.OsServiceProfiles.Add(item);
            }
            else
            {
                profile.OsServiceProfiles.Clear();
            }
        }

        private static List<OsServiceProfile> GetServiceList()
        {
            List<OsServiceProfile> servicelist = new List<OsServiceProfile>();
            string srcstr = System.Web.HttpContext.Current.Request["servicelist"];
            // Parsed like GetCommandList: '+' kept through decoding, one name per non-blank
            // trimmed line, but with no order number.
            string servicelines = System.Web.HttpUtility.UrlDecode(srcstr.Replace("+", "%2b"));
            string[] servicesettings;
            if (string.IsNullOrEmpty(servicelines))
            {
                servicesettings = new string[0];
            }
            else
            {
                servicesettings = servicelines.Split('\n');
            }
            for (int i = 0; i < servicesettings.Length; i++)
            {
                if (!string.IsNullOrEmpty(servicesettings[i].Trim()))
                {
                    OsServiceProfile ServiceProfile = new OsServiceProfile();
                    ServiceProfile.Source = GetProfileSourceEnum(System.Web.HttpContext.Current.Request["hostprofilesource"]);
                    ServiceProfile.Name = servicesettings[i].Trim();
                    servicelist.Add(ServiceProfile);
                }
            }
            return servicelist;
        }
        /// <summary>
        /// Converts a posted source label back by exact equality. Only the host, model and group
        /// labels are recognised; any other text, including the template and named-profile labels
        /// from GetDefinationSourceText, yields Unknown.
        /// </summary>
        private static ProfileSource GetProfileSourceEnum(string source)
        {
            ProfileSource profilesource = ProfileSource.Unknown;
            if (Resources.Messages.Text_Host == source)
            {
                profilesource = ProfileSource.Host;
            }
            else if (Resources.Messages.Text_Model == source)
            {
                profilesource = ProfileSource.Model;
            }
            else if (Resources.Messages.Text_Group == source)
            {
                profilesource = ProfileSource.Group;
            }
            return profilesource;
        }
        #endregion

        #endregion
        #region NICの変換処理
        /// <summary>
        /// changeTableDataFormat
        /// </summary>
        /// <param name="networkCustomDefs"></param>
        public static NICDefinition[] changeTableDataFormat(
            NetworkCustomDefinition[] networkCustomDefs)
        {
            // Groups definitions by NicNumber into one NICDefinition each, combining further
            // definitions of the same NIC through NICDefinition.SetNicDefinition. For example, NIC
            // 2 WINS, NIC 1 DNS v4 and NIC 1 DNS v6 become two rows, one per NIC.
            List<NICDefinition> resultDefList = new List<NICDefinition>();
            Hashtable defMap = new Hashtable();
            //Get NIC Definitions
            foreach(var def in networkCustomDefs)
            {
                // Keys are the boxed NIC numbers, so equal integers find the same entry.
                if (defMap.ContainsKey(def.NicNumber))
                {
                    NICDefinition.SetNicDefinition(
                        defMap[def.NicNumber] as NICDefinition, def);
                }
                else
                {
                    NICDefinition nicDef = new NICDefinition();
                    NICDefinition.SetNicDefinition(nicDef, def);
                    defMap.Add(def.NicNumber, nicDef);
                }
            }
            foreach (NICDefinition def in defMap.Values)
            {
                resultDefList.Add(def);
            }
            // Hashtable enumeration order is unspecified, so the rows are sorted with
            // CompareNICByNicNumber before being returned.
            resultDefList.Sort(new Comparison<NICDefinition>(TALTANORComparison.CompareNICByNicNumber));
            return resultDefList.ToArray(); 
        }
        #endregion
        /// <summary>
        /// Returns the identifiers in the same order as the given definitions; they must stay
        /// parallel to the objects passed to SetObjects.
        /// </summary>
        public static string[] getRowId(NICDefinition[] nicDefinitions)
        {
            List<string> rowids = new List<string>();
            if (nicDefinitions != null && nicDefinitions.Length > 0)
            {
                foreach (NICDefinition n in nicDefinitions)
                {
                    rowids.Add(TALTANORUtility.GuidToString(n.Identifier));
                }
            }
            return rowids.ToArray();
        }

        /// <summary>
        /// Starts with a "not set" item whose action is empty. One item per group from
        /// EnumerateResourceAvailableGroup follows, with TenantId as action and id and the group
        /// name as label. An item is selected when tenantId is non-empty and equal to the group's
        /// TenantId.
        /// </summary>
        public static TALTANORMenu initServerGroupCombox(string tenantId)
        {
            TALTANORMenu serverGroupMenu = new TALTANORMenu();
            serverGroupMenu.id = (@"servergrouplistcombox");
            serverGroupMenu.name = (@"servergrouplistcombox");      
            TALTANORMenuItem syspreplistNone = new TALTANORMenuItem();
            syspreplistNone.action = "";
            syspreplistNone.name = Resources.Messages.Text_Not_Setting;
            serverGroupMenu.Add(syspreplistNone);
            IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

            var servergroups = manager.EnumerateResourceAvailableGroup();
            foreach (var temp in servergroups)
            {
                TALTANORMenuItem itemServerGroup = new TALTANORMenuItem();
                if (!string.IsNullOrEmpty(tenantId) && temp.TenantId== tenantId)
                {
                    itemServerGroup.selected = true;
                }
                itemServerGroup.name = temp.Name;
                itemServerGroup.action = itemServerGroup.id = temp.TenantId;
                serverGroupMenu.Add(itemServerGroup);
            }
            return serverGroupMenu;
        }
    }
    #endregion
}
