/*
 * Looks up one user account by name for any caller with at least user authority. InvokeImpl reads
 * back the name the constructor stored and rejects it if it is empty. With no logon user it
 * returns a blank account; otherwise it scans stored user-type accounts in one transaction and
 * returns the first match, merged with its role authority. If nothing matches but the name belongs
 * to a system administrator, it builds a local admin account in memory; any other name raises an
 * ArgumentException.
 */
using System;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class QueryUserAccountByName : OperationContract<Model.UserAccount>
    {
        private const String KEY_USERNAME = "userName";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        public QueryUserAccountByName(String userName)
        {
            // The name travels through ParameterList under KEY_USERNAME, and InvokeImpl reads it
            // back from there.
            ParameterList[KEY_USERNAME] = userName;
        }

        protected override Model.UserAccount InvokeImpl()
        {
            // ユーザ名が省略されている場合には例外をスローします。
            String userName = (String)ParameterList[KEY_USERNAME];
            if (String.IsNullOrEmpty(userName))
            {
                throw new ArgumentException(
                    String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessage, KEY_USERNAME));
            }

            // ログオンユーザを取得します。
            Model.UserAccount logOnUser = UserManagement.GetLogOnUser();
            if (logOnUser == null)
            {
                // When no one is logged on, the caller gets an empty account rather than an
                // exception.
                return new Model.UserAccount();
            }
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // DAOにアクセスし操作します。
                Dao.UserAccount actionDao = session.GetDao<Dao.UserAccount>();
                foreach (Model.UserAccount target in actionDao.Enumerate(UserType.User))
                {
                    // String.Equals(string) compares ordinally and is case-sensitive, so "Admin"
                    // does not match "admin".
                    if (target.Name.Equals(userName))
                    {
                        Model.UserAccount retVal =
                            RoleUtility.MergeUserAuthority(target);
                        return retVal;
                    }
                }
            }
            // This check is reached only when no stored user matched and the transaction has
            // already been disposed.
            if (UserManagement.IsSystemAdmin(userName))
            {
                return new Model.UserAccount()
                {
                    Authority = UserAccountType.Admin,
                    CertificationType = CertificationType.Local,
                    Name = userName,
                    Type = UserType.User,
                };
            }
            throw new ArgumentException(
                String.Format(System.Globalization.CultureInfo.CurrentCulture,
                Resource.ArgumentExceptionMessageUserNotFound));
        }
    }
}
