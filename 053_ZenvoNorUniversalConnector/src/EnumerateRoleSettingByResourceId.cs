/*
 * Lists the role assignments that apply to one resource as RoleSetting entries holding role, user
 * and location. The candidate users are those returned by UserManagement.GetUnderUserIdList plus
 * every group account. Their relations are grouped by resource, then narrowed by
 * RoleUtility.GetAvailableRoleRelationList for the requested id and type. Each surviving relation
 * is converted in the same transaction, and its location is labeled as this resource, as all
 * resources and system, or by the name of a server group, physical group or manager.
 * ValidateParameter rejects an Unknown resource type before any reading.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using cm = ZenvoNor.ConfigurationManagement;
using dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Role = ZenvoNor.Model.Role;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using System.Globalization;

    /// <summary>
    /// リソースIDに該当するロールの情報を取得するクラス
    /// </summary>
    class EnumerateRoleSettingByResourceId : OperationContract<IEnumerable<RoleSetting>>
    {
        /// <summary>
        /// Key into the base ParameterList: the constructor stores the id under it and InvokeImpl
        /// reads it back.
        /// </summary>
        private const string ResourceIdKey = "resourceId";
        /// <summary>
        /// Must not be Unknown; ValidateParameter throws otherwise.
        /// </summary>
        private ElementType resourceType;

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
        /// <param name="resourceId">識別子</param>
        /// <param name="resourceType">リソースの種別</param>
        /// <param name="culture">言語情報</param>
        public EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture)
        {
            // The Guid is stored boxed; InvokeImpl unboxes it with a cast to Guid.
            this.ParameterList[ResourceIdKey] = resourceId;
            this.resourceType = resourceType;
            this.culture = culture;
        }

        /// <summary>
        /// パラメータの妥当性を検証する
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base checks run first, then the type check.
            base.ValidateParameter();

            // リソース種別が指定されていない場合は例外処理
            if (this.resourceType == ElementType.Unknown)
            {
                // The message is formatted with the literal "ResourceType" as its argument.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "ResourceType"));
            }
        }

        /// <summary>
        /// APIのメソッドを起動する
        /// </summary>
        /// <returns>取得したロールのリスト</returns>
        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            Guid resourceId = (Guid)this.ParameterList[ResourceIdKey];

            List<RoleSetting> settingList = new List<RoleSetting>();

            settingList = GetRoleSettingList(resourceId, this.resourceType);

            return settingList;
        }

        /// <summary>
        /// ロール設定情報に変換する
        /// </summary>
        /// <param name="session">データアクセスセッション</param>
        /// <param name="relation">ロール関連付け情報</param>
        /// <returns>ロール設定情報</returns>
        private RoleSetting ConvertRoleSetting(cm::Transaction session, RoleRelation relation,
            ElementType type, bool isThisResource)
        {
            // Both DAOs come from the caller's session, so all reads share the transaction opened
            // in GetRoleSettingList.
            dao::Role roleDao = session.GetDao<dao::Role>();
            dao::UserAccount userDao = session.GetDao<dao::UserAccount>();
            RoleSetting setting = new RoleSetting();

            Role role = roleDao.Read(relation.RoleId);
            // A missing role still produces an entry, with no Role or User, and the caller adds it
            // to the result.
            if (role == null)
            {
                return setting;
            }

            RoleUtility.GetRoleCultureInfo(new List<Role>() { role }, this.culture);

            setting.Role = role;

            // ライセンスライト権限をチェック
            bool isLicenseWrite = (role.RoleType & RoleType.DMS_WRITE) == RoleType.DMS_WRITE;

            // If the role exists but the user does not, the entry carries only the Role.
            UserAccount user = userDao.Read(relation.UserAccountId);
            if (user == null)
            {
                return setting;
            }
            setting.User = user;
            setting.IsTakeOver = relation.IsTakeOverRole;
            // Defaults to the relation's target id. The manager case may replace it with a machine
            // id.
            setting.LocationId = relation.TargetResourceId;

            // 自分自身
            if (isThisResource == true)
            {
                // The switch is skipped for the resource itself, so LocationType and
                // LocationViewType stay unset.
                setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.ThisResource);
                return setting;
            }

            // リソースの名称、種別を設定
            switch (type)
            {
                // Reached for relations with an empty target id. A TargetType other than "all" or
                // "allresource" leaves Location unset.
                case ElementType.Unknown:
                    // リソースのタイプがnone：リソースID="ゼロ"の場合=全リソースor全システム
                    if (relation.TargetType == "all")
                    {
                        setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
                    }
                    else if (relation.TargetType == "allresource")
                    {
                        setting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
                    }
                    break;
                case ElementType.ServerGroup:
                    // サーバグループ
                    dao::ServerGroup sgDao = session.GetDao<dao::ServerGroup>();
                    ServerGroup serverGroup = sgDao.Read(relation.TargetResourceId);
                    // LocationViewType is set even when no server group is found. In that case
                    // only Location stays empty.
                    if (isLicenseWrite == false)
                    {
                        // LicenseWrite権限の場合、権限対象のタイプは不要
                        setting.LocationType = ElementType.ServerGroup;
                    }
                    setting.LocationViewType = ViewType.SERVER;
                    if (serverGroup != null)
                    {
                        setting.Location = serverGroup.Name;
                    }
                    break;
                case ElementType.PhysicalGroup:
                    // P-Module
                    dao::PhysicalGroup pgDao = session.GetDao<dao::PhysicalGroup>();
                    PhysicalGroup physicalGroup = pgDao.Read(relation.TargetResourceId);
                    // Unlike the server group case, the name, LocationType and view type are all
                    // set only when the group exists. Any group type other than Network maps to
                    // PHYSICAL_STORAGE.
                    if (physicalGroup != null)
                    {
                        setting.Location = physicalGroup.Name;
                        if (isLicenseWrite == false)
                        {
                            // LicenseWrite権限の場合、権限対象のタイプは不要
                            setting.LocationType = ElementType.PhysicalGroup;
                        }
                        setting.LocationViewType = physicalGroup.Type == PhysicalGroupType.Network ? ViewType.PHYSICAL_NETWORK : ViewType.PHYSICAL_STORAGE;
                    }
                    break;
                case ElementType.Manager:
                    // マネージャマシン
                    dao::Manager managerDao = session.GetDao<dao::Manager>();
                    Manager manager = managerDao.Read(relation.TargetResourceId);
                    if (isLicenseWrite == false)
                    {
                        // LicenseWrite権限の場合、権限対象のタイプは不要
                        setting.LocationType = ElementType.Manager;
                    }
                    setting.LocationViewType = ViewType.MANAGER;
                    if (manager != null)
                    {
                        setting.Location = ManagerUtility.GetManagerNameInternal(manager);
                        // The location becomes the machine the manager is installed on, not the
                        // manager's own id.
                        setting.LocationId = manager.InstalledMachineId;
                    }
                    else
                    {
                        // If no manager has this id, the same id is tried as a machine, and the
                        // machine's name and id are used.
                        dao::Machine machineDao = session.GetDao<dao::Machine>();
                        Machine machine = machineDao.Read(relation.TargetResourceId);
                        if (machine != null)
                        {
                            setting.Location = machine.Name;
                            setting.LocationId = machine.Identifier;
                        }
                    }

                    // Element types outside these cases, such as Machine, fall through with
                    // Location unset.
                    break;
            }

            return setting;
        }

        /// <summary>
        /// ロール設定の取得を行う
        /// </summary>
        /// <param name="resourceId">取得対象のリソース識別子</param>
        /// <param name="type">取得対象のリソース種別</param>
        /// <returns>ロール設定のリスト</returns>
        private List<RoleSetting> GetRoleSettingList(Guid resourceId, ElementType type)
        {
            List<RoleSetting> result = new List<RoleSetting>();

            using (cm::Transaction session = cm::Cmdb.Default.GetTransaction())
            {
                // Group accounts are appended to this list, so relations assigned to groups are
                // considered too.
                List<Guid> userIdList = UserManagement.GetUnderUserIdList(session);

                dao::UserAccount userAccountDao = session.GetDao<dao::UserAccount>();
                List<UserAccount> userGroupList = new List<UserAccount>(userAccountDao.Enumerate(UserType.GROUP));

                userGroupList.ForEach(userGroup =>
                {
                    userIdList.Add(userGroup.Identifier);
                });

                // Maps each resource id to the relations of the listed users, as
                // RoleUtility.GetAvailableRoleRelationList expects.
                Dictionary<Guid, List<RoleRelation>> dictKeyResourceId =
                    RoleUtility.GetResourceAndRoleRelationFormUser(session, userIdList);

                List<RoleRelation> roleRelationList =
                    RoleUtility.GetAvailableRoleRelationList(session, resourceId, type, dictKeyResourceId);

                foreach (RoleRelation relation in roleRelationList)
                {
                    // The empty-id test comes first. So if resourceId itself is Guid.Empty,
                    // matching relations are labeled as all resources or system, not as this
                    // resource.
                    if (relation.TargetResourceId == Guid.Empty)
                    {
                        // none として処理。（少し強引な処理ではある）
                        result.Add(ConvertRoleSetting(session, relation, ElementType.Unknown, false));
                    }
                    else if (relation.TargetResourceId == resourceId)
                    {
                        result.Add(ConvertRoleSetting(session, relation, type, true));
                    }
                    else
                    {
                        // The element type comes from the relation's TargetType string, not from
                        // the requested type.
                        result.Add(ConvertRoleSetting(session, relation,
                            RoleUtility.GetTargetElementType(relation.TargetType), false));
                    }
                }
            }

            return result;
        }
    }
}
