using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ViewType = ZenvoNor.DataAccess.ViewType;

namespace ZenvoNor.UniversalConnector
{
    using CustomProfile = ZenvoNor.Model.CustomProfile;
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using LunSetting = ZenvoNor.Model.LunSetting;
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    using NetworkProfile = ZenvoNor.Model.NetworkProfile;
    using Privilege = ZenvoNor.Model.Privilege;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using Role = ZenvoNor.Model.Role;
    using RoleRelation = ZenvoNor.Model.RoleRelation;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServiceProfile = ZenvoNor.Model.ServiceProfile;
    using UserAccount = ZenvoNor.Model.UserAccount;
    /// <summary>
    ///     UniversalConectorServer.
    /// </summary>
    public partial class UniversalConnectorServer
        : IUniversalConnectorServer, IDisposable
    {
        /// <summary>Enumerate the available rdm lun setting lists of specified target.</summary>
        /// <param name="targetId">Target id.</param>
        /// <returns>Lun settings list.</returns>
        public List<LunSetting> EnumerateAvailableRdmLunSetting(Guid targetId)
        {
            var p = new EnumerateAvailableRdmLunSetting(targetId);
            return p.Invoke();
        }

        /// <summary>Update the lun setting</summary>
        /// <param name="lunSetting">Lun Setting information.</param>
        /// <returns>Lun setting.</returns>
        public LunSetting UpdateLunSetting(LunSetting lunSetting)
        {
            var p = new UpdateLunSetting(lunSetting);
            return p.Invoke();
        }

        /// <summary>Enumerate ResourcePoolCompound</summary>
        /// <returns>ResourcePoolCompound list.</returns>
        public ResourcePoolCompoundCollection EnumerateResourcePoolCompound()
        {
            var p = new EnumerateResourcePoolCompound();
            return p.Invoke();
        }

        /// <summary>Get ResourceSummary threshold</summary>
        /// <param name="targetId">Target ID of the resource pool.</param>
        /// <returns>ResourceSummaryThreshold</returns>
        public Dictionary<ResourceType, ResourceSummaryThreshold> GetResourceSummaryThreshold(Guid targetId)
        {
            // The false flag marks the threshold query; GetResourcePoolMonitorSetting uses the
            // same class with true for the monitoring settings.
            var v = new GetResourceSummaryThreshold(targetId, false);
            return v.Invoke();
        }

        /// <summary>Get setting value group by resource pool monitoring</summary>
        /// <param name="targetId">Target ID of the resource pool.</param>
        /// <returns>
        /// Dictionary that describes the settings of the threshold of the RPC resources.
        ///     1st== the resource type.
        ///     2nd== the threshold settings of the resource.
        /// </returns>
        public Dictionary<ResourceType, ResourceSummaryThreshold> GetResourcePoolMonitorSetting(Guid targetId)
        {
            // The true flag selects the monitoring settings of the same resource pool that
            // GetResourceSummaryThreshold reads with false.
            var p = new GetResourceSummaryThreshold(targetId, true);
            return p.Invoke();
        }

        /// <summary> Set the monitoring configuration of the resource pool</summary>
        /// <param name="targetId">Target ID of the resource pool.</param>
        /// <param name="settings">Settings value of monitoring configuration</param>
        public void SetResourcePoolMonitorSetting(Guid targetId, Dictionary<ResourceType, ResourceSummaryThreshold> settings)
        {
            var p = new SetResourcePoolMonitorSetting(targetId, settings);
            p.Invoke();
        }

        /// <summary>Get resource pool information by using resource pool name.</summary>
        /// <param name="resourcePoolName">Resource Pool Name.</param>
        /// <returns>ResourcePool List.</returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolByName(string resourcePoolName)
        {
            var p = new GetResourcePoolByName(resourcePoolName);
            return p.Invoke();
        }

        /// <summary>Enumerate SubResourcePool List by parent Id</summary>
        /// <param name="parentId">Parent Id of a sub resource pool</param>
        /// <returns>Sub resource pool list.</returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> EnumerateSubResourcePool(Guid parentId)
        {
            var p = new EnumerateSubResourcePool(parentId);
            return p.Invoke();
        }

        /// <summary>Create Sub Resource Pool</summary>
        /// <param name="parentId">Parent Id of a sub resource pool</param>
        /// <param name="subResourcePoolCompound">SubResourcePoolCompound</param>
        /// <param name="targetGroupId">GroupId of a target sync</param>
        /// <returns>The configuration settings of the created sub resource pool.</returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> CreateSubResourcePool(Guid parentId, ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId)
        {
            var p = new CreateSubResourcePool(parentId, subResourcePoolCompound, targetGroupId);
            return p.Invoke();
        }

        /// <summary>Get Sub Resource Pool</summary>
        /// <param name="subResourcePoolCompound">SubResourcePool Id</param>
        /// <returns>SubResourcePool</returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetSubResourcePool(Guid subResourcePoolCompound)
        {
            var p = new GetSubResourcePool(subResourcePoolCompound);
            return p.Invoke();
        }

        /// <summary>Update Sub Resource Pool</summary>
        /// <param name="subResourcePoolCompound">SubResourcePoolCompound</param>
        /// <param name="targetGroupId">GroupId of a target sync</param>
        /// <returns>The configuration settings of the updated sub resource pool.</returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> UpdateSubResourcePool(ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId)
        {
            var p = new UpdateSubResourcePool(subResourcePoolCompound, targetGroupId);
            return p.Invoke();
        }

        /// <summary>Check the availability of the creating machine of the resource pool, and get the maximum availability of the machine.</summary>
        /// <param name="rpcId">Resource pool compound Target ID</param>
        /// <returns>
        ///     Get the maximum availability of the creating machine of the resource pool
        ///     1st==Resource pool compound.
        ///     2nd==Resource pool group.
        /// </returns>
        public Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolMaxAllocatable(Guid rpcId)
        {
            var p = new GetResourcePoolMaxAllocatable(rpcId);
            return p.Invoke();
        }

        /// <summary>Enumerate all privileges.</summary>
        /// <param name="roleId">Target role id. if role id is empty, return only common privileges.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Dictionary of privileges. [key:Privilege,value:operational authority]</returns>
        public Dictionary<Privilege, bool> EnumeratePrivilege(Guid roleId, string culture)
        {
            // The name of the calling method is passed on, so EnumeratePrivilege can tell this
            // call apart from EnumerateInitPrivilege, which builds the same class with a role type
            // instead of a role id.
            var p = new EnumeratePrivilege(
                roleId,
                culture,
                MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>Enumerate initializing privileges.</summary>
        /// <param name="type">Role type.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Dictionary of privileges. [key:Privilege,value:operational authority]</returns>
        public Dictionary<Privilege, bool> EnumerateInitPrivilege(RoleType type, string culture)
        {
            // The role type overload is used here and gets this method's own name, unlike
            // EnumeratePrivilege, which passes a role id.
            var p = new EnumeratePrivilege(
                type,
                culture,
                MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>Create role.</summary>
        /// <param name="role">Creating role.</param>
        /// <param name="privilegeList">The privilege list associated with the role.</param>
        [APIAttribute(Outline = "CreateRole", IsJob = false)]
        public void CreateRole(Role role, List<Privilege> privilegeList)
        {
            var p = new CreateRole(role, privilegeList);
            p.Invoke();
        }

        /// <summary>Delete role.</summary>
        /// <param name="roleIdList">Role Id list to delete.</param>
        [APIAttribute(Outline = "DeleteRole", IsJob = false)]
        public void DeleteRole(List<Guid> roleIdList)
        {
            var p = new DeleteRole(roleIdList);
            p.Invoke();
        }

        /// <summary>Update Common Role.</summary>
        /// <param name="role">Updating role.</param>
        /// <param name="privilegeList">The privilege list associated with the role.</param>
        public void UpdateRole(Role role, List<Privilege> privilegeList)
        {
            var p = new UpdateRole(role, privilegeList);
            p.Invoke();
        }

        /// <summary>Copy role.</summary>
        /// <param name="roleId">Role Id to copy.</param>
        /// <param name="culture">Culture identifier.</param>
        [APIAttribute(Outline = "CreateRole", IsJob = false)]
        public void CopyRole(Guid roleId, string culture)
        {
            var p = new CopyRole(roleId, culture);
            p.Invoke();
        }

        /// <summary>Query role.</summary>
        /// <param name="roleId">Role Id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role.</returns>
        public Role QueryRole(Guid roleId, string culture)
        {
            var p = new QueryRole(roleId, culture);
            return p.Invoke();
        }

        /// <summary>Enumerate roles.</summary>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role list.</returns>
        public IEnumerable<Role> EnumerateRole(string culture)
        {
            var p = new EnumerateRole(culture);
            return p.Invoke();
        }

        /// <summary>Enumerate roles by type.</summary>
        /// <param name="type">Role type.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role list.</returns>
        public IEnumerable<Role> EnumerateRoleByType(RoleType type, string culture)
        {
            // The role type overload of EnumerateRole is used, together with this method's name,
            // to narrow the role list by type.
            var p = new EnumerateRole(
                type,
                culture,
                MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>Enumerate initializing role list.</summary>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role list.</returns>
        public IEnumerable<Role> EnumerateInitRole(string culture)
        {
            // The true argument selects the overload for the initial role list, as opposed to the
            // culture-only and role-type overloads.
            var p = new EnumerateRole(
                true,
                culture,
                MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>Enumerate roles from user Id.</summary>
        /// <param name="userId">User id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role list.</returns>
        public IEnumerable<Role> EnumerateRoleByUserId(Guid userId, string culture)
        {
            // The user id overload is used, with this method's name passed on as in the other
            // EnumerateRole variants.
            var p = new EnumerateRole(userId, culture, MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>user authentication</summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="clientInformation">IFX client authentication information.</param>
        /// <returns>User authority.</returns>
        public UserAccountType LogOn(string userName, string password, string clientInformation)
        {
            // The logged-on user is recorded through UserManagement before the authority is
            // returned; the caller only receives the account type, not the user object.
            var p = new LogOn(userName, password, clientInformation);
            var user = p.Invoke();
            UserManagement.SetLogOnUser(user);
            return user.Authority;
        }

        /// <summary>Release the authentication of the user.</summary>
        public void LogOff()
        {
            var p = new LogOff();
            p.Invoke();
        }

        /// <summary>User account resistration.</summary>
        /// <param name="user">The user account information.</param>
        /// <param name="roleId">A role ID to be registered together.</param>
        [APIAttribute(Outline = "CreateUser", IsJob = false)]
        public void CreateUserAccount(UserAccount user, Guid roleId)
        {
            var p = new CreateUserAccount(user, roleId);
            p.Invoke();
        }

        /// <summary>Remove the user account.</summary>
        /// <param name="userId">User account ID to be deleted.</param>
        [APIAttribute(Outline = "DeleteUser", IsJob = false)]
        public void DeleteUserAccount(Guid userId)
        {
            var p = new DeleteUserAccount(userId);
            p.Invoke();
        }

        /// <summary>User account inventory acquisition.</summary>
        /// <returns>User account list.</returns>
        public UserAccountCollection EnumerateUserAccount()
        {
            var p = new EnumerateUserAccount();
            return p.Invoke();
        }

        /// <summary>Get user information of LDAP server.</summary>
        /// <param name="userName">The user account name.</param>
        /// <param name="password">The user password.</param>
        /// <returns>LDAP user information.if userName is not available, return empty.</returns>
        [APIAttribute(Outline = "ReflectLDAPUserInformation")]
        public string ReflectLDAPUserInformation(string userName, string password)
        {
            var p = new ReflectLDAPUserInformation(userName, password);
            return p.Invoke();
        }

        /// <summary>Get the display authority list of logged in user.</summary>
        /// <returns>The display authority list of logged in user.</returns>
        public List<ViewType> GetViewAccessAuthority()
        {
            var p = new GetViewAccessAuthority();
            return p.Invoke();
        }

        /// <summary>Enumerate the role setting list that specified resource.</summary>
        /// <param name="resourceId">Resource Id.</param>
        /// <param name="resourceType">The resource type.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>The role setting for the specified resource.</returns>
        public IEnumerable<RoleSetting> EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture)
        {
            var p = new EnumerateRoleSettingByResourceId(resourceId, resourceType, culture);
            return p.Invoke();
        }

        /// <summary>Enumerate the role setting list that specified user accoun.</summary>
        /// <param name="userId">User account Id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role setting list that has specified user.</returns>
        public IEnumerable<RoleSetting> EnumerateRoleSettingByUserId(Guid userId, string culture)
        {
            var p = new EnumerateRoleSettingByUserId(userId, culture);
            return p.Invoke();
        }

        /// <summary>Query the role setting that specified user account and resource.</summary>
        /// <param name="userId">User account Id.</param>
        /// <param name="locationId">Resource Id.</param>
        /// <returns>Role setting list that has specified user and resource info.</returns>
        public RoleSetting GetRoleSetting(Guid userId, Guid locationId)
        {
            var p = new GetRoleSetting(userId, locationId);
            return p.Invoke();
        }

        /// <summary>Add a role to resource.</summary>
        /// <param name="relation">Role Relation.</param>
        /// <remarks>Validity check of each processing.</remarks>
        public void AddRoleToResource(RoleRelation relation)
        {
            var p = new AddRoleToResource(relation);
            p.Invoke();
        }

        /// <summary>Release a role from resource.</summary>
        /// <param name="relationList">Role Relation.</param>
        /// <remarks>Release role that user or group ID is null.</remarks>
        public void ReleaseRoleFromResource(List<RoleRelation> relationList)
        {
            var p = new ReleaseRoleFromResource(relationList);
            p.Invoke();
        }

        /// <summary>Change role relation.</summary>
        /// <param name="relation">Role Relation.</param>
        /// <param name="roleId">Role id.</param>
        public void ChangeRoleToResource(RoleRelation relation, Guid roleId)
        {
            var p = new ChangeRoleToResource(relation, roleId);
            p.Invoke();
        }

        /// <summary>Determines whether the logged in user has permission in the specified machine.</summary>
        /// <param name="machineId">GUID of the machine.</param>
        /// <returns>Returns 'false' if no permission.</returns>
        public bool CheckScreenAuthority(Guid machineId)
        {
            var p = new CheckScreenAuthority(machineId);
            return p.Invoke();
        }

        /// <summary>User account status update.</summary>
        /// <param name="userIds">User account list that update various information. User account list that update various information.</param>
        public void UpdateUserAccountStatus(List<Guid> userIds)
        {
            var p = new UpdateUserAccountStatus(userIds);
            p.Invoke();
        }

        /// <summary>Enumerate user group.</summary>
        /// <returns>User groups.</returns>
        public IEnumerable<UserGroup> EnumerateUserGroup()
        {
            var p = new EnumerateUserGroup();
            return p.Invoke();
        }

        /// <summary>Delete user groups.</summary>
        /// <param name="userGroupIds">User group id list.</param>
        public void DeleteUserGroup(Guid[] userGroupIds)
        {
            var p = new DeleteUserGroup(userGroupIds);
            p.Invoke();
        }

        /// <summary>Query user group.</summary>
        /// <param name="userGroupId">User group id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>User group.</returns>
        public UserGroup QueryUserGroup(Guid userGroupId, string culture)
        {
            var p = new QueryUserGroup(userGroupId, culture);
            return p.Invoke();
        }

        /// <summary>Create user group.</summary>
        /// <param name="userGroup">User group.</param>
        /// <param name="userIds">User id list.</param>
        /// <param name="roleIds">Role id list.</param>
        public void CreateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds)
        {
            var p = new CreateUserGroup(userGroup, userIds, roleIds);
            p.Invoke();
        }

        /// <summary>Update user group.</summary>
        /// <param name="userGroup">User group.</param>
        /// <param name="userIds">User id list.</param>
        /// <param name="roleIds">Role id list.</param>
        public void UpdateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds)
        {
            var p = new UpdateUserGroup(userGroup, userIds, roleIds);
            p.Invoke();            
        }

        /// <summary>Enumerate user groups from user account id.</summary>
        /// <param name="userAccountId">User account id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>User groups.</returns>
        public IEnumerable<UserGroup> EnumerateUserGroupByUserAccountId(Guid userAccountId, string culture)
        {
            var p = new EnumerateUserGroupByUserAccountId(userAccountId, culture);
            return p.Invoke();
        }

        /// <summary> <para>Enumerate available user groups from user account id.</para><para>Available user group means not belonging to user.(return user group ID that can be add by specified user.)</para></summary>
        /// <param name="userAccountId">User account id.</param>
        /// <returns>User group id list.</returns>
        public IEnumerable<UserGroup> EnumerateAvailableUserGroupByUserAccountId(Guid userAccountId)
        {
            var p = new EnumerateAvailableUserGroupByUserAccountId(userAccountId);
            return p.Invoke();
        }

        /// <summary>Add user account to user groups.</summary>
        /// <param name="userAccountId">User account id.</param>
        /// <param name="userGroupIdList">User group id list.</param>
        /// <remarks>Validity check of each processing.</remarks>
        public void AddUserAccountToUserGroups(Guid userAccountId, Guid[] userGroupIdList)
        {
            var p = new AddUserAccountToUserGroups(userAccountId, userGroupIdList);
            p.Invoke();
        }

        /// <summary>Release user account from user groups.</summary>
        /// <param name="userAccountId">User account id.</param>
        /// <param name="userGroupIdList">User group id list.</param>
        public void ReleaseUserAccountFromUserGroups(Guid userAccountId, Guid[] userGroupIdList)
        {
            var p = new ReleaseUserAccountFromUserGroups(userAccountId, userGroupIdList);
            p.Invoke();
        }

        /// <summary>Add a role to user groups.</summary>
        /// <param name="userAccountId">User account id.</param>
        /// <param name="userGroupIdList">User group id list.</param>
        /// <remarks>Validity check of each processing.</remarks>
        public void AddRoleToUserGroups(Guid userAccountId, Guid[] userGroupIdList)
        {
            var p = new AddRoleToUserGroups(userAccountId, userGroupIdList);
            p.Invoke();
        }

        /// <summary>Add roles to user accounts.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="userIdList">User Id List.</param>
        /// <remarks>Provision of method by package specification.</remarks>
        public void AddRoleToUserAccounts(Guid roleId, Guid[] userIdList)
        {
            var p = new AddRoleToUserAccounts(roleId, userIdList);
            p.Invoke();
        }

        /// <summary>Release a role from user groups.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="userGroupIdList">User group id list.</param>
        public void ReleaseRoleFromUserGroups(Guid roleId, Guid[] userGroupIdList)
        {
            var p = new ReleaseRoleFromUserGroups(roleId, userGroupIdList);
            p.Invoke();
        }

        /// <summary>Release roles from user accounts.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="userIdList">User Id List.</param>
        /// <remarks>Provision of method by package specification.</remarks>
        public void ReleaseRoleFromUserAccounts(Guid roleId, Guid[] userIdList)
        {
            var p = new ReleaseRoleFromUserAccounts(roleId, userIdList);
            p.Invoke();
        }

        /// <summary>Enumerate user groups from role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>User groups.</returns>
        public IEnumerable<UserGroup> EnumerateUserGroupByRoleId(Guid roleId, string culture)
        {
            var p = new EnumerateUserGroupByRoleId(roleId, culture);
            return p.Invoke();
        }

        /// <summary>Enumerate available user groups from role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <returns>User group ID list.</returns>
        public IEnumerable<UserGroup> EnumerateAvailableUserGroupByRoleId(Guid roleId)
        {
            var p = new EnumerateAvailableUserGroupByRoleId(roleId);
            return p.Invoke();
        }

        /// <summary>Enumerate user accounts that was assigned roleId.</summary>
        /// <param name="roleId">Role id.</param>
        /// <returns>User account list.</returns>
        public UserAccountCollection EnumerateUserAccountByRoleId(Guid roleId)
        {
            var p = new EnumerateUserAccountByRoleId(roleId);
            return p.Invoke();
        }

        /// <summary>Enumerate user accounts that was available to assign roleId.</summary>
        /// <param name="roleId">Role id.</param>
        /// <returns>User account list.</returns>
        public UserAccountCollection EnumerateAvailableUserAccountByRoleId(Guid roleId)
        {
            var p = new EnumerateAvailableUserAccountByRoleId(roleId);
            return p.Invoke();
        }

        /// <summary>Create user account setting.</summary>
        /// <param name="user">User account information.</param>
        /// <param name="groupIds">User group ids.</param>
        /// <param name="roleIds">Role ids.</param>
        [APIAttribute(Outline = "CreateUserAccountSetting", IsJob = false)]
        public void CreateUserAccountSetting(UserAccount user, Guid[] groupIds, Guid[] roleIds)
        {
            var p = new CreateUserAccountSetting(user, groupIds, roleIds);
            p.Invoke();
        }

        /// <summary>Create role setting.</summary>
        /// <param name="role">Role information.</param>
        /// <param name="privilegeList">Privilege list.</param>
        /// <param name="userGroupIdList">User group ids having role.</param>
        /// <param name="userIdList">User ids having role.</param>
        [APIAttribute(Outline = "CreateRoleSetting", IsJob = false)]
        public void CreateRoleSetting(Role role, Privilege[] privilegeList, Guid[] userGroupIdList, Guid[] userIdList)
        {
            var p = new CreateRoleSetting(role, privilegeList, userGroupIdList, userIdList);
            p.Invoke();
        }

        /// <summary>Enumerate user privilege.</summary>
        /// <param name="userId">User account id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Dictionary of user privileges. [key:ViewID,value:Dictionary of privileges [key:Privilege,value:operational authority]]</returns>
        public Dictionary<string, Dictionary<Privilege, bool>> EnumerateUserPrivilege(Guid userId, string culture)
        {
            var p = new EnumerateUserPrivilege(userId, culture);
            return p.Invoke();
        }

        /// <summary>Add roles to resource.</summary>
        /// <param name="relation">Role Relation.</param>
        /// <param name="roleIdList">The role id list.</param>
        /// <remarks>Validity check of each processing.</remarks>
        public void AddRolesToResource(RoleRelation relation, Guid[] roleIdList)
        {
            var p = new AddRolesToResource(relation, roleIdList);
            p.Invoke();
        }

        /// <summary>Change role to resource</summary>
        /// <param name="relation">Role Relation.</param>
        /// <param name="roleIdList">The role id list.</param>
        public void ChangeRolesToResource(RoleRelation relation, Guid[] roleIdList)
        {
            var p = new ChangeRolesToResource(relation, roleIdList);
            p.Invoke();
        }

        /// <summary>Enumerate the role setting that specified user.</summary>
        /// <param name="userId">User Id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role setting.</returns>
        public IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByUserId(Guid userId, string culture)
        {
            var p = new EnumerateAvailableRoleSettingByUserId(userId, culture);
            return p.Invoke();
        }

        /// <summary>Query user account from user account name.</summary>
        /// <param name="userName">User name.</param>
        /// <returns>If not exist the user account name, return null.</returns>
        public UserAccount QueryUserAccountByName(string userName)
        {
            var p = new QueryUserAccountByName(userName);
            return p.Invoke();            
        }

        /// <summary>Enumerate all roles from user Id.(bring the user group of users together)</summary>
        /// <param name="userId">User id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role list.</returns>
        public IEnumerable<Role> EnumerateAllRoleByUserId(Guid userId, string culture)
        {
            var p = new EnumerateAllRoleByUserId(userId, culture);
            return p.Invoke();
        }

        /// <summary>Update user account.</summary>
        /// <param name="userAccount">User account information.</param>
        /// <param name="updatePassword">Indicates whether to update the password.</param>
        /// <param name="groupIds">User group ids.</param>
        /// <param name="roleSettings">Role settings.</param>
        public void UpdateUserAccountSetting(UserAccount userAccount, bool updatePassword, Guid[] groupIds, RoleSetting[] roleSettings)
        {
            var p = new UpdateUserAccountSetting(userAccount, updatePassword, groupIds, roleSettings);
            p.Invoke();
        }

        /// <summary>Enumerate role setting from role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role settings.</returns>
        public IEnumerable<RoleSetting> EnumerateRoleSettingByRoleId(Guid roleId, string culture)
        {
            var p = new EnumerateRoleSettingByRoleId(roleId, culture);
            return p.Invoke();
        }

        /// <summary>Enumerate available role setting from role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role setting list.</returns>
        public IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByRoleId(Guid roleId, string culture)
        {
            var p = new EnumerateAvailableRoleSettingByRoleId(roleId, culture);
            return p.Invoke();
        }

        /// <summary>Update role revision.</summary>
        /// <param name="role">Role information.</param>
        /// <param name="privilegeList">Privilege list.</param>
        /// <param name="groupRoleSettings">User group settings having Role.</param>
        /// <param name="userRoleSettings">User settings having Role.</param>
        public void UpdateRoleSetting(Role role, List<Privilege> privilegeList, RoleSetting[] groupRoleSettings, RoleSetting[] userRoleSettings)
        {
            // This builds the same UpdateRole class as UpdateRole above, but with the group and
            // user role settings added.
            var p = new UpdateRole(role, privilegeList, groupRoleSettings, userRoleSettings);
            p.Invoke();
        }

        /// <summary>Enumerate available role by user account id.</summary>
        /// <param name="userAccountId">User account id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Role setting list. Including available Role list.</returns>
        public IEnumerable<RoleSetting> EnumerateAvailableRole(Guid userAccountId, string culture)
        {
            var p = new EnumerateAvailableRole(userAccountId, culture);
            return p.Invoke();
        }

        /// <summary> Enumerate available user account role setting by role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Available user account role setting list. Including available user account role list;</returns>
        public IEnumerable<RoleSetting> EnumerateAvailableUser(Guid roleId, string culture)
        {
            var p = new EnumerateAvailableUser(roleId, culture);
            return p.Invoke();
        }

        /// <summary> Enumerate available user group role setting by role id.</summary>
        /// <param name="roleId">Role id.</param>
        /// <param name="culture">Culture identifier.</param>
        /// <returns>Available user group role setting list. Including available user account role.</returns>
        public IEnumerable<UserGroup> EnumerateAvailableUserGroup(Guid roleId, string culture)
        {
            var p = new EnumerateAvailableUserGroup(roleId, culture);
            return p.Invoke();
        }

        /// <summary>Check whether the logged in user has the operation authority.</summary>
        /// <param name="keywordList">Privilege keyword list.</param>
        /// <returns>Returns 'false' if no permission.</returns>
        public bool CheckOperationAuthority(List<PrivilegeKeyword> keywordList)
        {
            var p = new CheckOperationAuthority(keywordList);
            return p.Invoke();
        }

        /// <summary>Enumerate virtual machine summaries of the specified target.</summary>
        /// <param name="type">Target type.</param>
        /// <param name="targetId">Target id.</param>
        /// <returns>Virtual machine summary list.</returns>
        public IEnumerable<VMSummary> EnumerateVMSummary(ElementType type, Guid targetId)
        {
            var p = new EnumerateVMSummary(type, targetId);
            return p.Invoke();
        }

        /// <summary>Enumerate available group nodes.</summary>
        /// <param name="type">Target type.</param>
        /// <returns>Group node list.</returns>
        public IEnumerable<TALTANORNode> EnumerateAvailableGroupNode(ElementType type)
        {
            // Only this method's name is passed to EnumerateGroupTreeNode; the type argument is
            // not handed on.
            var p = new EnumerateGroupTreeNode(MethodInfo.GetCurrentMethod().Name);
            return p.Invoke();
        }

        /// <summary>Create virtual machines with profile.</summary>
        /// <param name="groupId">Group id.</param>
        /// <param name="host">Host definition.</param>
        /// <param name="hostCount">Number of hosts.</param>
        /// <param name="tag">Tag.</param>
        /// <param name="serviceProfile">Service profile.</param>
        /// <param name="machineProfileId">Machine profile id.</param>
        /// <returns>Job id.</returns>
        [APIAttribute(Outline = "CreateMachineToGroup")]
        public string CreateVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, ServiceProfile serviceProfile, Guid machineProfileId)
        {
            var p = new CreateVMWithProfile(groupId, host, hostCount, tag, serviceProfile, machineProfileId);
            return p.Invoke();
        }

        /// <summary>Create empty virtual machines with profile.</summary>
        /// <param name="groupId">Group id.</param>
        /// <param name="host">Host definition.</param>
        /// <param name="hostCount">Number of hosts.</param>
        /// <param name="tag">Tag.</param>
        /// <param name="isManual">Indicates whether the setup is manual.</param>
        /// <param name="osCodeNumber">OS code number.</param>
        /// <param name="imageFiles">Image files.</param>
        /// <param name="serviceProfile">Service profile.</param>
        /// <param name="machineProfileId">Machine profile id.</param>
        /// <param name="templeteId">Template id.</param>
        /// <param name="networkProfiles">Network profiles.</param>
        /// <param name="customProfile">Custom profile.</param>
        /// <param name="dirContents">Directory contents.</param>
        /// <param name="fileContents">File contents.</param>
        /// <param name="extension">File extension type.</param>
        /// <param name="fileUploadTicket">File upload ticket.</param>
        /// <returns>Job id.</returns>
        [APIAttribute(Outline = "CreateMachineToGroup")]
        public string CreateEmptyVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, DatastoreFile[] imageFiles, ServiceProfile serviceProfile, Guid machineProfileId, Guid templeteId, NetworkProfile[] networkProfiles, CustomProfile customProfile, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket)
        {
            var p = new CreateEmptyVMWithProfile(groupId, host, hostCount, tag, isManual, osCodeNumber, imageFiles, serviceProfile, machineProfileId, templeteId, networkProfiles, customProfile, dirContents, fileContents, extension, fileUploadTicket);
            return p.Invoke();
        }

        /// <summary>Enumerate virtual machine resource information of the specified target.</summary>
        /// <param name="type">Target type.</param>
        /// <param name="targetId">Target id.</param>
        /// <returns>Dictionary of machine details and machine profiles.</returns>
        public Dictionary<MachineDetail, MachineProfile> EnumerateVMResourceInfo(ElementType type, Guid targetId)
        {
            var p = new EnumerateVMResourceInfo(type, targetId);
            return p.Invoke();
        }

        /// <summary>Enumerate virtual machine performance information of the specified target.</summary>
        /// <param name="type">Target type.</param>
        /// <param name="targetId">Target id.</param>
        /// <returns>Dictionary of machine details and machine summaries.</returns>
        public Dictionary<MachineDetail, MachineSummary> EnumerateVMPerformanceInfo(ElementType type, Guid targetId)
        {
            var p = new EnumerateVMPerformanceInfo(type, targetId);
            return p.Invoke();
        }

        /// <summary>Get virtual machine summary.</summary>
        /// <param name="machineId">Machine id.</param>
        /// <returns>Virtual machine summary.</returns>
        public VMSummary GetVMSummary(Guid machineId)
        {
            var p = new GetVMSummary(machineId);
            return p.Invoke();
        }

        /// <summary>Enumerate available machine profiles of the group.</summary>
        /// <param name="groupId">Group id.</param>
        /// <returns>Machine profile list.</returns>
        public IEnumerable<MachineProfile> EnumerateAvailableMachineProfile(Guid groupId)
        {
            var p = new EnumerateAvailableMachineProfile(groupId);
            return p.Invoke();
        }

        /// <summary>Get organization group.</summary>
        /// <param name="groupId">Group id.</param>
        /// <returns>Organization group.</returns>
        public ServerGroup GetOrganizationGroup(Guid groupId)
        {
            var p = new GetOrganizationGroup(groupId);
            return p.Invoke();
        }

        /// <summary>Create server group.</summary>
        /// <param name="serverGroup">Server group to create.</param>
        [RoleEffective]
        public void CreateGroup(ServerGroup serverGroup)
        {
            // The body runs inside a ModifyCommand handed to TryInvokeAdministrators; returning
            // true at the end is the command's result, and any exception thrown inside escapes
            // before the group is stored or the audit entry is written.
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // A null group is rejected before anything reads serverGroup.ParentGroupId in the
                // authority check below.
                if (serverGroup == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "serverGroup"));
                }

                // GetMethodName(3) counts stack frames from this point, so moving this call into a
                // helper or another lambda changes which method name the authority check sees.
                // Only an administrator with authority over the parent group gets past this line.
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { serverGroup.ParentGroupId }, ElementType.ServerGroup, UserAccountType.Administrators, true);

                // Locking on the type serializes every CreateGroup call in the process, so the
                // uniqueness check and the insert below act as one step and two callers cannot
                // both pass the check with the same group.
                lock (typeof(UniversalConnectorServer))
                {
                    // The group is logged here as received, and again below after the password has
                    // been replaced by its encoded form.
                    Logger.ServerGroupLogging(serverGroup);
                    // Uniqueness is checked inside the lock; moving it outside would let a
                    // concurrent call insert a duplicate between the check and the insert.
                    if (!IsAvailableServerGroup(serverGroup))
                    {
                        throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                    }

                    // Model groups take their pool server search mode from the parent group, and
                    // may change the type of the parent's default model to match their own type.
                    if (serverGroup.Type == ServerGroupType.PhysicalModel || serverGroup.Type == ServerGroupType.VMModel || serverGroup.Type == ServerGroupType.VMServerModel)
                    {
                        // The parent is read again from the data store, so its stored search mode
                        // is used rather than any value the caller sent.
                        var parentGroup = ZenvoNor.DataAccess.ServerGroup.Read(serverGroup.ParentGroupId);
                        serverGroup.PoolServerSearchMode = parentGroup.PoolServerSearchMode;
                        ChangeGroupMachineType(serverGroup, parentGroup);
                    }

                    // A null password skips validation; only a non-null value has to match the
                    // patterns below.
                    if (serverGroup.DefaultPassword != null)
                    {
                        // The first pattern allows 1 to 256 characters with no double quote and no
                        // comma, so "pass,word" and an empty string fail. For a VM model group,
                        // one character outside the printable ASCII range from space to tilde also
                        // fails, so "pässword" is rejected there but accepted for other group
                        // types.
                        if (!Utility.IsFreeString(serverGroup.DefaultPassword, "^[^\",]{1,256}$")
                            || (serverGroup.Type == ServerGroupType.VMModel && Utility.IsFreeString(serverGroup.DefaultPassword, "[^ -~]")))
                        {
                            // The message speaks of length, but it is thrown for a forbidden
                            // character as well as for a value that is too long or empty.
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                        }
                    }

                    // Encoding happens after validation, because the patterns apply to the plain
                    // text and not to the encoded form.
                    serverGroup.DefaultPassword = Encoding.Encode(serverGroup.DefaultPassword);
                    Logger.ServerGroupLogging(serverGroup);
                    // The group is stored while the lock is still held, so no other CreateGroup
                    // call can insert a group between the uniqueness check and this insert.
                    ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(serverGroup);
                }

                // activeEventList needs an entry keyed by the current managed thread id, which the
                // invoking wrapper is expected to have set up. The audit entry is written outside
                // the lock, only after the group has been created.
                var activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                ZenvoNor.DataAccess.ManagementLog.InformationLog(
                    activeEvent.ID,
                    EventHistoryLevel.Information,
                    ActionLog.GetMessageWithTarget(activeEvent.EventHistory, ActionLog.GetGroupTypeString(serverGroup), serverGroup.Name, Resource.ActionAdd));
                return true;
            }));
        }

        /// <summary>Change the machine type of the group to the type of the model.</summary>
        /// <param name="model">Model group.</param>
        /// <param name="group">Parent group.</param>
        private void ChangeGroupMachineType(ServerGroup model, ServerGroup group)
        {
            // The default model update and the type change on the parent share one transaction,
            // and it is committed only after both have run.
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                var defaultModel = dao.GetDefaultModel(group);
                // If the parent's default model already has the requested type, nothing changes
                // and no commit is made.
                if (defaultModel.Type == model.Type)
                {
                    return;
                }

                // The old type is kept before defaultModel.Type is overwritten, because ChangeType
                // below needs the previous type of the parent group.
                var oldType = defaultModel.Type;
                // The parent group's type may only change if CanChangeGroupType allows it;
                // otherwise the request fails with the current default model type in the message,
                // before anything is updated.
                var p = new CanChangeGroupType(group.Identifier);
                if (!p.Invoke())
                {
                    throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInvalidModelType, defaultModel.Type));
                }

                defaultModel.Type = model.Type;
                dao.Update(defaultModel);
                // ChangeType runs after the default model update and receives the type the model
                // had before that update.
                dao.ChangeType(group, oldType);
                transaction.Commit();
            }
        }
    }
}
