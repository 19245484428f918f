/*
 * Builds an integrated topology graph around one starting node, chosen by id and node type, for a
 * caller who is an administrator or operator or holds a role with the topology-information flag.
 * Each builder seeds the starting node and then grows two working lists: TopologyList for the IN
 * direction and SourceResourceList for the OUT direction. NoNoticeResourceList holds custom-object
 * pairs that must not spread influence. Storage, network, server-dependency and custom-object
 * relations are expanded, and operation-view groups are attached to machines. The side lists are
 * then merged into TopologyList, nodes are refreshed from the database, and influence flags are
 * propagated last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 統合構成情報取得処理クラス。
    /// </summary>
    internal class GetIntegratedTopology : OperationContract<IntegratedTopology>
    {
        /// <summary>
        /// Key under which the constructor stores the requested node type in ParameterList;
        /// InvokeImpl reads it back to choose a builder.
        /// </summary>
        private const string KEY_NODETYPE = "nodeType";
        /// <summary>
        /// Views that InvokeImpl loads before any builder runs, in this order: the operation tree
        /// first, then the combined resource tree. Naming the constants declared below is allowed
        /// because const members are compile-time values.
        /// </summary>
        private readonly List<string> VIEW_LIST = new List<string> { VIEW_OPERATION, VIEW_RESOURCE };
        private const string VIEW_OPERATION = "operation";
        private const string VIEW_RESOURCE = "resource";

        /// <summary>
        /// Starting node of the current builder. Custom-object relations whose Bound is none of IN,
        /// OUT or IN_OUT can only match this node, by identifier, instead of searching a list.
        /// </summary>
        private IntegratedTopologyNode SubjectiveNode;
        /// <summary>
        /// Operation-view tree of groups and machines; SetTopologyByBaseId climbs it through
        /// ParentId to attach group ancestry to machines.
        /// </summary>
        private List<TALTANORNode> OperationViewNodeList;
        /// <summary>
        /// Resource-view tree made by joining the machine, storage, network and custom-object
        /// trees; SetCutomObjectTopology looks up related nodes here when they are not yet in a
        /// list.
        /// </summary>
        private List<TALTANORNode> ResourceViewNodeList;
        /// <summary>
        /// Caches behind the StorageTopology and NetworkTopology properties; null means not loaded
        /// yet.
        /// </summary>
        private List<StorageTopology> storageTopology;
        private List<NetworkTopology> networkTopology;

        /// <summary>
        /// Result graph, and the working list for the IN direction. Links are written here whatever
        /// the direction; NoNoticeResourceList only receives a second copy of some links.
        /// </summary>
        private IntegratedTopology TopologyList;
        /// <summary>
        /// Working list for the OUT direction, chosen wherever a method is given
        /// ObjectDirection.OUT; MergeTopologyList copies its nodes into TopologyList.
        /// </summary>
        private IntegratedTopology SourceResourceList;
        /// <summary>
        /// Holds the seeded starting node plus nodes and links from custom-object relations whose
        /// Bound is none of IN, OUT or IN_OUT. Its nodes are merged into the result, but its links
        /// mark source–target pairs that influence marking must not cross.
        /// </summary>
        private IntegratedTopology NoNoticeResourceList;

        /// <summary>
        /// Identifier of the starting node; OPERATION_ROOT ignores it and starts from Guid.Empty
        /// instead.
        /// </summary>
        private Guid TargetId;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="nodeId">対象ノードID。</param>
        public GetIntegratedTopology(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            // The node type goes through the base ParameterList while the id stays in a field;
            // InvokeImpl casts the stored value back to IntegratedTopologyNodeType.
            ParameterList[KEY_NODETYPE] = nodeType;
            TargetId = nodeId;

            // All three collections start empty and are filled by one builder. Nothing in this
            // class clears them again, so their content accumulates across calls on one instance.
            TopologyList = new IntegratedTopology();
            SourceResourceList = new IntegratedTopology();
            NoNoticeResourceList = new IntegratedTopology();
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.REFERENCE;
            }
        }

        /// <summary>
        /// Administrators and Operators pass outright. Any other account needs at least one role
        /// whose RoleType contains every TOPOLOGY_INFORMATION bit. The test is a bitwise mask, so
        /// roles that combine other flags with it also qualify. Otherwise an ArgumentException
        /// carrying the user name and the topology-information label is thrown.
        /// </summary>
        protected override void CheckApiAuthority()
        {
            UserAccount user = UserManagement.GetLogOnUser();
            if (user.Authority == UserAccountType.Administrators ||
                user.Authority == UserAccountType.Operators)
            {
                return;
            }

            // The roles are enumerated for the logged-on user inside a short transaction, which
            // the using block disposes on both the return and the throw path.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                List<Role> roleList = new List<Role>(roleDao.Enumerate(user));
                if (roleList.Exists(
                    role => (role.RoleType & RoleType.TOPOLOGY_INFORMATION) == RoleType.TOPOLOGY_INFORMATION))
                {
                    return;
                }

                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionUserNotAuthority, user.Name, Resource.DisplayTopologyInformation));
            }
        }

        protected override IntegratedTopology InvokeImpl()
        {
            // Both trees are loaded on every run before dispatch. Every builder ends with
            // SetOperationGroupTopologyByMachine, which needs the operation tree, and
            // custom-object expansion may need the resource tree.
            VIEW_LIST.ForEach(view => SetViewNode(view));

            switch ((IntegratedTopologyNodeType)ParameterList[KEY_NODETYPE])
            {
                case IntegratedTopologyNodeType.OPERATION_ROOT:
                    // The operation root has no record of its own, so Guid.Empty makes the group
                    // builder skip the database read and cover the whole operation tree.
                    return GetIntegratedOperationGroupTopology(Guid.Empty);
                // Category, group and model nodes share the group builder; the id must name an
                // existing ServerGroup or that builder throws ArgumentException.
                case IntegratedTopologyNodeType.Category:
                case IntegratedTopologyNodeType.GROUP:
                case IntegratedTopologyNodeType.Model:
                    return GetIntegratedOperationGroupTopology(TargetId);
                case IntegratedTopologyNodeType.VirtualMachine:
                    return GetIntegratedVirtualMachineTopology(TargetId);
                case IntegratedTopologyNodeType.VirtualMachineServer:
                    return GetIntegratedVirtualMachineServerTopology(TargetId);
                case IntegratedTopologyNodeType.PhysicalMachine:
                    return GetIntegratedPhysicalMachineTopology(TargetId);
                case IntegratedTopologyNodeType.STORAGE_VOLUME:
                    return GetIntegratedDiskVolumeTopology(TargetId);
                case IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE:
                    return GetIntegratedDiskArrayTopology(TargetId);
                case IntegratedTopologyNodeType.CustomObject:
                    return GetIntegratedCustomObjectTopology(TargetId);
                case IntegratedTopologyNodeType.NetworkDevice:
                    return GetIntegratedPhysicalSwitchTopology(TargetId);
                case IntegratedTopologyNodeType.StoragePool:
                    return GetIntegratedStoragePoolTopology(TargetId);
                // Any other node type, for example UNIQUE_MACHINE, is rejected with
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 運用ビュー、リソースビューのノード一覧を取得する。
        /// </summary>
        private void SetViewNode(string view)
        {
            // A view name matching neither constant falls through and loads nothing.
            switch (view)
            {
                case VIEW_OPERATION:
                    EnumerateGroupTreeNode groupTree = new EnumerateGroupTreeNode(true);
                    OperationViewNodeList = groupTree.Invoke();
                    break;

                case VIEW_RESOURCE:
                    EnumerateMachineTreeNode machineTree = new EnumerateMachineTreeNode();
                    // The list returned for the machine tree becomes the resource list, and the
                    // storage, network and custom-object trees are appended to it. One search over
                    // ResourceViewNodeList therefore covers all four trees.
                    ResourceViewNodeList = machineTree.Invoke();
                    EnumerateStorageTreeNode storageTree = new EnumerateStorageTreeNode();
                    ResourceViewNodeList.AddRange(storageTree.Invoke());
                    EnumerateNetworkTreeNode networkTree = new EnumerateNetworkTreeNode();
                    ResourceViewNodeList.AddRange(networkTree.Invoke());
                    EnumerateCustomObjectTreeNode customObjectTree = new EnumerateCustomObjectTreeNode();
                    ResourceViewNodeList.AddRange(customObjectTree.Invoke());
                    break;
            }
        }

        /// <summary>
        /// Loaded once per instance in its own short transaction, then reused. SetDeviceTopology
        /// reads it on every custom-object round and ConnectDiskVolumeToVirtualMachine scans it
        /// again, so the rows stay as they were at first use.
        /// </summary>
        private List<StorageTopology> StorageTopology
        {
            get
            {
                if (storageTopology == null)
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.StorageTopology dao = session.GetDao<Dao.StorageTopology>();
                        storageTopology = new List<StorageTopology>(dao.Enumerate());
                    }
                }
                return storageTopology;
            }
        }

        /// <summary>
        /// Same load-once pattern for network rows, read by SetDeviceTopology and the switch
        /// builder.
        /// </summary>
        private List<NetworkTopology> NetworkTopology
        {
            get
            {
                if (networkTopology == null)
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.NetworkTopology dao = session.GetDao<Dao.NetworkTopology>();
                        networkTopology = new List<NetworkTopology>(dao.Enumerate());
                    }
                }
                return networkTopology;
            }
        }
        
        #region バッチ
        /// <summary>
        /// ディスクアレイ構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedDiskArrayTopology(Guid arrayId)
        {
            // The array is seeded as the attention node in all three lists. The storage rows whose
            // ArrayIdentifier matches then hang pools, volumes and connected machines off it in
            // TopologyList. Dependencies are followed only inbound, starting from the machines
            // those rows added.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.DiskArray dao = session.GetDao<Dao.DiskArray>();
                DiskArray diskArray = dao.Read(arrayId);
                // An unknown id ends the request with ArgumentException before any list is
                // touched; every builder below keeps this rule for its own record.
                if (diskArray == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the diak array. ID={0}", arrayId));
                }
                
                SetDiskArray(diskArray);

                List<StorageTopology> storageTopology = StorageTopology.FindAll(
                    topology => object.Equals(topology.ArrayIdentifier, diskArray.Identifier));
                // SetStorageTopology finds the seeded array by id instead of creating a second
                // one, so pools and volumes attach under it.
                SetStorageTopology(storageTopology);
                SetDependencyTopology(session, ObjectDirection.IN);
                // Custom-object expansion runs after the storage and dependency steps, so
                // relations can attach to nodes those steps added.
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                // ReadDatabaseData overwrites the names and statuses taken from storage rows with
                // full database records. It scans only TopologyList, which is why the merge comes
                // first.
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// ディスクアレイを設定する。
        /// </summary>
        private void SetDiskArray(DiskArray diskArray)
        {
            // The array is added to all three lists so that lookups from either direction, and
            // from the influence step, find it.
            IntegratedTopologyNode diskArrayNode =
                new IntegratedTopologyNode(IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE);
            ConvertToIntegratedTopologyNode(diskArray, ref diskArrayNode);
            diskArrayNode.IsAttention = true;

            SubjectiveNode = diskArrayNode;

            TopologyList.NodeAdd(diskArrayNode);
            SourceResourceList.NodeAdd(diskArrayNode);
            NoNoticeResourceList.NodeAdd(diskArrayNode);
        }

        /// <summary>
        /// ストレージプール構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedStoragePoolTopology(Guid poolId)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.StoragePool dao = session.GetDao<Dao.StoragePool>();
                StoragePool pool = dao.Read(poolId);
                if (pool == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the storage pool. ID={0}", poolId));
                }

                // Unlike the array builder, the pool node is kept only as SubjectiveNode and added
                // to no list. The pool reaches TopologyList as a child of its array, built from
                // the matching storage rows by SetStorageTopology.
                SubjectiveNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.StoragePool);
                ConvertToIntegratedTopologyNode(pool, ref SubjectiveNode);

                List<StorageTopology> storageTopology = StorageTopology.FindAll(
                    topology => object.Equals(topology.PoolIdentifier, pool.Identifier));
                SetStorageTopology(storageTopology);
                SetDependencyTopology(session, ObjectDirection.IN);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// ディスクボリューム構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedDiskVolumeTopology(Guid volumeId)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolume dao = session.GetDao<Dao.DiskVolume>();
                DiskVolume volume = dao.Read(volumeId);
                if (volume == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the disk volume. ID={0}", volumeId));
                }

                // As in the pool builder, the volume is kept only as SubjectiveNode. The volume
                // node that appears in TopologyList is the one SetStorageTopology places under its
                // pool or array.
                SubjectiveNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.STORAGE_VOLUME);
                ConvertToIntegratedTopologyNode(volume, ref SubjectiveNode);

                // Rows are kept only when they name this volume and the volume is managed, so an
                // unmanaged volume contributes no storage rows at all.
                List<StorageTopology> storageTopology = StorageTopology.FindAll(
                    topology => object.Equals(topology.VolumeIdentifier, volume.Identifier) && 
                                topology.VolumeManagedStatus == ManagedStatus.Managed);
                SetStorageTopology(storageTopology);
                SetDependencyTopology(session, ObjectDirection.IN);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }
        #endregion

        #region サーバグループ
        /// <summary>
        /// 運用ビューの構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedOperationGroupTopology(Guid groupId)
        {
            // The OUT side is filled first: group ancestry, then the servers and VMs under the
            // chosen group, then the group ancestry of those machines. Dependencies and storage or
            // network rows are then followed outward from these machines. The closing
            // SetOperationGroupTopologyByMachine covers machines that custom objects added to
            // TopologyList.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // With Guid.Empty no record is read, and this fresh ServerGroup stands for the
                // whole operation tree. The helpers recognise it by an empty ParentGroupId
                // together with an empty Name.
                ServerGroup group = new ServerGroup();
                if (!Guid.Empty.Equals(groupId))
                {
                    Dao.ServerGroup dao = session.GetDao<Dao.ServerGroup>();
                    group = dao.Read(groupId);
                    if (group == null)
                    {
                        // 存在しないデータを取得しようとした
                        throw new ArgumentException(
                            string.Format("Not found the server group. ID={0}", groupId));
                    }
                }
                
                // SubjectiveNode is not assigned on this path, so custom-object relations with a
                // Bound other than IN, OUT or IN_OUT find nothing to match here.
                SetOperationGroupTopology(group);
                SetOperationMachineTopology(session, group);
                SetOperationGroupTopologyByMachine(ObjectDirection.OUT); // 運用ビューから対象を指定した場合、後続の処理で使う

                SetDependencyTopology(session, ObjectDirection.OUT);
                SetDeviceTopology(ObjectDirection.OUT);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// 運用ビューの構成情報（マシン一覧）を取得する。影響範囲を含む。
        /// </summary>
        private void SetOperationMachineTopology(Transaction session, ServerGroup group)
        {
            List<TALTANORNode> groupAndResourceInfoList = new List<TALTANORNode>();
            // Only the root request takes the whole tree. The assignment shares the
            // OperationViewNodeList reference rather than copying it. A database group with an
            // empty parent but a name takes the search branch instead.
            if (Guid.Empty.Equals(group.ParentGroupId) && string.IsNullOrEmpty(group.Name))
            {
                // 全グループからマシン一覧を取得
                groupAndResourceInfoList = OperationViewNodeList;
            }
            else
            {
                // Otherwise only the node that FilterNodeByContainNode returns for the group id is
                // used; a null result leaves the list empty and the method returns.
                TALTANORNode node = TALTANORNode.FilterNodeByContainNode(OperationViewNodeList, group.Identifier);
                if (node != null)
                {
                    groupAndResourceInfoList.Add(node);
                }
            }
            if (groupAndResourceInfoList.Count == 0)
            {
                // 検索条件に該当するグループ又は資源はない
                return;
            }

            // Physical servers and VMs are collected in separate passes over the same subtree, and
            // both passes place their nodes only in SourceResourceList.
            SetServerMachineNode(groupAndResourceInfoList);
            SetVirtualMachineNode(session, groupAndResourceInfoList);
        }

        /// <summary>
        /// 運用ビューの構成情報（グループ一覧）を取得する。影響範囲を含む。
        /// </summary>
        private void SetOperationGroupTopology(ServerGroup group)
        {
            // Same root test and subtree lookup as SetOperationMachineTopology; here the subtree
            // only seeds group ancestry through SetOperationGroupNode.
            List<TALTANORNode> groupAndResourceInfoList = new List<TALTANORNode>();
            if (Guid.Empty.Equals(group.ParentGroupId) && string.IsNullOrEmpty(group.Name))
            {
                // 全グループからマシン一覧を取得
                groupAndResourceInfoList = OperationViewNodeList;
            }
            else
            {
                TALTANORNode node = TALTANORNode.FilterNodeByContainNode(OperationViewNodeList, group.Identifier);
                if (node != null)
                {
                    groupAndResourceInfoList.Add(node);
                }
            }

            if (groupAndResourceInfoList.Count == 0)
            {
                // 検索条件に該当するグループはない
                return;
            }

            SetOperationGroupNode(groupAndResourceInfoList);
        }

        /// <summary>
        /// 運用ビューの物理サーバを設定する。影響範囲を含む。
        /// </summary>
        private void SetServerMachineNode(List<TALTANORNode> taltanorNodeList)
        {
            // Walks the subtree depth first. A managed server becomes an attention node in
            // SourceResourceList. An unmanaged one is logged, and its continue also skips
            // descending into that node's children. Example: group G with children S1 (managed)
            // and S2 (unmanaged) adds only S1.
            foreach (TALTANORNode taltanorNode in taltanorNodeList)
            {
                if (TALTANORNode.IsServerMachine(taltanorNode))
                {
                    if (!TALTANORNode.IsManaged(taltanorNode.NodeStatus))
                    {
                        Logger.DebugLogging(DLevel.DETAIL,
                            string.Format("Not managed. GUID={0}", taltanorNode.Identifier));
                        continue;
                    }

                    IntegratedTopologyNode serverMachineNode = ConvertToIntegratedTopologyNode(taltanorNode);
                    serverMachineNode.IsAttention = true;
                    SourceResourceList.NodeAdd(serverMachineNode);
                }
                if (taltanorNode.ChildNodes.Count != 0)
                {
                    SetServerMachineNode(taltanorNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// 運用ビューの VM とその仮想サーバを設定する。影響範囲を含む。
        /// </summary>
        private void SetVirtualMachineNode(Transaction session, List<TALTANORNode> taltanorNodeList)
        {
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            
            // Each managed VM that still exists in the database is added with its hosting server
            // through the OUT overload. That overload returns early for a VM whose id the list
            // already reports, so a VM found again is not added twice.
            foreach (TALTANORNode taltanorNode in taltanorNodeList)
            {
                if (TALTANORNode.IsVirtualMachine(taltanorNode))
                {
                    if (!TALTANORNode.IsManaged(taltanorNode.NodeStatus))
                    {
                        Logger.DebugLogging(DLevel.DETAIL,
                            string.Format("Not managed. GUID={0}", taltanorNode.Identifier));
                        continue;
                    }

                    IntegratedTopologyNode machineNode = ConvertToIntegratedTopologyNode(taltanorNode);
                    // SetVmAndParentServer works on a Machine record, so the VM is read by id. A
                    // missing record is logged and skipped, and its children are not descended.
                    Machine vm = machineDao.Read(machineNode.Identifier);
                    if (vm == null)
                    {
                        Logger.DebugLogging(DLevel.DETAIL,
                            string.Format("Not found VM. GUID={0}", machineNode.Identifier));
                        continue;
                    }
                    SetVmAndParentServer(session, vm, ObjectDirection.OUT);
                }
                if (taltanorNode.ChildNodes.Count != 0)
                {
                    SetVirtualMachineNode(session, taltanorNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// 運用ビューのサーバグループ一覧を設定する。影響範囲を含む。
        /// </summary>
        private void SetOperationGroupNode(List<TALTANORNode> taltanorNodeList)
        {
            // Each leaf starts one upward walk, and recursion stops there; other nodes are only
            // descended. Example: if group A contains only group B, and B contains just machines,
            // A is descended and a single walk starts at B.
            foreach (TALTANORNode taltanorNode in taltanorNodeList)
            {
                if (TALTANORNode.IsGroupOrResourceNode(taltanorNode))
                {
                    // Leaves are non-group resources and groups with no child groups (a model holds machines). Only
                    // these start a walk up to their ancestors. Groups with child groups are descended instead.
                    if (!TALTANORNode.IsGroup(taltanorNode) || !taltanorNode.ChildNodes.Exists(TALTANORNode.IsGroup))
                    {
                        SetTopologyByBaseId(taltanorNode.Identifier, ObjectDirection.OUT);
                        continue;
                    }
                }
                SetOperationGroupNode(taltanorNode.ChildNodes);
            }
        }
        #endregion

        #region マシン一覧
        /// <summary>
        /// 物理サーバ、物理スイッチをベースに構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedPhysicalMachineTopology(Guid machineId)
        {
            // A physical server is seeded as the attention node in all three lists. Dependencies
            // are followed in both directions. Storage and network rows are followed outward and
            // kept when they name this server as an attention node in SourceResourceList.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine dao = session.GetDao<Dao.Machine>();
                Machine machine = dao.Read(machineId);
                if (machine == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the physical machine. ID={0}", machineId));
                }

                SetPhysicalMachine(machine);
                SetDependencyTopology(session);
                SetDeviceTopology(ObjectDirection.OUT);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// マシン一覧から指定した物理サーバを設定する。
        /// </summary>
        private void SetPhysicalMachine(Machine machine)
        {
            // Same seeding as the array builder: an attention node placed in all three lists and
            // remembered as SubjectiveNode.
            IntegratedTopologyNode node =
                new IntegratedTopologyNode(IntegratedTopologyNodeType.PhysicalMachine);
            ConvertToIntegratedTopologyNode(machine, ref node);
            node.IsAttention = true;

            SubjectiveNode = node;

            TopologyList.NodeAdd(node);
            SourceResourceList.NodeAdd(node);
            NoNoticeResourceList.NodeAdd(node);
        }

        /// <summary>
        /// カスタムオブジェクトをベースに構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedCustomObjectTopology(Guid customObjectId)
        {
            // Only custom-object relations grow this graph at first. Storage, network and
            // dependency expansion happen only when those relations add nodes, inside
            // SetCustomObjectTopologyDetail.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.CustomObject dao = session.GetDao<Dao.CustomObject>();
                CustomObject customObject = dao.Read(customObjectId);
                if (customObject == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the custom object. ID={0}", customObjectId));
                }

                SetCustomObject(customObject);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// 指定したカスタムオブジェクトを設定する。
        /// </summary>
        private void SetCustomObject(CustomObject customObject)
        {
            // The custom object's own Type serves as the topology node type, and the node is not
            // marked as an attention node.
            IntegratedTopologyNode node = new IntegratedTopologyNode(customObject.Type);
            ConvertToIntegratedTopologyNode(customObject, ref node);

            SubjectiveNode = node;

            TopologyList.NodeAdd(node);
            SourceResourceList.NodeAdd(node);
            NoNoticeResourceList.NodeAdd(node);
        }

        /// <summary>
        /// 物理スイッチをベースに構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedPhysicalSwitchTopology(Guid switchId)
        {
            // The switch is seeded in all three lists, so SetNetworkTopology finds it by
            // PhysicalSwitchId. For each matching managed row, that method links the row's managed
            // machine and VM under it in TopologyList.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice dao = session.GetDao<Dao.NetworkDevice>();
                NetworkDevice device = dao.Read(switchId);
                if (device == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the switch. ID={0}", switchId));
                }

                SetNetworkDevice(device);

                List<NetworkTopology> networkTopology = NetworkTopology.FindAll(
                    topology => object.Equals(topology.PhysicalSwitchId, device.Identifier) &&
                                topology.PhysicalSwitchManagedStatus == ManagedStatus.Managed);
                SetNetworkTopology(networkTopology);
                SetDependencyTopology(session, ObjectDirection.IN);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// 指定した物理スイッチを設定する。
        /// </summary>
        private void SetNetworkDevice(NetworkDevice device)
        {
            IntegratedTopologyNode node =
                new IntegratedTopologyNode(IntegratedTopologyNodeType.NetworkDevice);
            ConvertToIntegratedTopologyNode(device, ref node);

            SubjectiveNode = node;

            TopologyList.NodeAdd(node);
            SourceResourceList.NodeAdd(node);
            NoNoticeResourceList.NodeAdd(node);
        }

        /// <summary>
        /// 仮想マシンサーバをベースに構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedVirtualMachineServerTopology(Guid machineId)
        {
            // ConnectDiskVolumeToVirtualMachine runs after ReadDatabaseData and before influence
            // marking, so the volume-to-VM links it adds take part in influence propagation.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine dao = session.GetDao<Dao.Machine>();
                Machine machine = dao.Read(machineId);
                if (machine == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the virtual machine server. ID={0}", machineId));
                }
                
                // Dependencies are followed in both directions from the server. Storage and
                // network rows are followed outward and kept when they name the attention server
                // found in SourceResourceList.
                SetServerAndChildMachine(session, machine);
                SetDependencyTopology(session);
                SetDeviceTopology(ObjectDirection.OUT);
        
                SetCustomObjectTopologyDetail(session);
                
                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);

                ConnectDiskVolumeToVirtualMachine();

                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// 仮想サーバとその傘下のVMを設定する。
        /// </summary>
        private void SetServerAndChildMachine(Transaction session,  Machine vms)
        {
            // The attention server node goes into SourceResourceList and NoNoticeResourceList as
            // it is. When a manager record exists, a second node filled by Copy receives the
            // managed VMs as children; that node is placed in TopologyList and used as
            // SubjectiveNode. Without a manager, the plain node goes to TopologyList and
            // SubjectiveNode is not assigned.
            IntegratedTopologyNode vmsNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.VirtualMachineServer);
            ConvertToIntegratedTopologyNode(vms, ref vmsNode);
            vmsNode.IsAttention = true;

            Dao.Manager manageDao = session.GetDao<Dao.Manager>();
            Manager dao = manageDao.Find(vms);
            
            SourceResourceList.NodeAdd(vmsNode);
            NoNoticeResourceList.NodeAdd(vmsNode);

            if (dao == null)
            {
                TopologyList.NodeAdd(vmsNode);
                return;
            }

            IntegratedTopologyNode linkedNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.VirtualMachineServer);
            linkedNode.Copy(vmsNode);

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            foreach (Machine machine in machineDao.Enumerate(dao))
            {
                // VMs under the manager that are not managed are left out.
                if (machine.ManagedStatus == ManagedStatus.Managed)
                {
                    IntegratedTopologyNode node = new IntegratedTopologyNode(IntegratedTopologyNodeType.VirtualMachine);
                    ConvertToIntegratedTopologyNode(machine, ref node);
                    // マシン一覧から指定したVMはデフォルトで「Attental」を有効にしていない

                    linkedNode.ChildNodeAdd(node);
                }
            }

            SubjectiveNode = linkedNode;
            TopologyList.NodeAdd(linkedNode);
        }

        /// <summary>
        /// ディスクボリュームと VM の紐付けをする。
        /// 2つノードがマシン一覧に出ない時、情報を表示できない問題を対応する。
        /// </summary>
        private void ConnectDiskVolumeToVirtualMachine()
        {
            // Only nodes already in TopologyList are linked; nothing is created. For each storage
            // row whose volume and VM are both present, a volume-to-VM link is added. Example: a
            // row with volume V1 and VM W1, both present, gives the link V1→W1; a row whose VM is
            // absent adds nothing.
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.STORAGE_VOLUME);
            if (nodeList.Count == 0)
            {
                return;
            }

            List<IntegratedTopologyNode> vmNodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.VirtualMachine);
            if (vmNodeList.Count == 0)
            {
                return;
            }

            foreach (StorageTopology topology in StorageTopology)
            {
                IntegratedTopologyNode volumeNode = nodeList.Find(
                    volume => object.Equals(volume.Identifier, topology.VolumeIdentifier));
                if (volumeNode != null)
                {
                    IntegratedTopologyNode vmNode = vmNodeList.Find(
                        machine => object.Equals(machine.Identifier, topology.VmIdentifier));
                    if (vmNode != null)
                    {
                        TopologyList.NodeLinkAdd(volumeNode, vmNode);
                    }
                }
            }
        }

        /// <summary>
        ///  VMをベースに構成情報を取得する。
        /// </summary>
        private IntegratedTopology GetIntegratedVirtualMachineTopology(Guid machineId)
        {
            // The VM is the subject, but its hosting server, holding the VM as its child, is what
            // gets seeded into all three lists.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Machine dao = session.GetDao<Dao.Machine>();
                Machine machine = dao.Read(machineId);
                if (machine == null)
                {
                    // 存在しないデータを取得しようとした
                    throw new ArgumentException(
                        string.Format("Not found the virtual machine. GUID={0}", machineId));
                }
                
                SetVmAndParentServer(session, machine);
                SetDependencyTopology(session);
                SetDeviceTopology(ObjectDirection.OUT);
                SetCustomObjectTopologyDetail(session);

                SetOperationGroupTopologyByMachine();

                MergeTopologyList();    // 必ずは以下の処理より先に呼ぶ
                ReadDatabaseData(session);
                SetInfluenceNodeStatus();    // 必ず最後に呼ぶ
            }

            return TopologyList;
        }

        /// <summary>
        /// VMと親サーバとを設定する。
        /// </summary>
        private void SetVmAndParentServer(Transaction session, Machine vm)
        {
            IntegratedTopologyNode vmNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.VirtualMachine);
            ConvertToIntegratedTopologyNode(vm, ref vmNode);
            // マシン一覧から指定したVMはデフォルトで「Attental」を有効にしていない

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            // Without a hosting server the method returns before anything is added and before
            // SubjectiveNode is set, so the VM builder continues with empty lists.
            Machine vmServer = machineDao.GetVMServer(vm);
            if (vmServer == null)
            {
                Logger.DebugLogging(DLevel.ERROR,
                    string.Format("Not found VM server. VM name={0}", vm.Name));
                return;
            }

            IntegratedTopologyNode serverMachineNode = new IntegratedTopologyNode(
                IntegratedTopologyNodeType.VirtualMachineServer);
            ConvertToIntegratedTopologyNode(vmServer, ref serverMachineNode);
            serverMachineNode.ChildNodeAdd(vmNode);

            SubjectiveNode = vmNode;

            TopologyList.NodeAdd(serverMachineNode);
            SourceResourceList.NodeAdd(serverMachineNode);
            NoNoticeResourceList.NodeAdd(serverMachineNode);
        }

        /// <summary>
        /// VMと親サーバとを指定した一覧に設定する。
        /// </summary>
        private void SetVmAndParentServer(Transaction session, Machine vm, ObjectDirection direction)
        {
            // IN selects TopologyList and any other direction selects SourceResourceList. Unlike
            // the first overload, this one adds the server and VM only to that list, leaves
            // SubjectiveNode alone, and returns early for a VM already present.
            IntegratedTopology frontList = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;
            if (frontList.ExistNode(vm.Identifier))
            {
                return;
            }

            IntegratedTopologyNode vmNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.VirtualMachine);
            ConvertToIntegratedTopologyNode(vm, ref vmNode);

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Machine vmServer = machineDao.GetVMServer(vm);
            if (vmServer == null)
            {
                Logger.DebugLogging(DLevel.ERROR,
                    string.Format("Not found VM server. VM name={0}", vm.Name));
                return;
            }

            IntegratedTopologyNode serverMachineNode = new IntegratedTopologyNode(
                IntegratedTopologyNodeType.VirtualMachineServer);
            ConvertToIntegratedTopologyNode(vmServer, ref serverMachineNode);
            serverMachineNode.ChildNodeAdd(vmNode);

            frontList.NodeAdd(serverMachineNode);
        }
        #endregion

        /// <summary>
        /// Climbs the operation tree from each machine node of one list, so every machine gains its
        /// group chain in that same list. The default IN works on TopologyList; the group builder
        /// also passes OUT earlier.
        /// </summary>
        private void SetOperationGroupTopologyByMachine(ObjectDirection direction = ObjectDirection.IN)
        {
            List<IntegratedTopologyNode> machineNodeList = direction == ObjectDirection.IN ?
                TopologyList.FindAllMachineNode() : 
                SourceResourceList.FindAllMachineNode();
            foreach (IntegratedTopologyNode machineNode in machineNodeList)
            {
                SetTopologyByBaseId(machineNode.Identifier, direction);
            }
        }

        
        /// <summary>
        /// Climbs from targetId through ParentId until Guid.Empty, reusing a node already in the
        /// list or converting the tree node. linkedNode is the last group or machine visited; the
        /// next group takes it as a child (if it is a group) and links from it. Example: machine M
        /// in group G1 in root group G2. At G1 the link M→G1 is added. At G2, G1 becomes G2's
        /// child, G2 joins the list because its ParentId is empty, and G1→G2 is linked.
        /// </summary>
        private void SetTopologyByBaseId(Guid targetId, ObjectDirection direction)
        {
            IntegratedTopology frontList = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;

            IntegratedTopologyNode linkedNode = null;
            while (targetId != Guid.Empty)
            {
                TALTANORNode taltanorNode = TALTANORNode.SearchTALTANORNode(OperationViewNodeList, targetId);
                if (taltanorNode == null)
                {
                    // An id missing from the operation tree stops the climb, leaving the nodes
                    // already handled in place.
                    Logger.DebugLogging(DLevel.DETAIL,
                        string.Format("Not found TALTANOR node. GUID={0}", targetId));
                    return;
                }
                IntegratedTopologyNode opeNode = frontList.FindNode(taltanorNode.Identifier);
                if (opeNode == null)
                {
                    opeNode = ConvertToIntegratedTopologyNode(taltanorNode);
                }

                if (TALTANORNode.IsGroup(taltanorNode))
                {
                    if (linkedNode != null && linkedNode.IsGroup)
                    {
                        opeNode.ChildNodeAdd(linkedNode);
                    }
                    // A group that is no group's child (a model, on a level of its own) stands in the list too.
                    if (Guid.Empty.Equals(taltanorNode.ParentId) || !opeNode.IsGroup)
                    {
                        // 親がいないと、トポロジーの構築が途中に終了するため
                        // 親グループがいない場合、自リストに設定する
                        // （検索条件の「物理的」はグループを制限して結果を取得するため
                        //   サーバグループをベースに親を探しても親グループを取得できないため）
                        frontList.NodeAdd(opeNode);
                    }

                    TopologyList.NodeLinkAdd(linkedNode, opeNode);
                }

                // Other node kinds are passed over without becoming linkedNode, so the next group
                // links to the last group or machine below them.
                if (TALTANORNode.IsGroup(taltanorNode) || TALTANORNode.IsMachineNode(taltanorNode))
                {
                    linkedNode = opeNode;
                }

                targetId = taltanorNode.ParentId;
            }
        }

        /// <summary>
        /// Selects the cached storage and network rows that ExistsTopology says touch the current
        /// graph, and adds them. IN rows go to TopologyList and may create machine nodes. OUT rows
        /// go to SourceResourceList with addNewMachineNode false, so only machines already there
        /// are linked and no new servers or VMs appear.
        /// </summary>
        private void SetDeviceTopology(ObjectDirection direction)
        {
            List<StorageTopology> topology = StorageTopology.FindAll(
                    sTopology => ExistsTopology(sTopology, direction));
            if (direction == ObjectDirection.IN)
            {
                SetStorageTopology(topology);
            }
            else
            {
                SetStorageTopology(topology, false, ObjectDirection.OUT);
            }

            List<NetworkTopology> networkTopology = NetworkTopology.FindAll(
                    nTopology => ExistsTopology(nTopology, direction));
            if (direction == ObjectDirection.IN)
            {
                SetNetworkTopology(networkTopology);
            }
            else
            {
                SetNetworkTopology(networkTopology, false, ObjectDirection.OUT);
            }
        }

        /// <summary>
        /// Builds the array → pool → volume chain for each row, creating only missing nodes, named
        /// from the row. Arrays and machines are list roots; pools and volumes are children.
        /// Example: a row A/P/V with managed machine S and no managed VM gives root A, child P, V
        /// under P, root S, and the link V→S.
        /// </summary>
        private void SetStorageTopology(List<StorageTopology> storageTopology,
            bool addNewMachineNode = true,
            ObjectDirection direction = ObjectDirection.IN)
        {
            IntegratedTopology frontList = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;

            IntegratedTopologyNode array, pool, volume;
            IntegratedTopologyNode server, vm;
            foreach (StorageTopology topology in storageTopology)
            {
                array = frontList.FindNode(topology.ArrayIdentifier);
                // A row without an array id leaves array null, which also prevents pool creation;
                // a volume then needs some other parent.
                if (array == null && !Guid.Empty.Equals(topology.ArrayIdentifier))
                {
                    array = new IntegratedTopologyNode(IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE);
                    array.Identifier = topology.ArrayIdentifier;
                    array.Name = topology.ArrayName;
                    frontList.NodeAdd(array);
                }
                
                pool = frontList.FindNode(topology.PoolIdentifier);
                if (array != null && pool == null && !Guid.Empty.Equals(topology.PoolIdentifier))
                {
                    pool = new IntegratedTopologyNode(IntegratedTopologyNodeType.StoragePool);
                    pool.Identifier = topology.PoolIdentifier;
                    // A pool without a name shows its PoolId instead.
                    if (string.IsNullOrEmpty(topology.PoolName))
                    {
                        pool.Name = topology.PoolId;
                    }
                    else
                    {
                        pool.Name = topology.PoolName;
                    }
                    array.ChildNodeAdd(pool);
                }

                // An unmanaged volume ends the row here, so that row's machine and VM are not
                // linked even if they are managed.
                if (topology.VolumeManagedStatus != ManagedStatus.Managed)
                {
                    // 管理対象外の場合、Volumeを追加し無いようにする
                    continue;
                }
                // Volumes hang under the pool when there is one, otherwise directly under the
                // array.
                IntegratedTopologyNode poolOrArray = (pool != null ? pool : array);
                volume = frontList.FindNode(topology.VolumeIdentifier);
                if (poolOrArray != null && volume == null && !Guid.Empty.Equals(topology.VolumeIdentifier))
                {
                    volume = new IntegratedTopologyNode(IntegratedTopologyNodeType.STORAGE_VOLUME);
                    volume.Identifier = topology.VolumeIdentifier;
                    volume.Name = topology.VolumeName;
                    poolOrArray.ChildNodeAdd(volume);
                }

                if (topology.MachineManagedStatus == ManagedStatus.Managed)
                {
                    // VolumeからMachine（Server or VMServer）までのパスは切らない
                    server = frontList.FindNode(topology.MachineIdentifier);
                    if (addNewMachineNode && server == null &&
                        !Guid.Empty.Equals(topology.MachineIdentifier))
                    {
                        server = new IntegratedTopologyNode(
                            TopologyUtility.GetTopologyNodeType(topology.MachineType));
                        server.Identifier = topology.MachineIdentifier;
                        server.Name = topology.MachineName;
                        frontList.NodeAdd(server);
                    }
                    // The link is written to TopologyList even when the nodes were placed in
                    // SourceResourceList.
                    TopologyList.NodeLinkAdd(volume, server); // 「Volume」⇒「VirtualMachineServer」

                    if (topology.VmManagedStatus == ManagedStatus.Managed) // 仮想サーバの場合
                    {
                        // VirtualMachineServerからVirtual Machineまでのパスは切らない
                        vm = frontList.FindNode(topology.VmIdentifier);
                        // A new VM needs its server node to hang under; this method never makes a
                        // VM a list root.
                        if (addNewMachineNode && server != null && vm == null &&
                            !Guid.Empty.Equals(topology.VmIdentifier))
                        {
                            vm = new IntegratedTopologyNode(
                                TopologyUtility.GetTopologyNodeType(topology.VmMachineType));
                            vm.Identifier = topology.VmIdentifier;
                            vm.Name = topology.VmName;
                            server.ChildNodeAdd(vm);
                        }
                        TopologyList.NodeLinkAdd(volume, vm); // 「Volume」⇒「VM」
                    }
                }
            }
        }

        /// <summary>
        /// IN keeps rows whose array is an attention node in TopologyList, or whose managed volume
        /// is already there. OUT drops rows with unmanaged volumes and keeps those whose managed
        /// machine is an attention node in SourceResourceList, or whose managed VM is present
        /// there. Example OUT: managed volume, machine S present but not an attention node, managed
        /// VM W present: the row is kept through the VM check.
        /// </summary>
        private bool ExistsTopology(StorageTopology topology, ObjectDirection direction)
        {
            if (direction == ObjectDirection.IN)
            {
                IntegratedTopologyNode arrayNode = TopologyList.FindNode(topology.ArrayIdentifier);
                if (arrayNode != null && arrayNode.IsAttention)
                {
                    // ディスクアレイが監視対象の場合
                    return true;
                }

                if (topology.VolumeManagedStatus == ManagedStatus.Managed &&
                    TopologyList.ExistNode(topology.VolumeIdentifier))
                {
                    // Volume が一覧にあれば、接続先を制限しない
                    // Volumeは接続先制限しないと残っている意味がないため
                    return true;
                }
            }
            
            if (direction == ObjectDirection.OUT)
            {
                if (topology.VolumeManagedStatus != ManagedStatus.Managed)
                {
                    // VolumeはMANAGEDでないと、Volume以降の存在意味がない
                    return false;
                }

                IntegratedTopologyNode machineNode = SourceResourceList.FindNode(topology.MachineIdentifier);
                if (topology.MachineManagedStatus == ManagedStatus.Managed &&
                    machineNode != null && machineNode.IsAttention)
                {
                    // 物理サーバが監視対象の場合
                    return true;
                }
                if (topology.VmManagedStatus == ManagedStatus.Managed &&
                    SourceResourceList.ExistNode(topology.VmIdentifier))
                {
                    // VMが一覧にあれば、物理サーバが対象でなくても
                    // VM以降の情報を表示する
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as the storage version with one level fewer: a switch root per row, the
        /// managed machine as a root, and its managed VM as the machine's child, with
        /// switch→machine and switch→VM links in TopologyList. Every caller filters out unmanaged
        /// switches before rows reach this method.
        /// </summary>
        private void SetNetworkTopology(List<NetworkTopology> networkTopology,
            bool addNewMachineNode = true,
            ObjectDirection direction = ObjectDirection.IN)
        {
            IntegratedTopology frontList = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;

            IntegratedTopologyNode switchNode, server, vms;
            foreach (NetworkTopology topology in networkTopology)
            {
                switchNode = frontList.FindNode(topology.PhysicalSwitchId);
                // A row without a switch id leaves switchNode null and creates no switch.
                if (switchNode == null && !Guid.Empty.Equals(topology.PhysicalSwitchId))
                {
                    switchNode = new IntegratedTopologyNode(IntegratedTopologyNodeType.NetworkDevice);
                    switchNode.Identifier = topology.PhysicalSwitchId;
                    switchNode.Name = topology.PhysicalSwitchName;
                    frontList.NodeAdd(switchNode);
                }

                if (topology.MachineManagedStatus == ManagedStatus.Managed)
                {
                    server = frontList.FindNode(topology.MachineId);
                    if (addNewMachineNode && server == null && !Guid.Empty.Equals(topology.MachineId))
                    {
                        server = new IntegratedTopologyNode(
                            TopologyUtility.GetTopologyNodeType(topology.MachineType));
                        server.Identifier = topology.MachineId;
                        server.Name = topology.MachineName;
                        frontList.NodeAdd(server);
                    }
                    TopologyList.NodeLinkAdd(switchNode, server); // 「NetworkDevice」⇒「PhysicalMachine」

                    if (topology.VmManagedStatus == ManagedStatus.Managed) // 仮想サーバの場合
                    {
                        // PhysicalMachine（Server）からVirtual Machineまでのパスは切らない
                        vms = frontList.FindNode(topology.VmId);
                        if (addNewMachineNode && server != null && vms == null &&
                        !Guid.Empty.Equals(topology.VmId))
                        {
                            vms = new IntegratedTopologyNode(
                                TopologyUtility.GetTopologyNodeType(topology.VmType));
                            vms.Identifier = topology.VmId;
                            vms.Name = topology.VmName;
                            server.ChildNodeAdd(vms);
                        }
                        TopologyList.NodeLinkAdd(switchNode, vms); // 「NetworkDevice」⇒「VirtualMachine」
                    }
                }
            }
        }

        /// <summary>
        /// direction defaults to IN, though SetDeviceTopology always passes it explicitly.
        /// </summary>
        private bool ExistsTopology(NetworkTopology topology,
            ObjectDirection direction = ObjectDirection.IN)
        {
            if (direction == ObjectDirection.IN)
            {
                if (topology.PhysicalSwitchManagedStatus == ManagedStatus.Managed &&
                    TopologyList.ExistNode(topology.PhysicalSwitchId))
                {
                    // 物理スイッチが一覧にあれば、接続先を制限しない
                    // 物理スイッチは接続先制限しないと残っている意味がないため
                    return true;
                }
            }

            if (direction == ObjectDirection.OUT)
            {
                if (topology.PhysicalSwitchManagedStatus != ManagedStatus.Managed)
                {
                    // 物理スイッチは監視対象でないと、物理スイッチ以降の存在意味がない
                    return false;
                }

                IntegratedTopologyNode machineNode = SourceResourceList.FindNode(topology.MachineId);
                if (topology.MachineManagedStatus == ManagedStatus.Managed &&
                    machineNode != null && machineNode.IsAttention)
                {
                    // 物理サーバが監視対象の場合
                    return true;
                }
                if (topology.VmManagedStatus == ManagedStatus.Managed &&
                    SourceResourceList.ExistNode(topology.VmId))
                {
                    // VMが一覧にあれば、物理サーバが対象でなくても
                    // VM以降の情報を表示する
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inbound first, then outbound. The IN pass fills TopologyList, while the OUT pass scans
        /// only SourceResourceList, so servers added inbound do not start outbound lookups.
        /// </summary>
        private void SetDependencyTopology(Transaction session)
        {
            SetDependencyTopology(session, ObjectDirection.IN);
            SetDependencyTopology(session, ObjectDirection.OUT);
        }

        /// <summary>
        /// Collects the machine ids named by any dependency. For each machine node of the
        /// direction's list that appears among them, it fetches dependency info, adds missing
        /// source and destination machines and links destination to source. Example IN: if
        /// TopologyList holds B and a dependency runs from a definition on A to one on B, A is
        /// added, marked as an attention node if it is a physical or VM server, and given its VMs.
        /// </summary>
        private void SetDependencyTopology(Transaction session, ObjectDirection direction)
        {
            Dao.ServerDependency daoDependency = session.GetDao<Dao.ServerDependency>();
            List<ServerDependency> serverDependencyList = new List<ServerDependency>(
                daoDependency.Enumerate());

            Dao.ServerDependencyInfo daoInfo = session.GetDao<Dao.ServerDependencyInfo>();
            Dao.ServerDefinition daoDefinition = session.GetDao<Dao.ServerDefinition>();

            List<Guid> machineIdList = new List<Guid>();
            foreach (ServerDependency dependency in serverDependencyList)
            {
                // Ids are deduplicated with Contains, so each machine is checked once below even
                // when it appears in several dependencies.
                Guid sourceMachineId = daoDefinition.Read(dependency.SourceId).MachineId;
                if (!machineIdList.Contains(sourceMachineId))
                {
                    machineIdList.Add(sourceMachineId);
                }
                Guid destinationMachineId = daoDefinition.Read(dependency.DestinationId).MachineId;
                if (!machineIdList.Contains(destinationMachineId))
                {
                    machineIdList.Add(destinationMachineId);
                }
            }
            // Without any dependency no machine can match, so the list scan is skipped.
            if (machineIdList.Count == 0)
            {
                return;
            }

            IntegratedTopology frontList = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;
            IntegratedTopologyNode sourceNode, vmServerNode, destinationNode, vmNode;
            foreach (IntegratedTopologyNode machineNode in frontList.FindAllMachineNode())
            {
                if (machineIdList.Exists(serverDefinitionId => object.Equals(serverDefinitionId, machineNode.Identifier)))
                {
                    // OUT: 指定対象マシンを飛び出した依存関係設定したサーバ情報を取得する
                    // IN:  指定対象マシンを飛び込んだ依存関係設定したサーバ情報を取得する
                    List<ServerDependencyInfo> infoList = new List<ServerDependencyInfo>(
                        daoInfo.EnumerateByMachineId(
                        machineNode.Identifier, direction == ObjectDirection.IN ?
                        ObjectDirection.OUT : ObjectDirection.IN));

                    foreach (ServerDependencyInfo info in infoList)
                    {
                        // A missing source machine is created from the info row and added through
                        // GetVmserverAndVmNode. A VM thus enters the list under its server, while
                        // sourceNode still refers to the VM itself.
                        sourceNode = frontList.FindNode(info.SourceMachineId);
                        if (sourceNode == null)
                        {
                            sourceNode = new IntegratedTopologyNode(
                                TopologyUtility.GetTopologyNodeType(info.SourceMachineType));
                            sourceNode.Identifier = info.SourceMachineId;
                            sourceNode.Name = info.SourceMachineName;
                            vmServerNode = GetVmserverAndVmNode(session, sourceNode, direction);
                            frontList.NodeAdd(vmServerNode);
                        }

                        if (direction == ObjectDirection.IN)
                        {
                            if (sourceNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer ||
                                sourceNode.TopologyNodeType == IntegratedTopologyNodeType.PhysicalMachine)
                            {
                                // 物理サーバ、仮想サーバを監視対象に
                                sourceNode.IsAttention = true;

                                if (sourceNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer)
                                {
                                    // Only on the IN side does a VM server receive its managed VMs
                                    // as children.
                                    SetServerAndChildMachine(session, ref sourceNode);
                                }
                            }
                        }

                        destinationNode = frontList.FindNode(info.DestinationMachineId);
                        if (destinationNode == null)
                        {
                            destinationNode = new IntegratedTopologyNode(
                                TopologyUtility.GetTopologyNodeType(info.DestinationMachineType));
                            destinationNode.Identifier = info.DestinationMachineId;
                            destinationNode.Name = info.DestinationMachineName;
                            vmNode = GetVmserverAndVmNode(session, destinationNode, direction);
                            frontList.NodeAdd(vmNode);
                        }

                        if (direction == ObjectDirection.OUT)
                        {
                            if (destinationNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer ||
                                destinationNode.TopologyNodeType == IntegratedTopologyNodeType.PhysicalMachine)
                            {
                                // 物理サーバ、仮想サーバを監視対象に
                                destinationNode.IsAttention = true;
                            }
                        }
                        // The link goes into TopologyList whatever the direction.
                        TopologyList.OrderLinkAdd(destinationNode, sourceNode);   // サーバ構成関係を設定する
                    }
                }
            }
        }

        /// <summary>
        /// Makes passes over all custom-object relations until a pass adds no node, and reports
        /// whether any pass added one. A relation applies when one end is already in the graph. The
        /// custom end is looked up in the list its Bound names, and the related end only if that
        /// fails, in the opposite list. The missing end is added to the list paired with the Bound,
        /// then the link is drawn in the Bound's direction.
        /// </summary>
        private bool SetCutomObjectTopology(Transaction session)
        {
            bool addTopology = false;

            Dao.CustomObjectRelation relationDao = session.GetDao<Dao.CustomObjectRelation>();
            IEnumerable<CustomObjectRelation> relations = relationDao.Enumerate();
            // search is reset before each pass and raised by any successful NodeAdd, so a relation
            // whose other end appears late is applied in a later pass.
            bool search = true;
            while (search)
            {
                search = false;
                foreach (CustomObjectRelation relation in relations)
                {
                    CustomObject customObject = GetCustomObject(session, relation.ObjectId);
                    if (customObject == null)
                    {
                        Logger.DebugLogging(DLevel.ERROR,
                            string.Format("Not found custom object. GUID={0}", relation.ObjectId));
                        continue;
                    }
                    // Ports resolve to their owning device and custom-object nodes to their
                    // object, so relatedId becomes an id that topology nodes carry.
                    Guid relatedId = GetTopologyId(session, relation.TargetId, relation.TargetType);
                    // List内からcustomObject、relatedIdと指定する値を取得
                    IntegratedTopologyNode customNode = null;
                    // IN looks in TopologyList, OUT in SourceResourceList and IN_OUT in both; any
                    // other Bound matches only the starting node.
                    if (relation.Bound == ObjectDirection.IN)
                    {
                        customNode = TopologyList.FindNode(customObject.Identifier);
                    }
                    else if (relation.Bound == ObjectDirection.OUT)
                    {
                        customNode = SourceResourceList.FindNode(customObject.Identifier);
                    }
                    else if (relation.Bound == ObjectDirection.IN_OUT)
                    {
                        customNode = TopologyList.FindNode(customObject.Identifier);
                        if (customNode == null)
                        {
                            customNode = SourceResourceList.FindNode(customObject.Identifier);
                        }
                    }
                    else  // Undefined
                    {
                        if (SubjectiveNode != null &&
                            object.Equals(SubjectiveNode.Identifier, customObject.Identifier))
                        {
                            customNode = SubjectiveNode;
                        }
                    }

                    IntegratedTopologyNode relatedNode = null;
                    // The related end is searched only when the custom end was not found, and in
                    // the opposite list: IN searches SourceResourceList and OUT searches
                    // TopologyList.
                    if (customNode == null)
                    {
                        if (relation.Bound == ObjectDirection.OUT)
                        {
                            relatedNode = TopologyList.FindNode(relatedId);
                        }
                        else if (relation.Bound == ObjectDirection.IN)
                        {
                            relatedNode = SourceResourceList.FindNode(relatedId);
                        }
                        else if (relation.Bound == ObjectDirection.IN_OUT)
                        {
                            relatedNode = SourceResourceList.FindNode(relatedId);
                            if (relatedNode == null)
                            {
                                relatedNode = TopologyList.FindNode(relatedId);
                            }
                        }
                        else  // Undefined
                        {
                            if (SubjectiveNode != null &&
                                object.Equals(SubjectiveNode.Identifier, relatedId))
                            {
                                relatedNode = SubjectiveNode;
                            }
                        }
                    }

                    // Because of that search rule, relatedNode is still null whenever customNode
                    // was found, so exactly one of the two branches below runs and creates the
                    // missing end.
                    if (customNode != null || relatedNode != null)
                    {
                        if (customNode == null)
                        {
                            // The new custom node joins the list where the related end was found.
                            // Any other Bound parks it in NoNoticeResourceList without raising
                            // search, so it never starts another pass.
                            customNode = new IntegratedTopologyNode(customObject.Type);
                            ConvertToIntegratedTopologyNode(customObject, ref customNode);
                            if (relation.Bound == ObjectDirection.IN)
                            {
                                if (SourceResourceList.NodeAdd(customNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else if (relation.Bound == ObjectDirection.OUT)
                            {
                                if (TopologyList.NodeAdd(customNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else if (relation.Bound == ObjectDirection.IN_OUT)
                            {
                                if (TopologyList.NodeAdd(customNode))
                                {
                                    search = addTopology = true;
                                }
                                if (SourceResourceList.NodeAdd(customNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else  // Undefined
                            {
                                NoNoticeResourceList.NodeAdd(customNode);
                            }
                        }
                        else if (relatedNode == null)
                        {
                            // The related end is taken from the resource tree; an id not found
                            // there skips the relation without drawing a link.
                            TALTANORNode taltanorNode = TALTANORNode.SearchTALTANORNode(ResourceViewNodeList, relatedId);
                            if (taltanorNode == null)
                            {
                                Logger.DebugLogging(DLevel.DETAIL,
                                    string.Format("Not found TALTANOR node. GUID={0}", relatedId));
                                continue;
                            }
                            relatedNode = ConvertToIntegratedTopologyNode(taltanorNode);
                            IntegratedTopologyNode vmServerAndVmNode = null;
                            // A VM is wrapped in its hosting server so that it enters the list
                            // under that server; without a server the relation is skipped.
                            if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachine)
                            {
                                // VMを紐付けた場合、仮想サーバとその傘下のVMを設定する
                                vmServerAndVmNode = GetVmserverAndVmNode(session, relatedNode, relation.Bound);
                                if (vmServerAndVmNode == null)
                                {
                                    continue; // Virtual Server is not exist
                                }
                            }

                            if (relation.Bound == ObjectDirection.IN)
                            {
                                // Arrays, VM servers and physical servers become attention nodes,
                                // which lets ExistsTopology pull in their storage and network rows
                                // in later rounds.
                                if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.PhysicalMachine)
                                {
                                    // 監視対象にする
                                    relatedNode.IsAttention = true;

                                    if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer)
                                    {
                                        // 仮想サーバ、傘下のVMを監視対象にする
                                        SetServerAndChildMachine(session, ref relatedNode);
                                    }
                                }

                                // The server wrapper is added when there is one, so the VM is
                                // reached as its child.
                                if (TopologyList.NodeAdd(vmServerAndVmNode ?? relatedNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else if (relation.Bound == ObjectDirection.OUT)
                            {
                                if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.PhysicalMachine)
                                {
                                    // 監視対象にする
                                    relatedNode.IsAttention = true;
                                }

                                if (SourceResourceList.NodeAdd(vmServerAndVmNode ?? relatedNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else if (relation.Bound == ObjectDirection.IN_OUT)
                            {
                                if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer ||
                                    relatedNode.TopologyNodeType == IntegratedTopologyNodeType.PhysicalMachine)
                                {
                                    // 監視対象にする
                                    relatedNode.IsAttention = true;

                                    if (relatedNode.TopologyNodeType == IntegratedTopologyNodeType.VirtualMachineServer)
                                    {
                                        // 仮想サーバ、傘下のVMを監視対象にする
                                        SetServerAndChildMachine(session, ref relatedNode);
                                    }
                                }

                                if (TopologyList.NodeAdd (vmServerAndVmNode ?? relatedNode))
                                {
                                    search = addTopology = true;
                                }
                                if (SourceResourceList.NodeAdd(vmServerAndVmNode ?? relatedNode))
                                {
                                    search = addTopology = true;
                                }
                            }
                            else  // Undefined
                            {
                                // Any other Bound adds the related end only to
                                // NoNoticeResourceList and never raises search.
                                NoNoticeResourceList.NodeAdd(vmServerAndVmNode ?? relatedNode);
                            }
                        }

                        // IN links custom→related, OUT related→custom and IN_OUT both ways. Any
                        // other Bound links custom→related in TopologyList and records the same
                        // pair in NoNoticeResourceList, so influence does not flow across it.
                        if (relation.Bound == ObjectDirection.IN)
                        {
                            TopologyList.NodeLinkAdd(customNode, relatedNode);
                        }
                        else if (relation.Bound == ObjectDirection.OUT)
                        {
                            TopologyList.NodeLinkAdd(relatedNode, customNode);
                        }
                        else if (relation.Bound == ObjectDirection.IN_OUT)
                        {
                            TopologyList.NodeLinkAdd(customNode, relatedNode);
                            TopologyList.NodeLinkAdd(relatedNode, customNode);
                        }
                        else  // Undefined
                        {
                            TopologyList.NodeLinkAdd(customNode, relatedNode);
                            NoNoticeResourceList.NodeLinkAdd(customNode, relatedNode);
                        }
                    }
                }
            }
            return addTopology;
        }

        /// <summary>
        /// After each round that added nodes, storage and network rows and dependencies are
        /// expanded again around the new nodes, and the relations are retried. The loop ends after
        /// a round that adds nothing. Example: an IN relation adds server S; S's storage row then
        /// adds volume V, and a relation naming V can apply in the next round.
        /// </summary>
        private void SetCustomObjectTopologyDetail(Transaction session)
        {
            while (SetCutomObjectTopology(session))
            {
                SetDeviceTopology(ObjectDirection.IN);
                SetDependencyTopology(session);
                SetDeviceTopology(ObjectDirection.OUT);
            }
        }

        /// <summary>
        /// Copies the nodes of the OUT list and the NoNotice list into TopologyList.
        /// ReadDatabaseData and SetInfluenceNodeStatus scan only TopologyList, so anything not
        /// merged first is skipped by them.
        /// </summary>
        private void MergeTopologyList()
        {
            foreach (IntegratedTopologyNode node in SourceResourceList.TopologyNodes)
            {
                TopologyList.NodeAdd(node);
            }
            foreach (IntegratedTopologyNode node in NoNoticeResourceList.TopologyNodes)
            {
                TopologyList.NodeAdd(node);
            }
        }

        /// <summary>
        /// Refreshes the nodes in TopologyList, kind by kind, from their database records,
        /// overwriting the names and statuses taken from topology rows while the graph was built.
        /// </summary>
        private void ReadDatabaseData(Transaction session)
        {
            SetDiskArrayData(session);
            SetStoragePoolData(session);
            SetDiskVolumeData(session);
            SetNetworkDeviceData(session);
            SetMachineData(session);
        }

        /// <summary>
        /// Starts from nodes with status INFLUENCE_MANAGED. Every descendant of a non-group start
        /// node is marked influenced, and so is the target of each outgoing link, except pairs
        /// recorded in NoNoticeResourceList; SetInfluenceNodeStatusMore then spreads the mark
        /// further. Example: S is INFLUENCE_MANAGED with child W and a link S→T, so W and T get
        /// TargetInfluence.
        /// </summary>
        private void SetInfluenceNodeStatus()
        {
            foreach (IntegratedTopologyNode node in TopologyList.FindAllNode(NodeStatus.INFLUENCE_MANAGED))
            {
                // Groups pass influence only along their links, not to their children.
                if (!node.IsGroup)
                {
                    if (node.ChildNodes.Count != 0)
                    {
                        SetInfluenceNodeStatusToChildNode(node);
                    }
                }

                // Links are matched by source id. The NoNotice test compares both ends, so only
                // the exact recorded pair is excluded.
                foreach (IntegratedTopologyLink link in TopologyList.TopologyLinks.FindAll(
                    link => object.Equals(link.SourceId, node.Identifier)))
                {
                    // 構成情報とは無関連なターゲットは、影響範囲を持つ必要がない
                    if (!NoNoticeResourceList.TopologyLinks.Exists(
                        nonLink => object.Equals(nonLink.SourceId, node.Identifier) &&
                                   object.Equals(nonLink.TargetId, link.TargetId)))
                    {
                        IntegratedTopologyNode target = TopologyList.FindNode(link.TargetId);
                        if (target != null)
                        {
                            target.TargetInfluence = true;
                        }
                    }
                }
            }
            SetInfluenceNodeStatusMore();
        }

        /// <summary>
        /// Marks every descendant recursively, down to the leaves.
        /// </summary>
        private void SetInfluenceNodeStatusToChildNode(IntegratedTopologyNode parentNode)
        {
            parentNode.ChildNodes.ForEach(node =>
            {
                node.TargetInfluence = true;
                if (node.ChildNodes.Count != 0)
                {
                    SetInfluenceNodeStatusToChildNode(node);
                }
            });
        }

        /// <summary>
        /// Repeats link propagation from the nodes FindEffectedNode returns until a pass marks
        /// nothing new. more is raised only when a flag flips from false to true, so each recursion
        /// marks at least one more node. Only link targets are marked here, not children.
        /// </summary>
        private void SetInfluenceNodeStatusMore()
        {
            bool more = false;

            foreach (IntegratedTopologyNode node in TopologyList.FindEffectedNode())
            {
                foreach (IntegratedTopologyLink link in TopologyList.TopologyLinks.FindAll(
                    link => object.Equals(link.SourceId, node.Identifier)))
                {
                    // 構成情報とは無関連なターゲットは、影響範囲を持つ必要がない
                    if (!NoNoticeResourceList.TopologyLinks.Exists(
                        nonLink => object.Equals(nonLink.SourceId, node.Identifier) &&
                                   object.Equals(nonLink.TargetId, link.TargetId)))
                    {
                        IntegratedTopologyNode target = TopologyList.FindNode(link.TargetId);
                        if (target != null)
                        {
                            if (!target.TargetInfluence)
                            {
                                target.TargetInfluence = true;
                                more = true;
                            }
                        }
                    }
                }
            }

            if (more)
            {
                SetInfluenceNodeStatusMore();
            }
        }

        /// <summary>
        /// Builds a new node from a tree node, mapping its NodeType to a topology type; Description
        /// is left unset.
        /// </summary>
        private IntegratedTopologyNode ConvertToIntegratedTopologyNode(TALTANORNode treeNode)
        {
            return new IntegratedTopologyNode(TopologyUtility.GetTopologyNodeType(
                treeNode.NodeType))
            {
                Identifier = treeNode.Identifier,
                Name = treeNode.Name,
                NodeType = treeNode.NodeType,
                NodeStatus = treeNode.NodeStatus
            };
        }

        /// <summary>
        /// Overwrites the node's fields from the Machine record. A machine whose Type equals the
        /// enum's default value is retyped to UNIQUE_MACHINE.
        /// </summary>
        private void ConvertToIntegratedTopologyNode(Machine model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.NodeType = TALTANORNode.ConvertToNodeType(model.Type, model.MachineSubType);
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = model.Description;
            if (model.Type == default(MachineType) ||
                (model.Type == default(MachineType) && (model.MachineSubType & MachineSubType.GUESTOS) == MachineSubType.GUESTOS))
            {
                node.TopologyNodeType = IntegratedTopologyNodeType.UNIQUE_MACHINE;
            }
        }

        /// <summary>
        /// Machine ids are fetched in one batch; nodes with no returned record keep the values they
        /// were built with. Passing the lambda's parameter by ref still updates the listed object,
        /// because the fields are set on the instance it refers to.
        /// </summary>
        private void SetMachineData(Transaction session)
        {
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.PhysicalMachine,
                IntegratedTopologyNodeType.VirtualMachine,
                IntegratedTopologyNodeType.VirtualMachineServer);
            if (nodeList.Count == 0)
            {
                // 物理サーバ、仮想サーバ、VMはない
                return;
            }

            List<Guid> targetIdList = new List<Guid>();
            nodeList.ForEach(node =>
            {
                targetIdList.Add(node.Identifier);
            });

            Dao.Machine dao = session.GetDao<Dao.Machine>();
            // An empty result leaves every node with the values from graph building.
            List<Machine> modelList = new List<Machine>(dao.Enumerate(targetIdList.ToArray()));
            if (modelList.Count == 0)
            {
                // 物理サーバ、仮想サーバ、VMのインスタンスはない
                return;
            }

            nodeList.ForEach(node =>
            {
                Machine machine = modelList.Find(
                    model => object.Equals(model.Identifier, node.Identifier));
                if (machine != null)
                {
                    ConvertToIntegratedTopologyNode(machine, ref node);
                }
            });
        }

        /// <summary>
        /// Returns non-VM nodes unchanged. For a VM, it finds the hosting server through a Machine
        /// carrying only the VM's id. It reuses that server's node from the direction's list or
        /// builds a new one, adds the VM as its child and returns the server, or null when no
        /// server is found. Only IN selects TopologyList; every other value selects
        /// SourceResourceList.
        /// </summary>
        private IntegratedTopologyNode GetVmserverAndVmNode(Transaction session,
            IntegratedTopologyNode machineNode, ObjectDirection direction)
        {
            IntegratedTopology list = direction == ObjectDirection.IN ?
                TopologyList : SourceResourceList;

            if (machineNode.TopologyNodeType != IntegratedTopologyNodeType.VirtualMachine)
            {
                return machineNode;
            }

            Machine model = new Machine();
            model.Identifier = machineNode.Identifier;
            Dao.Machine dao = session.GetDao<Dao.Machine>();
            Machine vmServer = dao.GetVMServer(model);
            if (vmServer == null)
            {
                Logger.DebugLogging(DLevel.ERROR,
                    string.Format("Not found VM server. VM GUID={0}", model.Identifier));
                return null; // VM server is not exist
            }
            IntegratedTopologyNode vmServerNode = list.FindNode(vmServer.Identifier);
            if (vmServerNode == null)
            {
                vmServerNode = new IntegratedTopologyNode(
                    IntegratedTopologyNodeType.VirtualMachineServer);
                ConvertToIntegratedTopologyNode(vmServer, ref vmServerNode);
            }

            vmServerNode.ChildNodeAdd(machineNode);

            return vmServerNode;
        }

        /// <summary>
        /// Reads the server by the node's id and adds its managed VMs as children. An unknown
        /// server throws ArgumentException, while a server without a manager record is left
        /// unchanged.
        /// </summary>
        private void SetServerAndChildMachine(Transaction session, ref IntegratedTopologyNode vmsNode)
        {
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Machine vms = machineDao.Read(vmsNode.Identifier);
            if (vms == null)
            {
                throw new ArgumentException(
                    string.Format("Not found the virtual machine server. Name={0}", vmsNode.Name));
            }
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Manager manager = managerDao.Find(vms);
            if (manager == null)
            {
                return;
            }

            foreach (Machine machine in machineDao.Enumerate(manager))
            {
                if (machine.ManagedStatus == ManagedStatus.Managed)
                {
                    IntegratedTopologyNode node = new IntegratedTopologyNode(
                        IntegratedTopologyNodeType.VirtualMachine);
                    ConvertToIntegratedTopologyNode(machine, ref node);
                    vmsNode.ChildNodeAdd(node);
                }
            }
        }

        /// <summary>
        /// Array, volume and pool nodes receive fixed cluster NodeType values rather than a
        /// converted one.
        /// </summary>
        private void ConvertToIntegratedTopologyNode(DiskArray model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.NodeType = NodeType.CLUSTER_STORAGE_ARRAY;
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = model.Description;
        }

        /// <summary>
        /// Same batch refresh as SetMachineData, for array nodes.
        /// </summary>
        private void SetDiskArrayData(Transaction session)
        {
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.STORAGE_ARRAY_MACHINE);
            if (nodeList.Count == 0)
            {
                // ディスクアレイ情報はない
                return;
            }

            List<Guid> targetIdList = new List<Guid>();
            nodeList.ForEach(node =>
            {
                targetIdList.Add(node.Identifier);
            });

            Dao.DiskArray dao = session.GetDao<Dao.DiskArray>();
            List<DiskArray> modelList = new List<DiskArray>(dao.Enumerate(targetIdList.ToArray()));
            if (modelList.Count == 0)
            {
                // ディスクアレイ情報はない
                return;
            }

            nodeList.ForEach(node =>
            {
                DiskArray diskArray = modelList.Find(
                    model => object.Equals(model.Identifier, node.Identifier));
                if (diskArray != null)
                {
                    ConvertToIntegratedTopologyNode(diskArray, ref node);
                }
            });
        }

        private void ConvertToIntegratedTopologyNode(DiskVolume model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.NodeType = NodeType.CLUSTER_STORAGE_VOLUME;
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = model.Description;
        }

        /// <summary>
        /// Same batch refresh for volume nodes, fetched through EnumerateMultiData.
        /// </summary>
        private void SetDiskVolumeData(Transaction session)
        {
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.STORAGE_VOLUME);
            if (nodeList.Count == 0)
            {
                // ディスクボリューム情報はない
                return;
            }

            List<Guid> targetIdList = new List<Guid>();
            nodeList.ForEach(node =>
            {
                targetIdList.Add(node.Identifier);
            });

            Dao.DiskVolume dao = session.GetDao<Dao.DiskVolume>();
            List<DiskVolume> modelList = new List<DiskVolume>(
                dao.EnumerateMultiData(targetIdList.ToArray()));
            if (modelList.Count == 0)
            {
                // ディスクボリューム情報はない
                return;
            }

            nodeList.ForEach(node =>
            {
                DiskVolume volume = modelList.Find(
                    model => object.Equals(model.Identifier, node.Identifier));
                if (volume != null)
                {
                    ConvertToIntegratedTopologyNode(volume, ref node);
                }
            });
        }

        /// <summary>
        /// An empty or null pool name falls back to PoolId, the same rule SetStorageTopology uses
        /// when it creates pool nodes.
        /// </summary>
        private void ConvertToIntegratedTopologyNode(StoragePool model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.Name = string.IsNullOrEmpty(model.Name) ? model.PoolId : model.Name;
            node.NodeType = NodeType.CLUSTER_STORAGE_POOL;
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = string.Empty;    // String.Emptyを使わない場合、GUIで定義する情報が設定

        }

        /// <summary>
        /// Same batch refresh for pool nodes; this DAO takes the id list itself rather than an
        /// array.
        /// </summary>
        private void SetStoragePoolData(Transaction session)
        {
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.StoragePool);
            if (nodeList.Count == 0)
            {
                // ストレージプール情報はない
                return;
            }

            List<Guid> targetIdList = new List<Guid>();
            nodeList.ForEach(node =>
            {
                targetIdList.Add(node.Identifier);
            });

            Dao.StoragePool dao = session.GetDao<Dao.StoragePool>();
            List<StoragePool> modelList = new List<StoragePool>(dao.Enumerate(targetIdList));
            if (modelList.Count == 0)
            {
                // ストレージプール情報はない
                return;
            }

            nodeList.ForEach(node =>
            {
                StoragePool pool = modelList.Find(
                    model => object.Equals(model.Identifier, node.Identifier));
                if (pool != null)
                {
                    ConvertToIntegratedTopologyNode(pool, ref node);
                }
            });
        }

        private void ConvertToIntegratedTopologyNode(NetworkDevice model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.NodeType = TALTANORNode.ConvertToNodeType(model.Type);
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = model.Description;
        }

        /// <summary>
        /// Amplifier and filtering device nodes are refreshed from network-device records along
        /// with switches.
        /// </summary>
        private void SetNetworkDeviceData(Transaction session)
        {
            List<IntegratedTopologyNode> nodeList = TopologyList.FindAllNode(
                IntegratedTopologyNodeType.NetworkDevice,
                IntegratedTopologyNodeType.AMPLIFIER_DEVICE,
                IntegratedTopologyNodeType.FILTERING_DEVICE);
            if (nodeList.Count == 0)
            {
                // ネットワーク機器情報はない
                return;
            }

            List<Guid> targetIdList = new List<Guid>();
            nodeList.ForEach(node =>
            {
                targetIdList.Add(node.Identifier);
            });

            Dao.NetworkDevice dao = session.GetDao<Dao.NetworkDevice>();
            List<NetworkDevice> modelList = new List<NetworkDevice>(dao.Enumerate(targetIdList.ToArray()));
            if (modelList.Count == 0)
            {
                // ネットワーク機器情報はない
                return;
            }

            nodeList.ForEach(node =>
            {
                NetworkDevice device = modelList.Find(
                    model => object.Equals(model.Identifier, node.Identifier));
                if (device != null)
                {
                    ConvertToIntegratedTopologyNode(device,ref node);
                }
            });
        }

        /// <summary>
        /// Custom objects map their own Type through ConvertToNodeType, as network devices do.
        /// </summary>
        private void ConvertToIntegratedTopologyNode(CustomObject model, ref IntegratedTopologyNode node)
        {
            node.Identifier = model.Identifier;
            node.Name = model.Name;
            node.NodeType = TALTANORNode.ConvertToNodeType(model.Type);
            node.NodeStatus = TALTANORNode.ConvertToNodeStatus(model);
            node.Description = model.Description;
        }

        /// <summary>
        /// The id may name a custom object or one of its nodes. A node id is resolved through the
        /// first non-empty segment of its backslash-separated path, read as a custom-object key;
        /// for example, the path "\objA\part" gives "objA". Null is returned, with a log entry,
        /// when neither lookup resolves.
        /// </summary>
        private CustomObject GetCustomObject(Transaction session, Guid id)
        {
            Dao.CustomObject daoCustomObject = session.GetDao<Dao.CustomObject>();
            CustomObject customObject;

            customObject = daoCustomObject.Read(id);
            if (customObject != null)
            {
                return customObject;
            }

            Dao.CustomObjectNode daoCustomObjectNode = session.GetDao<Dao.CustomObjectNode>();
            CustomObjectNode customObjectNode = daoCustomObjectNode.Read(id);
            if (customObjectNode == null)
            {
                Logger.DebugLogging(DLevel.ERROR,
                    string.Format("Not found custom object. GUID={0}", id));
                return null;
            }

            customObject = daoCustomObject.Read(
                customObjectNode.path.Split(new string[] { "\\" },
                StringSplitOptions.RemoveEmptyEntries)[0]);
            if (customObject == null)
            {
                Logger.DebugLogging(DLevel.ERROR,
                    string.Format("Not found custom object. Path={0}", customObjectNode.path));
                return null;
            }

            return customObject;
        }

        /// <summary>
        /// Maps a relation target to the id a topology node carries: a device port to its parent,
        /// and a custom object or node to the custom object's id. Unknown ports, unresolved custom
        /// objects and all other element types return the id unchanged.
        /// </summary>
        private Guid GetTopologyId(Transaction session, Guid id, ElementType type)
        {
            switch (type)
            {
                case ElementType.DevicePort:
                    {
                        Dao.DevicePort daoDevicePort = session.GetDao<Dao.DevicePort>();
                        DevicePort port = daoDevicePort.Read(id);
                        if (port == null)
                        {
                            Logger.DebugLogging(DLevel.ERROR,
                                string.Format("Not found device port. GUID={0}", id));
                        }
                        else
                        {
                            return port.ParentId;
                        }
                    }
                    break;

                case ElementType.CustomObject:
                    {
                        CustomObject customObject = GetCustomObject(session, id);
                        if (customObject != null)
                        {
                            return customObject.Identifier;
                        }
                    }
                    break;
            }

            return id;
        }

        /// <summary>
        /// Builds a link from the ids and names of two nodes with the given link type.
        /// </summary>
        private IntegratedTopologyLink ConvertToIntegratedTopologyLink(
            IntegratedTopologyNode source, IntegratedTopologyNode target,
            IntegratedTopologyLinkType type)
        {
            return new IntegratedTopologyLink
            {
                SourceId = source.Identifier,
                SourceName = source.Name,
                TargetId = target.Identifier,
                TargetName = target.Name,
                TopologyLinkType = type
            };
        }
    }
}
