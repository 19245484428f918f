/*
 * Lists roles in one of four modes picked by the constructor: all roles, the roles offered at
 * initial user setup, the roles a given user holds, or the roles sharing admin flags with a given
 * type. ValidateParameter only records a failure flag, and InvokeImpl returns an empty list when
 * that flag is false, so the check takes effect only if validation runs first. Each mode reads
 * through one transaction. The resulting list goes through RoleUtility.GetRoleCultureInfo and is
 * then sorted with RoleCompare. The permission overrides report that a role check is needed,
 * against the system target id, under the class name as the privilege keyword.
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
    class EnumerateRole : OperationContract<IEnumerable<Role>>
    {
        /// <summary>
        /// Starts true, so InvokeImpl goes ahead if ValidateParameter has not cleared it.
        /// </summary>
        private bool isSuccessValidateParameter = true;

        /// <summary>
        /// サービスを実行できるアカウントのアカウント種別
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OPERATION; }
        }

        private string apiName = string.Empty;

        /// <summary>
        /// オペレーション名
        /// </summary>
        protected override string Name
        {
            get { return apiName; }
        }

        /// <summary>
        /// In the defaults, type ACCESS_NO_LIMIT and an empty userId both mean "not given". The
        /// mode branches in InvokeImpl rely on this.
        /// </summary>
        private bool isInit = false;
        private Guid userId = Guid.Empty;
        private RoleType type = RoleType.ACCESS_NO_LIMIT;
        private string culture = "ja";
        private bool isAllEnumerate = false;
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// 操作対象のリソース識別子
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // Returns a new one-element list holding RoleUtility.TARGET_SYSTEM_ID on every call.
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        /// <summary>
        /// 権限キーワード
        /// </summary>
        protected override string PrivilegeKeyword
        {
            // Uses the runtime type name, so a derived class would report its own name.
            get { return GetType().Name;  }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="culture">言語情報</param>
        public EnumerateRole(string culture)
        {
            this.culture = culture;
            // Only this constructor derives the operation name from the class. The others take the
            // caller's apiName.
            this.apiName = GetType().Name;
            // Only this constructor sets the flag, and the flag makes ValidateParameter skip its
            // check.
            this.isAllEnumerate = true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userId">取得対象のユーザ識別子</param>
        /// <param name="culture">言語情報</param>
        /// <param name="apiName">APIの名称</param>
        public EnumerateRole(Guid userId, string culture, string apiName)
        {
            this.userId = userId;
            this.culture = culture;
            this.apiName = apiName;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isInit">初期セットアップ時か否か</param>
        /// <param name="culture">言語情報</param>
        /// <param name="apiName">APIの名称</param>
        public EnumerateRole(bool isInit, string culture, string apiName)
        {
            // If isInit is false, type and userId stay at their defaults, so validation fails and
            // InvokeImpl returns an empty list.
            this.isInit = isInit;
            this.culture = culture;
            this.apiName = apiName;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">ロールの情報</param>
        /// <param name="culture">言語情報</param>
        /// <param name="apiName">APIの名称</param>
        public EnumerateRole(RoleType type, string culture, string apiName)
        {
            // Passing ACCESS_NO_LIMIT here also fails validation, because userId stays empty.
            this.type = type;
            this.culture = culture;
            this.apiName = apiName;
        }

        /// <summary>
        /// パラメータの妥当性を検証する
        /// </summary>
        protected override void ValidateParameter()
        {
            // 全件取得の場合は、検査しない。
            if (this.isAllEnumerate)
            {
                // The culture-only constructor also leaves type and userId at their defaults.
                // Returning early keeps that case valid, and it reaches the final "all roles"
                // branch.
                return;
            }
            else if (this.isInit == false && this.type == RoleType.ACCESS_NO_LIMIT && this.userId == Guid.Empty)
            {
                // 初期セットアップ時でない場合、かつ
                // ロールの区分がなく、かつ
                // ユーザIDがない場合
                this.isSuccessValidateParameter = false;
            }
        }

        /// <summary>
        /// APIのメソッドを起動
        /// </summary>
        /// <returns>取得したロールのリスト</returns>
        protected override IEnumerable<Role> InvokeImpl()
        {
            List<Role> roleSettingList = new List<Role>();

            // Nothing is localized or sorted on this path.
            if (this.isSuccessValidateParameter == false)
            {
                // 初期セットアップ時でない場合、かつ
                // ロールの区分がなく、かつ
                // ユーザIDがない場合、
                // 空のリストを返す。
                return roleSettingList;
            }

            // Read before the transaction opens; only the initial-setup branch uses it.
            UserAccount logOnUser = UserManagement.GetLogOnUser();

            using (cm::Transaction session = cm::Cmdb.Default.GetTransaction())
            {
                dao::UserAccount userDao = session.GetDao<dao::UserAccount>();
                dao::Role roleDao = session.GetDao<dao::Role>();

                // Branch priority is isInit, then userId, then type, then all roles. A case that
                // satisfies several conditions takes the first.
                if (this.isInit == true)
                {
                    // 新規ユーザ登録時のロールリスト取得の場合
                    foreach (Role role in roleDao.Enumerate())
                    {
                        // A log-on user whose Authority is not ADMIN never sees a role carrying
                        // the ADMIN flag.
                        if (logOnUser.Authority != UserAccountType.ADMIN && 
                            (role.RoleType & RoleType.ADMIN) == RoleType.ADMIN)
                        {
                            // 管理者以外の場合　かつ 全権限グループは除く。
                            continue;
                        }
                        // For an ADMIN log-on user, this keeps every role with ADMIN or
                        // SYSTEM_ADMIN. For other users, only SYSTEM_ADMIN roles without ADMIN
                        // remain.
                        if ((role.RoleType & RoleType.ADMIN) == RoleType.ADMIN ||
                            (role.RoleType & RoleType.SYSTEM_ADMIN) == RoleType.SYSTEM_ADMIN)
                        {
                            // 全権限、システム管理者の場合のみ。
                            // まとめて一つのリストを構成する。
                            // リソース管理者は除かれる。
                            roleSettingList.Add(role);
                        }
                    }
                }
                else if (this.userId != Guid.Empty)
                {
                    // 指定ユーザが所有するロールリストの場合
                    UserAccount user = userDao.Read(this.userId);
                    // An unknown user yields an empty list, not an exception.
                    if (user != null)
                    {
                        roleSettingList.AddRange(roleDao.Enumerate(user));
                    }
                }
                else if (this.type != RoleType.ACCESS_NO_LIMIT)
                {
                    // 指定ユーザがすべてを管理できるかを確認。

                    // ロールの区分を再生成
                    RoleType roleType = RoleType.ACCESS_NO_LIMIT;
                    // Only the three admin flags are copied, so any other flags in the requested
                    // type are dropped. For example, a type with only DMS_WRITE leaves roleType at
                    // its start value, and the next check returns an empty list.
                    if ((this.type & RoleType.ADMIN) == RoleType.ADMIN)
                    {
                        roleType |= RoleType.ADMIN;
                    }
                    if ((this.type & RoleType.RESOURCE_ADMIN) == RoleType.RESOURCE_ADMIN)
                    {
                        roleType |= RoleType.RESOURCE_ADMIN;
                    }
                    if ((this.type & RoleType.SYSTEM_ADMIN) == RoleType.SYSTEM_ADMIN)
                    {
                        roleType |= RoleType.SYSTEM_ADMIN;
                    }

                    if (roleType == RoleType.ACCESS_NO_LIMIT)
                    {
                        // 権限がない
                        return roleSettingList;
                    }

                    foreach (Role role in roleDao.Enumerate())
                    {
                        // A role matches when it shares at least one kept flag. For example, with
                        // ADMIN|SYSTEM_ADMIN requested, a role carrying only SYSTEM_ADMIN is
                        // included.
                        if ((role.RoleType & roleType) > 0)
                        {
                            // 更新対象の区分を含む。
                            roleSettingList.Add(role);
                        }
                    }
                }
                else
                {
                    // 全件取得の場合
                    roleSettingList.AddRange(roleDao.Enumerate());
                }

                // Runs for every branch that reaches here, including empty lists, before the
                // RoleCompare sort.
                RoleUtility.GetRoleCultureInfo(roleSettingList, this.culture);

                roleSettingList.Sort(new RoleCompare());
            }

            return roleSettingList;
        }
    }
}
