// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.RoleAndUserAccount.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<LunSetting> EnumerateAvailableRdmLunSetting(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        LunSetting UpdateLunSetting(LunSetting lunSetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ResourcePoolCompoundCollection EnumerateResourcePoolCompound();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourceType, ResourceSummaryThreshold> GetResourceSummaryThreshold(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourceType, ResourceSummaryThreshold> GetResourcePoolMonitorSetting(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetResourcePoolMonitorSetting(Guid targetId, Dictionary<ResourceType, ResourceSummaryThreshold> settings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolByName(string resourcePoolName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> EnumerateSubResourcePool(Guid parentId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> CreateSubResourcePool(Guid parentId, ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> GetSubResourcePool(Guid subResourcePoolCompound);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> UpdateSubResourcePool(ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolMaxAllocatable(Guid rpcId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Privilege, bool> EnumeratePrivilege(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Privilege, bool> EnumerateInitPrivilege(RoleType type, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateRole(Role role, List<Privilege> privilegeList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteRole(List<Guid> roleIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRole(Role role, List<Privilege> privilegeList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CopyRole(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Role QueryRole(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Role> EnumerateRole(string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Role> EnumerateRoleByType(RoleType type, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Role> EnumerateInitRole(string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Role> EnumerateRoleByUserId(Guid userId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserAccountType LogOn(string userName, string password, string clientInformation);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void LogOff();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateUserAccount(UserAccount user, Guid roleId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteUserAccount(Guid userId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserAccountCollection EnumerateUserAccount();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReflectLDAPUserInformation(string userName, string password);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<ViewType> GetViewAccessAuthority();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateRoleSettingByUserId(Guid userId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RoleSetting GetRoleSetting(Guid userId, Guid locationId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddRoleToResource(RoleRelation relation);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseRoleFromResource(List<RoleRelation> relationList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeRoleToResource(RoleRelation relation, Guid roleId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        bool CheckScreenAuthority(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateUserAccountStatus(List<Guid> userIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateUserGroup();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteUserGroup(Guid[] userGroupIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserGroup QueryUserGroup(Guid userGroupId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateUserGroup(UserGroup userGroup, Guid[] userGroupIds, Guid[] roleIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateUserGroup(UserGroup userGroup, Guid[] userGroupIds, Guid[] roleIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateUserGroupByUserAccountId(Guid userAccountId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateAvailableUserGroupByUserAccountId(Guid userAccountId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddUserAccountToUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseUserAccountFromUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddRoleToUserGroups(Guid userAccountId, Guid[] userGroupIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddRoleToUserAccounts(Guid roleId, Guid[] userIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseRoleFromUserGroups(Guid roleId, Guid[] userGroupIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseRoleFromUserAccounts(Guid roleId, Guid[] userIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateUserGroupByRoleId(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateAvailableUserGroupByRoleId(Guid roleId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserAccountCollection EnumerateUserAccountByRoleId(Guid roleId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserAccountCollection EnumerateAvailableUserAccountByRoleId(Guid roleId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateUserAccountSetting(UserAccount user, Guid[] groupIds, Guid[] roleIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateRoleSetting(Role role, Privilege[] privilegeList, Guid[] userGroupIdList, Guid[] userIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, Dictionary<Privilege, bool>> EnumerateUserPrivilege(Guid userId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddRolesToResource(RoleRelation relation, Guid[] roleIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeRolesToResource(RoleRelation relation, Guid[] roleIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByUserId(Guid userId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        UserAccount QueryUserAccountByName(string userName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Role> EnumerateAllRoleByUserId(Guid userId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateUserAccountSetting(UserAccount userAccount, bool updatePassword, Guid[] groupIds, RoleSetting[] roleSettings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateRoleSettingByRoleId(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateAvailableRoleSettingByRoleId(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRoleSetting(Role role, List<Privilege> privilegeList, RoleSetting[] groupRoleSettings, RoleSetting[] userRoleSettings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateAvailableRole(Guid userAccountId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<RoleSetting> EnumerateAvailableUser(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<UserGroup> EnumerateAvailableUserGroup(Guid roleId, string culture);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        bool CheckOperationAuthority(List<PrivilegeKeyword> keywordList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VMSummary> EnumerateVMSummary(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateAvailableGroupNode(ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, ServiceProfile serviceProfile, Guid machineProfileId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateEmptyVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, DatastoreFile[] imageFiles, ServiceProfile serviceProfile, Guid machineProfileId, Guid templeteId, NetworkProfile[] networkProfiles, CustomProfile customProfile, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<MachineDetail, MachineProfile> EnumerateVMResourceInfo(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<MachineDetail, MachineSummary> EnumerateVMPerformanceInfo(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        VMSummary GetVMSummary(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineProfile> EnumerateAvailableMachineProfile(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ServerGroup GetOrganizationGroup(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateGroup(ServerGroup serverGroup);
    }
}
