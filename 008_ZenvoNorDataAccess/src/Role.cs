/*
 * Reads and writes role keys that are stored as string extended parameters on top-level server
 * groups and on user accounts, using the Cmdb transaction DAOs, and answers which roles and groups
 * a user or the current thread principal can reach. Each top group carries up to three role keys,
 * one per tier (RoleAdministrators, RoleOperators, RoleUsers). Each user carries numbered slots
 * UsersRole01 to UsersRole30 that hold role keys. The writers (SetRoleToServerGroup,
 * ConnectRoleToUser, DeleteRoleKeyFromUserAccount) change the entity, update it and commit in one
 * transaction, while the readers open a transaction and never commit. EnumerateRoleByUserAccountId
 * joins both sides by matching each group's tier keys against the user's slots and grouping the
 * matches by role key through AddRoleMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// ロールアクセスクラスです。
    /// </summary>
    public class Role : DataAccessBase<ZenvoNor.Model.ServerGroup, ServerGroupCollection>
    {
        /// <summary>
        /// ロール情報のキー
        /// </summary>
        public const string RoleInfoParameterKey = "RoleInformation";

        /// <summary>
        /// サーバグループの拡張属性キー
        /// </summary>
        public const string ExtendRolePermissionKey = "RolePermission";
        /// <summary>
        /// ロール情報の最大値
        /// </summary>
        public const int RoleInfoMax = 100;

        /// <summary>
        /// ロールとサーバグループと権限管理は、各親グループの拡張属性で管理される。
        /// ロール管理者でログイン時、管理者権限を付与したサーバグループで設定されているロールが、ロール管理者に付与される。
        /// システム管理者が新規ユーザを作成すると、全てのロールをメンバに含むロール管理者権限が付与される。
        /// </summary>
        public const string RoleAdministrators = "RoleAdministrators";

        /// <summary>
        /// ロール管理者がサーバグループを設定すると、Key=role, Value=server group id で格納される。
        /// 作成時は空文字が格納される。
        /// </summary>
        public const string RoleOperators = "RoleOperators";

        /// <summary>
        /// 参照者でログイン時、参照権限を付与したサーバグループで設定されているロールが、参照者に付与される。
        /// システム管理者が新規ユーザを作成すると、全てのロールをメンバに含む参照者権限が付与される。
        /// </summary>
        public const string RoleUsers = "RoleUsers";

        /// <summary>
        /// ロールとユーザ情報は、ロールアカウントのユーザの拡張属性で管理される。
        /// ユーザ編集時に格納され、ログイン時に取得される。Key＝userrole, Value=roleキー。
        /// </summary>
        public const string ExtendUserRoleKey = "UsersRole";
        /// <summary>
        /// ユーザに格納できるロールキーの最大数
        /// </summary>
        public const int ExtendUserRoleKeyMax = 30;

        /// <summary>
        /// ログインユーザがシステム管理者であることを示す文字列。
        /// </summary>
        public const string UserAdministrator = "___administrator___";

        /// <summary>
        /// ログインユーザがロール管理者であることを示す文字列。
        /// </summary>
        public const string UserOperator = "___operator___";

        /// <summary>
        /// ログインユーザが参照者であることを示す文字列。
        /// </summary>
        public const string UserObserver = "___user___";

        /// <summary>
        /// ログインユーザがシステム管理者であることを示す文字列。
        /// </summary>
        public const string UserSystemAdministrator = "___system_administrator___";

        #region パブリックメソッド

        /// <summary>
        /// サーバグループ情報より、指定された権限を持つロールを取得する。
        /// </summary>
        /// <param name="authority">ユーザアカウント権限</param>
        public static string[] GetRoleList(UserAccountType authority)
        {
            // The list is created outside the TryInvoke lambda and captured by it. It keeps role
            // keys in first-seen order and also serves as the duplicate filter, so each key
            // appears once however many groups share it.
            List<string> role = new List<string>();

            return (string[])TryInvoke(() =>
            {
                // The session is only read from here: nothing is updated and Commit is not called.
                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoServerGroup = session.GetDao<Dao.ServerGroup>();

                    //サーバグループ情報より、権限に合ったロール名リストを取得
                    switch (authority)
                    {
                        //システム管理者
                        case UserAccountType.SystemAdmin:
                            // Only top-level groups from EnumerateTop are scanned. A tier key is
                            // taken only when present and non-empty, so a group whose tier was
                            // stored as "" contributes nothing. Example: groups
                            // A{RoleAdministrators="R1"}, B{"R1"} and C{""} give ["R1"].
                            foreach (var group in daoServerGroup.EnumerateTop())
                            {
                                if (group.ExtendedParameters.ContainsKey(Role.RoleAdministrators)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleAdministrators])
                                    && !role.Contains(group.ExtendedParameters[Role.RoleAdministrators]))
                                {
                                    // サーバグループの拡張パラメータに格納しているロール管理者よりロール名を取得
                                    role.Add(group.ExtendedParameters[Role.RoleAdministrators]);
                                }
                            }
                            break;
                        //ロール管理者
                        case UserAccountType.Operator:
                            // Same scan as the system administrator case, but over the
                            // RoleOperators key.
                            foreach (var group in daoServerGroup.EnumerateTop())
                            {
                                if (group.ExtendedParameters.ContainsKey(Role.RoleOperators)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleOperators])
                                    && !role.Contains(group.ExtendedParameters[Role.RoleOperators]))
                                {
                                    role.Add(group.ExtendedParameters[Role.RoleOperators]);
                                }
                            }
                            break;
                        //参照者
                        case UserAccountType.User:
                            // Same scan again, over the RoleUsers key.
                            foreach (var group in daoServerGroup.EnumerateTop())
                            {
                                if (group.ExtendedParameters.ContainsKey(Role.RoleUsers)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleUsers])
                                    && !role.Contains(group.ExtendedParameters[Role.RoleUsers]))
                                {
                                    role.Add(group.ExtendedParameters[Role.RoleUsers]);
                                }
                            }
                            break;
                        //なし
                        case UserAccountType.None:
                            // Each tier's key of each top group is collected, as in the cases above.
                            foreach (var group in daoServerGroup.EnumerateTop())
                            {
                                // Within one group the keys are tested in the order
                                // administrators, operators, users, so the result is ordered by
                                // group first, then by tier. Example: G1{admin "A", users "U"} and
                                // G2{operators "A"} give ["A","U"], because "A" from G2 is already
                                // in the list.
                                if (group.ExtendedParameters.ContainsKey(Role.RoleAdministrators)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleAdministrators]))
                                {
                                    if (!role.Contains(group.ExtendedParameters[Role.RoleAdministrators]))
                                    {
                                        role.Add(group.ExtendedParameters[Role.RoleAdministrators]);
                                    }
                                }

                                if (group.ExtendedParameters.ContainsKey(Role.RoleOperators)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleOperators]))
                                {
                                    if (!role.Contains(group.ExtendedParameters[Role.RoleOperators]))
                                    {
                                        role.Add(group.ExtendedParameters[Role.RoleOperators]);
                                    }
                                }

                                if (group.ExtendedParameters.ContainsKey(Role.RoleUsers)
                                    && !string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleUsers])
                                    && !role.Contains(group.ExtendedParameters[Role.RoleUsers]))
                                {
                                    role.Add(group.ExtendedParameters[Role.RoleUsers]);
                                }
                            }
                            break;
                        // Any authority value other than the four handled members reaches this
                        // throw.
                        default:
                            throw new ArgumentException("authority");
                    }
                }
                // The array leaves the lambda as object, and the outer cast turns it back into
                // string[].
                return role.ToArray();
            });
        }

        /// <summary>
        /// ロール名がサーバグループ情報にすでに格納されているか判定する。
        /// </summary>
        /// <param name="newRoleKey">ロールキー</param>
        public static bool IsUnique(string newRoleKey)
        {
            return (bool)TryInvoke(() => {
                // Uniqueness is tested against the listing of the None case. The
                // comparison uses string.Equals, which is ordinal and case-sensitive, so "Role"
                // and "role" count as different keys.
                foreach (string userRoleKey in Role.GetRoleList(UserAccountType.None))
                {
                    // GetRoleList never yields empty keys, so an empty or null newRoleKey never
                    // matches and is reported as unique. A match against any tier of any top group
                    // returns false at once.
                    if (userRoleKey.Equals(newRoleKey))
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// ユーザアカウントに紐づくロールを取得する。
        /// </summary>
        /// <param name="userAccount">ユーザアカウント</param>
        public static string[] GetRoleOfUserAccount(UserAccount userAccount)
        {
            List<string> rolelist = new List<string>();
            // Only the Guid.Empty identifier is rejected, with ArgumentNullException; a null
            // userAccount fails with NullReferenceException when Identifier is read. No
            // transaction is opened, so the result reflects whatever parameters the caller already
            // loaded on the object.
            if (userAccount.Identifier == Guid.Empty)
            {
                throw new ArgumentNullException("userAccount");
            }

            // Slots run from 1 to ExtendUserRoleKeyMax (30), and "d2" formats them as UsersRole01
            // to UsersRole30. A missing or empty slot is skipped without ending the loop, so gaps
            // left by DeleteRoleKeyFromUserAccount do not hide later slots. Example: 01="A",
            // 02="", 03="B" yields ["A","B"]. The same key in two slots is returned twice.
            for (int i = 1; i < ExtendUserRoleKeyMax + 1; i++)
            {
                string key = Role.ExtendUserRoleKey + i.ToString("d2", System.Globalization.CultureInfo.CurrentCulture);
                if (userAccount.ExtendedParameters.ContainsKey(key)
                    && !string.IsNullOrEmpty(userAccount.ExtendedParameters[key]))
                {
                    rolelist.Add(userAccount.ExtendedParameters[key]);
                }
            }
            return rolelist.ToArray();
        }

        /// <summary>
        /// ユーザアカウントにロールのキーを紐づけする。
        /// </summary>
        /// <param name="roles">ロールキーのディクショナリ</param>
        /// <param name="userAccountId">ユーザアカウントID</param>
        public static void ConnectRoleToUser(Dictionary<string, Dictionary<Guid, UserAccountType>> roles, Guid userAccountId)
        {
            // Only the outer keys of roles are stored; the nested group-to-authority dictionaries
            // are ignored. Slot order follows the dictionary's enumeration order. The parameter
            // has the same shape as the result of EnumerateRoleByUserAccountId.
            TryInvoke(() =>
            {
                if (userAccountId == Guid.Empty)
                {
                    throw new ArgumentNullException("userAccountId must not be Guid.Empty", "userAccountId");
                }
                // The limit equals the slot count. With 31 keys the call throws before any write,
                // and GetRoleOfUserAccount never reads a slot beyond 30.
                if (roles.Count > ExtendUserRoleKeyMax)
                {
                    throw new ArgumentException("The number of Key that was able to be set to userAccount was exceeded.", "roles");
                }

                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoUserAccount = session.GetDao<Dao.UserAccount>();

                    var targetUser = daoUserAccount.Read(userAccountId);
                    if (targetUser == null) throw new ArgumentException("User account not found.");

                    //いったん、UsersRole を空文字でクリア
                    for (int i = 1; i < ExtendUserRoleKeyMax + 1; i++)
                    {
                        // Every existing slot is blanked first so that keys from an earlier
                        // assignment do not survive past the new count; absent slots are not
                        // created. Example: old slots 01 to 03 and new roles {"X"} end as 01="X",
                        // 02="", 03="".
                        string key = Role.ExtendUserRoleKey + i.ToString("d2", System.Globalization.CultureInfo.CurrentCulture);
                        if (targetUser.ExtendedParameters.ContainsKey(key))
                        {
                            targetUser.ExtendedParameters[key] = "";
                        }
                    }

                    //UsersRole にロールキー群を格納する
                    int counter = 1;
                    foreach (var key in roles.Keys)
                    {
                        // The counter starts at 1, so the first key goes to UsersRole01. Writing
                        // through the indexer creates the slot when it is absent.
                        string userRoleKey = Role.ExtendUserRoleKey + counter.ToString("d2");
                        targetUser.ExtendedParameters[userRoleKey] = key;
                        counter++;
                    }
                    // The clearing and the new assignments go out in the same Update and Commit,
                    // so they are persisted together.
                    daoUserAccount.Update(targetUser, false);


                    session.Commit();
                }
                // This true is only the lambda's value for TryInvoke; the method itself returns
                // nothing.
                return true;
            });
        }

        /// <summary>
        /// サーバグループの拡張パラメータから、各権限のロールキーを取得する
        /// </summary>
        /// <param name="id">サーバグループID</param>
        public static Dictionary<UserAccountType, string> GetRoleOfServerGroup(Guid id)
        {
            // Returns exactly three entries, mapping SystemAdmin, Operator and User to the group's
            // RoleAdministrators, RoleOperators and RoleUsers keys. An entry holds "" where the
            // key is absent or was stored empty.
            return TryInvoke(() =>
            {
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("ServerGroupId must not be Guid.Empty", "id");
                }
                Dictionary<UserAccountType, string> dictionary = new Dictionary<UserAccountType, string>();

                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoProgEntry = session.GetDao<Dao.ServerGroup>();

                    var serverGroup = daoProgEntry.Read(id);
                    if (serverGroup == null) throw new ArgumentException("Server group not found.");

                    // A missing key is added as "" only on the loaded object, so the three lookups
                    // below cannot throw KeyNotFoundException. Neither Update nor Commit is
                    // called, so the additions are not written back.
                    if (!serverGroup.ExtendedParameters.ContainsKey(Role.RoleAdministrators))
                    {
                        //ロール管理者のロールキーが存在しない
                        serverGroup.ExtendedParameters.Add(Role.RoleAdministrators, "");

                    }
                    if (!serverGroup.ExtendedParameters.ContainsKey(Role.RoleOperators))
                    {
                        //ロール操作者のロールキーが存在しない
                        serverGroup.ExtendedParameters.Add(Role.RoleOperators, "");

                    }
                    if (!serverGroup.ExtendedParameters.ContainsKey(Role.RoleUsers))
                    {
                        //参照者のロールキーが存在しない
                        serverGroup.ExtendedParameters.Add(Role.RoleUsers, "");

                    }
                    dictionary.Add(UserAccountType.SystemAdmin, serverGroup.ExtendedParameters[Role.RoleAdministrators]);
                    dictionary.Add(UserAccountType.Operator, serverGroup.ExtendedParameters[Role.RoleOperators]);
                    dictionary.Add(UserAccountType.User, serverGroup.ExtendedParameters[Role.RoleUsers]);

                }
                return dictionary;
            }) as Dictionary<UserAccountType, string>;
        }

        /// <summary>
        /// サーバグループがロールに属するか判定する
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="session">トランザクションセッション</param>
        internal static bool IsInRole(Model.ServerGroup group, Transaction session)
        {
            // Decides access by the current thread principal, testing the marker roles from system
            // administrator downward. The first marker the principal holds decides, and later
            // branches are not considered. The user DAO is used only in the UserAdministrator
            // branch.
            var daoUser = session.GetDao<Dao.UserAccount>();

            //システム管理者
            if (System.Threading.Thread.CurrentPrincipal.IsInRole(Role.UserSystemAdministrator))
            {
                return true;
            }
            else
            {
                //ロール管理者
                if (System.Threading.Thread.CurrentPrincipal.IsInRole(Role.UserAdministrator))
                {
                    // A group with a missing or empty administrators key is open to every holder
                    // of the UserAdministrator marker.
                    if (!group.ExtendedParameters.ContainsKey(Role.RoleAdministrators)
                        || string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleAdministrators]))
                    {
                        return true;
                    }

                    // Only human accounts are scanned. If no human user has a slot equal to the
                    // group's administrators key, the loop ends and access is granted. At the
                    // first equal slot, whose value is that key, the result is whether the
                    // principal holds it. Example: group key "R1" and a user slot UsersRole02="R1"
                    // give true for a principal in "R1" and false otherwise.
                    var list = daoUser.Enumerate(UserType.Human);

                    foreach (UserAccount user in list)
                    {
                        for (int i = 1; i < ExtendUserRoleKeyMax + 1; i++)
                        {
                            string key = Role.ExtendUserRoleKey + i.ToString("d2", System.Globalization.CultureInfo.CurrentCulture);

                            if (user.ExtendedParameters.ContainsKey(key)
                                && user.ExtendedParameters[key].Equals(group.ExtendedParameters[Role.RoleAdministrators]))
                            {
                                if (System.Threading.Thread.CurrentPrincipal.IsInRole(user.ExtendedParameters[key].ToString()))
                                {
                                    return true;
                                }
                                
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    //ロール操作者
                    if (System.Threading.Thread.CurrentPrincipal.IsInRole(Role.UserOperator))
                    {
                        // For the operator marker, a missing or empty operators key grants access.
                        // Otherwise the principal must itself hold the group's operators role key,
                        // and no users are scanned.
                        if (!group.ExtendedParameters.ContainsKey(Role.RoleOperators)
                            || string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleOperators]))
                        {
                            return true;
                        }

                        if (System.Threading.Thread.CurrentPrincipal.IsInRole(group.ExtendedParameters[Role.RoleOperators]))
                        {
                            return true;
                        }
                        
                        return false;
                    }
                    else
                    {
                        //参照者
                        if (System.Threading.Thread.CurrentPrincipal.IsInRole(Role.UserObserver))
                        {
                            // For the observer marker, the same rule applies to the RoleUsers key.
                            if (!group.ExtendedParameters.ContainsKey(Role.RoleUsers)
                                || string.IsNullOrEmpty(group.ExtendedParameters[Role.RoleUsers]))
                            {
                                return true;
                            }

                            if (System.Threading.Thread.CurrentPrincipal.IsInRole(group.ExtendedParameters[Role.RoleUsers]))
                            {
                                return true;
                            }
                            
                            return false;

                        }
                        else
                        {
                            // A principal holding none of the four marker roles is denied every
                            // group.
                            return false;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 拡張パラメータに格納するために、指定された権限のサーバグループに指定されたロールキーを割り当てる
        /// </summary>
        /// <param name="id">サーバグループID</param>
        /// <param name="role">ロールキー</param>
        /// <param name="authority">権限</param>
        public static void SetRoleToServerGroup(Guid id, string role, UserAccountType authority)
        {
            // The indexer adds the key when it is absent and overwrites it otherwise, and the
            // value is not checked against other groups here. Storing "" takes the tier out of
            // GetRoleList and EnumerateRole, and IsInRole treats it as no restriction.
            TryInvoke(() =>
            {
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("ServerGroupId must not be Guid.Empty", "id");
                }

                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoProgEntry = session.GetDao<Dao.ServerGroup>();

                    var serverGroup = daoProgEntry.Read(id);
                    if (serverGroup == null) throw new ArgumentException("Server group not found.");

                    // SystemAdmin writes RoleAdministrators, Operator writes RoleOperators and
                    // User writes RoleUsers. None or any other value throws before Update, so
                    // nothing is written.
                    switch (authority)
                    {
                        //システム管理者
                        case UserAccountType.SystemAdmin:
                            serverGroup.ExtendedParameters[Role.RoleAdministrators] = role;
                            break;
                        //ロール管理者
                        case UserAccountType.Operator:
                            serverGroup.ExtendedParameters[Role.RoleOperators] = role;
                            break;
                        //参照者
                        case UserAccountType.User:
                            serverGroup.ExtendedParameters[Role.RoleUsers] = role;
                            break;
                        //なし
                        default:
                            throw new ArgumentException("authority");
                    }
                    daoProgEntry.Update(serverGroup, false);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// ロールとロールを持つサーバグループIDのディクショナリを取得する
        /// </summary>
        /// <returns><キー：ロール名、値：＜キー：サーバグループID、値：ユーザアカウント権限＞></returns>
        public static Dictionary<string, Dictionary<Guid, UserAccountType>> EnumerateRole()
        {
            //for Return values
            Dictionary<string, Dictionary<Guid, UserAccountType>> returnList = new Dictionary<string, Dictionary<Guid, UserAccountType>>();

            // Builds a map from role key to (group id → tier) for every non-empty tier key on
            // every top group. Example: G1{admin "R"} and G2{users "R"} give {"R": {G1:
            // SystemAdmin, G2: User}}.
            return TryInvoke(() =>
            {
                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoServerGroup = session.GetDao<Dao.ServerGroup>();
                    string roleKey;
                    foreach (var serverGroup in daoServerGroup.EnumerateTop())
                    {
                        roleKey = null;
                        //ロール管理者キーが存在
                        if (serverGroup.ExtendedParameters.TryGetValue(Role.RoleAdministrators, out roleKey)
                            && !string.IsNullOrEmpty(roleKey))
                        {
                            // The value read through the indexer is the same string TryGetValue
                            // just returned into roleKey.
                            returnList = AddRoleMap(returnList, serverGroup.ExtendedParameters[Role.RoleAdministrators], serverGroup.Identifier, UserAccountType.SystemAdmin);
                        }
                        //ロール操作者キーが存在
                        if (serverGroup.ExtendedParameters.TryGetValue(Role.RoleOperators, out roleKey)
                            && !string.IsNullOrEmpty(roleKey))
                        {
                            returnList = AddRoleMap(returnList, serverGroup.ExtendedParameters[Role.RoleOperators], serverGroup.Identifier, UserAccountType.Operator);
                        }
                        //参照者キーが存在
                        if (serverGroup.ExtendedParameters.TryGetValue(Role.RoleUsers, out roleKey)
                            && !string.IsNullOrEmpty(roleKey))
                        {
                            returnList = AddRoleMap(returnList, serverGroup.ExtendedParameters[Role.RoleUsers], serverGroup.Identifier, UserAccountType.User);
                        }
                    }
                }
                return returnList;
            }) as Dictionary<string, Dictionary<Guid, UserAccountType>>;
        }


        /// <summary>
        /// ロールとロールを持つサーバグループIDのディクショナリを取得する
        /// </summary>
        /// <param name="userAccountId">ユーザアカウントID</param>
        /// <returns><キー：ロール名、値：＜キー：サーバグループID、値：ユーザアカウント権限＞></returns>
        public static Dictionary<string, Dictionary<Guid, UserAccountType>> EnumerateRoleByUserAccountId(Guid userAccountId)
        {
            // With both checks off, the authority stays SystemAdmin, so all three tiers are
            // matched and no group is filtered by the current principal.
            return EnumerateRoleByUserAccountId(userAccountId, false, false);
        }



        /// <summary>
        /// ロールとロールを持つサーバグループIDのディクショナリを取得する(権限の下位互換機能付き)
        /// </summary>
        /// <param name="userAccountId">ユーザアカウントID</param>
        /// <param name="doCheckUserAccountType">
        ///  父グループでなく、ログインしたユーザの権限に一致しているか判定する
        /// </param>
        /// <param name="doCheckIsInRole">
        /// グループが属するロールにユーザが属しているか判定する
        /// </param>
        /// <returns><キー：ロール名、値：＜キー：サーバグループID、値：ユーザアカウント権限＞></returns>
        public static Dictionary<string, Dictionary<Guid, UserAccountType>> EnumerateRoleByUserAccountId(Guid userAccountId, bool doCheckUserAccountType, bool doCheckIsInRole)
        {
            //for Return values
            Dictionary<string, Dictionary<Guid, UserAccountType>> returnList = new Dictionary<string, Dictionary<Guid, UserAccountType>>();

            return TryInvoke(() =>
            {
                if (userAccountId == Guid.Empty)
                {
                    throw new ArgumentNullException("userAccountId must not be Guid.Empty", "userAccountId");
                }
                using (var session = Cmdb.Default.GetTransaction())
                {
                    //各DAO
                    var daoUserAccount = session.GetDao<Dao.UserAccount>();
                    var daoServerGroup = session.GetDao<Dao.ServerGroup>();

                    //ユーザの権限及びロールを取得
                    var targetUser = daoUserAccount.Read(userAccountId);
                    if (targetUser == null) throw new ArgumentException("User account not found.");

                    // Starting from SystemAdmin means every tier is collected unless
                    // doCheckUserAccountType narrows the set to the target user's stored
                    // Authority.
                    UserAccountType targetUserAuthority = UserAccountType.SystemAdmin;
                    if (doCheckUserAccountType)
                    {
                        //現在のログインユーザと同一権限か判定する場合は、選択ユーザの権限をセット
                        targetUserAuthority = targetUser.Authority;
                    }

                    // Slots from GetRoleOfUserAccount are never empty, so a group tier key of ""
                    // never matches the user's roles.
                    string[] roleArray = Role.GetRoleOfUserAccount(targetUser);

                    //サーバグループから拡張パラメータのRoleキーを取得し、Role配列内にあるかで判定する
                    //取得順にしないと同じロールに属するグループが1件しか登録されないため
                    Dictionary<Guid, string> admin = new Dictionary<Guid, string>();
                    // One dictionary per tier, keyed by group id. They are merged below in the
                    // order admin, operator, user, so inside each role the administrator groups
                    // come first.
                    Dictionary<Guid, string> oper = new Dictionary<Guid, string>();
                    Dictionary<Guid, string> user = new Dictionary<Guid, string>();

                    foreach (var targetGroup in daoServerGroup.EnumerateTop())
                    {
                        // The filter uses the calling thread's principal, not the user looked up
                        // by userAccountId, so the same arguments can give different results for
                        // different callers.
                        if (doCheckIsInRole && !IsInRole(targetGroup, session))
                        {
                            //所属ロールのuserまたはoperatorにユーザが含まれていない場合は、そのロールの取得を行わない
                            continue;
                        }

                        //参照者
                        if (targetGroup.ExtendedParameters.ContainsKey(Role.RoleUsers) &&
                            Array.IndexOf(roleArray, targetGroup.ExtendedParameters[Role.RoleUsers]) > -1)
                        {
                            user.Add(targetGroup.Identifier, targetGroup.ExtendedParameters[Role.RoleUsers]);                            
                        }

                        // The tiers nest. User authority gets only the users tier, Operator gets
                        // users and operators, and any other value (SystemAdmin, None) gets all
                        // three. Example: an Operator holding "R" sees group G{operators "R",
                        // admin "R"} only under the operators tier.
                        if (targetUserAuthority != UserAccountType.User)
                        {
                            //ロール操作者
                            if (targetGroup.ExtendedParameters.ContainsKey(Role.RoleOperators) &&
                                Array.IndexOf(roleArray, targetGroup.ExtendedParameters[Role.RoleOperators]) > -1)
                            {
                                oper.Add(targetGroup.Identifier, targetGroup.ExtendedParameters[Role.RoleOperators]);                                
                            }

                            if (targetUserAuthority != UserAccountType.Operator)
                            {
                                //ロール管理者
                                if (targetGroup.ExtendedParameters.ContainsKey(Role.RoleAdministrators) &&
                                    Array.IndexOf(roleArray, targetGroup.ExtendedParameters[Role.RoleAdministrators]) > -1)
                                {
                                    admin.Add(targetGroup.Identifier, targetGroup.ExtendedParameters[Role.RoleAdministrators]);                                    
                                }
                            }
                        }
                    }
                    // ロールキーからサーバグループの一覧を取得する
                    foreach (var info in admin)
                    {
                        // Each tier's matches are folded into returnList keyed by role, tagged
                        // with that tier.
                        returnList = AddRoleMap(returnList, info.Value, info.Key, UserAccountType.SystemAdmin);
                    }
                    foreach (var info in oper)
                    {
                        returnList = AddRoleMap(returnList, info.Value, info.Key, UserAccountType.Operator);
                    }
                    foreach (var info in user)
                    {
                        returnList = AddRoleMap(returnList, info.Value, info.Key, UserAccountType.User);
                    }


                    //ロール保持しているが、サーバグループ一覧にロールキーが存在しないキーを追加する
                    //（ロールの移動で単独で存在することは考えられる）
                    foreach (var role in roleArray)
                    {
                        // A role the user holds but no collected group carries is still listed,
                        // with null in place of an inner dictionary, so consumers must null-check
                        // the values. Example: slots ["R1","R9"], with only R1 on a group, give
                        // {"R1": {...}, "R9": null}. Groups removed by either check can leave
                        // their role null in the same way.
                        if (!returnList.ContainsKey(role))
                        {
                            returnList.Add(role, null);
                        }
                    }
                }
                return returnList;
            }) as Dictionary<string, Dictionary<Guid, UserAccountType>>;
        }


        /// <summary>
        /// Adds one (group id, tier) pair under roleKey, creating the inner dictionary on first
        /// use. The existing inner dictionary is changed in place, and the same outer instance it
        /// received is returned. A group id may appear once per role key: a second Add of the same
        /// group under the same role throws ArgumentException.
        /// </summary>
        private static Dictionary<string, Dictionary<Guid, UserAccountType>> AddRoleMap
            (Dictionary<string, Dictionary<Guid, UserAccountType>> returnList, string roleKey, Guid serverGroupId, UserAccountType authority)
        {
            Dictionary<Guid, UserAccountType> temp = new Dictionary<Guid, UserAccountType>();

            //すでにロールキーが登録されている状態
            if (returnList.ContainsKey(roleKey))
            {
                temp = returnList[roleKey];
                temp.Add(serverGroupId, authority);
                returnList[roleKey] = temp;
            }
            else
            {
                temp.Add(serverGroupId, authority);
                returnList.Add(roleKey, temp);
            }
            return returnList;
        }

        /// <summary>
        /// ユーザアカウントから指定したロールのキーを削除する。
        /// </summary>
        /// <param name="role">ロール</param>
        public static void DeleteRoleKeyFromUserAccount(string role)
        {
            // Blanks, on every human user, each slot whose value equals role by ordinal ==. Slots
            // are not compacted. Example: 01="A", 02="B" and deleting "A" leave 01="", 02="B",
            // which GetRoleOfUserAccount reads back as ["B"]. Server group tier keys holding the
            // role are not touched here.
            TryInvoke(() =>
            {
                if (string.IsNullOrEmpty(role))
                {
                    throw new ArgumentNullException("roleKey must not be Null or Empty.", "roleKey");
                }

                using (var session = Cmdb.Default.GetTransaction())
                {
                    var daoUserAccount = session.GetDao<Dao.UserAccount>();

                    // Only UserType.Human accounts are enumerated, so other account types keep
                    // their slots.
                    foreach (var targetUser in daoUserAccount.Enumerate(UserType.Human))
                    {
                        bool doUpdateParam = false;

                        for (int i = 1; i < (Role.ExtendUserRoleKeyMax + 1); i++)
                        {
                            string key = Role.ExtendUserRoleKey + i.ToString("d2");

                            // The non-empty test keeps a null or "" role slot from being
                            // rewritten, and the guard at the top already rejects an empty role.
                            if (targetUser.ExtendedParameters.ContainsKey(key)
                                && !string.IsNullOrEmpty(targetUser.ExtendedParameters[key])
                                && targetUser.ExtendedParameters[key] == role)
                            {
                                targetUser.ExtendedParameters[key] = "";
                                doUpdateParam = true;
                            }
                        }
                        //対象のロールをもつユーザアカウントだけを更新する
                        if(doUpdateParam)
                        {
                            // Only users with at least one blanked slot are updated. The single
                            // Commit after the loop persists all of them together, and an
                            // exception before it leaves nothing committed.
                            daoUserAccount.Update(targetUser);
                        }
                    }
                    session.Commit();
                }
                return true;
            });
        }


        #endregion

    }
}
