/*
 * Lists the assignments of one role as RoleSetting entries within one transaction. The role's
 * relations are read, and those targeting "vmsmanager" or carrying another RoleId are dropped. For
 * a log-on user whose Authority is not ADMIN, the list is narrowed by
 * RoleUtility.GetListableRoleRelationList. Each remaining relation is then built by
 * RoleUtility.ConstructRoleSetting, and null results are skipped.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using cm = ZenvoNor.ConfigurationManagement;
using dao = ZenvoNor.ConfigurationManagement.Dao;
using Role = ZenvoNor.Model.Role;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ロールIDに該当するロールの情報を取得するクラス
    /// </summary>
    class EnumerateRoleSettingByRoleId : OperationContract<IEnumerable<RoleSetting>>
    {
        /// <summary>
        /// Key into the base ParameterList, written by the constructor and read back in InvokeImpl.
        /// </summary>
        private const string KEY_ROLE = "roleId";

        /// <summary>
        /// サービスを実行できるアカウントのアカウント種別
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OPERATION; }
        }

        private string culture = "ja";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="roleId">識別子</param>
        /// <param name="culture">言語情報</param>
        public EnumerateRoleSettingByRoleId(Guid roleId, string culture)
        {
            // Stored boxed; InvokeImpl unboxes it with a cast to Guid.
            this.ParameterList[KEY_ROLE] = roleId;
            this.culture = culture;
        }

        /// <summary>
        /// APIのメソッドを起動する
        /// </summary>
        /// <returns>取得したロールのリスト</returns>
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            Guid roleId = (Guid)this.ParameterList[KEY_ROLE];
            List<RoleSetting> roleSettingList;

            using (cm::Transaction session = cm::Cmdb.Default.GetTransaction())
            {
                List<RoleRelation> roleRelationList = GetRoleRelationList(session, roleId);

                UserAccount logOnUser = UserManagement.GetLogOnUser();
                // ADMIN log-on users get every relation of the role with no further filtering.
                if (logOnUser.Authority != UserAccountType.ADMIN)
                {
                    // ログインユーザの権限状態によって、取得する場合
                    roleRelationList = RoleUtility.GetListableRoleRelationList(session, roleRelationList, logOnUser);
                }

                // Building the settings stays inside the using block because it reads through the
                // same session.
                roleSettingList = ConstructRoleSettingList(session, roleRelationList);
            }

            return roleSettingList;
        }

        /// <summary>
        /// ロール関連付け情報の取得を行う
        /// </summary>
        /// <param name="session">データアクセスオブジェクト</param>
        /// <param name="roleId">取得対象の識別子</param>
        /// <returns>ロール情報のリスト</returns>
        private List<RoleRelation> GetRoleRelationList(cm::Transaction session, Guid roleId)
        {
            List<RoleRelation> result = new List<RoleRelation>();

            dao::RoleRelation roleRelationDao = session.GetDao<dao::RoleRelation>();
            // An unknown role id gives an empty list rather than an exception.
            Role role = session.GetDao<dao::Role>().Read(roleId);
            if (role == null)
            {
                return result;
            }

            foreach (RoleRelation roleRelation in roleRelationDao.Enumerate(role))
            {
                if (roleRelation.TargetType == "vmsmanager")
                {
                    // Vmsマネージャ権限は該当なし。
                    continue;
                }

                // Even though the relations were enumerated by role, only those whose RoleId
                // equals the requested id are kept.
                if (roleRelation.RoleId == roleId)
                {
                    result.Add(roleRelation);
                }
            }

            return result;
        }

        /// <summary>
        /// ロール設定情報のリストを構成する
        /// </summary>
        /// <param name="session">データアクセスセッション</param>
        /// <param name="roleRelationList">ロール設定情報</param>
        /// <returns>ロール設定情報のリスト</returns>
        private List<RoleSetting> ConstructRoleSettingList(cm::Transaction session, List<RoleRelation> roleRelationList)
        {
            List<RoleSetting> resultList = new List<RoleSetting>();

            foreach (RoleRelation relation in roleRelationList)
            {
                RoleSetting setting = RoleUtility.ConstructRoleSetting(session, relation, culture);
                // Relations for which no setting could be built are left out, so the result can be
                // shorter than the relation list.
                if (setting != null)
                {
                    resultList.Add(setting);
                }
            }

            return resultList;
        }
    }
}
