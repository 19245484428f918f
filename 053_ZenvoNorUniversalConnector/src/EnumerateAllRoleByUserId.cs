/*
 * Returns the roles held by one user, sorted with RoleCompare after the culture step.
 * ValidateParameter only records whether the user ID is Guid.Empty. InvokeImpl turns that case, a
 * missing logged-on user or an unknown user into an empty list rather than an error. The operation
 * name and the privilege keyword are both taken from the runtime type name.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateAllRoleByUserId : OperationContract<IEnumerable<ZenvoNor.Model.Role>>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        private Guid userId = Guid.Empty;

        /// <summary>
        /// The constructor always overwrites this value, so the 'ja' initial value never reaches
        /// InvokeImpl.
        /// </summary>
        private string culture = "ja";

        /// <summary>
        /// Holds GetType().Name for the Name override, which is the same text that PrivilegeKeyword
        /// returns.
        /// </summary>
        private string apiName;

        protected override string Name
        {
            get
            {
                return this.apiName;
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
                return new System.Collections.Generic.List<System.Guid> { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        protected override string PrivilegeKeyword
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Starts true and is cleared only by ValidateParameter when the ID is Guid.Empty;
        /// InvokeImpl returns an empty list when it is false.
        /// </summary>
        private bool isSuccessValidateParameter = true;

        /// <summary>
        /// ユーザが所有するロールを取得する。
        /// </summary>
        /// <param name="userId">ユーザの一意の識別子。</param>
        /// <param name="culture">カルチャ情報。</param>
        public EnumerateAllRoleByUserId(Guid userId, string culture)
        {
            this.userId = userId;
            this.culture = culture;
            this.apiName = this.GetType().Name;
        }

        protected override void ValidateParameter()
        {
            if (userId == Guid.Empty)
            {
                // Validation does not throw here; an empty ID only makes InvokeImpl return an
                // empty list.
                this.isSuccessValidateParameter = false;
            }
        }

        /// <summary>
        /// EnumerateAllRoleByUserIdクラスの実装メソッド
        /// ユーザが所有するロールを取得する。
        /// </summary>
        protected override IEnumerable<Model.Role> InvokeImpl()
        {
            List<ZenvoNor.Model.Role> roles = new System.Collections.Generic.List<ZenvoNor.Model.Role>();

            if (!this.isSuccessValidateParameter)
            {
                return roles;
            }

            UserAccount logOnUser = UserManagement.GetLogOnUser();
            // A missing logged-on user also yields an empty list rather than an exception.
            if (null == logOnUser)
            {
                return roles;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
                ZenvoNor.Model.UserAccount user = userDao.Read(this.userId);
                // An unknown user ID yields an empty list, and the role DAO is never queried.
                if (null == user)
                {
                    return roles;
                }

                Dao.Role roleDao = session.GetDao<Dao.Role>();

                // DBからロールを取得
                roles.AddRange(roleDao.EnumerateAll(user));

                // ユーザの言語対応
                RoleUtility.GetRoleCultureInfo(roles, this.culture);

                // Sorting comes last, after the whole list has been passed to GetRoleCultureInfo.
                roles.Sort(new RoleCompare());
            }

            // Returned after the transaction is disposed; the list holds the roles that were read
            // inside it.
            return roles;
        }
    }
}
