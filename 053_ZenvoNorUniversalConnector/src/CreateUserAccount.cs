/*
 * Creates one user account and links it to at most one role, deriving the account's authority from
 * that role's type. ValidateParameter copies the user from ParameterList into the user field and
 * checks the name and password, and InvokeImpl works on that field, so it depends on validation
 * having run. Inside the shared lock and one transaction, InvokeImpl resolves the role, rejects
 * duplicate names, applies the first-user rule or sets a parent account, encodes the password,
 * stores the account and role relation, then commits and logs a popup-level event.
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
    /// 单用户账户操作类
    /// </summary>
    internal class CreateUserAccount : OperationContract<object>
    {
        #region Private member #region Private member
        /// <summary>
        /// 用于获得ParameterList的用户信息对象的Key值
        /// </summary>
        private const string UserKey = "user";

        /// <summary>
        /// 操作关联角色对象
        /// </summary>
        private Guid roleId = Guid.Empty;

        /// <summary>
        /// 用户账户对象
        /// </summary>
        private UserAccount user = new UserAccount();
        #endregion

        #region Override method #region Override method
        /// <summary>
        /// 登录账户权限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// 是否发送服务器端事件通知
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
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

        #region Constractor #region Constractor
        /// <summary>
        /// 操作创建方法    
        /// </summary>
        /// <param name="user">用户账户对象</param>
        /// <param name="roleId">角色对象ID</param>
        public CreateUserAccount(UserAccount user, Guid roleId)
        {
            this.ParameterList[UserKey] = user;
            // roleId is kept in a field rather than ParameterList; an id with no stored role is
            // replaced by a None-type role in InvokeImpl.
            this.roleId = roleId;
        }
        #endregion

        #region Override method #region Override method
        /// <summary>
        /// 检查参数合法性
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter(); //执行父类

            this.user = (UserAccount)this.ParameterList[UserKey];

            // Accepts names of 1 to 32 characters that contain none of the bracketed characters;
            // e.g. "ops team" passes, while "a/b", an empty name or a 33-character name fails.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$");
            System.Text.RegularExpressions.Match match = regex.Match(user.Name);

            if (!match.Success)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "UserName"));
            }

            // The plain-text password is validated here; it is encoded only later in InvokeImpl,
            // just before the account is stored.
            Utility.ValidateUserPasswod(user.Password);

            // "System" is reserved in any letter case, so "SYSTEM" is rejected with the not-unique
            // message even when no such account exists.
            if (user.Name.ToLower() == "System".ToLower())
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
            }
        }

        /// <summary>
        /// 操作执行方法
        /// </summary>
        /// <returns>操作处理结果。本方法中固定为null</returns>
        protected override object InvokeImpl()
        {
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    var userDao = session.GetDao<Dao.UserAccount>();
                    var roleDao = session.GetDao<Dao.Role>();
                    session.GetDao<Dao.Privilege>();
                    var roleRelationDao = session.GetDao<Dao.RoleRelation>();

                    // A missing role is replaced by a fresh Role of type None, so GetUserAuthority
                    // and the flag tests below still have a type to work with.
                    Role userRole = roleDao.Read(this.roleId);
                    if (userRole == null)
                    {
                        userRole = new Role();
                        userRole.RoleType = RoleType.None;
                    }
                    user.Authority = RoleUtility.GetUserAuthority(userRole.RoleType);

                    List<UserAccount> userList = new List<UserAccount>(userDao.Enumerate(UserType.Account));
                    // Case-insensitive duplicate check against existing accounts of type Account
                    // only; groups are enumerated separately and are not compared here.
                    foreach (var tmp in userList)
                    {
                        if (tmp.Name.ToLower() == user.Name.ToLower())
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
                        }
                    }

                    // With no existing accounts, the new account must be the first administrator:
                    // its role type must contain every AllForAdmin bit and it must use database
                    // certification, or creation fails.
                    if (userList.Count <= 0)
                    {
                        // 创建第一个用户时，角色只能是系统管理员角色并且认证类型为数据库认证
                        if (userRole == null
                            || (userRole.RoleType & RoleType.AllForAdmin) != RoleType.AllForAdmin
                            || this.user.CertificationType != CertificationType.Database)
                        {
                            throw new ArgumentException(Resource.ExecuteExceptionCreateUserAccount);
                        }
                    }
                    else
                    {
                        // For any authority other than the three listed, the logged-on user, if
                        // there is one, becomes the new account's parent.
                        if (user.Authority != UserAccountType.Administrators
                            && user.Authority != UserAccountType.User
                            && user.Authority != UserAccountType.OrdinaryUser)
                        {
                            UserAccount currentUser = UserManagement.GetLogOnUser();

                            if (currentUser != null)
                            {
                                user.ParentId = currentUser.Identifier;
                            }
                        }
                    }

                    user.Password = Encoding.Encode(user.Password);

                    userDao.Create(user);

                    // The relation is marked as taken over; a role with the View flag is bound to
                    // the system target resource, and any other role is bound to Guid.Empty with
                    // the target type "all".
                    if (userRole.Identifier != Guid.Empty)
                    {
                        RoleRelation relation = new RoleRelation(userRole.Identifier, user.Identifier);
                        relation.IsTakeOverRole = true;

                        if ((userRole.RoleType & RoleType.View) == RoleType.View)
                        {
                            relation.TargetResourceId = RoleUtility.TARGET_SYSTEM_ID;
                            relation.TargetType = "system";
                        }
                        else
                        {
                            relation.TargetResourceId = Guid.Empty;
                            relation.TargetType = "all";
                        }

                        roleRelationDao.Create(relation);
                    }

                    session.Commit();
                }
            }

            this.InformationLog(EventHistoryLevel.Popup, string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.CreateUserAccount,
                    this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : "",
                    user.Name));

            return null;
        }
        #endregion
    }
}
