/*
 * Computes capacity figures for resource pools and enforces the rules for binding pools to server
 * groups, seen both from the pool side and from the group side, using DAOs taken from a
 * Transaction. Summary methods choose the root or sub path by whether ParentId is Guid.Empty and
 * hand the arithmetic to ResourceUtility; the one exception is a sub pool's maximum capacity,
 * which is combined here from the parent's Remaining and the child's own figures.
 * AssignResourcePool, CheckNewResourceGroupId and CheckMoveGroup check a change by walking the
 * pool and group hierarchies through shared helpers, and throw ExecuteException or
 * ArgumentException at the first broken rule. Each upward or downward walk is bounded by
 * RecursionLimit, so a cyclic or very deep hierarchy ends the walk instead of looping. The class
 * keeps no mutable state of its own; everything it reads or writes goes through the DAOs and the
 * models passed in.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using System.Globalization;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.UniversalConnector
{
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// リソース集約オブジェクトのユーティリティサービスのを提供します。
    /// </summary>
    internal class ResourcePoolUtility
    {
        /// <summary>
        /// 階層探索の上限
        /// </summary>
        private const int RecursionLimit = 256;

        /// <summary>
        /// ルートリソースプールが持つべきリソースの種類
        /// </summary>
        private static readonly ResourceType[] resourceTypeList = new ResourceType[]
        {
            ResourceType.Cpu,
            ResourceType.VirtualCpu,
            ResourceType.Processor,
            ResourceType.Memory,
            ResourceType.LogicalDisk,
            ResourceType.ComputerSystem
        };

        /// <summary>
        /// リソース集約オブジェクトのリソースプール情報にリソース容量を付加します。
        /// </summary>
        /// <param name="session">トランザクションセッション</param>
        /// <param name="rpc">リソース集約オブジェクト</param>
        public static void RetrieveResourcePoolSummary(Transaction session, ResourcePoolCompound rpc)
        {
            // A root pool is recognised solely by an empty ParentId; every other pool takes the
            // sub path, whose figures depend on its parent.
            if (rpc.ParentId == Guid.Empty)
            {
                RetrieveRootResourcePoolSummary(session, rpc);
                return;
            }
            RetrieveSubResourcePoolSummary(session, rpc);
        }

        /// <summary>
        /// Root リソースプールの ResourcePoolの Capacity, CurrentlyConsumed, MaxConsumableResource, Remaining を算出する
        /// </summary>
        public static void RetrieveRootResourcePoolSummary(Transaction session, ResourcePoolCompound rpc)
        {
            ResourceUtility.ComplementRootResourcePool(rpc, false, session);
        }

        /// <summary>
        /// Sub リソースプールの ResourcePoolの Capacity, CurrentlyConsumed, MaxConsumableResource, Remaining を算出する
        /// </summary>
        public static void RetrieveSubResourcePoolSummary(Transaction session, ResourcePoolCompound rpc)
        {
            // Same contract as the root variant, but for a pool that has a parent; the
            // three-argument overload falls back to this method when maxCapacity is false.
            ResourceUtility.ComplementSubResourcePool(rpc, session);
        }

        /// <summary>
        /// Sub リソースプールの ResourcePoolの Capacity, CurrentlyConsumed, MaxConsumableResource, Remaining を算出する。
        /// maxCapacity フラグで、MaxConsumableResource の演算対象に Remaining を含めるか否かを判定する。
        /// true:  親リソースプールの Remaining を含める
        /// false: 親リソースプールの Remaining を含めない
        /// </summary>
        public static void RetrieveSubResourcePoolSummary(Transaction session, ResourcePoolCompound rpc, bool maxCapacity)
        {
            // With maxCapacity false, the plain sub summary is used, so MaxConsumableResource does
            // not include the parent's Remaining.
            if (!maxCapacity)
            {
                RetrieveSubResourcePoolSummary(session, rpc);
                return;
            }

            // The parent must exist because the maximum is derived from the parent's Remaining and
            // Capacity; a pool whose parent cannot be read is rejected with ArgumentException
            // instead of being treated as a root.
            ResourcePoolCompoundDao rpcDao = session.GetDao<ResourcePoolCompoundDao>();
            ResourcePoolCompound parent = rpcDao.GetParent(rpc);
            if (parent == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound, "ParentResourcePool"));
            }

            // The child's summary feeds the maximum calculation, but on this path the only thing
            // written back to rpc is MaxConsumableResource, in the loop below.
            Provider.ResourcePoolSummary rps = ResourceUtility.GetSubResourcePoolSummary(rpc, session);
            ResourceSet max = GetSubResourcePoolMaxCapacity(session, rps, parent);

            // Each pool of rpc receives the value for its own resource from the combined set
            // through max.GetResource(rp); other fields of the pools are not touched here.
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                rp.MaxConsumableResource = max.GetResource(rp);
            }
        }

        /// <summary>
        /// リソースプールの利用可能な最大リソース容量を取得します。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="rpc">リソースプール情報</param>
        /// <returns>リソースセット</returns>
        public static ResourceSet GetResourcePoolMaxConsumable(Transaction session, ResourcePoolCompound rpc)
        {
            // Root or sub summary is chosen as elsewhere, but the result is Remaining as-is,
            // without the child share and parent clamp that GetSubResourcePoolMaxCapacity adds.
            Provider.ResourcePoolSummary rps =
                rpc.ParentId == Guid.Empty ?
                    ResourceUtility.GetRootResourcePoolSummary(rpc, false, session) :
                    ResourceUtility.GetSubResourcePoolSummary(rpc, session);
            return rps.Remaining;
        }

        /// <summary>
        /// 指定したリソース集約オブジェクトの利用可能な最大リソース容量を取得します。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="rpc">リソース集約オブジェクト</param>
        /// <param name="parent">親リソース集約オブジェクト</param>
        /// <returns>リソースセット</returns>
        public static ResourceSet GetSubResourcePoolMaxCapacity(Transaction session, ResourcePoolCompound rpc, ResourcePoolCompound parent)
        {
            // Builds rpc's summary with ResourceUtility.GetResourcePoolSummary and then uses the
            // summary-based overload, so both overloads share one calculation.
            return GetSubResourcePoolMaxCapacity(session, ResourceUtility.GetResourcePoolSummary(rpc, session), parent);
        }

        /// <summary>
        /// 指定したリソース集約オブジェクトの利用可能な最大リソース容量を取得します。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="rps">リソース集約オブジェクトのリソースプールの情報</param>
        /// <param name="parent">親リソース集約オブジェクト</param>
        /// <returns>リソースセット</returns>
        public static ResourceSet GetSubResourcePoolMaxCapacity(Transaction session, Provider.ResourcePoolSummary rps, ResourcePoolCompound parent)
        {
            // 親リソースプールのサマリ
            Provider.ResourcePoolSummary rootRps =
                parent.ParentId == Guid.Empty ?
                    ResourceUtility.GetRootResourcePoolSummary(parent, false, session) :
                    ResourceUtility.GetSubResourcePoolSummary(parent, session);
            // The starting point is the parent's Remaining. The parent's summary is taken as root
            // or sub according to parent.ParentId, the same test used for any pool in this class.
            ResourceSet consumable = rootRps.Remaining;

            // 子リソースの capacity, consumed の大きい方を加算する
            foreach (Model.ResourcePool rp in parent.ResourcePools)
            {
                // The loop runs over the parent's resource types, so a type the child has but the
                // parent lacks adds nothing. A type the child lacks is looked up as null.
                Model.ResourcePool childRp = rps.GetResourcePool(rp);
                long chiledCapacity;
                // A missing child pool counts as capacity 0. So does a child capacity that is not
                // positive or is marked Excluded; only a positive, non-excluded capacity counts.
                if (childRp == null)
                    chiledCapacity = 0;
                else
                    chiledCapacity = childRp.Capacity > 0 && !childRp.Excluded ? childRp.Capacity : 0;  // 未設定または除外の場合は 0
                long childConsumed = rps.MergedConsumed.GetResource(rp);
                // The child's share is the larger of its effective capacity and its merged
                // consumption. Example: parent Remaining 10, child Capacity 4, MergedConsumed 6
                // gives 6 and a total of 16. If the child pool were Excluded, its capacity would
                // count as 0 and the 6 consumed would still be added.
                consumable.AddResourcePoolIfExists(rp, (chiledCapacity > childConsumed) ? chiledCapacity : childConsumed);
            }

            // 親の Capacity でクランプ
            consumable.Min(rootRps.Capacity);
            // After the clamp noted above, the 16 from the example would become 12 if the parent's
            // Capacity for that type were 12. With a parent Capacity of 20 it would stay 16.
            return consumable;
        }

        /// <summary>
        /// リソースプールの Root Resource Pool に対して、CurrentlyConsumed を再計算します。
        /// </summary>
        public static void RetrieveRootResourcePoolStorageConsumed(Transaction session, ResourcePoolCompound rpc)
        {
            ResourceUtility.ComplementRootResourcePoolStorageConsumed(rpc, session);
        }

        /// <summary>
        /// リソースプールまたはユーザに対してグループ割当を行う。
        /// それぞれ固有の重複チェックと順序チェックを行う。
        /// Groups （割り当て済みグループ）と、消費中の仮想マシンは、〔共用ResourcePool〕以外の場合は、更新必須。
        /// 〔共用ResourcePool〕以外でない場合は、指定または親から継承したグループもチェック対象。（但し、選択したグループに変更はない。）
        /// </summary>
        /// <param name="session">トランザクションセッション</param>
        /// <param name="rpc">リソース集約オブジェクト</param>
        /// <param name="parent">親リソース集約オブジェクト</param>
        /// <param name="targetGroupId">割当対象のグループID</param>
        /// <returns>割り当てられたグループ</returns>
        public static ServerGroup AssignResourcePool(Transaction session, ResourcePoolCompound rpc, ResourcePoolCompound parent, Guid targetGroupId)
        {
            // A null pool yields null before any DAO is fetched.
            if (rpc == null)
            {
                return null;
            }

            // Only dedicated pools have their assignment changed here. For any other pool type,
            // targetGroupId is ignored and the shallowest currently assigned group is returned.
            if (rpc.ResourcePoolType != ResourcePoolType.Dedicated)
            {
                return GetAssignedGroup(session, rpc);
            }
            ResourcePoolCompoundDao rpcDao = session.GetDao<ResourcePoolCompoundDao>();
            ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();

            // 専用 ResourcePool の割当変更処理
            List<ServerGroup> allGroups = new List<ServerGroup>();
            // If the target is already assigned, that group is returned at once and nothing is
            // written. Otherwise every assigned group is collected for the consumer checks and the
            // detach further down.
            foreach (ServerGroup group in sgDao.EnumerateAssigned(rpc))
            {
                if (group.Identifier == targetGroupId)
                {
                    return group;
                }
                allGroups.Add(group);
            }

            // リソースプールの割当除去
            if (targetGroupId == Guid.Empty)
            {
                // 割当済みのグループが親の割当候補に含まれない場合は、変更せずに返す
                ServerGroup minDepthGroup = GetMinDepthGroup(allGroups, sgDao);
                // No assigned group means there is nothing to remove, so a removal request ends
                // here with null.
                if (minDepthGroup == null)
                {
                    return null;
                }
                // A pool without a parent may go to any tenant group. Otherwise the candidates are
                // those GetAssignCandidateGroups allows under the parent pool.
                List<ServerGroup> assignCandidateGroups =
                    (parent == null) ?
                        new List<ServerGroup>(sgDao.EnumerateTenantGroup()) 
                        : GetAssignCandidateGroups(parent, rpcDao, sgDao);
                // A refused removal returns the still-assigned group instead of null. A completed
                // removal returns null further down, so callers can tell the two outcomes apart.
                if (!assignCandidateGroups.Exists(delegate(ServerGroup sg) {return sg.Identifier == minDepthGroup.Identifier;}))
                {
                    return minDepthGroup;
                }
            }

            // 【割当可能なグループの算出】
            // 親【専用ResourcePool】で、割当済みの ServerGroup は、親以下の Group であるかを判定する。（親を変更するなら、親に合わせて制約も変更する。）

            // 移動先や除去する子孫の専用 ResourcePool の割当済みの ServerGroup が
            // 移動元の専用 ResourcePool の割当済みの ServerGroup に含まれているかを判定する。
            // （割当済みの ServerGroup が移動先のResourcePoolを使用出来ているかを判定する。）
            // ただし、ServerGroup への ResourcePool の割当は、親から継承して使用できるため、
            // ResourcePoolの割当を除去する際は、上位のResourcePool情報を参照する必要がある。
            foreach (ResourcePoolCompound child in rpcDao.Enumerate(rpc))
            {
                // Each dedicated descendant pool's assigned group must lie at or below
                // targetGroupId. The first one outside that subtree throws before anything has
                // been written.
                CheckResourcePoolAssignment(child, targetGroupId, rpcDao, sgDao, 0);
            }

            // With no group assigned there is nothing to detach and no consumer to check, so
            // control goes straight to the target lookup and attach.
            if (allGroups.Count > 0)
            {
                // リソースプールの消費チェック対象とするグループを登録
                HashSet<Guid> consumedGroupIds = new HashSet<Guid>();
                // 予約中の仮想マシンサーバは、consumed 扱いのため、ServerGroup算出
                // ファームステートをチェックすることはないため、ここではサーバIDのみ参照すれば OK。
                HashSet<Guid> reservedServerIds;
                // Reserved servers count as consumers. The owner group of each reserved server
                // must lie at or below the target group, otherwise the assignment aborts with
                // ExecuteException naming the pool, the host and the group.
                ResourcePoolReservation.Instance.GetReserved(rpc, out reservedServerIds);
                if (reservedServerIds.Count > 0)
                {
                    ServerDefinitionDao serverDao = session.GetDao<ServerDefinitionDao>();
                    foreach (Guid serverId in reservedServerIds)
                    {
                        ServerDefinition server = serverDao.Read(serverId);
                        if (server != null)
                        {
                            ServerGroup serverGroup = sgDao.Read(server.OwnerGroupId);
                            // consumedGroupIds keeps a group's ancestry from being walked twice.
                            // Once a group has passed, later servers and machines in the same
                            // group pass without another walk.
                            if (serverGroup != null && !consumedGroupIds.Contains(serverGroup.Identifier))
                            {
                                if (IsInsideOfTargetGroup(serverGroup.Identifier, targetGroupId, sgDao))
                                {
                                    consumedGroupIds.Add(serverGroup.Identifier);
                                }
                                else
                                {
                                    throw new ExecuteException(string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ExecuteExceptionResourcePoolNotAssignedForConsumed,
                                        rpc.Name, server.HostName, serverGroup.Name));
                                }
                            }
                        }
                    }
                }

                // poolGroups holds each assigned group plus every group EnumerateAllGroupInParent
                // yields for it. Keying by id makes overlapping results collapse, and the assigned
                // group's own id is skipped because it is already stored.
                Dictionary<Guid, ServerGroup> poolGroups = new Dictionary<Guid, ServerGroup>();
                foreach (ServerGroup group in allGroups)
                {
                    poolGroups[group.Identifier] = group;
                    foreach (Guid id in sgDao.EnumerateAllGroupInParent(group.Identifier, null))
                    {
                        if (id == group.Identifier)
                        {
                            continue;
                        }
                        ServerGroup sg = sgDao.Read(id);
                        if (sg != null)
                        {
                            poolGroups[id] = sg;
                        }
                    }
                }

                MachineDao machineDao = session.GetDao<MachineDao>();
                // Consumed machines go through the same rule as reserved servers, but only when
                // their running group is in poolGroups. A machine with no running group, or
                // running in a group outside that set, is ignored.
                foreach (Machine machine in machineDao.EnumerateConsumed(rpc))
                {
                    ServerGroup group = sgDao.GetRunning(machine);
                    if (group == null)
                    {
                        continue;
                    }
                    if (!poolGroups.ContainsKey(group.Identifier))
                    {
                        continue;
                    }
                    if (consumedGroupIds.Contains(group.Identifier))
                    {
                        continue;
                    }
                    if (IsInsideOfTargetGroup(group.Identifier, targetGroupId, sgDao))
                    {
                        consumedGroupIds.Add(group.Identifier);
                    }
                    else
                    {
                        throw new ExecuteException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionResourcePoolNotAssignedForConsumed,
                            rpc.Name, machine.Name, group.Name));
                    }
                }

                // リソースプールを直接指定しているグループの指定を解除
                foreach (ServerGroup group in poolGroups.Values)
                {
                    // Only groups that name this pool directly in ResourceGroupId are cleared and
                    // written back. Groups that point at another pool keep their setting.
                    if (group.ResourceGroupId != rpc.Identifier)
                    {
                        continue;
                    }
                    group.ResourceGroupId = Guid.Empty;
                    sgDao.Update(group);
                }

                // 割当済みのグループからリソースプールの割当を除去
                foreach (ServerGroup group in allGroups)
                {
                    // All consumer and descendant checks run before the first Update or Detach in
                    // this block, so those failures leave nothing written. The target and parent
                    // checks further down, however, run after the detach.
                    sgDao.Detach(group, rpc.Identifier);
                }
            }

            // An empty target means removal only. By this point the pool has been detached from
            // every previously assigned group, and null signals that the removal took place.
            if (targetGroupId == Guid.Empty)
            {
                return null;
            }

            // The target group is read only now, after the existing bindings were removed, so an
            // unknown target id fails with ArgumentException at this late step.
            ServerGroup returnGroup = sgDao.Read(targetGroupId);
            if (returnGroup == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound, "Group"));
            }

            // 【 assign 時】
            // rc, rc.parentの assigned が、既に排他割り当てされているかチェックする

            // 上位グループからの指定をチェック
            if (IsSpecifiedResourcePoolOfUpperGroup(returnGroup, rpcDao, sgDao))
            {
                // Rejects a target whose single assigned pool is also assigned to one of its
                // ancestors, meaning the target only inherits its pool from a higher group.
                throw new ExecuteException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionResourcePoolNotAssignedForSetting,
                    returnGroup.Name));
            }

            // With a parent pool, the group of the nearest dedicated ancestor pool must contain
            // the target. Example: if the parent is assigned to group A, a target B under A
            // passes, while a sibling of A fails with ExecuteException.
            if (parent != null)
            {
                // 親子間をチェック
                ServerGroup pg = GetDedicatedAssignedGroup(parent, rpcDao, sgDao);
                if (pg != null && !IsInsideOfTargetGroup(targetGroupId, pg.Identifier, sgDao))
                {
                    throw new ExecuteException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionResourcePoolNotAssignedForParent,
                        parent.Name, pg.Name));
                }
            }

            // rc に排他 ResourcePool 割当
            sgDao.Attach(returnGroup, rpc.Identifier);
            // Attach is the single write that creates the new binding, and it runs only after
            // every check has passed.
            return returnGroup;
        }

        /// <summary>
        /// 割当対象専用 ResourcePool に紐づく消費中のリソースプールの ServerGroup が
        /// 移動元の専用 ResourcePool の ServerGroup に含まれているかチェックする。
        /// </summary>
        private static void CheckResourcePoolAssignment(
            ResourcePoolCompound rpc, Guid targetGroupId,
            ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao, int depth)
        {
            // A non-dedicated pool ends the descent on its branch, so neither it nor its
            // descendants are checked, even if dedicated pools lie below it.
            if (rpc.ResourcePoolType != ResourcePoolType.Dedicated)
            {
                return;
            }
            // The pool's shallowest assigned group is the one tested. A dedicated pool with no
            // group passes and its children are still visited.
            ServerGroup current = GetAssignedGroup(rpc, sgDao);
            if (current != null)
            {
                if (!IsInsideOfTargetGroup(current.Identifier, targetGroupId, sgDao))
                {
                    throw new ExecuteException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionResourcePoolNotAssignedForChild,
                        rpc.Name, current.Name));
                }
            }

            // The depth test comes after the node's own check. Starting from 0, nodes at depths 0
            // through 257 are checked, but children of a node at depth 257 are not visited.
            if (depth > RecursionLimit)
            {
                return;
            }
            foreach (ResourcePoolCompound child in rpcDao.Enumerate(rpc))
            {
                CheckResourcePoolAssignment(child, targetGroupId, rpcDao, sgDao, depth + 1);
            }
        }

        /// <summary>
        /// 指定したグループが、目的のグループに属しているかを判定
        /// </summary>
        private static bool IsInsideOfTargetGroup(Guid groupId, Guid targetGroupId, ServerGroupDao sgDao)
        {
            // A group counts as lying inside itself, so equal ids return true without any DAO
            // read.
            if (groupId == targetGroupId)
            {
                return true;
            }
            // An unknown group id cannot be placed in the hierarchy and is treated as outside.
            ServerGroup g = sgDao.Read(groupId);
            if (g == null)
            {
                return false;
            }
            // Walks at most RecursionLimit ancestors, and reaching a root, an unreadable parent or
            // the limit gives false. Example with C under B under A: (C, A) reads B with no match,
            // then A, and returns true. (A, C) stops at A's empty parent and returns false, so the
            // test only looks upward.
            for (int i = 0; i < RecursionLimit; ++i)
            {
                if (g.ParentGroupId == Guid.Empty)
                {
                    return false;
                }
                g = sgDao.Read(g.ParentGroupId);
                if (g == null)
                {
                    return false;
                }
                if (g.Identifier == targetGroupId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定されたリソースプールの親リソースプールが指定している専用ResourcePool を取得
        /// 親リソースプールになければ、root リソースプールまで探索する
        /// </summary>
        /// <param name="rpc">リソース集約オブジェクト</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループDAO</param>
        /// <returns>割り当て先のサーバグループ</returns>
        private static ServerGroup GetDedicatedAssignedGroup(ResourcePoolCompound rpc, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // The climb starts at rpc itself, not at its parent. The first pool that is not
            // dedicated stops it with null, so a dedicated pool sitting under a shared one
            // inherits no group constraint. Example: rpc is dedicated with no group and its parent
            // is dedicated with group A, giving A; if the parent were shared, the result would be
            // null.
            ResourcePoolCompound tmpRpc = rpc;
            for (int i = 0; i < RecursionLimit; ++i)
            {
                if (tmpRpc.ResourcePoolType != ResourcePoolType.Dedicated)
                {
                    return null;
                }
                ServerGroup sg = GetAssignedGroup(tmpRpc, sgDao);
                if (sg != null)
                {
                    return sg;
                }
                // A pool whose parent cannot be read ends the climb with null, the same as
                // reaching the root without finding a group.
                tmpRpc = rpcDao.GetParent(tmpRpc);
                if (tmpRpc == null)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定されたリソースプールが割り当てられているサーバ グループ情報を、インスタンス化して返します。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="rpc">リソース集約オブジェクト</param>
        /// <returns>割り当てられているサーバグループ</returns>
        public static ServerGroup GetAssignedGroup(Transaction session, ResourcePoolCompound rpc)
        {
            // Public entry point: takes the group DAO from the session and defers to the private
            // overload, which picks the shallowest assigned group.
            return GetAssignedGroup(rpc, session.GetDao<ServerGroupDao>());
        }

        /// <summary>
        /// 指定されたリソースプールが割り当てられているサーバ グループ情報を、インスタンス化して返します。
        /// </summary>
        /// <param name="rpc">リソース集約オブジェクト</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当てられているサーバグループ</returns>
        private static ServerGroup GetAssignedGroup(ResourcePoolCompound rpc, ServerGroupDao sgDao)
        {
            // A null pool has no assigned group. Returning null here spares callers a separate
            // check.
            if (rpc == null)
            {
                return null;
            }
            // A pool may be assigned to several groups; the shallowest one stands for the pool in
            // every check in this class.
            return GetMinDepthGroup(new List<ServerGroup>(sgDao.EnumerateAssigned(rpc)), sgDao);
        }

        /// <summary>
        /// 指定されたサーバグループの中で最上位のグループを取得する
        /// </summary>
        /// <param name="groups">サーバグループリスト</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>最上位のサーバグループ</returns>
        private static ServerGroup GetMinDepthGroup(List<ServerGroup> groups, ServerGroupDao sgDao)
        {
            // No groups gives null, and a single group is returned without any depth lookup.
            if (groups.Count <= 0)
            {
                return null;
            }
            if (groups.Count == 1)
            {
                return groups[0];
            }

            // depthCache is shared by all groups in this call, so ancestors already walked for one
            // group are not read again for the next.
            Dictionary<Guid, int> depthCache = new Dictionary<Guid, int>();

            // minDepth starts at RecursionLimit, so the first walk is allowed 257 steps. After
            // that, each walk may go only one level past the best depth found so far.
            int minDepth = RecursionLimit;
            ServerGroup minGroup = null;
            foreach (ServerGroup group in groups)
            {
                // A walk cut off at its limit returns the limit itself, minDepth + 1, which is
                // never smaller than minDepth, so a cut-off group can never win.
                int depth = GetGroupDepth(group, depthCache, minDepth + 1, sgDao);
                // Depth 0 is a root group, which nothing can beat, so it is returned at once
                // without examining the rest.
                if (depth == 0)
                {
                    return group;
                }
                // Only a strictly smaller depth replaces the current choice, so on a tie the group
                // listed first is kept.
                if (depth < minDepth)
                {
                    minDepth = depth;
                    minGroup = group;
                }
            }
            // If every walk was cut off, the first group in the list is returned as a fallback
            // rather than null.
            return minGroup == null ? groups[0] : minGroup;
        }

        /// <summary>
        /// 指定されたサーバグループの階層数を取得する
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="depthCache">サーバグループ毎の階層数のキャッシュ</param>
        /// <param name="abortCount">上限</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>階層数</returns>
        private static int GetGroupDepth(ServerGroup group, Dictionary<Guid, int> depthCache, int abortCount, ServerGroupDao sgDao)
        {
            int cacheDepth;
            // A cached depth is trusted as-is, so the cache must only ever hold finished depths,
            // which the two caching branches below guarantee.
            if (depthCache.TryGetValue(group.Identifier, out cacheDepth))
            {
                return cacheDepth;
            }
            // handledGroups records the chain from group upward, so every group on it can be
            // cached once the root or a cached ancestor is reached.
            List<ServerGroup> handledGroups = new List<ServerGroup>();
            ServerGroup parentGroup = group;
            int depth = 0;
            for (; depth < abortCount; ++depth)
            {
                handledGroups.Add(parentGroup);
                parentGroup = sgDao.GetParent(parentGroup);
                if (parentGroup == null)
                {
                    for (int i = 0; i < handledGroups.Count; ++i)
                    {
                        // Example with C under B under A: the loop adds C, B and A, A's parent is
                        // null at depth 2, and the cache becomes C=2, B=1, A=0, with 2 returned.
                        depthCache[handledGroups[i].Identifier] = depth - i;
                    }
                    return depth;
                }
                if (depthCache.TryGetValue(parentGroup.Identifier, out cacheDepth))
                {
                    // Example: D is a child of B, and B is already cached at 1. At depth 0, D's
                    // parent B is found in the cache, so depthPlus is 1 + 0 + 1 = 2, D is cached
                    // at 2, and 2 is returned.
                    int depthPlus = cacheDepth + depth + 1;
                    for (int i = 0; i < handledGroups.Count; ++i)
                    {
                        depthCache[handledGroups[i].Identifier] = depthPlus - i;
                    }
                    return depthPlus;
                }
            }
            // Hitting abortCount returns abortCount and caches nothing, since the real depth is
            // unknown and a cached value would be wrong for later lookups.
            return depth;
        }

        /// <summary>
        /// リソースプールの割り当て先がサーバグループの場合、該当のサーバグループを列挙する
        /// </summary>
        /// <param name="session">トランザクションセッション</param>
        /// <param name="groupId">リソースプールの割り当て先のサーバグループ識別子</param>
        /// <param name="isVMServerGroup">リソースプールの割り当て先が VMサーバグループかどうかの判定値返却用</param>
        /// <returns>サーバグループを格納したリスト</returns>
        public static List<ServerGroup> EnumerateVmsGroupAtResourcePool(Transaction session, Guid groupId, ref bool isVMServerGroup)
        {            
            ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();
            ResourcePoolCompoundDao rpcDao = session.GetDao<ResourcePoolCompoundDao>();
            List<ServerGroup> groups = new List<ServerGroup>();
            
            // An unknown group id gives an empty list and leaves isVMServerGroup unchanged.
            ServerGroup parentSG = sgDao.Read(groupId);
            if (parentSG == null)
            {
                return groups;
            }

            // A folder with at least one VmServerModel child is reported as a VM server group. In
            // that case only the folder itself is returned, without consulting any pool.
            if (parentSG.Type == ServerGroupType.Folder)
            {
                // 子モデルに VMサーバモデルを持つ場合、VMサーバグループとして返却する
                ServerGroup host = null;
                foreach (ServerGroup child in sgDao.Enumerate(parentSG))
                {
                    if (child.Type == ServerGroupType.VmServerModel)
                    {
                        host = child;
                        break;
                    }
                }
                if (host != null)
                {
                    groups.Add(parentSG);
                    // isVMServerGroup is only ever set to true, never reset, so the caller has to
                    // initialise it before the call.
                    isVMServerGroup = true;
                    return groups;
                }
            }
            // リソースプールが紐づく一番上位のグループを探す
            ServerGroup parentRG = GetParentResourceGroup(session, parentSG);

            // Without a group that carries a pool setting, there are no pools to look at and the
            // list comes back empty.
            if (parentRG == null)
            {
                return groups;
            }

            // 割り当てられているリソースプールの所有グループを重複なく取得
            Dictionary<Guid, ServerGroup> childGroups = new Dictionary<Guid,ServerGroup>();
            // Collects the owner group of each pool assigned to the group found above. Pools
            // without an owner are skipped, and a group owning several of these pools appears
            // once.
            foreach (ResourcePoolCompound rpc in rpcDao.EnumerateAssigned(parentRG))
            {
                ServerGroup group = sgDao.GetOwnerGroup(rpc);
                if (group != null && childGroups.ContainsKey(group.Identifier) == false)
                {
                    childGroups.Add(group.Identifier, group);
                }
            }

            foreach (ServerGroup child in childGroups.Values)
            {
                groups.Add(child);
            }
            return groups;
        }

        /// <summary>
        /// ResourcePoolが紐づく一番上位のグループ情報を返す。
        /// </summary>
        public static ServerGroup GetParentResourceGroup(Transaction session, ServerGroup childGroup)
        {
            // The walk stops at a root group, or at null, and returns it as-is. A null result
            // therefore means childGroup was null or some parent could not be read.
            if (childGroup == null || childGroup.ParentGroupId == Guid.Empty)
            {
                return childGroup;
            }

            // The first group on the way up with its own ResourceGroupId wins, even if a higher
            // group also has one.
            if (childGroup.ResourceGroupId != Guid.Empty)
            {
                return childGroup;
            }

            ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();
            ServerGroup parentGroup = serverGroupDao.GetParent(childGroup);

            return GetParentResourceGroup(session, parentGroup);
        }

        /// <summary>
        /// 各propertyに対して初期処理を実施する。
        /// 初期処理ではルートリソースプールの初期化状態を行います。
        /// 現在、リソースプールは6つの種類に対応しているため設定がないリソースがある場合は、
        /// 足りないリソースプールを空のデータで設定を行います。
        /// </summary>
        /// <param name="resourcePoolCompound">変更されるリソースプールの情報</param>
        public static void GenerateInitResourcePool(ResourcePoolCompound resourcePoolCompound)
        {
            // Null input is ignored without error.
            if (resourcePoolCompound == null)
            {
                return;
            }

            // Only root pools are completed. Sub pools are returned untouched even if they lack
            // some resource types.
            if (resourcePoolCompound.ParentId != Guid.Empty)
            {
                return;
            }

            Dictionary<ResourceType, Model.ResourcePool> resourcePools = new Dictionary<ResourceType, Model.ResourcePool>();

            // A null ResourcePools array is treated as empty. When two pools share a type, only
            // the first is kept and the later duplicate is dropped from the result.
            foreach (Model.ResourcePool resourcePool in resourcePoolCompound.ResourcePools ?? new Model.ResourcePool[0])
            {
                if (!resourcePools.ContainsKey(resourcePool.Type))
                {
                    resourcePools.Add(resourcePool.Type, resourcePool);
                }
            }

            // Each type in the list that is still missing gets a placeholder with zero Capacity,
            // Reserved and CurrentlyConsumed and Excluded set to true. Example: a root with only
            // Cpu and Memory ends up with six pools, four of them placeholders.
            foreach (ResourceType resourceType in resourceTypeList)
            {
                if (!resourcePools.ContainsKey(resourceType))
                {
                    Model.ResourcePool newResourcePool = new Model.ResourcePool();
                    newResourcePool.Type = resourceType;
                    newResourcePool.Capacity = 0;
                    newResourcePool.Reserved = 0;
                    newResourcePool.CurrentlyConsumed = 0;
                    newResourcePool.Excluded = true;
                    resourcePools.Add(newResourcePool.Type, newResourcePool);
                }
            }

            List<Model.ResourcePool> pools = new List<Model.ResourcePool>();

            foreach (Model.ResourcePool rp in resourcePools.Values)
            {
                pools.Add(rp);
            }
            // The array is replaced as a whole instead of appended to, so any reference to the old
            // array no longer reflects the pool's contents.
            resourcePoolCompound.ResourcePools = pools.ToArray();
        }
        /// <summary>
        /// リソースプールの操作情報を記録する（DEBUG向け）
        /// </summary>
        /// <param name="resourcePoolCompound">変更されるリソースプールの情報</param>
        /// <param name="operation">操作名</param>
        public static void ResourcePoolCompoundLogging(ResourcePoolCompound resourcePoolCompound, string operation)
        {
            // A null compound produces no log line at all.
            if (resourcePoolCompound == null)
            {
                return;
            }

            // Any exception inside the try, including one from GetLogOnUser or from reading a null
            // user, is swallowed, so debug logging cannot stop the operation being logged. A root
            // compound is labelled Parent and any other compound Child.
            try
            {
                UserAccount logOnUser = UserManagement.GetLogOnUser();
                Logger.DebugLogging(
                    DLevel.Execute,
                    string.Format(
                    CultureInfo.CurrentCulture,
                    "User : {0}, Operation : {1}, Model.ResourcePool : {2}, ID : {3}, Type : {4}",
                    string.IsNullOrEmpty(logOnUser.Name) ? "" : logOnUser.Name,
                    string.IsNullOrEmpty(operation) ? "" : operation,
                    string.IsNullOrEmpty(resourcePoolCompound.Name) ? "" : resourcePoolCompound.Name,
                    resourcePoolCompound.Identifier,
                    resourcePoolCompound.ParentId == Guid.Empty ? "Parent" : "Child"));
            }
            catch
            {
                // DEBUGログ出力で落としてよい
            }
        }

        /// <summary>
        /// ターゲットのサーバグループと、割り当て対象のリソースプールのIDを連携して、
        /// 重複した割当や、上位で既に割り当てられているかをチェックする。
        /// また、リソースプール専用モードの場合、割当可能なグループを算出して、
        /// 指定されたグループIDでリソースプールを使用できるかをチェックし、できない場合は Exception を発生させる。
        /// リソースプール情報、リソースプールを使用出来ない場合は本メソッドを呼び出し元で検出して、リソースプール設定だけを、
        /// 実施する。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="targetGroup">割り当てるグループ情報</param>
        /// <param name="newResourceGroupId">割り当てるリソースプールのIDまたはグループID</param>
        /// <param name="needDetach">グループの ResourceGroupId 更新要求有無（true: 要, false: 不要）</param>
        public static void CheckNewResourceGroupId(Transaction session, ServerGroup targetGroup, Guid newResourceGroupId, out bool needDetach)
        {
            // needDetach is false on every exit taken before the tenant check, including the null
            // target and unchanged-pool cases.
            needDetach = false;

            // リソースプール割り当てを要求されていないグループの場合は処理を行わない。
            if (targetGroup == null)
            {
                return;
            }

            // 既に割り当てられているリソースプールの場合は、処理を行わない。
            if (targetGroup.ResourceGroupId == newResourceGroupId)
            {
                return;
            }

            ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();
            ResourcePoolCompoundDao rcDao = session.GetDao<ResourcePoolCompoundDao>();

            // モデルが、MachineServer, VmServer の場合に処理を終了する。
            if (IsVMServerOrPhysicalModel(targetGroup))
            {
                // Model groups are skipped entirely with needDetach false, because machines below
                // them are not bound through this path.
                return;
            }

            // 子孫に、MachineServer, VmServer のマシンが存在する場合は、処理しない。
            if (IsVMServerOrPhysicalGroup(targetGroup, sgDao))
            {
                // IsVMServerOrPhysicalGroup only looks at the first child, so a folder whose first
                // child is a VM server or physical model is skipped even if later children are
                // other types.
                return;
            }

            // Fails with ArgumentException when the top group cannot be read. The top group's
            // SubType then decides between the tenant rule and the non-tenant rule.
            ServerGroup assignedGroup = sgDao.ReadTop(targetGroup);
            if (assignedGroup == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotUsed, targetGroup.Name));
            }

            List<ResourcePoolCompound> assignedResourcePools;
            // Tenant branch: the candidate pools are first the ones assigned to the target group
            // itself.
            if (assignedGroup.SubType == ServerGroupSubType.Tenant)
            {
                assignedResourcePools = new List<ResourcePoolCompound>(
                    rcDao.EnumerateAssigned(targetGroup));
                // If the target's single pool is also assigned to an ancestor, the inherited
                // binding must be detached, and new candidates come from the parent chain. With an
                // empty newResourceGroupId the method ends after only setting needDetach.
                if (IsSpecifiedResourcePoolOfUpperGroup(targetGroup, assignedResourcePools, sgDao))
                {
                    // 既に上位の専用 ResourcePool から指定されている場合
                    // そのままでは解除しなければならない。
                    needDetach = true;
                    // また、解除して何も指定しない場合は処理終了
                    if (newResourceGroupId == Guid.Empty)
                    {
                        return;
                    }
                    // 解除して再度指定する場合には、上位の情報が必要。
                    assignedResourcePools = GetAvailableResourcePoolsFromParent(targetGroup, rcDao, sgDao);
                }
                else 
                {
                    // 上位の専用 ResourcePool から未指定の場合、そのままでも変更できる
                    needDetach = false;
                    // 何も指定しないので処理終了
                    if (newResourceGroupId == Guid.Empty)
                    {
                        return;
                    }
                    // 直接指定する場合。但し、指定できない場合は、上位の情報に切り替える。
                    assignedResourcePools = assignedResourcePools.Count > 0
                        ? assignedResourcePools
                        : GetAvailableResourcePoolsFromParent(targetGroup, rcDao, sgDao);
                }
            }
            else 
            {
                // テナント以外の場合は、指定を解除する。
                needDetach = true;
                // 何も指定しないので処理終了
                if (newResourceGroupId == Guid.Empty)
                {
                    return;
                }
                // Outside tenants, the binding is always detached, and candidates come from the
                // parent chain, ending in the top-level list for a group with no parent.
                assignedResourcePools = GetAvailableResourcePoolsFromParent(targetGroup, rcDao, sgDao);
            }

            // The requested pool must exist, otherwise ArgumentException. The candidate list was
            // already built, so this lookup is the first point where the new id is used.
            ResourcePoolCompound newRc = rcDao.Read(newResourceGroupId);
            if (newRc == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound, "Model.ResourcePool"));
            }

            // Candidates may be null, for example for a tenant root with nothing assigned.
            // GetIdSet turns null into an empty set, so any requested pool then fails the
            // membership test with ExecuteException.
            HashSet<Guid> assignedIds = GetIdSet(assignedResourcePools);

            if (!assignedIds.Contains(newResourceGroupId))
            {
                throw new ExecuteException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionResourcePoolNotSetGroup,
                    newRc.Name, targetGroup.Name));
            }

            // 親から子に専用 ResourcePool が指定されている場合に各 ResourcePool に対して設定可能な場合のみ設定する
            
            // ターゲットの下にぶら下がるグループに対して親を検索し、親に専用リソースプールが指定されていた場合に先祖を辿らせない
            List<Guid> groupIds = new List<Guid>(sgDao.EnumerateAllGroupInParent(targetGroup.Identifier, null));
            // Checks each group that EnumerateAllGroupInParent yields for the target. Skipped are
            // the target itself, groups with no direct pool, groups already pointing at the new
            // pool, models, and folders whose first child is a model.
            foreach (ServerGroup group in sgDao.Enumerate(groupIds))
            {
                if (group.Identifier == targetGroup.Identifier)
                {
                    // 今回の割当対象を除外
                    continue;
                }
                if (group.ResourceGroupId == Guid.Empty)
                {
                    continue;
                }
                if (group.ResourceGroupId == newResourceGroupId)
                {
                    // 現在割り当てられているので、除外可能
                    continue;
                }
                if (IsVMServerOrPhysicalModel(group))
                {
                    // モデルが Physical, VmServer の場合は対象外
                    continue;
                }
                if (IsVMServerOrPhysicalGroup(group, sgDao))
                {
                    // グループに子孫が存在してその子孫の中に「何かモデルが存在するなら」対象外
                    continue;
                }

                // ターゲットの下にぶら下がるグループに対して親を検索し、親に専用リソースプールが指定されていた場合に先祖を辿らせない
                List<ResourcePoolCompound> parentRcs =
                    new List<ResourcePoolCompound>(rcDao.EnumerateAssigned(group));

                // 上位が専用 ResourcePool かどうかを判定する。
                if (IsSpecifiedResourcePoolOfUpperGroup(group, parentRcs, sgDao))
                {
                    // A remaining group that names another pool directly, and whose single
                    // assigned pool is also assigned to an ancestor, blocks the change. The
                    // message names that pool, or "-" when the group has no assigned pool.
                    throw new ExecuteException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionResourcePoolNotSetGroupForChild,
                        newRc.Name, targetGroup.Name, group.Name,
                        parentRcs.Count > 0 ? parentRcs[0].Name : "-"));
                }
            }

            // Non-dedicated target pools need no descendant or parent constraint, so the check
            // ends here without error.
            if (newRc.ResourcePoolType != ResourcePoolType.Dedicated)
            {
                return;
            }

            // Each dedicated descendant of the new pool must already be assigned at or below the
            // target group. The same recursive helper used by AssignResourcePool enforces this.
            foreach (ResourcePoolCompound child in rcDao.Enumerate(newRc))
            {
                CheckResourcePoolAssignment(child, targetGroup.Identifier, rcDao, sgDao, 0);
            }

            // 親に割り当て制約がある場合は条件を満たしているかを判定
            ResourcePoolCompound parent = rcDao.GetParent(newRc);
            // A root pool has no parent constraint to satisfy.
            if (parent == null)
            {
                return;
            }
            ServerGroup assigned = GetDedicatedAssignedGroup(parent, rcDao, sgDao);
            // The group of the nearest dedicated ancestor pool must contain the target group. If
            // the climb finds no such group, for example because a shared pool sits in between,
            // the check passes.
            if (assigned != null && !IsInsideOfTargetGroup(targetGroup.Identifier, assigned.Identifier, sgDao))
            {
                throw new ExecuteException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionResourcePoolNotAssignedForParent,
                    parent.Name, assigned.Name));
            }
        }

        /// <summary>
        /// 物理モデル または VMサーバ モデルのどちらかであれば true を返却する。
        /// </summary>
        private static bool IsVMServerOrPhysicalModel(ServerGroup group)
        {
            // True for exactly the two model types, VmServerModel and ServerModel; any other type,
            // including VirtualMachine, gives false.
            return (group.Type == ServerGroupType.VmServerModel || group.Type == ServerGroupType.ServerModel);
        }

        /// <summary>
        /// グループの最初の子が VMサーバ または物理モデル であれば、 true を戻す。
        /// </summary>
        private static bool IsVMServerOrPhysicalGroup(ServerGroup group, ServerGroupDao sgDao)
        {
            // Only folders are examined; any other group type returns false without enumerating
            // children.
            if (group.Type != ServerGroupType.Folder)
            {
                return false;
            }
            // The loop ends after its first pass either way, so only the first enumerated child
            // decides. Example: children [VmServerModel, Folder] give true, [Folder,
            // VmServerModel] give false, and an empty folder gives false.
            foreach (ServerGroup child in sgDao.Enumerate(group))
            {
                if (!IsVMServerOrPhysicalModel(child))
                {
                    // とりあえずいったん抜けて、下のブロックで false を戻す。
                    break;
                }
                // VMサーバ、物理モデルの場合は true を戻す。
                return true;
            }
            return false;
        }


        /// <summary>
        /// グループに割り当てられている ResourcePool が上位のグループから指定されているかを返します
        /// </summary>
        /// <param name="group">サーバグループ情報</param>
        /// <param name="rpcDao">ResourcePool Dao</param>
        /// <param name="sgDao">ServerGroup Dao</param>
        /// <returns>上位が専用 ResourcePool かどうか（true: 専用, false:対象外）</returns>
        public static bool IsSpecifiedResourcePoolOfUpperGroup(ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // Convenience overload: reads the group's assigned pools from the DAO and applies the
            // list-based rule.
            return IsSpecifiedResourcePoolOfUpperGroup(
                group, new List<ResourcePoolCompound>(rpcDao.EnumerateAssigned(group)), sgDao);
        }

        /// <summary>
        /// グループに割り当てられている ResourcePool が上位のグループから指定されているかを返します
        /// </summary>
        /// <param name="group">サーバグループ情報</param>
        /// <param name="assignedResourcePools">割り当て済みの ServerPool リスト</param>
        /// <param name="sgDao">ServerGroup Dao</param>
        /// <returns>上位が専用 ResourcePool かどうか（true: 専用, false:対象外）</returns>
        public static bool IsSpecifiedResourcePoolOfUpperGroup(ServerGroup group, List<ResourcePoolCompound> assignedResourcePools, ServerGroupDao sgDao)
        {
            // Exactly one assigned pool is required. A group with no pool or with several pools is
            // never treated as inheriting from an upper group.
            if (assignedResourcePools.Count != 1)
            {
                return false;
            }
            // The single pool counts as upper-specified when another group holding the same pool
            // is an ancestor of this group.
            return IsAssignedToUpperGroup(assignedResourcePools[0], group, sgDao);
        }

        /// <summary>
        /// 上位グループにResourcePoolが割り当てられているかを返します
        /// </summary>
        /// <param name="rpc">リソースプール</param>
        /// <param name="group">サーバグループ</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>上位グループにResourcePoolが割り当てられているか（true:割当済み,false:対象外）</returns>
        private static bool IsAssignedToUpperGroup(ResourcePoolCompound rpc, ServerGroup group, ServerGroupDao sgDao)
        {
            HashSet<Guid> upperGroupIds = null;
            // The group itself is skipped. The ancestor set is built lazily, only when some other
            // group shares the pool, and is then reused for the remaining groups.
            foreach (ServerGroup g in sgDao.EnumerateAssigned(rpc))
            {
                if (g.Identifier == group.Identifier)
                {
                    // 現在のグループのため、除外できる
                    continue;
                }
                if (upperGroupIds == null)
                {
                    upperGroupIds = GetUpperGroupIds(group, sgDao);
                }
                if (upperGroupIds.Contains(g.Identifier))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 上位のグループのIDを返します
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>上位グループ の Guid セット</returns>
        private static HashSet<Guid> GetUpperGroupIds(ServerGroup group, ServerGroupDao sgDao)
        {
            HashSet<Guid> ret = new HashSet<Guid>();
            ServerGroup parent = group;
            // Collects up to RecursionLimit ancestors, never the group itself. A root group yields
            // an empty set.
            for (int depth = 0; depth < RecursionLimit; ++depth)
            {
                parent = sgDao.GetParent(parent);
                if (parent == null)
                {
                    break;
                }
                ret.Add(parent.Identifier);
            }
            return ret;
        }

        /// <summary>
        /// グループに割り当て可能なResourcePoolのリストを返す（割り当て可能ではない場合はnullを返します）
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        public static List<ResourcePoolCompound> GetAvailableResourcePools(ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // For a group whose top is not a tenant, every pool allowed at the top level is
            // offered, including unassigned dedicated pools near the root.
            return GetAvailableResourcePools(group, rpcDao, sgDao, GetAvailableResourcePoolsForTop);
        }

        /// <summary>
        /// 指定したグループのマシンに割り当て可能なResourcePoolのリストを返す（割り当て可能ではない場合はnullを返します）
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        public static List<ResourcePoolCompound> GetAvailableResourcePoolsForMachine(ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // Same walk as for groups, but a non-tenant top offers only shared pools, for machine
            // placement.
            return GetAvailableResourcePools(group, rpcDao, sgDao, GetSharedResourcePools);
        }

        /// <summary>
        /// グループに割り当て可能なResourcePoolのリストを返す（割り当て可能ではない場合はnullを返します）
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <param name="getAvailableFromTopNotTenant">最上位グループが「テナント用」でない場合の候補取得メソッド</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        public static List<ResourcePoolCompound> GetAvailableResourcePools(
            ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao,
            Func<ResourcePoolCompoundDao, ServerGroupDao, List<ResourcePoolCompound>> getAvailableFromTopNotTenant)
        {
            // Walks from the group upward. At each level, a direct ResourceGroupId that can be
            // read wins and is returned as a one-item list.
            ServerGroup g = group;
            for (int i = 0; i < RecursionLimit; ++i)
            {
                if (g.ResourceGroupId != Guid.Empty)
                {
                    // If the pool named by ResourceGroupId cannot be read, the walk falls through
                    // to the pools assigned to the same group instead of failing.
                    ResourcePoolCompound rc = rpcDao.Read(g.ResourceGroupId);
                    if (rc != null)
                    {
                        List<ResourcePoolCompound> rpcList = new List<ResourcePoolCompound>();
                        rpcList.Add(rc);
                        return rpcList;
                    }
                }

                List<ResourcePoolCompound> rpcs = new List<ResourcePoolCompound>(rpcDao.EnumerateAssigned(g));
                // A group with assigned pools ends the walk with all of them. Example: B, with
                // nothing set, sits under tenant root A, which has pools P and Q assigned; the
                // result is [P, Q].
                if (rpcs.Count > 0)
                {
                    return rpcs;
                }

                if (g.ParentGroupId == Guid.Empty)
                {
                    // At the root, a tenant with nothing found yields null, while a non-tenant
                    // root defers to the supplied fallback. In the example above, A without pools
                    // would give null.
                    return (g.SubType == ServerGroupSubType.Tenant) ? null :
                        getAvailableFromTopNotTenant.Invoke(rpcDao, sgDao);
                }
                g = sgDao.Read(g.ParentGroupId);
                if (g == null)
                {
                    // An unreadable parent yields null, the same result as exhausting
                    // RecursionLimit levels.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// グループに上位から割り当て可能なResourcePoolのリストを返す（割り当て可能ではない場合はnullを返します）
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        public static List<ResourcePoolCompound> GetAvailableResourcePoolsFromParent(
            ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // A root group goes straight to the top-level rule. Otherwise the search starts at the
            // parent, so the group's own pool setting is ignored.
            if (group.ParentGroupId == Guid.Empty)
            {
                return (group.SubType == ServerGroupSubType.Tenant) ? null :
                    GetAvailableResourcePoolsForTop(rpcDao, sgDao);
            }
            ServerGroup parent = sgDao.Read(group.ParentGroupId);
            if (parent == null)
            {
                return null;
            }
            return GetAvailableResourcePools(parent, rpcDao, sgDao);
        }

        /// <summary>
        /// サーバグループが最上位で共有 Pool として割り当て可能な ResourcePool のセットを返す。
        /// 専用モードの場合の際に「一つだけ割り当てて下さい」の制約に沿った設定を付加する
        /// </summary>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        public static List<ResourcePoolCompound> GetAvailableResourcePoolsForTop(ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            List<ResourcePoolCompound> rpcs = new List<ResourcePoolCompound>();
            foreach (ResourcePoolCompound rpc in rpcDao.Enumerate())
            {
                // Dedicated pools are filtered by position and by existing assignment. Every pool
                // that is not dedicated is included regardless of depth.
                if (rpc.ResourcePoolType == ResourcePoolType.Dedicated)
                {
                    // 専用モードの場合「一つだけ割り当てて下さい」の制約を付加
                    if (rpc.ParentId != Guid.Empty)
                    {
                        // ルート直下以外の専用 ResourcePool は対象外
                        ResourcePoolCompound parent = rpcDao.Read(rpc.ParentId);
                        // A dedicated pool is kept only if it is a root or a direct child of a
                        // root. If its parent cannot be read it is excluded.
                        if ((parent == null) || (parent.ParentId != Guid.Empty))
                        {
                            continue;
                        }
                    }
                    bool assigned = false;
                    // Only whether at least one group is assigned matters. An already assigned
                    // dedicated pool is left out, so at most one group can take it from the top.
                    foreach (ServerGroup g in sgDao.EnumerateAssigned(rpc))
                    {
                        assigned = true;
                        break;
                    }
                    if (assigned)
                    {
                        continue;
                    }
                }
                rpcs.Add(rpc);
            }
            return rpcs;
        }

        /// <summary>
        /// サーバグループが最上位で割り当て可能な共有 Pool ResourcePool のセットを返す。
        /// </summary>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <returns>割り当て済みの ResourcePool のセット</returns>
        private static List<ResourcePoolCompound> GetSharedResourcePools(ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            List<ResourcePoolCompound> rpcs = new List<ResourcePoolCompound>();
            foreach (ResourcePoolCompound rpc in rpcDao.Enumerate())
            {
                // Only pools of type Shared are returned, at any depth. Dedicated pools never
                // appear in this list.
                if (rpc.ResourcePoolType == ResourcePoolType.Shared)
                {
                    rpcs.Add(rpc);
                }
            }
            return rpcs;
        }


        /// <summary>
        /// グループ移動可能かのチェック処理を行います
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="targetGroupId">サーバグループ識別子</param>
        /// <param name="destinationId">サーバグループ識別子</param>
        public static void CheckMoveGroup(Transaction session, Guid targetGroupId, Guid destinationId)
        {
            MachineDao mdDao = session.GetDao<MachineDao>();
            ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();
            ResourcePoolCompoundDao rpcDao = session.GetDao<ResourcePoolCompoundDao>();

            // The group to move must exist, otherwise ArgumentException before any other check.
            ServerGroup srcGroup = sgDao.Read(targetGroupId);
            if (srcGroup == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound, "Group"));
            }

            // A group already under the destination needs no check. This includes moving a root
            // group to the top level, since both ids are then Guid.Empty.
            if (srcGroup.ParentGroupId == destinationId)
            {
                // 既に目的地と同じグループ配下にあるなら、移動しても制約が変化することはないので、移動可能とする。
                return;
            }

            ServerGroup destinationGroup = null;
            // An empty destination means the top level and is not read from the DAO. Any other
            // destination must exist.
            if (destinationId != Guid.Empty)
            {
                destinationGroup = sgDao.Read(destinationId);
                if (destinationGroup == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, "DestinationGroup"));
                }
            }
            string destinationName = destinationGroup == null ? "-" : destinationGroup.Name;
            // Pools usable at the destination, against which the subtree's consumed pools and
            // parent pools are measured.
            HashSet<Guid> consumerIdSet = GetConsumableResourcePoolIds(destinationGroup, rpcDao, sgDao);

            // グループが割り当てているリソースプールの探索
            Dictionary<Guid, ResourcePoolCompound> assignedSet, specifiedSet;
            // Sorts every pool bound anywhere in the moved subtree into direct assignments and
            // bindings inherited from an upper group.
            GetUsedResourcePools(srcGroup, rpcDao, sgDao, out assignedSet, out specifiedSet);

            // 消費中のリソースプールが移動先で使用可能かをチェック
            foreach (Machine machine in mdDao.EnumerateRunningAll(srcGroup))
            {
                // Each pool consumed by a running machine in the subtree must stay reachable after
                // the move: bound inside the subtree, or usable at the destination. The first that
                // is not raises ExecuteException naming the machine.
                foreach (ResourcePoolCompound rc in rpcDao.EnumerateConsumed(machine))
                {
                    if (!assignedSet.ContainsKey(rc.Identifier) && !specifiedSet.ContainsKey(rc.Identifier)
                        && !consumerIdSet.Contains(rc.Identifier))
                    {
                        throw new ExecuteException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionResourcePoolCannotMoveGroupForConsumed,
                            srcGroup.Name, destinationName, rc.Name, machine.Name));
                    }
                }
            }

            // 割り当て済みのリソースプールの親が移動先で使用可能かをチェック
            if (assignedSet.Count > 0)
            {
                foreach (ResourcePoolCompound rc in assignedSet.Values)
                {
                    // Root pools pass. A pool whose parent is also assigned inside the subtree, or
                    // whose parent is usable at the destination, also passes. Otherwise the move
                    // is refused, naming the parent pool, or "-" if the parent cannot be read.
                    if (rc.ParentId == Guid.Empty)
                    {
                        continue;
                    }
                    if (assignedSet.ContainsKey(rc.ParentId))
                    {
                        continue;
                    }
                    if (consumerIdSet.Contains(rc.ParentId))
                    {
                        continue;
                    }
                    ResourcePoolCompound parent = rpcDao.Read(rc.ParentId);
                    throw new ExecuteException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionResourcePoolCannotMoveGroupForParent,
                        srcGroup.Name, destinationName, rc.Name, parent == null ? "-": parent.Name));
                }
            }
            if (specifiedSet.Count > 0)
            {
                // Inherited bindings must also be available at the destination.
                // GetAvailableResourcePools may return null, and GetIdSet then yields an empty
                // set, so every inherited pool would fail.
                HashSet<Guid> ids = GetIdSet(
                    destinationGroup == null ?
                        GetAvailableResourcePoolsForTop(rpcDao, sgDao) :
                        GetAvailableResourcePools(destinationGroup, rpcDao, sgDao));
                foreach (ResourcePoolCompound rc in specifiedSet.Values)
                {
                    if (!ids.Contains(rc.Identifier))
                    {
                        throw new ExecuteException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionResourcePoolCannotMoveGroupForSetting,
                            srcGroup.Name, destinationName, rc.Name));
                    }
                }
            }
        }

        /// <summary>
        /// グループが割り当てている資源プールを取得する。
        /// ここでは未割り当ての場合や、探索不可能な場合の考慮をしていないため注意。
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <param name="assigned">グループに割り当てられている ResourcePool のセット</param>
        /// <param name="specified">グループに上位から間接的に割り当てられている ResourcePool のセット</param>
        private static void GetUsedResourcePools(ServerGroup group,
            ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao,
            out Dictionary<Guid, ResourcePoolCompound> assigned,
            out Dictionary<Guid, ResourcePoolCompound> specified)
        {
            assigned = new Dictionary<Guid, ResourcePoolCompound>();
            specified = new Dictionary<Guid, ResourcePoolCompound>();
            // Walks the whole subtree, including the group itself, and fills both maps.
            AddUsedResourcePools(group, assigned, specified, rpcDao, sgDao, 0);

            // 直接割り当てが優先
            foreach (Guid rcId in assigned.Keys)
            {
                // A pool that is both directly assigned somewhere and inherited elsewhere in the
                // subtree is kept only as a direct assignment.
                specified.Remove(rcId);
            }
        }

        /// <summary>
        /// グループが割り当てている資源プールを取得する。
        /// ここでは未割り当ての場合や、探索不可能な場合の考慮をしていない。
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="assigned">グループに割り当てられている ResourcePool のセット</param>
        /// <param name="specified">グループに上位から間接的に割り当てられている ResourcePool のセット</param>
        /// <param name="rpcDao">リソースプール DAO</param>
        /// <param name="sgDao">サーバグループ DAO</param>
        /// <param name="depth">階層数</param>

        private static void AddUsedResourcePools(ServerGroup group,
            Dictionary<Guid, ResourcePoolCompound> assigned,
            Dictionary<Guid, ResourcePoolCompound> specified,
            ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao, int depth)
        {
            List<ResourcePoolCompound> rcs = new List<ResourcePoolCompound>(rpcDao.EnumerateAssigned(group));
            // Each group's pools go into the inherited map when its single pool is also assigned
            // to an ancestor, otherwise into the direct map. Later entries with the same id
            // overwrite earlier ones.
            bool isSpecified = IsSpecifiedResourcePoolOfUpperGroup(group, rpcDao, sgDao);
            foreach (ResourcePoolCompound rc in rcs)
            {
                (isSpecified ? specified : assigned)[rc.Identifier] = rc;
            }

            // The limit is tested after the group's own pools are recorded, so the deepest level
            // visited is still counted but its children are not.
            if (depth > RecursionLimit)
            {
                return;
            }
            foreach (ServerGroup child in sgDao.Enumerate(group))
            {
                AddUsedResourcePools(child, assigned, specified, rpcDao, sgDao, depth + 1);
            }
        }

        /// <summary>
        /// グループから割り当て可能な ResourcePool の ID のセットを返す
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <returns>割り当て可能な ResourcePool のセット</returns>
        private static HashSet<Guid> GetConsumableResourcePoolIds(ServerGroup group, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // Without a destination group, every pool allowed at the top level is usable.
            if (group == null)
            {
                return GetIdSet(GetAvailableResourcePoolsForTop(rpcDao, sgDao));
            }
            ServerGroup topGroup = sgDao.ReadTop(group);
            if (topGroup == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotUsed, group.Name));
            }
            // Below a non-tenant top, the full top-level list applies, regardless of what is
            // assigned along the way.
            if (topGroup.SubType != ServerGroupSubType.Tenant)
            {
                // 対象の最上位がテナントでなければ、最上位に割り当て可能なものは全て候補
                return GetIdSet(GetAvailableResourcePoolsForTop(rpcDao, sgDao));
            }
            // その他は、テナントに含めて良い ResourcePool の集合を構築
            HashSet<Guid> idSet = new HashSet<Guid>();
            ServerGroup sg = group;
            // Under a tenant, the usable set is the union of pools assigned to the group and to
            // each ancestor, up to the root or RecursionLimit levels.
            for (int i = 0; i < RecursionLimit; ++i)
            {
                foreach (ResourcePoolCompound rc in rpcDao.EnumerateAssigned(sg))
                {
                    idSet.Add(rc.Identifier);
                }
                sg = sgDao.GetParent(sg);
                if (sg == null)
                {
                    return idSet;
                }
            }
            return idSet;
        }

        /// <summary>
        /// 対象リストから、リソースプールID のセットを生成する
        /// </summary>
        /// <param name="list">リソースプールを格納したリスト</param>
        /// <returns>リソースプールIDのセット</returns>
        private static HashSet<Guid> GetIdSet<T>(List<T> list) where T : ModelBase
        {
            HashSet<Guid> idSet = new HashSet<Guid>();
            // A null list yields an empty set instead of null, so callers can test membership
            // directly.
            if (list == null)
            {
                return idSet;
            }
            foreach (T item in list)
            {
                // The set is keyed by each item's ElementId, and duplicates collapse.
                idSet.Add(item.ElementId);
            }
            return idSet;
        }

        /// <summary> 指定した名前のリソースプールが存在するかどうかを判定する。
        /// </summary>
        public static bool ExistsResourcePoolName(string name, ResourcePoolCompoundDao rpcDao)
        {
            foreach (ResourcePoolCompound rpc in rpcDao.Enumerate())
            {
                // Compares names case-insensitively under the current culture and scans every
                // pool, stopping at the first match.
                if (string.Equals(name, rpc.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// リソースプールの値をGUI表示の単位に変換して返す
        /// </summary>
        /// <param name="type">リソースタイプ</param>
        /// <param name="value">リソースの値</param>
        /// <returns>GUI用表示文字列</returns>
        public static string GetDisplayValue(ResourceType type, long value)
        {
            // Memory is divided by 1024 and shown with two decimals using the current culture, for
            // example 1536 becomes "1.50", or "1,50" under a comma-decimal culture. Every other
            // type is shown as the plain integer, for example 4 becomes "4".
            if (type == ResourceType.Memory)
            {
                return string.Format("{0:F2}", value / 1024.0);
            }
            return value.ToString();
        }

        /// <summary>
        /// リソースプールの割当先として有効なグループを列挙する
        /// </summary>
        /// <param name="rpc">リソースプール情報</param>
        /// <param name="rpcDao">リソースプールDao</param>
        /// <param name="sgDao">サーバグループDao</param>
        /// <returns>リソースプールの割当先のサーバグループリスト</returns>
        public static List<ServerGroup> GetAssignCandidateGroups(ResourcePoolCompound rpc, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // Root and sub pools follow different candidate rules, chosen by whether ParentId is
            // empty.
            return (rpc.ParentId == Guid.Empty) ? GetAssignCandidateGroupsForRoot(rpc, rpcDao, sgDao)
                : GetAssignCandidateGroupsForSub(rpc, rpcDao, sgDao);
        }

        /// <summary>
        /// リソースプールの割当先として有効なグループを列挙する（ルートリソースプール専用）
        /// </summary>
        /// <param name="rpc">リソースプール情報</param>
        /// <param name="rpcDao">リソースプールDao</param>
        /// <param name="sgDao">サーバグループDao</param>
        /// <returns>リソースプールの割当先のサーバグループリスト</returns>
        private static List<ServerGroup> GetAssignCandidateGroupsForRoot(ResourcePoolCompound rpc, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // 専用モードなら割当済みのグループで制限される
            if (rpc.ResourcePoolType == ResourcePoolType.Dedicated)
            {
                // A dedicated root that already has groups limits its candidates to eligible
                // groups below those groups.
                List<ServerGroup> groups = new List<ServerGroup>(sgDao.EnumerateAssigned(rpc));
                if (groups.Count > 0)
                {
                    return GetAssignCandidateGroupsFromSubGroups(groups, rpcDao, sgDao);
                }
                // 割り当てがない場合は、専用の子リソースプールに割り当て済みのテナントを返却。
                foreach (ResourcePoolCompound child in rpcDao.Enumerate(rpc))
                {
                    // A dedicated root without groups returns the first tenant group found on one
                    // of its dedicated child pools, as a one-item list.
                    if (child.ResourcePoolType == ResourcePoolType.Dedicated)
                    {
                        foreach (ServerGroup group in sgDao.EnumerateAssigned(child))
                        {
                            if (group.SubType == ServerGroupSubType.Tenant)
                            {
                                return new List<ServerGroup>{ group };
                            }
                        }
                    }
                }
            }
            // Shared roots, and dedicated roots with no tenant found below, may go to any tenant
            // group.
            return new List<ServerGroup>(sgDao.EnumerateTenantGroup());
        }

        /// <summary>
        /// リソースプールの割当先として有効なグループを列挙する（ルートリソースプール以外専用）
        /// </summary>
        /// <param name="rpc">リソースプール情報</param>
        /// <param name="rpcDao">リソースプールDao</param>
        /// <param name="sgDao">サーバグループDao</param>
        /// <returns>リソースプールの割当先のサーバグループリスト</returns>
        private static List<ServerGroup> GetAssignCandidateGroupsForSub(ResourcePoolCompound rpc, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // 割り当てられているグループ階層下のグループの中で、割り当て可能なグループを列挙する。
            return GetAssignCandidateGroupsFromSubGroups(sgDao.EnumerateAssigned(rpc), rpcDao, sgDao);
        }

        /// <summary>
        /// 指定したグループ集合の配下にあるグループの中で、リソースプールの割当先として有効なグループを列挙する
        /// </summary>
        /// <param name="rpcDao">リソースプールDao</param>
        /// <returns>リソースプールの割当先のサーバグループリスト</returns>
        private static List<ServerGroup> GetAssignCandidateGroupsFromSubGroups(IEnumerable<ServerGroup> groups, ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao)
        {
            // The done set is shared across all starting groups, so overlapping subtrees
            // contribute each group at most once.
            List<ServerGroup> assignCandidateGroups = new List<ServerGroup>();
            HashSet<Guid> done = new HashSet<Guid>();
            foreach (ServerGroup sg in groups)
            {
                // The search starts at the children of each given group. The given groups
                // themselves are never added as candidates.
                foreach (ServerGroup group in sgDao.Enumerate(sg))
                {
                    AddAssignCandidateGroups(assignCandidateGroups, group, rpcDao, sgDao, done, 0);
                }
            }
            return assignCandidateGroups;
        }

        /// <summary>
        /// 指定したグループ階層下で、リソースプールを割り当て可能なグループを列挙する（再帰処理用）
        /// </summary>
        /// <param name="groupList">リソースプールの割当先として有効なグループを格納するリスト</param>
        /// <param name="group">検索を開始するグループ</param>
        /// <param name="rpcDao">リソースプールDao</param>
        /// <param name="sgDao">サーバグループDao</param>
        /// <param name="done">グループごとに処理済みかを識別するキーのセット</param>
        /// <param name="depth">再帰処理した深さ</param>
        private static void AddAssignCandidateGroups(
            List<ServerGroup> groupList, ServerGroup group,
            ResourcePoolCompoundDao rpcDao, ServerGroupDao sgDao,
            HashSet<Guid> done, int depth)
        {
            // A group already visited is skipped along with its whole subtree, since that subtree
            // was handled on the first visit.
            if (done.Contains(group.Identifier))
            {
                return;
            }
            done.Add(group.Identifier);

            // Model groups are never candidates and their children are not searched.
            if (group.Type == ServerGroupType.VmServerModel)
            {
                // モデルなら候補に含めない
                return;
            }
            if (group.Type == ServerGroupType.ServerModel)
            {
                // モデルなら候補に含めない
                return;
            }
            // Groups of subtype MeasureArrt are excluded together with everything below them.
            if (group.SubType == ServerGroupSubType.MeasureArrt)
            {
                // 計測対象なら候補に含めない
                return;
            }
            // A folder whose default model is missing or is not a VirtualMachine is excluded, and
            // its subtree is not searched either.
            if (group.Type == ServerGroupType.Folder)
            {
                // デフォルトモデルが仮想マシンモデルでなければ候補に含めない
                ServerGroup dg = sgDao.GetDefaultModel(group);
                if (dg == null)
                {
                    return;
                }
                if (dg.Type != ServerGroupType.VirtualMachine)
                {
                    return;
                }
            }
            // A group is added only when it does not merely inherit its single pool from an
            // ancestor. The search continues below it even when it is not added.
            if (!IsSpecifiedResourcePoolOfUpperGroup(group, rpcDao, sgDao))
            {
                // 既に上位でリソースプールが割り当てられていなければ候補に含まれる
                groupList.Add(group);
            }
            // A VirtualMachine group can be a candidate itself, but the search never descends
            // below it.
            if (group.Type == ServerGroupType.VirtualMachine)
            {
                // 仮想マシンモデルの配下は再帰しない。
                return;
            }
            // Beyond RecursionLimit levels below the starting children, the group is still
            // evaluated but its children are not visited.
            if (depth > RecursionLimit)
            {
                return;
            }
            foreach (ServerGroup child in sgDao.Enumerate(group))
            {
                AddAssignCandidateGroups(groupList, child, rpcDao, sgDao, done, depth + 1);
            }
        }
    }
}
