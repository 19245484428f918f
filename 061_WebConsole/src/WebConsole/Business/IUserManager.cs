namespace WebConsole.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using ZenvoNor;
    using ZenvoNor.Model;
    using Role = ZenvoNor.Model.Role;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ZenvoNor.DataAccess;
    using ZenvoNor.UniversalConnector;

    /// <summary>
    /// IUserManager接口
    /// </summary>
    public interface IUserManager
    {
        #region UserAccount

        /// <summary>
        /// 针对UserAccount的设定
        /// </summary>
        /// <param name="userAccount">UserAccount</param>
        /// <param name="GroupIdentifierInfo">需要追加UserIdentifier的UserGroup</param>
        /// <param name="roleIdentifierInfo">需要追加UserIdentifier的Role</param>
        void CreateUserAccountSetting(UserAccount userAccount, Guid[] GroupIdentifierInfo, Guid[] roleIdentifierInfo);

        /// <summary>
        /// 更新端末账户
        /// </summary>
        /// <param name="userAccount">包含端末账户详细信息的对象</param>
        /// <param name="updatePassword">指示是否需要更新密码的标志</param>
        void UpdateUserAccount(UserAccount userAccount, bool updatePassword);

        /// <summary>
        /// 有效化UserAccount
        /// </summary>
        /// <param name="userIdentifierInfo"></param>
        void UpdateUserAccountStatus(Guid[] userIdentifierInfo);

        /// <summary>
        /// 删除UserAccount
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        void DeleteUserAccount(Guid userAccountIdentifier);

        /// <summary>
        /// 指定UserAccount全部Role
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <param name="userIdentifierInfo">UserAccountIdentifier数组</param>
        void ReleaseRoleFromUserAccounts(Guid roleIdentifier, Guid[] userIdentifierInfo);

        /// <summary>
        /// 通过UserAccountIdentifier取得详细信息
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <returns>UserAccount</returns>
        UserAccount QueryUserAccount(Guid userAccountIdentifier);

        /// <summary>
        /// 按UserName检索详细信息的集合
        /// </summary>
        /// <param name="userName">UserName</param>
        /// <returns>UserAccount</returns>
        UserAccount QueryUserAccountByName(String userName);

        /// <summary>
        /// 取出UserAccount列表
        /// </summary>
        /// <returns>UserAccount集合</returns>
        UserAccountCollection EnumerateUserAccount();
        /// <summary>
        /// Lists the user accounts linked to one role. EnumerateAvailableUserAccountByRoleId is the
        /// complementary call for accounts outside that role.
        /// </summary>
        UserAccountCollection EnumerateUserAccountByRoleId(Guid roleIdentifier);
        #endregion

        #region UserGroup

        /// <summary>
        /// 取出UserGroup列表
        /// </summary>
        /// <returns>UserGroup集合</returns>
        UserGroup[] EnumerateUserGroup();

        /// <summary>
        /// 创建UserGroup
        /// </summary>
        /// <param name="userGroup">UserGroup</param>
        /// <param name="userIdentifierInfo">需要追加UserGroupIdenyifier的UserAccount</param>
        /// <param name="roleIdentifierInfo">需要追加UserGroupIdenyifier的Role</param>
        void CreateUserGroup(UserGroup userGroup, Guid[] userIdentifierInfo, Guid[] roleIdentifierInfo);

        /// <summary>
        /// 删除指定的一系列UserGroup
        /// </summary>
        /// <param name="userGroupIdentifierList">存放UserGroupIdentifier的数组</param>
        void DeleteUserGroup(Guid[] userGroupIdentifierList);

        /// <summary>
        /// 取出指定的UserGroup
        /// </summary>
        /// <param name="userGroupIdentifier">UserGroupIdentifier</param>
        /// <param name="culture">culture</param>
        /// <returns>UserGroup</returns>
        UserGroup QueryUserGroup(Guid userGroupIdentifier, string culture);

        /// <summary>
        /// 更新UserGroup
        /// </summary>
        /// <param name="userGroup">UserGroup</param>
        /// <param name="userIdentifierInfo">存放UserAccountIdenyifier的数组</param>
        /// <param name="roleIdentifierInfo">存放Role的数组</param>
        void UpdateUserGroup(UserGroup userGroup, Guid[] userIdentifierInfo, Guid[] roleIdentifierInfo);

        /// <summary>
        /// 取出指定的UserAccount属于的UserGroup
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <returns>UserGroup</returns>
        UserGroup[] EnumerateUserGroupByUserAccountId(Guid userAccountIdentifier, string culture);

        /// <summary>
        /// 获取指定的Role所属的用户组
        /// </summary>
        /// <param name="roleIdentifier">指定的Role，如果是空，获取未指定Role的用户组</param>
        /// <param name="culture">culture</param>
        /// <returns>UserGroup集合</returns>
        UserGroup[] EnumerateUserGroupByRoleId(Guid roleIdentifier, string culture);

        /// <summary>
        /// 获取指定的UserAccount所属的UserGroup以外所有的UserGroup
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <returns>UserGroup集合</returns>
        UserGroup[] EnumerateAvailableUserGroupByUserAccountId(Guid userAccountIdentifier);

        /// <summary>
        /// 获取指定的Role所属的UserGroup以外的UserGroup
        /// </summary>
        /// <param name="roleIdentifier">指定的Role</param>
        /// <returns>UserGroup集合</returns>
        UserGroup[] EnumerateAvailableUserGroupByRoleId(Guid roleIdentifier);

        /// <summary>
        /// 获取Role所属的UserGroup以外所有的UserAccount
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <returns>UserAccountCollection</returns>
        UserAccountCollection EnumerateAvailableUserAccountByRoleId(Guid roleIdentifier);

        /// <summary>
        /// 为UserAccount批量追加指定的UserGroup
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <param name="userGroupIdentifierInfo">UserGroupIdentifier的数组</param>
        void AddUserAccountToUserGroups(Guid userAccountIdentifier, Guid[] userGroupIdentifierInfo);

        /// <summary>
        /// 为UserGroup批量追加指定的Role
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <param name="userGroupIdentifierInfo">UserGroupIdentifier的数组</param>
        void AddRoleToUserGroups(Guid roleIdentifier, Guid[] userGroupIdentifierInfo);

        /// <summary>
        /// 设置Role(UserAccount)
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <param name="userIdentifierInfo">UserAccountIdenyifier的数组</param>
        void AddRoleToUserAccounts(Guid roleIdentifier, Guid[] userIdentifierInfo);

        /// <summary>
        /// 释放指定UserAccount的全部UserGroup
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <param name="groupIdentifierInfo">UserGroupIdentifier的数组</param>
        void ReleaseUserAccountFromUserGroups(Guid userAccountIdentifier, Guid[] groupIdentifierInfo);

        /// <summary>
        /// 指定UserGroup全部Role
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <param name="groupIdentifierInfo">UserGroupIdentifier的数组</param>
        void ReleaseRoleFromUserGroups(Guid roleIdentifier, Guid[] groupIdentifierInfo);
        #endregion

        #region Role

        /// <summary>
        /// 生成默认角色Administrators和Provisioners
        /// </summary>
        /// <returns></returns>
        Role[] EnumerateInitRole(string culture);

        /// <summary>
        /// 取出指定的RoleInfo
        /// </summary>
        /// <param name="roleIdentifier">RoleIdentifier</param>
        /// <returns>RoleInfo</returns>
        RoleInfo QueryRoleInfo(Guid roleIdentifier);

        /// <summary>
        /// 取出RoleInfo列表
        /// </summary>
        /// <returns>RoleInfo的集合</returns>
        RoleInfo[] EnumerateRoleInfo();

        /// <summary>
        /// 取出指定UserAccount拥有的RoleInfo
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <returns>RoleInfo的集合</returns>
        RoleInfo[] EnumerateRoleInfoByUserAccountId(Guid userAccountIdentifier);

        /// <summary>
        /// 取出指定UserAccount未拥有的RoleInfo
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <returns>RoleInfo的集合</returns>
        RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(Guid userAccountIdentifier);

        /// <summary>
        /// 取出指定UserGroup拥有的RoleInfo
        /// </summary>
        /// <param name="groupIdentifier">UserGroupIdentifier</param>
        /// <returns>RoleInfo的集合</returns>
        RoleInfo[] EnumerateRoleInfoByGroupId(Guid groupIdentifier);

        /// <summary>
        /// 取出指定UserGroup未拥有的RoleInfo
        /// </summary>
        /// <param name="groupIdentifier">UserGroupIdentifier</param>
        /// <returns>RoleInfo的集合</returns>
        RoleInfo[] EnumerateUnusedRoleInfoByGroupId(Guid groupIdentifier);

        /// <summary>
        /// 获取RoleInfo归属的用户组
        /// </summary>
        /// <param name="roleInfoIdentifier">RoleInfoIdentifier</param>
        /// <returns>用户组集合</returns>
        ServerGroup[] EnumerateGroupByRoleInfoId(Guid roleInfoIdentifier);

        /// <summary>
        /// 获取RoleInfo具有权限的对象
        /// </summary>
        /// <param name="roleInfoIdentifier">roleInfoId</param>
        /// <returns>权限集合</returns>
        RoleSetting[] EnumerateRoleSettingByRoleId(Guid roleInfoIdentifier, string culture);

        /// <summary>
        /// 获取RoleInfo不具有权限的对象
        /// </summary>
        /// <param name="roleInfoIdentifier">roleInfoId</param>
        /// <returns>权限集合</returns>
        RoleSetting[] EnumerateAvailableRoleSettingByRoleId(Guid roleInfoIdentifier, string culture);

        /// <summary>
        /// 取出EnumerateRoleByType
        /// </summary>
        /// <param name="type">引数</param>
        /// <returns></returns>
        Role[] EnumerateRoleByType(RoleType type, string culture);

        /// <summary>
        /// 把此Role复制一份，其他设定一致。
        /// </summary>
        /// <param name="roleId"></param>
        void CopyRole(Guid roleId, string culture);

        /// <summary>
        /// 追加RoleInfo
        /// </summary>
        /// <param name="roleInfo">RoleInfo</param>
        void CreateRoleInfo(RoleInfo roleInfo);

        /// <summary>
        /// 更新RoleInfo
        /// </summary>
        /// <param name="roleInfo">RoleInfo</param>
        void UpdateRoleInfo(RoleInfo roleInfo);      

        /// <summary>
        /// 更新RoleDetail
        /// </summary>
        /// <param name="role">包含角色详细信息的对象</param>
        /// <param name="privilegeList">保存的权限</param>
        void UpdateRoleSetting(Role role, List<Privilege> privilegeList, RoleSetting[] groupRoleSettings, RoleSetting[] userRoleSettings);

        /// <summary>
        /// 删除指定的一系列Role
        /// </summary>
        /// <param name="roleInfoIdentifierList">存放RoleIdentifier的数组</param>
        void DeleteRoleInfo(Guid[] roleInfoIdentifierList);

        /// <summary>
        /// 为UserAccount设定指定的Role
        /// </summary>
        /// <param name="userAccountIdentifier">UserAccountIdentifier</param>
        /// <param name="roleInfoIdentifier">存放RoleIdentifier的数组</param>
        void SetRoleInfoToUser(Guid userAccountIdentifier, Guid[] roleInfoIdentifier);

        /// <summary>
        /// 为UserGroup批量追加指定的Role
        /// </summary>
        /// <param name="groupIdentifier">UserGroupIdentifier</param>
        /// <param name="roleInfoIdentifier">存放RoleIdentifier的数组</param>
        void SetRoleInfoToGroup(Guid groupIdentifier, Guid[] roleInfoIdentifier);

        /// <summary>
        /// 获取权限界面树
        /// </summary>
        /// <returns></returns>
        TreeNodeItem[] EnumerateTopCategoryTreeNodeItem();
        #endregion

        #region RoleDetail

        /// <summary>
        /// EnumerateInitPrivilege
        /// </summary>
        /// <param name="type">RoleType</param>
        /// <returns>Privilege集合</returns>
        Dictionary<Privilege, bool> EnumerateInitPrivilege(RoleType type,string culture);

        /// <summary>
        /// EnumeratePrivilege
        /// </summary>
        /// <param name="roleId">RoleIdentifier</param>
        /// <returns>Privilege集合</returns>
        Dictionary<Privilege, bool> EnumeratePrivilege(Guid roleId, string culture);

        /// <summary>
        /// EnumeratePrivilege by userId
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>Privilege集合</returns>
        Dictionary<string, Dictionary<Privilege, bool>> EnumerateUserPrivilege(Guid userId, string culture);
        
        #endregion
                
        #region RoleRelation

        /// <summary>
        /// 对指定对象设置权限
        /// </summary>
        /// <param name="relation">RoleRelation包含了ResourceIdentifier，ResourceType，RoleIdentifier三个字段。</param>
        void AddRoleToResource(RoleRelation relation);

        /// <summary>
        /// 对指定对象设置多个权限
        /// </summary>
        /// <param name="relation">RoleRelation包含了ResourceIdentifier，ResourceType两个字段。</param>
        /// <param name="roleIds">RoleIdentifier</param>
        void AddRolesToResource(RoleRelation relation, Guid[] roleIds);
        #endregion

        #region 权限设定
        
        /// <summary>
        /// 检索权限页面的List使用的方法
        /// </summary>
        /// <returns>Role集合</returns>
        Role[] EnumerateRole(string culture);

        /// <summary>
        /// Returns one role by identifier. The culture argument is passed along, as in the other
        /// Role lookups, so the same role can come back with text in different languages.
        /// </summary>
        Role QueryRole(Guid roleId, string culture);

        /// <summary>
        /// UserId检索Role
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns></returns>
        Role[] EnumerateRoleByUserId(Guid userId,string culture);

        /// <summary>
        /// 设定对象的权限
        /// </summary>
        /// <param name="role">Role对象</param>
        /// <param name="privilegeList">权限集合</param>
        void CreateRoleSetting(Role role, Privilege[] privilegeList, Guid[] groupIdentifierInfo, Guid[] userIdentifierInfo);

        /// <summary>
        /// 更新UserAccount与权限的关系
        /// </summary>
        /// <param name="userAccount">UserAccount</param>
        /// <param name="updatePassword">指示是否需要更新密码的标志</param>
        /// <param name="groupIds">组id</param>
        /// <param name="roleSettings">权限对象列表</param>
        void UpdateUserAccountSetting(UserAccount userAccount, bool updatePassword, Guid[] groupIds, RoleSetting[] roleSettings);

        /// <summary>
        /// 删除指定的Role
        /// </summary>
        /// <param name="roleIdList">roleId List</param>
        void DeleteRole(Guid[] roleIdList);

        /// <summary>
        /// 解除与对象的权限
        /// </summary>
        /// <param name="relationList">权限关系集合</param>
        void ReleaseRoleFromResource(RoleRelation[] relationList);

        /// <summary>
        /// 设置新的权限
        /// </summary>
        /// <param name="relation">权限关系</param>
        void ChangeRoleToResource(RoleRelation relation, Guid roleId);

        /// <summary>
        /// 设置新的权限
        /// </summary>
        /// <param name="relation">权限关系</param>
        void ChangeRolesToResource(RoleRelation relation, Guid[] roleIds);
        #endregion
        /// <summary>
        /// Returns the view types the current user may access. It takes no user argument, so the
        /// result depends on the logged-on state that LogOn sets up.
        /// </summary>
        ViewType[] GetViewAccessAuthority();

        /// <summary>
        /// Returns the role setting that applies to one user at one location, meaning a single
        /// pairing of user and resource rather than a list.
        /// </summary>
        RoleSetting GetRoleSetting(Guid userId, Guid locationId);

        /// <summary>
        /// Returns whether screen access is allowed for the given machine. The user is not passed
        /// in, so the check relies on the current session.
        /// </summary>
        bool CheckScreenAuthority(Guid machineId);
        #region UserSetting页面的检索处理

        //Role和UserAccount的关系
        /// <summary>
        /// 登陆Role页面的关系检索处理
        /// </summary>
        /// <param name="resourceId">Id</param>
        /// <param name="resourceType">type</param>
        /// <returns>权限关系集合</returns>
        RoleSetting[] EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture);

        /// <summary>
        /// 指定UserAccountId，取得Role和此UserAccount的关系
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>权限关系集合</returns>
        RoleSetting[] EnumerateRoleSettingByUserId(Guid userId, string culture);

        /// <summary>
        /// EnumerateAvailableRoleSettingByUserId
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>权限关系集合</returns>
        RoleSetting[] EnumerateAvailableRoleSettingByUserId(Guid userId, string culture);

        /// <summary>
        /// 获取未设定的RoleInfo默认为机器组
        /// </summary>
        /// <param name="userAccountId">userId</param>
        /// <returns>权限关系集合</returns>
        RoleSetting[] EnumerateAvailableRole(Guid userAccountId, string culture);

        /// <summary>
        /// 取出指定的Role所属的用户组。
        /// </summary>
        /// <param name="roleId">指定的Role编号，如果是空，获取未指定Role的用户组</param>
        /// <returns>用户组集合</returns>
        UserGroup[] EnumerateAvailableUserGroup(Guid roleId, string culture);

        /// <summary>
        /// 取出指定的Role所属的用户账号。
        /// </summary>
        /// <param name="roleId">指定的Role编号</param>
        /// <returns>用户账号集合</returns>
        RoleSetting[] EnumerateAvailableUser(Guid roleId, string culture);
        #endregion

        /// <summary>
        /// Takes a user name and password and returns a string. Callers should treat the
        /// credentials as sensitive and keep them out of logs.
        /// </summary>
        string ReflectLDAPUserInformation(String userName, String password);

        /// <summary>
        /// Checks the credentials and returns the account type. The clientInformation string is
        /// passed along with the credentials. Calls such as CurrentUserAccessObject,
        /// GetViewAccessAuthority and CheckScreenAuthority take no user argument, so they depend on
        /// this call having been made first.
        /// </summary>
        UserAccountType LogOn(String userName, String password,String clientInformation);

        /// <summary>
        /// Exposed as a non-generic IList, so its element type is not fixed by the contract.
        /// Callers must cast each element they read.
        /// </summary>
        IList CurrentUserAccessObject { get; }

        /// <summary>
        /// Takes no arguments and ends the current session. It is the counterpart of LogOn.
        /// </summary>
        void LogOff();

        /// <summary>
        /// Takes the old password together with the new one, so the change is tied to knowing the
        /// current password. This differs from UpdateUserAccount, which switches the password
        /// update on or off with a flag.
        /// </summary>
        void ChangeUserPassword(string userName, string oldPass, string newPass);


    }
}
