/*
 * Creates a role together with its privilege links and its links to user accounts and user groups,
 * as one administrator-level operation. The constructor puts the role and privilege array into
 * ParameterList and keeps the id arrays in fields. ValidateParameter copies the role into the role
 * field and checks its type, and InvokeImpl and CheckUserType read that field, so validation must
 * run first. InvokeImpl filters the privileges, then, under a process-wide lock, checks the
 * caller, name uniqueness and view privileges before writing everything in one transaction and
 * logging afterwards.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    ///　权限信息设定操作类
    /// </summary>
    internal class CreateRoleSetting : OperationContract<Object>
    {
        #region Private member    #region Private member
        /// <summary>
        /// ValidateParameter and InvokeImpl read the role and privilege entries back with casts to
        /// Role and Privilege[], so the stored values must have those types.
        /// </summary>
        private const string KEY_ROLE = "role"; //约束role参数在ParameterList中对应的key
        private const string KEY_PRIVILEGELIST = "privilegeList"; //约束privilege参数在ParameterList中对应的key
        private const string KEY_USERGROUPIDLIST = "userGroupListKey"; //约束用户组参数在ParameterList中对应的key
        private const string KEY_USERIDLIST = "userListKey"; //约束用户参数在ParameterList中对应的key

        /// <summary>
        /// 权限模型对象
        /// </summary>
        private Role role = new Role();

        /// <summary>
        /// 用户组ID列表
        /// </summary>
        private IEnumerable<Guid> userGroupIdList;

        /// <summary>
        /// 用户ID列表
        /// </summary>
        private IEnumerable<Guid> userIdList;
        #endregion

        #region Override property #region Override property
        /// <summary>
        /// 获取操作的操作权限
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// 获取是否检查权限许可的属性
        /// </summary>
        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 获取操作关联的资源ID
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        /// <summary>
        /// 获取是否生成事件的属性
        /// </summary>
        protected sealed override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 获取关键字
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get
            {
                return "createrole";
            }
        }
        #endregion

        #region Constructor #region Constructor
        /// <summary>
        /// 权限信息设定操作创建方法
        /// </summary>
        /// <param name="role">权限对应角色对象</param>
        /// <param name="privileges">操作权限对象，包含操作相关的原子权限</param>
        /// <param name="userGroupIds">用户组对象列表</param>
        /// <param name="userIds">用户对象列表</param>
        public CreateRoleSetting(Role role,
                                 Privilege[] privileges,
                                 Guid[] userGroupIds,
                                 Guid[] userIds)
        {
            // Only the role and privileges go into ParameterList; the user and group id arrays are
            // held in fields and are used only when the settings are written.
            this.ParameterList[KEY_ROLE] = role;
            this.ParameterList[KEY_PRIVILEGELIST] = privileges;
            this.userGroupIdList = userGroupIds;
            this.userIdList = userIds;
        }
        #endregion

        #region Override methods #region Override methods
        /// <summary>
        /// 参数检查方法
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter(); //执行父类校验

            this.role = (Role)this.ParameterList[KEY_ROLE];
            // The role type must carry the View flag, the Operation flag, or both; e.g.
            // View|Operation passes, while RoleType.None or a type with neither bit throws an
            // ArgumentException naming RoleType.
            if (((this.role.RoleType & RoleType.View) != RoleType.View)
                && ((this.role.RoleType & RoleType.Operation) != RoleType.Operation))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "RoleType"));
            }
        }

        /// <summary>
        /// 操作具体实现方法
        /// </summary>
        /// <returns>操作处理结果。本方法中固定为null</returns>
        protected override object InvokeImpl()
        {
            // Copies the array so that removing entries leaves the array in ParameterList
            // unchanged, then drops every privilege whose lowercased keyword starts with "all";
            // "AllView" and "allview" are both removed, and a null keyword would make ToLower
            // throw.
            List<Privilege> privilegeList = new List<Privilege>((Privilege[])this.ParameterList[KEY_PRIVILEGELIST]);
            privilegeList.RemoveAll(delegate(Privilege privilege)
            {
                return privilege.Keyword.ToLower().StartsWith("all");
            });

            // The other create and delete operations here lock the same type object, so the
            // uniqueness check and the later inserts cannot interleave with another such operation
            // in this process.
            lock (typeof(UniversalConnectorServer))
            {
                //检查当前用户
                this.CheckUserType();
                //检查角色是否重名
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    var roleDao = session.GetDao<Dao.Role>();
                    // The name check uses its own short transaction, separate from the one that
                    // creates the role, and throws if the name is already taken.
                    RoleUtility.CheckUniqueRoleName(roleDao, role);
                }

                // Only roles with the View flag must include a view privilege; an Operation-only
                // role skips this check.
                if (((this.role.RoleType & RoleType.View) == RoleType.View))
                {
                    this.CheckSelectedView(privilegeList);
                }

                //创建操作权限Role设定。其中包括Role、UserGroup、UserAccount、RoleReration及Privilege记录的增加
                this.CreateRoleSettings(privilegeList);
            }

            //调用日志服务
            this.InformationLog(EventHistoryLevel.Normal,
                                string.Format(CultureInfo.CurrentCulture, Resource.CreateRoleInfo,
                                this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : "",
                                role.Name));

            return null;
        }

        /// <summary>
        /// 检查是否可以按ROLE的类型创建
        /// </summary>
        private void CheckUserType()
        {
            // Throws when nobody is logged on, or when a non-administrator tries to create a role
            // with the View flag; a logged-on user may create an Operation-only role.
            UserAccount currentUser = UserManagement.GetLogOnUser();
            if (currentUser == null
                || (currentUser.Authority != UserAccountType.Administrators
                    && (this.role.RoleType & RoleType.View) == RoleType.View))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionDoOnlyAdministrator));
            }
        }

        /// <summary>
        /// 检查指定权限列表中是否包含视图权限
        /// </summary>
        /// <param name="privileges">待检验的权限列表</param>
        private void CheckSelectedView(List<Privilege> privileges)
        {
            // Returns at the first privilege whose lowercased keyword equals one of the six view
            // keywords; if none matches, including when the filtered list is empty, an
            // ArgumentException is thrown.
            foreach (Privilege privilege in privileges)
            {
                if (privilege.Keyword.ToLower() == "enumerateavailablegroupnode"
                    || privilege.Keyword.ToLower() == "enumerategrouptreenode"
                    || privilege.Keyword.ToLower() == "enumeratemachinetreenode"
                    || privilege.Keyword.ToLower() == "enumeratevirtualresourcetreenode"
                    || privilege.Keyword.ToLower() == "monitorview"
                    || privilege.Keyword.ToLower() == "managementview")
                {
                    return;
                }
            }
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotExistViewPrivilege));
        }

        /// <summary>
        /// 创建操作权限角色设定
        /// </summary>
        /// <param name="privilegeList">操作权限列表</param>
        private void CreateRoleSettings(List<Privilege> privilegeList)
        {
            // All inserts share one transaction, and Commit is reached only after the role, its
            // privilege links and both sets of account links have been written.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                Dao.Privilege privilegeDao = session.GetDao<Dao.Privilege>();

                //新建权限操作信息
                roleDao.Create(role);

                //建立权限角色与权限操作的关联
                privilegeDao.Connect(role, privilegeList);

                //建立操作权限角色与用户账户及用户组的关联
                RoleUtility.RelateRoleToUserAccount(session, role, userIdList);
                // Group ids go through the same RoleUtility method as user ids because groups are
                // stored as user accounts of type Group, as CreateUserGroup shows.
                RoleUtility.RelateRoleToUserAccount(session, role, userGroupIdList);

                //提交
                session.Commit();
            }
        }
        #endregion
    }
}
