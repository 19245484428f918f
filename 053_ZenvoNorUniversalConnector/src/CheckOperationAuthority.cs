/*
 * Decides whether the logged-on user holds every privilege keyword in the list given to the
 * constructor, and returns false rather than throwing on any failure. A super user passes at once,
 * except that the initial admin is refused LDAP sync. Other users are checked against the union of
 * privileges from all their roles, which GetUserPrivilege reads in its own transaction.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using RoleDao = ZenvoNor.ConfigurationManagement.Dao.Role;
using PrivilegeDao = ZenvoNor.ConfigurationManagement.Dao.Privilege;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 操作権限を確認する
    /// </summary>
    class CheckOperationAuthority : OperationContract<bool>
    {
        /// <summary>
        /// Keywords that must all be held; null or empty always yields false.
        /// </summary>
        private List<PrivilegeKeyword> keywordList;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadWrite; }
        }

        /// <param name="keywordList">キーワードリスト</param>
        public CheckOperationAuthority(List<PrivilegeKeyword> keywordList)
        {
            this.keywordList = keywordList;
        }

        /// <summary>
        /// Order matters: the initial-admin LDAP check runs before the super-user shortcut, so it
        /// applies even when that account is a super user.
        /// </summary>
        protected override bool InvokeImpl()
        {

            if (keywordList == null || keywordList.Count <= 0)
            {
                return false;
            }

            // ユーザーの持つ権利情報の取得
            try
            {
                UserAccount user = UserManagement.GetLogOnUser();

                if (UserManagement.IsInitUser())
                {
                    if (keywordList.Exists(keyword => keyword.Equals(ZenvoNor.UniversalConnector.PrivilegeKeyword.LDAPSynchronyOperation)))
                    {
                        Logger.DebugLogging(DLevel.Detail,"default admin User AND LDAP sync");
                        return false;
                    }
                }

                // Super users skip the privilege lookup entirely.
                if (user.Authority == UserAccountType.SuperUser)
                {
                    return true;
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {                    
                    List<Privilege> myPrivilegeList = GetUserPrivilege(user);
                    if (myPrivilegeList.Count <= 0)
                    {
                        return false;
                    }

                    // 持っていない操作権限が有るか
                    foreach (PrivilegeKeyword keyword in keywordList)
                    {
                        // Matches a privilege's Keyword string against the keyword's enum name,
                        // ignoring case in the current culture; one missing keyword fails the
                        // whole list, e.g. a request for [A, B] by a user holding only A returns
                        // false.
                        if (!myPrivilegeList.Exists(privilege => privilege.Keyword.Equals(keyword.ToString(), StringComparison.CurrentCultureIgnoreCase)))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including the ArgumentException GetLogOnUser throws when the
                // session has no stored user, becomes a plain false.
                Logger.DebugLogging(DLevel.Normal, "No authority of operation  : " + e.Message); 
                return false;
            }

            return true;
        }

        private List<Privilege> GetUserPrivilege(UserAccount user)
        {
            List<Privilege> privilegeList = new List<Privilege>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                RoleDao roleDao = session.GetDao<RoleDao>();
                PrivilegeDao privilegeDao = session.GetDao<PrivilegeDao>();
                // Builds the union of privileges across all of the user's roles, keeping the first
                // privilege seen for each Identifier, in role enumeration order.
                foreach (Model.Role role in roleDao.EnumerateAll(user))
                {
                    foreach (Privilege privilege in privilegeDao.Enumerate(role))
                    {
                        // 登録済みのパターンをチェックする
                        if (!privilegeList.Exists(returnPrivilege => returnPrivilege.Identifier == privilege.Identifier))
                        {
                            privilegeList.Add(privilege);
                        }
                    }
                }
            }
            return privilegeList;
        }
    }
}
