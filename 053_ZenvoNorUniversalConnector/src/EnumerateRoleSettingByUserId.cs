/*
 * Lists a user's role assignments as RoleSetting entries within one transaction, and throws
 * ArgumentException when the user id is unknown. Relations are read in full, narrowed for log-on
 * users whose Authority is not ADMIN, then kept only when they belong to the user and do not
 * target "vmsmanager". Each kept relation's role is read and localized, and relations whose role
 * is missing are skipped. The location is labeled from the target id: an empty id gives all
 * resources or all resources and system depending on the role's flags, and the system id gives
 * System. Any other id is resolved by SetTargetResource from the relation's type string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using cm = ZenvoNor.ConfigurationManagement;
using dao = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Role = ZenvoNor.Model.Role;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ユーザIDに該当するロールの情報を取得するクラス
    /// </summary>
    class EnumerateRoleSettingByUserId : OperationContract<IEnumerable<RoleSetting>>
    {
        /// <summary>
        /// Key into the base ParameterList, and also the argument name in the exception message.
        /// </summary>
        private const string UserIdKey = "userId";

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
        /// <param name="userId">識別子</param>
        /// <param name="culture">言語情報</param>
        public EnumerateRoleSettingByUserId(Guid userId, string culture)
        {
            // Stored boxed; InvokeImpl unboxes it with a cast to Guid.
            this.ParameterList[UserIdKey] = userId;
            this.culture = culture;
        }

        /// <summary>
        /// APIのメソッドを起動する
        /// </summary>
        /// <returns>取得したロールのリスト</returns>
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            Guid userId = (Guid)this.ParameterList[UserIdKey];

            List<RoleSetting> settingList = new List<RoleSetting>();

            using (cm::Transaction session = cm::Cmdb.Default.GetTransaction())
            {
                dao::UserAccount userAccountDao = session.GetDao<dao::UserAccount>();
                dao::RoleRelation roleRelationDao = session.GetDao<dao::RoleRelation>();
                dao::Role roleDao = session.GetDao<dao::Role>();

                UserAccount user = userAccountDao.Read(userId);
                if (user == null)
                {
                    // Unlike the role id listing, an unknown id throws instead of returning an
                    // empty list.
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, UserIdKey));
                }

                // Every relation is read and filtered here by user, so the cost grows with all
                // relations, not with this user's. Other callers than admins get only the ones
                // RoleUtility lets them list, as in the role id listing.
                List<RoleRelation> relations = new List<RoleRelation>(roleRelationDao.Enumerate());
                UserAccount logOnUser = UserManagement.GetLogOnUser();
                if (logOnUser.Authority != UserAccountType.ADMIN)
                {
                    relations = RoleUtility.GetListableRoleRelationList(session, relations, logOnUser);
                }
                foreach (RoleRelation relation in relations)
                {
                    // Created before the filters, so a skipped relation just discards it.
                    RoleSetting setting = new RoleSetting();

                    if (relation.UserAccountId != userId || relation.TargetType == "vmsmanager")
                    {
                        // Vmsマネージャ権限は該当なし。
                        continue;
                    }

                    // Each kept entry shares the same user object read above.
                    setting.User = user;

                    Role role = roleDao.Read(relation.RoleId);
                    if (role == null)
                    {
                        // A missing role drops the relation entirely, so no entry without a role
                        // is returned.
                        continue;
                    }

                    RoleUtility.GetRoleCultureInfo(new List<Role>() { role }, this.culture);

                    setting.Role = role;

                    // Defaults to the relation's target id. For a manager, SetTargetResource may
                    // replace it.
                    setting.LocationId = relation.TargetResourceId;

                    if (relation.TargetResourceId == Guid.Empty)
                    {
                        // RESOURCE_ADMIN is tested before ADMIN, so a role with both is labeled
                        // AllResource. A role with neither flag leaves Location unset.
                        if ((setting.Role.RoleType & RoleType.RESOURCE_ADMIN) == RoleType.RESOURCE_ADMIN)
                        {
                            setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
                        }
                        else if ((setting.Role.RoleType & RoleType.ADMIN) == RoleType.ADMIN)
                        {
                            setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
                        }
                    }
                    else if (relation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID)
                    {
                        setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.System);
                    }
                    else
                    {
                        // Computed only for named resources, where it decides whether LocationType
                        // is set.
                        bool isLicenseWrite = (role.RoleType & RoleType.DMS_WRITE) == RoleType.DMS_WRITE;
                        SetTargetResource(session, relation.TargetResourceId, relation.TargetType, setting, isLicenseWrite);
                    }

                    // Copied for every kept relation, whichever location branch ran.
                    setting.IsTakeOver = relation.IsTakeOverRole;
                    settingList.Add(setting);

                }
            }

            return settingList;
        }

        /// <summary>
        /// 設定情報に対象のリソース情報を設定する
        /// </summary>
        /// <param name="session">データアクセスオブジェクト</param>
        /// <param name="resourceId">取得対象の識別子</param>
        /// <param name="resourceType">取得対象の種別</param>
        /// <param name="setting">設定情報</param>
        /// <param name="isLicenseWrite">ライセンスライート権限の有無。  true；対象付き　false； 対象無し。</param>
        private void SetTargetResource(cm::Transaction session, Guid resourceId, string resourceType, RoleSetting setting, bool isLicenseWrite)
        {
            // Used only by the manager case.
            string targetName = string.Empty;
            // Converts the relation's type string through RoleUtility.GetTargetElementType, so a
            // string it does not recognize lands in the Unknown branch.
            ElementType type = RoleUtility.GetTargetElementType(resourceType);

            // InvokeImpl never passes an empty or system id here, so from that caller an Unknown
            // type leaves Location unset.
            if (type == ElementType.Unknown)
            {
                if (resourceId == Guid.Empty)
                {
                    setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
                }
                else if (resourceId == RoleUtility.TARGET_SYSTEM_ID)
                {
                    setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.System);
                }
            }

            // Only four element types are handled; any other type leaves the setting's location
            // fields untouched.
            switch (type)
            {
                case ElementType.ServerGroup:
                    dao::ServerGroup sgDao = session.GetDao<dao::ServerGroup>();
                    ServerGroup serverGroup = sgDao.Read(resourceId);
                    if (isLicenseWrite== false)
                    {
                        // LicenseWrite権限の場合、権限対象のタイプは不要
                        setting.LocationType = ElementType.ServerGroup;
                    }
                    // Set even when the server group is missing, leaving Location empty.
                    setting.LocationViewType = ViewType.SERVER;
                    if (serverGroup != null)
                    {
                        setting.Location = serverGroup.Name;
                    }
                    break;
                case ElementType.PhysicalGroup:
                    dao::PhysicalGroup pgDao = session.GetDao<dao::PhysicalGroup>();
                    PhysicalGroup physicalGroup = pgDao.Read(resourceId);
                    if (physicalGroup != null)
                    {
                        setting.Location = physicalGroup.Name;
                        if (isLicenseWrite == false)
                        {
                            // LicenseWrite権限の場合、権限対象のタイプは不要
                            setting.LocationType = ElementType.PhysicalGroup;
                        }
                        // Any physical group type other than Network maps to PHYSICAL_STORAGE.
                        setting.LocationViewType = physicalGroup.Type == PhysicalGroupType.Network ? ViewType.PHYSICAL_NETWORK : ViewType.PHYSICAL_STORAGE;
                    }
                    break;
                case ElementType.Manager:
                    dao::Manager managerDao = session.GetDao<dao::Manager>();
                    Manager manager = managerDao.Read(resourceId);
                    if (isLicenseWrite == false)
                    {
                        // LicenseWrite権限の場合、権限対象のタイプは不要
                        setting.LocationType = ElementType.Manager;
                    }
                    setting.LocationViewType = ViewType.MANAGER;
                    if (manager != null)
                    {
                        targetName = ManagerUtility.GetManagerNameInternal(manager);
                        setting.Location = targetName;
                        // Replaces the relation's target id with the manager's installed machine
                        // id.
                        setting.LocationId = manager.InstalledMachineId;
                    }
                    else
                    {
                        // If no manager has this id, the id is tried as a machine, and the
                        // machine's own id and name are used.
                        dao::Machine machineDao = session.GetDao<dao::Machine>();
                        Machine machine = machineDao.Read(resourceId);
                        if (machine != null)
                        {
                            setting.Location = machine.Name;
                            setting.LocationId = machine.Identifier;
                        }
                    }
                    break;
                // Machines get only a name: LocationType and LocationViewType stay unset, and
                // LocationId keeps the relation's id.
                case ElementType.Machine:
                    dao::Machine serverDao = session.GetDao<dao::Machine>();
                    Machine server = serverDao.Read(resourceId);
                    if (server != null)
                    {
                        setting.Location = server.Name;
                    }
                
                    break;
            }
        }
    }
}
