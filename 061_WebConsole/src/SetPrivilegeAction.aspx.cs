/*
 * Lists, adds, edits and releases role settings (privileges) on the resource given by "id" and
 * "type", and answers in JSON. The two "show…table" actions fill the add or edit dialog, write
 * their own reply and return early. Every other action, including "show" and any unknown action,
 * ends by rebuilding the sorted privilege list, so a change is followed by the new list in the
 * same reply. All branches write into the serializerData field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using WebConsole.Business;
using ZenvoNor;
using WebConsole.Serialize;
using System.Web.Security;
using Resources;
using log4net;
using System.Security.Principal;
using ZenvoNor.UniversalConnector;

public partial class Operating_Action_SetPrivilegeAction : TALTANORPage
{
    /// <summary>
    /// ASP.NET creates a new page object for each request, so this table starts empty every time
    /// and collects every key of the one JSON reply.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    #region 控件事件处理

    /// <summary>
    /// 页面的Load事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["action"])
        {
            case "show":
                // Unlike the dialog actions below, "show" falls through, so its reply carries the
                // path together with the privilege list.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                break;
            case "showaddprivilegetable":
                serializerData.Add("rolelisttable", InitRoleListTable(null));
                serializerData.Add("userlist", InitUserList());
                TALTANORMenu menu = TALTANORUtility.GetNodepath(Request["id"]);
                // The last menu item of the node path is the current resource, and its name is
                // shown in the add dialog.
                TALTANORMenuItem item = menu.GetItem(menu.GetItemCount() - 1);
                serializerData.Add("ResourceName", item.name);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            case "showeditprivilegetable":
                // The string has colon-separated parts: part 0 is the user id, part 1 the role
                // ids, part 2 the resource id. Parts 0 and 2 find the setting, and part 1 ticks
                // its roles in the role table.
                string privilegeIdString = Request["privilegeidstring"];
                if (!string.IsNullOrEmpty(privilegeIdString))
                {
                    String[] privilegeidstrArray = TALTANORUtility.StringSplit(privilegeIdString, ':');
                    IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
                    RoleSetting rolesetting = userManager.GetRoleSetting(TALTANORUtility.StringToGuid(privilegeidstrArray[0]), TALTANORUtility.StringToGuid(privilegeidstrArray[2]));

                    if (rolesetting != null)
                    {
                        serializerData.Add("rolelisttable", InitRoleListTable(privilegeidstrArray[1]));
                        serializerData.Add("userid", rolesetting.User.Identifier.ToString("N"));
                        serializerData.Add("locationid", rolesetting.LocationId.ToString("N"));
                        serializerData.Add("username", rolesetting.User.Name);
                        serializerData.Add("localstring", rolesetting.Location);
                        // The takeover flag is the value that add and edit set from the
                        // "childrencheckbox" parameter.
                        serializerData.Add("takeover", rolesetting.IsTakeOver);
                    }

                }
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            case "add":
                AddPrivilege();
                break;
            case "edit":
                EditPrivilege();
                break;
            case "release":
                ReleaseSelectedPrivilege();
                break;
        }

        // Reached after add, edit, release, show and any unknown action, so each of them gets the
        // fresh list.
        InitPrivilegeTableView(serializerData);

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));

    }
    private void InitPrivilegeTableView(Hashtable serializerData)
    {
        RoleSetting[] privilegeList = GetPrivilegeList();
        //按照帐号名排序
        Array.Sort(privilegeList, TALTANORComparison.ComparePrivilegeByUserAccountName);

        Dictionary<Guid, List<RoleSetting>> privilegeDic = ReorganizePrivilege(privilegeList);
        TALTANORTableView privilegeListTableView = PrivilegeUtility.CreatePrivilegeListTableView(privilegeDic);

        serializerData.Add("type", Request["type"]);
        serializerData.Add("privilegelist", privilegeListTableView);
    }
    /// <summary>
    /// Groups settings by user identifier in input order. For example, settings s1 (user A), s2 (B)
    /// and s3 (A) give A→[s1, s3] and B→[s2]. Null or empty input gives an empty dictionary.
    /// </summary>
    private Dictionary<Guid, List<RoleSetting>> ReorganizePrivilege(RoleSetting[] privilegeList)
    {
        Dictionary<Guid, List<RoleSetting>> privilegeDic = new Dictionary<Guid, List<RoleSetting>>();
        if (privilegeList != null && privilegeList.Length > 0)
        {
            foreach (RoleSetting roleSetting in privilegeList)
            {
                if (privilegeDic.ContainsKey(roleSetting.User.Identifier))
                {
                    List<RoleSetting> tmproleList = privilegeDic[roleSetting.User.Identifier];
                    tmproleList.Add(roleSetting);
                    privilegeDic[roleSetting.User.Identifier] = tmproleList;
                }
                else
                {
                    privilegeDic.Add(roleSetting.User.Identifier, new List<RoleSetting>() { roleSetting });
                }

            }
        }

        return privilegeDic;
    }
    /// <summary>
    /// AddPriveilege页面中role的列表
    /// </summary>
    /// <returns></returns>
    private TALTANORTableView InitRoleListTable(string roleIdStr)
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

        //resource类型下的role
        Role[] roleArray = userManager.EnumerateRoleByType(RoleType.ForResource, Request.UserLanguages[0]);
        TALTANORTableView taltanorTableView = new TALTANORTableView();
        UserUtility.RoleListTableModel roleListTableModel = new UserUtility.RoleListTableModel(2);
        String[] rowIdArray = UserUtility.GetRoleListTableRowId(roleArray);
        roleListTableModel.SetObjects(roleArray, rowIdArray, null, GetSelectedArray(roleIdStr, rowIdArray));
        taltanorTableView = TALTANORUtility.CreateTALTANORTableView(roleListTableModel);

        return taltanorTableView;
    }

    /// <summary>
    /// A row counts as selected when its id appears anywhere in roleIdStr, so "a/b" ticks rows "a"
    /// and "b". A null or empty string leaves all false.
    /// </summary>
    private bool[] GetSelectedArray(string roleIdStr, string[] rowIds)
    {
        bool[] selectedArray = new bool[rowIds.Length];
        if (!string.IsNullOrEmpty(roleIdStr))
        {
            for (int i = 0; i < rowIds.Length; i++)
            {
                if (roleIdStr.Contains(rowIds[i]))
                {
                    selectedArray[i] = true;
                }
            }
        }
        return selectedArray;
    }



    /// <summary>
    /// AddPrivilege页面中userAccount的列表
    /// </summary>
    /// <returns></returns>
    private TALTANORMenu InitUserList()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        UserAccountCollection accounts = userManager.EnumerateUserAccount();
        UserGroup[] groups = userManager.EnumerateUserGroup();
        TALTANORMenu taltanorMenu = new TALTANORMenu();
        // This id equals the "userlistcombox" parameter that AddPrivilege parses as the user id.
        taltanorMenu.id = "userlistcombox";
        taltanorMenu.name = "userlistcombox";

        TALTANORMenuItem alluserTaltanorMenuItem = new TALTANORMenuItem();
        alluserTaltanorMenuItem.name = Resources.Messages.Text_User;
        alluserTaltanorMenuItem.id = "alluser";
        alluserTaltanorMenuItem.menuItemType = "OptGroup";
        foreach (ZenvoNor.Model.UserAccount account in accounts)
        {
            TALTANORMenuItem userTaltanorMenuItem = new TALTANORMenuItem();
            userTaltanorMenuItem.name = account.Name;
            userTaltanorMenuItem.id = taltanorMenu.id + account.Name;
            userTaltanorMenuItem.action = TALTANORUtility.GuidToString(account.Identifier);
            alluserTaltanorMenuItem.Add(userTaltanorMenuItem);
        }
        taltanorMenu.Add(alluserTaltanorMenuItem);

        TALTANORMenuItem allgroupTaltanorMenuItem = new TALTANORMenuItem();
        allgroupTaltanorMenuItem.name = Resources.Messages.Text_Group;
        allgroupTaltanorMenuItem.menuItemType = "OptGroup";
        allgroupTaltanorMenuItem.id = "allgroup";
        foreach (UserGroup group in groups)
        {
            TALTANORMenuItem userTaltanorMenuItem = new TALTANORMenuItem();
            userTaltanorMenuItem.name = group.Name;
            userTaltanorMenuItem.id = taltanorMenu.id + group.Name;
            userTaltanorMenuItem.action = TALTANORUtility.GuidToString(group.Identifier);
            allgroupTaltanorMenuItem.Add(userTaltanorMenuItem);
        }
        taltanorMenu.Add(allgroupTaltanorMenuItem);

        return taltanorMenu;

    }

    /// <summary>
    /// Converts the request "type" to an ElementType and asks for the role settings on that
    /// resource in the browser's first language.
    /// </summary>
    private RoleSetting[] GetPrivilegeList()
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        // Types not listed below stay ElementType.Unknown when they are passed on.
        ElementType elementType = ElementType.Unknown;
        switch (Request["type"])
        {
            case "category":
            case "group":
                elementType = ElementType.ServerGroup;
                break;
            case "physicalgroup":
            case "datacenter":
                elementType = ElementType.PhysicalGroup;
                break;
            case "vmsmanager":
                elementType = ElementType.Manager;
                break;
            case "machine":
                elementType = ElementType.Machine;
                break;
        }

        RoleSetting[] roleSettingArray = userManager.EnumerateRoleSettingByResourceId(id, elementType, Request.UserLanguages[0]);

        return roleSettingArray;
    }


    /// <summary>
    /// Each entry has the form "user:roles:resource", with role ids separated by '/', and it
    /// becomes one RoleRelation per role. For example, "U:R1/R2:T" gives (U,R1,T) and (U,R2,T).
    /// Entries with fewer than three parts are skipped.
    /// </summary>
    private void ReleaseSelectedPrivilege()
    {
        string privilegeId = Request["privilegeidstring"];
        String[] privilegeIdArray = TALTANORUtility.StringSplit(privilegeId);

        List<RoleRelation> roleSettingList = new List<RoleRelation>();
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

        if (privilegeIdArray != null)
        {
            for (int i = 0; i < privilegeIdArray.Length; i++)
            {
                string item = privilegeIdArray[i];
                if (!string.IsNullOrEmpty(item))
                {
                    string[] itemarray = TALTANORUtility.StringSplit(item, ':');
                    if (itemarray.Length >= 3)
                    {
                        string[] roleIdArray = TALTANORUtility.StringSplit(itemarray[1], '/');
                        for (int j = 0; j < roleIdArray.Length; j++)
                        {
                            RoleRelation setting = new RoleRelation();
                            setting.UserAccountId = TALTANORUtility.StringToGuid(itemarray[0]);
                            setting.RoleId = TALTANORUtility.StringToGuid(roleIdArray[j]);
                            setting.TargetResourceId = TALTANORUtility.StringToGuid(itemarray[2]);
                            roleSettingList.Add(setting);
                        }
                    }
                    
                }
            }

            // The manager is called only when at least one relation was built, and it gets all of
            // them in one call.
            if (roleSettingList.Count > 0)
            {
                userManager.ReleaseRoleFromResource(roleSettingList.ToArray());
            }
        }
    }


    /// <summary>
    /// Needs both role ids and a chosen user. One relation (target resource, user, takeover) is
    /// added with every chosen role id in a single call. No RoleId is set on the relation itself.
    /// </summary>
    private void AddPrivilege()
    {
        if (!string.IsNullOrEmpty(Request["roleids"]) && !string.IsNullOrEmpty(Request["userlistcombox"]))
        {
            Guid[] roleIdArray = TALTANORUtility.StringToGuidArray(Request["roleids"]);
            Guid userid = TALTANORUtility.StringToGuid(Request["userlistcombox"]);
            bool istakeover = true;
            // The checkbox counts as ticked only when it posts a non-empty value; a missing or
            // empty value means no takeover.
            if (string.IsNullOrEmpty(Request["childrencheckbox"]))
            {
                istakeover = false;
            }
                RoleRelation setting = new RoleRelation();
                setting.TargetResourceId = TALTANORUtility.StringToGuid(Request["id"]);
                setting.UserAccountId = userid;
                setting.IsTakeOverRole = istakeover;

                IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
                userManager.AddRolesToResource(setting, roleIdArray);
            
        }
    }

    /// <summary>
    /// Replaces one role of a user on a location. The old role id is part 1 of the colon-separated
    /// "selectedroleid", and the new one is the single "roleids" value.
    /// </summary>
    private void EditPrivilege()
    {
        if (!string.IsNullOrEmpty(Request["roleids"]))
        {
            string[] selectedArray = TALTANORUtility.StringSplit(Request["selectedroleid"], ':');
            Guid oldroleid = TALTANORUtility.StringToGuid(selectedArray[1]);
            Guid roleid = TALTANORUtility.StringToGuid(Request["roleids"]);
            Guid locationid = TALTANORUtility.StringToGuid(Request["locationid"]);
            bool istakeover = true;
            if (string.IsNullOrEmpty(Request["childrencheckbox"]))
            {
                istakeover = false;
            }

            //根目录默认继承
            Guid rootGroupId = Guid.Empty;
            // Guid.Empty marks the root location, and there takeover is forced on whatever the
            // checkbox says.
            if (rootGroupId.Equals(locationid))
            {
                istakeover = true;
            }

            RoleRelation setting = new RoleRelation();
            setting.TargetResourceId = locationid;
            setting.RoleId = roleid;
            setting.UserAccountId = TALTANORUtility.StringToGuid(Request["userid"]);
            setting.IsTakeOverRole = istakeover;


            IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            // The manager gets the new relation together with the old role id, so it can find the
            // setting being replaced.
            userManager.ChangeRoleToResource(setting, oldroleid);
        }
    }
    #endregion
}
