using System.Collections.Generic;
using System.Globalization;
using System;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DaoPrivilege = ZenvoNor.ConfigurationManagement.Dao.Privilege;
using DaoRole = ZenvoNor.ConfigurationManagement.Dao.Role;
using DaoRoleRelation = ZenvoNor.ConfigurationManagement.Dao.RoleRelation;
using DaoUserAccount = ZenvoNor.ConfigurationManagement.Dao.UserAccount;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Change Role.
    /// </summary>
    internal class UpdateRole : OperationContract<object>
    {
        /// <summary>
        /// Key of Role of Parameter
        /// </summary>
        private const string RoleKey = "role";

        /// <summary>
        /// Key of PrivilegeList of Parameter
        /// </summary>
        private const string PrivilegeListKey = "privilegeList";

        /// <summary>
        /// Role Setting Group
        /// </summary>
        private RoleSetting[] groupRoleSettings = null;
        /// <summary>
        /// Role Setting User
        /// </summary>
        private RoleSetting[] userRoleSettings = null;

        /// <summary>
        /// Processing Authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemAdministrator; }
        }

        /// <summary>
        /// Is the Event needed?
        /// </summary>
        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Do you author evidence?
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Resource list target of the Role.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        /// <summary>
        /// Role.
        /// </summary>
        private Role role = new Role();

        /// <summary>
        /// The UpdateRole class constructor.
        /// </summary>
        /// <param name="role">Information of Role.</param>
        /// <param name="privilegeList">List of privileges.</param>
        public UpdateRole(Role role, List<Privilege> privilegeList)
        {
            // The role and the privilege list go through ParameterList, but the relation settings
            // stay in fields, so this constructor sets both settings to null and the user and
            // group assignments are left as they are.
            ParameterList[RoleKey] = role;
            ParameterList[PrivilegeListKey] = privilegeList;
            groupRoleSettings = null;
            userRoleSettings = null;
        }

        /// <summary>
        /// The UpdateRole class constructor.
        /// </summary>
        /// <param name="role">Information of Role.</param>
        /// <param name="privilegeList">List of privileges.</param>
        /// <param name="groupRoleSettings">Authority for Group available.</param>
        /// <param name="userRoleSettings">Authority for User available.</param>
        public UpdateRole(Role role,
                          List<Privilege> privilegeList,
                          RoleSetting[] groupRoleSettings,
                          RoleSetting[] userRoleSettings)
        {
            ParameterList[RoleKey] = role;
            ParameterList[PrivilegeListKey] = privilegeList;
            // A null array leaves that kind of assignment untouched, while an empty array deletes
            // the existing assignments and adds none.
            this.groupRoleSettings = groupRoleSettings;
            this.userRoleSettings = userRoleSettings;
        }

        /// <summary>
        /// Verify the obstacle argument.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // The role is copied from ParameterList here, and InvokeImpl depends on this having
            // run first.
            role = (Role)ParameterList[RoleKey];

            // Name is NULL.
            if (string.IsNullOrEmpty(role.Name))
            {
                // message : The item which does not exist, a wrong value or a null value in a parameter was specified. It does specify in the item '{0}' in the parameter.
                throw new ArgumentException(string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resource.ArgumentExceptionMessage,
                                                "RoleName"));
            }

            // Built-in system roles cannot be edited; the error reuses the cannot-delete message
            // text.
            if (RoleUtility.IsSystemRole(role.RoleType))
            {
                throw new System.ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionCannotDelete,
                    role.Name));
            }
        }

        /// <summary>
        ///  Change processing of the Role realized.
        /// </summary>
        protected override object InvokeImpl()
        {
            // Take the Privilege.
            List<Privilege> privileges = (List<Privilege>)ParameterList[PrivilegeListKey];
            // Take the UserAccount of operation person.
            UserAccount logOnUser = UserManagement.GetLogOnUser();
            
            // Every operation in this server locks the same type object, so changes to roles and
            // users run one at a time within the process.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Acquire Role.
                    Role currentRole = RoleUtility.GetRole(session, role.Identifier);
                    // Built-in system roles cannot be edited, judged by the stored role type.
                    if (RoleUtility.IsSystemRole(currentRole.RoleType))
                    {
                        throw new System.ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionCannotDelete,
                            currentRole.Name));
                    }
                    // To verify whether it is possible to change Role.
                    CheckUserType(session, currentRole, logOnUser);

                    // all Privilege is deleted from Privilege.
                    privileges.RemoveAll(delegate(Privilege privilege)
                    {
                        // Privilege of all starting becomes object to delete.
                        return privilege.Keyword.ToLower().StartsWith("all");
                    });

                    // About View Role
                    if ((role.RoleType & RoleType.View) == RoleType.View)
                    {
                        // Invalid use view if Privilege of View Role was not checked.
                        CheckSelectedView(privileges);
                    }

                    // The copy is made so that the stored role stays untouched; the copy is filled
                    // with the "ja" culture text so that a request showing the localised name and
                    // description counts as unchanged.
                    Role changedRoleCultureInfo = new Role();
                    changedRoleCultureInfo.Copy(currentRole);
                    RoleUtility.GetRoleCultureInfo(new List<Role>() { changedRoleCultureInfo }, "ja");

                    // Determine whether the information about the Role has changed.
                    Boolean isNameChange = false;
                    // When the localised name differs from the stored one, a request may carry
                    // either form, and both are accepted below.
                    if (currentRole.Name != changedRoleCultureInfo.Name)
                    {
                        isNameChange = true;
                    }

                    Boolean updateRoleAndPrivilege = true;

                    DaoPrivilege privilegeDao = session.GetDao<Dao.Privilege>();
                    // Determine whether the information of Privilege has changed.
                    List<Privilege> Privileges = new List<Privilege>(privilegeDao.Enumerate(currentRole));
                    // Privileges are compared by count and then by identifier, so the role row is
                    // rewritten only when the name, description or privilege set really differs; a
                    // different count always forces the rewrite.
                    if (Privileges.Count == privileges.Count)
                    {
                        if ((role.Name == currentRole.Name
                            && role.Description == currentRole.Description)
                            || (isNameChange
                                && role.Name == changedRoleCultureInfo.Name
                                && role.Description == changedRoleCultureInfo.Description))
                        {
                            updateRoleAndPrivilege = false;
                            List<Guid> identifierList = new List<Guid>();
                            foreach (Privilege privilege in Privileges)
                            {
                                identifierList.Add(privilege.Identifier);
                            }

                            foreach (Privilege reqPrivilege in privileges)
                            {
                                if (!identifierList.Contains(reqPrivilege.Identifier))
                                {
                                    updateRoleAndPrivilege = true;
                                }
                            }
                        }
                    }

                    if (updateRoleAndPrivilege)
                    {
                        // Update Role table
                        DaoRole roleDao = session.GetDao<Dao.Role>();
                        // Verify the Role name when uniqueness.
                        if (role.Name != currentRole.Name)
                        {
                            // The uniqueness check is skipped only when the new name is just the
                            // localised form of the current name.
                            if ((!isNameChange || role.Name != changedRoleCultureInfo.Name))
                            {
                                RoleUtility.CheckUniqueRoleName(roleDao, role);
                            }
                        }
                        // Delete Privilege.
                        privilegeDao.Disconnect(role, privilegeDao.Enumerate(role));
                        // Add Privilege.
                        privilegeDao.Connect(role, privileges);
                        // Update Role.
                        roleDao.Update(role);
                    }

                    // The role relations are rebuilt inside the same transaction, so a failure in
                    // them also rolls back the role and privilege changes.
                    ResetRoleRelation(session, UserType.User, userRoleSettings, logOnUser);
                    ResetRoleRelation(session, UserType.Group, groupRoleSettings, logOnUser);

                    // Save in DB.
                    session.Commit();
                }
            }

            // The event is logged only after the commit, so a failed update writes no event.
            InformationLog(
                EventHistoryLevel.Middle,
                string.Format(CultureInfo.CurrentCulture,
                Resource.UpdateRoleInfo,
                EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "",
                role.Name));
            return null;
        }

        /// <summary>
        /// Verify whether there is authority change of Role for the login user.
        /// </summary>
        private void CheckUserType(Transaction session, Role currentRole, UserAccount logOnUser)
        {
            // A system administrator may edit any role; the checks below apply only to other
            // users.
            if (logOnUser.Authority == UserAccountType.SystemAdministrator)
            {
                return;
            }

            // A View Role can be changed only by the system administrator.
            if ((currentRole.RoleType & RoleType.View) == RoleType.View)
            {
                throw new System.ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionDoOnlyAdministrator));
            }

            // Get DaoRoleRelation.
            DaoRoleRelation roleRelationDao = session.GetDao<DaoRoleRelation>();
            // Get DaoUserAccount.
            DaoUserAccount userDao = session.GetDao<Dao.UserAccount>();

            // Acquire Role Relation.
            foreach (RoleRelation relation in roleRelationDao.Enumerate(
                currentRole, UserType.User))
            {
                // Resource.TargetResource ID was related by Role of all resources, too.
                if (relation.TargetResourceId == System.Guid.Empty)
                {
                    // Get UserAccount
                    ZenvoNor.Model.UserAccount user = userDao.Read(relation.UserAccountId);

                    // A role assigned to some user for all resources, shown by an empty
                    // TargetResourceId, cannot be edited by a user who is not an administrator.
                    // The first such relation stops the edit, and the user's name is left empty
                    // when that account no longer exists.
                    throw new System.ArgumentException(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionCannotEditRoleForAllResource,
                        user == null ? "" : user.Name, Resource.AllResource));
                }
            }
        }

        /// <summary>
        /// About View Role, View Privilege of acquisition.
        /// </summary>
        /// <remarks>
        /// Selecting only one View Privilege, the Role can be created.

        /// In a case except it, a Role cannot create it.
        /// Therefore, it is not possible to do a server verification, but
        /// client Controls are limited by the client side (RoleAddViewModel).

        /// There is no need for server-side verification, because the
        /// client of DR or the one from CLI could be not able to restrict,
        /// if there is a server side, this processing was created for.
        /// </remarks>
        private void CheckSelectedView(List<Privilege> privileges)
        {
            foreach (Privilege privilegeModel in privileges)
            {
                // Privilege for View should used
                if (privilegeModel.Keyword.ToLower() == "enumerateavailablegroupnode" ||
                    privilegeModel.Keyword.ToLower() == "enumerategrouptreenode" ||
                    privilegeModel.Keyword.ToLower() == "enumeratemachinetreenode" ||
                    privilegeModel.Keyword.ToLower() == "enumeratevirtualresourcetreenode" ||
                    privilegeModel.Keyword.ToLower() == "monitorview" ||
                    privilegeModel.Keyword.ToLower() == "managementview")
                {
                    // A single view privilege is enough; a role whose list has none is rejected,
                    // and that includes an empty list.
                    return;
                }
            }

            // The Privilege for View not selected.
            throw new System.ArgumentException(string.Format(
                CultureInfo.CurrentCulture,
                Resource.ExecuteExceptionNotExistViewPrivilege));
        }

        /// <summary>
        /// Relation of Role is restored again.
        /// </summary>
        private void ResetRoleRelation(Transaction session, UserType type, RoleSetting[] roleSettings, UserAccount logOnUser)
        {
            if (roleSettings == null)
            {
                return;
            }

            // Get DaoRoleRelation.
            DaoRoleRelation roleRelationDao = session.GetDao<DaoRoleRelation>();
            // The past Role Relation is acquired.
            List<RoleRelation> relations = new List<RoleRelation>(
                roleRelationDao.Enumerate(role, type));

            // Alteration object is narrowed from RoleRelation acquired
            if (type == UserType.User &&
                logOnUser.Authority != UserAccountType.SystemAdministrator)
            {
                // A user who is not an administrator removes and replaces only the user relations
                // they are allowed to list, and the relations they cannot see stay in place.
                relations = RoleUtility.GetListableRoleRelationList(session, relations, logOnUser);
            }

            // The past Relation is deleted.
            foreach (RoleRelation relation in relations)
            {
                roleRelationDao.Delete(relation);
            }

            // There is no authority setup,
            // I make pass.
            if (roleSettings.Length <= 0)
            {
                return;
            }

            // RoleSetting is inspected, and acquire object which can be processed by a user.
            List<RoleSetting> roleSettingList
                = RoleUtility.GetAvailableRoleSetting(session, roleSettings);

            // Rebuild RoleRelation.
            foreach (RoleSetting roleSetting in roleSettingList)
            {
                // RoleRelation of intelligence level is generated and added in RoleSetting.
                RoleRelation newRoleRelation =
                    RoleUtility.ConstructRoleRelation(session, roleSetting);
                // Virtualization targets get a second relation when one can be built; when none is
                // returned, only the first relation is stored.
                roleRelationDao.Create(newRoleRelation);

                // Let's append a virtualization apparatus close System role.
                if ((newRoleRelation.TargetType == "vmsmanager")
                    || (newRoleRelation.TargetType == "vmsmachine"))
                {
                    RoleRelation vmsRoleRelation
                        = RoleUtility.ConstructVmsRoleRelation(session, newRoleRelation);
                    if (vmsRoleRelation != null)
                    {
                        roleRelationDao.Create(vmsRoleRelation);
                    }
                }
            }
        }
    }
}
