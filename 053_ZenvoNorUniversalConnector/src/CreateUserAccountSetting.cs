/*
 * Creates a user account together with links to several roles and user groups in one transaction.
 * The constructor stores the user in ParameterList and the role and group id arrays in fields.
 * ValidateParameter copies the user into the user field and checks the name and password, and
 * InvokeImpl works on that field. InvokeImpl checks the role id list, merges the role types, and
 * lets CreateUser derive the authority, parent and encoded password and insert the account, then
 * links roles and groups before committing and logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 用户账户附带角色设置信息创建操作类
    /// </summary>
    internal class CreateUserAccountSetting : OperationContract<Object>
    {
        #region Private member    #region Private member
        /// <summary>
        /// Id arrays are kept outside ParameterList; roleIdList is iterated by MergeRoleType and
        /// passed to RoleUtility, and groupIdList is resolved to group accounts in InvokeImpl.
        /// </summary>
        private Guid[] roleIdList;
        private Guid[] groupIdList;
        private const string KEY_USER = "user"; //约束用户参数传递的Key
        private UserAccount user = new UserAccount();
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

        /// <summary>
        /// 获取关键字
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get
            {
                return "createuseraccount";
            }
        }
        #endregion

        #region Constructor #region Constructor
        /// <summary>
        /// 创建附带初始化角色设置信息用户账户操作方法
        /// </summary>
        /// <param name="user">用户账户</param>
        /// <param name="groupIds">用户组节点列表</param>
        /// <param name="roleIds">权限角色节点列表</param>
        public CreateUserAccountSetting(UserAccount user,
                                        Guid[] groupIds,
                                        Guid[] roleIds)
        {
            this.ParameterList[KEY_USER] = user;
            this.groupIdList = groupIds;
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

            this.user = (UserAccount)this.ParameterList[KEY_USER];

            // Same name rule as CreateUserAccount: 1 to 32 characters with none of the bracketed
            // characters, and "System" is reserved in any case below.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$");
            System.Text.RegularExpressions.Match match = regex.Match(user.Name);

            if (!match.Success)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessage, "UserName"));
            }

            Utility.ValidateUserPasswod(user.Password);

            if (user.Name.ToLower() == "System".ToLower())
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
            }
        }

        /// <summary>
        /// 操作具体实现方法
        /// </summary>
        /// <returns>操作处理结果。本方法中固定为null</returns>
        protected override Object InvokeImpl()
        {
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // The role id list must pass RoleUtility.HasOnlyOneForAllRole before anything
                    // is written, so a failing list throws before any account exists.
                    if (!RoleUtility.HasOnlyOneForAllRole(roleIdList))
                    {
                        throw new ArgumentException(Resource.FailedAddUserAccount);
                    }

                    // The merged type decides the account's authority and, for the first account,
                    // whether the administrator rule is met.
                    RoleType roleType = MergeRoleType(session);

                    CreateUser(session, this.user, roleType);

                    // Role and group links are made only after the account has been created in the
                    // same transaction.
                    RoleUtility.RelateUserToRole(session, user, roleIdList);

                    var userGroupList = RoleUtility.GetUserGroupList(session, this.groupIdList);
                    var userDao = session.GetDao<Dao.UserAccount>();
                    userDao.ConnectToUser(user, userGroupList);

                    session.Commit();
                }
            }

            this.InformationLog(EventHistoryLevel.Popup,
                                string.Format(CultureInfo.CurrentCulture, Resource.CreateUserAccount,
                                this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : "",
                                user.Name));
            return null;
        }

        /// <summary>
        /// 合并指定角色的角色类型
        /// </summary>
        private RoleType MergeRoleType(Transaction session)
        {
            // ORs together the types of every role that exists and skips ids with no stored role;
            // e.g. roles of type View and Operation give View|Operation, and if none is found the
            // result stays None.
            RoleType roleType = RoleType.None;

            var dao = session.GetDao<Dao.Role>();
            foreach (Guid roleId in this.roleIdList)
            {
                var role = dao.Read(roleId);
                if (role != null)
                {
                    roleType |= role.RoleType;
                }
            }

            return roleType;
        }

        /// <summary>
        /// 创建用户账户
        /// </summary>
        /// <param name="session">数据库访问对象</param>
        /// <param name="user">用户账户对象</param>
        private void CreateUser(Transaction session, UserAccount user, RoleType initRoleType)
        {
            // Authority must be set before GetParentUserId is called, because that method reads
            // user.Authority to decide whether a parent is needed.
            user.Authority = RoleUtility.GetUserAuthority(initRoleType);
            var userDao = session.GetDao<Dao.UserAccount>();
            List<UserAccount> currentUserList = new List<UserAccount>(userDao.Enumerate(UserType.Account));
            // Duplicate names are checked only against accounts of type Account; the same list
            // also serves as the first-account test.
            RoleUtility.CheckSameNameUserAccount(user.Name, currentUserList);
            Guid parentIdentifier = GetParentUserId(user, initRoleType, currentUserList);
            if (parentIdentifier != Guid.Empty)
            {
                user.ParentId = parentIdentifier;
            }
            // The password is encoded only after every check has passed, immediately before the
            // insert.
            user.Password = Encoding.Encode(user.Password);
            userDao.Create(user);
        }

        /// <summary>
        /// Returns Guid.Empty, meaning no parent, for the first account after enforcing the
        /// full-administrator and database-certification rule, for the Administrators, User and
        /// OrdinaryUser authorities, and when nobody is logged on; otherwise it returns the
        /// logged-on user's identifier.
        /// </summary>
        private Guid GetParentUserId(UserAccount user, RoleType initRoleType, List<UserAccount> currentUserList)
        {
            if (currentUserList.Count <= 0)
            {
                // 创建第一个用户时，角色只能是系统管理员角色并且认证类型为数据库认证
                if ((initRoleType & RoleType.AllForAdmin) != RoleType.AllForAdmin
                    || user.CertificationType != CertificationType.Database)
                {
                    throw new ArgumentException(Resource.ExecuteExceptionCreateUserAccount);
                }
                return Guid.Empty;
            }

            if (user.Authority == UserAccountType.Administrators
                || user.Authority == UserAccountType.User
                || user.Authority == UserAccountType.OrdinaryUser)
            {
                return Guid.Empty;
            }

            UserAccount currentUser = UserManagement.GetLogOnUser();
            if (currentUser == null)
            {
                return Guid.Empty;
            }

            return currentUser.Identifier;
        }
        #endregion
    }
}
