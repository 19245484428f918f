/*
 * Helpers for the user-management pages: they fetch groups, roles and role settings through an
 * IUserManager looked up by name from TALTANORUtility, turn those arrays into table views, build a
 * privilege tree and read id lists posted in the request. Each Create...TableView method makes a
 * TALTANORTableModel subclass with a fixed column count, gives it the objects and a parallel array
 * of row ids from a matching Get...RowId helper, and passes it to
 * TALTANORUtility.CreateTALTANORTableView. The model's ConvertToCell maps one object and column
 * index to a cell with text and a sort value. No state is kept, and the helpers that read the
 * request need HttpContext.Current to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.DataAccess;
using System.Web;
using System.ServiceModel;
using Resources;
using WebConsole.Business;
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Has no instance state; every method here is static, and the nested table models are plain
    /// cell mappers with no fields of their own.
    /// </summary>
    public class UserUtility
    {
        #region Get User Group
        /// <summary>
        /// GetAllUserGroup : Get all user group
        /// </summary>
        /// <returns>user groups</returns>
        public static UserGroup[] GetAllUserGroup()
        {
            // The manager is looked up by the interface's simple name, the string "IUserManager";
            // if the lookup gives anything that is not an IUserManager, the as-cast yields null
            // and the call on the next line throws NullReferenceException.
            IUserManager userMgr = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            return userMgr.EnumerateUserGroup();
        }
        #endregion

        #region Get All Role Information

        /// <summary>
        /// GetAllRoleInfo : Get all role information
        /// </summary>
        /// <returns>Array of RoleInfo</returns>
        public static ZenvoNor.Model.Role[] GetAllRoleInfo()
        {
            IUserManager userMgr = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            // The culture passed is the first language in the request's Accept-Language list, e.g.
            // "en-US" for a header of "en-US,ja;q=0.8"; a request that sends no languages leaves
            // nothing to index, so this line then throws.
            return userMgr.EnumerateRole(HttpContext.Current.Request.UserLanguages[0]);
        }

        #endregion

        #region User Group list

        public static TALTANORTableView CreateUserGroupListTableView(UserGroup[] userGroup)
        {
            TALTANORTableView taltanorTableView = new TALTANORTableView();
            // The column count of 2 matches cases 0 (name) and 1 (description) in
            // UserGroupListTableModel.ConvertToCell.
            UserGroupListTableModel model = new UserGroupListTableModel(2);
            // Row ids come out in the same order as the groups, so the id at index i belongs to
            // group i; a null array gives no ids.
            model.SetObjects(userGroup, GetUserGroupListTableRowId(userGroup));
            taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model);
            return taltanorTableView;
        }

        /// <summary>
        /// Each id is the group's Identifier formatted by TALTANORUtility.GuidToString, one per
        /// group and without de-duplication; null or empty input gives an empty array.
        /// CreateBelongedGroupListTableView reuses it, so both group tables share row ids.
        /// </summary>
        public static string[] GetUserGroupListTableRowId(UserGroup[] userGroupArray)
        {
            List<string> rowId = new List<string>();
            if (userGroupArray != null && userGroupArray.Length > 0)
            {
                foreach (UserGroup group in userGroupArray)
                {
                    rowId.Add(TALTANORUtility.GuidToString(group.Identifier));
                }
            }
            return rowId.ToArray();
        }

        private class UserGroupListTableModel : TALTANORTableModel
        {
            public UserGroupListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Starts as null, so a non-UserGroup object or a column other than 0 or 1 returns
                // null rather than an empty cell; both columns sort by the text they display.
                TALTANORTableCell retVal = null;
                UserGroup userGroup = obj as UserGroup;
                if (userGroup != null)
                {
                    switch (column)
                    {
                        #region Name

                        case 0:
                            retVal = TALTANORTableCell.CreateTextCell(userGroup.Name);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region Description

                        case 1:
                            retVal = TALTANORTableCell.CreateTextCell(userGroup.Description);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion
                    }
                }

                return retVal;
            }
        }

        #endregion

        #region Role list
        public static TALTANORTableView CreateRoleListTableView(ZenvoNor.Model.Role[] roleArray)
        {
            TALTANORTableView taltanorTableView = new TALTANORTableView();
            // Three columns, matching cases 0 (name), 1 (role-type label) and 2 (description) in
            // RoleListTableModel.ConvertToCell.
            RoleListTableModel model = new RoleListTableModel(3);
            model.SetObjects(roleArray, GetRoleListTableRowId(roleArray));
            taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model);
            return taltanorTableView;
        }

        /// <summary>
        /// Same scheme as the group ids: one GuidToString of each Identifier in input order, and an
        /// empty array for null or empty input.
        /// </summary>
        public static string[] GetRoleListTableRowId(ZenvoNor.Model.Role[] roleArray)
        {
            List<string> rowId = new List<string>();
            if (roleArray != null && roleArray.Length > 0)
            {
                foreach (ZenvoNor.Model.Role role in roleArray)
                {
                    rowId.Add(TALTANORUtility.GuidToString(role.Identifier));
                }
            }
            return rowId.ToArray();
        }

        /// <summary>
        /// Returns an empty default cell for objects that are not Roles, but still null for a Role
        /// asked for a column outside 0 to 2.
        /// </summary>
        public class RoleListTableModel : TALTANORTableModel
        {
            public RoleListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell retVal = null;
                ZenvoNor.Model.Role role = obj as ZenvoNor.Model.Role;
                if (role != null)
                {
                    switch (column)
                    {
                        #region Name

                        case 0:
                            retVal = TALTANORTableCell.CreateTextCell(role.Name);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region RoleType

                        case 1:
                            // Flags are tested in a fixed order, so the first of ForAll, ForSystem
                            // and ForResource whose bits are all set picks the label; e.g. a value
                            // with ForSystem and ForResource set shows the ForSystem label unless
                            // those bits together make up all of ForAll.
                            if ((role.RoleType & RoleType.ForAll) == RoleType.ForAll)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForAll);
                            }
                            else if ((role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForSystem);
                            }
                            else if ((role.RoleType & RoleType.ForResource) == RoleType.ForResource)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForResource);
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                            }
                            // If no flag matches, the cell is blank and sorts by its empty text.
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region Description

                        case 2:
                            retVal = TALTANORTableCell.CreateTextCell(role.Description);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion
                    }
                }
                else
                {
                    // Objects that are not Roles get a blank default cell with no text or sort
                    // value set here, rather than null.
                    retVal = new TALTANORTableCell();
                }

                return retVal;
            }
        }
        #endregion

        #region RoleManagement List

        /// <summary>
        /// Create Role List TableView for user and group
        /// </summary>
        /// <param name="roleSettingArray"></param>
        /// <returns></returns>
        public static TALTANORTableView CreateRoleListTableViewForUserAndGroup(RoleSetting[] roleSettingArray)
        {
            TALTANORTableView taltanorTableView = new TALTANORTableView();
            // Six columns, matching cases 0 to 5 below: role name, role-type label, description,
            // location link, take-over flag and the RoleType name.
            RoleListTableModelForUserAndGroup model = new RoleListTableModelForUserAndGroup(6);
            model.SetObjects(roleSettingArray, GetRoleListTableRowIdForRoleSettings(roleSettingArray));
            taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model);
            return taltanorTableView;
        }

        /// <summary>
        /// Entries that are null or have no Role give no id. Each id joins the role's Guid string
        /// and the location's Guid string with no separator, so one role assigned at two locations
        /// gets two distinct ids.
        /// </summary>
        public static string[] GetRoleListTableRowIdForRoleSettings(RoleSetting[] roleSettingArray)
        {
            List<string> rowId = new List<string>();
            if (roleSettingArray != null && roleSettingArray.Length > 0)
            {
                foreach (RoleSetting roleSetting in roleSettingArray)
                {
                    if (roleSetting != null && roleSetting.Role!= null)
                    {
                        rowId.Add(TALTANORUtility.GuidToString(roleSetting.Role.Identifier) + TALTANORUtility.GuidToString(roleSetting.LocationId));
                    }
                }
            }
            return rowId.ToArray();
        }

        public class RoleListTableModelForUserAndGroup : TALTANORTableModel
        {
            public RoleListTableModelForUserAndGroup(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Starts from an empty cell, so a non-RoleSetting object, or a RoleSetting whose
                // Role is missing in column 5, still yields a cell rather than null.
                TALTANORTableCell retVal = new TALTANORTableCell();
                if (obj is RoleSetting)
                {
                    RoleSetting roleSetting = obj as RoleSetting;

                    switch (column)
                    {
                        #region Name

                        case 0:
                            if (roleSetting != null && roleSetting.Role != null)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.Name);
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                            }

                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region RoleType

                        // If the Role has none of the three flags, no branch assigns, so the empty
                        // cell created at the top of the method is kept and sorted by its text.
                        case 1:
                            if (roleSetting != null && roleSetting.Role != null)
                            {
                                if ((roleSetting.Role.RoleType & RoleType.ForAll) == RoleType.ForAll)
                                {
                                    retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForAll);
                                }
                                else if ((roleSetting.Role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
                                {
                                    retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForSystem);
                                }
                                else if ((roleSetting.Role.RoleType & RoleType.ForResource) == RoleType.ForResource)
                                {
                                    retVal = TALTANORTableCell.CreateTextCell(Messages.Text_ForResource);
                                }
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                            }

                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region Description

                        case 2:
                            if (roleSetting != null && roleSetting.Role != null)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.Description);
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                            }

                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region Location
                        case 3:
                            if (roleSetting != null)
                            {
                                // The visible text and sort value are the location name, while
                                // displayValue carries the location Guid as 32 hex digits without
                                // hyphens.
                                retVal = TALTANORTableCell.CreateTextCell(roleSetting.Location);
                                retVal.SetSortValue(roleSetting.Location);
                                retVal.displayValue = roleSetting.LocationId.ToString("N");

                                // Only a location with a non-empty Guid and a known element type
                                // becomes a link; any other stays a plain text cell.
                                if (roleSetting.LocationId != Guid.Empty && roleSetting.LocationType != ElementType.Unknown)
                                {
                                    String perspectiveName = string.Empty;
                                    String elementType = string.Empty;
                                    retVal.type = "link";
                                    // The view type picks the perspective name and target type for
                                    // the script call; a view type other than these three leaves
                                    // both as empty strings, and a VirtualView location that is
                                    // neither PhysicalGroup nor Manager leaves the target type
                                    // empty.
                                    switch (roleSetting.LocationViewType)
                                    {
                                        case ViewType.GroupView:
                                            perspectiveName = "Operating";
                                            elementType = "category";
                                            break;
                                        case ViewType.ResourceView:
                                            perspectiveName = "Resource";
                                            elementType = "physicalgroup";
                                            break;
                                        case ViewType.VirtualView:
                                            perspectiveName = "Virtual";
                                            if (ElementType.PhysicalGroup.Equals(roleSetting.LocationType))
                                            {
                                                elementType = "datacenter";
                                            }
                                            else if (ElementType.Manager.Equals(roleSetting.LocationType))
                                            {
                                                elementType = "vmsmanager";
                                            }
                                            break;
                                    }
                                    // Builds a javascript: URL calling
                                    // changePerspectiveAndOpenDetailView with the perspective, the
                                    // location Guid, the openSetPrivilegeView function, true and
                                    // an options object; e.g. a ResourceView location gives
                                    // ('Resource','<guid>',openSetPrivilegeView, true,
                                    // {targetId:'<guid>', targetType:'physicalgroup'}).
                                    retVal.href = "javascript:changePerspectiveAndOpenDetailView('" + perspectiveName + "','" + roleSetting.LocationId.ToString("N") + "',openSetPrivilegeView, true, {targetId:'" + roleSetting.LocationId.ToString("N") + "', targetType:'" + elementType + "'})";
                                }
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                            }

                            break;

                        #endregion

                        #region Is take over

                        case 4:
                            if (roleSetting != null && roleSetting.IsTakeOver)
                            {
                                // Sorts numerically, 1 for a taken-over setting and -1 otherwise,
                                // so sorting groups taken-over rows apart from the rest;
                                // displayValue holds the same state as the text "true" or "false".
                                retVal = TALTANORTableCell.CreateImageCell(Images.Img_TakeOver_True, Messages.Text_Yes);
                                retVal.SetSortValue(1);
                                retVal.displayValue = "true";
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell("");
                                retVal.SetSortValue(-1);
                                retVal.displayValue = "false";
                            }
                            break;

                        #endregion

                        #region Is take over object

                        case 5:
                            {
                                if (roleSetting != null && roleSetting.Role != null)
                                {
                                    // Shows the RoleType enum's name from ToString; this column
                                    // sets no sort value, and a setting without a Role keeps the
                                    // empty default cell.
                                    retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.RoleType.ToString());
                                }
                            }
                            break;

                        #endregion
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Create AssignedRole List TableView
        /// </summary>
        public class RoleListTableModelForAssignedRole : TALTANORTableModel
        {            
            public RoleListTableModelForAssignedRole(int columnCount) : base(columnCount) { }

            /// <summary>
            /// Five columns: name, description, location, take-over flag and RoleType name. Columns
            /// 0 and 1 read roleSetting.Role without a check, so every RoleSetting given to this
            /// model needs a Role; a non-RoleSetting object gets the empty default cell.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell retVal = new TALTANORTableCell();
                if (obj is RoleSetting)
                {
                    RoleSetting roleSetting = obj as RoleSetting;

                    switch (column)
                    {
                        #region Name

                        case 0:
                            retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.Name);
                            retVal.SetSortValue(roleSetting.Role.Name);
                            break;

                        #endregion

                        #region Description

                        case 1:
                            retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.Description);
                            retVal.SetSortValue(roleSetting.Role.Description);
                            break;

                        #endregion

                        #region Location

                        case 2:
                            retVal = TALTANORTableCell.CreateTextCell(roleSetting.Location);
                            retVal.SetSortValue(roleSetting.Location);
                            retVal.displayValue = roleSetting.LocationId.ToString("N");
                            // Same link rule and perspective mapping as the user-and-group model,
                            // but a location that is not linked keeps its text cell, and the
                            // script called takes no callback or flag.
                            if(roleSetting.LocationId != Guid.Empty && roleSetting.LocationType != ElementType.Unknown)
                            {
                                String perspectiveName = string.Empty;
                                String elementType = string.Empty;
                                retVal.type = "link";
                                switch (roleSetting.LocationViewType)
                                {
                                    case ViewType.GroupView:
                                        perspectiveName = "Operating";
                                        elementType = "category";
                                        break;
                                    case ViewType.ResourceView:
                                        perspectiveName = "Resource";
                                        elementType = "physicalgroup";
                                        break;
                                    case ViewType.VirtualView:
                                        perspectiveName = "Virtual";
                                        if (ElementType.PhysicalGroup.Equals(roleSetting.LocationType))
                                        {
                                            elementType = "datacenter";
                                        }
                                        else if (ElementType.Manager.Equals(roleSetting.LocationType))
                                        {
                                            elementType = "vmsmanager";
                                        }
                                        break;
                                }
                                // E.g. a GroupView location gives
                                // changePerspectiveAndOpenDetailViewLink('Operating','<guid>',
                                // {targetId:'<guid>', targetType:'category'}).
                                retVal.href = "javascript:changePerspectiveAndOpenDetailViewLink('" + perspectiveName + "','" + roleSetting.LocationId.ToString("N") + "', {targetId:'" + roleSetting.LocationId.ToString("N") + "', targetType:'" + elementType + "'})";
                            }
                            break;

                        #endregion

                        #region Is take over

                        case 3:
                            // Same sorting as the take-over column of the user-and-group model: 1
                            // when taken over, -1 otherwise.
                            if (roleSetting.IsTakeOver)
                            {
                                retVal = TALTANORTableCell.CreateImageCell(Images.Img_TakeOver_True, Messages.Text_Yes);
                                retVal.SetSortValue(1);
                                retVal.displayValue = "true";
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell("");
                                retVal.SetSortValue(-1);
                                retVal.displayValue = "false";
                            }
                            break;

                        #endregion

                        #region Is take over object

                        case 4:
                            {
                                if (roleSetting != null && roleSetting.Role != null)
                                {
                                    // Unlike column 5 of the user-and-group model, a missing Role
                                    // falls back to empty text and the column sorts by its text.
                                    retVal = TALTANORTableCell.CreateTextCell(roleSetting.Role.RoleType.ToString());
                                }
                                else
                                {
                                    retVal = TALTANORTableCell.CreateTextCell(string.Empty);
                                }

                                retVal.SetSortValue(retVal.text);
                            }
                            break;

                        #endregion
                    }
                }

                return retVal;
            }
        }

        #endregion

        #region BelongedGroup List

        public static TALTANORTableView CreateBelongedGroupListTableView(UserGroup[] userGroup)
        {
            TALTANORTableView taltanorTableView = new TALTANORTableView();
            // Three columns: name, description and the group's role names joined by GetOwnedRoles.
            // Row ids reuse GetUserGroupListTableRowId, so a group has the same row id here as in
            // the plain group list.
            BelongedGroupListTableModel model = new BelongedGroupListTableModel(3);
            model.SetObjects(userGroup, GetUserGroupListTableRowId(userGroup));
            taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model);
            return taltanorTableView;
        }

        public class BelongedGroupListTableModel : TALTANORTableModel
        {
            public BelongedGroupListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Starts as null, so a non-UserGroup object or a column outside 0 to 2 returns
                // null.
                TALTANORTableCell retVal = null;
                UserGroup userGroup = obj as UserGroup;
                if (userGroup != null)
                {
                    switch (column)
                    {
                        #region Name

                        case 0:
                            retVal = TALTANORTableCell.CreateTextCell(userGroup.Name);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region Description

                        case 1:
                            retVal = TALTANORTableCell.CreateTextCell(userGroup.Description);
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion

                        #region role name

                        case 2:
                            // Null when the group owns no roles; the same string is used as text,
                            // title and sort value.
                            string name = UserUtility.GetOwnedRoles(userGroup);
                            retVal = TALTANORTableCell.CreateTextCell(name);
                            retVal.title = name;
                            retVal.SetSortValue(retVal.text);
                            break;

                        #endregion
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Appends each non-null role's Name followed by the localized comma symbol, then drops the
        /// last character; e.g. roles "Admin" and "Viewer" with symbol "," give "Admin,Viewer". A
        /// group with no roles returns null.
        /// </summary>
        public static string GetOwnedRoles(UserGroup userGroup)
        {
            string returnString = null;
            string symbolComma = Messages.Symbol_Comma;
            if (userGroup.OwnedRoles != null && userGroup.OwnedRoles.Length > 0)
            {
                for (int i = 0; i < userGroup.OwnedRoles.Length; i++)
                {
                    if (userGroup.OwnedRoles[i]!= null)
                    { 
                        // Starting from null works because C# string concatenation treats null as
                        // an empty string.
                        returnString = returnString + userGroup.OwnedRoles[i].Name + symbolComma;
                    }
                }
                // Dropping one character removes the trailing symbol only while
                // Messages.Symbol_Comma is one character long. The trim also needs at least one
                // non-null role in a non-empty array; with only null entries returnString is still
                // null and this call throws NullReferenceException.
                returnString = returnString.Substring(0, returnString.Length - 1);
            }
            return returnString;
        }

        #endregion

        #region User List

        /// <summary>
        /// Create User Account List TableView
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public static TALTANORTableView CreateUserListTableView(UserAccount[] userList)
        {
            TALTANORTableView taltanorTableView = new TALTANORTableView();
            // Six columns, matching cases 0 to 5 in UserListTableModel.ConvertToCell: name,
            // authority, certification type, login date, status and description.
            UserListTableModel model = new UserListTableModel(6);
            model.SetObjects(userList, GetUserRowIds(userList));
            taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model);
            return taltanorTableView;
        }

        /// <summary>
        /// Skips null entries and those without a Role; each kept entry must have a User, whose
        /// Identifier gives the id. A user with several settings appears once per setting.
        /// </summary>
        public static string[] GetRoleSettingIds(RoleSetting[] userList)
        {

            List<string> rowId = new List<string>();
            if (userList != null && userList.Length > 0)
            {
                foreach (RoleSetting roleAssign in userList)
                {
                    if (roleAssign != null && roleAssign.Role != null)
                    {
                        rowId.Add(TALTANORUtility.GuidToString(roleAssign.User.Identifier));
                    }
                }
            }
            return rowId.ToArray();
        }

        /// <summary>
        /// One id per account, in input order, so ids line up with the array passed to SetObjects;
        /// null or empty input gives an empty array.
        /// </summary>
        public static string[] GetUserRowIds(UserAccount[] userList)
        {
            List<string> rowId = new List<string>();
            if (userList != null && userList.Length > 0)
            {
                foreach (UserAccount user in userList)
                {
                    rowId.Add(TALTANORUtility.GuidToString(user.Identifier));
                }
            }
            return rowId.ToArray();
        }

        public class UserListTableModel : TALTANORTableModel
        {

            public UserListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell retVal = new TALTANORTableCell();
                // The blank text cell is the result for non-UserAccount objects and for columns
                // outside 0 to 5.
                retVal = TALTANORTableCell.CreateTextCell("");
                UserAccount userAccount = obj as UserAccount;
                if (userAccount != null)
                {
                    switch (column)
                    {
                        #region Name
                        case 0:
                            retVal = TALTANORTableCell.CreateTextCell(userAccount.Name);
                            retVal.SetSortValue(userAccount.Name);
                            break;
                        #endregion
                        #region User level
                        case 1:
                            // Sorts by the enum's numeric value rather than the localized label,
                            // so the order of authority levels does not change with the display
                            // language.
                            int sortValue = (int)userAccount.Authority;
                            UserAccountType level = userAccount.Authority;
                            retVal = TALTANORTableCell.CreateTextCell(UserUtility.UserAccountTypeToString(level));
                            retVal.SetSortValue(sortValue);
                            break;
                        #endregion
                        #region Certification
                        case 2:
                            retVal = TALTANORTableCell.CreateTextCell(UserUtility.CertificationTypeToString(userAccount.CertificationType));
                            retVal.SetSortValue(retVal.text);
                            break;
                        #endregion
                        #region Login Date
                        case 3:
                            // Dated rows sort by DateTime ticks and rows without a login date by
                            // -1; ticks are never negative, so undated rows sort before every
                            // dated one in ascending order.
                            if (userAccount.LoginDate != null)
                            {
                                retVal = TALTANORTableCell.CreateDateTimeCell(userAccount.LoginDate);
                                retVal.SetSortValue(userAccount.LoginDate.Value.Ticks);
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                                retVal.SetSortValue(-1);
                            }
                            break;
                        #endregion
                        #region status
                        case 4:
                            // Status sorts by the localized Enable or Disable text, so its order
                            // depends on the language.
                            if (userAccount.Disabled)
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Text_Disable);
                            }
                            else
                            {
                                retVal = TALTANORTableCell.CreateTextCell(Messages.Text_Enable);
                            }
                            retVal.SetSortValue(retVal.text);
                            break;
                        #endregion
                        #region Description
                        case 5:
                            retVal = TALTANORTableCell.CreateTextCell(userAccount.Description);
                            retVal.SetSortValue(userAccount.Description);
                            break;
                        #endregion
                    }
                }

                return retVal;
            }
        }



        #endregion



        /// <summary>
        /// Maps each listed account type to its localized label; any value not listed, such as an
        /// undefined number cast to the enum, gives an empty string.
        /// </summary>
        public static string UserAccountTypeToString(UserAccountType type)
        {
            switch (type)
            {
                case UserAccountType.Administrators:
                    return Messages.Text_User_Administrator;

                case UserAccountType.Operators:
                    return Messages.Text_User_Operator;

                case UserAccountType.Users:
                    return Messages.Text_User_User;

                case UserAccountType.UserSetting:
                    return Messages.Text_User_UserSetting;

                case UserAccountType.Unknown:
                    return Messages.Text_User_Unknown;
            }
            return string.Empty;
        }

        /// <summary>
        /// Only LocalUser and SystemLDAP have labels; every other certification type shows as an
        /// empty string, which also becomes its sort value in the user table.
        /// </summary>
        public static string CertificationTypeToString(CertificationType type)
        {
            switch (type)
            {
                case CertificationType.LocalUser:
                    return Messages.Text_User_CertificationType_LocalUser;

                case CertificationType.SystemLDAP:
                    return Messages.Text_User_CertificationType_SystemLDAP;
            }
            return string.Empty;

        }

        /// <summary>
        /// Turns a flat map of privilege to selected flag into a tree under a blank root whose
        /// action does nothing. Nodes are attached first, then selection is pushed up, then the
        /// first child of the root gets one extra check. E.g. for a chain root -&gt; P -&gt; C
        /// -&gt; G with only G selected, UpdatePrivilegeTree marks C, the extra check marks P, and
        /// the root stays unselected.
        /// </summary>
        public static TALTANORPrivilegeTree GetChildPrivilegeTree(Dictionary<Privilege, bool> privilegeList)
        {
            TALTANORPrivilegeTree tree = null;
            TALTANORPrivilegeTreeNode root = new TALTANORPrivilegeTreeNode(Guid.Empty);
            root.text = "";
            root.action = "javascript:void(0);";
            root.Value = "root";
            CreatePrivilegeTreeNode(root, privilegeList);
            tree = new TALTANORPrivilegeTree();
            tree.rootnode = root;
            UpdatePrivilegeTree(root);
            if (root.children.Count > 0)
            {
                TALTANORPrivilegeTreeNode partNode = (TALTANORPrivilegeTreeNode)root.children[0];
                foreach (TALTANORPrivilegeTreeNode node in partNode.children)
                {
                    if (node.selected)
                    {
                        partNode.selected = true;
                        break;
                    }
                }
            }
            return tree;
        }

        /// <summary>
        /// Scans the whole map for each node it expands, attaching every privilege whose ParentId
        /// matches the node's id and then expanding that child, so n privileges cost about n×n
        /// comparisons. ParentId links must not form a cycle, or the recursion never ends.
        /// </summary>
        private static void CreatePrivilegeTreeNode(TALTANORPrivilegeTreeNode root, Dictionary<Privilege, bool> privilegeList)
        {
            if (privilegeList != null && privilegeList.Count > 0)
            {
                foreach (KeyValuePair<Privilege, bool> pair in privilegeList)
                {
                    Privilege privilege = pair.Key;
                    if (privilege != null)
                    {
                        // ParentId is formatted as 32 hex digits without hyphens, the same form
                        // CreatePrivilegeTreeNodeByPrivilege uses for node ids, so the string
                        // comparison links a child to its parent. Children keep the dictionary's
                        // enumeration order.
                        if (privilege.ParentId.ToString("N") == root.id)
                        {
                            TALTANORPrivilegeTreeNode node = CreatePrivilegeTreeNodeByPrivilege(pair);
                            if (node != null)
                            {
                                root.Add(node);
                            }
                            CreatePrivilegeTreeNode(node, privilegeList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests each child's flag before recursing into it, so a node is marked only from children
        /// already selected at that moment: selection climbs one level above each node selected on
        /// entry, not all the way to the root.
        /// </summary>
        private static void UpdatePrivilegeTree(TALTANORPrivilegeTreeNode rootNode)
        {
            foreach (TALTANORPrivilegeTreeNode treeNode in rootNode.children)
            {
                if (treeNode.selected)
                {
                    rootNode.selected = true;
                }
                UpdatePrivilegeTree(treeNode);
            }
        }

        /// <summary>
        /// The node id is the privilege Guid as 32 hex digits, the name serves as both text and
        /// Value, the selected flag comes from the map value, and clicking runs
        /// displayDescriptionOfPrivilege with the description.
        /// </summary>
        private static TALTANORPrivilegeTreeNode CreatePrivilegeTreeNodeByPrivilege(KeyValuePair<Privilege, bool> privilegePair)
        {
            TALTANORPrivilegeTreeNode node = new TALTANORPrivilegeTreeNode(privilegePair);
            Privilege oPrivilege = privilegePair.Key;
            node.id = oPrivilege.Identifier.ToString("N");
            node.text = oPrivilege.Name;
            node.selected = privilegePair.Value;
            node.action = "javascript:displayDescriptionOfPrivilege('" + oPrivilege.Description + "');";
            node.Value = oPrivilege.Name;
            return node;
        }

        /// <summary>
        /// Passes the user id and culture straight to EnumerateAvailableRole and returns its result
        /// unchanged.
        /// </summary>
        public static RoleSetting[] GetAllRoleSettingInfo(Guid userId, String culture)
        {
            RoleSetting[] roleSetting = null;
            IUserManager userMgr = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            roleSetting = userMgr.EnumerateAvailableRole(userId, culture);
            return roleSetting;
        }

        public static List<Guid> GetExistId()
        {
            // The request indexer looks the name up across query string, form, cookies and server
            // variables; the converted Guids are copied into a new list.
            Guid[] existIds = TALTANORUtility.StringToGuidArray(HttpContext.Current.Request["existids"]);
            List<Guid> existIdsList = new List<Guid>();
            existIdsList.AddRange(existIds);
            return existIdsList;
        }

        public static List<Guid> GetExistRoleId()
        {
            List<Guid> existIdsList = new List<Guid>();
            // An absent or empty "existids" value gives an empty list.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["existids"]))
            {
                String existIds = HttpContext.Current.Request["existids"];
                // Entries are split on ',' with no trimming, so spaces or an empty entry reach the
                // Substring below as they are.
                String[] existIdArr = existIds.Split(',');
                foreach (var existId in existIdArr)
                {
                    // Keeps only the first 32 characters, the length of a Guid written with
                    // ToString("N"); an entry of two such Guids back to back, like the
                    // role-plus-location row ids above when GuidToString uses that form, yields
                    // the first Guid. An entry shorter than 32 characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    String strExistsId = existId.Substring(0, 32);
                    existIdsList.Add(TALTANORUtility.StringToGuid(strExistsId));
                }
            }
            return existIdsList;
        }
    }
}
