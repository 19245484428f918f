/*
 * Lists the roles available to one user account, each wrapped in a RoleSetting that also carries
 * the user, a location label and a location ID. InvokeImpl reads the account in a transaction. On
 * the same session, GetRoleSettings takes RoleUtility.GetAvailableRoleList, reads each entry again
 * by identifier through the role DAO, applies the culture and fills in the setting. GetLocation
 * maps RoleType flags to a resource string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateAvailableRoleSettingByUserId : OperationContract<IEnumerable<RoleSetting>>
    {
        /// <summary>
        /// The constructor and InvokeImpl share this key for the user ID in ParameterList.
        /// </summary>
        private const string KEY_USERID = "userId";

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        /// <summary>
        /// Despite the constant-style name, this holds the constructor's culture; the constructor
        /// always overwrites the 'ja' initializer.
        /// </summary>
        string CULTURE = "ja";
        /// <summary>
        /// 指定したユーザアカウントを接続可能なロール情報の組み合わせを取得する
        /// </summary>
        /// <param name="userId">適用したいユーザーのユーザーID。</param>
        /// <param name="culture">ロール、ポリシーの名称変換用。</param>
        public EnumerateAvailableRoleSettingByUserId(Guid userId, string culture)
        {
            ParameterList[KEY_USERID] = userId;
            this.CULTURE = culture;
        }

        /// <summary>
        /// 指定したユーザアカウントを接続可能なロール情報の組み合わせを取得する
        /// </summary>
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            Guid userId = (Guid)ParameterList[KEY_USERID];
            List<RoleSetting> roleSettingList = new System.Collections.Generic.List<RoleSetting>();

            // CMDB
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Model.UserAccount user = RoleUtility.GetUserAccount(session, userId);
                roleSettingList = GetRoleSettings(session, user);
            }

            return roleSettingList;
        }

        /// <summary>
        /// 指定した引数に応じて、ロール情報とユーザアカウントを組み合わせる
        /// </summary>
        private List<RoleSetting> GetRoleSettings(Transaction session,  UserAccount user)
        {
            List<Model.Role> allRoles = RoleUtility.GetAvailableRoleList(session, user);

            var roleDao = session.GetDao<Dao.Role>();

            List<RoleSetting> roleSettings = new System.Collections.Generic.List<RoleSetting>();
            foreach (Model.Role mRole in allRoles)
            {
                // DBからRoleBaseオブジェクトではなくRoleオブジェクトを取得
                Model.Role role = roleDao.Read(mRole.Identifier);
                // Entries that the DAO can no longer read are skipped, so the result can be
                // shorter than the available role list.
                if (null != role)
                {
                    // ロール情報を元にWebAPIが返却する クラスを作成
                    RoleSetting roleSettingDetail = new RoleSetting();
                    // Starts as Guid.Empty and is switched to TARGET_SYSTEM_ID below only for
                    // implicit roles. IsTakeOver is always true in this operation.
                    roleSettingDetail.LocationId = System.Guid.Empty;
                    roleSettingDetail.IsTakeOver = true;
                    roleSettingDetail.User = user;

                    //言語対応
                    RoleUtility.GetRoleCultureInfo(new List<Model.Role> { role }, this.CULTURE);
                    roleSettingDetail.Role = role;
                    roleSettingDetail.Location = GetLocation(roleSettingDetail.Role.RoleType);
                    // This bit test is true whenever the Implicit flag is set, whatever other
                    // flags the RoleType carries.
                    if ((RoleType.Implicit == (RoleType.Implicit & roleSettingDetail.Role.RoleType)))
                    {
                        roleSettingDetail.LocationId = RoleUtility.TARGET_SYSTEM_ID;
                    }
                    roleSettings.Add(roleSettingDetail);
                }
            }
            return roleSettings;
        }

        /// <summary>
        /// GetLocationメソッドの実処理
        /// ロールの主体指定にて、文字列名を取得する
        /// </summary>
        /// <param name="roleType">主体指定</param>
        private string GetLocation(RoleType roleType)
        {
            // The flags are tested in the order Element, then System. For example, Element|System
            // yields AllResource and System alone yields AllResourceAndSystem.
            if (RoleType.Element == (roleType & RoleType.Element))
            {
                return string.Format(CultureInfo.CurrentCulture, ZenvoNor.UniversalConnector.Resource.AllResource);
            }
            else if (RoleType.System == (roleType & RoleType.System))
            {
                return string.Format(CultureInfo.CurrentCulture, ZenvoNor.UniversalConnector.Resource.AllResourceAndSystem);
            }
            else
            {
                // A type with neither flag, including one with no flags at all, falls back to the
                // System label.
                return string.Format(CultureInfo.CurrentCulture, ZenvoNor.UniversalConnector.Resource.System);
            }
        }
    }
}
