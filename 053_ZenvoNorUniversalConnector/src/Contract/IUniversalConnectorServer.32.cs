// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.32.cs serves, with its signatures and its usings; generated from that piece.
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
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        List<LunSetting> EnumerateAvailableRdmLunSetting(Guid targetId);

        [OperationContract]
        LunSetting UpdateLunSetting(LunSetting lunSetting);

        [OperationContract]
        ResourcePoolCompoundCollection EnumerateResourcePoolCompound();

        [OperationContract]
        Dictionary<ResourceType, ResourceSummaryThreshold> GetResourceSummaryThreshold(Guid targetId);

        [OperationContract]
        Dictionary<ResourceType, ResourceSummaryThreshold> GetResourcePoolMonitorSetting(Guid targetId);

        [OperationContract]
        void SetResourcePoolMonitorSetting(Guid targetId, Dictionary<ResourceType, ResourceSummaryThreshold> settings);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolByName(string resourcePoolName);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> EnumerateSubResourcePool(Guid parentId);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> CreateSubResourcePool(Guid parentId, ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> GetSubResourcePool(Guid subResourcePoolCompound);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> UpdateSubResourcePool(ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId);

        [OperationContract]
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolMaxAllocatable(Guid rpcId);

        [OperationContract]
        Dictionary<Privilege, bool> EnumeratePrivilege(Guid roleId, string culture);

        [OperationContract]
        Dictionary<Privilege, bool> EnumerateInitPrivilege(RoleType type, string culture);

        [OperationContract]
        void CreateRole(Role role, List<Privilege> privilegeList);

        [OperationContract]
        void DeleteRole(List<Guid> roleIdList);

        [OperationContract]
        void UpdateRole(Role role, List<Privilege> privilegeList);

        [OperationContract]
        void CopyRole(Guid roleId, string culture);

        [OperationContract]
        Role QueryRole(Guid roleId, string culture);

        [OperationContract]
        IEnumerable<Role> EnumerateRole(string culture);

        [OperationContract]
        IEnumerable<Role> EnumerateRoleByType(RoleType type, string culture);

        [OperationContract]
        IEnumerable<Role> EnumerateInitRole(string culture);

        [OperationContract]
        IEnumerable<Role> EnumerateRoleByUserId(Guid userId, string culture);

        [OperationContract]
        UserAccountType LogOn(string userName, string password, string clientInformation);

        [OperationContract]
        void LogOff();

        [OperationContract]
        void CreateUserAccount(UserAccount user, Guid roleId);

        [OperationContract]
        void DeleteUserAccount(Guid userId);

        [OperationContract]
        UserAccountCollection EnumerateUserAccount();

        [OperationContract]
        string ReflectLDAPUserInformation(string userName, string password);

        [OperationContract]
        List<ViewType> GetViewAccessAuthority();

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateRoleSettingByUserId(Guid userId, string culture);

        [OperationContract]
        RoleSetting GetRoleSetting(Guid userId, Guid locationId);

        [OperationContract]
        void AddRoleToResource(RoleRelation relation);

        [OperationContract]
        void ReleaseRoleFromResource(List<RoleRelation> relationList);

        [OperationContract]
        void ChangeRoleToResource(RoleRelation relation, Guid roleId);

        [OperationContract]
        bool CheckScreenAuthority(Guid machineId);

        [OperationContract]
        void UpdateUserAccountStatus(List<Guid> userIds);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateUserGroup();

        [OperationContract]
        void DeleteUserGroup(Guid[] userGroupIds);

        [OperationContract]
        UserGroup QueryUserGroup(Guid userGroupId, string culture);

        [OperationContract]
        void CreateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds);

        [OperationContract]
        void UpdateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateUserGroupByUserAccountId(Guid userAccountId, string culture);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateAvailableUserGroupByUserAccountId(Guid userAccountId);

        [OperationContract]
        void AddUserAccountToUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        void ReleaseUserAccountFromUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        void AddRoleToUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        void AddRoleToUserAccounts(Guid roleId, Guid[] userIdList);

        [OperationContract]
        void ReleaseRoleFromUserGroups(Guid roleId, Guid[] userGroupIdList);

        [OperationContract]
        void ReleaseRoleFromUserAccounts(Guid roleId, Guid[] userIdList);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateUserGroupByRoleId(Guid roleId, string culture);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateAvailableUserGroupByRoleId(Guid roleId);

        [OperationContract]
        UserAccountCollection EnumerateUserAccountByRoleId(Guid roleId);

        [OperationContract]
        UserAccountCollection EnumerateAvailableUserAccountByRoleId(Guid roleId);

        [OperationContract]
        void CreateUserAccountSetting(UserAccount user, Guid[] groupIds, Guid[] roleIds);

        [OperationContract]
        void CreateRoleSetting(Role role, Privilege[] privilegeList, Guid[] userGroupIdList, Guid[] userIdList);

        [OperationContract]
        Dictionary<string, Dictionary<Privilege, bool>> EnumerateUserPrivilege(Guid userId, string culture);

        [OperationContract]
        void AddRolesToResource(RoleRelation relation, Guid[] roleIdList);

        [OperationContract]
        void ChangeRolesToResource(RoleRelation relation, Guid[] roleIdList);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByUserId(Guid userId, string culture);

        [OperationContract]
        UserAccount QueryUserAccountByName(string userName);

        [OperationContract]
        IEnumerable<Role> EnumerateAllRoleByUserId(Guid userId, string culture);

        [OperationContract]
        void UpdateUserAccountSetting(UserAccount userAccount, bool updatePassword, Guid[] groupIds, RoleSetting[] roleSettings);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateRoleSettingByRoleId(Guid roleId, string culture);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByRoleId(Guid roleId, string culture);

        [OperationContract]
        void UpdateRoleSetting(Role role, List<Privilege> privilegeList, RoleSetting[] groupRoleSettings, RoleSetting[] userRoleSettings);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateAvailableRole(Guid userAccountId, string culture);

        [OperationContract]
        IEnumerable<RoleSetting> EnumerateAvailableUser(Guid roleId, string culture);

        [OperationContract]
        IEnumerable<UserGroup> EnumerateAvailableUserGroup(Guid roleId, string culture);

        [OperationContract]
        bool CheckOperationAuthority(List<PrivilegeKeyword> keywordList);

        [OperationContract]
        IEnumerable<VMSummary> EnumerateVMSummary(ElementType type, Guid targetId);

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateAvailableGroupNode(ElementType type);

        [OperationContract]
        string CreateVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, ServiceProfile serviceProfile, Guid machineProfileId);

        [OperationContract]
        string CreateEmptyVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, DatastoreFile[] imageFiles, ServiceProfile serviceProfile, Guid machineProfileId, Guid templeteId, NetworkProfile[] networkProfiles, CustomProfile customProfile, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket);

        [OperationContract]
        Dictionary<MachineDetail, MachineProfile> EnumerateVMResourceInfo(ElementType type, Guid targetId);

        [OperationContract]
        Dictionary<MachineDetail, MachineSummary> EnumerateVMPerformanceInfo(ElementType type, Guid targetId);

        [OperationContract]
        VMSummary GetVMSummary(Guid machineId);

        [OperationContract]
        IEnumerable<MachineProfile> EnumerateAvailableMachineProfile(Guid groupId);

        [OperationContract]
        ServerGroup GetOrganizationGroup(Guid groupId);

        [OperationContract]
        void CreateGroup(ServerGroup serverGroup);
    }
}
