/*
 * Serves an AJAX endpoint for the user add/edit screen. Page_Load reads the "action" request value
 * and hands off to one init or save routine. Each routine adds named entries to the shared
 * serializerData hashtable, and the whole table is then written to the response as one JSON
 * object. Read routines build menus and table views (certification type, groups, roles) from the
 * IUserManager fetched through TALTANORUtility. Write routines build UserAccount, RoleSetting or
 * RoleRelation objects from form fields and pass them to that manager. Role rows are keyed by a
 * role Guid in "N" form followed by a location string, and later steps cut that key back to its
 * first 32 characters.
 */
using System;
using System.Web.SessionState;
using System.Collections.Generic;
using System.Collections;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System.ServiceModel;

public class Control_User_Action_AddUserAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// Holds the reply for one request, keyed by the names the page script reads. It is recreated
    /// at the start of each Page_Load and filled with Hashtable.Add, so each key can be added only
    /// once per request.
    /// </summary>
    private Hashtable serializerData;

    protected void Page_Load(object sender, EventArgs e)
    {
        serializerData = new Hashtable();
        string actionString = Request["action"];

        // An absent or unknown action falls to default, so the response is the serialized empty
        // hashtable.
        switch (actionString)
        {
            case "add":
                InitAddPage();
                break;

            case "edit":
                InitEditPage();
                break;

            case "showaddprivilege":
                InitAddPrivilegeListTable();
                break;

            case "showeditprivilege":
                InitEditPrivilege();
                break;

            case "editprivilegeAction":
                EditPrivilege();
                break;

            case "addgroup":
                GetAvailableUserGroup();
                break;

            case "save":
                SaveUser();
                break;

            default:
                break;
        }

        // Runs after every branch, including branches that returned early or added nothing, so
        // each request always gets a JSON object back.
        string result = WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData);
        Response.Write(result);
    }

    /// <summary>
    /// 保存用户
    /// </summary>
    private void SaveUser()
    {
        // "save" is dispatched again on actiontype. Any other value does nothing and leaves the
        // reply empty.
        string actionType = Request["actiontype"];

        switch (actionType)
        {
            case "addaction":
                AddAction();
                break;

            case "editaction":
                EditAction();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 通知Ui刷新角色列表
    /// </summary>
    private void RefreshRoleListTable()
    {
        // Rebuilds the assigned-role table for Request["userid"]. It is stored under
        // "rolelisttable" but sent to the page under the key "rolelist".
        WebConsole.Serialize.TALTANORTableView tableView = CreateRoleListTableView();
        TALTANORUtility.SaveDetailTableView(tableView, "rolelisttable");
        serializerData.Add("rolelist", tableView);
    }

    /// <summary>
    /// 初始化添加Html
    /// </summary>
    private void InitAddPage()
    {
        string addString = (string)this.GetGlobalResourceObject("Messages", "Text_New");

        // The last breadcrumb node shows the localized "new" text. Its script link returns no
        // value, so clicking it navigates nowhere.
        this.serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], addString,
                 "javascript:return void(0);"));
        //添加认证域下拉菜单
        this.serializerData.Add("certificationtypecombox", InitCertificationTypeComboBox(CertificationType.LocalUser));
        //添加所属组列表
        this.serializerData.Add("usergrouplisttable", InitUserGroupListTable());
        //添加角色列表
        this.serializerData.Add("rolelisttableforadduser", InitRoleListTable());
    }

    /// <summary>
    /// Builds the two-entry certification combo (local user, system LDAP) and marks the entry equal
    /// to certiType as selected. Each item's id and name hold the display string from UserUtility,
    /// while action holds the enum member name. AddAction and EditAction later pass that name to
    /// Enum.Parse. If certiType matches neither entry, nothing is selected.
    /// </summary>
    private TALTANORMenu InitCertificationTypeComboBox(CertificationType certiType)
    {
        TALTANORMenu comboMenu = new TALTANORMenu();

        comboMenu.id = "certificationtypecombox";
        comboMenu.name = "certificationtypecombox";

        string localUserString = null;
        CertificationType localType = CertificationType.LocalUser;
        localUserString = UserUtility.CertificationTypeToString(localType);
        TALTANORMenuItem localUserMenu = new TALTANORMenuItem();
        localUserMenu.id = localUserString;
        localUserMenu.action = CertificationType.LocalUser.ToString();
        localUserMenu.name = localUserString;
        if (localType == certiType)
        {
            localUserMenu.selected = true;
        }
        comboMenu.Add(localUserMenu);

        string ldapString = null;
        CertificationType ldapType = CertificationType.SystemLDAP;
        ldapString = UserUtility.CertificationTypeToString(ldapType);
        TALTANORMenuItem ldapMenu = new TALTANORMenuItem();
        ldapMenu.id = ldapString;
        ldapMenu.action = CertificationType.SystemLDAP.ToString();
        ldapMenu.name = ldapString;
        comboMenu.Add(ldapMenu);
        if (ldapType == certiType)
        {
            ldapMenu.selected = true;
        }

        return comboMenu;
    }

    /// <summary>
    /// 初始化编辑Html
    /// </summary>
    private void InitEditPage()
    {
        string queryStr = Request["userid"];
        // The page expects this id to name an existing account, because the returned account's
        // fields are read directly below.
        Guid userId = TALTANORUtility.StringToGuid(queryStr);

        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                as IUserManager;
        UserAccount userAccount = userManager.QueryUserAccount(userId);

        this.serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], userAccount.Name,
                 "javascript:return void(0);"));

        // The "N" format gives 32 hex digits with no hyphens, the same form used for role ids in
        // row keys.
        this.serializerData.Add("userid", userAccount.Identifier.ToString("N"));
        this.serializerData.Add("username", userAccount.Name);
        this.serializerData.Add("certificationtypecombox", InitCertificationTypeComboBox(userAccount.CertificationType));
        // A missing e-mail address is sent as an empty string, so the field shows blank instead of
        // null.
        this.serializerData.Add("mailtoaddress", userAccount.EmailAddress != null ? userAccount.EmailAddress : "");
        this.serializerData.Add("userdescription", userAccount.Description);
        this.serializerData.Add("belongedgrouplisttable", InitBelongedGroupListTable(userId));
        RefreshRoleListTable();

        // isadmin reflects the logged-in user's account type, not the type of the account being
        // edited.
        bool b = LoginManager.UserAccountType == UserAccountType.Administrators ? true : false;
        this.serializerData.Add("isadmin", b);

        // HasSetPassword is added only when the stored account has a password, so the page must
        // treat an absent key as false.
        if (null != userAccount.Password)
        {
            this.serializerData.Add("HasSetPassword", "true");
        }
    }

    /// <summary>
    /// Builds the role combo for the privilege editor from roles of roleType. It selects the role
    /// whose id equals the first 32 characters of roleId, which is the row-key form made by
    /// GetRoleIdArray, so roleId must be at least 32 characters long. Each item's action packs id,
    /// role-type name and description joined by commas, e.g.
    /// "&lt;32-hex-id&gt;,ForResource,&lt;description&gt;".
    /// </summary>
    private TALTANORMenu GetAllRoleList(RoleType roleType, string roleId)
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                as IUserManager;

        ZenvoNor.Model.Role[] roleArray = null;

        try
        {
            // Uses the first entry of the browser's Accept-Language list, so the request must
            // carry at least one language.
            roleArray = userManager.EnumerateRoleByType(roleType, Request.UserLanguages[0]);
        }
        catch (Exception)
        {
            // A failed enumeration becomes the noAuthority flag and the combo is returned empty.
            // The Contains check keeps a second Add of the same key from throwing.
            if (!serializerData.Contains("noAuthority"))
            {
                this.serializerData.Add("noAuthority", true);
            }
        }

        string setRoleIds = Request["setRoleIds"];
        TALTANORMenu roleCombo = new TALTANORMenu();

        roleCombo.id = "rolelistcombox";
        roleCombo.name = "rolelistcombox";
        if (roleArray != null && roleArray.Length > 0)
        {
            for (int i = 0; i < roleArray.Length; i++)
            {
                TALTANORMenuItem roleMenu = new TALTANORMenuItem();
                roleMenu.id = roleArray[i].Identifier.ToString("N");
                roleMenu.action = roleArray[i].Identifier.ToString("N");
                roleMenu.action += ',' + GetRoleTypeString(roleArray[i].RoleType);
                roleMenu.action += ',' + roleArray[i].Description;
                roleMenu.name = roleArray[i].Name;
                if (roleArray[i].Identifier.Equals(TALTANORUtility.StringToGuid(roleId.Substring(0, 32))))
                {
                    roleMenu.selected = true;
                }
                roleCombo.Add(roleMenu);
            }
        }
        return roleCombo;
    }

    /// <summary>
    /// 获取角色权限
    /// </summary>
    /// <param name="roleType"></param>
    /// <returns></returns>
    private string GetRoleTypeString(ZenvoNor.RoleType roleType)
    {
        // Tests the flags in the order ForAll, ForResource, ForSystem and returns the first whose
        // bits are all present. A value holding the ForAll bits therefore reports ForAll even if
        // other flags are also set. Returns null when no flag matches.
        string roleTypeString = null;
        if ((RoleType.ForAll & roleType) == RoleType.ForAll)
        {
            roleTypeString = RoleType.ForAll.ToString();
        }
        else if ((RoleType.ForResource & roleType) == RoleType.ForResource)
        {
            roleTypeString = RoleType.ForResource.ToString();
        }
        else if ((RoleType.ForSystem & roleType) == RoleType.ForSystem)
        {
            roleTypeString = RoleType.ForSystem.ToString();
        }
        return roleTypeString;
    }

    /// <summary>
    /// 可编辑角色授权列表
    /// </summary>
    private void InitAddPrivilegeListTable()
    {
        // Lists the roles still assignable to the user. It takes the manager's available roles and
        // drops those whose ids appear in UserUtility.GetExistRoleId. Null settings and settings
        // with no role are dropped as well.
        Guid userId = TALTANORUtility.StringToGuid(Request["userid"]);
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                as IUserManager;
        RoleSetting[] roleSettingArray = userManager.EnumerateAvailableRole(userId, Request.UserLanguages[0]);

        //移除已添加的角色
        List<Guid> existIdList = UserUtility.GetExistRoleId();
        List<RoleSetting> availableArray = new List<RoleSetting>();
        if (roleSettingArray != null && roleSettingArray.Length > 0)
        {
            foreach (RoleSetting roleSetting in roleSettingArray)
            {
                if (roleSetting != null && roleSetting.Role != null && !existIdList.Contains(roleSetting.Role.Identifier))
                {
                    availableArray.Add(roleSetting);
                }

            }
        }
        TALTANORTableView tableView = UserUtility.CreateRoleListTableViewForUserAndGroup(availableArray.ToArray());
        this.serializerData.Add("addprivilegelisttable", tableView);

    }

    /// <summary>
    /// 编辑授权（角色编辑）
    /// </summary>
    private void InitEditPrivilege()
    {
        // privilegeidstring is a role row key, and roleType must be a RoleType name that
        // ConvertStringToEnum accepts.
        string roleString = Request["privilegeidstring"];
        string roleType = Request["roleType"];
        RoleType roleTypeTemp = (RoleType)TALTANORUtility.ConvertStringToEnum(typeof(RoleType), roleType);

        // Without a row key nothing is added, so the reply has no "allrolelist" entry.
        if (!string.IsNullOrEmpty(roleString))
        {
            serializerData.Add("allrolelist", this.GetAllRoleList(roleTypeTemp, roleString));
        }
    }

    /// <summary>
    /// Replaces one role assignment. The old role comes from the selected row, the new role from
    /// the combo value, and the target resource from locationid.
    /// </summary>
    private void EditPrivilege()
    {
        string selectedRoleInfo = Request["selectedroleinfo"];

        // Both the selected row and the chosen combo value are required. If either is missing, the
        // method returns and the reply stays empty.
        if (string.IsNullOrEmpty(selectedRoleInfo) || string.IsNullOrEmpty(Request["rolelistcombox"]))
        {
            return;
        }
        string[] newRoleInfos = TALTANORUtility.StringSplit(Request["rolelistcombox"]);
        // The first element of the combo value is the role id, matching the way GetAllRoleList
        // packs the item action.
        Guid newRoleId = TALTANORUtility.StringToGuid(newRoleInfos[0]);

        Guid relationshipId = TALTANORUtility.StringToGuid(Request["userid"]);
        Guid resourceId = TALTANORUtility.StringToGuid(Request["locationid"]);


        string[] selectedRoleArray = TALTANORUtility.StringSplit(selectedRoleInfo);
        Guid oldRoleId = TALTANORUtility.StringToGuid(selectedRoleArray[0]);

        // Take-over is on when the children checkbox was posted non-empty. It is forced on when
        // the target resource id is Guid.Empty.
        bool isTakeOver = true;
        if (string.IsNullOrEmpty(Request["childrencheckbox"]))
        {
            isTakeOver = false;
        }

        if (Guid.Empty.Equals(resourceId))
        {
            isTakeOver = true;
        }

        RoleRelation relation = new RoleRelation();
        relation.TargetResourceId = resourceId;
        relation.RoleId = newRoleId;
        relation.UserAccountId = relationshipId;
        relation.IsTakeOverRole = isTakeOver;

        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                    as IUserManager;
        userManager.ChangeRoleToResource(relation, oldRoleId);

        // Sends the refreshed assigned-role table so the page shows the changed assignment.
        RefreshRoleListTable();
    }

    #region 保存
    /// <summary>
    /// 添加用户
    /// </summary>
    private void AddAction()
    {
        string userName = Request["username"];
        string password = Request["userpassword"];
        string emal = Request["mailtoaddress"];
        string descript = Request["userdescription"];
        string groupIdsString = Request["groupIds"];
        string roleIdsString = Request["roleidsforadd"];

        // Group and role ids arrive as delimited Guid lists and are converted by
        // StringToGuidArray.
        Guid[] groupIdArray = TALTANORUtility.StringToGuidArray(groupIdsString);
        Guid[] roleIdArray = TALTANORUtility.StringToGuidArray(roleIdsString);

        UserAccount userAccount = new UserAccount();
        userAccount.Name = userName;
        userAccount.Password = password;
        // Without a combo value the account keeps UserAccount's default certification type.
        // Enum.Parse throws on a value that names no CertificationType member.
        if (!string.IsNullOrEmpty(Request["certificationtypecombox"]))
        {
            userAccount.CertificationType = (CertificationType)Enum.Parse(typeof(CertificationType)
                , Request["certificationtypecombox"]);
        }
        userAccount.EmailAddress = emal;
        userAccount.Description = descript;

        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                            as IUserManager;
        // Creates the account together with its group memberships and role assignments in one
        // manager call.
        userManager.CreateUserAccountSetting(userAccount, groupIdArray, roleIdArray);
    }

    /// <summary>
    /// 编辑用户
    /// </summary>
    private void EditAction()
    {
        string emal = Request["mailtoaddress"];
        string descript = Request["userdescription"];
        string validate = Request["enableeditpasswordcheck"];
        string userpassword = Request["userpassword"];
        string userid = Request["userid"];

        Guid userId = TALTANORUtility.StringToGuid(userid);

        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                    as IUserManager;

        // Loads the stored account, overwrites certification type, e-mail, description and
        // password with the posted values, then saves it with the posted groups and role settings.
        UserAccount account = userManager.QueryUserAccount(userId);
        if (!string.IsNullOrEmpty(Request["certificationtypecombox"]))
        {
            CertificationType certiType = account.CertificationType;
            CertificationType newCertiType = (CertificationType)Enum.Parse(typeof(CertificationType), Request["certificationtypecombox"]);
            account.CertificationType = newCertiType;

            // A switch between SystemLDAP and LocalUser, in either direction, forces validate to
            // "true". The manager is then called with true whatever the posted checkbox said.
            if (certiType == CertificationType.SystemLDAP && newCertiType == CertificationType.LocalUser)
            {
                validate = "true";
            }
            else if (certiType == CertificationType.LocalUser && newCertiType == CertificationType.SystemLDAP)
            {
                validate = "true";
            }
        }
        account.EmailAddress = emal;
        account.Description = descript;
        // The password is replaced with the posted value on every save.
        account.Password = userpassword;

        // When groupIds is missing, an empty array is passed rather than null.
        Guid[] groupIdArray = new Guid[0];
        if (!string.IsNullOrEmpty(Request["groupIds"]))
        {
            groupIdArray = TALTANORUtility.StringToGuidArray(Request["groupIds"]);
        }

        List<RoleSetting> roleSettingList = new List<RoleSetting>();
        if (!string.IsNullOrEmpty(Request["roleids"]))
        {
            // roleids, locationIds and istakeovers are parallel lists, where index i of each
            // describes one setting, so the other two lists need at least as many entries as
            // roleids. Each role entry is a row key whose first 32 characters are the role Guid.
            string[] roleId = TALTANORUtility.StringSplit(Request["roleids"]);
            string[] locationId = TALTANORUtility.StringSplit(Request["locationIds"]);
            string[] isTakeOver = TALTANORUtility.StringSplit(Request["istakeovers"]);
            // All settings share one placeholder user that carries only the identifier.
            UserAccount tempUser = new UserAccount();
            tempUser.Identifier = TALTANORUtility.StringToGuid(Request["userid"]);
            for (int i = 0; i < roleId.Length; i++)
            {
                RoleSetting roleSetting = new RoleSetting();
                Role role = new Role();
                role.Identifier = TALTANORUtility.StringToGuid(roleId[i].Substring(0, 32));
                roleSetting.Role = role;
                roleSetting.LocationId = TALTANORUtility.StringToGuid(locationId[i]);
                roleSetting.User = tempUser;
                // Only the exact string "1" enables take-over; any other value disables it.
                if (isTakeOver[i] == "1")
                {
                    roleSetting.IsTakeOver = true;
                }
                else
                {
                    roleSetting.IsTakeOver = false;
                }
                roleSettingList.Add(roleSetting);
            }

        }

        // Only the exact lowercase string "true" selects the call with true.
        if ("true".Equals(validate))
        {
            userManager.UpdateUserAccountSetting(account, true, groupIdArray, roleSettingList.ToArray());
        }
        else
        {
            userManager.UpdateUserAccountSetting(account, false, groupIdArray, roleSettingList.ToArray());
        }
    }
    #endregion

    #region 角色列表
    /// <summary>
    /// 角色列表
    /// </summary>
    /// <returns></returns>
    private TALTANORTableView CreateRoleListTableView()
    {
        string idString = Request["userid"];
        Guid userId = TALTANORUtility.StringToGuid(idString);

        RoleSetting[] roleSettingArray = null;
        // Without userid no query runs and an empty table view is returned.
        if (idString != null)
        {
            IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
            as IUserManager;
            try
            {
                roleSettingArray = userManager.EnumerateRoleSettingByUserId(userId, Request.UserLanguages[0]);
            }
            catch (Exception)
            {
                // A failure sets noAuthority and leaves the table empty.
                this.serializerData.Add("noAuthority", true);
            }
        }

        TALTANORTableView tableView = new TALTANORTableView();
        if (roleSettingArray != null)
        {
            // Five-column model. Its row keys come from GetRoleIdArray in the same order as the
            // settings.
            UserUtility.RoleListTableModelForAssignedRole model = new UserUtility.RoleListTableModelForAssignedRole(5);
            model.SetObjects(roleSettingArray, GetRoleIdArray(roleSettingArray));

            tableView = TALTANORUtility.CreateTALTANORTableView(model);
        }
        return tableView;
    }

    /// <summary>
    /// Each row key is the role Guid in "N" form (32 hex characters) followed by
    /// TALTANORUtility.GuidToString(LocationId). That is why Substring(0, 32) elsewhere recovers
    /// the role id. A null setting yields a null key, which keeps the keys aligned by position with
    /// the settings array.
    /// </summary>
    private string[] GetRoleIdArray(RoleSetting[] roleSettingArray)
    {
        List<string> rowIds = new List<string>();
        if (roleSettingArray != null)
        {
            foreach (RoleSetting item in roleSettingArray)
            {
                if (item != null)
                {
                    rowIds.Add(item.Role.Identifier.ToString("N") + TALTANORUtility.GuidToString(item.LocationId));
                }
                else
                {
                    rowIds.Add(null);
                }
            }
        }

        return rowIds.ToArray();
    }
    #endregion

    #region 所属组
    private TALTANORTableView InitUserGroupListTable()
    {
        // Lists every user group for a new user, and stores the view under the same key the reply
        // uses.
        ZenvoNor.UniversalConnector.UserGroup[] userGroup = UserUtility.GetAllUserGroup();
        TALTANORTableView tableView = UserUtility.CreateUserGroupListTableView(userGroup);

        TALTANORUtility.SaveDetailTableView(tableView, "usergrouplisttable");
        return tableView;
    }

    /// <summary>
    /// 角色列表
    /// </summary>
    /// <returns></returns>
    private TALTANORTableView InitRoleListTable()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                as IUserManager;
        // Roles offered on the add screen, localized to the request's first language.
        Role[] roleArray = userManager.EnumerateInitRole(this.Request.UserLanguages[0]);

        TALTANORTableView tableView = UserUtility.CreateRoleListTableView(roleArray);

        // Stored under the same key that InitAddPage sends, "rolelisttableforadduser".
        TALTANORUtility.SaveDetailTableView(tableView, "rolelisttableforadduser");

        return tableView;
    }

    private TALTANORTableView InitBelongedGroupListTable(Guid userIdentifier)
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                as IUserManager;
        // Groups the edited user already belongs to, shown as the belonged-group table on the edit
        // page.
        ZenvoNor.UniversalConnector.UserGroup[] groupArray = userManager.EnumerateUserGroupByUserAccountId(userIdentifier, Request.UserLanguages[0]);
            TALTANORTableView tableView = UserUtility.CreateBelongedGroupListTableView(groupArray);
        return tableView;
    }

    /// <summary>
    /// 可编辑用户组列表
    /// </summary>
    private void GetAvailableUserGroup()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name)
                    as IUserManager;
        // Passes Guid.Empty as the user id. Groups listed by UserUtility.GetExistId are then left
        // out. Each returned group must be non-null because its Identifier is read directly.
        ZenvoNor.UniversalConnector.UserGroup[] userGroupArray = userManager.EnumerateAvailableUserGroup(Guid.Empty, Request.UserLanguages[0]);

        //移除已添加的用户组
        List<Guid> existIdList = UserUtility.GetExistId();
        List<ZenvoNor.UniversalConnector.UserGroup> availableArray = new List<ZenvoNor.UniversalConnector.UserGroup>();
        if (userGroupArray != null)
        {
            foreach (ZenvoNor.UniversalConnector.UserGroup item in userGroupArray)
            {
                if (!existIdList.Contains(item.Identifier))
                {
                    availableArray.Add(item);
                }
            }
        }
        TALTANORTableView tableView = UserUtility.CreateBelongedGroupListTableView(availableArray.ToArray());
        this.serializerData.Add("addbelongedgrouplisttable", tableView);
    }
    /// <summary>
    /// Builds a two-column belonged-group view over the given groups, with row keys from
    /// UserUtility.GetUserGroupListTableRowId.
    /// </summary>
    private TALTANORTableView CreateAvailableGroupListTableView(ZenvoNor.UniversalConnector.UserGroup[] userGroup)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        UserUtility.BelongedGroupListTableModel model = new UserUtility.BelongedGroupListTableModel(2);
        model.SetObjects(userGroup, UserUtility.GetUserGroupListTableRowId(userGroup));
        tableView = TALTANORUtility.CreateTALTANORTableView(model);
        return tableView;
    }
    #endregion

    /// <summary>
    /// Maps a RoleSetting onto three text columns: role name, description and localized scope.
    /// Names and descriptions also serve as sort values.
    /// </summary>
    private class AvailableRoleListTableModel : TALTANORTableModel
    {
        public AvailableRoleListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Any non-RoleSetting object, or any column past 2, yields the blank cell created first.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            if (obj is ZenvoNor.UniversalConnector.RoleSetting)
            {
                ZenvoNor.UniversalConnector.RoleSetting roleSetting = obj as ZenvoNor.UniversalConnector.RoleSetting;
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(roleSetting.Role.Name);
                        cell.SetSortValue(roleSetting.Role.Name);
                        break;

                    case 1:
                        cell = TALTANORTableCell.CreateTextCell(roleSetting.Role.Description);
                        cell.SetSortValue(roleSetting.Role.Description);
                        break;

                    case 2:
                        // Checks the flags in the same order as GetRoleTypeString. When no flag
                        // matches, the blank cell stays and its text becomes the sort value.
                        if ((RoleType.ForAll & roleSetting.Role.RoleType) == RoleType.ForAll)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ForAll);
                        }
                        else if ((RoleType.ForResource & roleSetting.Role.RoleType) == RoleType.ForResource)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_AllResource);
                        }
                        else if ((RoleType.ForSystem & roleSetting.Role.RoleType) == RoleType.ForSystem)
                        {
                            cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ForSystem);
                        }
                        cell.SetSortValue(cell.text);
                        break;

                    default:
                        break;
                }
            }

            return cell;
        }
    }
}
