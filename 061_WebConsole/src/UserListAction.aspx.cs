/*
 * Handles user-management requests selected by the "action" request parameter and answers each one
 * with a single JSON object. Page_Load dispatches to one handler, which puts its results into the
 * serializerData hashtable under fixed keys; Page_Load then serializes that table and writes it to
 * the response. Most handlers that change data rebuild the affected table view afterwards, save it
 * through SaveDetailTableView and return it. Three nested table models turn user accounts, roles
 * and user groups into cells, and EncodeScriptArgument encodes the tree id that two of them place
 * in script links.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections.Generic;
using log4net;

public partial class Control_User_Action_UserListAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Control_User_Action_UserListAction).Name);

    /// <summary>
    /// Collects every value returned to the client for this request. Keys are added with
    /// Hashtable.Add, which throws ArgumentException on a duplicate key, so each key must be
    /// written at most once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    /// <summary>
    /// page loading
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // An absent or unrecognized action matches no case, so serializerData stays empty and the
        // response is the serialization of an empty table.
        String action = Request["action"];

        switch (action)
        {
            case "delete":
                DeleteUser();
                break;
            case "deleterole":
                DeleteRole();
                break;
            case "show":
                InitList();
                break;
            case "copyrole":
                CopyRole();
                break;
            case "deleteusergroup":
                DeleteUserGroup();
                break;
            case "updateuserstatus":
                UpdateUserStatus();
                break;
            case "getprivilegeinfo":
                GetPrivilegeInfo();
                break;
            case "synchrony":
                SynchronyInformation();
                break;
        }

        // write response to response string
        String responseString = JsonSerializer.GetInstance().ToJson(serializerData);
        // Serialization runs after the switch whichever handler ran, so flags set inside a
        // handler, such as "noAuthority", reach the client together with any table data.
        Response.Write(responseString);
    }

    /// <summary>
    /// When EnumerateRole failed, roleList is null and the view is a bare TALTANORTableView with no
    /// model. That view is still saved under "rolelisttable" and returned under "rolelist", next to
    /// the "noAuthority" flag that GetAllRoleInfo added.
    /// </summary>
    private void GetRoleListInfo()
    {
        Role[] roleList = this.GetAllRoleInfo();
        TALTANORTableView roleListTableView = this.CreateRoleListTableView(roleList);
        TALTANORUtility.SaveDetailTableView(roleListTableView, "rolelisttable");
        serializerData.Add("rolelist", roleListTableView);
    }

    /// <summary>
    /// initialize list
    /// </summary>
    private void InitList()
    {
        //Get nodepath
        TALTANORMenu nodepath = TALTANORUtility.GetNodepath(Request["id"]);
        // Full page initialization adds the node path, user table, role table, both page size
        // combo boxes, the synchrony permission flag, and the user group combo box and table, each
        // under its own key. Because of the duplicate-key rule, this must run only once per
        // request.
        serializerData.Add("nodepath", nodepath);

        // get user list
        GetUserListInfo();

        // get role list
        GetRoleListInfo();

        // create page size combobox of user list
        TALTANORMenu pageSizeComboBoxOfUserList = TALTANORUtility.CreatePageSizeSelectComboBox("userListDisplayCountCombBox", Request["maxrows"],
            "UserManager", "User.UserList.PageSizes");
        // The user, role and user group combo boxes all read the same "maxrows" value, each paired
        // with its own "UserManager" settings key, so one request value applies to all three
        // lists.
        serializerData.Add("userlistcountcombBox", pageSizeComboBoxOfUserList);

        // create page size combobox of role list
        TALTANORMenu pageSizeComboBoxOfRoleList = TALTANORUtility.CreatePageSizeSelectComboBox("roleListDisplayCountCombBox", Request["maxrows"],
            "UserManager", "Role.RoleList.PageSizes");
        serializerData.Add("rolelistcountcombBox", pageSizeComboBoxOfRoleList);

        //check priv for synchrony button
        serializerData.Add("cansynchrony", CheckUserAuthority());

        InitUserGroupListPageSizeComboBox();
        InitUserGroupListTable();
    }

    /// <summary>
    /// get user list info
    /// </summary>
    private void GetUserListInfo()
    {
        // get all userAccount
        UserAccount[] userAccountCollection = GetAllUserAccount();

        // create tableview
        TALTANORTableView tableView = CreateUserListTableView(userAccountCollection);
        // set tableview to session
        TALTANORUtility.SaveDetailTableView(tableView, "userlisttable");

        // set tableview to serializer data
        serializerData.Add("userlist", tableView);
    }

    //判断用户是否拥有操作LDAP服务器权限
    private bool CheckUserAuthority()
    {
        // Asks the group manager whether the LDAPSynchronyOperation privilege is granted; the
        // resulting boolean is returned as "cansynchrony" in the InitList response.
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        return groupManager.CheckOperationAuthority(new PrivilegeKeyword[]{PrivilegeKeyword.LDAPSynchronyOperation});
    }

    /// <summary>
    /// delete a roles
    /// </summary>
    private void DeleteRole()
    {
        // "roleidstring" holds several role ids in one string. It is split and converted to Guids,
        // and all of them go to DeleteRole in a single call.
        String roleIdString = Request["roleidstring"];
        String[] roleIdStringArray = TALTANORUtility.StringSplit(roleIdString);
        Guid[] roleIds = TALTANORUtility.StringArrayToGuidArray(roleIdStringArray);
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // Only a non-null id array deletes and refreshes. Otherwise nothing is added to the
        // response, unlike DeleteUser, which always rebuilds its list.
        if (roleIds != null)
        {
            userManager.DeleteRole(roleIds);

            // get role list
            GetRoleListInfo();
        }
    }

    /// <summary>
    /// copy a role
    /// </summary>
    private void CopyRole()
    {
        String roleIdString = Request["roleidstring"];
        Guid roleId = TALTANORUtility.StringToGuid(roleIdString);
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // An empty Guid from StringToGuid skips both the copy and the refresh. The copy gets the
        // first entry of the browser's accepted languages as its language.
        if (!Guid.Empty.Equals(roleId))
        {
            userManager.CopyRole(roleId, Request.UserLanguages[0]);

            // get role list
            GetRoleListInfo();
        }
    }

    /// <summary>
    /// delete a user
    /// </summary>
    private void DeleteUser()
    {
        // Ids come from "userid", while UpdateUserStatus reads "userids".
        String userIdString = Request["userid"];
        String[] userIdStringArray = TALTANORUtility.StringSplit(userIdString);
        Guid[] userIds = TALTANORUtility.StringArrayToGuidArray(userIdStringArray);
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // The user list is rebuilt after this block even when no ids were parsed, so the response
        // always carries "userlist" unless a delete throws.
        if (userIds != null)
        {
            // Makes one DeleteUserAccount call per id, in request order. If a call throws, the
            // accounts deleted before it stay deleted and the list is not rebuilt.
            for (int i = 0; i < userIds.Length; i++)
            {
                userManager.DeleteUserAccount(userIds[i]);
            }
        }
        // get user list
        GetUserListInfo();
    }

    /// <summary>
    /// Get all useraccount
    /// </summary>
    /// <returns>all useraccount</returns>
    private UserAccount[] GetAllUserAccount()
    {
        List<UserAccount> allUserAccount = new List<UserAccount>();
        // get user manager
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // A null enumeration result leaves the list empty, so the method returns an empty array
        // rather than null and CreateUserListTableView always receives an array.
        UserAccountCollection resultObject = userManager.EnumerateUserAccount();

        // get all useraccount
        if (resultObject != null)
        {
            foreach (UserAccount account in resultObject)
            {
                allUserAccount.Add(account);
            }
        }
        return allUserAccount.ToArray();
    }

    /// <summary>
    /// Create useraccount table
    /// </summary>
    /// <param name="userArray">all userAccount</param>
    /// <returns>useraccount table</returns>
    private TALTANORTableView CreateUserListTableView(UserAccount[] userArray)
    {
        // create tableview
        TALTANORTableView tableView = new TALTANORTableView();
        // Nine columns, matching cases 0 to 8 of userListTableModel. The request's "id" value
        // becomes the tree id embedded in each row's edit link.
        userListTableModel model = new userListTableModel(this.Page.Request["id"], 9);

        // set page model objects
        model.SetObjects(userArray, UserUtility.GetUserRowIds(userArray));

        // Page size comes from "maxrows" together with the "User.UserList.PageSizes" key, the same
        // pair InitList uses for the user list combo box.
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxrows"], "UserManager", "User.UserList.PageSizes");
        tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);

        // sort the table by name
        tableView.tableModel.Sort(0, true);
        return tableView;
    }

    /// <summary>
    /// Row ids use the "N" format, 32 hex digits with no hyphens, while the role edit link in
    /// RoleListTableModel uses the default hyphenated form of the same identifier.
    /// </summary>
    private String[] GetRoleIdArray(Role[] roleArray)
    {
        List<String> roleIdArray = new List<String>();
        if (roleArray != null)
        {
            foreach (Role role in roleArray)
            {
                roleIdArray.Add(role.Identifier.ToString("N"));
            }
        }
        return roleIdArray.ToArray();
    }

    /// <summary>
    /// get privilege info
    /// </summary>
    private void GetPrivilegeInfo()
    {
        // The user id is parsed from "userid". EnumerateUserPrivilege returns privilege tables
        // keyed "system" and "resource", one per tree built below.
        Guid userId = TALTANORUtility.StringToGuid(Request["userid"]);
        TALTANORPrivilegeTree systemPrivilegeTree = null;
        TALTANORPrivilegeTree resourcePrivilegeTree = null;
        Dictionary<String, Dictionary<Privilege, bool>> privlegeCollection = null;
        String language = Request.UserLanguages[0];
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        privlegeCollection = userManager.EnumerateUserPrivilege(userId, language);

        // A missing key falls back to the initial privilege table for that role type, so both
        // trees are always built and both keys are always added. For example, a user with only
        // resource privileges gets a system tree built from
        // EnumerateInitPrivilege(RoleType.ForSystem, language).
        if (privlegeCollection.ContainsKey("system"))
        {
            systemPrivilegeTree = UserUtility.GetChildPrivilegeTree(privlegeCollection["system"]);
        }
        else
        {
            Dictionary<Privilege, Boolean> privilegeTable = userManager.EnumerateInitPrivilege(RoleType.ForSystem, language);
            systemPrivilegeTree = UserUtility.GetChildPrivilegeTree(privilegeTable);
        }

        if (privlegeCollection.ContainsKey("resource"))
        {
            resourcePrivilegeTree = UserUtility.GetChildPrivilegeTree(privlegeCollection["resource"]);
        }
        else
        {
            Dictionary<Privilege, Boolean> privilegeTable = userManager.EnumerateInitPrivilege(RoleType.ForResource, language);
            resourcePrivilegeTree = UserUtility.GetChildPrivilegeTree(privilegeTable);
        }

        serializerData.Add("systemPrivilegeTree", systemPrivilegeTree);
        serializerData.Add("resourcePrivilegeTree", resourcePrivilegeTree);
    }

    /// <summary>
    /// Get all roles Info
    /// </summary>
    /// <returns>all roles info</returns>
    private Role[] GetAllRoleInfo()
    {

        Role[] roleArray = null;
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

        // Any exception from EnumerateRole is caught here. The method then returns null and sets
        // "noAuthority" to true, which the client receives in place of role data.
        try
        {
            roleArray = userManager.EnumerateRole(Request.UserLanguages[0]);
        }
        catch (Exception ex)
        {
            serializerData.Add("noAuthority", true);
        }

        return roleArray;
    }

    /// <summary>
    /// Returns null for a null array. Otherwise it gives one entry per input position and keeps
    /// null for null items, so index i of the result still matches index i of the input. Ids here
    /// use the default hyphenated Guid format; for example, [roleA, null] gives [roleA's id, null].
    /// </summary>
    private String[] GetRoleInfoIdArray(RoleInfo[] roleArray)
    {
        if (roleArray != null)
        {
            List<String> idArray = new List<String>();
            foreach (RoleInfo roleInfo in roleArray)
            {
                if (roleInfo != null)
                {
                    idArray.Add(roleInfo.Identifier.ToString());
                }
                else
                {
                    idArray.Add(null);
                }
            }
            return idArray.ToArray();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Create roles table
    /// </summary>
    /// <param name="roleArray">all role</param>
    /// <returns>roles table</returns>
    private TALTANORTableView CreateRoleListTableView(Role[] roleArray)
    {
        // When roleArray is null, the plain TALTANORTableView created here is returned with no
        // model and no page size, rather than one built by CreateTALTANORTableView.
        TALTANORTableView tableView = null;
        // create tableview
        tableView = new TALTANORTableView();
        // Four columns, matching cases 0 to 3 of RoleListTableModel.
        RoleListTableModel model = new RoleListTableModel(this.Page.Request["id"], 4);

        if (roleArray != null)
        {

            // set page model objects
            model.SetObjects(roleArray, this.GetRoleIdArray(roleArray), this.GetCheckboxStatus(roleArray));

            int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxrows"], "UserManager", "Role.RoleList.PageSizes");
            tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
        }

        return tableView;
    }

    /// <summary>
    /// Get the checkbox status of table's record.
    /// </summary>
    /// <param name="roleArray">the table's records.</param>
    /// <returns>the table's checkbox status.</returns>
    private Boolean[] GetCheckboxStatus(Role[] roleArray)
    {
        // Requires a non-null roleArray, which CreateRoleListTableView checks first. The flag is
        // true exactly for built-in roles: Administrator; Operator or Observer without a ForSystem
        // or ForResource scope; NoAuthority; and Particular. This condition must stay identical to
        // the one that disables the edit link in RoleListTableModel column 3, or the checkbox and
        // the edit link would disagree for the same row. For example, Operator alone gives true,
        // while Operator with ForSystem gives false unless another listed bit is set.
        Boolean[] checkboxEnabledStatus = new Boolean[roleArray.Length];
        for (int i = 0; i < roleArray.Length; i++)
        {
            if ((roleArray[i].RoleType & RoleType.Administrator) == RoleType.Administrator ||
                ((roleArray[i].RoleType & RoleType.Operator) == RoleType.Operator && (roleArray[i].RoleType & (RoleType.ForSystem | RoleType.ForResource)) == 0) ||
                ((roleArray[i].RoleType & RoleType.Observer) == RoleType.Observer && (roleArray[i].RoleType & (RoleType.ForSystem | RoleType.ForResource)) == 0) ||
                (roleArray[i].RoleType & RoleType.NoAuthority) == RoleType.NoAuthority ||
                (roleArray[i].RoleType & RoleType.Particular) == RoleType.Particular )
            {
                checkboxEnabledStatus[i] = true;
            }
            else
            {
                checkboxEnabledStatus[i] = false;
            }
        }

        return checkboxEnabledStatus;
    }

    /// <summary>
    /// init the page size combobox for the user group list
    /// </summary>
    private void InitUserGroupListPageSizeComboBox()
    {
        // Shares "maxrows" with the other combo boxes. The string "usergrouplistpagesizecombobox"
        // serves both as the control name and as the response key.
        TALTANORMenu pageSizeComboBoxOfUserGroupList = TALTANORUtility.CreatePageSizeSelectComboBox("usergrouplistpagesizecombobox", Request["maxrows"],
            "UserManager", "User.UserGroupList.PageSizes");
        this.serializerData.Add("usergrouplistpagesizecombobox", pageSizeComboBoxOfUserGroupList);
    }

    /// <summary>
    ///  Create the user group list table and save it into each user session.
    /// </summary>
    /// 
    private void InitUserGroupListTable()
    {
        // Called from InitList and from DeleteUserGroup, each of which calls it once, so
        // "usergrouplisttable" is added once per request.
        TALTANORTableView tableView = CreateUserGroupListTableView();
        // set tableview to session
        TALTANORUtility.SaveDetailTableView(tableView, "usergrouplisttable");

        // set tableview to serializer data
        this.serializerData.Add("usergrouplisttable", tableView);
    }

    /// <summary>
    /// Create the user group list table view.
    /// </summary>
    /// <returns>the user group list's table view.</returns>
    private TALTANORTableView CreateUserGroupListTableView()
    {
        UserGroup[] userGroupList = this.GetAllUserGroup();
        TALTANORTableView tableView = new TALTANORTableView();
        // Three columns, matching cases 0 to 2 of UserGroupListTableModel.
        UserGroupListTableModel model = new UserGroupListTableModel(3);
        // Objects are set only for a non-empty array. Unlike the role list, the view is still
        // built through CreateTALTANORTableView with a page size and then sorted, so a failed or
        // empty enumeration still yields a paged table with no objects set.
        if (userGroupList != null && userGroupList.Length > 0)
        {
            // set page model objects
            model.SetObjects(userGroupList, this.GetUserGroupListTableRowIds(userGroupList));
        }
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxrows"], "UserManager", "User.UserGroupList.PageSizes");
        tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);

        // sort the table by name
        tableView.tableModel.Sort(0, true);
        return tableView;
    }

    /// <summary>
    /// Get all the user groups.
    /// </summary>
    /// <returns>the all user groups.</returns>
    private UserGroup[] GetAllUserGroup()
    {
        UserGroup[] array = null;
        IUserManager um = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // Any exception leaves the array null and sets "noauthorityforusergroup" to true for the
        // client.
        try
        {
            array = um.EnumerateUserGroup();
        }
        catch (Exception e)
        {
            this.serializerData.Add("noauthorityforusergroup", true);
        }
        return array;
    }

    /// <summary>
    /// Get the table rows' row id.
    /// </summary>
    /// <param name="userGroupList">the user group collection.</param>
    /// <returns>the table rows' row id.</returns>
    private String[] GetUserGroupListTableRowIds(UserGroup[] userGroupList)
    {
        // Requires a non-null userGroupList, which the only caller checks. Ids come from the same
        // GuidToString helper used in the group edit link, so a row id and its link name the group
        // with the same text.
        List<String> rowIds = new List<String>();
        foreach (UserGroup userGroup in userGroupList)
        {
            rowIds.Add(TALTANORUtility.GuidToString(userGroup.Identifier));
        }
        return rowIds.ToArray();
    }

    /// <summary>
    /// Delete special user groups.
    /// </summary>
    private void DeleteUserGroup()
    {
        // Ids arrive in "selectedrowids" and are parsed by StringToGuidArray in one step, unlike
        // the split-then-convert path in DeleteRole and DeleteUser.
        Guid[] userGroupIdArray = TALTANORUtility.StringToGuidArray(Request["selectedrowids"]);
        IUserManager um = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // All selected groups go to DeleteUserGroup in one call. The group table is rebuilt
        // afterwards even when nothing was deleted.
        if (userGroupIdArray != null && userGroupIdArray.Length > 0)
        {
            um.DeleteUserGroup(userGroupIdArray);
        }

        // refresh the user group list.
        InitUserGroupListTable();
    }

    //更改用户账户的状态
    private void UpdateUserStatus()
    {
        String userIdString = Request["userids"];
        Guid[] userIds = TALTANORUtility.StringToGuidArray(userIdString);

        IUserManager um = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

        // All parsed ids go to UpdateUserAccountStatus in a single call; the user list is rebuilt
        // afterwards whether or not any id parsed.
        if (userIds != null && userIds.Length > 0)
        {
            um.UpdateUserAccountStatus(userIds);
        }

        GetUserListInfo();
    }

    /// <summary>
    /// 用户信息同步
    /// </summary>
    private void SynchronyInformation()
    {
        String userName = Request["username"];
        String ldapPassword = Request["ldappassword"];
        // Both the name and the LDAP password must be non-empty, or nothing happens. Either way no
        // key is added, so the response is the serialization of an empty table.
        if (!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(ldapPassword))
        {
            IUserManager um = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            um.ReflectLDAPUserInformation(userName, ldapPassword);
        }
    }

    /// <summary>
    /// encode a value for use inside a quoted script string argument
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>encoded value</returns>
    private static String EncodeScriptArgument(String value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    #region user list table model

    /// <summary>
    /// a table model to serialize the user list table
    /// </summary>
    private class userListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The request's "id" value; column 8 puts it into the edit link after passing it through
        /// EncodeScriptArgument.
        /// </summary>
        String treeId;

        /// <summary>
        /// user list table constructor function
        /// </summary>
        /// <param name="treeId">tree node id</param>
        /// <param name="columnCount">number of column</param>
        public userListTableModel(String treeId, int columnCount)
            : base(columnCount)
        {
            this.treeId = treeId;
        }

        /// <summary>
        /// convert object to table cell
        /// </summary>
        /// <param name="obj">object</param>
        /// <param name="column">column</param>
        /// <returns>table cell</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Starts from an empty text cell, so a non-UserAccount object, an unknown column, or
            // an unmatched status in column 5 yields an empty cell rather than null, unlike the
            // other two models.
            TALTANORTableCell cell = new TALTANORTableCell();
            cell = TALTANORTableCell.CreateTextCell("");

            // object is user account
            UserAccount item = obj as UserAccount;
            if (item != null)
            {
                // get cell according to column
                switch (column)
                {
                    // name column
                    case 0:
                        string name = item.Name;
                        cell = TALTANORTableCell.CreateTextCell(name);
                        cell.SetSortValue(name);
                        break;

                    // type column
                    case 1:
                        // Sorts on the numeric value of Authority rather than the displayed text,
                        // so the order follows the enum values.
                        int intType = (int)item.Authority;
                        UserAccountType accountType = item.Authority;
                        cell = TALTANORTableCell.CreateTextCell(UserUtility.UserAccountTypeToString(accountType));
                        cell.SetSortValue(intType);
                        break;

                    // certification type column
                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(UserUtility.CertificationTypeToString(item.CertificationType));
                        cell.SetSortValue(cell.text);
                        break;
                    // LastLoginDate column
                    case 3:
                        // Sorts on ticks. A missing login date sorts as -1, below every real date,
                        // whose ticks are zero or more.
                        if (item.LoginDate.HasValue)
                        {
                            cell = TALTANORTableCell.CreateDateTimeCell(item.LoginDate);
                            cell.SetSortValue(item.LoginDate.Value.Ticks);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                            cell.SetSortValue(-1L);
                        }
                        break;

                    // login IP address column
                    case 4:
                        String displayData = "";
                        // A missing address shows an empty cell and sorts as an empty string, so
                        // such rows group together at one end.
                        if (item.LoginIPAddress != null)
                        {
                            displayData = item.LoginIPAddress.ToString();
                            cell = TALTANORTableCell.CreateTextCell(displayData, displayData);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }
                        cell.SetSortValue(displayData);
                        break;
                    // Enable column
                    case 5:
                        // Disabled with UserSetting shows the disable text, and disabled with
                        // Lockout shows the disable text with the lockout text in parentheses. An
                        // enabled account shows the enable text only when DisabledType is None;
                        // any other pairing, such as disabled with None, keeps the empty starting
                        // cell.
                        if (item.Disabled)
                        {
                            if (UserDisabledType.UserSetting.Equals(item.DisabledType))
                            {
                                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Disable);
                            }
                            else if (UserDisabledType.Lockout.Equals(item.DisabledType))
                            {
                                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Disable + "(" + Resources.Messages.Text_Lockout + ")");
                            }
                        }
                        else if (UserDisabledType.None.Equals(item.DisabledType))
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Enable);
                        }
                        // The title repeats the status text, and sorting also uses that displayed
                        // text.
                        cell.title = cell.text.ToString();
                        cell.SetSortValue(cell.text);
                        break;

                    // Description column
                    case 6:
                        String description = item.Description;
                        cell = TALTANORTableCell.CreateTextCell(description, description);
                        cell.SetSortValue(description);
                        break;

                    // action column
                    case 7:
                        // The privilege detail link appears only when Authority includes the
                        // UserSetting flag; other accounts get an error image with no link.
                        if ((item.Authority & UserAccountType.UserSetting) == UserAccountType.UserSetting)
                        {
                            String methodValue = "javascript:showPrivilegeDetail('"
                                + TALTANORUtility.GuidToString(item.Identifier) + "')";
                            cell = TALTANORTableCell.CreateImageLinkCell("", methodValue,
                                             Resources.Images.Img_PreviligeDetail, "");
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, "");
                        }
                        cell.css = "center";
                        break;

                    // operation column
                    case 8:
                        String methodValue1 = "";
                        // The tree id is encoded because it comes straight from the request. The
                        // user id is a Guid's default string of hex digits and hyphens, so it
                        // needs no encoding.
                        String encodedTreeId = EncodeScriptArgument(treeId);
                        // The same action, tree id and user id go into both parameters and
                        // actionParameters, so the settings page and its action page receive
                        // identical values.
                        methodValue1 = "javascript:openSettingView('Control/User/AddUser.aspx','Control/User/Action/AddUserAction.aspx',{parameters:{'action' : 'edit','id':'" + encodedTreeId + "','userid': '" + item.Identifier.ToString() + "'},actionParameters:{'action' : 'edit','id':'" + encodedTreeId + "','userid': '" + item.Identifier.ToString() + "'}})";
                        cell = TALTANORTableCell.CreateImageLinkCell("", methodValue1,
                                         Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css = "center";
                        break;
                }
            }

            return cell;
        }
    }
    #endregion user list table model

    #region role list table model

    /// <summary>
    /// a table model to serialize the role list table
    /// </summary>
    private class RoleListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The request's "id" value; the column 3 edit link embeds it after EncodeScriptArgument.
        /// </summary>
        String treeId;

        /// <summary>
        /// role list table constructor function
        /// </summary>
        /// <param name="treeId">tree node id</param>
        /// <param name="columnCount">number of column</param>
        public RoleListTableModel(String treeId, int columnCount)
            : base(columnCount)
        {
            this.treeId = treeId;
        }

        /// <summary>
        /// convert object to table cell
        /// </summary>
        /// <param name="obj">object</param>
        /// <param name="column">column</param>
        /// <returns>table cell</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Stays null for a non-Role object or a column outside 0 to 3.
            TALTANORTableCell cell = null;

            if (obj is Role)
            {
                // get cell according to column
                Role item = null;
                // cast obj to role
                item = obj as Role;
                switch (column)
                {
                    // name column
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(item.Name);
                        cell.SetSortValue(item.Name);
                        break;

                    // type column
                    case 1:
                        // ForAll is tested first, so a type carrying the ForAll bits shows ForAll
                        // before ForSystem or ForResource are considered.
                        if ((item.RoleType & RoleType.ForAll) == RoleType.ForAll)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ForAll);
                        }
                        else if ((item.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ForSystem);
                        }
                        else if ((item.RoleType & RoleType.ForResource) == RoleType.ForResource)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ForResource);
                        }
                        // Sorts on the enum's ToString text rather than the displayed label, so
                        // the order follows enum names, not the localized words.
                        cell.SetSortValue(item.RoleType.ToString());
                        break;

                    // description column
                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(item.Description);
                        cell.SetSortValue(item.Description);
                        break;

                    // operation column
                    case 3:

                        // Built-in role types cannot be edited and show a disabled image instead
                        // of the edit link (a user's role carries its scope beside the authority bit).
                        if ((item.RoleType & RoleType.Administrator) == RoleType.Administrator ||
                             ((item.RoleType & RoleType.Operator) == RoleType.Operator && (item.RoleType & (RoleType.ForSystem | RoleType.ForResource)) == 0) ||
                             ((item.RoleType & RoleType.Observer) == RoleType.Observer && (item.RoleType & (RoleType.ForSystem | RoleType.ForResource)) == 0) ||
                             (item.RoleType & RoleType.NoAuthority) == RoleType.NoAuthority ||
                             (item.RoleType & RoleType.Particular) == RoleType.Particular )
                        {
                            cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, Resources.Messages.Text_Button_CannotEdit);
                        }
                        else
                        {
                            // Built like the user edit link: encoded tree id, hyphenated role id,
                            // and action "editinit" in both parameter sets.
                            String encodedTreeId = EncodeScriptArgument(treeId);
                            String methodValue = "javascript:openSettingView('Control/User/AddRole.aspx','Control/User/Action/AddRoleAction.aspx',{parameters:{'action' : 'editinit','roleid': '" + item.Identifier.ToString() + "','id' : '" + encodedTreeId + "' },actionParameters:{'action' : 'editinit','roleid': '" + item.Identifier.ToString() + "','id' : '" + encodedTreeId + "'}})";
                            cell = TALTANORTableCell.CreateImageLinkCell("", methodValue,
                                         Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                            cell.css = "center";
                        }
                        break;
                }
            }

            return cell;
        }
    }
    #endregion role list table model

    #region user group list table model
    /// <summary>
    /// A table model to serialize the user group list.
    /// </summary>
    private class UserGroupListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Initialize a new user group list table model instance.
        /// </summary>
        /// <param name="columnCount">the table's column count.</param>
        public UserGroupListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Convert a object to table cell according to its type.
        /// </summary>
        /// <param name="obj">object that must be an user group.</param>
        /// <param name="column">the column index.</param>
        /// <returns>return a table cell for the table.</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Stays null for a non-UserGroup object or a column outside 0 to 2.
            TALTANORTableCell cell = null;

            UserGroup userGroup = obj as UserGroup;
            if (userGroup != null)
            {
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(userGroup.Name);
                        cell.SetSortValue(cell.text);
                        break;
                    case 1:
                        cell = TALTANORTableCell.CreateTextCell(userGroup.Description);
                        cell.SetSortValue(cell.text);
                        break;
                    case 2:
                        String methodValue = "";
                        // parentId is not a quoted string but the script expression
                        // mainbody.lefttree.selected.id. The browser evaluates it when the link
                        // runs, so it takes whichever tree node is selected at click time.
                        methodValue = "javascript:openSettingView('Control/User/UserGroupSetting.aspx','Control/User/Action/UserGroupSettingAction.aspx',{parameters:{ action : 'edit', id : '" + TALTANORUtility.GuidToString(userGroup.Identifier) + "' , parentId : mainbody.lefttree.selected.id}, actionParameters:{action : 'edit', id : '" + TALTANORUtility.GuidToString(userGroup.Identifier) + "' , parentId : mainbody.lefttree.selected.id}})";
                        cell = TALTANORTableCell.CreateImageLinkCell("", methodValue,
                                         Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css = "center";
                        break;
                }
            }
            return cell;
        }
    }
    #endregion user group list table model

}
