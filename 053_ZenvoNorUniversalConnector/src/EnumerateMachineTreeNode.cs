/*
 * Builds the physical resource tree for a partition administrator. It starts from the top physical
 * groups and lists under each group its member groups and machines, as recorded in one group
 * relation list. Managed machines outside the public and private pools are appended at the top
 * level and again under any group whose node type is PublicPoolRoot. When role checks are on,
 * GetTopModels fills a per-machine role relation cache that machine node creation reads. Group
 * lists, relations, machines and summaries are read once and cached on the instance, and full
 * paths use the resource: prefix.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateMachineTreeNode : TALTANORNodeOperation
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Partition_Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; }
        }

        private Dictionary<Guid, List<RoleRelation>> AvailableRoleRelationList { get; set; }
        /// <summary>
        /// Machines from GetNewMachines, cached so the condition query runs once even though the
        /// list is attached in two places.
        /// </summary>
        private List<Machine> NewMachineList { get; set; }
        private Dictionary<Guid, GroupMachineSummary> GroupMachineSummaryDic { get; set; }
        private List<Machine> MachineList { get; set; }
        /// <summary>
        /// All physical groups, loaded once together with PhysicalGroupRelationList and used to
        /// turn relation targets back into groups.
        /// </summary>
        private List<PhysicalGroup> PhysicalGroupList { get; set; }
        private List<PhysicalGroupRelation> PhysicalGroupRelationList { get; set; }

        public EnumerateMachineTreeNode()
        {
            // Created up front because GetTopModels adds to it directly without a null check.
            AvailableRoleRelationList = new Dictionary<Guid, List<RoleRelation>>();
        }

        protected override List<object> GetTopModels(Transaction session)
        {
            if (PhysicalDao == null)
                PhysicalDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

            List<object> obj = new List<object>();
            List<PhysicalGroup> physicalTopGroupList = new List<PhysicalGroup>(PhysicalDao.EnumerateTop());

            // The resource top (MachineGroupTop) stands for its child groups beside the other top groups.
            foreach (var f in physicalTopGroupList)
            {
                // The MachineGroupTop group itself is not listed; whatever Enumerate yields for it
                // takes its place. For example, tops [T, X], where Enumerate(T) yields [G1, G2],
                // give [G1, G2, X].
                if (f.NodeType == NodeType.MachineGroupTop)
                {
                    obj.AddRange(PhysicalDao.Enumerate(f));
                }
                else
                {
                    obj.Add(f);
                }
            }

            // 機器情報の新規情報を取得する
            SetNewMachines(session, obj);

            // ロールチェックを実施する場合
            if (IsRoleCheck)
            {
                // MachineDao is set by the earlier SetNewMachines call through GetNewMachines, so
                // this loop can rely on it; only managed machines get a cache entry.
                foreach (Machine m in MachineDao.Enumerate())
                {
                    // 必要な要素IDを解決する
                    if (m.ManagedStatus == ManagedStatus.Managed)
                        AvailableRoleRelationList.Add(m.Identifier, RoleUtility.GetAvailableRoleRelationList(session, m.Identifier, ElementType.Machine, UsersRoleRelationList));
                }
            }
            return obj;
        }

        protected override TALTANORNode CreateTALTANORNode(Transaction session, object model, TALTANORNode parentNode)
        {
            TALTANORNode node = new TALTANORNode();
            if (model is PhysicalGroup)
            {
                if (GroupMachineSummaryDao == null)
                    GroupMachineSummaryDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                if (GroupMachineSummaryDic == null)
                    GroupMachineSummaryDic = GroupMachineSummaryDao.EnumerateGroupMachineSummary();
                PhysicalGroup group = model as PhysicalGroup;
                // Counts cover the group and every group reachable beneath it through the relation
                // list.
                GroupMachineSummary groupMachineSummary = GroupMachineSummaryDao.CollectGroupMachineSummary(GetAllUnderModelGroupIds(group), GroupMachineSummaryDic);
                TALTANORNode.CreatePhysicalGroupNode(node, group, parentNode, groupMachineSummary);

                if (IsRoleCheck)
                {
                    // Group access is worked out from the parent node and the user's role
                    // relations; otherwise both role flags are simply set.
                    RoleUtility.CheckAccessAuthorityToTreeResource(session, RoleDao, node, parentNode, UsersRoleRelationList);
                }
                else
                {
                    node.IsRoleEffective = true;
                    node.IsRoleTakeOver = true;
                }

                if (CanAccess(node))
                {
                    // Only reachable nodes get a full path.
                    node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "resource:");
                }
            }
            else if (model is Machine)
            {
                Machine machine = model as Machine;
                TALTANORNode.CreateMachineNode(node, machine, parentNode, "resource:");
                // A VM server carries no hypervisor bit: its node is named by its manager's kind, as in the virtual view.
                Manager vmsManager = node.NodeType == NodeType.Unknown && (machine.Type & MachineType.VMServer) == MachineType.VMServer
                    ? session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>().Find(machine) : null;
                if (vmsManager != null)
                {
                    // When a manager is found, the node is rebuilt as a VM server node; with no
                    // manager it stays as CreateMachineNode made it.
                    TALTANORNode.CreateVMSMachineNode(node, machine, vmsManager, parentNode, null, "resource:");
                }
                // アクセス権限の取得
                if (IsRoleCheck)
                {
                    // Uses the per-machine role cache filled in GetTopModels.
                    RoleUtility.CheckAccessAuthorityToMachineTreeResource(session, MachineDao, ManagerDao, GroupDao, PhysicalDao, RoleDao, node, parentNode, UsersRoleRelationList, AvailableRoleRelationList);
                }
                else
                {
                    node.IsRoleEffective = true;
                    node.IsRoleTakeOver = true;
                }

                if (CanAccess(node))
                {
                    node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "resource:");
                }
            }
            else
            {
                node = new TALTANORNode();
            }
            return node;
        }

        protected override List<object> EnumerateUnderModel(Transaction session, object model)
        {
            List<object> obj = new List<object>();
            if (model is PhysicalGroup)
            {
                PhysicalGroup group = model as PhysicalGroup;
                // リソースプール直下の場合は処理を無視する
                if (group.Type == PhysicalGroupType.PublicPoolRoot)
                {
                    return obj;
                }
                // Member groups come before member machines, each in relation-list order.
                obj.AddRange(EnumerateUnderGroupModel(group));
                obj.AddRange(EnumerateUnderMachineModel(group));
                // 先の対応によるグループのノードの子にする
                if (group.NodeType == NodeType.PublicPoolRoot)
                    SetNewMachines(session, obj);
                return obj;
            }

            // 上記以外の場合は空で返す
            return new List<object>();
        }

        /// <summary>
        /// 配下のグループを列挙する
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private List<PhysicalGroup> EnumerateUnderGroupModel(PhysicalGroup group) {

            // The group and relation lists are always loaded together, so checking one of them is
            // enough in all three places that load them.
            if (PhysicalGroupList == null) {
                PhysicalGroupList = new List<PhysicalGroup>(PhysicalDao.Enumerate());
                PhysicalGroupRelationList = new List<PhysicalGroupRelation>(PhysicalRelationDao.Enumerate());
            }

            List<PhysicalGroup> obj = new List<PhysicalGroup>();

            // One relation list links a group to both member groups and member machines; a
            // relation whose target is not a physical group finds no match and adds nothing here.
            foreach (PhysicalGroupRelation pr in PhysicalGroupRelationList)
            {
                Guid id = pr.PhysicalGroupId;
                if (id.Equals(group.Identifier))
                {
                    foreach(PhysicalGroup pgTemp in PhysicalGroupList)
                    {
                        // The inner loop stops at the first group with the target id.
                        if (pr.TargetId.Equals(pgTemp.Identifier)) { 
                            obj.Add(pgTemp);
                            break;
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// 配下の機器を列挙する
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private List<Machine> EnumerateUnderMachineModel(PhysicalGroup group)
        {
            // All machines are read once on first use and then matched against relation targets.
            if (MachineList == null)
                MachineList = new List<Machine>(MachineDao.Enumerate());

            if (PhysicalGroupList == null)
            {
                PhysicalGroupList = new List<PhysicalGroup>(PhysicalDao.Enumerate());
                PhysicalGroupRelationList = new List<PhysicalGroupRelation>(PhysicalRelationDao.Enumerate());
            }
            List<Machine> obj = new List<Machine>();

            foreach (PhysicalGroupRelation pr in PhysicalGroupRelationList)
            {
                Guid id = pr.PhysicalGroupId;
                if (id.Equals(group.Identifier))
                {
                    foreach(Machine m in MachineList)
                    {
                        // Targets that are groups match no machine, so only machine members are
                        // returned.
                        if (pr.TargetId.Equals(m.Identifier)) { 
                            obj.Add(m);
                            break;
                        }
                    }
                }
                
            }
            return obj;
        }

        private List<Machine> GetNewMachines(Transaction session)
        {
            // The condition reads: managed, and physical group type neither PublicPool nor
            // PrivatePool.
            ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.TargetCondition paramTc = new ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.TargetCondition(ConditionJoinType.And);

            paramTc.AddNumeric(ConditionTargetType.ManagedStatus, ConditionFormulaType.Equal, ManagedStatus.Managed);

            ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.TargetCondition childTc = paramTc.AddNested(ConditionJoinType.And);

            childTc.AddNumeric(ConditionTargetType.PhysicalGroupType, ConditionFormulaType.Unequal, PhysicalGroupType.PublicPool);

            childTc.AddNumeric(ConditionTargetType.PhysicalGroupType, ConditionFormulaType.Unequal, PhysicalGroupType.PrivatePool);

            ZenvoNor.ConfigurationManagement.Condition.Core.GroupCondition groupCondition = ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.GetCondition(ElementType.Machine, paramTc);

            if (MachineDao == null)
                MachineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            List<Guid> machineIdList = new List<Guid>(MachineDao.GetMachineIds(groupCondition));

            // An empty id list returns early, so Enumerate is never called with no ids.
            if (machineIdList.Count == 0)
                return new List<Machine>();

            return new List<Machine>(MachineDao.Enumerate(machineIdList));
        }

        private void SetNewMachines(Transaction session, List<object> obj)
        {
            // The query runs at most once per instance; later calls reuse the same list.
            if (NewMachineList == null)
                NewMachineList = GetNewMachines(session);
            if (NewMachineList.Count == 0)
                return;
            obj.AddRange(new List<object>(NewMachineList));
        }

        /// <summary>
        /// 対象の物理グループ配下の全てのグループを取得します。
        /// </summary>
        /// <param name="group">物理グループ</param>
        /// <returns>配下の全てのグループID一覧</returns>
        private List<Guid> GetAllUnderModelGroupIds(PhysicalGroup group)
        {
            // Recursion follows relations into member groups only; for example, P with member
            // groups Q (which has member R) and S gives [P, Q, R, S].
            if (PhysicalGroupList == null)
            {
                PhysicalGroupList = new List<PhysicalGroup>(PhysicalDao.Enumerate());
                PhysicalGroupRelationList = new List<PhysicalGroupRelation>(PhysicalRelationDao.Enumerate());
            }

            List<Guid> groupIds = new List<Guid>() { group.Identifier };

            foreach (PhysicalGroupRelation pr in PhysicalGroupRelationList)
            {
                Guid id = pr.PhysicalGroupId;
                if (id.Equals(group.Identifier))
                {
                    foreach (PhysicalGroup pgTemp in PhysicalGroupList)
                    {
                        if (pr.TargetId.Equals(pgTemp.Identifier))
                        {
                            groupIds.AddRange(GetAllUnderModelGroupIds(pgTemp));
                            break;
                        }
                    }
                }
            }

            return groupIds;
        }
    }
}
