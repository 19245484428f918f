/*
 * Tracks which account is logged on for each service session and answers authorization questions
 * about it. A static dictionary maps a session ID to an account; SetLogOnUser fills it at logon,
 * GetLogOnUser and GetLogOnIPAddress read it, and the RemoveUser overloads drop entries, all under
 * a lock on that dictionary. Other helpers walk the ParentId hierarchy to find the users below an
 * account, mask passwords unless the caller is the system or API user, and classify accounts by
 * name, description or extended parameters. Most helpers call GetLogOnUser, so they throw when the
 * current session has no stored account.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Security.Cryptography;
using System.Globalization;
using System.Net;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using UserAccountDao = ZenvoNor.ConfigurationManagement.Dao.UserAccount;

using System.ServiceModel.Configuration;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 認証と認可に関する処理を行うクラス
    /// </summary>
    class UserManagement
    {
        /// <summary>
        /// 初期管理者のアカウント名。
        /// </summary>
        public const string InitialAdminName = "admin";

        /// <summary>
        /// 初期管理者のパスワード。
        /// </summary>
        public const string InitialAdminPassword = "admin";

        /// <summary>
        /// システムユーザーのアカウント名。
        /// </summary>
        public const string SystemUserName = "System";

        /// <summary>
        /// Compared, case-insensitively, with the logged-on user's Description in
        /// IsTaltanorSystemUser, and with a user name in IsSystemAdmin.
        /// </summary>
        public const string TaltanorSystemUserName = "SystemCenterSuperUser_PrivateInternalProduct";

        public const string TaltanorSystemUserCertification = "SystemCenterUserAccessCertification";

        /// <summary>
        /// One of the exact names IsSystemAdmin accepts.
        /// </summary>
        public const string TaltanorEsmproAcUserName = "ac_user";

        public const string TaltanorEsmproAcUserCertification = "ACUserAccessCertification";

        // 会員規約同意の為に使用している共有コレクション
        // 一時的にログイン済みアカウントのメモリ展開を行います。
        // プロセスの再起動やコネクションが途切れるとエントリは破棄されます
        private static Dictionary<string, UserAccount> userList = new Dictionary<string, UserAccount>();

        /// <summary>
        /// An account counts as an API user only when its ExtendedParameters contain both this key
        /// and SecretAccessKey.
        /// </summary>
        public const string AccessKeyId = "AccessKeyId";
        public const string SecretAccessKey = "SecretAccessKey";
        /// <summary>
        /// The id of the caller's session: its security context's authorization context id, or, where the binding
        /// gives no security context (Mono, whose ServiceSecurityContext.Current is always null), the channel
        /// session's id.
        /// </summary>
        internal static string CurrentSessionId
        {
            get
            {
                ServiceSecurityContext securityContext = ServiceSecurityContext.Current;
                if (securityContext != null && securityContext.AuthorizationContext != null)
                {
                    return securityContext.AuthorizationContext.Id;
                }
                return OperationContext.Current == null ? null : OperationContext.Current.SessionId;
            }
        }

        /// <summary>
        /// user.confirm用にsessionIDでuserAccountを管理します。
        /// </summary>
        /// <returns></returns>
        public static UserAccount GetLogOnUser()
        {
            // A null session ID or a session with no stored entry makes the dictionary lookup
            // throw; that, or any failure in MergeUserAuthority, is logged and rethrown as
            // ArgumentException.
            try
            {
                // session idを取得。
                string sessionId = CurrentSessionId;

                // 権限Ver1.01
                // 親子ロールに対応するため、ユーザ権限を結合（マージ）する
                UserAccount user;
                lock (userList)
                {
                    user = userList[sessionId];
                }
                // Returns the account with parent and child role authority merged, not the stored
                // entry as it is.
                return RoleUtility.MergeUserAuthority(user);
            }
            catch (Exception e)
            {
                Logger.DebugLogging(DLevel.Normal, string.Format("Cannot get logon user info ({0}).",e.Message));
                throw new ArgumentException(
                    String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageAccountNotFound));
            }
        }

        /// <summary>
        /// user.confirm用に現在のsessinoIDとユーザーアカウント情報を結びつけます。
        /// </summary>
        /// <returns></returns>
        public static void SetLogOnUser(UserAccount user)
        {
            // Inserts or overwrites, so logging on again in the same session replaces the stored
            // account; a null session ID makes ContainsKey throw, which becomes ArgumentException.
            try
            {
                // session idを取得。
                string sessionId = CurrentSessionId;

                lock (userList)
                {
                    if (userList.ContainsKey(sessionId))
                    {
                        userList[sessionId] = user;
                    }
                    else
                    {
                        userList.Add(sessionId, user);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.DebugLogging(DLevel.Normal, string.Format("Cannot set logon user info ({0}).", e.Message));
                throw new ArgumentException(
                    String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageAccountNotFound));
            }

        }

        /// <summary>
        /// ディクショナリー内のユーザーを削除します。
        /// </summary>
        /// <returns></returns>
        public static string RemoveUser()
        {
            // 5.0.1:会員規約同意のバグを修正 一時的にログイン済みアカウントのメモリ展開を行う対応

            string userName = null;

            // session idを取得。
            string sessionId = CurrentSessionId;
            // With no session ID there is nothing to remove and null is returned.
            if (sessionId == null)
            {
                return null;
            }

            lock (userList)
            {
                // Returns the removed account's name, or null when this session had no entry.
                if (userList.ContainsKey(sessionId))
                {
                    userName = userList[sessionId].Name;
                    userList.Remove(sessionId);
                }
            }

            return userName;
        }

        /// <summary>
        /// ディクショナリー内のユーザーを削除します。
        /// </summary>
        /// <returns></returns>
        public static void RemoveUser(string sessionId)
        {
            // 5.0.1:会員規約同意のバグを修正 一時的にログイン済みアカウントのメモリ展開を行う対応
            if (string.IsNullOrEmpty(sessionId))
            {
                // A null or empty ID is only logged at Info level and is otherwise ignored.
                Logger.DebugLogging(DLevel.Info, "Dispose - session is Null or Empty");
                return;
            }

            lock (userList)
            {
                // Removing an ID that is not present does nothing.
                if (userList.ContainsKey(sessionId))
                {
                    userList.Remove(sessionId);
                }
            }
        }

        /// <summary>
        /// ロールが割り当てられたユーザー種別かどうかを判定します。
        /// </summary>
        public static bool IsRoleAssignedUser(UserAccountType type)
        {
            // Only SSCSSPReadWrite counts as a role-assigned type.
            return type == UserAccountType.SSCSSPReadWrite ? true : false;
        }

        /// <summary>
        /// ログオンユーザーが参照可能なユーザーIDリストを取得します。
        /// </summary>
        internal static List<Guid> GetUnderUserIdList(Transaction session)
        {
            UserAccountDao userDao = session.GetDao<UserAccountDao>();
            List<Guid> userIds = new List<Guid>();
            // Every account is loaded once so that the hierarchy walk below works in memory,
            // without further queries.
            List<UserAccount> allUserList = new List<UserAccount>(userDao.Enumerate());

            // ログオンユーザー取得
            UserAccount logOnUser = UserManagement.GetLogOnUser();

            // 管理者の場合、すべてのユーザーIDリストを返却
            if (logOnUser.Authority == UserAccountType.SuperUser)
            {
                // A super user gets every account ID.
                foreach (UserAccount all in allUserList)
                {
                    userIds.Add(all.Identifier);
                }
                return userIds;
            }

            // 管理者以外は配下ユーザーのIDリストを返却
            userIds.Add(logOnUser.Identifier);
            // Other users get their own ID first, followed by descendants in depth-first order.
            UserManagement.GetChildUserId(allUserList, userIds, logOnUser);

            return userIds;
        }

        /// <summary>
        /// ログオンユーザーの配下ユーザーを取得します。
        /// </summary>
        internal static void GetChildUser(List<UserAccount> allUserList, UserAccountCollection users, UserAccount user)
        {
            // Walks ParentId links depth first from the given user, adding every descendant and
            // masking each one's password in place on the shared list objects.
            foreach (UserAccount loopUser in allUserList)
            {
                if (user.Identifier == loopUser.ParentId)
                {
                    loopUser.Password = ReplacePassword(loopUser.Password);
                    users.Add(loopUser);
                    UserManagement.GetChildUser(allUserList, users, loopUser);
                }
            }
        }


        /// <summary>
        /// ログオンユーザーの配下ユーザーを取得します。
        /// </summary>
        internal static void GetChildUser(List<UserAccount> allUserList, List<UserAccount> returnValueUsers, UserAccount user)
        {
            // Same walk as the collection overload; passwords of the accounts in allUserList are
            // overwritten in place, so the caller's list also ends up holding masked values.
            foreach (UserAccount loopUser in allUserList)
            {
                if (user.Identifier == loopUser.ParentId)
                {
                    loopUser.Password = ReplacePassword(loopUser.Password);
                    returnValueUsers.Add(loopUser);
                    UserManagement.GetChildUser(allUserList, returnValueUsers, loopUser);
                }
            }
        }

        /// <summary>
        /// ログオンユーザーの配下ユーザーを取得します。
        /// </summary>
        internal static void GetChildUserId(List<UserAccount> allUserList, List<Guid> userIds, UserAccount user)
        {
            // Collects only IDs and leaves the accounts unchanged.
            foreach (UserAccount loopUser in allUserList)
            {
                if (user.Identifier == loopUser.ParentId)
                {
                    userIds.Add(loopUser.Identifier);
                    UserManagement.GetChildUserId(allUserList, userIds, loopUser);
                }
            }
        }

        /// <summary>
        /// ログオンユーザー配下のユーザー名リストを返却する
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        internal static List<string> GetLogOnUserAndChildUserNameList(Transaction session)
        {
            List<string> retuenUserNameList = null;

            //ログオンユーザ取得
            UserAccount logOnUser = UserManagement.GetLogOnUser();

            // Returns null, not an empty list, unless the logged-on user's type is role-assigned.
            if (IsRoleAssignedUser(logOnUser.Authority))
            {
                UserAccountDao userDao = session.GetDao<UserAccountDao>();
                retuenUserNameList = new List<string>();

                // ログオンユーザー情報取得
                //ユーザー全検索
                List<UserAccount> allUserList = new List<UserAccount>(userDao.Enumerate(UserType.NotSpecified));
                //ログオンユーザの配下のユーザを取得
                List<UserAccount> childUserList = new List<UserAccount>();
                // The whole subtree under the logged-on user is collected before names are taken.
                UserManagement.GetChildUser(allUserList, childUserList, logOnUser);

                //　ユーザ名リストに詰める(ログオンユーザは一番上にいれる)
                retuenUserNameList.Add(logOnUser.Name);
                // The logon name comes first and later duplicates are skipped; e.g. logon "a" with
                // descendants "b" and "a" yields ["a", "b"].
                foreach (UserAccount user in childUserList)
                {
                    //重複してたらスキップ
                    if (retuenUserNameList.Contains(user.Name))
                    {
                        continue;
                    }
                    retuenUserNameList.Add(user.Name);
                }
            }
            return retuenUserNameList;
        }

        /// <summary>
        /// null、空文字の場合は空文字を、それ以外の場合は"*****"で返却します。
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <returns>パスワード表示用文字列</returns>
        internal static string ReplacePassword(string password)
        {
            // SSC連携ユーザ又、TALTANOR-API相互連携ユーザーの場合はそのまま返却する。
            if (IsTaltanorSystemUser() || IsApiUser())
            {
                // The system user and API users receive stored passwords unmasked; both checks
                // call GetLogOnUser, so this throws when the session has no account.
                return password;
            }

            if (String.IsNullOrEmpty(password))
            {
                // Null or empty input gives null; any other value becomes five asterisks.
                return null;
            }
            return "*****";
        }

        /// <summary>
        /// SSC連携ユーザかチェックする
        ///  対象ユーザかどうか判別するため
        ///  「ユーザー名＆説明」でチェックする
        /// </summary>
        /// <returns></returns>
        internal static bool IsTaltanorSystemUser()
        {
            UserAccount logOnUser = GetLogOnUser();

            // nullもしくは名前が空文字の場合は、falseを返却
            if (logOnUser == null || String.IsNullOrEmpty(logOnUser.Name))
            {
                return false;
            }

            // descriptionが空又は実際のdescriptionがSSC連携でない場合の判定
            if (logOnUser.Description == null ||
            (logOnUser.Description != null && logOnUser.Description.ToLower() != UserManagement.TaltanorSystemUserName.ToLower()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 初期ユーザかどうか検証します。
        /// </summary>
        /// <returns></returns>
        public static bool IsInitUser()
        {
            UserAccount logOnUser = GetLogOnUser();

            // nullもしくは名前が空文字の場合は、falseを返却
            if (logOnUser == null || String.IsNullOrEmpty(logOnUser.Name))
            {
                return false;
            }
            // Both the name check against InitialAdminName and the identifier check must pass; the
            // name is lowercased, so "Admin" also matches.
            if (logOnUser.Identifier != Guid.Empty || logOnUser.Name.ToLower() != UserManagement.InitialAdminName)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// API連携ユーザかチェックする
        ///  対象ユーザかどうか判別するため
        ///  「アカウントアクセスID＆アカウントシークレットアクセスID」でチェックする
        /// </summary>
        /// <returns></returns>
        internal static bool IsApiUser()
        {
            UserAccount logonUser = GetLogOnUser();
            
            // nullもしくは名前が空文字の場合は、falseを返却
            if (logonUser == null || String.IsNullOrEmpty(logonUser.Name))
            {
                return false;
            }
            // A logged-on account without a name is never an API user, even if it holds both keys.
            return IsApiUser(logonUser);
        }

        /// <summary>
        /// 与えられたユーザーがAPI連携ユーザかどうかチェックする
        /// </summary>
        internal static bool IsApiUser(UserAccount user)
        {
            // Both keys must be present; their values are not examined.
            if (user.ExtendedParameters != null &&
                user.ExtendedParameters.ContainsKey(UserManagement.AccessKeyId) == true &&
                user.ExtendedParameters.ContainsKey(UserManagement.SecretAccessKey) == true)
            {
                return true;
            }
            return false;
        }

        internal static bool IsSystemAdmin(string userName)
        {
            // Exact, case-sensitive comparison against the four reserved names.
            if (userName == InitialAdminName ||
                userName == SystemUserName ||
                userName == TaltanorSystemUserName ||
                userName == TaltanorEsmproAcUserName)
            {
                return true;
            }
            return false;
        }

        public static IPAddress GetLogOnIPAddress()
        {
            try
            {
                // session idを取得。
                string sessionId = CurrentSessionId;

                // Reads the stored entry directly, without the authority merge done by
                // GetLogOnUser.
                UserAccount user;
                lock (userList)
                {
                    user = userList[sessionId];
                }

                return user.LoginIPAddress;
            }
            catch (Exception e)
            {
                Logger.DebugLogging(DLevel.Normal, string.Format("Cannot get logon user info ({0}).", e.Message));
                // Unlike GetLogOnUser, a missing session or account here gives null instead of an
                // exception.
                return null;
            }
        }
    }
}
