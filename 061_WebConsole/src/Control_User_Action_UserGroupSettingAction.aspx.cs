/*
 * Answers each request behind a user-group editor with one JSON-serialized table. Page_Load
 * dispatches on the action parameter to a handler that adds entries to serializerData, then
 * serializes that table, so an unknown action gives a table with no entries. The add and edit
 * views receive a node path, the group's fields, and its user and role tables. Save creates or
 * updates the group through IUserManager. The adduser and addrole actions list users or roles
 * whose ids are not in UserUtility's existing lists.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using log4net;
using System.Collections.Generic;
using WebConsole.Business;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using System.ServiceModel;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Data.SqlClient;
using WebConsole;

public partial class Control_User_Action_UserGroupSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Filled by the handlers of one request. Hashtable.Add throws on a duplicate key, so each key
    /// can be added only once.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    /// <summary>
    /// To handle the request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        // Matching is case-sensitive. Add and edit share InitUserGroup, which reads the action
        // again to tell them apart.
        switch (action)
        {
            case "add":
                InitUserGroup();
                break;
            case "edit":
                InitUserGroup();
                break;
            case "save":
                SaveUserGroup();
                break;
            case "adduser":
                GetAvailableUser();
                break;
            case "addrole":
                GetAvailableRole();
                break;
            default:
                break;
        }

      
        // Runs after every branch, so save (which adds nothing) and unmatched actions still answer
        // with a serialized table that has no entries.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// To initialize the UserGroup under the view (add or edit).
    /// </summary>
    private void InitUserGroup()
    {
        string titleName = null;
        // The title comes from the Messages resource. Any action other than add gets the edit
        // title.
        if (Request["action"] == "add")
        {
            titleName = (string)GetGlobalResourceObject("Messages", "MenuItem_AddGroup");
        }
        else
        {
            titleName = (string)GetGlobalResourceObject("Messages", "MenuItem_EditGroup");
        }
        // The path ends in a link that does nothing when clicked.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentId"], titleName, "javascript:void(0);"));

        UserGroup userGroup = null;
        //To get the user group info, to display view for edit
        if (Request["action"] == "edit")
        {
            Guid id = TALTANORUtility.StringToGuid(Request["id"]);
            
            IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
           
            // The first Accept-Language entry picks the language. Without that header
            // UserLanguages is null, and this line throws.
            userGroup = userManager.QueryUserGroup(id, Request.UserLanguages[0]);

            // Null or empty name and description values are sent as empty strings.
            serializerData.Add("usergroupname", !String.IsNullOrEmpty(userGroup.Name) ? userGroup.Name : string.Empty);
            serializerData.Add("description", !String.IsNullOrEmpty(userGroup.Description) ? userGroup.Description : string.Empty);
        }

        ///Init UserListTableView and RoleListTableView
        InitUserListTableView(userGroup);
        // For add, userGroup is still null here, so both tables are built from null input.
        InitRoleListTableView(userGroup);
    } 
    /// <summary>
    /// Init UserListTableView by UserArray
    /// </summary>
    /// <param name="userGroup"></param> 
    private void InitUserListTableView(UserGroup userGroup)
    {
        TALTANORTableView userTableView = null;
        // A null group (the add view) passes null rather than an empty array to the table builder.
        if (userGroup != null)
        {
            userTableView = UserUtility.CreateUserListTableView(userGroup.OwnedUsers);
        }
        else
        {
            userTableView = UserUtility.CreateUserListTableView(null);
        }
        serializerData.Add("userlisttable", userTableView);
    }

    /// <summary>
    /// Init RoleListTableView by the group's role settings
    /// </summary>
    /// <param name="userGroup"></param> 
    private void InitRoleListTableView(UserGroup userGroup)
    {
        TALTANORTableView roleTableView = null;
        // As with the user table, the add view passes null as the role setting array.
        if (userGroup != null)
        {
            roleTableView = CreateRoleListTableView(userGroup.OwnedRoleSettings);
        }
        else
        {
            roleTableView = CreateRoleListTableView(null);
        }
        serializerData.Add("rolelisttable", roleTableView);
    }

    /// <summary>
    /// Fills the assigned-role model with the settings and with row ids computed from the same
    /// array, then turns the model into a table view. The table created first is replaced by that
    /// result.
    /// </summary>
    public TALTANORTableView CreateRoleListTableView(RoleSetting[] roleSettingArray)
    {
        TALTANORTableView table = new TALTANORTableView();
        UserUtility.RoleListTableModelForAssignedRole model = new UserUtility.RoleListTableModelForAssignedRole(4);
        model.SetObjects(roleSettingArray, UserUtility.GetRoleListTableRowIdForRoleSettings(roleSettingArray));
        table = TALTANORUtility.CreateTALTANORTableView(model);
        return table;
    }
    /// <summary>
    /// To save UserGroup under the view.
    /// </summary>
    private void SaveUserGroup()
    {
        string action = Request["actiontype"];
        // The save request uses actiontype because action already holds "save". Values other than
        // add and edit save nothing.
        switch (action)
        {
            case "add":
                AddUserGroup();
                break;
            case "edit":
                UpdateUserGroup();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// To add UserGroup, and invoke the manager interface.
    /// </summary>
    private void AddUserGroup()
    {
        // Name and description are taken as sent, so a missing field leaves null. Here roleids
        // holds plain ids, unlike the composite entries that UpdateUserGroup parses.
        UserGroup userGroup = new UserGroup();
        userGroup.Name = Request["usergroupname"];
        userGroup.Description = Request["description"];
        Guid[] users = TALTANORUtility.StringToGuidArray(Request["userids"]);
        Guid[] roles = TALTANORUtility.StringToGuidArray(Request["roleids"]);
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        userManager.CreateUserGroup(userGroup, users, roles);

    }

    /// <summary>
    /// To update UserGroup, and invoke the manager interface.
    /// </summary>
    private void UpdateUserGroup()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        UserGroup userGroup = userManager.QueryUserGroup(id, Request.UserLanguages[0]);
        // When no group matches the id, a new one is filled from the request and still passed to
        // UpdateUserGroup.
        if (userGroup == null)
        {
            userGroup = new UserGroup();
        }
        // The name and description are taken from the request; when no name is sent, the name of
        // an existing group is kept as queried.
        if (Request["usergroupname"] != null)
        {
            userGroup.Name = Request["usergroupname"];
        }
        // Unlike the name, the description is set even when the field is absent, which stores
        // null.
        userGroup.Description = Request["description"];
        List<RoleSetting> roleSettings = new List<RoleSetting>();
        Guid[] users = TALTANORUtility.StringToGuidArray(Request["userids"]);

        List<Guid> roleIds = new List<Guid>();
        // Each comma-separated entry holds 32 characters of role id, 32 of location id, then a
        // bool text. For a 68-character entry ending in "true", characters 0–31 give the role id,
        // 32–63 the location id, and the rest sets IsTakeOver to true. An entry shorter than 64
        // characters makes Substring throw, and bool.Parse throws on text other than true or
        // false.
        if (!String.IsNullOrEmpty(Request["roleids"]))
        {
            string[] roleStringids = Request["roleids"].Split(',');
            for (int i = 0; i < roleStringids.Length; i++)
            {
                RoleSetting roleSetting = new RoleSetting();
                string roleidstring = roleStringids[i].Substring(0, 32);
                Guid roleId = TALTANORUtility.StringToGuid(roleidstring);
                roleIds.Add(roleId);
                Role role = new Role();
                role.Identifier = roleId;
                roleSetting.Role = role;
                roleSetting.LocationId = TALTANORUtility.StringToGuid(roleStringids[i].Substring(32, 32));
                roleSetting.IsTakeOver = bool.Parse(roleStringids[i].Substring(64));

                UserAccount user = new UserAccount();
                // The setting's user carries the group id from the request, not a user account's
                // id.
                user.Identifier = id;
                roleSetting.User = user;

                roleSettings.Add(roleSetting);
            }
        }
        // The group gets the full role settings, while the manager also receives just the role
        // ids. An empty roleids sends empty arrays for both.
        userGroup.OwnedRoleSettings = roleSettings.ToArray();
        userManager.UpdateUserGroup(userGroup, users, roleIds.ToArray());

    }

    /// <summary>
    /// To get available user.
    /// </summary>
    private void GetAvailableUser()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // Users whose ids are in UserUtility's existing list are skipped. A null enumeration
        // yields an empty array.
        UserAccountCollection users = userManager.EnumerateUserAccount();
        List<Guid> existIds = UserUtility.GetExistId();
        List<UserAccount> toAddUsers = new List<UserAccount>();
        if (users != null)
        {
            foreach (UserAccount user in users)
            {
                if (!existIds.Contains(user.Identifier))
                {
                    toAddUsers.Add(user);
                }
            }
        }
        TALTANORTableView userTableView = UserUtility.CreateUserListTableView(toAddUsers.ToArray());

        serializerData.Add("addusertable", userTableView);
    }
    /// <summary>
    /// To get available role.
    /// </summary>
    private void GetAvailableRole()
    {
        TALTANORTableView roleTableView = null;
        List<Guid> existRoleIds = UserUtility.GetExistRoleId();
        // For edit, the candidates are the role settings loaded for the id; otherwise they are all
        // roles in the first Accept-Language language. Both branches drop roles whose ids are in
        // existRoleIds. The edit branch also drops null settings and settings without a role.
        if (Request["isAddorEdit"] == "edit")
        {
            Guid userId = TALTANORUtility.StringToGuid(Request["id"]);
            RoleSetting[] roleSettings = UserUtility.GetAllRoleSettingInfo(userId, Request.UserLanguages[0]);
            List<RoleSetting> toAddRoleSettings = new List<RoleSetting>();
            if (roleSettings != null && roleSettings.Length > 0)
            {
                foreach (RoleSetting roleSetting in roleSettings)
                {
                    if (roleSetting != null && roleSetting.Role != null && !existRoleIds.Contains(roleSetting.Role.Identifier))
                    {
                        toAddRoleSettings.Add(roleSetting);
                    }
                }
            }
            roleTableView = UserUtility.CreateRoleListTableViewForUserAndGroup(toAddRoleSettings.ToArray());
        }
        else
        {
            Role[] roleInfos = GetAllRoleInfo();
            List<Role> toAddRoles = new List<Role>();
            if (roleInfos != null && roleInfos.Length > 0)
            {
                foreach (Role role in roleInfos)
                {
                    if (!existRoleIds.Contains(role.Identifier))
                    {
                        toAddRoles.Add(role);
                    }
                }
            }
            roleTableView = UserUtility.CreateRoleListTableView(toAddRoles.ToArray());
        }


        serializerData.Add("addroletable", roleTableView);
    }

    /// <summary>
    /// Lists roles from the manager in the request's first language. The caller tolerates a null
    /// result.
    /// </summary>
    private Role[] GetAllRoleInfo()
    {
        Role[] roles = null;
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        roles = userManager.EnumerateRole(Request.UserLanguages[0]);
        return roles;
    }

}
