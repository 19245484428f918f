/*
 * Builds the server group tree for a partition administrator in one of three modes, chosen by
 * constructor. The normal operations tree shows every group. The portal tree hides VmHardAssigned
 * and Virtual groups that have no VM model group under them. The topology view shows only running
 * machines and checks machine roles. GetTopModels starts from the top groups and, in topology mode
 * with role checks on, fills a per-machine role cache that CreateTALTANORNode later reads for
 * machine nodes. EnumerateUnderModel expands each group into child groups or machines. DAOs, the
 * group list, machine maps and summaries are loaded lazily once and then reused for the life of
 * the instance.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateGroupTreeNode : TALTANORNodeOperation
    {
        // api name
        string apiName = string.Empty;
        // ポータル用ツリー
        bool isPortalTree;
        // トポロジービュー
        bool IsTopology;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Partition_Admin; }
        }

        /// <summary>
        /// The reported operation name is whatever the chosen constructor stored in apiName.
        /// </summary>
        protected override string Name { get { return apiName; } }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            // A new one-element list holding only the system target id is returned on each read.
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        /// <summary>
        /// Keyed by machine identifier; it is filled only in topology mode with role checks on, and
        /// the machine role check in CreateTALTANORNode reads it.
        /// </summary>
        private Dictionary<Guid, List<RoleRelation>> AvailableRoleRelationList { get; set; }
        /// <summary>
        /// Running and pool machines keyed by model group id; each map is loaded once on first need
        /// and shared by every later group expansion.
        /// </summary>
        private Dictionary<Guid, List<Machine>> ModelGroupIdWithRunningMachinesDic { get; set; }
        private Dictionary<Guid, List<Machine>> ModelGroupIdWithPoolMachinesDic { get; set; }
        /// <summary>
        /// Per-group summaries, loaded once; CollectGroupMachineSummary combines the entries for a
        /// group and its descendants.
        /// </summary>
        private Dictionary<Guid, GroupMachineSummary> GroupMachineSummaryDic { get; set; }
        /// <summary>
        /// Every server group, loaded once and scanned by both subtree helpers to find children
        /// through ParentGroupId.
        /// </summary>
        private List<ServerGroup> ServerGroupList { get; set; }

        // API名を指定する
        public EnumerateGroupTreeNode(bool isTopology = false) { apiName = this.GetType().Name; IsTopology = isTopology; }
        // ポータル用のトポロジ
        public EnumerateGroupTreeNode(string apiName) { this.apiName = apiName; isPortalTree = true; }
        /// <summary>
        /// Passes startModelId to the base operation and keeps the given name, leaving both portal
        /// and topology modes off.
        /// </summary>
        public EnumerateGroupTreeNode(Guid startModelId, string apiName)
            : base(startModelId)
        {
            this.apiName = apiName;
        }

        protected override List<object> GetTopModels(Transaction session)
        {
            if (GroupDao == null)
                GroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

            List<object> obj = new List<object>();
            // Top groups pass through the same portal filter as child groups, so both levels hide
            // the same VM-less virtual groups.
            List<ServerGroup> groupList = new List<ServerGroup>(GroupDao.EnumerateTop());
            // 検索格納処理
            GenerateGroupListInConsideringIsPortalTree(GroupDao, obj, groupList);

            if (IsTopology)
            {
                // The cache is recreated on every call, so it holds only the role relations from
                // this call's machine scan.
                AvailableRoleRelationList = new Dictionary<Guid, List<RoleRelation>>();
                //ロールチェックを実施する場合は権限情報キャッシュを初期化する
                if (IsRoleCheck)
                {
                    if (MachineDao == null)
                        MachineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                    foreach (Machine m in MachineDao.Enumerate())
                    {
                        // 必要な要素IDを解決する
                        if (m.ManagedStatus == ManagedStatus.Managed)
                            AvailableRoleRelationList.Add(m.Identifier, RoleUtility.GetAvailableRoleRelationList(session, m.Identifier, ElementType.Machine, UsersRoleRelationList));
                    }
                }
            }
            return obj;
        }

        protected override TALTANORNode CreateTALTANORNode(Transaction session, object model, TALTANORNode parentNode)
        {
            TALTANORNode node = new TALTANORNode();
            if (model is ServerGroup)
            {
                if (GroupMachineSummaryDao == null)
                    GroupMachineSummaryDao = session.GetDao <ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                if (GroupMachineSummaryDic == null)
                    GroupMachineSummaryDic = GroupMachineSummaryDao.EnumerateGroupMachineSummary();
                ServerGroup group = model as ServerGroup;
                // The summary covers the group together with every descendant; for example, group
                // A with child B and grandchild C passes ids [A, B, C].
                GroupMachineSummary groupMachineSummary = GroupMachineSummaryDao.CollectGroupMachineSummary(GetAllUnderModelGroupIds(group), GroupMachineSummaryDic);
                TALTANORNode.CreateServerGroupNode(node, group, parentNode, groupMachineSummary);

                if (IsRoleCheck)
                {
                    // With role checks on, access is worked out from the parent node and the
                    // user's role relations; otherwise the node is fully open.
                    RoleUtility.CheckAccessAuthorityToTreeResource(session, RoleDao, node, parentNode, UsersRoleRelationList);
                }
                else
                {
                    node.IsRoleEffective = true;
                    node.IsRoleTakeOver = true;
                }

                // FullPath is set only for nodes the user can reach, under the operations: prefix.
                if (CanAccess(node))
                {
                    node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "operations:");
                }
            }
            else if (model is Machine)
            {
                Machine machine = model as Machine;
                TALTANORNode.CreateMachineNode(node, machine, parentNode, "operations:");

                // Outside the topology view, machine nodes get a full path with no role check and
                // no CanAccess gate.
                if (!IsTopology)
                {
                    node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "operations:");
                }
                else
                {
                    // アクセス権限の取得
                    if (IsRoleCheck)
                    {
                        // This check reads AvailableRoleRelationList, which GetTopModels built
                        // under the same topology and role-check conditions, and MachineDao was
                        // set there too.
                        RoleUtility.CheckAccessAuthorityToMachineTreeResource(session, MachineDao, ManagerDao, GroupDao, PhysicalDao, RoleDao, node, parentNode, UsersRoleRelationList, AvailableRoleRelationList);
                    }
                    else
                    {
                        node.IsRoleEffective = true;
                        node.IsRoleTakeOver = true;
                    }

                    if (CanAccess(node))
                    {
                        node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "operations:");
                    }
                }
            }
            else
            {
                // Any other model yields a blank node.
                node = new TALTANORNode();
            }
            return node;
        }

        /// <summary>
        /// General and category groups list only their child groups and never machines.
        /// Other groups list running machines first, then pool machines.
        /// </summary>
        protected override List<object> EnumerateUnderModel(Transaction session, object model)
        {
            List<object> obj = new List<object>();
            // Models that are not groups, such as machines, have no children.
            if (model is ServerGroup == false)
                return obj;
            ServerGroup group = model as ServerGroup;

            if (GroupDao == null)
                GroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

            // 仮想グループ・VMハードアサイングループ・カテゴリ (this version's groups that hold groups: a general group holds its models)
            if (group.Type == ServerGroupType.General || group.Type == ServerGroupType.Category)
            {
                // 検索格納処理
                GenerateGroupListInConsideringIsPortalTree(GroupDao, obj, GetUnderModelGroup(group));
                return obj;
            }

            // The running-machine map is loaded on the first group that is neither General nor
            // Category, then reused.
            if (ModelGroupIdWithRunningMachinesDic == null)
            {
                if (GroupMachineSummaryDao == null)
                    GroupMachineSummaryDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                ModelGroupIdWithRunningMachinesDic = GroupMachineSummaryDao.GetModelGroupIdWithRunningMachines();
            }
            List<Machine> targetList;
            // A group with no entry in the map adds no running machines.
            if (ModelGroupIdWithRunningMachinesDic.TryGetValue(group.Identifier, out targetList))
            {
                obj.AddRange(targetList);
            }

            // トポロジービューではプール(実行中以外)マシンのノードを作成しないので、切り上げ
            if (IsTopology)
            {
                return obj;
            }

            // Pool machines are loaded only outside the topology view, at most once, and are
            // appended after the running ones.
            if (ModelGroupIdWithPoolMachinesDic == null)
            {
                if (GroupMachineSummaryDao == null)
                    GroupMachineSummaryDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                ModelGroupIdWithPoolMachinesDic = GroupMachineSummaryDao.GetModelGroupIdWithPoolMachines();
            }

            if (ModelGroupIdWithPoolMachinesDic.TryGetValue(group.Identifier, out targetList))
            {
                obj.AddRange(targetList);
            }

            return obj;
        }

        /// <summary>
        /// 検索処理を格納する
        /// </summary>
        /// <param name="groupDao"></param>
        /// <param name="obj"></param>
        /// <param name="targetGroupList"></param>
        private void GenerateGroupListInConsideringIsPortalTree(ZenvoNor.ConfigurationManagement.Dao.ServerGroup groupDao, List<object> obj, List<ServerGroup> targetGroupList)
        {
            // A null list leaves obj unchanged.
            if (targetGroupList == null)
                return;
            // ポータル用ツリー以外の場合
            if (!isPortalTree)
            {
                // Outside the portal tree, every group is added in its given order.
                obj.AddRange(new List<object>(targetGroupList));
                return;
            }

            List<Guid> idList;
            foreach (ServerGroup g in targetGroupList)
            {
                // 仮想グループ・VMハードアサイングループ以外のグループの場合
                if (g.Type != ServerGroupType.VmHardAssigned && g.Type != ServerGroupType.Virtual)
                {
                    obj.Add(g);
                    continue;
                }

                // VMモデルがある場合のみグループを表示する
                idList = new List<Guid>(groupDao.EnumerateVmModelGroupInParent(g.Identifier));
                // A VmHardAssigned or Virtual group is kept only when at least one VM model group
                // id comes back for it; if none is found, the group and everything under it drop
                // out of the portal tree.
                if (idList != null && idList.Count > 0)
                {
                    obj.Add(g);
                }
            }
        }

        /// <summary>
        /// 対象のモデルグループ配下の全てのモデルグループを取得します。
        /// </summary>
        /// <param name="group">モデルグループ</param>
        /// <returns>配下の全てのグループID一覧</returns>
        private List<Guid> GetAllUnderModelGroupIds(ServerGroup group)
        {
            if (ServerGroupList == null)
                ServerGroupList = new List<ServerGroup>(GroupDao.Enumerate());

            // The result starts with the group's own id and then adds each child's subtree
            // depth-first; for example, A with children B (which has child D) and C gives [A, B,
            // D, C].
            List<Guid> groupIds = new List<Guid>() { group.Identifier };
            foreach (ServerGroup parentInResults in ServerGroupList)
            {
                if (group.Identifier.Equals(parentInResults.ParentGroupId))
                {
                    groupIds.AddRange(GetAllUnderModelGroupIds(parentInResults));
                }
            }

            return groupIds;
        }

        /// <summary>
        /// 対象配下のグループを取得する
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private List<ServerGroup> GetUnderModelGroup(ServerGroup group)
        {
            // Shares the ServerGroupList cache with GetAllUnderModelGroupIds, so the full group
            // list is read from GroupDao at most once.
            if (ServerGroupList == null)
                ServerGroupList = new List<ServerGroup>(GroupDao.Enumerate());

            List<ServerGroup> groupList = new List<ServerGroup>();
            // Only direct children match on ParentGroupId; deeper descendants appear later, when
            // these children are expanded.
            foreach (ServerGroup parentInResults in ServerGroupList)
            {
                if (group.Identifier.Equals(parentInResults.ParentGroupId))
                {
                    groupList.Add(parentInResults);
                }
            }
            return groupList;
        }
    }
}
