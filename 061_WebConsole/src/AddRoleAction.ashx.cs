/*
 * Serves the add/edit role screen as a JSON endpoint. The request's "action" value picks one
 * handler, and that handler stores its results under fixed keys in the serializerData hashtable.
 * Page_Load then serializes that hashtable into the response. The init actions build privilege
 * trees and user and group tables for a new or existing role, the addgroup and adduser actions
 * list candidates the client does not already show, and save turns the posted ids and checked
 * privileges into a create or update call on the user manager. Table rows are keyed by a user or
 * group id string followed by a location id string, and the save and filter paths split those keys
 * back at character 32.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.SessionState;

using log4net;
using Resources;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;

using WebConsole.Business;

using WebConsole.Serialize;
using WebConsole.Web.Util;
using Role = ZenvoNor.Model.Role;

/// <summary>
/// Page handler that also requires session state; every public entry goes through Page_Load, and
/// all output is the single JSON object built from serializerData.
/// </summary>
public class Control_User_Action_AddRoleAction : TALTANORPage, IRequiresSessionState
{
	/// <summary>
	/// Hides the inherited Profile with a typed view of the context profile; the explicit cast
	/// throws InvalidCastException if the context holds another profile type.
	/// </summary>
	protected new System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
		}
	}
	/// <summary>
	/// Typed view of the running application object, again by explicit cast of the context's
	/// application instance.
	/// </summary>
	protected ASP.global_asax ApplicationInstance
	{
		get
		{
			return ((ASP.global_asax)(this.Context.ApplicationInstance));
		}
	}


	protected void Page_Load(object sender, System.EventArgs e)
	{
		// "action" selects the handler; "save" in turn reads "actiontype" to choose between create
		// and update.
		string action = Request["action"];

		// An unknown or missing action matches no case, so the response is the JSON for an empty
		// hashtable.
		switch (action)
		{
			case "addinit":
				AddInit();
				break;
			case "editinit":
				EditInit();
				break;
			case "save":
				SaveRole();
				break;
			case "addgroup":
				AddGroup();
				break;
			case "adduser":
				AddUser();
				break;
		}

		// Serialization happens after the switch, so each handler only fills serializerData and
		// never writes to the response itself; the save path adds no keys and therefore returns an
		// empty object.
		string jsonStr = "";
		jsonStr = WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData);
		Response.Write(jsonStr);
	}

	private void SaveRole()
	{
		// The actiontype values reuse the names of the init actions, so the client echoes back the
		// mode it opened the screen with: "addinit" creates and "editinit" updates.
		string action = Request["actiontype"];

		switch (action)
		{
			case "addinit":
				AddAction();
				break;
			case "editinit":
				EditAction();
				break;
		}
	}

	/// <summary>
	/// Per-request result bag read by Page_Load. Hashtable.Add throws ArgumentException on a
	/// repeated key, so within one request each key may be written only once.
	/// </summary>
	private Hashtable serializerData = new Hashtable();

	/// <summary>
	/// Adds the privilege tree(s) for the role. An empty id means a new role and adds both the
	/// system and resource trees, built from the initial privilege lists. Otherwise it adds just
	/// the one tree that matches the role's scope.
	/// </summary>
	private void InitPrivilegeTree(Guid roleId, RoleType roleType)
	{
		TALTANORPrivilegeTree systemPrivilegeTree = null;
		TALTANORPrivilegeTree resourcePrivilegeTree = null;
		Dictionary<Privilege, bool> dic_SystemPrivilege = null;
		Dictionary<Privilege, bool> dic_ResourcePrivilege = null;

		IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

		// Privilege names are requested in the first language of the browser's Accept-Language
		// list.
		string language = Request.UserLanguages[0];

		//新規登録の場合
		if (roleId.Equals(Guid.Empty))
		{
			dic_SystemPrivilege = userManager.EnumerateInitPrivilege(RoleType.ForSystem, language);
			dic_ResourcePrivilege = userManager.EnumerateInitPrivilege(RoleType.ForResource, language);

			systemPrivilegeTree = UserUtility.GetChildPrivilegeTree(dic_SystemPrivilege);
			resourcePrivilegeTree = UserUtility.GetChildPrivilegeTree(dic_ResourcePrivilege);

			serializerData.Add("systemPrivilegeTree", systemPrivilegeTree);
			serializerData.Add("resourcePrivilegeTree", resourcePrivilegeTree);

			// Returning here keeps the edit branch from adding the same keys a second time, which
			// Hashtable.Add would reject.
			return;
		}

		//編集時の場合 (a role the connector makes carries its authority beside its scope)
		switch (roleType & (RoleType.ForSystem | RoleType.ForResource))
		{
			// After masking, a role with exactly one scope flag matches a case. If both flags or
			// neither are set, no case matches and no tree key is written.
			case RoleType.ForSystem:
				dic_SystemPrivilege = userManager.EnumeratePrivilege(roleId, language);
				systemPrivilegeTree = UserUtility.GetChildPrivilegeTree(dic_SystemPrivilege);
				serializerData.Add("systemPrivilegeTree", systemPrivilegeTree);
				break;
			case RoleType.ForResource:
				dic_ResourcePrivilege = userManager.EnumeratePrivilege(roleId, language);
				resourcePrivilegeTree = UserUtility.GetChildPrivilegeTree(dic_ResourcePrivilege);
				serializerData.Add("resourcePrivilegeTree", resourcePrivilegeTree);
				break;
		}
	}

	/// <summary>
	/// Prepares a blank role form: breadcrumb ending in the localized "new" text, default type
	/// ForSystem, both initial privilege trees, and the full group and user tables to choose from.
	/// </summary>
	private void AddInit()
	{
		string nodepathnew = (string)GetGlobalResourceObject("Messages", "Text_New");
		// The link argument is an inert javascript URL, so the last breadcrumb entry does not
		// navigate.
		serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], nodepathnew, "javascript:return void(0);"));
		//  role type
		serializerData.Add("type", RoleType.ForSystem.ToString());
		//  namelist of available privilege
		InitPrivilegeTree(Guid.Empty, RoleType.Unknown);
		//  datatable of all usergroup
		InitUserGroupListTable();
		//  datatable of all user
		InitUserListTable();
	}

	/// <summary>
	/// Loads an existing role by the posted "roleid" and returns its name, description, type, its
	/// scope's privilege tree, and the groups and users it is currently assigned to.
	/// </summary>
	private void EditInit()
	{
		string reqRoleId = Request["roleid"];
		Guid roleId = TALTANORUtility.StringToGuid(reqRoleId);
		Role role = null;
		IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		// The role is read with the caller's language so that the returned name and description
		// are localized.
		role = userManager.QueryRole(roleId, Request.UserLanguages[0]);

		serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], role.Name, "javascript:return void(0);"));

		//  rolename
		serializerData.Add("rolename", role.Name);
		//  roledescription
		serializerData.Add("roledescription", role.Description);
		//  role type
		serializerData.Add("type", role.RoleType.ToString());
		//  namelist of available privilege for editing
		InitPrivilegeTree(roleId, role.RoleType);
		//  datatable of usergroups to which the setting in this role is applied
		serializerData.Add("belongedgrouplisttable", InitSetGroupListTable(roleId));
		//  datatable of user or usergroup to which the setting in this role is applied
		serializerData.Add("setuserlisttable", InitSetUserListTable(roleId));
	}

	/// <summary>
	/// Creates a new role from posted form fields. Group and user id lists come as delimited
	/// strings converted by StringToGuidArray, and the privileges come from GetPrivilegeList.
	/// </summary>
	private void AddAction()
	{
		//  rolename
		string rolename = Request["rolename"];
		//  role type
		string roleType = Request["setobjecttype"];
		//  roledescription
		string roledescription = Request["roledescription"];

		//  idArray of the selected groups
		Guid[] usergroupIdArray = TALTANORUtility.StringToGuidArray(Request["selectedgroupids"]);
		//  idArray of the selected users
		Guid[] userIdArray = TALTANORUtility.StringToGuidArray(Request["selecteduserids"]);


		Role role = new Role();
		role.Name = rolename;
		// Enum.Parse throws ArgumentNullException for a missing value and ArgumentException for a
		// name that is not a RoleType member, so the client must post an exact member name such as
		// "ForSystem".
		role.RoleType = (RoleType)Enum.Parse(typeof(RoleType), roleType);
		role.Description = roledescription;

		IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		userManager.CreateRoleSetting(role, GetPrivilegeList().ToArray(), usergroupIdArray, userIdArray);
	}

	/// <summary>
	/// Updates an existing role. The stored role is loaded first so that fields not posted here
	/// keep their values; then name and description are overwritten and the user and group
	/// assignments are rebuilt from the posted row keys.
	/// </summary>
	private void EditAction()
	{
		string reqRoleId = Request["roleid"];
		Guid roleId = TALTANORUtility.StringToGuid(reqRoleId);

		IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;

		Role role = userManager.QueryRole(roleId, Request.UserLanguages[0]);

		string roledescription = Request["roledescription"];
		role.Description = roledescription;

		string rolename = Request["roleName"];
		role.Name = rolename;

		//  RoleSetting Array of the selected users	
		List<RoleSetting> userRoleSettinglist = new List<RoleSetting>();
		// Each selected user entry is a row key as produced by GetRoleSettingIds: characters 0 to
		// 31 give the user id and characters 32 to 63 the location id, so every entry must be at
		// least 64 characters long.
		string[] selectedUsers = TALTANORUtility.StringSplit(Request["selecteduserids"]);

		if (selectedUsers != null && selectedUsers.Length > 0)
		{
			// Stays empty unless takeover flags are posted. The flags are read by the same index
			// as selectedUsers, so the two lists must be the same length and in the same order.
			string[] isTakeOverArray = new string[0];
			if (!string.IsNullOrEmpty(Request["userIsTakeOverArray"]))
			{
				isTakeOverArray = TALTANORUtility.StringSplit(Request["userIsTakeOverArray"]);
			}

			// A single stub role carrying only the id is shared by every new setting; the role's
			// own data travels separately in the role argument.
			Role tempRole = new Role();
			tempRole.Identifier = roleId;
			for (int i = 0; i < selectedUsers.Length; i++)
			{
				RoleSetting roleSetting = new RoleSetting();
				roleSetting.Role = tempRole;
				UserAccount user = new UserAccount();
				user.Identifier = TALTANORUtility.StringToGuid(selectedUsers[i].Substring(0, 32));
				roleSetting.User = user;
				roleSetting.LocationId = TALTANORUtility.StringToGuid(selectedUsers[i].Substring(32, 32));
				// bool.Parse accepts "True" or "False" in any case, which is the text the table
				// models put in displayValue via bool.ToString. Any other value throws
				// FormatException.
				roleSetting.IsTakeOver = bool.Parse(isTakeOverArray[i]);
				userRoleSettinglist.Add(roleSetting);
			}
		}

		//  RoleSetting Array of the selected usergroups	
		string[] selectedUserGroups = TALTANORUtility.StringSplit(Request["selectedgroupids"]);
		List<RoleSetting> roleSettingList = new List<RoleSetting>();
		if (selectedUserGroups != null && selectedUserGroups.Length > 0)
		{
			// The group flags and group role lists are split on '_' rather than the default
			// separator. The loop walks them by index in step with selectedUserGroups, and the
			// loop count comes from groupOwnedRolesIdArray.
			string[] presetObjArray = TALTANORUtility.StringSplit(Request["groupIsTakeOverArray"], '_');
			string[] rolenameArray = TALTANORUtility.StringSplit(Request["groupOwnedRolesIdArray"], '_');
			string tempPresetObj = string.Empty;
			string tempdel = string.Empty;
			Role tempRole = new Role();
			tempRole.Identifier = roleId;
			for (int i = 0; i < rolenameArray.Length; i++)
			{
				UserAccount tempUser = new UserAccount();
				if (!string.IsNullOrEmpty(selectedUserGroups[i]))
				{
					tempPresetObj = selectedUserGroups[i].Substring(32, 32);
					// For a group setting, the group's id is carried in a UserAccount's Identifier
					// field, because RoleSetting holds its subject as a User.
					tempUser.Identifier = TALTANORUtility.StringToGuid(selectedUserGroups[i].Substring(0, 32));
				}
				tempdel = presetObjArray[i];

				RoleSetting roleSetting = new RoleSetting();
				roleSetting.Role = tempRole;
				roleSetting.User = tempUser;
				roleSetting.LocationId = TALTANORUtility.StringToGuid(tempPresetObj);
				roleSetting.IsTakeOver = bool.Parse(tempdel);
				roleSettingList.Add(roleSetting);
			}
		}
		//  Edit role
		userManager.UpdateRoleSetting(role, GetPrivilegeList(), roleSettingList.ToArray(), userRoleSettinglist.ToArray());
	}

	/// <summary>
	/// Returns the privileges whose ids the client checked. Each entry in the comma-separated
	/// "checkeditem" is matched against the Identifier in "N" form, which is 32 hex digits with no
	/// hyphens or braces. For example, "aa..01,bb..02" keeps only the two privileges with those
	/// ids.
	/// </summary>
	private List<Privilege> GetPrivilegeList()
	{
		Dictionary<Privilege, bool> dic_Privilege = null;
		IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		// The candidate set is the list returned for an empty role id, so a posted id that is not
		// in that list is silently dropped.
		dic_Privilege = userManager.EnumeratePrivilege(Guid.Empty, Request.UserLanguages[0]);
		List<Privilege> privilegeInfo = new List<Privilege>();
		string checkeditem = Request["checkeditem"];
		string[] arrCheckedItem = null;
		// An empty or missing checkeditem leaves arrCheckedItem null, and the method returns an
		// empty list rather than null.
		if (!String.IsNullOrEmpty(checkeditem))
		{
			arrCheckedItem = checkeditem.Split(',');
		}

		if (dic_Privilege != null && dic_Privilege.Count > 0 && arrCheckedItem != null)
		{
			List<string> checkedList = new List<string>(arrCheckedItem);
			foreach (KeyValuePair<Privilege, bool> kvp in dic_Privilege)
			{
				Privilege privilege = kvp.Key;
				if (privilege != null)
				{
					if (checkedList.Contains(privilege.Identifier.ToString("N")))
					{
						privilegeInfo.Add(privilege);
					}
				}
			}
		}

		return privilegeInfo;
	}


	/// <summary>
	/// Adds a table of every user group under "usergrouplisttable"; used only when adding a role.
	/// </summary>
	private void InitUserGroupListTable()
	{
		UserGroup[] userGroupList = UserUtility.GetAllUserGroup();
		TALTANORTableView tableView = UserUtility.CreateUserGroupListTableView(userGroupList);
		serializerData.Add("usergrouplisttable", tableView);
	}

	/// <summary>
	/// Adds a table of every user account under "userlisttable"; used only when adding a role.
	/// </summary>
	private void InitUserListTable()
	{
		IUserManager usermanager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		UserAccountCollection userCollect = usermanager.EnumerateUserAccount();

		TALTANORTableView tableView = UserUtility.CreateUserListTableView(userCollect.ToArray());
		serializerData.Add("userlisttable", tableView);
	}

	/// <summary>
	/// Builds the table of groups that hold this role, by flattening each group into a
	/// UserGroupSetting row.
	/// </summary>
	private TALTANORTableView InitSetGroupListTable(Guid roleIdentifier)
	{
		IUserManager usermanager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		UserGroup[] userGroupList = usermanager.EnumerateUserGroupByRoleId(roleIdentifier, Request.UserLanguages[0]);

		UserGroupSetting[] userGroupSettingList = GetUserGroupSettingInfo(userGroupList);
		TALTANORTableView tableView = CreateSetGroupListTableView(userGroupSettingList);
		return tableView;
	}

	/// <summary>
	/// Flattens each group together with its first owned role setting into one table row. Each
	/// group must have at least one entry in OwnedRoleSettings, otherwise indexing [0] throws.
	/// </summary>
	private UserGroupSetting[] GetUserGroupSettingInfo(UserGroup[] userGroupList)
	{
		string symbol = Resources.Messages.Symbol_Comma;
		List<UserGroupSetting> userGroupSettingList = new List<UserGroupSetting>();
		foreach (UserGroup userGroup in userGroupList)
		{
			UserGroupSetting userGroupSetting = new UserGroupSetting();
			userGroupSetting.UserGroupId = userGroup.Identifier;
			userGroupSetting.UserGroupName = userGroup.Name;
			userGroupSetting.Description = userGroup.Description;
			userGroupSetting.User = userGroup.OwnedRoleSettings[0].User;

			string tempOwnedRoleIds = string.Empty;
			string tempOwnedRoleNames = string.Empty;
			// Joins the owned role ids and names, adding the resource separator after each one.
			for (int i = 0; i < userGroup.OwnedRoles.Length; i++)
			{
				tempOwnedRoleIds = tempOwnedRoleIds + TALTANORUtility.GuidToString(userGroup.OwnedRoles[i].Identifier) + symbol;
				tempOwnedRoleNames = tempOwnedRoleNames + userGroup.OwnedRoles[i].Name + symbol;
			}
			if (!string.IsNullOrEmpty(tempOwnedRoleIds))
			{
				// Dropping one character removes the trailing separator, and this is exact only
				// when the separator is one character long. For example, ids A and B with "," give
				// "A,B," and then "A,B". A group with no owned roles leaves both fields null.
				userGroupSetting.OwnedRoleIds = tempOwnedRoleIds.Substring(0, tempOwnedRoleIds.Length - 1);
			}
			if (!string.IsNullOrEmpty(tempOwnedRoleNames))
			{
				userGroupSetting.OwnedRoleNames = tempOwnedRoleNames.Substring(0, tempOwnedRoleNames.Length - 1);
			}

			// Location, type, view type, id and takeover flag all come from the first role setting
			// only, so any later settings of the group are not shown.
			userGroupSetting.Location = userGroup.OwnedRoleSettings[0].Location;
			userGroupSetting.LocationType = userGroup.OwnedRoleSettings[0].LocationType;
			userGroupSetting.LocationViewType = userGroup.OwnedRoleSettings[0].LocationViewType;
			userGroupSetting.LocationId = userGroup.OwnedRoleSettings[0].LocationId;
			userGroupSetting.IsTakeOver = userGroup.OwnedRoleSettings[0].IsTakeOver;

			userGroupSettingList.Add(userGroupSetting);
		}

		return userGroupSettingList.ToArray();
	}

	/// <summary>
	/// Builds the table of users assigned to this role. There can be one row per user and location,
	/// because each row is a RoleSetting.
	/// </summary>
	private TALTANORTableView InitSetUserListTable(Guid roleIdentifier)
	{
		IUserManager usermanager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		RoleSetting[] userList = usermanager.EnumerateRoleSettingByRoleId(roleIdentifier, Request.UserLanguages[0]);

		TALTANORTableView tableView = CreateUserListTableView(userList);
		return tableView;
	}

	/// <summary>
	/// Seven-column table for assigned users, with row keys from GetRoleSettingIds so that the
	/// client can post them back in selecteduserids.
	/// </summary>
	private TALTANORTableView CreateUserListTableView(RoleSetting[] userList)
	{
		TALTANORTableView tableView = new TALTANORTableView();

		//user table
		UserListTableModel model = new UserListTableModel(7);
		model.SetObjects(userList, GetRoleSettingIds(userList));
		tableView = TALTANORUtility.CreateTALTANORTableView(model);
		return tableView;
	}

	/// <summary>
	/// Cell model for the "add user" candidate table. Column order: name, certification, last
	/// login, enabled state, description, account type, location. A null object, a null User or an
	/// unknown column gives an empty text cell.
	/// </summary>
	public class UserListTableModelForAdd : TALTANORTableModel
	{
		public UserListTableModelForAdd(int columnCount) : base(columnCount)
		{
		}

		public override TALTANORTableCell ConvertToCell(object obj, int column)
		{
			TALTANORTableCell cell = new TALTANORTableCell();
			cell = TALTANORTableCell.CreateTextCell("");
			RoleSetting roleSetting = obj as RoleSetting;
			if (roleSetting != null && roleSetting.User != null)
			{
				switch (column)
				{
					case 0:            //name
						cell = TALTANORTableCell.CreateTextCell(roleSetting.User.Name);
						cell.SetSortValue(roleSetting.User.Name);
						// The name cell also carries the takeover flag as "True"/"False" in
						// displayValue, where EditAction's bool.Parse can read it.
						cell.displayValue = roleSetting.IsTakeOver.ToString();
						break;
					case 1:            //certificate typeetc
						cell = TALTANORTableCell.CreateTextCell(UserUtility.CertificationTypeToString(roleSetting.User.CertificationType));
						cell.SetSortValue(cell.text);
						break;
					case 2:            //the latest login date and time
						if (roleSetting.User.LoginDate != null)
						{
							cell = TALTANORTableCell.CreateDateTimeCell(roleSetting.User.LoginDate);
							// Dated rows sort by Ticks, and never-logged-in rows sort by -1. Ticks
							// are never negative, so those rows sort before every dated row in
							// ascending order.
							cell.SetSortValue(roleSetting.User.LoginDate.Value.Ticks);
						}
						else
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
							cell.SetSortValue(-1);
						}
						break;
					case 3:
						if (roleSetting.User.Disabled)
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Text_Disable);
						}
						else
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Text_Enable);
						}
						cell.SetSortValue(cell.text);
						break;
					case 4:            // description
						cell = TALTANORTableCell.CreateTextCell(roleSetting.User.Description);
						cell.SetSortValue(roleSetting.User.Description);
						break;
					case 5:            // user role
						int userAuthority = (int)roleSetting.User.Authority;
						UserAccountType userAuthorityType = roleSetting.User.Authority;
						cell = TALTANORTableCell.CreateTextCell(UserUtility.UserAccountTypeToString(userAuthorityType));
						// Sorted by the numeric enum value while showing the localized name, so
						// the order follows the enum rather than the alphabet.
						cell.SetSortValue(userAuthority);
						break;
					case 6:        //location of the rolesetting
						cell = TALTANORTableCell.CreateTextCell(roleSetting.Location);
						// The location id rides in displayValue, converted with GuidToString,
						// alongside the visible location text.
						cell.displayValue = TALTANORUtility.GuidToString(roleSetting.LocationId);
						cell.SetSortValue(roleSetting.Location);
						break;
				}
			}
			return cell;
		}
	}
	/// <summary>
	/// Cell model for the assigned-user table, with a different column order from the add model:
	/// name, description, location, account type, certification, last login, enabled state. Unlike
	/// the add model it does not check User for null before reading it.
	/// </summary>
	public class UserListTableModel : TALTANORTableModel
	{
		public UserListTableModel(int columnCount) : base(columnCount) { }

		public override TALTANORTableCell ConvertToCell(object obj, int column)
		{
			TALTANORTableCell cell = new TALTANORTableCell();
			cell = TALTANORTableCell.CreateTextCell("");

			RoleSetting roleSetting = obj as RoleSetting;

			if (roleSetting != null)
			{
				switch (column)
				{
					case 0:            //name
						cell = TALTANORTableCell.CreateTextCell(roleSetting.User.Name);
						cell.SetSortValue(roleSetting.User.Name);
						cell.displayValue = roleSetting.IsTakeOver.ToString();
						break;
					case 1:            // description
						cell = TALTANORTableCell.CreateTextCell(roleSetting.User.Description);
						cell.SetSortValue(roleSetting.User.Description);
						break;
					case 2:        //location of the rolesetting
						cell = TALTANORTableCell.CreateTextCell(roleSetting.Location);
						cell.SetSortValue(roleSetting.Location);
						// Here the location id goes into displayValue in "N" form, 32 hex digits.
						cell.displayValue = roleSetting.LocationId.ToString("N");
						// With no location id or an unknown element type, the cell stays plain
						// text and no link is built.
						if (roleSetting.LocationId == Guid.Empty || roleSetting.LocationType == ElementType.Unknown)
						{
							break;
						}
						string showPerspective = string.Empty;
						string objtype = string.Empty;
						cell.type = "link";

						// Maps the view type to the perspective name and target type used by the
						// client link. A VirtualView location that is neither a physical group nor
						// a manager, or any other view type, leaves the matching string empty.
						switch (roleSetting.LocationViewType)
						{
							case ViewType.GroupView:
								showPerspective = "Operating";
								objtype = "category";
								break;
							case ViewType.ResourceView:
								showPerspective = "Resource";
								objtype = "physicalgroup";
								break;
							case ViewType.VirtualView:
								showPerspective = "Virtual";
								if (ElementType.PhysicalGroup.Equals(roleSetting.LocationType))
								{
									objtype = "datacenter";
								}
								else if (ElementType.Manager.Equals(roleSetting.LocationType))
								{
									objtype = "vmsmanager";
								}
								break;
						}
						// The location id appears twice, once as the node to open and once as
						// targetId, with targetType taken from the mapping above.
						cell.href = "javascript:changePerspectiveAndOpenDetailViewLink('" + showPerspective + "','" + roleSetting.LocationId.ToString("N") + "', {targetId:'" + roleSetting.LocationId.ToString("N") + "', targetType:'" + objtype + "'})";
						break;
					case 3:            // user role
						int userAuthority = (int)roleSetting.User.Authority;
						UserAccountType userAuthorityType = roleSetting.User.Authority;
						cell = TALTANORTableCell.CreateTextCell(UserUtility.UserAccountTypeToString(userAuthorityType));
						cell.SetSortValue(userAuthority);
						break;
					case 4:            //certificate typeetc
						cell = TALTANORTableCell.CreateTextCell(UserUtility.CertificationTypeToString(roleSetting.User.CertificationType));
						cell.SetSortValue(cell.text);
						break;
					case 5:            //the latest login date and time
						if (roleSetting.User.LoginDate != null)
						{
							cell = TALTANORTableCell.CreateDateTimeCell(roleSetting.User.LoginDate);
							cell.SetSortValue(roleSetting.User.LoginDate.Value.Ticks);
						}
						else
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
							cell.SetSortValue(-1);
						}
						break;
					case 6:
						if (roleSetting.User.Disabled)
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Text_Disable);
						}
						else
						{
							cell = TALTANORTableCell.CreateTextCell(Messages.Text_Enable);
						}
						cell.SetSortValue(cell.text);
						break;
				}
			}
			return cell;
		}
	}

	/// <summary>
	/// Cell model for the four-column group table: group name, description, location, owned roles.
	/// Unlike the user models, it returns null instead of an empty cell for an unknown column or an
	/// object that is not a UserGroupSetting.
	/// </summary>
	private class SetGroupListTableModel : TALTANORTableModel
	{
		public SetGroupListTableModel(int columnCount) : base(columnCount) { }

		public override TALTANORTableCell ConvertToCell(object obj, int column)
		{
			TALTANORTableCell cell = null;
			UserGroupSetting userGroupSetting = obj as UserGroupSetting;
			if (userGroupSetting != null)
			{
				switch (column)
				{
					case 0:        //usergroup's name
						cell = TALTANORTableCell.CreateTextCell(userGroupSetting.UserGroupName);
						cell.SetSortValue(cell.text);
						break;
					case 1:        //rolesetting's description
						cell = TALTANORTableCell.CreateTextCell(userGroupSetting.Description);
						cell.SetSortValue(cell.text);
						break;
					case 2:        //location of the rolesetting
						cell = TALTANORTableCell.CreateTextCell(userGroupSetting.Location);
						// The location cell carries the takeover flag in displayValue and repeats
						// the full location text as title.
						cell.displayValue = userGroupSetting.IsTakeOver.ToString();
						cell.title = userGroupSetting.Location;
						cell.SetSortValue(cell.text);
						// The same rule as the user table: a link is only built when both the
						// location id and its element type are known.
						if (userGroupSetting.LocationId == Guid.Empty || userGroupSetting.LocationType == ElementType.Unknown)
						{
							break;
						}
						string showPerspective = string.Empty;
						string objtype = string.Empty;
						cell.type = "link";

						switch (userGroupSetting.LocationViewType)
						{
							case ViewType.GroupView:
								showPerspective = "Operating";
								objtype = "category";
								break;
							case ViewType.ResourceView:
								showPerspective = "Resource";
								objtype = "physicalgroup";
								break;
							case ViewType.VirtualView:
								showPerspective = "Virtual";
								if (ElementType.PhysicalGroup.Equals(userGroupSetting.LocationType))
								{
									objtype = "datacenter";
								}
								else if (ElementType.Manager.Equals(userGroupSetting.LocationType))
								{
									objtype = "vmsmanager";
								}
								break;
						}
						cell.href = "javascript:changePerspectiveAndOpenDetailViewLink('" + showPerspective + "','" + userGroupSetting.LocationId.ToString("N") + "', {targetId:'" + userGroupSetting.LocationId.ToString("N") + "', targetType:'" + objtype + "'})";
						break;
					case 3:
						cell = TALTANORTableCell.CreateTextCell(userGroupSetting.OwnedRoleNames);
						// The visible text is the joined role names, and displayValue holds the
						// matching joined role ids in the same order.
						cell.displayValue = userGroupSetting.OwnedRoleIds;
						cell.SetSortValue(cell.text);
						break;
				}
			}
			return cell;
		}
	}

	/// <summary>
	/// Row object for the group tables, joining a group's own fields with the location and takeover
	/// data of its first role setting; filled only by GetUserGroupSettingInfo.
	/// </summary>
	private class UserGroupSetting
	{
		private System.Guid userGroupIdField;
		private string userGroupNameField;
		private string descriptionField;
		private UserAccount userField;
		private string ownedRoleIdsField;
		private string ownedRoleNamesField;
		private string locationField;
		private ElementType LocationTypeField;
		private ViewType LocationViewTypeField;
		private System.Guid locationIdField;
		private bool isTakeOverField;

		public System.Guid UserGroupId
		{
			get
			{
				return this.userGroupIdField;
			}
			set
			{
				this.userGroupIdField = value;
			}
		}

		public string UserGroupName
		{
			get
			{
				return this.userGroupNameField;
			}
			set
			{
				this.userGroupNameField = value;
			}
		}

		public string Description
		{
			get
			{
				return this.descriptionField;
			}
			set
			{
				this.descriptionField = value;
			}
		}

		public UserAccount User
		{
			get
			{
				return this.userField;
			}
			set
			{
				this.userField = value;
			}
		}

		public string OwnedRoleIds
		{
			get
			{
				return this.ownedRoleIdsField;
			}
			set
			{
				this.ownedRoleIdsField = value;
			}
		}

		public string OwnedRoleNames
		{
			get
			{
				return this.ownedRoleNamesField;
			}
			set
			{
				this.ownedRoleNamesField = value;
			}
		}

		public string Location
		{
			get
			{
				return this.locationField;
			}
			set
			{
				this.locationField = value;
			}
		}

		public ElementType LocationType
		{
			get
			{
				return this.LocationTypeField;
			}
			set
			{
				this.LocationTypeField = value;
			}
		}

		public ViewType LocationViewType
		{
			get
			{
				return this.LocationViewTypeField;
			}
			set
			{
				this.LocationViewTypeField = value;
			}
		}

		public System.Guid LocationId
		{
			get
			{
				return this.locationIdField;
			}
			set
			{
				this.locationIdField = value;
			}
		}

		public bool IsTakeOver
		{
			get
			{
				return this.isTakeOverField;
			}
			set
			{
				this.isTakeOverField = value;
			}
		}
	}

	/// <summary>
	/// Builds row keys as the user id string followed by the location id string, so the same user
	/// at two locations gets two distinct keys. Null settings and settings with no user are
	/// skipped, which leaves fewer keys than rows.
	/// </summary>
	private string[] GetRoleSettingIds(RoleSetting[] userList)
	{
		List<string> resultList = new List<string>();
		if (userList != null && userList.Length > 0)
		{
			foreach (RoleSetting roleSetting in userList)
			{
				if (roleSetting != null && roleSetting.User != null)
				{
					resultList.Add(TALTANORUtility.GuidToString(roleSetting.User.Identifier) + TALTANORUtility.GuidToString(roleSetting.LocationId));
				}
			}
		}
		return resultList.ToArray();
	}

	/// <summary>
	/// Lists groups that can still take this role, leaving out ids the client already shows.
	/// Exclusion uses UserUtility.GetExistId, not this class's GetExistId.
	/// </summary>
	private void AddGroup()
	{
		Guid roleIdentifier = TALTANORUtility.StringToGuid(Request["roleid"]);

		IUserManager usermanager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		UserGroup[] userGroupList = usermanager.EnumerateAvailableUserGroup(roleIdentifier, Request.UserLanguages[0]);
		List<Guid> existIdList = UserUtility.GetExistId();

		List<UserGroup> usergroupList = new List<UserGroup>();

		if (userGroupList != null)
		{
			foreach (UserGroup userGroup in userGroupList)
			{
				if (!existIdList.Contains(userGroup.Identifier))
				{
					usergroupList.Add(userGroup);
				}
			}

		}
		UserGroupSetting[] userGroupSettingList = GetUserGroupSettingInfo(usergroupList.ToArray());
		TALTANORTableView tableView = CreateSetGroupListTableView(userGroupSettingList);
		// Stored under its own key so the client can tell it apart from the
		// "belongedgrouplisttable" that EditInit returns.
		serializerData.Add("addbelongedgrouplisttable", tableView);
	}

	/// <summary>
	/// Lists user settings that can still take this role, leaving out any whose user id the client
	/// already shows.
	/// </summary>
	private void AddUser()
	{
		Guid roleIdentifier = TALTANORUtility.StringToGuid(Request["roleid"]);

		IUserManager usermanager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
		RoleSetting[] userList = usermanager.EnumerateAvailableUser(roleIdentifier, Request.UserLanguages[0]);
		List<Guid> existIdList = GetExistId();

		List<RoleSetting> userLists = new List<RoleSetting>();

		if (userList != null)
		{
			foreach (RoleSetting userSeting in userList)
			{
				// Filtering is by user id alone, so a user already listed at one location is
				// dropped from the candidates at every location.
				if (!existIdList.Contains(userSeting.User.Identifier))
				{
					userLists.Add(userSeting);
				}
			}
		}

		TALTANORTableView tableView = CreateUserListTableViewForAdd(userLists.ToArray());
		serializerData.Add("addsetuserlisttable", tableView);
	}

	/// <summary>
	/// Reads the comma-joined row keys in "existids" and keeps just the first 32 characters of
	/// each, which is the user or group half of the key. A missing value gives an empty list.
	/// </summary>
	private List<Guid> GetExistId()
	{
		string[] existIds = TALTANORUtility.StringSplit(Request["existids"]);
		List<Guid> existIdList = new List<Guid>();
		if (existIds != null)
		{
			foreach (string existId in existIds)
			{
				existIdList.Add(TALTANORUtility.StringToGuid(existId.Substring(0, 32)));
			}
		}

		return existIdList;
	}
	
	/// <summary>
	/// Same shape as CreateUserListTableView, but uses the add-candidate cell model and its column
	/// order.
	/// </summary>
	public TALTANORTableView CreateUserListTableViewForAdd(RoleSetting[] userList)
	{
		TALTANORTableView tableView = new TALTANORTableView();

		//user table
		UserListTableModelForAdd model = new UserListTableModelForAdd(7);
		model.SetObjects(userList, GetRoleSettingIds(userList));
		tableView = TALTANORUtility.CreateTALTANORTableView(model);
		return tableView;
	}

	/// <summary>
	/// Four columns to match SetGroupListTableModel, with row keys from
	/// GetUserGroupSettingListTableRowId.
	/// </summary>
	private TALTANORTableView CreateSetGroupListTableView(UserGroupSetting[] userGroupSetting)
	{
		TALTANORTableView tableView = new TALTANORTableView();
		SetGroupListTableModel model = new SetGroupListTableModel(4);
		model.SetObjects(userGroupSetting, GetUserGroupSettingListTableRowId(userGroupSetting));
		tableView = TALTANORUtility.CreateTALTANORTableView(model);
		return tableView;
	}

	/// <summary>
	/// Group row key: the group id string followed by the location id string, the same layout as
	/// the user keys, so EditAction can split it at character 32. Elements are not checked for null
	/// here.
	/// </summary>
	private string[] GetUserGroupSettingListTableRowId(UserGroupSetting[] userGroupSettingArray)
	{
		List<string> resultList = new List<string>();
		if (userGroupSettingArray != null && userGroupSettingArray.Length > 0)
		{
			foreach (UserGroupSetting userGroupSetting in userGroupSettingArray)
			{
				resultList.Add(TALTANORUtility.GuidToString(userGroupSetting.UserGroupId) + TALTANORUtility.GuidToString(userGroupSetting.LocationId));
			}
		}
		return resultList.ToArray();
	}

}
