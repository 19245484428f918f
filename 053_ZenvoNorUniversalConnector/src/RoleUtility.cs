/*
 * Decides what the logged-on user may do and see through role relations, and builds the role and
 * user-group objects the web API returns. A permission check gets the user from UserManagement,
 * opens a Cmdb transaction, groups the user's RoleRelation rows by TargetResourceId, and works out
 * which relation governs each resource. It does this by walking the server-group, physical-group,
 * VMS and manager hierarchies, where the IsTakeOverRole flag decides whether a setting is
 * inherited downward. Guid.Empty as a target means all resources and TARGET_SYSTEM_ID means the
 * system; both are handled apart from concrete resources everywhere. Localized role and privilege
 * names come from ResourceRole.xml and ResourcePrivilege.xml, found through GetRoleFileInfo, which
 * caches the resolved directory in the static targetXmlFilePath.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Principal;
using Microsoft.Win32;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;


namespace ZenvoNor.UniversalConnector
{
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
	/// <summary>
	/// Holds only static members and no instance state. The mutable statics are TARGET_SYSTEM_ID,
	/// which nothing here reassigns, and targetXmlFilePath, which GetRoleFileInfo fills on first
	/// use. Most methods take the caller's Transaction and fetch DAOs from it. The forms that take
	/// no session open their own Cmdb.Default transaction and dispose it before returning:
	/// CheckApiExecutionAuthority, GetElementTypeByResourceId(Guid), the session-less
	/// CheckAccessAuthorityToResources, ConstructUserGroup, MergeUserAuthority(UserAccount) and
	/// HasOnlyOneForAllRole.
	/// </summary>
	internal class RoleUtility
	{
        /// <summary>
        /// 対象
        /// </summary>
        public const string TARGET_All = "all";
        /// <summary>
        /// TargetType strings stored on RoleRelation. SetTargetTypeToRelation and the
        /// three-argument ConstructRoleRelation write them, and GetTargetElementType maps them back
        /// to an ElementType, so a new target kind needs a case in each of these. They are compared
        /// with == and switch, which are ordinal and case-sensitive, unlike the privilege keywords
        /// below.
        /// </summary>
        public const string TARGET_AllResource = "allresource";
        public const string TARGET_System = "system";
        public const string TARGET_Category = "category";
        public const string TARGET_Group = "group";
        public const string TARGET_ResourceGroup = "resourcegroup";
        public const string TARGET_SmartGroup = "smartgroup";
        public const string TARGET_DataCenter = "datacenter";
        public const string TARGET_VMSManager = "vmsmanager";
        public const string TARGET_VMSMachine = "vmsmachine";

        /// <summary>
        /// サブシステム内リソース
        /// </summary>
        public const string KEYWORD_AllPermission = "allpermission"; //allpermission
        /// <summary>
        /// Privilege keywords. CheckApiExecutionAuthorityCommon lowers both sides before comparing
        /// them with Privilege.Keyword, so the case of stored keywords does not matter. Several
        /// constants hold a keyword that differs from their own name, such as the view permissions
        /// mapped to enumerate...treenode keywords, and callers go by the string value.
        /// </summary>
        public const string KEYWORD_AllSystemPermission = "allsystempermission"; //allsystempermission
        public const string KEYWORD_AllResourcePermission = "allresourcepermission"; //allresourcepermission
        public const string KEYWORD_AllViewPermission = "allviewpermission"; //allviewpermission
        public const string KEYWORD_OperationsViewPermission = "enumerategrouptreenode"; //enumerategrouptreenode
        public const string KEYWORD_ResourceViewPermission = "enumeratemachinetreenode"; //enumeratemachinetreenode
        public const string KEYWORD_VirtualViewPermission = "enumeratevirtualresourcetreenode"; //enumeratevirtualresourcetreenode
        public const string KEYWORD_MonitorViewPermission = "monitorview"; //monitorview
        public const string KEYWORD_ManagementViewPermission = "managementview"; //managementview
        public const string KEYWORD_PortalViewPermission = "enumerateavailablegroupnode"; //enumerateavailablegroupnode

        /// <summary>
        /// System ID
        /// </summary>
        public static Guid TARGET_SYSTEM_ID = new Guid("{92A4F7E8-3F8B-4d8e-8E00-250471EAB5AC}");

        /// <summary>
        /// ResourceRole.xmlのフルパス
        /// </summary>
        public static string targetXmlFilePath;

        /// <summary>
        /// 管理者ロールかどうかの確認
        /// </summary>
        /// <param name="roleType">ロールタイプ</param>
        /// <returns></returns>
        public static bool IsSystemRole(RoleType roleType)
        {
            // Any one of the three flags makes the role a system role (Observer without a user role's scope).
            if ((roleType & RoleType.ForAll) == RoleType.ForAll)
            {
                // ForAll alone is enough; the other bits of the value are not examined.
                return true;
            }
            // NoAuthority, the flag of the no-access role, also counts, whatever scope bits it
            // carries.
            if ((roleType & RoleType.NoAuthority) == RoleType.NoAuthority)
            {
                return true;
            }
            // a role made for the system or for resources carries the Observer bit of a view role (CreateRoleSetting):
            // a user's role, not the built-in observers'
            if ((roleType & RoleType.Observer) == RoleType.Observer && (roleType & (RoleType.ForSystem | RoleType.ForResource)) == 0)
            {
                return true;
            }
            // Worked cases: Observer alone gives true. Observer|ForSystem and Observer|ForResource
            // give false because of the scope test. Operator alone gives false, since none of the
            // three tests match.
            return false;
        }

        /// <summary>
        /// Guards deleting or changing a role relation. relation.TargetType must already be set
        /// (see SetTargetTypeToRelation); a TargetType that matches none of the cases passes
        /// silently. TARGET_All is refused for every account, while TARGET_AllResource and
        /// TARGET_System are refused only for accounts whose Authority is not Administrators. Every
        /// other target is allowed. A refusal is always an ArgumentException, never a false return.
        /// </summary>
        public static void CheckReleaseOrChangeRoleSetting(RoleRelation relation, UserAccount logOnUser)
        {
            // text doubles as the decision. It stays empty when the change is allowed; otherwise
            // it holds the localized name of the protected target, which goes into the message.
            string text = string.Empty;
            
            // 全管理リソースと全体の設定が解除や変更される事はエラー
            if (relation.TargetType == TARGET_All)
            {
                // This message names only the target and omits the administrator-only line added
                // in the later throw, because here not even administrators may proceed.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotReleaseOrChangeRoleSetting, Resource.AllResourceAndSystem));
            }
            
            // アカウントが管理者でない場合、以下の設定が解除や変更不可
            if (logOnUser.Authority != UserAccountType.Administrators)
            {
                // リソースに対する全管理リソースは解除・変更出来ない
                if (relation.TargetType == TARGET_AllResource)
                {
                    text = Resource.AllResource;
                }
                // システムの全体管理者は解除・変更出来ない
                else if (relation.TargetType == TARGET_System)
                {
                    text = Resource.System;
                }
            }

            // 解除・変更はOKの場合は以下処理は行わない
            if (text == string.Empty)
            {
                return;
            }

            // Two localized messages joined by a newline: which target is protected, then that
            // only an administrator may do it.
            throw new ArgumentException(
                                              string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotReleaseOrChangeRoleSetting, text)
                                              + "\n"
                                              + string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionDoOnlyAdministrator)
                                              );
        }

        /// <summary>
        /// ロールの同名チェック
        /// </summary>
        /// <param name="roleDao">Role Dao</param>
        /// <param name="role">Role</param>
        public static void CheckUniqueRoleName(Dao.Role roleDao, Model.Role role)
        {
            // XMLの定義から存在する名前判定用リストを生成
            List<Model.Role> roles = new List<Model.Role>(roleDao.Enumerate());
            List<string> xmlRoleName = new List<string>();
            // Overwrites Name in place on the roles in this list whose name matches a
            // ResourceRole.xml keyword. The "ja" entry is used when present, otherwise the "en"
            // entry. Roles absent from the XML keep their stored names. As a result, xmlRoleName
            // holds the localized display names of built-in roles plus the plain names of all the
            // others.
            GetRoleCultureInfo(roles, "ja");

            foreach (Model.Role xmlRole in roles)
            {
                xmlRoleName.Add(xmlRole.Name.ToLower());
            }

            // 名前が存在していたらエラー
            foreach (Model.Role tmpRole in roleDao.Enumerate())
            {
                // Both tests lower-case both sides with the current culture, so "Admin" and
                // "ADMIN" clash. With an empty role store the loop body never runs and any name is
                // accepted.
                if (tmpRole.Name.ToLower() == role.Name.ToLower() ||
                    xmlRoleName.Contains(role.Name.ToLower()))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
                }
            }
        }

        /// <summary>
        /// ロール設定にターゲットタイプをセットする
        /// </summary>
        /// <param name="session"></param>
        /// <param name="relation"></param>
        /// <param name="resourceName"></param>
        public static void SetTargetTypeToRelation(Transaction session, RoleRelation relation, ref string resourceName)
        {
            // Classifies relation.TargetResourceId and writes TargetType plus a display name. The
            // order is: system id, then Guid.Empty (decided by the role's flags), then server
            // group, physical group, manager and machine, and the first DAO read that finds the id
            // decides. When nothing matches, TargetType keeps whatever the caller had and
            // resourceName stays empty.
            resourceName = string.Empty;

            Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();
            Dao.PhysicalGroup physicalGroupDao = session.GetDao<Dao.PhysicalGroup>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            ServerGroup serverGroup = null;
            PhysicalGroup physicalGroup = null;
            Manager manager = null;
            Machine machine = null;

            // ターゲットがシステム
            if (relation.TargetResourceId == TARGET_SYSTEM_ID)
            {
                relation.TargetType = TARGET_System;
                resourceName = Resource.System;
                return;
            }

            // ターゲットIDがEmptyは全リソース、全体管理者、リソース全管理者のいずれか
            if (relation.TargetResourceId == Guid.Empty)
            {
                // Guid.Empty is shared by the whole-system-and-resources role and the
                // all-resources role, so the role record decides between them. relation.RoleId
                // must name an existing role, because the result is dereferenced without a null
                // test.
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                Model.Role role = roleDao.Read(relation.RoleId);

                // ForAll is tested first, so a role carrying both ForAll and ForResource becomes
                // TARGET_All. A role with neither flag leaves the method with TargetType unset.
                if ((role.RoleType & RoleType.ForAll) == RoleType.ForAll)
                {
                    relation.TargetType = TARGET_All;
                    resourceName = Resource.AllResourceAndSystem;
                    return;
                }
                if ((role.RoleType & RoleType.ForResource) == RoleType.ForResource)
                {
                    relation.TargetType = TARGET_AllResource;
                    resourceName = Resource.AllResource;
                    return;
                }
            }
            else
            {
                // サーバーグループ
                if ((serverGroup = serverGroupDao.Read(relation.TargetResourceId)) != null)
                {
                    // Server group types other than Category and General leave TargetType unset.
                    // The name is still returned, and no later lookup is tried.
                    if (serverGroup.Type == ServerGroupType.Category)
                    {
                        relation.TargetType = TARGET_Category;
                    }
                    else if (serverGroup.Type == ServerGroupType.General)
                    {
                        relation.TargetType = TARGET_Group;
                    }
                    resourceName = serverGroup.Name;
                    return;
                }

                // 物理グループ
                if ((physicalGroup = physicalGroupDao.Read(relation.TargetResourceId)) != null)
                {
                    // Datacenters map to TARGET_DataCenter, manual and subsystem groups share
                    // TARGET_ResourceGroup, and smart groups get TARGET_SmartGroup. Any other type
                    // again yields only the name.
                    if (physicalGroup.Type == PhysicalGroupType.Physical)
                    {
                        relation.TargetType = TARGET_DataCenter;
                    }
                    else if (physicalGroup.Type == PhysicalGroupType.ManualType || physicalGroup.Type == PhysicalGroupType.SubSystemType)
                    {
                        relation.TargetType = TARGET_ResourceGroup;
                    }
                    else if (physicalGroup.Type == PhysicalGroupType.SmartGroup)
                    {
                        relation.TargetType = TARGET_SmartGroup;
                    }
                    resourceName = physicalGroup.Name;
                    return;
                }

                // VMSマネージャ
                if ((manager = managerDao.Read(relation.TargetResourceId)) != null)
                {
                    // Only a VM server manager is accepted. A manager of any other kind ends the
                    // search with nothing set, because the machine lookup sits in the else branch
                    // and runs only when no manager has this id.
                    if (ManagerUtility.IsVMServerManager(manager))
                    {
                        relation.TargetType = TARGET_VMSManager;
                        resourceName = ManagerUtility.GetManagerNameInternal(manager);
                        return;
                    }
                }
                else
                {
                    // VMSマシン
                    if ((machine = machineDao.Read(relation.TargetResourceId)) != null)
                    {
                        // A machine is a valid target only when its Type carries the
                        // VirtualMachineServerManager bit. Other machines leave TargetType unset.
                        if ((machine.Type & MachineType.VirtualMachineServerManager) == MachineType.VirtualMachineServerManager)
                        {
                            relation.TargetType = TARGET_VMSMachine;
                            resourceName = machine.Name;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットタイプから要素タイプを取得
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static ElementType GetTargetElementType(string targetType)
        {
            // Maps the TargetType strings back to the DAO family that holds the id. Whole-scope
            // targets, unknown strings and null all give Unknown; a null string matches no case in
            // a C# string switch and falls through to the final return.
            ElementType type = ElementType.Unknown;
            switch (targetType)
            {
                case TARGET_All:
                case TARGET_System:
                case TARGET_AllResource:
                    return ElementType.Unknown;
                case TARGET_Category:
                case TARGET_Group:
                    return ElementType.ServerGroup;
                case TARGET_ResourceGroup:
                case TARGET_DataCenter:
                case TARGET_SmartGroup:
                    return ElementType.PhysicalGroup;
                case TARGET_VMSManager:
                    return ElementType.Manager;
                // Both VMS targets map to Manager, although a VMS machine id lives in the machine
                // table. That is why GetResourceName's Manager branch retries the id as a machine
                // when the manager read misses.
                case TARGET_VMSMachine:
                    return ElementType.Manager;
            }
            return type;
        }
        
        /// <summary>
        /// ツリーでのアクセス権
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleDao"></param>
        /// <param name="targetNode"></param>
        /// <param name="parentNode"></param>
        /// <param name="usersRoleRelationList"></param>
        public static void CheckAccessAuthorityToTreeResource(Transaction session, Dao.Role roleDao, TALTANORNode targetNode, TALTANORNode parentNode, Dictionary<Guid, List<RoleRelation>> usersRoleRelationList)
        {
            // Sets a tree node's effective-role and no-access flags for the current user. Inputs
            // apply in this order: relations placed on the node itself, the parent node's takeover
            // flags, then relations on Guid.Empty (all resources). Flags are only ever set to true
            // here, so a node reused across calls keeps earlier results. The parent must be
            // processed before the child so its takeover flags are final. roleDao may be null and
            // is then taken from the session.
            if (roleDao == null)
            {
                roleDao = session.GetDao<Dao.Role>();
            }

            // 当該ターゲットの状態取得
            List<RoleRelation> roleRelationList = null;
            // usersRoleRelationList is keyed by TargetResourceId, as
            // GetResourceAndRoleRelationFormUser builds it. The node's Identifier must be that
            // resource id for its own relations to be found.
            if (usersRoleRelationList.ContainsKey(targetNode.Identifier))
            {
                roleRelationList = usersRoleRelationList[targetNode.Identifier];

                // Each relation sets one side: no-access when its role is missing or has
                // NoAuthority, effective role otherwise. Takeover flags are OR-ed, so one
                // inheriting relation is enough. Example: a NoAccess relation without takeover
                // plus a normal relation with takeover on the same node give IsNoAccessEffective
                // true, IsRoleEffective true, IsNoAccessTakeOver false and IsRoleTakeOver true.
                foreach (RoleRelation relation in roleRelationList)
                {
                    // アクセス権「なし」権限の場合
                    if (!HaveAccessAuthorityPrivilege(session, roleDao, relation.RoleId))
                    {
                        targetNode.IsNoAccessEffective = true;
                        targetNode.IsNoAccessTakeOver |= relation.IsTakeOverRole;
                        continue;
                    }
                    targetNode.IsRoleEffective = true;
                    targetNode.IsRoleTakeOver |= relation.IsTakeOverRole;
                }
            }

            // 親ターゲットの状態も当てはめる
            if (parentNode != null)
            {
                // ロールの継承引継ぎ
                if (parentNode.IsRoleTakeOver)
                {
                    // A parent's takeover becomes both effective and takeover on the child, so it
                    // keeps passing down to every deeper level the caller walks.
                    targetNode.IsRoleEffective = true;
                    targetNode.IsRoleTakeOver = true;
                }
                // アクセス権なしの継承引継ぎ
                if (parentNode.IsNoAccessTakeOver)
                {
                    targetNode.IsNoAccessEffective = true;
                    targetNode.IsNoAccessTakeOver = true;
                }
            }

            // 全リソースのロール設定を当てはめる
            if (usersRoleRelationList.ContainsKey(Guid.Empty))
            {
                // Relations on all resources apply to every node with takeover forced on, whatever
                // their own IsTakeOverRole says (see SetRoleInfoToNode).
                List<RoleRelation> allRoleRelationList = usersRoleRelationList[Guid.Empty];
                allRoleRelationList.ForEach(relation =>
                {
                    SetRoleInfoToNode(session, roleDao, relation.RoleId, targetNode);
                });
            }
        }

        /// <summary>
        /// Returns true when the role exists and lacks the NoAuthority flag. A role id that no
        /// longer reads back counts as no access, so a deleted role behaves like the NoAccess role
        /// in the tree checks.
        /// </summary>
        private static bool HaveAccessAuthorityPrivilege(Transaction session, Dao.Role roleDao, Guid roleId)
        {
            if (roleDao == null)
            {
                roleDao = session.GetDao<Dao.Role>();
            }

            Model.Role role = roleDao.Read(roleId);
            if (role == null)
            {
                return false;
            }
            if ((role.RoleType & RoleType.NoAuthority) == RoleType.NoAuthority)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// マシンでのアクセス権
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machineDao"></param>
        /// <param name="managerDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="physicalDao"></param>
        /// <param name="roleDao"></param>
        /// <param name="targetNode"></param>
        /// <param name="parentNode"></param>
        /// <param name="usersRoleRelationList"></param>
        /// <param name="availableRelationList"></param>
        public static void CheckAccessAuthorityToMachineTreeResource(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.ServerGroup groupDao, Dao.PhysicalGroup physicalDao, Dao.Role roleDao, TALTANORNode targetNode, TALTANORNode parentNode, Dictionary<Guid, List<RoleRelation>> usersRoleRelationList, Dictionary<Guid, List<RoleRelation>> availableRelationList)
        {
            // Applies the same flag rules as CheckAccessAuthorityToTreeResource, but the node's
            // own relations come from availableRelationList, the map of relations already resolved
            // per resource. Relations on all resources are still read from usersRoleRelationList
            // under Guid.Empty. roleDao may be null, in which case HaveAccessAuthorityPrivilege
            // resolves it on every call.
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }
            if (managerDao == null)
            {
                managerDao = session.GetDao<Dao.Manager>();
            }
            if (groupDao == null)
            {
                groupDao = session.GetDao<Dao.ServerGroup>();
            }
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }

            // 当該ターゲットの状態取得
            List<RoleRelation> roleRelationList = null;
            // A node absent from availableRelationList gets no direct flags; only the parent's
            // takeover and the all-resources step can mark it.
            if (availableRelationList.ContainsKey(targetNode.Identifier))
            {
                roleRelationList = availableRelationList[targetNode.Identifier];

                foreach (RoleRelation relation in roleRelationList)
                {
                    // アクセス権「なし」権限の場合
                    if (!HaveAccessAuthorityPrivilege(session, roleDao, relation.RoleId))
                    {
                        targetNode.IsNoAccessEffective = true;
                        targetNode.IsNoAccessTakeOver |= relation.IsTakeOverRole;
                        continue;
                    }
                    targetNode.IsRoleEffective = true;
                    targetNode.IsRoleTakeOver |= relation.IsTakeOverRole;
                }
            }

            // 親ターゲットの状態も当てはめる
            if (parentNode != null)
            {
                // ロールの継承引継ぎ
                if (parentNode.IsRoleTakeOver)
                {
                    targetNode.IsRoleEffective = true;
                    targetNode.IsRoleTakeOver = true;
                }
                // アクセス権なしの継承引継ぎ
                if (parentNode.IsNoAccessTakeOver)
                {
                    targetNode.IsNoAccessEffective = true;
                    targetNode.IsNoAccessTakeOver = true;
                }
            }

            // 全リソースのロール設定を当てはめる
            if (usersRoleRelationList.ContainsKey(Guid.Empty))
            {
                List<RoleRelation> allRoleRelationList = usersRoleRelationList[Guid.Empty];
                allRoleRelationList.ForEach(relation =>
                    {
                        SetRoleInfoToNode(session, roleDao, relation.RoleId, targetNode);
                    });
            }
        }

        /// <summary>
        /// ロールとアクセス権を適応
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleDao"></param>
        /// <param name="roleId"></param>
        /// <param name="targetNode"></param>
        private static void SetRoleInfoToNode(Transaction session, Dao.Role roleDao, Guid roleId, TALTANORNode targetNode)
        {
            // アクセス権「なし」権限の場合
            if (!HaveAccessAuthorityPrivilege(session, roleDao, roleId))
            {
                // Unlike the per-node loops, this forces both takeover flags on, so an
                // all-resources setting reaches every descendant. If all-resources relations of
                // both kinds exist, both effective flags end up true.
                targetNode.IsNoAccessEffective = true;
                targetNode.IsNoAccessTakeOver = true;
                return;
            }
            targetNode.IsRoleEffective = true;
            targetNode.IsRoleTakeOver = true;
        }

        /// <summary>
        /// API実行時の権限判定 (the form without the flag throws when the authority is missing; 053's server pieces call it)
        /// </summary>
        public static List<Guid> CheckApiExecutionAuthority(string keyword, List<Guid> targetResourceIdList, ElementType targetType, UserAccountType apiAuthority)
        {
            // Passes true for IsThrowExceptionNoAuthority, so a resource the user may not reach
            // throws instead of being dropped silently.
            return CheckApiExecutionAuthority(keyword, targetResourceIdList, targetType, apiAuthority, true);
        }

        /// <summary>
        /// API実行時の権限判定 (the form of UniversalConnectorServer.ResourceTakeOverAndDistribution.cs: group operations, which operators may run; the
        /// target is a group unless another type is given)
        /// </summary>
        public static List<Guid> CheckApiExecutionAuthority(string keyword, List<Guid> targetResourceIdList, ElementType targetType = ElementType.ServerGroup)
        {
            // Calls the overload above with UserAccountType.Operators, which then calls the
            // five-argument form with throwing on. The default targetType of ServerGroup decides
            // which hierarchy each id is located in.
            return CheckApiExecutionAuthority(keyword, targetResourceIdList, targetType, UserAccountType.Operators);
        }

        /// <summary>
        /// API実行時の権限判定
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="targetResourceIdList"></param>
        /// <param name="targetType"></param>
        /// <param name="apiAuthority"></param>
        /// <param name="IsThrowExceptionNoAuthority"></param>
        /// <returns></returns>
        public static List<Guid> CheckApiExecutionAuthority(string keyword, List<Guid> targetResourceIdList, ElementType targetType, UserAccountType apiAuthority, bool IsThrowExceptionNoAuthority)
        {
            // Returns the ids from targetResourceIdList that the logged-on user may use with the
            // privilege named by keyword. The transaction is opened only for the check and
            // disposed before returning.
            UserAccount userAccount = UserManagement.GetLogOnUser();
            List<Guid> resultList = new List<Guid>();

            // Sessionの作成
            using (ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
            {
                // When no check applies (see IsCheckApiExecutionAuthorityNecessary), the caller's
                // list object is returned unfiltered. Otherwise the common check drops ids from
                // the caller's list in place with RemoveAll and returns that same list, so callers
                // holding a reference see the filtered contents.
                if (!IsCheckApiExecutionAuthorityNecessary(session, userAccount, targetResourceIdList, apiAuthority))
                {
                    return targetResourceIdList;
                }

                // Sessionの処理、判定
                resultList = CheckApiExecutionAuthorityCommon(session, keyword, targetResourceIdList, userAccount, targetType, apiAuthority, IsThrowExceptionNoAuthority);
            }

            // チェック可能なAPIはチェック処理を通り、最終的に権限で絞ったresourceのみの配列が返ってくる
            // 管理者権限でアクセスしてきた場合は絞り込まれない
            return resultList;
        }

        /// <summary>
        /// API実行時の権限判定
        /// </summary>
        /// <param name="keywordAndTargetResourceIds"></param>
        /// <param name="targetType"></param>
        /// <param name="apiAuthority"></param>
        /// <param name="IsThrowExceptionNoAuthority"></param>
        /// <returns></returns>
        public static List<Guid> CheckApiExecutionAuthority(Dictionary<string, List<Guid>> keywordAndTargetResourceIds, ElementType targetType, UserAccountType apiAuthority, bool IsThrowExceptionNoAuthority)
        {
            // Variant taking several keywords, each with its own id list. The result concatenates
            // what each keyword allows, in key order, and keeps duplicates when an id appears
            // under several keywords. The lists inside the dictionary are filtered in place by the
            // common check.
            UserAccount userAccount = UserManagement.GetLogOnUser();
            List<Guid> resultList = new List<Guid>();

            // Sessionの作成
            using (ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
            {
                // keyword・リソースID一覧の全要素を取得
                foreach (string keyword in keywordAndTargetResourceIds.Keys)
                {
                    // All ids are gathered first so the necessity check sees the system id if any
                    // keyword lists it.
                    resultList.AddRange(keywordAndTargetResourceIds[keyword]);
                }

                // チェック不要の場合は要素を重複して抽出しないように、一旦クリア
                if (!IsCheckApiExecutionAuthorityNecessary(session, userAccount, resultList, apiAuthority))
                {
                    // Clearing and refilling gives the same concatenation as above: when exempt,
                    // the result is every id of every keyword, unfiltered.
                    resultList.Clear();

                    // 全て取得
                    foreach (string keyword in keywordAndTargetResourceIds.Keys)
                    {
                        resultList.AddRange(keywordAndTargetResourceIds[keyword]);
                    }
                    return resultList;
                }
                // Emptied again so the per-keyword results below start from nothing.
                resultList.Clear();

                // Keywordのループ
                Exception notAuthorizedException = null;
                // Each keyword is checked on its own. A keyword that throws is remembered and the
                // loop continues, so only the exception caught last survives.
                foreach (string keyword in keywordAndTargetResourceIds.Keys)
                {
                    List<Guid> tempResultList = new List<Guid>();

                    try
                    {
                        tempResultList = CheckApiExecutionAuthorityCommon(session, keyword, keywordAndTargetResourceIds[keyword], userAccount, targetType, apiAuthority, IsThrowExceptionNoAuthority);
                        resultList.AddRange(tempResultList);
                    }
                    catch (Exception ex)
                    {
                        notAuthorizedException = ex;
                    }
                }

                // 全部がアクセス権限に違反して実行できない場合、エラーを返す
                if (notAuthorizedException != null && resultList.Count == 0)
                {
                    // Throws only when no keyword allowed anything. Example: keyword A allows ids
                    // 1 and 2 while keyword B throws on id 3, so the result is [1, 2] with no
                    // error. If A threw as well, the exception caught last is rethrown.
                    throw notAuthorizedException;
                }
            }

            // チェック可能なAPIはチェック処理を通り、最終的に権限で絞ったresourceのみの配列が返ってくる
            return resultList;
        }

        /// <summary>
        /// APIチェックの必要有無
        /// </summary>
        /// <param name="session"></param>
        /// <param name="logOnUser"></param>
        /// <param name="targetResourceIdList"></param>
        /// <param name="apiAuthority"></param>
        /// <returns></returns>
        private static bool IsCheckApiExecutionAuthorityNecessary(Transaction session, UserAccount logOnUser, List<Guid> targetResourceIdList, UserAccountType apiAuthority)
        {
            // 初期管理者か、権限が与えられているユーザか、対象の引数にシステムが指定されているかどうか
            if (!IsCheckNecessaryUserInRole(session, logOnUser))
            {
                // Returns false only when IsCheckNecessaryUserInRole exempts the user and the list
                // names the system id; before that, the account type is passed to
                // Authority.CheckPermission against apiAuthority. Examples: an exempt user with
                // [system] skips the role check, while the same user with [group] still goes
                // through the per-resource check. IsCheckNecessaryUserInRole may itself throw for
                // Undecided accounts and for accounts without roles.
                if (targetResourceIdList.Contains(TARGET_SYSTEM_ID))
                {
                    // 上級、管理者用APIを実行する場合
                    Authority authority = new Authority(apiAuthority);
                    authority.CheckPermission(logOnUser.Authority);

                    // 引数にシステムが指定されている場合は、API実行を許可
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判定が必要なユーザかどうか
        /// </summary>
        /// <param name="session"></param>
        /// <param name="logOnUser"></param>
        /// <returns></returns>
        public static bool IsCheckNecessaryUserInRole(Transaction session, UserAccount logOnUser)
        {
            // 権限が未定のユーザか
            if (logOnUser.Authority == UserAccountType.Undecided)
            {
                // Undecided accounts are refused before anything else, so every permission check
                // that reaches here fails for them.
                throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
            }

            // Accounts for which UserManagement.IsRoleAssignedUser is true always need the role
            // check and skip this block. Only the remaining accounts can be exempted, and they
            // must hold at least one role unless they are the initial or system user.
            if (!UserManagement.IsRoleAssignedUser(logOnUser.Authority))
            {
                // 初期管理者でない場合、ロールチェックをする
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                List<Model.Role> roleList = new List<Model.Role>(roleDao.EnumerateAll(logOnUser));

                // The initial user and the TALTANOR system user are exempt from the no-role error. Both
                // of them skip the role check entirely.
                bool isInitUser = UserManagement.IsInitUser() || UserManagement.IsTaltanorSystemUser();
                if (!isInitUser)
                {
                    if (roleList == null || roleList.Count <= 0)
                    {
                        // ロールが付与されていないため、APIが実行できない
                        throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
                    }
                }

                // 初期管理者もしくは管理者権限を持つ場合はrole判定行わない
                if (isInitUser || logOnUser.Authority == UserAccountType.Administrators)
                {
                    //role判定行わない
                    return false;
                }
            }
            // Examples: a role-assigned account gives true. An Administrators account that is not
            // role-assigned and holds a role gives false. A non-role-assigned Operators account
            // with roles gives true.
            return true;
        }

        /// <summary>
        /// 使われているAPIの判定
        /// </summary>
        /// <param name="session"></param>
        /// <param name="keyword"></param>
        /// <param name="targetResourceIdList"></param>
        /// <param name="logOnUser"></param>
        /// <param name="targetType"></param>
        /// <param name="apiAuthority"></param>
        /// <param name="IsThrowExceptionNoAuthority"></param>
        /// <returns></returns>
        private static List<Guid> CheckApiExecutionAuthorityCommon(Transaction session, string keyword, List<Guid> targetResourceIdList, UserAccount logOnUser, ElementType targetType, UserAccountType apiAuthority, bool IsThrowExceptionNoAuthority)
        {
            // keywordからDBのprivilegeの情報を取得
            Dao.Privilege privilegeDao = session.GetDao<Dao.Privilege>();
            // Finds the Privilege whose Keyword equals keyword ignoring case; the first match
            // wins, otherwise apiPrivilege stays this fresh object.
            Privilege apiPrivilege = new Privilege();
            foreach (Privilege privilege in privilegeDao.Enumerate())
            {
                if (privilege.Keyword.ToLower() == keyword.ToLower())
                {
                    apiPrivilege = privilege;
                    break;
                }
            }
            // When apiPrivilege has no Keyword, the list is returned unfiltered and unchanged.
            if (string.IsNullOrEmpty(apiPrivilege.Keyword))
            {
                return targetResourceIdList;
            }

            string name = string.Empty;
            // The privilege's display name, localized for the current culture from
            // ResourcePrivilege.xml, is used only in error messages. When it stays empty, the
            // generic no-permission message is used instead.
            string culture = CultureInfo.CurrentCulture.Name;
            GetPrivilegeCultureInfo(new List<Privilege> { apiPrivilege }, culture);
            name = apiPrivilege.Name;

            // ロールの状態把握用
            List<Guid> systemPrivilegeIdList = new List<Guid>(); // システム権限用
            List<Guid> allPrivilegeIdList = new List<Guid>();// 引数がなしの場合の権限を確認
            Dictionary<RoleRelation, List<Guid>> userRoleRelationAndPrivilegeIdListDic = new Dictionary<RoleRelation, List<Guid>>();

            Dictionary<Guid, List<Guid>> userRoleAndPrivilegeIdListDic = new Dictionary<Guid, List<Guid>>();
            Dictionary<Guid, List<RoleRelation>> resourceIdAndRoleRelationDic = new Dictionary<Guid, List<RoleRelation>>();
            // Starts as the default Guid and is overwritten by every administrator role met in the
            // loop, so only the last one is remembered. HasApiPrivilege treats any relation using
            // this role id as granting every privilege.
            Guid resourceAdminRoleId = new Guid();
            bool hasAllResourceAdminPermission = false;

            Dao.RoleRelation dao = session.GetDao<Dao.RoleRelation>();
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            // One pass over the user's relations fills the lookup tables: privileges granted on
            // the system, privileges granted on all resources, role id → privilege ids, and target
            // id → relations for every target except the system. Relations whose role no longer
            // exists are skipped entirely.
            foreach (RoleRelation relation in dao.Enumerate(logOnUser))
            {
                Model.Role role = roleDao.Read(relation.RoleId);

                if (role != null)
                {
                    // 管理者権限をもつロールか
                    if (IsAdministrators(role))
                    {
                        resourceAdminRoleId = role.Identifier;

                        // An administrator role placed on all resources lets every id pass the
                        // per-resource step below.
                        if (relation.TargetResourceId == Guid.Empty)
                        {
                            hasAllResourceAdminPermission = true;
                        }
                    }

                    List<Guid> privilegeIdList = new List<Guid>();
                    foreach (Model.Privilege privilege in privilegeDao.Enumerate(role))
                    {
                        privilegeIdList.Add(privilege.Identifier);
                    }

                    // Privileges go into one of three pools according to where the relation is
                    // placed: on the system, on all resources, or on a concrete resource.
                    if (relation.TargetResourceId == TARGET_SYSTEM_ID)
                    {
                        systemPrivilegeIdList.AddRange(privilegeIdList);
                    }
                    else if (relation.TargetResourceId == Guid.Empty)
                    {
                        allPrivilegeIdList.AddRange(privilegeIdList);
                    }
                    else
                    {
                        userRoleRelationAndPrivilegeIdListDic.Add(relation, privilegeIdList);
                    }

                    // Keyed by role. A role used in several relations overwrites its entry with
                    // the same privilege list read again.
                    userRoleAndPrivilegeIdListDic[role.Identifier] = privilegeIdList;

                    // System relations are left out of the per-target map, so they count only
                    // through systemPrivilegeIdList.
                    if (relation.TargetResourceId != TARGET_SYSTEM_ID)
                    {
                        if (resourceIdAndRoleRelationDic.ContainsKey(relation.TargetResourceId))
                        {
                            resourceIdAndRoleRelationDic[relation.TargetResourceId].Add(relation);
                        }
                        else
                        {
                            resourceIdAndRoleRelationDic.Add(relation.TargetResourceId, new List<RoleRelation> { relation });
                        }
                    }
                }
            }

            // システムチェック
            if (targetResourceIdList.Contains(TARGET_SYSTEM_ID))
            {
                // システムにアクセスするにはシステム権限を付与することが必要
                if (systemPrivilegeIdList.Contains(apiPrivilege.Identifier))
                {
                    // A list naming the system id is decided as a whole. Once the system privilege
                    // or the account type passes, every other id in the list is returned too,
                    // without a per-resource check.
                    return targetResourceIdList;
                }

                // システム権限が付与されていないアカウントは、アカウント種別で権限チェックを行う
                if (logOnUser.Authority != UserAccountType.Undecided && logOnUser.Authority != UserAccountType.GeneralUser)
                {
                    // Accounts other than GeneralUser are judged by account type against
                    // apiAuthority. Authority.CheckPermission decides, and the whole list is
                    // returned when it lets the call through.
                    Authority authority = new Authority(apiAuthority);
                    authority.CheckPermission(logOnUser.Authority);
                    return targetResourceIdList;
                }

                // Without a localized privilege name the generic message is used; otherwise the
                // message names the user and the privilege.
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                }
                else
                {
                    //「ログオンユーザにパーミッション({0})がありません。」
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionUserNotAuthority, logOnUser.Name, name));
                }
            }

            // Denied ids are collected here and removed after the loop with RemoveAll on
            // targetResourceIdList itself. The caller's list object is therefore altered and then
            // returned.
            List<Guid> deleteTargetResourceList = new List<Guid>();
            // Ids skip the check when the user has an administrator role on all resources, or has
            // the privilege through an all-resources relation. Otherwise
            // GetAvailableRoleRelationList finds every relation reaching the id through
            // targetType's hierarchy. HasApiPrivilege accepts the id when one of those roles
            // grants the privilege or is the remembered administrator role.
            foreach (Guid resourceId in targetResourceIdList)
            {
                // リソースの判定
                if (!hasAllResourceAdminPermission && !allPrivilegeIdList.Contains(apiPrivilege.Identifier))
                {
                    // リソースに継承状態の違うものが存在した場合は、引き継がれない情報が存在することになるため、把握することが必要
                    List<RoleRelation> availableRoleRelationList = GetAvailableRoleRelationList(session, resourceId, targetType, resourceIdAndRoleRelationDic);

                    // availableRoleRelationList が空の場合、考えられるパターンとして、
                    // システムツリーにない要素（サービスブループ）・システムツリーにarcoleRelationListが存在しないものの2種類存在する
                    if (!HasApiPrivilege(apiPrivilege, userRoleAndPrivilegeIdListDic, resourceAdminRoleId, availableRoleRelationList))
                    {
                        // A denied id is kept for non-general accounts if the account-type check
                        // passes. A GeneralUser loses it, and with IsThrowExceptionNoAuthority the
                        // first such id throws before later ids are examined. Example: ids [A, B]
                        // with the privilege granted only through a takeover relation on A's group
                        // give [A] with throwing off, and an exception at B with throwing on.
                        if (logOnUser.Authority != UserAccountType.Undecided && logOnUser.Authority != UserAccountType.GeneralUser)
                        {
                            Authority authority = new Authority(apiAuthority);
                            authority.CheckPermission(logOnUser.Authority);
                        }
                        else
                        {
                            // どのアクセス権限を持ってない場合、エラー
                            deleteTargetResourceList.Add(resourceId);

                            // 例外ThrowのシーケンスでなければResourceinfoはエラーを発生させない
                            if (IsThrowExceptionNoAuthority)
                            {
                                if (string.IsNullOrEmpty(name))
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                                }
                                else
                                {
                                    //「ログオンユーザにパーミッション({0})がありません。」
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionUserNotAuthority, logOnUser.Name, name));
                                }
                            }
                        }
                    }
                }
            }

            // アクセスの出来ないリソースを削除
            targetResourceIdList.RemoveAll(id => deleteTargetResourceList.Contains(id));
            // An empty result always throws, whatever IsThrowExceptionNoAuthority says. This
            // includes a caller that passed an empty list with a known keyword.
            if (targetResourceIdList == null || targetResourceIdList.Count <= 0)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                }
                else
                {
                    //「ログオンユーザにパーミッション({0})がありません。」
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionUserNotAuthority, logOnUser.Name, name));
                }
            }
            return targetResourceIdList;
        }

        /// <summary>
        /// 管理者権限をもつロールか
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        private static bool IsAdministrators(Model.Role role)
        {
            // リソース管理者権限
            if ((role.RoleType & RoleType.Administrator) == RoleType.Administrator)
            {
                // The Administrator flag alone decides; other bits are not examined.
                return true;
            }
            // 画面表示用リソース管理者権限
            if ((role.RoleType & RoleType.Administrator) == RoleType.Administrator
                && (role.RoleType & RoleType.Observer) == RoleType.Observer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 権限を持つか
        /// </summary>
        /// <param name="apiPrivilege"></param>
        /// <param name="roleAndPrivilegeDic"></param>
        /// <param name="resourceAdminRoleId"></param>
        /// <param name="relationList"></param>
        /// <returns></returns>
        private static bool HasApiPrivilege(Model.Privilege apiPrivilege, Dictionary<Guid, List<Guid>> roleAndPrivilegeDic, Guid resourceAdminRoleId, List<RoleRelation> relationList)
        {
            // Relations whose role is missing from roleAndPrivilegeDic, because the role failed to
            // read, are ignored. A relation passes when its role is the remembered administrator
            // role or its privilege list holds the API privilege, and the first such relation ends
            // the search.
            foreach(RoleRelation relation in relationList)
            {
                if (roleAndPrivilegeDic.ContainsKey(relation.RoleId))
                {
                    if (relation.RoleId == resourceAdminRoleId || roleAndPrivilegeDic[relation.RoleId].Contains(apiPrivilege.Identifier))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ロールの継承状態
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resourceId"></param>
        /// <param name="type"></param>
        /// <param name="resourceIdAndRoleRelation"></param>
        /// <returns></returns>
        public static List<RoleRelation> GetAvailableRoleRelationList(Transaction session, Guid resourceId, ElementType type, Dictionary<Guid, List<RoleRelation>> resourceIdAndRoleRelation)
        {
            // Scans every relation the user holds, not only those near resourceId. Relations on
            // all resources are included as they are. Each other relation is tested alone through
            // GetAvailableRelation with a one-entry map, so the result lists every relation that
            // reaches the resource directly or by inheritance, not just the nearest one. Each test
            // repeats the DAO lookups and, for Unknown type, the type probe, so the cost grows
            // with the number of relations.
            List<RoleRelation> result = new List<RoleRelation>();

            foreach (KeyValuePair<Guid, List<RoleRelation>> tempPair in resourceIdAndRoleRelation)
            {
                foreach (RoleRelation relation in tempPair.Value)
                {
                    // 全リソースの場合
                    if (relation.TargetResourceId == Guid.Empty)
                    {
                        result.Add(relation);
                        continue;
                    }

                    Dictionary<Guid, RoleRelation> tempTargetAndRelationPair = new Dictionary<Guid, RoleRelation>();
                    tempTargetAndRelationPair.Add(tempPair.Key, relation);
                    RoleRelation availableRelation = GetAvailableRelation(session, resourceId, type, tempTargetAndRelationPair);
                    if (availableRelation != null)
                    {
                        result.Add(availableRelation);
                    }
                }
            }
            return result;
        }

        /// <summary>
        ///  リソース側から指定ユーザに付与されているロール情報を取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userIdList"></param>
        /// <returns></returns>
        public static Dictionary<Guid, List<RoleRelation>> GetResourceAndRoleRelationFormUser(Transaction session, List<Guid> userIdList)
        {
            // A null user list gives an empty map. Otherwise every relation in the store is
            // scanned once, and those owned by the given users are grouped by TargetResourceId,
            // leaving out system targets. Relations on all resources end up under Guid.Empty,
            // which is where the tree checks look for them.
            if (userIdList == null)
            {
                return new Dictionary<Guid, List<RoleRelation>>();
            }

            Dictionary<Guid, List<RoleRelation>> resourceIdAndRoleRelationDic = new Dictionary<Guid, List<RoleRelation>>();

            Dao.RoleRelation dao = session.GetDao<Dao.RoleRelation>();

            foreach (RoleRelation relation in dao.Enumerate())
            {
                if (userIdList.Contains(relation.UserAccountId) && relation.TargetResourceId != TARGET_SYSTEM_ID)
                {
                    if (resourceIdAndRoleRelationDic.ContainsKey(relation.TargetResourceId))
                    {
                        resourceIdAndRoleRelationDic[relation.TargetResourceId].Add(relation);
                    }
                    else
                    {
                        resourceIdAndRoleRelationDic.Add(relation.TargetResourceId, new List<RoleRelation> { relation });
                    }
                }
            }

            return resourceIdAndRoleRelationDic;
        }

        /// <summary>
        /// ロールの継承状態
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resourceId">リソースID</param>
        /// <param name="type">要素の種類</param>
        /// <param name="relations">ロール設定一覧</param>
        /// <returns>ロール設定</returns>
        public static RoleRelation GetAvailableRelation(Transaction session, Guid resourceId, ElementType type, Dictionary<Guid, RoleRelation> relations)
        {
            // Finds the one relation in relations that governs resourceId, where relations maps a
            // target id to the relation placed on it. Every DAO is fetched on each call, and the
            // search rule depends on the kind of resource (see the GetAvailableRelationBy...
            // helpers).
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
            Dao.PhysicalGroup physicalDao = session.GetDao<Dao.PhysicalGroup>();
            Dao.ServerDefinition hostDao = session.GetDao<Dao.ServerDefinition>();
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            RoleRelation result = null;

            // Only a concrete id with Unknown type is probed. Guid.Empty, the system id, or an id
            // found in no table keeps Unknown, which matches no case and returns null.
            if (resourceId != Guid.Empty && resourceId != TARGET_SYSTEM_ID && type == ElementType.Unknown)
            {
                type = GetElementTypeByResourceId(session, machineDao, managerDao, groupDao, physicalDao, hostDao, resourceId);
            }

            // 各リソースの判定
            switch (type)
            {
                // マシン
                case ElementType.Machine:
                    result = GetAvailableRelationByMachine(session, machineDao, managerDao, groupDao, physicalDao, resourceId, relations);
                    break;
                
                // リソースマネージャー（VMSは取得できない）
                case ElementType.Manager:
                    // NoAccessはハードコーディング
                    Guid noAccessRoleId = new Guid();
                    // The NoAccess role is the first role carrying NoAuthority. When no role has
                    // that flag the id stays the default Guid, and the subsystem search then
                    // treats only relations with that role id as no access.
                    foreach (Model.Role tempRole in roleDao.Enumerate())
                    {
                        if ((tempRole.RoleType & RoleType.NoAuthority) == RoleType.NoAuthority)
                        {
                            noAccessRoleId = tempRole.Identifier;
                            break;
                        }
                    }
                    result = GetAvailableRelationByManager(session, machineDao, managerDao, groupDao, physicalDao, noAccessRoleId, resourceId, relations);
                    break;
                
                // サーバグループ
                case ElementType.ServerGroup:
                    // Server and physical groups are searched upward from the id itself, and the
                    // group's own relation counts even without takeover.
                    result = GetAvailableRelationByServerGroup(session, groupDao, resourceId, relations, false);
                    break;
                
                // 物理グループ
                case ElementType.PhysicalGroup:
                    result = GetAvailableRelationByPhysicalGroup(session, physicalDao, resourceId, relations, false);
                    break;
                
                // ホストグループ
                case ElementType.ServerDefinition:
                    result = GetAvailableRelationByHost(session, hostDao, groupDao, resourceId, relations);
                    break;
            }

            return result;
        }

        /// <summary>
        /// ロールの継承状態
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resource">リソースID一覧</param>
        /// <param name="type">要素の種類</param>
        /// <param name="relations">ロール設定一覧</param>
        /// <returns>リソースIDとロール設定</returns>
        public static Dictionary<Guid, RoleRelation> EnumerateAvailableRelation(Transaction session, List<Guid> resourceList, ElementType type, Dictionary<Guid, RoleRelation> relations)
        {
            // Bulk counterpart of GetAvailableRelation: returns resource id → governing relation
            // for a whole list of one kind.
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
            Dao.PhysicalGroup physicalDao = session.GetDao<Dao.PhysicalGroup>();
            Dao.ServerDefinition hostDao = session.GetDao<Dao.ServerDefinition>();
            Dao.Role roleDao = session.GetDao<Dao.Role>();

            // The flag is switched off on each of these session DAOs before the bulk reads below
            // and is not restored here.
            machineDao.ExtendedParameterFlag = false;
            groupDao.ExtendedParameterFlag = false;
            managerDao.ExtendedParameterFlag = false;
            physicalDao.ExtendedParameterFlag = false;
            hostDao.ExtendedParameterFlag = false;
            roleDao.ExtendedParameterFlag = false;
            
            Dictionary<Guid, RoleRelation> result = new Dictionary<Guid, RoleRelation>();

            // The kind is probed from the first id only, so every id in the list must be of that
            // kind. A list starting with the system id keeps Unknown and returns an empty map.
            if (resourceList != null && resourceList.Count > 0
                && resourceList[0] != TARGET_SYSTEM_ID && type == ElementType.Unknown)
            {
                type = GetElementTypeByResourceId(session, machineDao, managerDao, groupDao, physicalDao, hostDao, resourceList[0]);
            }

            // 各リソースの判定
            switch (type)
            {
                // マシン
                case ElementType.Machine:
                    // The machine branch lists only machines that got a relation. The other
                    // branches add every id, possibly with a null value, and need distinct ids,
                    // since Dictionary.Add throws on a repeated key.
                    result = EnumerateAvailableRelationByMachine(session, machineDao, managerDao, groupDao, physicalDao, resourceList, relations);
                    break;

                // リソースマネージャー
                case ElementType.Manager:
                    // NoAccessはハードコーディング
                    Guid noAccessRoleId = new Guid();
                    // Same NoAccess role lookup as in GetAvailableRelation, done once for the
                    // whole list.
                    foreach (Model.Role tempRole in roleDao.Enumerate())
                    {
                        if ((tempRole.RoleType & RoleType.NoAuthority) == RoleType.NoAuthority)
                        {
                            noAccessRoleId = tempRole.Identifier;
                            break;
                        }
                    }

                    foreach (Guid id in resourceList)
                    {
                        result.Add(id, GetAvailableRelationByManager(session, machineDao, managerDao, groupDao, physicalDao, noAccessRoleId, id, relations));
                    }
                    break;

                // サーバグループ
                case ElementType.ServerGroup:
                    foreach (Guid id in resourceList)
                    {
                        result.Add(id, GetAvailableRelationByServerGroup(session, groupDao, id, relations, false));
                    }
                    break;

                // 物理グループ
                case ElementType.PhysicalGroup:
                    foreach (Guid id in resourceList)
                    {
                        result.Add(id, GetAvailableRelationByPhysicalGroup(session, physicalDao, id, relations, false));
                    }
                    break;

                // ホストグループ
                case ElementType.ServerDefinition:
                    foreach (Guid id in resourceList)
                    {
                        result.Add(id, GetAvailableRelationByHost(session, hostDao, groupDao, id, relations));
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// マシンの継承判定
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machineDao"></param>
        /// <param name="mangerDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="machineId"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static Dictionary<Guid, RoleRelation> EnumerateAvailableRelationByMachine(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.ServerGroup groupDao, Dao.PhysicalGroup physicalDao, List<Guid> machineIdList, Dictionary<Guid, RoleRelation> relations)
        {
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }
            if (groupDao == null)
            {
                groupDao = session.GetDao<Dao.ServerGroup>();
            }
            if (managerDao == null)
            {
                managerDao = session.GetDao<Dao.Manager>();
            }
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }

            if (machineIdList == null || machineIdList.Count < 0)
            {
                return null;
            }

            // Machines are indexed by id; ids that do not read back as machines are dropped
            // without error.
            Dictionary<Guid, Machine> resourceIdAndMachine = new Dictionary<Guid, Machine>();
            foreach (Machine machine in machineDao.Enumerate(machineIdList))
            {
                resourceIdAndMachine[machine.Identifier] = machine;
            }

            if (resourceIdAndMachine == null)
            {
                return null;
            }

            // サーバーグループからのロール設定の探索
            Dictionary<Guid, RoleRelation> groupRelationPair = new Dictionary<Guid, RoleRelation>();
            Dictionary<Guid, Guid> runningMachineAndGroupPair = new Dictionary<Guid, Guid>();
            // Three whole-tree walks follow, none of which depends on machineIdList. Each returns
            // group or host id → resolved relation and fills a map from machine to group, or from
            // VM to VMS host, used for the lookups below.
            groupRelationPair = EnumerateAvailableRelationByServerGroup(groupDao, machineDao, relations, runningMachineAndGroupPair);

            // 仮想リソースからのロール設定の探索
            Dictionary<Guid, RoleRelation> virtualGroupRelationPair = new Dictionary<Guid, RoleRelation>();
            Dictionary<Guid, Guid> vmAndVMServerPair = new Dictionary<Guid, Guid>();
            virtualGroupRelationPair = EnumerateAvailableRelationByVirtualResource(physicalDao, machineDao, managerDao, relations, vmAndVMServerPair);
            
            // 物理グループからのロール設定の探索
            Dictionary<Guid, RoleRelation> physicalGroupRelationPair = new Dictionary<Guid, RoleRelation>();
            Dictionary<Guid, Guid> machineAndPhysicalGroupPair = new Dictionary<Guid, Guid>();
            physicalGroupRelationPair = EnumerateAvailableRelationByPhysicalGroup(physicalDao, machineDao, relations, machineAndPhysicalGroupPair);
            
            Dictionary<Guid, RoleRelation> result = new Dictionary<Guid, RoleRelation>();
            // Precedence for each machine: first, a VMS host's own or datacenter-inherited
            // relation. Next, for a running machine, its server group's resolved relation if it
            // takes over. Next, for a virtual server, its VMS host's relation if it takes over,
            // then that host's physical group. Last, the machine's own physical group. A machine
            // matching none is left out. Only group-level and VMS-level relations feed this
            // result.
            foreach (Machine machine in resourceIdAndMachine.Values)
            {
                if ((machine.Type & MachineType.VirtualMachineServerManager) == MachineType.VirtualMachineServerManager
                    && virtualGroupRelationPair.ContainsKey(machine.Identifier))
                {
                    result.Add(machine.Identifier, virtualGroupRelationPair[machine.Identifier]);
                }
                // 稼働中マシン
                else if (runningMachineAndGroupPair.ContainsKey(machine.Identifier)
                    && groupRelationPair.ContainsKey(runningMachineAndGroupPair[machine.Identifier]) && groupRelationPair[runningMachineAndGroupPair[machine.Identifier]].IsTakeOverRole)
                {
                    result.Add(machine.Identifier, groupRelationPair[runningMachineAndGroupPair[machine.Identifier]]);
                }
                else
                {
                    // 仮想サーバー
                    if ((machine.Type & MachineType.VirtualServer) == MachineType.VirtualServer)
                    {
                        // Example: VM v runs on VMS host h in datacenter d, and d carries a
                        // takeover relation R. The virtual-resource walk gave h the entry R, so v
                        // gets R here through vmAndVMServerPair. If d's relation did not take
                        // over, h has no entry and v falls to the physical-group tests.
                        if (vmAndVMServerPair.ContainsKey(machine.Identifier)
                            && virtualGroupRelationPair.ContainsKey(vmAndVMServerPair[machine.Identifier]) && virtualGroupRelationPair[vmAndVMServerPair[machine.Identifier]].IsTakeOverRole)
                        {
                            result.Add(machine.Identifier, virtualGroupRelationPair[vmAndVMServerPair[machine.Identifier]]);
                            continue;
                        }
                        if (vmAndVMServerPair.ContainsKey(machine.Identifier)
                            && machineAndPhysicalGroupPair.ContainsKey(vmAndVMServerPair[machine.Identifier])
                            && physicalGroupRelationPair.ContainsKey(machineAndPhysicalGroupPair[vmAndVMServerPair[machine.Identifier]]) && physicalGroupRelationPair[machineAndPhysicalGroupPair[vmAndVMServerPair[machine.Identifier]]].IsTakeOverRole)
                        {
                            result.Add(machine.Identifier, physicalGroupRelationPair[machineAndPhysicalGroupPair[vmAndVMServerPair[machine.Identifier]]]);
                            continue;
                        }
                    }

                    if (machineAndPhysicalGroupPair.ContainsKey(machine.Identifier)
                        && physicalGroupRelationPair.ContainsKey(machineAndPhysicalGroupPair[machine.Identifier]) && physicalGroupRelationPair[machineAndPhysicalGroupPair[machine.Identifier]].IsTakeOverRole)
                    {
                        result.Add(machine.Identifier, physicalGroupRelationPair[machineAndPhysicalGroupPair[machine.Identifier]]);
                    }
                    continue;
                }
            }

            return result;
        }

        /// <summary>
        /// サーバーグループの継承判定 及び、マシンと実行グループを紐付ける情報も取得
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="relations"></param>
        /// <param name="runningMachineList"></param>
        /// <returns></returns>
        private static Dictionary<Guid, RoleRelation> EnumerateAvailableRelationByServerGroup(Dao.ServerGroup groupDao, Dao.Machine machineDao, Dictionary<Guid, RoleRelation> relations, Dictionary<Guid, Guid> runningMachineList)
        {
            // Walks the whole server-group tree from the top groups. A top group records its own
            // relation only when it takes over; the recursion lets children without a takeover
            // relation of their own inherit their parent's entry.
            Dictionary<Guid, RoleRelation> groupRelationPair = new Dictionary<Guid, RoleRelation>();


            // 最上位のグループを取得し判定
            List<ServerGroup> list = new List<ServerGroup>(groupDao.EnumerateTop());

            foreach (ServerGroup top in list)
            {
                // 設定されていればロール設定を継承
                if (relations.ContainsKey(top.Identifier) && relations[top.Identifier].IsTakeOverRole)
                {
                    groupRelationPair[top.Identifier] = relations[top.Identifier];
                }

                // グループ内マシンは一次元配列
                foreach (Machine runningMachine in machineDao.EnumerateRunning(top))
                {
                    // A running machine is keyed to the group's Identifier. The lookup at the
                    // machine step uses this value as the group key.
                    runningMachineList[runningMachine.Identifier] = top.Identifier;
                }

                // 子グループの設定を判定
                EnumerateAvailableRelationBySubGroup(groupDao, machineDao, top, groupRelationPair, relations, runningMachineList);
            }

            return groupRelationPair;
        }

        /// <summary>
        /// サブグループの継承判定 及び、マシンと実行グループを紐付ける情報も取得
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="relations"></param>
        /// <param name="runningMachineList"></param>
        /// <returns></returns>
        private static void EnumerateAvailableRelationBySubGroup(Dao.ServerGroup groupDao, Dao.Machine machineDao, ServerGroup parent, Dictionary<Guid, RoleRelation> groupRelationPair, Dictionary<Guid, RoleRelation> relations, Dictionary<Guid, Guid> runningMachineList)
        {
            // 子グループを判定
            List<ServerGroup> childList = new List<ServerGroup>(groupDao.Enumerate(parent));

            // A child's own takeover relation replaces the inherited one. A child whose relation
            // does not take over, or which has none, inherits the parent's entry if there is one.
            // Example: top T with takeover R1 contains child C with non-takeover R2, so C's entry
            // is R1, and a grandchild under C also gets R1. Recursion depth equals tree depth.
            foreach (ServerGroup child in childList)
            {
                // 設定されていればロール設定を継承
                if (relations.ContainsKey(child.Identifier) && relations[child.Identifier].IsTakeOverRole)
                {
                    groupRelationPair[child.Identifier] = relations[child.Identifier];
                }
                // 設定されていない場合は親の設定を引き継ぐ
                else if (groupRelationPair.ContainsKey(parent.Identifier) && groupRelationPair[parent.Identifier].IsTakeOverRole)
                {
                    groupRelationPair[child.Identifier] = groupRelationPair[parent.Identifier];
                }

                // グループ内マシンは一次元配列
                foreach (Machine runningMachine in machineDao.EnumerateRunning(child))
                {
                    runningMachineList[runningMachine.Identifier] = child.ParentGroupId;
                }

                // 子グループの設定を判定
                EnumerateAvailableRelationBySubGroup(groupDao, machineDao, child, groupRelationPair, relations, runningMachineList);
            }
        }

        /// <summary>
        /// VMS継承判定及び、マシンとVMSマネージャを紐付ける情報も取得
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="managerDao"></param>
        /// <param name="relations"></param>
        /// <param name="vmAndVMServerPair"></param>
        /// <returns></returns>
        private static Dictionary<Guid, RoleRelation> EnumerateAvailableRelationByVirtualResource(Dao.PhysicalGroup physicalDao, Dao.Machine machineDao, Dao.Manager managerDao, Dictionary<Guid, RoleRelation> relations, Dictionary<Guid, Guid> vmInVmsList)
        {
            // Walks datacenters (physical groups of Physical type) and their VM server hosts.
            // Unlike the group walks, a datacenter's own relation and a host's own relation are
            // recorded even when they do not take over. A host without one inherits the
            // datacenter's relation only if that relation takes over. Every VM of a host is mapped
            // to the host machine's id.
            Dictionary<Guid, RoleRelation> result = new Dictionary<Guid, RoleRelation>();

            List<PhysicalGroup> list = new List<PhysicalGroup>(physicalDao.Enumerate(PhysicalGroupType.Physical));
            foreach (PhysicalGroup dataCenter in list)
            {
                if (relations.ContainsKey(dataCenter.Identifier))
                {
                    result[dataCenter.Identifier] = relations[dataCenter.Identifier];
                }

                foreach (Machine machine in machineDao.Enumerate(dataCenter))
                {
                    // A machine counts as a VMS host when managerDao.Find returns a manager for it
                    // that ManagerUtility.IsVMServerManager accepts.
                    Manager vmsManager = managerDao.Find(machine);
                    if (vmsManager != null && ManagerUtility.IsVMServerManager(vmsManager))
                    {
                        // VMSマシンの判定
                        if (relations.ContainsKey(machine.Identifier))
                        {
                            result[machine.Identifier] = relations[machine.Identifier];
                        }
                        else if (relations.ContainsKey(dataCenter.Identifier) && relations[dataCenter.Identifier].IsTakeOverRole)
                        {
                            result[machine.Identifier] = relations[dataCenter.Identifier];
                        }

                        foreach (Machine vm in machineDao.Enumerate(vmsManager))
                        {
                            // 仮想インスタンスで紐付けるVMSマネージャを記録
                            vmInVmsList[vm.Identifier] = machine.Identifier;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 物理グループの取得 及び、グループとマシンの紐付ける情報も取得
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static Dictionary<Guid, RoleRelation> EnumerateAvailableRelationByPhysicalGroup(Dao.PhysicalGroup groupDao, Dao.Machine machineDao, Dictionary<Guid, RoleRelation> relations, Dictionary<Guid, Guid> machineInPhysicalList)
        {
            // Same inheritance rules as the server-group walk, applied to physical groups.
            // Machines map to the group that lists them; a machine listed in several groups keeps
            // the last one visited, because the indexer overwrites.
            Dictionary<Guid, RoleRelation> result = new Dictionary<Guid, RoleRelation>();

            List<PhysicalGroup> list = new List<PhysicalGroup>();

            // 最上位のグループを取得し判定
            List<PhysicalGroup> tempTopList = new List<PhysicalGroup>(groupDao.EnumerateTop());
            // A single Root node at the top is skipped, and its children act as the top groups.
            if (tempTopList.Count == 1 && tempTopList[0].NodeType == NodeType.Root)
            {
                // 物理ルートの場合は一つ下のものから扱う
                foreach (PhysicalGroup temp in groupDao.Enumerate(tempTopList[0], default(Dependency)))
                {
                    list.Add(temp);
                }
            }
            else
            {
                foreach (PhysicalGroup temp in tempTopList)
                {
                    list.Add(temp);
                }
            }

            foreach (PhysicalGroup top in list)
            {
                // 設定されていればロール設定を継承
                if (relations.ContainsKey(top.Identifier) && relations[top.Identifier].IsTakeOverRole)
                {
                    result[top.Identifier] = relations[top.Identifier];
                }

                // グループ内マシンは一次元配列
                foreach (Machine machine in machineDao.Enumerate(top))
                {
                    // Machines listed directly in a top group map to that group's id.
                    machineInPhysicalList[machine.Identifier] = top.Identifier;
                }

                // 子グループの設定を判定
                EnumerateAvailableRelationBySubPhysicalGroup(groupDao, machineDao, top, result, relations, machineInPhysicalList);
            }

            return result;
        }

        /// <summary>
        /// 物理グループの継承判定 及び、マシンと実行グループを紐付ける情報も取得
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="parent"></param>
        /// <param name="groupRelationPair"></param>
        /// <param name="relations"></param>
        /// <param name="machineInPhysicalList"></param>
        private static void EnumerateAvailableRelationBySubPhysicalGroup(Dao.PhysicalGroup groupDao, Dao.Machine machineDao, PhysicalGroup parent, Dictionary<Guid, RoleRelation> groupRelationPair, Dictionary<Guid, RoleRelation> relations, Dictionary<Guid, Guid> machineInPhysicalList)
        {
            // 子グループを判定
            List<PhysicalGroup> childList = new List<PhysicalGroup>(groupDao.Enumerate(parent, default(Dependency)));

            foreach (PhysicalGroup child in childList)
            {
                // 設定されていればロール設定を継承
                if (relations.ContainsKey(child.Identifier) && relations[child.Identifier].IsTakeOverRole)
                {
                    groupRelationPair[child.Identifier] = relations[child.Identifier];
                }
                // 設定されていない場合は親の設定を引き継ぐ
                else if (groupRelationPair.ContainsKey(parent.Identifier) && groupRelationPair[parent.Identifier].IsTakeOverRole)
                {
                    groupRelationPair[child.Identifier] = groupRelationPair[parent.Identifier];
                }

                // グループ内マシンは一次元配列
                foreach (Machine machine in machineDao.Enumerate(child))
                {
                    machineInPhysicalList[machine.Identifier] = child.Identifier;
                }

                // 子グループの設定を判定
                EnumerateAvailableRelationBySubPhysicalGroup(groupDao, machineDao, child, groupRelationPair, relations, machineInPhysicalList);
            }
        }

        /// <summary>
        /// マシンの継承判定
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machineDao"></param>
        /// <param name="mangerDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="machineId"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationByMachine(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.ServerGroup groupDao, Dao.PhysicalGroup physicalDao, Guid machineId, Dictionary<Guid, RoleRelation> relations)
        {
            // A relation placed on the machine itself is returned whether or not it takes over.
            // Failing that, the machine's parent resources are tried in the order
            // EnumerateParentResourceId yields them, and the first parent with a takeover relation
            // wins. Null is returned when none does.
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }

            // マシンに関しては自分自身を見ない
            if (relations.ContainsKey(machineId))
            {
                return relations[machineId];
            }

            // サーバーグループ
            foreach (Guid id in machineDao.EnumerateParentResourceId(machineId))
            {
                if (relations.ContainsKey(id) && relations[id].IsTakeOverRole)
                {
                    return relations[id];
                }
            }
            
            // ソートオーダー未解決マシンなどは、ツリーに情報が出ないので、拾えない

            return null;
        }

        /// <summary>
        /// サーバーグループの判定
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="groupId"></param>
        /// <param name="relations"></param>
        /// <param name="isParent"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationByServerGroup(Transaction session, Dao.ServerGroup groupDao, Guid groupId, Dictionary<Guid, RoleRelation> relations, bool isParent)
        {
            if (groupDao == null)
            {
                groupDao = session.GetDao<Dao.ServerGroup>();
            }

            // Walks upward: the starting group's own relation counts even without takeover
            // (isParent false), while each ancestor's counts only with takeover. The walk ends
            // with null when Read finds no group for the parent id. Example: G1 with takeover R1
            // contains G2 with non-takeover R2, which contains G3 with none. Querying G3 skips
            // G2's R2 and returns R1; querying G2 returns R2.
            ServerGroup group = groupDao.Read(groupId);
            if(group == null)
            {
                return null;
            }

            if(relations.ContainsKey(group.Identifier))
            {
                if(!isParent || relations[group.Identifier].IsTakeOverRole)
                {
                    // 自身の設定は常に見る
                    // 引数の子の判定の場合、デフォルトでは見ない
                    return relations[group.Identifier];
                }
            }

            return GetAvailableRelationByServerGroup(session, groupDao, group.ParentGroupId, relations, true);
        }

        /// <summary>
        /// 物理グループの判定
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="groupId"></param>
        /// <param name="relations"></param>
        /// <param name="isParent"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationByPhysicalGroup(Transaction session, Dao.PhysicalGroup physicalDao, Guid groupId, Dictionary<Guid, RoleRelation> relations, bool isParent)
        {
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }

            // Same upward rule as the server-group search, with the parent taken from
            // GetParentGroupId.
            PhysicalGroup group = physicalDao.Read(groupId);
            if (group == null)
            {
                return null;
            }

            if (relations.ContainsKey(group.Identifier))
            {
                if (!isParent || relations[group.Identifier].IsTakeOverRole)
                {
                    // 自身の設定は常に見る
                    // 引数の子の判定の場合、デフォルトでは見ない
                    return relations[group.Identifier];
                }
            }

            return GetAvailableRelationByPhysicalGroup(session, physicalDao, physicalDao.GetParentGroupId(group.Identifier), relations, true);
        }

        /// <summary>
        /// リソースマネージャの判定
        /// </summary>
        /// <param name="managerDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="noAccessRoleId">NoAccessが現環境で使われるかどうか</param>
        /// <param name="managerId"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationByManager(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.ServerGroup groupDao, Dao.PhysicalGroup physicalDao, Guid noAccessRoleId, Guid managerId, Dictionary<Guid, RoleRelation> relations)
        {
            if (managerDao == null)
            {
                managerDao = session.GetDao<Dao.Manager>();
            }
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }
            if (groupDao == null)
            {
                groupDao = session.GetDao<Dao.ServerGroup>();
            }
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }

            Manager manager = null;
            // The id is tried as a machine first, so a VMS machine id goes straight to the machine
            // search. A manager that is not a VM server manager is searched as a subsystem. A VM
            // server manager is resolved through the machine it is installed on.
            Machine machine = machineDao.Read(managerId);
            if (machine == null)
            {
                manager = managerDao.Read(managerId);
                if (manager == null)
                {
                    // 管理リソースが存在しない
                    return null;
                }
                // VMSは対象外
                if (!ManagerUtility.IsVMServerManager(manager))
                {
                    RoleRelation tempRelation = GetAvailableRelationBySubsystem(session, machineDao, managerDao, physicalDao, noAccessRoleId, manager, relations);
                    if (tempRelation != null)
                    {
                        // The returned relation is one of the objects held in relations, so
                        // setting this flag also changes the caller's entry, and later lookups on
                        // the same map see it as taking over.
                        tempRelation.IsTakeOverRole = true;
                    }
                    return tempRelation;
                }
                // 管理リソースそのものはツリーに載らないので、管理マシンに対する設定を探査
                machine = machineDao.Read(manager.InstalledMachineId);
                // A VM server manager whose installed machine no longer reads back has no
                // governing relation.
                if (machine == null)
                {
                    return null;
                }
            }

            // 管理リソースの稼働マシンを判定し、設定されていたら引き継ぐことにする
            return GetAvailableRelationByMachine(session, machineDao, managerDao, groupDao, physicalDao, machine.Identifier, relations);
        }

        /// <summary>
        /// サブシステム判定
        /// </summary>
        /// <param name="session"></param>
        /// <param name="groupDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="managerDao"></param>
        /// <param name="subsystem"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationBySubsystem(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.PhysicalGroup physicalDao, Guid noAccessRoleId, Manager subsystem, Dictionary<Guid, RoleRelation> relations)
        {
            if (managerDao == null)
            {
                managerDao = session.GetDao<Dao.Manager>();
            }
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }

            // Searches a non-VMS manager's datacenters, then its managed machines, for any
            // relation whose role is not the NoAccess role. Takeover is not required at the
            // datacenter step.
            if (ManagerUtility.IsVMServerManager(subsystem))
            {
                // この判定には来ない
                return null;
            }
            
            List<Guid> allMachineList = new List<Guid>();

            // 先行でDataCenterの判定を行う
            foreach (PhysicalGroup dc in physicalDao.Enumerate(subsystem, PhysicalGroupType.Physical))
            {
                // For each datacenter, its own relation is tried before its VMS hosts' relations,
                // and the first usable one ends the search.
                if (relations.ContainsKey(dc.Identifier) && relations[dc.Identifier].RoleId != noAccessRoleId)
                {
                    return relations[dc.Identifier];
                }
                foreach (Machine m in machineDao.Enumerate(dc))
                {
                    if ((m.Type & MachineType.VirtualMachineServerManager) == MachineType.VirtualMachineServerManager
                        && relations.ContainsKey(m.Identifier) && relations[m.Identifier].RoleId != noAccessRoleId)
                    {
                        return relations[m.Identifier];
                    }
                }
            }

            // チェック用にサブシステム配下の管理マシンを取得
            foreach (Machine machine in machineDao.Enumerate(subsystem))
            {
                allMachineList.Add(machine.Identifier);
            }

            // A subsystem without managed machines has nothing more to search.
            if (allMachineList.Count <= 0)
            {
                return null;
            }

            List<RoleRelation> alivableRelationList = new List<RoleRelation>();
            
            // どっこかで設定があれば渡すようにする
            foreach (Guid machineId in allMachineList)
            {
                foreach (KeyValuePair<Guid, RoleRelation> tempPair in relations)
                {
                    alivableRelationList.AddRange(GetAvailableRoleRelationList(session, machineId, ElementType.Machine, new Dictionary<Guid, List<RoleRelation>> { { machineId, new List<RoleRelation> { tempPair.Value } } }));
                }
            }

            // Candidates are taken in the order they were gathered; the first whose role is not
            // the NoAccess role wins.
            foreach (RoleRelation tempalivableRelation in alivableRelationList)
            {
                if (tempalivableRelation.RoleId != noAccessRoleId)
                {
                    return tempalivableRelation;
                }
            }

            return null;
        }

        /// <summary>
        /// ホストグループの判定
        /// </summary>
        /// <param name="hostDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="hostId"></param>
        /// <param name="relations"></param>
        /// <returns></returns>
        private static RoleRelation GetAvailableRelationByHost(Transaction session, Dao.ServerDefinition hostDao, Dao.ServerGroup groupDao, Guid hostId, Dictionary<Guid, RoleRelation> relations)
        {
            if (hostDao == null)
            {
                hostDao = session.GetDao<Dao.ServerDefinition>();
            }

            // A host definition is never looked up as a target here. Only its owner server group
            // and that group's ancestors are searched, with the owner's own relation counting even
            // without takeover.
            ServerDefinition host = hostDao.Read(hostId);
            if (host == null)
            {
                return null;
            }

            // Hostは親グループしか見ない
            return GetAvailableRelationByServerGroup(session, groupDao, host.OwnerGroupId, relations, false);
        }

        /// <summary>
        /// チェック可能なAPI（Methods）であるかどうか
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static bool IsCheckedAsRoleAPI(string methodName)
        {
            // Looks up the public method on UniversalConnectorServer by name. An overloaded name
            // makes Type.GetMethod throw AmbiguousMatchException, and an unknown name yields null,
            // on which Attribute.GetCustomAttributes throws ArgumentNullException. Role checking
            // is opt-in: only methods carrying RoleEffectiveAttribute are checked.
            Type type = typeof(UniversalConnectorServer);
            MethodInfo methodInfo = type.GetMethod(methodName);
            Attribute[] methodAttributes = Attribute.GetCustomAttributes(methodInfo);

            if (methodAttributes == null || methodAttributes.Length == 0)
            {
                return false;
            }

            foreach (Attribute att in methodAttributes)
            {
                if (att is UniversalConnectorServer.RoleEffectiveAttribute)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rollの戻り値のFilteringが可能なAPIであるかどうか
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static bool IsTargetAPIofRoleFiltering(string methodName)
        {
            // Opposite default to IsCheckedAsRoleAPI: return-value filtering is opt-out, so every
            // method is filtered unless it carries NotRoleFilterAttribute. The same name-lookup
            // rules and exceptions apply.
            Type type = typeof(UniversalConnectorServer);
            MethodInfo methodInfo = type.GetMethod(methodName);
            Attribute[] methodAttributes = Attribute.GetCustomAttributes(methodInfo);

            if (methodAttributes == null || methodAttributes.Length == 0)
            {
                return true;
            }

            foreach (Attribute att in methodAttributes)
            {
                if (att is UniversalConnectorServer.NotRoleFilterAttribute)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ビュー表示用にリソースの状態を返すこと
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public static ElementType GetElementTypeByResourceId(Guid resourceId)
        {
            // Opens and disposes its own transaction for the probe.
            ElementType type = ElementType.Unknown;

            // Sessionの作成
            using (ZenvoNor.ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
                Dao.PhysicalGroup physicalDao = session.GetDao<Dao.PhysicalGroup>();
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                Dao.ServerDefinition hostDao = session.GetDao<Dao.ServerDefinition>();

                type = GetElementTypeByResourceId(session, machineDao, managerDao, groupDao, physicalDao, hostDao, resourceId);
            }

            return type;
        }

        /// <summary>
        /// ViewをResourceIdから取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machineDao"></param>
        /// <param name="managerDao"></param>
        /// <param name="groupDao"></param>
        /// <param name="physicalDao"></param>
        /// <param name="hostDao"></param>
        /// <param name="targetResourceId"></param>
        /// <returns></returns>
        private static ElementType GetElementTypeByResourceId(Transaction session, Dao.Machine machineDao, Dao.Manager managerDao, Dao.ServerGroup groupDao, Dao.PhysicalGroup physicalDao, Dao.ServerDefinition hostDao, Guid targetResourceId)
        {
            ElementType type = ElementType.Unknown;

            if (groupDao == null)
            {
                groupDao = session.GetDao<Dao.ServerGroup>();
            }
            if (physicalDao == null)
            {
                physicalDao = session.GetDao<Dao.PhysicalGroup>();
            }
            if (managerDao == null)
            {
                managerDao = session.GetDao<Dao.Manager>();
            }
            if (machineDao == null)
            {
                machineDao = session.GetDao<Dao.Machine>();
            }
            if (hostDao == null)
            {
                hostDao = session.GetDao<Dao.ServerDefinition>();
            }

            // Probe order: host definition, server group, physical group, manager, machine. The
            // first table holding the id decides, each miss costs one read, and an id found
            // nowhere gives Unknown.
            if (hostDao.Read(targetResourceId) != null)
            {
                return ElementType.ServerDefinition;
            }
            else if (groupDao.Read(targetResourceId) != null)
            {
                return ElementType.ServerGroup;
            }
            else if (physicalDao.Read(targetResourceId) != null)
            {
                return ElementType.PhysicalGroup;
            }
            else if (managerDao.Read(targetResourceId) != null)
            {
                return ElementType.Manager;
            }
            else if (machineDao.Read(targetResourceId) != null)
            {
                return ElementType.Machine;
            }

            return type;
        }


        /// <summary>
        /// アカウントの起動に関わらず、動作を変えていただきたい。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiReturnValue"></param>
        /// <returns></returns>
        public static T CheckAccessAuthorityToResources<T>(T apiReturnValue)
        {
            // Filters an API return value down to what the logged-on user's roles reach. The
            // branch is chosen from the static type T, so a value passed as object or as a base
            // type comes back unfiltered; the non-generic overload uses the runtime type instead.
            // UserAccount results and null pass through untouched.
            if (apiReturnValue == null)
            {
                return apiReturnValue;
            }

            Type returnValueType = typeof(T);

            if (returnValueType == typeof(Model.UserAccount))
            {
                return apiReturnValue;
            }

            try
            {
                UserAccount user = UserManagement.GetLogOnUser();

                // Sessionの作成
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // The initial user and the TALTANOR system user see everything unfiltered. Every
                    // other user is filtered, including administrators.
                    if (UserManagement.IsInitUser() || UserManagement.IsTaltanorSystemUser())
                    {
                        return apiReturnValue;
                    }
                    // FilterResourceWithRole returns either a new container of a type assignable
                    // to T or the value itself, so this cast holds for the handled types.
                    return (T)FilterResourceWithRole(session, user, apiReturnValue, returnValueType);
                }
            }
            catch (Exception ex)
            {
                //debug log
                Logger.DebugLogging(DLevel.ERROR, "Role Filtering is failed : " + ex.Message);
                // Failures are logged at ERROR with the message only, then rethrown with the
                // original stack by the bare throw.
                throw;
            }
        }

        /// <summary>
        /// Runtime-typed form. GetType never returns an interface type, so only the concrete-type
        /// branches of FilterResourceWithRole can match: a List&lt;Machine&gt; matches, while a
        /// value known only by an interface passes through. UserAccount results are not exempted
        /// explicitly here, but they reach the final pass-through branch anyway.
        /// </summary>
        public static Object CheckAccessAuthorityToResources(Object apiReturnValue)
        {
            if (apiReturnValue == null)
            {
                return null;
            }

            try
            {
                UserAccount user = UserManagement.GetLogOnUser();

                // Sessionの作成
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    if (UserManagement.IsInitUser() || UserManagement.IsTaltanorSystemUser())
                    {
                        return apiReturnValue;
                    }
                    Type returnValueType = apiReturnValue.GetType();
                    return FilterResourceWithRole(session, user, apiReturnValue, returnValueType);
                }
            }
            catch (Exception ex)
            {
                //debug log
                Logger.DebugLogging(DLevel.ERROR, "Role Filtering is failed : " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// アカウントの起動に関わらず、動作を変えていただきたい。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="session"></param>
        /// <param name="apiReturnValue"></param>
        /// <returns></returns>
        public static T CheckAccessAuthorityToResources<T>(Transaction session, T apiReturnValue)
        {
            // Uses the caller's session and leaves it open; otherwise follows the same rules as
            // the session-less generic form.
            if (apiReturnValue == null)
            {
                return apiReturnValue;
            }

            Type returnValueType = typeof(T);

            if (returnValueType == typeof(Model.UserAccount))
            {
                return apiReturnValue;
            }

            try
            {
                UserAccount user = UserManagement.GetLogOnUser();

                if (UserManagement.IsInitUser() || UserManagement.IsTaltanorSystemUser())
                {
                    return apiReturnValue;
                }
                return (T)FilterResourceWithRole(session, user, apiReturnValue, returnValueType);
            }
            catch (Exception ex)
            {
                //debug log
                Logger.DebugLogging(DLevel.ERROR, "Role Filtering is failed : " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// リソースの判定
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="session"></param>
        /// <param name="apiReturnValue"></param>
        /// <returns></returns>
        private static object FilterResourceWithRole<T>(Transaction session, UserAccount logOnUser, T apiReturnValue, Type returnValueType)
        {
            // Dispatches on exact type equality, so subclasses of the listed types reach the final
            // branch and come back unfiltered. Each handled branch builds a new container of kept
            // items and leaves the input container unchanged.
            if (returnValueType == typeof(MachineCollection))
            {
                MachineCollection targetList = apiReturnValue as MachineCollection;
                MachineCollection checkedResourceList = new MachineCollection();
                
                FilterResourceWithRole<MachineCollection, Machine>(session, targetList, checkedResourceList, logOnUser, ElementType.Machine);
                return checkedResourceList;
            }
            else if (returnValueType == typeof(MachineDetailCollection))
            {
                MachineDetailCollection targetList = apiReturnValue as MachineDetailCollection;
                MachineDetailCollection checkedResourceList = new MachineDetailCollection();

                FilterResourceWithRole<MachineDetailCollection, MachineDetail>(session, targetList, checkedResourceList, logOnUser, ElementType.Machine);
                return checkedResourceList;
            }
            else if (returnValueType == typeof(IEnumerable<Machine>)
                    || returnValueType == typeof(IList<Machine>)
                    || returnValueType == typeof(List<Machine>))
            {
                // For IEnumerable<Machine> and IList<Machine>, the value must actually be a
                // List<Machine>; otherwise the as cast gives null and the enumeration in the
                // generic filter fails. The same holds for the other interface branches below.
                List<Machine> targetList = apiReturnValue as List<Machine>;
                List<Machine> checkedResourceList = new List<Machine>();

                FilterResourceWithRole<List<Machine>, Machine>(session, targetList, checkedResourceList, logOnUser, ElementType.Machine);
                return checkedResourceList;
            }
            else if (returnValueType == typeof(IEnumerable<MachineDetail>)
                    || returnValueType == typeof(IList<MachineDetail>)
                    || returnValueType == typeof(List<MachineDetail>))
            {
                List<MachineDetail> targetList = apiReturnValue as List<MachineDetail>;
                List<MachineDetail> checkedResourceList = new List<MachineDetail>();

                FilterResourceWithRole<List<MachineDetail>, MachineDetail>(session, targetList, checkedResourceList, logOnUser, ElementType.Machine);
                return checkedResourceList;
            }
            else if (returnValueType == typeof(PhysicalGroup))
            {
                // 物理グループ用
                PhysicalGroup returnPhysicalGroup = apiReturnValue as PhysicalGroup;
                // A datacenter passes without a role check. Any other physical group is checked as
                // a one-item list, and a denied group comes back as a new empty PhysicalGroup
                // rather than null.
                if (returnPhysicalGroup != null && returnPhysicalGroup.Type == PhysicalGroupType.Physical)
                {
                    return apiReturnValue;
                }
                
                List<PhysicalGroup> targetList = new List<PhysicalGroup>() { apiReturnValue as PhysicalGroup };
                List<PhysicalGroup> checkedResourceList = new List<PhysicalGroup>();

                FilterResourceWithRole<List<PhysicalGroup>, PhysicalGroup>(session, targetList, checkedResourceList, logOnUser, ElementType.PhysicalGroup);

                if (checkedResourceList == null || checkedResourceList.Count == 0)
                {
                    return new PhysicalGroup();
                }
                return checkedResourceList[0];
            }
            else if (returnValueType == typeof(PhysicalGroupCollection))
            {
                PhysicalGroupCollection targetList = apiReturnValue as PhysicalGroupCollection;
                PhysicalGroupCollection checkedResourceList = new PhysicalGroupCollection();

                FilterResourceWithRole<PhysicalGroupCollection, PhysicalGroup>(session, targetList, checkedResourceList, logOnUser, ElementType.PhysicalGroup);
                return checkedResourceList;
            }
            else if (returnValueType == typeof(ManagerCollection)
                    || returnValueType == typeof(IEnumerable<Manager>)
                    || returnValueType == typeof(IList<Manager>)
                    || returnValueType == typeof(List<Manager>))
            {
                // 少し特殊だが、Mangerに入っているVMSは通さないように。
                List<Manager> apiManagerList = new List<Manager>();

                // A ManagerCollection is copied into a list so both forms share the code below;
                // the result is repacked into a ManagerCollection at the end.
                if (returnValueType == typeof(ManagerCollection))
                {
                    ManagerCollection apiManagerCollection = apiReturnValue as ManagerCollection;
                    foreach (Manager manager in apiManagerCollection)
                    {
                        apiManagerList.Add(manager);
                    }
                }
                else
                {
                    apiManagerList = apiReturnValue as List<Manager>;
                }

                // Managers that are not virtual, not VM server managers, and not of the Node,
                // VMManager or VmManagerUnreigister types are kept whatever the roles say. They
                // are appended after the role-filtered ones when missing, so only the excluded
                // kinds can be removed, and appended managers move to the end. Example: input
                // [vms1, sub1] where the roles reach neither gives [sub1].
                List<Manager> nonUserAuthorityCheckManagerList = new List<Manager>();

                foreach (Manager tempManager in apiManagerList)
                {
                    if (!ManagerUtility.IsVirtualManager(tempManager)
                        && !ManagerUtility.IsVMServerManager(tempManager)
                        && tempManager.Type != ManagerType.Node
                        // 上記三つ条件で外れないとは思うが念のため
                        && tempManager.Type != ManagerType.VMManager
                        && tempManager.Type != ManagerType.VmManagerUnreigister)
                    {
                        nonUserAuthorityCheckManagerList.Add(tempManager);
                    }
                }

                List<Manager> checkedResourceList = new List<Manager>();
                // The role filter runs over every manager, including those re-added below
                // regardless of its outcome.
                FilterResourceWithRole<List<Manager>, Manager>(session, apiManagerList, checkedResourceList, logOnUser, ElementType.Manager);

                List<Guid> checkedResourceIdList = new List<Guid>();
                foreach (Manager manager in checkedResourceList)
                {
                    checkedResourceIdList.Add(manager.Identifier);
                }

                foreach (Manager manager in nonUserAuthorityCheckManagerList)
                {
                    // Compared by Identifier, so a manager kept by both paths appears only once.
                    if (!checkedResourceIdList.Contains(manager.Identifier))
                    {
                        checkedResourceList.Add(manager);
                    }
                }

                if (returnValueType == typeof(ManagerCollection))
                {
                    ManagerCollection collection = new ManagerCollection();
                    foreach (Manager manager in checkedResourceList)
                    {
                        collection.Add(manager);
                    }
                    return collection;
                }
                return checkedResourceList;
            }
            else if (returnValueType == typeof(List<ServerGroup>)
                    || returnValueType == typeof(IList<ServerGroup>)
                    || returnValueType == typeof(IEnumerable<ServerGroup>))
            {

                List<ServerGroup> targetList = apiReturnValue as List<ServerGroup>;
                List<ServerGroup> checkedResourceList = new List<ServerGroup>();
                
                FilterResourceWithRole<List<ServerGroup>, ServerGroup>(session, targetList, checkedResourceList, logOnUser, ElementType.ServerGroup);

                return checkedResourceList;
            }
            else
            {
                return apiReturnValue;
            }
        }

        // targetListには対象リソースのModelCollectionを受けて、
        // Roleに付与されていないリソースを除外したものを
        // checkedResourceListに渡す
        /// <summary>
        /// リソースの判定
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="session"></param>
        /// <param name="targetList"></param>
        /// <param name="checkedResourceList"></param>
        /// <param name="logOnUser"></param>
        /// <param name="type"></param>
        private static void FilterResourceWithRole<T1, T2>(Transaction session, T1 targetList, T1 checkedResourceList, UserAccount logOnUser, ElementType type) where T1 : ICollection<T2> where T2 : ModelBase
        {
            // Keeps the items of targetList that the user's relations reach and that no reaching
            // relation marks as NoAccess. Kept items are added to checkedResourceList in input
            // order, and items are located by ElementId in the hierarchy given by type.
            Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.Manager mangerDao = session.GetDao<Dao.Manager>();
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
            Dao.PhysicalGroup physicalDao = session.GetDao<Dao.PhysicalGroup>();

            // The user's relations grouped by target id with system targets left out, which is the
            // shape GetAvailableRoleRelationList expects.
            Dictionary<Guid, List<RoleRelation>> resourceIdAndRoleRelation = new Dictionary<Guid, List<RoleRelation>>();
            foreach(RoleRelation tempRoleRelation in roleRelationDao.Enumerate(logOnUser))
            {
                if (tempRoleRelation.TargetResourceId != TARGET_SYSTEM_ID)
                {
                    if (resourceIdAndRoleRelation.ContainsKey(tempRoleRelation.TargetResourceId))
                    {
                        resourceIdAndRoleRelation[tempRoleRelation.TargetResourceId].Add(tempRoleRelation);
                    }
                    else
                    {
                        resourceIdAndRoleRelation.Add(tempRoleRelation.TargetResourceId, new List<RoleRelation> { tempRoleRelation });
                    }
                }
            }

            Dictionary<Guid, List<RoleRelation>> checkTargetResourceIdAndRoleRelation = new Dictionary<Guid, List<RoleRelation>>();
            // ElementIds must be distinct, because a repeated id makes Dictionary.Add throw
            // ArgumentException. Each item costs one GetAvailableRoleRelationList call, which
            // walks every relation of the user.
            foreach (T2 tempInstanceId in targetList)
            {
                List<RoleRelation> availableRoleRelationList = GetAvailableRoleRelationList(session, tempInstanceId.ElementId, type, resourceIdAndRoleRelation);
                if (availableRoleRelationList != null && availableRoleRelationList.Count > 0)
                {
                    checkTargetResourceIdAndRoleRelation.Add(tempInstanceId.ElementId, availableRoleRelationList);
                }
            }

            // roleが全てnoAccessのものは渡さない
            if (checkTargetResourceIdAndRoleRelation.Count <= 0)
            {
                // When nothing reached any item, checkedResourceList stays empty and the caller
                // returns an empty container.
                return;
            }
            foreach (T2 tempInstance in targetList)
            {
                // One NoAccess relation among those reaching an item hides it, even when another
                // relation grants access. Example: an item reached by both a granting relation and
                // a NoAccess relation is dropped, while one reached only by the granting relation
                // is kept.
                if (checkTargetResourceIdAndRoleRelation.ContainsKey(tempInstance.ElementId)
                    && !HaveNoAuthorityPrivilege(session, roleDao, checkTargetResourceIdAndRoleRelation[tempInstance.ElementId]))
                {
                    checkedResourceList.Add(tempInstance);
                }
            }
        }

        /// <summary>
        /// Returns true when any relation's role reads back with NoAuthority. Missing roles are
        /// ignored here, whereas HaveAccessAuthorityPrivilege treats a missing role as no access.
        /// </summary>
        private static bool HaveNoAuthorityPrivilege(Transaction session, Dao.Role roleDao, List<RoleRelation> roleRelationList)
        {
            foreach (RoleRelation relation in roleRelationList)
            {
                if (roleDao == null)
                {
                    roleDao = session.GetDao<Dao.Role>();
                }

                Model.Role role = roleDao.Read(relation.RoleId);
                if (role != null && (role.RoleType & RoleType.NoAuthority) == RoleType.NoAuthority)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 3bitRoleTypeに合わせ、OPEの種別UserAccountTypeを取得する
        /// </summary>
        /// <param name="roleType"></param>
        /// <returns></returns>
        internal static UserAccountType GetUserAuthority(RoleType roleType)
        {
            // Both WholeResourceRole and AdministratorRole are needed for Administrator, it and OperatorRole
            // for Operators, it and ObserverRole for Users. After that, Supervisor comes before PowerUser.
            // Everything else (roles over a part: their relations decide) maps to GeneralUser.
            if ((roleType & (RoleType.ForAll | RoleType.Administrator)) == (RoleType.ForAll | RoleType.Administrator))
            {
                // Examples: ForAll|Administrator gives Administrators, and so does
                // ForAll|Administrator|Operator because this test runs first.
                // ForAll|Operator|Observer gives Operators. Operator without ForAll passes none of
                // the first three tests, so it ends as Supervisor, PowerUser or GeneralUser.
                return UserAccountType.Administrators;
            }

            // The operators' role over everything (the shell's -permission operator) makes an operator, the
            // observers' a user.
            if ((roleType & (RoleType.ForAll | RoleType.Operator)) == (RoleType.ForAll | RoleType.Operator))
            {
                return UserAccountType.Operators;
            }

            if ((roleType & (RoleType.ForAll | RoleType.Observer)) == (RoleType.ForAll | RoleType.Observer))
            {
                return UserAccountType.Users;
            }

            // SupervisorRole and PowerUserRole are tested as masks, so every bit of the mask must
            // be present.
            if ((roleType & RoleType.SupervisorRole) == RoleType.SupervisorRole)
            {
                return UserAccountType.Supervisor;
            }

            if ((roleType & RoleType.PowerUserRole) == RoleType.PowerUserRole)
            {
                return UserAccountType.PowerUser;
            }

            if ((roleType & RoleType.ForSystem) == RoleType.ForSystem)
            {
                return UserAccountType.GeneralUser;
            }

            return UserAccountType.GeneralUser;
        }

        #region WebAPI

        /// <summary>
        /// ロール設定から DBからDAO経由で情報を拾い、RoleRelation情報を構築し直す
        /// </summary>
        /// <param name="session"></param>
        /// <param name="relation"></param>
        /// <returns></returns>
        internal static RoleRelation ConstructRoleRelation(Transaction session, RoleSetting roleSetting)
        {
            // roleSetting.Role and roleSetting.User must be non-null; their Identifiers and
            // LocationId are copied as they are.
            RoleRelation relation = new RoleRelation(roleSetting.Role.Identifier, roleSetting.User.Identifier);
            relation.IsTakeOverRole = roleSetting.IsTakeOver;
            relation.TargetResourceId = roleSetting.LocationId;

            // TargetTypeの設定
            string resourceName = string.Empty;
            // Classifies LocationId into TargetType; the display name it also returns is not
            // needed here.
            SetTargetTypeToRelation(session, relation, ref resourceName);

            // A location that SetTargetTypeToRelation cannot place leaves TargetType as the
            // constructor set it. An empty value is refused with the invalid-argument message
            // naming roleRelation.
            if (relation.TargetType == string.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
            }
            return relation;
        }

        /// <summary>
        /// ユーザリストからVMSの子アカウントを外す
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userList"></param>
        /// <param name="logOnUser"></param>
        /// <returns></returns>
        internal static List<UserAccount> GetAvailableUserList(Transaction session, List<UserAccount> userList, UserAccount logOnUser)
        {
            // A null or empty list is returned as the same reference. Otherwise the result holds
            // the child accounts UserManagement.GetChildUser reports for this list and logOnUser,
            // plus logOnUser itself when the list contains its id. Every other account is dropped.
            if (userList == null || userList.Count <= 0)
            {
                return userList;
            }

            // 子アカウント取得（VMS系のユーザーの配下が取得される）
            List<UserAccount> childList = new List<UserAccount>();
            UserManagement.GetChildUser(userList, childList, logOnUser);

            List<UserAccount> availableUserList = new List<UserAccount>();
            availableUserList.AddRange(childList);

            if (userList.Exists(user => user.Identifier == logOnUser.Identifier))
            {
                // Adds the logOnUser object that was passed in, not the matching instance from
                // userList.
                availableUserList.Add(logOnUser);
            }

            return availableUserList;
        }

        /// <summary>
        /// ロールの設定をVMSで使われている子ユーザが持っているものから外す
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleRelationList"></param>
        /// <param name="logOnUser"></param>
        /// <returns></returns>
        internal static List<RoleRelation> GetAvailableRoleSettingList(Transaction session, List<RoleRelation> roleRelationList, UserAccount logOnUser)
        {
            // Keeps relations owned by logOnUser or by one of its child accounts, with children
            // computed over every account in the store. A null or empty input is returned as the
            // same reference.
            if (roleRelationList == null || roleRelationList.Count <= 0)
            {
                return roleRelationList;
            }

            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            // 全アカウント取得
            List<UserAccount> allUserList = new List<UserAccount>(userDao.Enumerate());

            // 子アカウント取得（VMS系のユーザーの配下が取得される）
            List<UserAccount> childList = new List<UserAccount>();
            UserManagement.GetChildUser(allUserList, childList, logOnUser);

            List<RoleRelation> availableRelationList = new List<RoleRelation>();

            // Each relation does a linear Exists over childList.
            foreach (RoleRelation roleRelation in roleRelationList)
            {
                // ログオンユーザが設定しているのものはそのまま通し、VMS関連以外はそのまま通す
                if (logOnUser.Identifier == roleRelation.UserAccountId || childList.Exists(child => child.Identifier == roleRelation.UserAccountId))
                {
                    availableRelationList.Add(roleRelation);
                }
            }

            return availableRelationList;
        }

        /// <summary>
        /// ユーザーアカウントのDB確定処理
        /// </summary>
        /// <param name="session"></param>
        internal static void ConfirmUserAccount(Transaction session)
        {
            // Commits pending user-account changes through the DAO. OperationNotPermiitedException
            // is rewrapped as a plain Exception carrying only its message; the original type and
            // stack are not kept as an inner exception.
            try
            {
                Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
                userDao.Confirm();
            }
            catch (OperationNotPermiitedException ex)
            {
                // OperationNotPermitedだと、CLIクライアント側に潰されて見る。
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Roleに対するUserAccountの関連付けを行う
        /// </summary>
        /// <param name="session"></param>
        /// <param name="role"></param>
        /// <param name="userAccountIds"></param>
        internal static void RelateRoleToUserAccount(Transaction session, Model.Role role, IEnumerable<Guid> userAccountIds)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();

            // Ids that do not read back as accounts are skipped silently. Each relation gets the
            // target fixed by the role's flags (see ConstructRoleRelation) with takeover on, and
            // is created without checking for an existing one.
            foreach (Guid id in userAccountIds)
            {
                Model.UserAccount account = userDao.Read(id);
                if (account != null)
                {
                    RoleRelation roleRelation = ConstructRoleRelation(role, account, true);
                    roleRelationDao.Create(roleRelation);
                }
            }
        }

        /// <summary>
        /// UserAccountに対するRoleの関連付けを行う
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <param name="roleIds"></param>
        internal static void RelateUserToRole(Transaction session, Model.UserAccount user, IEnumerable<Guid> roleIds)
        {
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();

            // Mirror of RelateRoleToUserAccount from the user's side; unknown role ids are
            // skipped.
            foreach (Guid id in roleIds)
            {
                Model.Role role = roleDao.Read(id);
                if (role != null)
                {
                    RoleRelation roleRelation = ConstructRoleRelation(role, user, true);
                    roleRelationDao.Create(roleRelation);
                }
            }
        }

        /// <summary>
        /// Roleに対するUserの権限設定情報を作成するメソッド
        /// </summary>
        /// <param name="role"></param>
        /// <param name="userAccount"></param>
        /// <param name="isTakeOverRole"></param>
        /// <returns></returns>
        public static RoleRelation ConstructRoleRelation(Model.Role role, Model.UserAccount userAccount, bool isTakeOverRole)
        {
            // A null role or account, or one with an empty Identifier, raises a bare Exception
            // with no message.
            if (role == null || role.Identifier == Guid.Empty || userAccount == null || userAccount.Identifier == Guid.Empty)
            {
                throw new Exception();
            }

            RoleRelation result = new RoleRelation(role.Identifier, userAccount.Identifier);
            result.IsTakeOverRole = isTakeOverRole;

            // ターゲットの設定
            if ((role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
            {
                result.TargetResourceId = TARGET_SYSTEM_ID;
                result.TargetType = TARGET_System;
            }
            else if ((role.RoleType & RoleType.ForResource) == RoleType.ForResource)
            {
                result.TargetType = TARGET_AllResource;
            }
            else
            {
                result.TargetResourceId = Guid.Empty;
                result.TargetType = TARGET_All;
            }

            return result;
        }

        /// <summary>
        /// Role IDからRole情報のリスト取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        internal static Model.Role GetRole(Transaction session, Guid roleId)
        {
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            Model.Role role = roleDao.Read(roleId);
            
            if (role == null)
            {
                // A missing role raises an ArgumentException naming roleId.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleId"));
            }
            return role;
        }

        /// <summary>
        /// ロールIDリストからロール情報のリスト取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleIdList"></param>
        /// <returns></returns>
        internal static List<Model.Role> GetRoleList(Transaction session, IEnumerable<Guid> roleIdList)
        {
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            List<Model.Role> roleList = new List<Model.Role>();
            
            // Unknown ids are skipped; order follows roleIdList and duplicates are kept.
            foreach (Guid id in roleIdList)
            {
                Model.Role role = roleDao.Read(id);
                if (role != null)
                {
                    roleList.Add(role);
                }
            }
            return roleList;
        }

        /// <summary>
        /// ロールに紐付いて継承が作成可能なユーザを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <param name="roleType"></param>
        /// <returns></returns>
        internal static List<Model.Role> GetAvailableRoleList(Transaction session, Model.UserAccount user)
        {
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            List<Guid> idList = new List<Guid>();
            // Ids of roles the user already holds, deduplicated.
            foreach(Model.Role roleTemp in roleDao.Enumerate(user))
            {
                if (!idList.Contains(roleTemp.Identifier))
                {
                    idList.Add(roleTemp.Identifier);
                }
            }

            List<Model.Role> availableRoleList = new List<Model.Role>();
            foreach (Model.Role tempRole in roleDao.Enumerate())
            {
                // Offers roles the user does not hold yet, excluding ForAll roles. The Find guard
                // keeps a role listed once even if Enumerate yields it twice. Both Contains and
                // Find are linear, so the loop is quadratic in the number of roles.
                if (!idList.Contains(tempRole.Identifier)
                    && (tempRole.RoleType & RoleType.ForAll) != RoleType.ForAll
                    && availableRoleList.Find(availableRole => availableRole.Identifier == tempRole.Identifier) == null)
                {
                    availableRoleList.Add(tempRole);
                }
            }
            return availableRoleList;
        }

        /// <summary>
        /// ユーザアカウントIDからUserAccountリストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userAccountId"></param>
        /// <returns></returns>
        internal static Model.UserAccount GetUserAccount(Transaction session, Guid userAccountId)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            Model.UserAccount user = userDao.Read(userAccountId);
            
            // A missing account raises an ArgumentException naming userAccountId.
            if (user == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "userAccountId"));
            }
            return user;
        }

        /// <summary>
        /// ユーザアカウントIDのリストからUserAccountリストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userIdList"></param>
        /// <returns></returns>
        internal static List<Model.UserAccount> GetUserList(Transaction session, IEnumerable<Guid> userIdList)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            List<Model.UserAccount> userList = new List<Model.UserAccount>();

            // Unknown ids are skipped; order and duplicates follow userIdList.
            foreach (Guid id in userIdList)
            {
                Model.UserAccount user = userDao.Read(id);
                if (user != null)
                {
                    userList.Add(user);
                }
            }
            return userList;
        }

        /// <summary>
        /// ユーザグループアカウントIDのリストからUserAccountリストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userGroupIdList"></param>
        /// <returns></returns>
        internal static List<Model.UserAccount> GetUserGroupList(Transaction session, IEnumerable<Guid> userGroupIdList)
        {
            // Group accounts are read the same way as user accounts, with no check that the ids
            // name groups.
            return GetUserList(session, userGroupIdList);
        }

        /// <summary>
        /// ロールアシストマネージャに表示するUserAccountリストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        internal static List<Model.UserAccount> GetAllUserAccountList(Transaction session, Model.Role role, UserType userType)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            List<Model.UserAccount> userList = new List<Model.UserAccount>(userDao.Enumerate(role, userType));

            return userList;
        }

        /// <summary>
        /// アカウントマネージャに表示するUserAccountリストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        internal static List<Model.UserAccount> GetAllUserAccountList(Transaction session, Model.UserAccount user, UserType userType)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();

            List<Model.UserAccount> userList = new List<Model.UserAccount>(userDao.EnumerateUserGroup(user));

            return userList;
        }

        /// <summary>
        /// アカウントマネージャで表示するアカウント一覧を取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="list"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        internal static List<Model.UserAccount> GetAvailableUserAccountList(Transaction session, List<Model.UserAccount> roleUserList, UserType userType)
        {
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            List<Model.UserAccount> allList = new List<Model.UserAccount>();

            // Returns the accounts of userType not already in roleUserList, compared by
            // Identifier. roleUserList must be non-null, and each account costs a linear Find.
            foreach (Model.UserAccount account in userDao.Enumerate(userType))
            {
                if (roleUserList.Find(user => user.Identifier == account.Identifier) == null)
                {
                    allList.Add(account);
                }
            }

            return allList;
        }

        /// <summary>
        /// ロールと継承に使われているユーザー情報リストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="role"></param>
        /// <param name="userAccountList"></param>
        /// <returns></returns>
        internal static List<Model.RoleRelation> GetRoleRelationList(Transaction session, Model.Role role, List<Model.UserAccount> userAccountList)
        {
            Dao.RoleRelation dao = session.GetDao<Dao.RoleRelation>();
            List<Model.RoleRelation> result = new List<Model.RoleRelation>();

            // Scans every relation in the store against the account list, so the cost is relations
            // × accounts. The break stops a relation being added twice when the list repeats an
            // account.
            foreach (Model.RoleRelation relation in dao.Enumerate())
            {
                foreach (Model.UserAccount user in userAccountList)
                {
                    if (relation.UserAccountId == user.Identifier && relation.RoleId == role.Identifier)
                    {
                        result.Add(relation);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// ユーザー（ユーザーアカウントもしくはユーザーグループ）と継承に使われているユーザー情報リストを取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userAccount"></param>
        /// <param name="roleList"></param>
        /// <returns></returns>
        internal static List<Model.RoleRelation> GetRoleRelationList(Transaction session, Model.UserAccount userAccount, List<Model.Role> roleList)
        {
            Dao.RoleRelation dao = session.GetDao<Dao.RoleRelation>();
            List<Model.RoleRelation> result = new List<Model.RoleRelation>();

            // One query per role, so a role listed twice contributes its relations twice.
            foreach(Model.Role role in roleList)
            {
                result.AddRange(dao.Enumerate(role, userAccount));
            }

            return result;
        }

        /// <summary>
        /// 入力された名称が他アカウントで使われていないか判定し、使われていたらエラーを上げる
        /// </summary>
        /// <param name="userAccountName"></param>
        /// <param name="currentUserAccountList"></param>
        internal static void CheckSameNameUserAccount(string userAccountName, List<Model.UserAccount> currentUserAccountList)
        {
            // Both names are lowered with the current culture. Example: "Admin" clashes with
            // "admin", but "admin " does not clash with "admin".
            foreach (Model.UserAccount tempUserAccount in currentUserAccountList)
            {
                // 文字の先頭や後ろにスペースを入れているアカウントも存在するcaseなので、Trimを行わない
                if (tempUserAccount.Name.ToLower() == userAccountName.ToLower())
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
                }
            }
        }

        /// <summary>
        /// ユーザーグループ情報を作成
        /// </summary>
        /// <param name="groupAccount"></param>
        /// <returns></returns>
        internal static UserGroup ConstructUserGroup(Model.UserAccount groupAccount)
        {
            // Opens its own transaction, separate from any session the caller holds, and disposes
            // it before returning.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.UserAccount dao = session.GetDao<Dao.UserAccount>();
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                UserGroup userGroup = new UserGroup();
                
                // Members come from EnumerateUser and roles from roleDao.Enumerate for the group
                // account; roles keep their stored names here.
                List<Model.UserAccount> userList = new List<Model.UserAccount>(dao.EnumerateUser(groupAccount));
                List<Model.Role> roleList = new List<Model.Role>(roleDao.Enumerate(groupAccount));
                
                userGroup.Name = groupAccount.Name;
                userGroup.Description = groupAccount.Description;
                userGroup.Identifier = groupAccount.Identifier;
                userGroup.OwnedUsers = userList.ToArray();
                userGroup.OwnedRoles = roleList.ToArray();
                return userGroup;
            }
        }

        /// <summary>
        /// ユーザーグループ情報を作成
        /// </summary>
        /// <param name="groupAccount"></param>
        /// <returns></returns>
        internal static UserGroup ConstructUserGroup(Model.UserAccount groupAccount, string culture)
        {
            UserGroup userGroup = ConstructUserGroup(groupAccount);
            // Role names and descriptions are localized in place on the role objects and stored
            // back as a new array.
            userGroup.OwnedRoles = RewriteRolesByCulture(new List<Model.Role>(userGroup.OwnedRoles), culture);

            return userGroup;
        }

        /// <summary>
        /// ユーザーグループ情報を作成（継承情報付き）
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userAccount"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        internal static UserGroup ConstructUserGroupWithRoleSetting(Transaction session, Model.UserAccount userAccount, string culture)
        {
            // Relations are looked up from the localized role objects. ConstructRoleSetting then
            // reads each role again and localizes its own copy.
            UserGroup userGroup = ConstructUserGroup(userAccount, culture);

            // 継承情報
            List<Model.RoleRelation> roleRelationList = GetRoleRelationList(session, userAccount, new List<Model.Role>(userGroup.OwnedRoles));
            
            List<RoleSetting> roleSettingList = new List<RoleSetting>();
            // Relations targeting a VMS manager are left out, while those on a VMS machine stay.
            // Settings ConstructRoleSetting cannot build, because the user or role is missing or
            // the location has no name, are dropped.
            foreach (Model.RoleRelation tempRoleRelation in roleRelationList)
            {
                // VMSを切る
                if (tempRoleRelation.TargetType != RoleUtility.TARGET_VMSManager)
                {
                    RoleSetting tempRoleSetting = ConstructRoleSetting(session, tempRoleRelation, culture);
                    if (tempRoleSetting != null)
                    {
                        roleSettingList.Add(tempRoleSetting);
                    }
                }
            }

            userGroup.OwnedRoleSettings = roleSettingList.ToArray();

            return userGroup;
        }

        /// <summary>
        /// ユーザーグループ情報を作成（継承情報付き）
        /// </summary>
        /// <param name="role"></param>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        internal static UserGroup ConstructUserGroupWithRoleSetting(Model.Role role, Model.UserAccount userAccount)
        {
            // Builds a group view with one synthetic setting for role, without reading any
            // relations. The location text follows the role's flags. LocationId is set only for
            // system roles and otherwise keeps the RoleSetting default, and IsTakeOver is not set
            // here.
            UserGroup userGroup = ConstructUserGroup(userAccount);

            // 継承情報
            List<RoleSetting> roleSettingList = new List<RoleSetting>();
            RoleSetting roleSetting = new RoleSetting();
            roleSetting.User = userAccount;
            roleSetting.Role = role;
            
            // ForSystem is checked before ForAll, and a role with neither flag is shown as all
            // resources.
            if ((role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
            {
                roleSetting.LocationId = TARGET_SYSTEM_ID;
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.System);
            }
            else if ((role.RoleType & RoleType.ForAll) == RoleType.ForAll)
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
            }
            else
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
            }

            roleSettingList.Add(roleSetting);
            userGroup.OwnedRoleSettings = roleSettingList.ToArray();

            return userGroup;
        }

        /// <summary>
        /// ユーザーグループ情報を作成（継承情報付き）
        /// </summary>
        /// <param name="role"></param>
        /// <param name="userAccount"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        internal static UserGroup ConstructUserGroupWithRoleSetting(Model.Role role, Model.UserAccount userAccount, string culture)
        {
            // Same as the overload without culture, except that the group's roles and this role
            // are first localized in place.
            UserGroup userGroup = ConstructUserGroup(userAccount, culture);
            GetRoleCultureInfo(new List<Model.Role>() { role }, culture);

            // 継承情報
            List<RoleSetting> roleSettingList = new List<RoleSetting>();
            RoleSetting roleSetting = new RoleSetting();
            roleSetting.User = userAccount;
            roleSetting.Role = role;

            if ((role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
            {
                roleSetting.LocationId = TARGET_SYSTEM_ID;
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.System);
            }
            else if ((role.RoleType & RoleType.ForAll) == RoleType.ForAll)
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
            }
            else
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
            }

            roleSettingList.Add(roleSetting);
            userGroup.OwnedRoleSettings = roleSettingList.ToArray();

            return userGroup;
        }

        /// <summary>
        /// 言語設定に合わせた情報に書き換え（ユーザーグループクラス用）
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roles"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        internal static Model.Role[] RewriteRolesByCulture(List<Model.Role> roles, string culture)
        {
            // Localizes in place and returns the same role objects as an array.
            GetRoleCultureInfo(roles, culture);
            return roles.ToArray();
        }

        /// <summary>
        /// RoleRelationのリストを削除する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleRelationList"></param>
        internal static void DeleteRoleRelation(Transaction session, List<RoleRelation> roleRelationList)
        {
            Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();

            // One Delete per relation. An exception stops the loop, and the deletions already
            // issued on this session stay issued.
            foreach (RoleRelation roleRelation in roleRelationList)
            {
                roleRelationDao.Delete(roleRelation);
            }
        }

        /// <summary>
        /// VMSの決まる前のセキュリティレベルを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        internal static UserAccount MergeUserAuthority(Transaction session, UserAccount user)
        {
            // Recomputes user.Authority from the merged role type of all the user's roles. The
            // fresh read only confirms the account exists: a user not in the store is returned
            // unchanged. Otherwise the passed object itself is changed and returned, not newUser.
            UserAccount newUser = null;
            RoleType roleType = RoleType.GeneralRole;
            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            newUser = userDao.Read(user.Identifier);
            if(newUser == null)
            {
                return user;
            }

            Dao.Role roleDao = session.GetDao<Dao.Role>();
            roleType = roleDao.GetMergedRoleType(user);

            try
            {
                // If the mapping throws, the user becomes Undecided, which
                // IsCheckNecessaryUserInRole refuses.
                user.Authority = GetUserAuthority(roleType);
            }
            catch
            {
                user.Authority = UserAccountType.Undecided;
            }

            return user;
        }

        /// <summary>
        /// Same computation, using two short transactions of its own: one for the existence check
        /// and one for the merged role type.
        /// </summary>
        internal static UserAccount MergeUserAuthority(UserAccount user)
        {
            UserAccount newUser = null;
            using (Transaction tmpSession = Cmdb.Default.GetTransaction())
            {
                Dao.UserAccount userDao = tmpSession.GetDao<Dao.UserAccount>();
                newUser = userDao.Read(user.Identifier);
            }
            if (newUser == null)
            {
                return user;
            }

            RoleType roleType = RoleType.GeneralRole;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                roleType = roleDao.GetMergedRoleType(user);
            }

            try
            {
                user.Authority = GetUserAuthority(roleType);
            }
            catch
            {
                user.Authority = UserAccountType.Undecided;
            }

            return user;
        }

        /// <summary>
        /// The new collection holds the same user objects, each changed in place.
        /// </summary>
        internal static UserAccountCollection MergeUsersAuthority(UserAccountCollection users)
        {
            UserAccountCollection newUsers = new UserAccountCollection();
            foreach (UserAccount user in users)
            {
                newUsers.Add(MergeUserAuthority(user));
            }
            return newUsers;
        }

        /// <summary>
        /// 複数ロールの中で、DataCenter全リソース管理者ロールが1つ以上あるかどうかを調べる
        /// </summary>
        /// <param name="roleIds"></param>
        /// <returns></returns>
        internal static bool HasOnlyOneForAllRole(IEnumerable<Guid> roleIds)
        {
            // Counts the ForAll roles among the ids, ignoring unknown ids. Returns true for zero
            // or one and false for two or more. Example: [ForAll role, Operator role] gives true,
            // [ForAll role, ForAll role] gives false, and an empty list gives true.
            int allCount = 0;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                foreach (Guid id in roleIds)
                {
                    Model.Role r = roleDao.Read(id);
                    if (r != null && (r.RoleType & RoleType.ForAll) == RoleType.ForAll)
                    {
                        allCount++;
                    }
                }
            }

            if(allCount > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 画面表示用のロール設定情報を作成する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleRelation"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        internal static RoleSetting ConstructRoleSetting(Transaction session, RoleRelation roleRelation, string culture)
        {
            // Builds the display form of a stored relation, or returns null when the user or role
            // is gone or the location has no name.
            RoleSetting roleSetting = new RoleSetting();

            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            Model.UserAccount user = userDao.Read(roleRelation.UserAccountId);
            Dao.Role roleDao = session.GetDao<Dao.Role>();
            Model.Role role = roleDao.Read(roleRelation.RoleId);

            if (user == null || role == null)
            {
                return null;
            }

            ElementType type = GetTargetElementType(roleRelation.TargetType);
            // An empty name, from a deleted resource or from a TargetType that GetResourceName has
            // no case for, drops the setting.
            string location = GetLocationName(session, roleRelation.TargetResourceId, role.RoleType, type);
            if (location == string.Empty)
            {
                return null;
            }

            GetRoleCultureInfo(new List<Model.Role>() { role }, culture);

            roleSetting.User = user;
            roleSetting.Role = role;
            roleSetting.LocationId = roleRelation.TargetResourceId;
            roleSetting.IsTakeOver = roleRelation.IsTakeOverRole;
            roleSetting.Location = location;
            // NoAccess settings keep the RoleSetting default LocationType; all others get the kind
            // derived from TargetType.
            if ((role.RoleType & RoleType.NoAuthority) != RoleType.NoAuthority)
            {
                roleSetting.LocationType = type;
            }
            roleSetting.LocationViewType = GetLocationViewType(session, roleRelation.TargetResourceId, type);

            return roleSetting;
        }

        /// <summary>
        /// 継承の場所リソースの名称を取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="locationId"></param>
        /// <param name="roleType"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static string GetLocationName(Transaction session, Guid locationId, RoleType roleType, ElementType type)
        {
            // For Guid.Empty, ForResource is tested before ForAll, and a role with neither flag is
            // also named all resources. Concrete ids are looked up by kind in GetResourceName.
            if (locationId == Guid.Empty)
            {
                if ((roleType & RoleType.ForResource) == RoleType.ForResource)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
                }
                else if ((roleType & RoleType.ForAll) == RoleType.ForAll)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
                }
                return string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
            }
            if (locationId == TARGET_SYSTEM_ID)
            {
                return string.Format(CultureInfo.CurrentCulture, Resource.System);
            }

            return GetResourceName(session, locationId, type);
        }

        /// <summary>
        /// Reads the display name for a concrete id by kind. Only PhysicalGroup, Manager and
        /// ServerGroup are handled; any other kind, or an id that no longer reads back, gives an
        /// empty string. In the Manager case the id is retried as a machine, which is how
        /// TARGET_VMSMachine locations get their names.
        /// </summary>
        internal static string GetResourceName(Transaction session, Guid resourceId, ElementType type)
        {
            switch (type)
            {
                case ElementType.PhysicalGroup:
                    Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                    PhysicalGroup physicalGroup = pDao.Read(resourceId);
                    if (physicalGroup != null)
                    {
                        return physicalGroup.Name;
                    }
                    break;
                case ElementType.Manager:
                    Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                    Manager manager = managerDao.Read(resourceId);
                    if (manager != null)
                    {
                        return ManagerUtility.GetManagerNameInternal(manager);
                    }
                    else
                    {
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        Machine vms = machineDao.Read(resourceId);
                        if (vms != null)
                        {
                            return vms.Name;
                        }
                    }
                    break;
                case ElementType.ServerGroup:
                    Dao.ServerGroup sDao = session.GetDao<Dao.ServerGroup>();
                    ServerGroup serverGroup = sDao.Read(resourceId);
                    if (serverGroup != null)
                    {
                        return serverGroup.Name;
                    }
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Chooses the view a location is shown in: datacenters and managers in the monitoring
        /// view, other physical groups in the portal view, and server groups in the resource view.
        /// Other kinds, and a physical group that no longer reads back, keep Operations.
        /// </summary>
        internal static ZenvoNor.DataAccess.ViewType GetLocationViewType(Transaction session, Guid resourceId, ElementType type)
        {
            ZenvoNor.DataAccess.ViewType result = ZenvoNor.DataAccess.ViewType.Operations;

            switch (type)
            {
                // 物理グループ
                case ElementType.PhysicalGroup:
                    Dao.PhysicalGroup pDao = session.GetDao<Dao.PhysicalGroup>();
                    PhysicalGroup physicalGroup = pDao.Read(resourceId);
                    if (physicalGroup != null)
                    {
                        if (physicalGroup.Type == PhysicalGroupType.Physical)
                        {
                           result = ZenvoNor.DataAccess.ViewType.MonitoringView;
                        }
                        else
                        {
                            result = ZenvoNor.DataAccess.ViewType.PortalView;
                        }
                    }
                    break;
                // リソース
                case ElementType.Manager:
                    result = ZenvoNor.DataAccess.ViewType.MonitoringView;
                    break;
                // サーバグループ
                case ElementType.ServerGroup:
                    result = ZenvoNor.DataAccess.ViewType.ResourceView;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 認証APIで付与予定のロール情報を作成する
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="userId"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        internal static RoleSetting ConstructRoleSetting(Model.Role role, Model.UserAccount userAccount, string culture)
        {
            // Preview of a setting an authentication API is about to grant. Takeover is always on,
            // the location follows the role's flags in the same order as the group overloads, and
            // the role is localized in place.
            RoleSetting roleSetting = new RoleSetting();

            roleSetting.User = userAccount;
            roleSetting.IsTakeOver = true;

            GetRoleCultureInfo(new List<Model.Role>() { role }, culture);

            roleSetting.Role = role;
            if ((role.RoleType & RoleType.ForSystem) == RoleType.ForSystem)
            {
                roleSetting.LocationId = TARGET_SYSTEM_ID;
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.System);
            }
            else if ((role.RoleType & RoleType.ForAll) == RoleType.ForAll)
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResourceAndSystem);
            }
            else
            {
                roleSetting.Location = string.Format(CultureInfo.CurrentCulture, Resource.AllResource);
            }

            return roleSetting;
        }

        /// <summary>
        /// 認可されているロール設定のみを取得する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleSettings"></param>
        /// <returns></returns>
        internal static List<RoleSetting> GetAvailableRoleSetting(Transaction session, RoleSetting[] roleSettings)
        {
            List<RoleSetting> availableList = new List<RoleSetting>();

            // Keeps settings whose user and role are non-null, have non-empty ids, and still read
            // back from the store; the DAOs are fetched per item.
            foreach(RoleSetting roleSetting in roleSettings)
            {
                if (roleSetting.User != null && roleSetting.User.Identifier != Guid.Empty)
                {
                    if (roleSetting.Role != null && roleSetting.Role.Identifier != Guid.Empty)
                    {
                        Dao.Role roleDao = session.GetDao<Dao.Role>();
                        if (roleDao.Read(roleSetting.Role.Identifier) != null)
                        {
                            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
                            if (userDao.Read(roleSetting.User.Identifier) != null)
                            {
                                availableList.Add(roleSetting);
                            }
                        }
                    }
                }
            }

            return availableList;
        }
        #endregion

        #region VMS用API

        /// <summary>
        /// VMS操作の場合はロール設定を変更する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="roleRelation"></param>
        /// <returns></returns>
        internal static RoleRelation ConstructVmsRoleRelation(Transaction session, RoleRelation roleRelation)
        {
            // Builds the counterpart of a VMS relation. A relation on a VM server manager gives
            // one on the machine it is installed on, and a relation on a VMS machine gives one on
            // the manager found for it, copying role, user and takeover. Nothing is persisted
            // here. Null is returned for a null input, a Guid.Empty target, a missing counterpart,
            // or any other TargetType.
            if (roleRelation == null || roleRelation.TargetResourceId == Guid.Empty)
            {
                return null;
            }

            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            if (roleRelation.TargetType == TARGET_VMSManager)
            {
                Manager manager = managerDao.Read(roleRelation.TargetResourceId);
                if (manager == null || manager.InstalledMachineId == Guid.Empty)
                {
                    return null;
                }

                Machine machine = machineDao.Read(manager.InstalledMachineId);
                if (machine == null)
                {
                    return null;
                }

                return new RoleRelation(roleRelation.RoleId, roleRelation.UserAccountId)
                {
                    TargetResourceId = machine.Identifier,
                    TargetType = TARGET_VMSMachine,
                    IsTakeOverRole = roleRelation.IsTakeOverRole
                };
            }
            else if(roleRelation.TargetType == TARGET_VMSMachine)
            {
                Machine machine = machineDao.Read(roleRelation.TargetResourceId);
                if(machine == null)
                {
                    return null;
                }

                Manager manager = managerDao.Find(machine);
                if (manager == null)
                {
                    return null;
                }

                return new RoleRelation(roleRelation.RoleId, roleRelation.UserAccountId)
                {
                    TargetResourceId = manager.Identifier,
                    TargetType = TARGET_VMSManager,
                    IsTakeOverRole = roleRelation.IsTakeOverRole
                };
            }

            return null;
        }

        internal static List<UserAccount> GetListableUserList(Transaction session, List<UserAccount> userList, UserAccount logOnUser)
        {
            // Same selection as GetAvailableUserList, except that a null or empty input gives a
            // new empty list rather than the input reference.
            List<UserAccount> resultUserList = new List<UserAccount>();

            if (userList == null || userList.Count <= 0)
            {
                return resultUserList;
            }

            // 子アカウント取得
            List<UserAccount> childList = new List<UserAccount>();
            UserManagement.GetChildUser(userList, childList, logOnUser);

            resultUserList.AddRange(childList);

            if (userList.Exists(user => user.Identifier == logOnUser.Identifier))
            {
                resultUserList.Add(logOnUser);
            }

            return resultUserList;
        }

        internal static List<RoleRelation> GetListableRoleRelationList(Transaction session, List<RoleRelation> roleRelationList, UserAccount logOnUser)
        {
            // Same selection as GetAvailableRoleSettingList, except that a null or empty input
            // gives a new empty list.
            List<RoleRelation> result = new List<RoleRelation>();
            if (roleRelationList == null || roleRelationList.Count <= 0)
            {
                return result;
            }

            Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
            // 全アカウント取得
            List<UserAccount> allUserList = new List<UserAccount>(userDao.Enumerate());

            // 子アカウント取得
            List<UserAccount> childList = new List<UserAccount>();
            UserManagement.GetChildUser(allUserList, childList, logOnUser);

            foreach (RoleRelation roleRelation in roleRelationList)
            {
                // ログオンユーザが設定しているものはそのまま通し、VMS関連以外はそのまま通す
                if (logOnUser.Identifier == roleRelation.UserAccountId || childList.Exists(child => child.Identifier == roleRelation.UserAccountId))
                {
                    result.Add(roleRelation);
                }
            }

            return result;
        }

        #endregion

        #region 問題要素

        /// <summary>
        /// ロールの情報を言語の設定に合わせて言語を切り替え
        /// </summary>
        /// <param name="targetRoleList"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static void GetRoleCultureInfo(List<Model.Role> targetRoleList, string culture)
        {
            // Localizes Name and Description in place on each role whose Name equals a RoleXml
            // Keyword, ignoring case. A null or empty culture changes nothing. The XML file is
            // read and deserialized on every call, and a missing or malformed file is logged at
            // ERROR and leaves the roles unchanged.
            if (string.IsNullOrEmpty(culture))
            {
                return;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ArraysOfRoleXml));

            FileInfo fInfo = GetRoleFileInfo("ResourceRole.xml");
            ArraysOfRoleXml ArraysOfRoleXml = null;
            try
            {
                using (FileStream fs = new FileStream(fInfo.FullName, FileMode.Open))
                {
                    ArraysOfRoleXml = (ArraysOfRoleXml)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.ERROR, "Role XML Format error : " + fInfo.Name + " : " + ex.Message);
                return;
            }

            if (ArraysOfRoleXml == null)
            {
                Logger.DebugLogging(DLevel.ERROR, "Role XML Format error : " + fInfo.Name);
                return;
            }

            foreach (Model.Role role in targetRoleList)
            {
                // Matching goes by the current Name, so a role already localized to a display name
                // that differs from its keyword no longer matches on a later call.
                if (!string.IsNullOrEmpty(role.Name))
                {
                    foreach (RoleXml tempRoleXml in ArraysOfRoleXml.RoleXml)
                    {
                        // 名前が同じのみ
                        if (tempRoleXml.Keyword.ToLower() != role.Name.ToLower())
                        {
                            continue;
                        }

                        // An entry whose culture is a prefix of the requested culture wins and
                        // stops the search. An "en" entry is taken as a fallback, but a later
                        // matching entry still overrides it. Example: culture "ja-JP" with entries
                        // en then ja sets en first, then ja replaces it; "fr-FR" with the same
                        // entries gives en; "en-US" gives en through the prefix test.
                        foreach (RoleXmlName name in tempRoleXml.Name)
                        {
                            if (culture.ToLower().StartsWith(name.CultureInfo.ToLower()))
                            {
                                // cultureのプレフィックスが同じ場合
                                role.Name = name.Value;
                                break;
                            }
                            else if (name.CultureInfo.ToLower() == "en")
                            {
                                role.Name = name.Value;
                            }
                        }

                        // Descriptions follow the same prefix-then-English rule, independently of
                        // which name entry was chosen.
                        foreach (RoleXmlCultureDescriptionXml description in tempRoleXml.CultureDescriptionXml)
                        {
                            if (culture.ToLower().StartsWith(description.CultureInfo.ToLower()))
                            {
                                // cultureのプレフィックスが同じ場合
                                role.Description = description.Value;
                                break;
                            }
                            // cultureの言語優先（あった場合）
                            else if (description.CultureInfo.ToLower() == "en")
                            {
                                role.Description = description.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 権限の情報を言語の設定に合わせて言語を切り替え
        /// </summary>
        /// <param name="targetPrivilegeList"></param>
        /// <param name="culture"></param>
        public static void GetPrivilegeCultureInfo(List<Model.Privilege> targetPrivilegeList, string culture)
        {
            // Same procedure over ResourcePrivilege.xml, but matching on Privilege.Keyword rather
            // than Name, so repeated calls keep matching after the Name has been localized.
            if (string.IsNullOrEmpty(culture))
            {
                return;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ArraysOfPrivilegeXml));

            FileInfo fInfo = GetRoleFileInfo("ResourcePrivilege.xml");
            ArraysOfPrivilegeXml arraysOfPrivilegeXml = null;
            try
            {
                using (FileStream fs = new FileStream(fInfo.FullName, FileMode.Open))
                {
                    arraysOfPrivilegeXml = (ArraysOfPrivilegeXml)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.ERROR, "Privilege XML Format error : " + fInfo.Name + " : " + ex.Message);
                return;
            }

            if (arraysOfPrivilegeXml == null)
            {
                Logger.DebugLogging(DLevel.ERROR, "Privilege XML Format error : " + fInfo.Name);
                return;
            }

            foreach (Model.Privilege privilege in targetPrivilegeList)
            {
                if (!string.IsNullOrEmpty(privilege.Keyword))
                {
                    foreach (PrivilegeXml tempRoleXml in arraysOfPrivilegeXml.PrivilegeXml)
                    {
                        // キーワードが同じのみ
                        if (tempRoleXml.Keyword.ToLower() != privilege.Keyword.ToLower())
                        {
                            continue;
                        }

                        foreach (PrivilegeXmlName name in tempRoleXml.Name)
                        {
                            if (culture.ToLower().StartsWith(name.CultureInfo.ToLower()))
                            {
                                // cultureのプレフィックスが同じ場合
                                privilege.Name = name.Value;
                                break;
                            }
                            else if (name.CultureInfo.ToLower() == "en")
                            {
                                privilege.Name = name.Value;
                            }
                        }

                        foreach (PrivilegeXmlCultureDescriptionXml description in tempRoleXml.CultureDescriptionXml)
                        {
                            if (culture.ToLower().StartsWith(description.CultureInfo.ToLower()))
                            {
                                // cultureのプレフィックスが同じ場合
                                privilege.Description = description.Value;
                                break;
                            }
                            // cultureの言語優先（あった場合）
                            else if (description.CultureInfo.ToLower() == "en")
                            {
                                privilege.Description = description.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registry subkey under HKEY_LOCAL_MACHINE whose InstallDir value locates the XML files.
        /// </summary>
        private static readonly string regRootPath = @"SOFTWARE\CALTETIX\PVM";

        public static FileInfo GetRoleFileInfo(string fileName)
        {
            // Resolves the directory once and caches it in targetXmlFilePath for the life of the
            // process. Every later call reuses it, whatever fileName is.
            if (string.IsNullOrEmpty(targetXmlFilePath))
            {
                string managerInstallPath = null;
                try
                {
                    // A missing key makes OpenSubKey return null and the dereference throw; the
                    // catch logs it and the assembly-location fallback below takes over. On
                    // success, the path is InstallDir followed by \bin\.
                    using (RegistryKey pvmKey = Registry.LocalMachine.OpenSubKey(regRootPath))
                    {
                        managerInstallPath = (string)pvmKey.GetValue("InstallDir") + @"\bin\";
                    }
                }
                catch (Exception ex)
                {
                    Logger.DebugLogging(DLevel.ERROR, " PVM Install Dir get from registry error...:" + ex.Message);
                }
                if (string.IsNullOrEmpty(managerInstallPath))
                {
                    // レジストリから取得できない場合は実行アセンブリの場所を使う
                    FileInfo managerInstallation = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    // Fallback: the directory of the executing assembly.
                    managerInstallPath = managerInstallation.Directory.FullName;
                }

                targetXmlFilePath = managerInstallPath;
            }

            // Only builds the FileInfo without checking that the file exists. A missing file
            // surfaces when the readers open it with FileMode.Open and log the error.
            FileInfo fInfo = new FileInfo(targetXmlFilePath + fileName);
            return fInfo;
        }

        #endregion
    }
}
