/*
 * Creates a user group, stored as a user account of type Group, and links it to existing user
 * accounts and roles. ValidateParameter copies the group from ParameterList into the userGroup
 * field and checks its name. InvokeImpl, under the shared lock and in one transaction, rejects
 * duplicate group names, inserts the converted account, links the given users and roles when any
 * are found, and commits before logging.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 用户组账户创建操作类
    /// </summary>
    internal class CreateUserGroup : OperationContract<Object>
    {
        #region Private member    #region Private member
        private const string KEY_USERGROUP = "userGroupKey"; //约束用户组账户信息在参数列表中对应的 Key值
        /// <summary>
        /// Id lists are held in fields, not in ParameterList, and are resolved to stored users and
        /// roles only in InvokeImpl.
        /// </summary>
        private IEnumerable<Guid> userIdList; //约束关联用户账户对象
        private IEnumerable<Guid> roleIdList; //约束关联角色对象
        private UserGroup userGroup = new UserGroup(); //用户组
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
        /// 获取是否生成事件的属性
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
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
        #endregion

        #region Constructor #region Constructor
        /// <summary>
        /// 用户组账户创建对象
        /// </summary>
        /// <param name="userGroup">用户组</param>
        /// <param name="userIds">用户账户列表</param>
        /// <param name="roleIds">角色账户列表</param>
        public CreateUserGroup(UserGroup userGroup, Guid[] userIds, Guid[] roleIds)
        {
            this.ParameterList[KEY_USERGROUP] = userGroup;
            this.userIdList = userIds;
            this.roleIdList = roleIds;
        }
        #endregion

        #region Override methods #region Override methods
        /// <summary>
        /// 参数检查方法
        /// </summary>
        protected override void ValidateParameter()
        {
            //执行父类校验
            base.ValidateParameter();
            this.userGroup = (UserGroup)this.ParameterList[KEY_USERGROUP];

            // Group names follow the same 1-to-32-character rule as user names, but unlike user
            // creation there is no reserved "System" check.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$");
            System.Text.RegularExpressions.Match match = regex.Match(userGroup.Name);

            if (!match.Success)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessage,
                    "UserGroupName"));
            }
        }

        /// <summary>
        /// 操作具体实现方法
        /// </summary>
        /// <returns>操作处理结果。本方法中固定为null</returns>
        protected override Object InvokeImpl()
        {
            // Holding the shared lock across the duplicate check and the insert stops another
            // create operation in this process from adding a same-named group in between.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // 用户名不能重复
                    UserAccount userGroupModel;
                    var userDao = session.GetDao<Dao.UserAccount>();
                    // Uniqueness is checked only against existing groups, so a group may share its
                    // name with a user account.
                    List<UserAccount> current = new List<UserAccount>(userDao.Enumerate(UserType.Group));
                    RoleUtility.CheckSameNameUserAccount(this.userGroup.Name, current);

                    // 转化为用户组对象
                    userGroupModel = this.ConvertUserGroup();

                    // 保存
                    userDao.Create(userGroupModel);

                    // 添加角色关联关系
                    var userList = RoleUtility.GetUserList(session, this.userIdList);
                    // Users and roles are linked only when RoleUtility resolves at least one of
                    // the given ids; an empty result leaves the group without that kind of link.
                    if (userList.Count > 0)
                    {
                        userDao.ConnectToUserGroup(userGroupModel, userList);
                    }

                    var roleList = RoleUtility.GetRoleList(session, this.roleIdList);
                    if (roleList.Count > 0)
                    {
                        this.CreateRoleRelation(session, userGroupModel, roleList);
                    }

                    session.Commit();
                }
            }

            // Logged at Normal level, whereas account creation uses Popup; the target text falls
            // back to an empty string when there is no event history.
            this.InformationLog(EventHistoryLevel.Normal,
                                string.Format(CultureInfo.CurrentCulture, Resource.CreateUserGroup,
                                this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : "",
                                userGroup.Name));

            return null;
        }

        /// <summary>
        /// 转化为 UserGroup 对象
        /// </summary>
        /// <returns>用户组对象</returns>
        private UserAccount ConvertUserGroup()
        {
            // Only Name and Description are copied; Type Group is what makes
            // Enumerate(UserType.Group) list this account as a group and not as a user.
            UserAccount model = new UserAccount()
            {
                Name = userGroup.Name,
                Description = userGroup.Description,
                Type = UserType.Group
            };

            return model;
        }

        /// <summary>
        /// 创建角色关系
        /// </summary>
        private void CreateRoleRelation(Transaction session, UserAccount userGroupModel, List<Role> roleList)
        {
            var roleRelationDao = session.GetDao<Dao.RoleRelation>();
            foreach (var role in roleList)
            {
                // Each role gets its own relation from RoleUtility.ConstructRoleRelation with the
                // flag set to true, and each relation is inserted within the caller's transaction.
                var relation = RoleUtility.ConstructRoleRelation(role, userGroupModel, true);
                roleRelationDao.Create(relation);
            }
        }
        #endregion
    }
}
