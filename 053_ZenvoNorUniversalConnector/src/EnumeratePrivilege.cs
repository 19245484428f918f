/*
 * Builds a map from each candidate privilege to whether a role holds it, inside one
 * configuration-management transaction. The role is named either by identifier or by a role type,
 * and a role found by identifier replaces the type with its stored one. An admin flag in the type
 * picks a root privilege by keyword, and the candidates are that root plus every descendant found
 * by matching parent ids; with no admin flag, every privilege is a candidate. The candidates go
 * through RoleUtility.GetPrivilegeCultureInfo for the culture, and each is marked true when its
 * identifier is among the role's own privileges.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

using cm = ZenvoNor.ConfigurationManagement;
using dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ロールの情報を取得するAPIのクラス
    /// </summary>
    class EnumeratePrivilege : OperationContract<Dictionary<Privilege, bool>>
    {
        /// <summary>
        /// サービスを実行できるアカウントのアカウント種別
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OPERATION; }
        }

        /// <summary>
        /// Returned by Name; only the constructors set it.
        /// </summary>
        private string apiName = string.Empty;

        /// <summary>
        /// オペレーション名
        /// </summary>
        protected override string Name
        {
            get { return apiName; }
        }

        /// <summary>
        /// Stays Guid.Empty under the RoleType constructor, so the lookup in InvokeImpl then falls
        /// through to the given type. Under the Guid constructor, type keeps its default until a
        /// role is read, and isSpecifiedRoleType tells the two constructors apart.
        /// </summary>
        private Guid roleId = Guid.Empty;
        private RoleType type;
        private string culture = "ja";
        private bool isSpecifiedRoleType = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="roleId">取得対象の識別子</param>
        /// <param name="culture">言語情報</param>
        /// <param name="apiName">APIの名称</param>
        public EnumeratePrivilege(Guid roleId, string culture, string apiName)
        {
            this.roleId = roleId;
            this.culture = culture;
            this.apiName = apiName;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">ロールの区分</param>
        /// <param name="culture">言語情報</param>
        /// <param name="apiName">APIの名称</param>
        public EnumeratePrivilege(RoleType type, string culture, string apiName)
        {
            this.type = type;
            this.culture = culture;
            this.apiName = apiName;
            // Only this constructor sets the flag, so the early empty return for ACCESS_NO_LIMIT
            // applies only to a type given directly.
            this.isSpecifiedRoleType = true;
        }

        /// <summary>
        /// APIのメソッドを起動
        /// </summary>
        /// <returns>取得した権限のリスト</returns>
        protected override Dictionary<Privilege, bool> InvokeImpl()
        {
            Dictionary<Privilege, bool> result = new Dictionary<Privilege, bool>();

            using (cm::Transaction session = cm::Cmdb.Default.GetTransaction())
            {
                dao::Role roleDao = session.GetDao<dao::Role>();
                dao::Privilege privilegeDao = session.GetDao<dao::Privilege>();

                // 指定されたロールが所持する権限を取得
                List<Guid> idList = new List<Guid>();
                // If no role is found, an empty map is returned only when a non-empty id was
                // given. An empty id continues and filters by the constructor's type.
                var role = roleDao.Read(this.roleId);
                if (role != null)
                {
                    foreach (Privilege privilege in privilegeDao.Enumerate(role))
                    {
                        idList.Add(privilege.Identifier);
                    }
                    // The stored type wins over any field value, so a role found by id decides the
                    // keyword chosen below.
                    this.type = role.RoleType;
                }
                else if (this.roleId != Guid.Empty)
                {
                    // An id that names no role gives an empty map rather than an exception.
                    return result;
                }

                // 取得対象の権限例外
                string exceptKeyword = string.Empty;
                // The flags are tested in the order SYSTEM_ADMIN, RESOURCE_ADMIN, ADMIN, and the
                // first match wins. For example, a type carrying both SYSTEM_ADMIN and ADMIN uses
                // "allsystempermission".
                if ((this.type & RoleType.SYSTEM_ADMIN) == RoleType.SYSTEM_ADMIN)
                {
                    exceptKeyword = "allsystempermission";
                }
                else if ((this.type & RoleType.RESOURCE_ADMIN) == RoleType.RESOURCE_ADMIN)
                {
                    exceptKeyword = "allresourcepermission";
                }
                else if ((this.type & RoleType.ADMIN) == RoleType.ADMIN)
                {
                    exceptKeyword = "allpermission";
                }
                else if (this.type == RoleType.ACCESS_NO_LIMIT && this.isSpecifiedRoleType == true)
                {
                    // ロールの種別に、全権限グループ以外が存在する場合は、空のリストを返却
                    return result;
                }

                // Enumerated once and reused for both the root lookup and the recursive child
                // search.
                List<Privilege> allList = new List<Privilege>(privilegeDao.Enumerate());
                List<Privilege> targetList = new List<Privilege>();

                // The keyword is empty when no admin flag matched. This includes a role read by id
                // whose type is ACCESS_NO_LIMIT, because that early return needs
                // isSpecifiedRoleType.
                if (exceptKeyword != string.Empty)
                {
                    // 全リソース、全システム管理者の場合

                    // ルート権限を取得
                    Privilege parent = null;

                    foreach (Privilege privilege in allList)
                    {
                        // Both sides are lowered, so the match ignores case, and the first
                        // matching privilege becomes the root.
                        if (privilege.Keyword.ToLower() == exceptKeyword.ToLower())
                        {
                            parent = privilege;
                            break;
                        }
                    }

                    // If the root keyword is not among the stored privileges, the map is empty.
                    if (parent == null)
                    {
                        return result;
                    }

                    // This changes the root object itself, so the returned root always has an
                    // empty parent id.
                    parent.ParentId = Guid.Empty;
                    // The root goes in first, and its descendants follow in depth-first order.
                    targetList.Add(parent);

                    // 子権限を取得
                    GeneratePrivilegeList(allList, targetList, parent);
                }
                else
                {
                    // 上記以外場合
                    targetList = allList;
                }

                // Culture handling happens before the map is built, so it applies to the same
                // objects that become keys.
                RoleUtility.GetPrivilegeCultureInfo(targetList, this.culture);

                foreach (Privilege privilege in targetList)
                {
                    // Privileges the role holds outside targetList do not appear in the result,
                    // even as true.
                    if (idList.Contains(privilege.Identifier))
                    {
                        result.Add(privilege, true);
                    }
                    else
                    {
                        result.Add(privilege, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 子権限を再起的に取得する
        /// </summary>
        /// <param name="allList">全権限リスト</param>
        /// <param name="targetList">対象権限リスト</param>
        /// <param name="parent">親権限</param>
        private void GeneratePrivilegeList(List<Privilege> allList, List<Privilege> targetList, Privilege parent)
        {
            // Depth-first: each child is added and its own subtree follows before the next
            // sibling. With allList in the order A(parent R), B(parent R), C(parent A), the root R
            // yields R, A, C, B.
            foreach (Privilege privilege in allList)
            {
                if (parent.Identifier == privilege.ParentId)
                {
                    targetList.Add(privilege);
                    GeneratePrivilegeList(allList, targetList, privilege);
                }
            }
        }
    }
}
