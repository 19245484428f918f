/*
 * Operation classes that read user accounts, user groups, privileges and role settings from the
 * configuration database, each opening its own transaction inside InvokeImpl. Account listings
 * depend on the logged-on user: a system administrator sees every matching account, while anyone
 * else sees their own account plus what UserManagement.GetChildUser adds. Passwords go through
 * UserManagement.ReplacePassword before accounts are returned. EnumerateUserPrivilege builds a
 * system tree and a resource tree of privileges, each flagged by whether the user holds it.
 * GetRoleSetting turns the first role relation for a user and location into a RoleSetting with a
 * display location.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using UserAccount = ZenvoNor.ConfigurationManagement.Dao.UserAccount;
using Role = ZenvoNor.ConfigurationManagement.Dao.Role;
using RoleRelation = ZenvoNor.ConfigurationManagement.Dao.RoleRelation;
using Privilege = ZenvoNor.ConfigurationManagement.Dao.Privilege;
using UserPrivileges = ZenvoNor.ConfigurationManagement.Dao.UserPrivileges;
using ServerGroup = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PhysicalGroup = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
using Manager = ZenvoNor.ConfigurationManagement.Dao.Manager;
using Machine = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateUserAccount : OperationContract<UserAccountCollection>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        public EnumerateUserAccount()
        {
        }

        /// <summary>
        /// Every account of type User is loaded and merged with its authority before the logged-on
        /// user is checked, so the read happens even when the result ends up empty. With no
        /// logged-on user an empty collection is returned.
        /// </summary>
        protected override UserAccountCollection InvokeImpl()
        {
            UserAccountCollection result = new UserAccountCollection();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                UserAccount dao = session.GetDao<UserAccount>();

                List<Model.UserAccount> userAccountList = new List<Model.UserAccount>();
                foreach (Model.UserAccount user in dao.Enumerate(UserType.User))
                {
                    userAccountList.Add(RoleUtility.MergeUserAuthority(user));
                }

                Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
                if (logOnUser == null)
                {
                    return result;
                }

                // A system administrator gets the whole list, with ReplacePassword applied to each
                // entry as it is added, and the authority merge is run again over the result
                // collection.
                if (logOnUser.Authority == UserAccountType.SystemAdministrator)
                {
                    foreach (Model.UserAccount resultUser in userAccountList)
                    {
                        resultUser.Password = UserManagement.ReplacePassword(resultUser.Password);
                        result.Add(resultUser);
                    }
                    return RoleUtility.MergeUsersAuthority(result);
                }

                // Other users get their own account first, and GetChildUser then adds entries from
                // the full list into result. The Password replaced here is on the logged-on user
                // object itself.
                logOnUser.Password = UserManagement.ReplacePassword(logOnUser.Password);
                result.Add(logOnUser);
                UserManagement.GetChildUser(userAccountList, result, logOnUser);
            }
            return RoleUtility.MergeUsersAuthority(result);
        }

    }

    class EnumerateUserAccountByRoleId : OperationContract<UserAccountCollection>
    {
        private const string RoleIdKey = "roleIdKey";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The role id travels through ParameterList under RoleIdKey and is cast back to Guid in
        /// InvokeImpl.
        /// </summary>
        public EnumerateUserAccountByRoleId(Guid roleId)
        {
            ParameterList[RoleIdKey] = roleId;
        }

        protected override UserAccountCollection InvokeImpl()
        {
            Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (logOnUser == null)
            {
                return new UserAccountCollection();
            }

            // Despite its name, this holds the role id stored by the constructor.
            Guid userGuid = (Guid)ParameterList[RoleIdKey];
            List<Model.UserAccount> userAccountList = null;
            // The session spans only the role and account lookups; filtering by the logged-on user
            // happens afterwards, on the loaded list.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Model.Role role = RoleUtility.GetRole(session, userGuid);
                userAccountList = RoleUtility.GetAllUserAccountList(session, role, UserType.User);
            }

            UserAccountCollection result = new UserAccountCollection();

            // Same split as EnumerateUserAccount: administrators get every account attached to the
            // role, and others get themselves plus children drawn from that role's list.
            if (logOnUser.Authority == UserAccountType.SystemAdministrator)
            {
                foreach (Model.UserAccount resultUser in userAccountList)
                {
                    resultUser.Password = UserManagement.ReplacePassword(resultUser.Password);
                    result.Add(resultUser);
                }
                return RoleUtility.MergeUsersAuthority(result);
            }

            logOnUser.Password = UserManagement.ReplacePassword(logOnUser.Password);
            result.Add(logOnUser);
            UserManagement.GetChildUser(userAccountList, result, logOnUser);
            return RoleUtility.MergeUsersAuthority(result);
        }
    }

    class EnumerateUserGroup : OperationContract<IEnumerable<UserGroup>>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        public EnumerateUserGroup()
        {
        }

        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (logOnUser == null)
            {
                return new List<UserGroup>();
            }

            List<UserGroup> userGroupList = new List<UserGroup>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                UserAccount userAccountDao = session.GetDao<UserAccount>();
                // The enumeration is copied into a list while the session is open, then each group
                // is converted. No culture is passed to ConstructUserGroup here, unlike the other
                // group listings.
                List<Model.UserAccount> query = new List<Model.UserAccount>(userAccountDao.Enumerate(UserType.UserGroup));
                query.ForEach(userGroup => { userGroupList.Add(RoleUtility.ConstructUserGroup(userGroup)); });
            }

            return userGroupList;
        }
    }

    class EnumerateUserGroupByRoleId : OperationContract<IEnumerable<UserGroup>>
    {
        private const string RoleIdKey = "roleIdKey";
        /// <summary>
        /// This default is replaced by whatever the constructor receives, including null.
        /// </summary>
        private string CULTURE = "ja";
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        public EnumerateUserGroupByRoleId(Guid roleId, string culture)
        {
            ParameterList[RoleIdKey] = roleId;
            CULTURE = culture;
        }

        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            Guid roleId = (Guid)ParameterList[RoleIdKey];
            var result = new List<UserGroup>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Model.Role role = RoleUtility.GetRole(session, roleId);

                RoleRelation dao = session.GetDao<RoleRelation>();
                // One UserGroup is produced per qualifying relation. A group linked to the role
                // through several relations therefore appears once for each, each copy carrying
                // only that relation's RoleSetting.
                foreach (Model.RoleRelation relation in dao.Enumerate(role, UserType.UserGroup))
                {
                    // Relations whose target type is "vmsmanager" are left out of the result.
                    if (relation.TargetType == "vmsmanager")
                    {
                        continue;
                    }
                    RoleSetting roleSetting = RoleUtility.ConstructRoleSetting(session, relation, CULTURE);

                    // When ConstructRoleSetting returns null, that relation contributes nothing.
                    if (roleSetting != null)
                    {
                        UserGroup userGroup = ConstructUserGroup(session, roleSetting);
                        result.Add(userGroup);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the setting's user as a group in the requested culture and attaches the single
        /// setting as its owned list.
        /// </summary>
        private UserGroup ConstructUserGroup(Transaction session, RoleSetting roleSetting)
        {
            UserGroup userGroup = RoleUtility.ConstructUserGroup(roleSetting.User, CULTURE);
            userGroup.OwnedRoleSettings = new RoleSetting[] { roleSetting };

            return userGroup;
        }
    }

    class EnumerateUserGroupByUserAccountId : OperationContract<IEnumerable<UserGroup>>
    {
        private const string UserAccountIdKey = "userAccountIdKey";
        private string CULTURE = "ja";
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        public EnumerateUserGroupByUserAccountId(Guid userAccountId, string culture)
        {
            ParameterList[UserAccountIdKey] = userAccountId;
            CULTURE = culture;
        }

        protected override IEnumerable<UserGroup> InvokeImpl()
        {
            Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (logOnUser == null)
            {
                return new List<UserGroup>();
            }

            Guid userAccountId = (Guid)ParameterList[UserAccountIdKey];
            List<UserGroup> userGroupList = new List<UserGroup>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The account is read first so its group memberships can be enumerated from it;
                // the converted groups use the culture given to the constructor.
                Model.UserAccount user = RoleUtility.GetUserAccount(session, userAccountId);

                UserAccount userAccountDao = session.GetDao<UserAccount>();
                List<Model.UserAccount> query = new List<Model.UserAccount>(userAccountDao.EnumerateUserGroup(user));
                query.ForEach(userGroup => { userGroupList.Add(RoleUtility.ConstructUserGroup(userGroup, CULTURE)); });
            }

            return userGroupList;
        }
    }

    /// <summary>
    /// The result maps "system" and "resource" each to a dictionary holding every privilege in that
    /// category, with a flag for whether the user holds it.
    /// </summary>
    class EnumerateUserPrivilege : OperationContract<Dictionary<string, Dictionary<Model.Privilege, bool>>>
    {
        private Guid userId = Guid.Empty;

        /// <summary>
        /// Filled in InvokeImpl from the database. GetPrivilege and GetChiledPrivilegeList search
        /// this list, so they only give results after GetAllPrivilege has run.
        /// </summary>
        private List<Model.Privilege> allPrivilegeList;

        private Model.Privilege allPermissionPrivilege;

        private string culture = "ja";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        protected override string PrivilegeKeyword
        {
            get
            {
                return "queryuseraccount";
            }
        }

        public EnumerateUserPrivilege(Guid userId, string culture)
        {
            this.userId = userId;
            this.culture = culture;

            allPrivilegeList = new List<Model.Privilege>();
        }

        protected override Dictionary<string, Dictionary<Model.Privilege, bool>> InvokeImpl()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Model.UserAccount user = RoleUtility.GetUserAccount(session, userId);

                allPrivilegeList = GetAllPrivilege(session);
                // GetPrivilege throws NotSupportedException when the keyword is absent, so a
                // database without an "allpermission" privilege fails the whole call here.
                allPermissionPrivilege = GetPrivilege("allpermission");

                // If the user, or any group it belongs to, has a role that maps to
                // "allpermission", every privilege is marked as held. Otherwise only the user's
                // own system and resource privileges count.
                if (HasAllPermission(session, user))
                {
                    return GetResultPrivilege(allPrivilegeList);
                }
                else
                {
                    return GetResultPrivilege(GetUserPrivilegeList(session, user));
                }
            }
        }

        /// <summary>
        /// Linear search by Keyword over allPrivilegeList; the first match wins.
        /// </summary>
        private Model.Privilege GetPrivilege(string keyword)
        {
            Model.Privilege privilege = allPrivilegeList.Find(privilegeItem => { return privilegeItem.Keyword == keyword; });

            if (privilege == null)
            {
                throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "allpermission"));
            }
            return privilege;
        }

        private List<Model.Privilege> GetAllPrivilege(Transaction session)
        {
            Privilege dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Privilege>();
            List<Model.Privilege> res = new List<Model.Privilege>(dao.Enumerate());

            RoleUtility.GetPrivilegeCultureInfo(res, culture);

            return res;
        }

        /// <summary>
        /// Checks the user and every group it belongs to, and returns true at the first role whose
        /// RoleType maps to "allpermission".
        /// </summary>
        private bool HasAllPermission(Transaction session, Model.UserAccount user)
        {
            Role roleDao = session.GetDao<Role>();
            foreach (Model.UserAccount tmpUser in GetRelateUserAccountList(session, user))
            {
                foreach (Model.Role role in roleDao.Enumerate(tmpUser))
                {
                    if (GetPrivilegeKeyword(role) == "allpermission")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private List<Model.UserAccount> GetRelateUserAccountList(Transaction session, Model.UserAccount user)
        {
            UserAccount userAccountDao = session.GetDao<UserAccount>();

            // The collection initializer appends the user after its groups, so the user's own
            // roles are checked last.
            List<Model.UserAccount> result =
                new List<Model.UserAccount>(userAccountDao.EnumerateUserGroup(user))
                { 
                    user
                };

            return result;
        }

        /// <summary>
        /// Flags are tested in the order system, resource, all, and the first one set decides the
        /// keyword; a role with none of them maps to an empty string.
        /// </summary>
        private string GetPrivilegeKeyword(Model.Role role)
        {
            if ((role.RoleType & RoleType.SystemPermission) == RoleType.SystemPermission)
            {
                return "allsystempermission";
            }

            if ((role.RoleType & RoleType.ResourcePermission) == RoleType.ResourcePermission)
            {
                return "allresourcepermission";
            }

            if ((role.RoleType & RoleType.AllPermission) == RoleType.AllPermission)
            {
                return "allpermission";
            }

            return string.Empty;
        }

        private List<Model.Privilege> GetUserPrivilegeList(Transaction session, Model.UserAccount user)
        {
            UserPrivileges userPrivilegesDao = session.GetDao<UserPrivileges>();
            // The held list is the user's system privileges followed by its resource privileges;
            // membership is later tested by Identifier.
            Model.UserPrivileges userPrivileges = userPrivilegesDao.GetUserPrivileges(user);

            List<Model.Privilege> result = new List<Model.Privilege>();
            result.AddRange(userPrivileges.System);
            result.AddRange(userPrivileges.Resource);

            return result;
        }

        private Dictionary<string, Dictionary<Model.Privilege, bool>> GetResultPrivilege(List<Model.Privilege> userPrivilegeList)
        {
            Dictionary<string, Dictionary<Model.Privilege, bool>> result = new Dictionary<string, Dictionary<Model.Privilege, bool>>();

            // Both categories are built from the same held list, but each category only reports
            // privileges that sit in its own tree.
            Dictionary<Model.Privilege, bool> system = GetCategorisePrivileges(userPrivilegeList, "allsystempermission");
            result.Add("system", system);

            Dictionary<Model.Privilege, bool> resource = GetCategorisePrivileges(userPrivilegeList, "allresourcepermission");
            result.Add("resource", resource);

            return result;
        }

        /// <summary>
        /// Builds one category: the root privilege found by keyword, followed by all its
        /// descendants in depth-first order. Example: root R with children A (which has child A1)
        /// and B gives [A, A1, B], and inserting R at index 0 yields [R, A, A1, B].
        /// </summary>
        private Dictionary<Model.Privilege, bool> GetCategorisePrivileges(List<Model.Privilege> userPrivilegeList, string keyword)
        {
            Model.Privilege rootPrivilege = GetPrivilege(keyword);

            List<Model.Privilege> categorisePrivilegeList = GetChiledPrivilegeList(rootPrivilege);

            // Clearing ParentId changes the shared object in allPrivilegeList, so the root shows
            // up as top-level in the returned tree.
            rootPrivilege.ParentId = Guid.Empty;
            categorisePrivilegeList.Insert(0, rootPrivilege);

            Dictionary<Model.Privilege, bool> result = ConstructResultSystemPrivilegeList(userPrivilegeList, categorisePrivilegeList);
            return result;
        }

        /// <summary>
        /// Scans the whole list at every level, so sibling order follows allPrivilegeList. Each
        /// child recurses into its own children, which relies on the ParentId links forming a tree.
        /// </summary>
        private List<Model.Privilege> GetChiledPrivilegeList(Model.Privilege parentPrivilege)
        {
            List<Model.Privilege> categorisePrivilegeList = new List<Model.Privilege>();
            foreach (Model.Privilege child in allPrivilegeList)
            {
                if (child.ParentId != parentPrivilege.Identifier)
                {
                    continue;
                }

                categorisePrivilegeList.Add(child);
                List<Model.Privilege> childList = GetChiledPrivilegeList(child);
                if (childList.Count > 0)
                {
                    categorisePrivilegeList.AddRange(childList);
                }
            }
            return categorisePrivilegeList;
        }

        /// <summary>
        /// Each category entry maps to true when some held privilege has the same Identifier.
        /// Dictionary.Add throws if the same privilege key appears twice in the category list.
        /// </summary>
        private Dictionary<Model.Privilege, bool> ConstructResultSystemPrivilegeList(List<Model.Privilege> userPrivilegeList, List<Model.Privilege> categorisePrivilegeList)
        {
            Dictionary<Model.Privilege, bool> result = new Dictionary<Model.Privilege, bool>();
            foreach (Model.Privilege privilege in categorisePrivilegeList)
            {
                result.Add(privilege, userPrivilegeList.Find(userPrivilege => { return privilege.Identifier == userPrivilege.Identifier; }) != null);
            }
            return result;
        }
    }

    class GetRoleSetting : OperationContract<RoleSetting>
    {
        private const string UserIdKey = "userId";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// The location id is kept in a field, while the user id goes through ParameterList.
        /// </summary>
        private Guid locationId = Guid.Empty;

        public GetRoleSetting(Guid userId, Guid locationId)
        {
            ParameterList[UserIdKey] = userId;
            this.locationId = locationId;
        }

        protected override RoleSetting InvokeImpl()
        {
            Guid userId = (Guid)ParameterList[UserIdKey];
            RoleSetting roleSetting = new RoleSetting();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                RoleRelation roleRelationDao = session.GetDao<RoleRelation>();
                Model.RoleRelation takenOverRoleRelation = null;
                // Scans every role relation and keeps the first whose user and target resource
                // both match. With no match, the newly created RoleSetting is returned with
                // nothing filled in.
                foreach (Model.RoleRelation relation in roleRelationDao.Enumerate())
                {
                    if (relation.UserAccountId == userId && relation.TargetResourceId == locationId)
                    {
                        takenOverRoleRelation = relation;
                        break;
                    }
                }

                if (takenOverRoleRelation == null)
                {
                    return roleSetting;
                }
                roleSetting.IsTakeOver = takenOverRoleRelation.IsTakeOverRole;
                roleSetting.LocationId = takenOverRoleRelation.TargetResourceId;

                Role roleDao = session.GetDao<Role>();
                Model.Role role = roleDao.Read(takenOverRoleRelation.RoleId);
                // Role and user are set only when their records exist, so either can stay at its
                // default.
                if (role != null)
                {
                    roleSetting.Role = role;
                }

                UserAccount userDao = session.GetDao<UserAccount>();
                Model.UserAccount user = userDao.Read(takenOverRoleRelation.UserAccountId);
                if (user != null)
                {
                    roleSetting.User = user;
                }

                // Location starts empty and stays that way when the target type matches no branch
                // or the target record is missing.
                roleSetting.Location = string.Empty;
                // For user-account targets, only the empty id and the system id get a label; any
                // other id leaves Location empty.
                if (RoleUtility.GetTargetElementType(takenOverRoleRelation.TargetType) == ElementType.UserAccount)
                {
                    // ## root grupと全指定の場合は"all resource"を設定
                    if (takenOverRoleRelation.TargetResourceId == Guid.Empty)
                    {
                        roleSetting.Location = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.AllResource);
                    }
                    else if (takenOverRoleRelation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID)
                    {
                        roleSetting.Location = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.System);
                    }
                }
                else if ((RoleUtility.GetTargetElementType(takenOverRoleRelation.TargetType) == ElementType.ServerGroup))
                {
                    ServerGroup sgroupDao = session.GetDao<ServerGroup>();
                    Model.ServerGroup sgroup = sgroupDao.Read(takenOverRoleRelation.TargetResourceId);
                    if (sgroup != null)
                    {
                        roleSetting.Location = sgroup.Name;
                    }
                }
                else if ((RoleUtility.GetTargetElementType(takenOverRoleRelation.TargetType) == ElementType.PhysicalGroup))
                {
                    PhysicalGroup pgroupDao = session.GetDao<PhysicalGroup>();
                    Model.PhysicalGroup pgroup = pgroupDao.Read(takenOverRoleRelation.TargetResourceId);
                    if (pgroup != null)
                    {
                        roleSetting.Location = pgroup.Name;
                    }
                }
                else if ((RoleUtility.GetTargetElementType(takenOverRoleRelation.TargetType) == ElementType.Manager))
                {
                    Manager managerDao = session.GetDao<Manager>();
                    Model.Manager manager = managerDao.Read(takenOverRoleRelation.TargetResourceId);

                    // A manager target whose id names no manager is looked up as a machine
                    // instead, and in that case LocationId is replaced by the machine's
                    // Identifier.
                    if (manager != null)
                    {
                        roleSetting.Location = ManagerUtility.GetManagerNameInternal(manager);
                    }
                    else
                    {
                        Machine machineDao = session.GetDao<Machine>();
                        Model.Machine mc = machineDao.Read(takenOverRoleRelation.TargetResourceId);
                        if (mc != null)
                        {
                            roleSetting.Location = mc.Name;
                            roleSetting.LocationId = mc.Identifier;
                        }
                    }
                }
            }

            return roleSetting;
        }
    }
}
