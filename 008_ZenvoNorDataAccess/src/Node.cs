/*
 * Builds the node lists for the fault tree from the configuration database, in three views: server
 * groups, physical resources and virtualization managers. Each public entry point runs its work
 * through TryInvoke, opens its own transaction from Cmdb.Default and reads through DAOs taken from
 * that transaction. Every item is a TreeNodeItem that holds its parent's identifier, with
 * Guid.Empty for top items. GetChildItem picks a branch by the parent node's kind and, when asked,
 * recurses to flatten whole subtrees. Status counts are rolled up into group and manager nodes
 * with SumGroupMachineSummary and SetConnectionStatusToTreeNode. EnumerateTreeNodeAll sorts its
 * flat result by name before returning it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
using BatchCollectorDao = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// 障害ツリーの操作に関するデータアクセスクラスです。
    /// </summary>
    public class Node : DataAccessBase<ZenvoNor.Model.PhysicalGroup, PhysicalGroupCollection>
    {
        #region TALANT010対応：2011.03.31.ADD START
        #region Empty Collection
        // 変数
        private static ModifyCommand modifyCommand1;
        private static ModifyCommand modifyCommand2;
        private static ModifyCommand modifyCommand3;

        #endregion
        #endregion


        /// <summary>
        /// 監視グループに所属するノードの一覧を返却する
        /// </summary>
        /// <returns>指定ノードの子ノード配列</returns>
        public static TreeNodeItem[] EnumeratePhysicalGroupTop()
        {
            // The delegate's list is returned through TryInvoke and cast with "as", so any result
            // that is not a TreeNodeItem[] reaches the caller as null rather than raising a cast
            // error.
            return TryInvoke(delegate()
            {
                // TopItem
                List<TreeNodeItem> items = new List<TreeNodeItem>();

                // The using block disposes the transaction before the array is built. Every DAO
                // and read below must happen inside it.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    PhysicalGroupDao dao = transaction.GetDao<PhysicalGroupDao>();
                    BatchCollectorDao bcDao = transaction.GetDao<BatchCollectorDao>();

                    // 監視グループの上からの最初のノードを取得
                    IEnumerable<Model.PhysicalGroup> machineGroupTops = EnumerateMachineGroupTop(transaction);

                    // EnumerateMachineGroupTop has already replaced the MachineGroupTop root with
                    // its direct child groups. Those children therefore come first here, followed
                    // by the remaining top groups.
                    foreach (Model.PhysicalGroup machineGroupTop in machineGroupTops)
                    {
                        // Guid.Empty as the first argument marks the item as a top-level node with
                        // no parent. Its summary comes from the batch collector for this physical
                        // group.
                        items.Add(
                            new TreeNodeItem(Guid.Empty, machineGroupTop.Name, machineGroupTop.Identifier, machineGroupTop.Description, machineGroupTop.Type, bcDao.CollectSummaryPhysicalGroup(machineGroupTop))
                            );
                    }
                }

                return items.ToArray();
            }) as TreeNodeItem[];
        }
        /// <summary>
        /// サーバグループに所属するノードの一覧を返却する
        /// </summary>
        /// <returns>指定ノードの子ノード配列</returns>
        public static TreeNodeItem[] EnumerateGroupTop()
        {
            return TryInvoke(delegate()
            {
                // TopItem
                List<TreeNodeItem> items = new List<TreeNodeItem>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // A server group node is built with the overload that also takes SubType, so
                    // its GroupType is the field GetChildItem later checks to route it to the
                    // server-group branch.
                    ServerGroupDao sgDao = transaction.GetDao<ServerGroupDao>();
                    // TALANT043対応：2011.08.01.MODIFY START
                    BatchCollectorDao bcDao = transaction.GetDao<BatchCollectorDao>();
                    // Only top server groups are returned here. Their subgroups and machines are
                    // fetched later, one level at a time, through EnumerateChildItem.
                    foreach (ZenvoNor.Model.ServerGroup serverGroup in sgDao.EnumerateTop())
                    {
                        items.Add(
                            new TreeNodeItem(Guid.Empty, serverGroup.Name, serverGroup.Identifier, serverGroup.Description, serverGroup.Type, serverGroup.SubType, bcDao.CollectSummaryServerGroup(serverGroup))
                            );
                    }
                    // TALANT043対応：2011.08.01.MODIFY START
                }

                return items.ToArray();
            }) as TreeNodeItem[];
        }

        #region 2013.11 仮想基盤対応
        /// <summary>
        /// 仮想化グループに所属するノードの一覧を返却する
        /// </summary>
        /// <returns>指定ノードの子ノード配列</returns>
        public static TreeNodeItem[] EnumerateVirtualTop()
        {
            return TryInvoke(delegate()
            {
                // TopItem
                List<TreeNodeItem> items = new List<TreeNodeItem>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    PhysicalGroupDao physicalGroupDao = transaction.GetDao<PhysicalGroupDao>();
                    BatchCollectorDao batchCollectorDao = transaction.GetDao<BatchCollectorDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();

                    // Every manager is read, but only the virtualization manager types listed
                    // below produce a node. Any type without a case label falls out of the switch
                    // and is skipped, just like the three types listed as explicit no-ops.
                    foreach (ZenvoNor.Model.Manager manager in managerDao.Enumerate())
                    {
                        switch (manager.Type)//仮想化基盤のマネージャのみを取得
                        {
                            case ManagerType.XenServerManager:
                            case ManagerType.VMwareManager:
                            case ManagerType.TenantManager:
                            case ManagerType.KvmManager:
                            case ManagerType.HyperVManager:
                            case ManagerType.ScvmmManager:
                                // This summary is the one the manager's node is built with. The
                                // physical group summaries below are added onto it.
                                GroupMachineSummary sumGroupSummary = batchCollectorDao.CollectSummaryManager(manager);

                                TreeNodeItem item = new TreeNodeItem(Guid.Empty, manager.HostName, manager.Identifier, manager.Description, manager.Type, sumGroupSummary);
                                // In this method any connection status other than CampusManager
                                // marks the manager itself as Error. The per-machine check further
                                // down also treats CanNotSpecified and the Unknown case as
                                // exceptions.
                                if (manager.ConnectionStatus != ConnectionStatus.CampusManager)
                                {
                                    item.MachineStatus = SummaryStatus.Error;
                                }

                                // Only physical groups attached to this manager are visited. Each
                                // group's collected counts are summed into the manager's summary,
                                // so a manager with two groups holding 3 and 4 Normal machines
                                // gains 7 Normal.
                                foreach (Model.PhysicalGroup physicalGroup in physicalGroupDao.Enumerate(manager))//仮想化基盤管理対象物理グループ一覧のみを取得
                                {
                                    SumGroupMachineSummary(sumGroupSummary, batchCollectorDao.CollectSummaryPhysicalGroup(physicalGroup));

                                    // For each machine in the group, a machine that is itself a
                                    // manager host can add to the Error count when its own
                                    // manager's connection is judged faulty.
                                    foreach (Model.Machine machine in machineDao.Enumerate(physicalGroup))//仮想マシンのみを取得
                                    {
                                        Model.Manager vmsManager = null;
                                        // Find returns null for a machine that hosts no manager,
                                        // and such machines add nothing here.
                                        if ((vmsManager = managerDao.Find(machine)) != null)
                                        {
                                            // Statuses CampusManager and CanNotSpecified never
                                            // count as errors. This mirrors the first test in
                                            // SetConnectionStatusToTreeNode.
                                            if (vmsManager.ConnectionStatus != ConnectionStatus.CampusManager
                                                && vmsManager.ConnectionStatus != ConnectionStatus.CanNotSpecified)
                                            {
                                                // An Unknown connection is ignored only when the
                                                // machine's EventPolicyStatus is not Campus. With
                                                // Campus policy, an Unknown connection still counts
                                                // as an error.
                                                if (machine.EventPolicyStatus != EventPolicyStatus.Campus
                                                    && vmsManager.ConnectionStatus == ConnectionStatus.Unknown)
                                                {
                                                    //継続運用が未運用で、接続状態が「不明」の仮想マシンは何もしない。
                                                }
                                                else
                                                {
                                                    // A machine already in Error is presumably counted
                                                    // among the collected Error totals, so the counter
                                                    // is raised only when its SummaryStatus is not
                                                    // Error. This avoids counting it twice.
                                                    if (machine.SummaryStatus != SummaryStatus.Error)
                                                    {
                                                        item.GroupMachineSummary.Error++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The manager node is added only after all its groups have been
                                // summed, so the returned item carries the final totals.
                                items.Add(item);
                                break;
                            // These manager types are skipped without producing a node.
                            case ManagerType.PxeManager:
                            case ManagerType.NETAppManager:
                            case ManagerType.IPStarManager:
                                break;
                        }
                    }
                }

                return items.ToArray();
            }) as TreeNodeItem[];
        }
        #endregion

        /// <summary>
        /// 親ツリーノードのGuid、名称、ユーザ定義の機種名と親ツリーノードの値を返却する。
        /// </summary>
        /// <param name="session">取得を行うトランザクションセッション</param>
        /// <param name="targetIdentifier">対象デバイスの識別子</param>
        /// <returns></returns>
        private static TreeNodeItem GetTargetNodeinformation(Transaction session, Guid targetIdentifier)
        {
            // The batch collector DAO is taken outside the try blocks because each of the lookup
            // kinds below uses it to build the node's summary.
            BatchCollectorDao bcDao = session.GetDao<BatchCollectorDao>();

            // The identifier is tried as a manager, then a server group, then a physical group,
            // then a machine. The first non-null read wins, and its node has parent Guid.Empty.
            // Each lookup sits in its own try, so an exception in one kind moves on to the next
            // instead of ending the search.
            try
            {
                ManagerDao managerDao = session.GetDao<ManagerDao>();
                Model.Manager manager = managerDao.Read(targetIdentifier);

                if (manager != null)
                {
                    // A manager is shown under its HostName rather than a separate name, with the
                    // summary collected for that manager.
                    TreeNodeItem node = new TreeNodeItem(Guid.Empty, manager.HostName, manager.Identifier, manager.Description, manager.Type, bcDao.CollectSummaryManager(manager));

                    MachineDao machineDao = session.GetDao<MachineDao>();
                    // The machine the manager is installed on is read so
                    // SetConnectionStatusToTreeNode can apply its Unknown-connection rule. A null
                    // parent is passed, so only the node's own status can change.
                    Model.Machine machine = machineDao.Read(manager.InstalledMachineId);

                    //マネージャのステータス設定（機密対応により追加）
                    SetConnectionStatusToTreeNode(manager, machine, node, null);

                    return node;
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }

            try
            {
                ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();
                Model.ServerGroup serverGroup = sgDao.Read(targetIdentifier);

                if (serverGroup != null)
                {
                    // Server groups use the constructor overload with SubType, which lets
                    // GetChildItem route them to the server-group branch.
                    TreeNodeItem node = new TreeNodeItem(Guid.Empty, serverGroup.Name, serverGroup.Identifier, serverGroup.Description, serverGroup.Type, serverGroup.SubType, bcDao.CollectSummaryServerGroup(serverGroup));

                    return node;
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }

            try
            {
                PhysicalGroupDao pgDao = session.GetDao<PhysicalGroupDao>();
                Model.PhysicalGroup pg = pgDao.Read(targetIdentifier);

                if (pg != null)
                {
                    // Physical groups get the overload without SubType. GetChildItem routes them
                    // by their PhysicalGroupType.
                    TreeNodeItem node = new TreeNodeItem(Guid.Empty, pg.Name, pg.Identifier, pg.Description, pg.Type, bcDao.CollectSummaryPhysicalGroup(pg));

                    return node;
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }

            try
            {
                MachineDao mDao = session.GetDao<MachineDao>();
                // The flag is turned off before reading the machine, as the group and machine
                // branches of GetChildItem also do with their machine DAO.
                mDao.ExtendedParameterFlag = false;
                Model.Machine m = mDao.Read(targetIdentifier);

                if (m != null)
                {
                    // A machine node carries its own SummaryStatus instead of a collected group
                    // summary.
                    TreeNodeItem node = new TreeNodeItem(Guid.Empty, m.Name, m.Identifier, m.Description, m.Type, m.MachineSubType, m.SummaryStatus);

                    return node;
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }

            // Null means the identifier matched none of the four kinds. EnumerateChildItem turns
            // this into an ArgumentException.
            return null;
        }

        /// <summary>
        /// 指定された親ノードの子ノードを返却する
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <returns>指定ノードの子ノード配列</returns>
        public static TreeNodeItem[] EnumerateChildItem(Guid parentNodeIdentifier)
        {
            // Returns one level of children only, because GetChildItem is called with
            // isSearchChild false.
            return TryInvoke(delegate()
            {
                // Guid.Empty is reserved as the parent marker of top items, so it cannot name a
                // real parent and is rejected before any transaction is opened.
                if (parentNodeIdentifier == Guid.Empty)
                {
                    throw new ArgumentException("parentNode.Guid must not be Guid.Empty", "parentNodeIdentifier");
                }

                // 子供
                List<TreeNodeItem> items = new List<TreeNodeItem>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // 親ノードを障害ツリーで表示する用にTreeNodeItemで作成する
                    TreeNodeItem parentNode = GetTargetNodeinformation(transaction, parentNodeIdentifier);
                    // An identifier that matches no manager, server group, physical group or
                    // machine is reported as an ArgumentException rather than as an empty array.
                    if (parentNode == null)
                    {
                        throw new ArgumentException("parentNode.Guid not found", "parentNodeIdentifier");
                    }
                    // With isSearchChild false, no branch of GetChildItem recurses. Under a
                    // manager, only its machine groups are returned, without their machines.
                    List<TreeNodeItem> resultChildItems = GetChildItem(transaction, parentNode, false);

                    foreach (TreeNodeItem child in resultChildItems)
                    {
                        items.Add(child);
                    }
                }

                return items.ToArray();
            }) as TreeNodeItem[];
        }

        /// <summary>
        /// 指定された親ノードの子ノードをリスト型で返却する
        /// </summary>
        /// <param name="session">実施対象のセッション</param>
        /// <param name="parentNode">親ノード</param>
        /// <returns>指定ノードの子ノード配列</returns>
        private static List<TreeNodeItem> GetChildItem(Transaction session, TreeNodeItem parentNode, bool isSearchChild)
        {
            // Both checks throw before any DAO is used. The recursive calls always pass a freshly
            // built child whose Guid is a stored identifier.
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }
            if (parentNode.Guid == Guid.Empty)
            {
                throw new ArgumentException("parentNode.Guid must not be Guid.Empty", "parentNode");
            }

            // 子供
            List<TreeNodeItem> items = new List<TreeNodeItem>();

            // The node kind is decided by which type property is set, tested in the order physical
            // group, server group, machine, then virtualization manager. The first match returns,
            // and a node matching none yields an empty list.
            BatchCollectorDao bcDao = session.GetDao<BatchCollectorDao>();

            // Physical groups are read again by identifier. A group that has vanished since the
            // parent node was built gives an empty list.
            if (parentNode.PhysicalGroupType != PhysicalGroupType.Unset)
            {
                PhysicalGroupDao pgDao = session.GetDao<PhysicalGroupDao>();
                MachineDao mDao = session.GetDao<MachineDao>();
                ManagerDao manDao = session.GetDao<ManagerDao>();
                // Machines here are enumerated with the flag off, as in the other machine reads of
                // this method.
                mDao.ExtendedParameterFlag = false;

                Model.PhysicalGroup pg = pgDao.Read(parentNode.Guid);
                if (pg == null)
                {
                    return new List<TreeNodeItem>();
                }

                // In a machine group, each member machine becomes a child. Machines that host a
                // manager also take that manager's collected summary and connection status.
                if (pg.Type.Equals(PhysicalGroupType.MachineGroup))
                {
                    // 機器監視グループの場合はマシンを子供としてIdentifierをチェック
                    //　所属するマシンを子ノードとして取得
                    foreach (Model.Machine member in mDao.Enumerate(pg))
                    {
                        // Every child built in this method takes parentNode.Guid as its parent,
                        // which keeps the flat list able to rebuild the tree.
                        TreeNodeItem child = new TreeNodeItem(parentNode.Guid, member.Name, member.Identifier, member.Description, member.Type, member.MachineSubType, member.SummaryStatus);
                        Model.Manager manager = null;
                        if ((manager = manDao.Find(member)) != null)
                        {
                            // This replaces the machine's own summary with its manager's collected
                            // summary, so a host machine displays the counts of what its manager
                            // manages.
                            child.GroupMachineSummary = bcDao.CollectSummaryManager(manager);
                            // Passing parentNode lets a faulty connection raise the group's Error
                            // count once, which updates the parent node the caller already holds.
                            SetConnectionStatusToTreeNode(manager, member, child, parentNode);
                        }
                        items.Add(child);

                        // 子ノードを再帰的に検索する
                        if (isSearchChild)
                        {
                            // The recursion passes false, so a host machine's managed machines are
                            // expanded one level through the machine branch and go no deeper.
                            List<TreeNodeItem> childList = GetChildItem(session, child, false);
                            foreach (TreeNodeItem childItem in childList)
                            {
                                items.Add(childItem);
                            }
                        }
                    }
                }
                else if (pg.Type.Equals(PhysicalGroupType.LanConnectGroup) || pg.Type.Equals(PhysicalGroupType.WANConnectGroup))
                {
                    //　LAN/WAN接続監視グループの場合は次のLAN/WAN接続監視グループ、及びサーバグループが子ノードとなり得るのでチェックする
                    foreach (Model.PhysicalGroup member in pgDao.Enumerate(pg, Dependency.Direct))
                    {
                        // A nested connect group node is again a physical group node, so the
                        // recursive call below comes back into this same branch or the
                        // machine-group branch.
                        TreeNodeItem child = new TreeNodeItem(parentNode.Guid, member.Name, member.Identifier, member.Description, member.Type, bcDao.CollectSummaryPhysicalGroup(member));
                        items.Add(child);

                        if (isSearchChild)
                        {
                            // The recursion passes true, so the whole subtree beneath a connect
                            // group is flattened. Each child is followed immediately by its
                            // descendants.
                            List<TreeNodeItem> childList = GetChildItem(session, child, true);
                            foreach (TreeNodeItem childItem in childList)
                            {
                                items.Add(childItem);
                            }
                        }
                    }

                    //　LAN/WAN接続監視グループの場合はサーバグループ以外が子ノードとなり得ないので
                    //　直下にぶら下がる「未管理」のマシンも返却するようにする.
                    foreach (Model.Machine member in mDao.Enumerate(pg))
                    {
                        // Machines attached directly to a connect group are named by
                        // GetMachineName, which prefers UnitName over Name. No manager lookup or
                        // status roll-up is done for them.
                        items.Add(new TreeNodeItem(parentNode.Guid, GetMachineName(member), member.Identifier, member.Description, member.Type, member.MachineSubType, member.SummaryStatus));
                    }
                }
                return items;
            }

            // Server group children are subgroups first, then running machines, then pool
            // machines. All three come from the same re-read group.
            if (parentNode.GroupType != ServerGroupType.Unset)
            {
                ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();
                MachineDao mDao = session.GetDao<MachineDao>();
                mDao.ExtendedParameterFlag = false;

                Model.ServerGroup sg = sgDao.Read(parentNode.Guid);
                if (sg == null)
                {
                    return new List<TreeNodeItem>();
                }

                // TALANT043対応：2011.08.01.MODIFY START
                // 子サーバグループを子ノードとして取得
                foreach (ZenvoNor.Model.ServerGroup member in sgDao.Enumerate(sg))
                {
                    // Subgroups use the SubType overload so that the recursive call below routes
                    // them back into this branch.
                    TreeNodeItem child = new TreeNodeItem(parentNode.Guid, member.Name, member.Identifier, member.Description, member.Type, member.SubType, bcDao.CollectSummaryServerGroup(member));
                    items.Add(child);

                    if (isSearchChild)
                    {
                        // Recursing with true flattens nested server groups to any depth. The
                        // output still lists each subgroup right before its own contents.
                        List<TreeNodeItem> childList = GetChildItem(session, child, true);
                        foreach (TreeNodeItem childItem in childList)
                        {
                            items.Add(childItem);
                        }
                    }
                }
                // TALANT043対応：2011.08.01.MODIFY END

                foreach (Model.Machine member in mDao.EnumerateRunning(sg))
                {
                    // Running machines and pool machines are appended as plain leaf nodes with
                    // their own SummaryStatus. A machine present in both enumerations would appear
                    // twice.
                    items.Add(new TreeNodeItem(parentNode.Guid, member.Name, member.Identifier, member.Description, member.Type, member.MachineSubType, member.SummaryStatus));
                }

                foreach (Model.Machine member in mDao.EnumeratePool(sg))
                {
                    items.Add(new TreeNodeItem(parentNode.Guid, member.Name, member.Identifier, member.Description, member.Type, member.MachineSubType, member.SummaryStatus));
                }

                return items;
            }

            // A machine's children are the machines managed by the manager installed on it. With
            // no such manager, the machine is a leaf and the list is empty.
            if (parentNode.MachineType != MachineType.Unset)
            {
                MachineDao mDao = session.GetDao<MachineDao>();
                mDao.ExtendedParameterFlag = false;
                ManagerDao manDao = session.GetDao<ManagerDao>();

                Model.Machine machine = mDao.Read(parentNode.Guid);
                if (machine == null)
                {
                    return new List<TreeNodeItem>();
                }

                Model.Manager manager = manDao.Find(machine);
                if (manager == null)
                {
                    return new List<TreeNodeItem>();
                }

                foreach (Model.Machine subMachine in mDao.Enumerate(manager))
                {
                    // These sub-machines are leaves here. This branch never recurses, whatever
                    // isSearchChild says.
                    TreeNodeItem child = new TreeNodeItem(parentNode.Guid, subMachine.Name, subMachine.Identifier, subMachine.Description, subMachine.Type, subMachine.MachineSubType, subMachine.SummaryStatus);
                    items.Add(child);
                }

                return items;
            }

            // The same six virtualization manager types as in EnumerateVirtualTop and
            // EnumerateTreeNodeAll are expanded. Other manager types fall through to the empty
            // list at the end.
            if (parentNode.ManagerType == ManagerType.XenServerManager
                || parentNode.ManagerType == ManagerType.VMwareManager
                || parentNode.ManagerType == ManagerType.TenantManager
                || parentNode.ManagerType == ManagerType.KvmManager
                || parentNode.ManagerType == ManagerType.HyperVManager
                || parentNode.ManagerType == ManagerType.ScvmmManager)
            {
                // マネージャ配下は物理グループのマシングループに絞られる
                // マネージャ配下の物理グループのマシンを更に子に展開

                ManagerDao mDao = session.GetDao<ManagerDao>();
                Model.Manager manager = mDao.Read(parentNode.Guid);
                if (manager == null)
                {
                    return new List<TreeNodeItem>();
                }

                PhysicalGroupDao pgDao = session.GetDao<PhysicalGroupDao>();
                MachineDao mcDao = session.GetDao<MachineDao>();

                // Only the manager's machine groups become children. Physical groups of any other
                // type are passed over.
                foreach (Model.PhysicalGroup pg in pgDao.Enumerate(manager))
                {
                    if (pg.Type.Equals(PhysicalGroupType.MachineGroup))
                    {
                        // 機器監視グループの場合はマネージャ配下に同じ名称で展開
                        //Machineを子供に持たせてしまうと、Nodeのgetchild処理でエラーしてしまうので
                        //Machineとして子供に加えず、マネージャがMachineを持つようにする
                        TreeNodeItem child = new TreeNodeItem(parentNode.Guid, pg.Name, pg.Identifier, pg.Description, pg.Type, bcDao.CollectSummaryPhysicalGroup(pg));
                        // For one-level browsing, only the group node is returned. For a full
                        // expansion, the group's machines are added and their status is rolled up
                        // into the group's summary before the group node itself is added.
                        if (!isSearchChild)//表示しているツリーが仮想表示以外は子供を設定しない：仮想表示は全部子供をセットする
                        {
                            items.Add(child);
                        }
                        else
                        {
                            //障害中マネージャ要素取得（機密対応により追加）
                            GroupMachineSummary sumGroupSummaryManager = child.GroupMachineSummary;

                            // Under a TenantManager, each machine is built here directly with the
                            // group as its parent, so that managed machines can also be expanded
                            // beneath it.
                            if (parentNode.ManagerType == ManagerType.TenantManager)
                            {
                                //テナント管理サーバの場合はMachineを子供に持たせることができるようにする(administrate.aspに専用構成を作らず対応した)
                                foreach (Model.Machine machine in mcDao.Enumerate(pg))
                                {
                                    // The parent is pg.Identifier, not parentNode.Guid, because
                                    // these machines hang under the machine-group node built
                                    // above.
                                    TreeNodeItem node = new TreeNodeItem(pg.Identifier, machine.Name, machine.Identifier, machine.Description, machine.Type, machine.MachineSubType, machine.SummaryStatus);

                                    Model.Manager tenantmng = null;
                                    if ((tenantmng = mDao.Find(machine)) != null)
                                    {
                                        node.GroupMachineSummary = bcDao.CollectSummaryManager(tenantmng);
                                        // The group node is passed as parent, so a faulty
                                        // connection of this machine's manager also raises the
                                        // group node's Error count.
                                        SetConnectionStatusToTreeNode(tenantmng, machine, node, child); //マネージャのステータス設定（機密対応により追加）
                                    }

                                    items.Add(node);

                                    //障害中マシン要素取得（機密対応により追加）
                                    SumGroupMachineSummary(sumGroupSummaryManager, node.GroupMachineSummary);

                                    // Only machine-type physical groups containing this machine
                                    // are counted. The machine is expanded only when it belongs to
                                    // at most one of them; for example, a machine in two machine
                                    // groups gets no children here.
                                    List<Model.PhysicalGroup> pgl = new List<Model.PhysicalGroup>(pgDao.Enumerate(machine, PhysicalGroupType.MachineGroup));
                                    if (pgl == null || pgl.Count <= 1)//「テナント管理サーバ配下」が消去されたかどうかの判定に使用
                                    {
                                        // The node is a machine node, so this call takes the
                                        // machine branch and returns the machines managed by the
                                        // manager installed on it.
                                        List<TreeNodeItem> childList = GetChildItem(session, node, true);
                                        foreach (TreeNodeItem childItem in childList)
                                        {
                                            items.Add(childItem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For other managers, the machine-group branch lists the group's
                                // machines, plus each host machine's managed machines one level
                                // deeper.
                                List<TreeNodeItem> childList = GetChildItem(session, child, true);
                                foreach (TreeNodeItem childItem in childList)
                                {
                                    //障害中マシン要素取得（機密対応により追加）
                                    if ((childItem.MachineType & MachineType.Machine) == MachineType.Machine)
                                    {
                                        SumGroupMachineSummary(sumGroupSummaryManager, childItem.GroupMachineSummary);
                                    }

                                    items.Add(childItem);
                                }
                            }

                            // The group node receives the accumulated totals and is added after
                            // its descendants. Callers that need tree order therefore sort the
                            // list rather than rely on its sequence.
                            child.GroupMachineSummary = sumGroupSummaryManager;

                            items.Add(child);
                        }
                    }
                }

                return items;
            }

            return items;

        }

        /// <summary>
        /// 指定されたビュータイプのすべてのツリーを返却する
        /// </summary>
        /// <param name="viewType">ビュータイプ</param>
        /// <returns>すべてのツリー項目</returns>
        public static TreeNodeItem[] EnumerateTreeNodeAll(ViewType viewType)
        {
            // Builds the whole tree for one view as a flat list, with every node carrying its
            // parent's identifier. A viewType matching none of the three views gives an empty
            // array.
            return TryInvoke(delegate()
            {
                List<TreeNodeItem> items = new List<TreeNodeItem>();

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    BatchCollectorDao bcDao = session.GetDao<BatchCollectorDao>();

                    // In the virtual view, each virtualization manager is a top node and is
                    // expanded fully through GetChildItem with isSearchChild true.
                    if (viewType == ViewType.VirtualView)//仮想表示
                    {
                        ManagerDao mDao = session.GetDao<ManagerDao>();

                        foreach (Model.Manager manager in mDao.Enumerate())
                        {
                            switch (manager.Type)//仮想化基盤のマネージャのみを取得
                            {
                                case ManagerType.XenServerManager:
                                case ManagerType.VMwareManager:
                                case ManagerType.TenantManager:
                                case ManagerType.KvmManager:
                                case ManagerType.HyperVManager:
                                case ManagerType.ScvmmManager:
                                    // Unlike EnumerateVirtualTop, which uses HostName, the display
                                    // name here comes from Utility.GetNodeName.
                                    string managerName = Utility.GetNodeName(manager);
                                    TreeNodeItem managerNode = new TreeNodeItem(Guid.Empty, managerName, manager.Identifier, manager.Description, manager.Type, bcDao.CollectSummaryManager(manager));

                                    // No machine and no parent are given, so only the Campus and
                                    // CanNotSpecified tests apply. Any other connection status
                                    // marks the manager node Error.
                                    SetConnectionStatusToTreeNode(manager, null, managerNode, null);//障害中マネージャ要素取得（機密対応により追加）
                                    List<TreeNodeItem> taskList = GetChildItem(session, managerNode, true);
                                    foreach (TreeNodeItem item in taskList)
                                    {
                                        //障害中マシン要素取得（機密対応により追加）
                                        if ((item.MachineType & MachineType.Machine) == MachineType.Machine)
                                        {
                                            // Each descendant machine adds one to the counter
                                            // matching its MachineStatus. A manager with two
                                            // Normal machines and one Error machine beneath it
                                            // gains Normal 2 and Error 1.
                                            SumGroupMachineSummary(managerNode.GroupMachineSummary, item.MachineStatus);
                                        }

                                        items.Add(item);
                                    }

                                    // The manager node is added after its descendants. The sort at
                                    // the end puts the list in name order anyway.
                                    items.Add(managerNode);
                                    break;
                                case ManagerType.PxeManager:
                                case ManagerType.NETAppManager:
                                case ManagerType.IPStarManager:
                                    break;
                            }
                        }
                    }
                    else if (viewType == ViewType.ResourceView)//物理リソース表示
                    {
                        PhysicalGroupDao pgDao = session.GetDao<PhysicalGroupDao>();

                        //Machineグループに接続されていないマシン（どの監視マネージャにも接続できないマシン）を表示
                        foreach (Model.Machine machine in GetManagedMachineNotConnectPhysicalGroup())
                        {
                            items.Add(new TreeNodeItem(Guid.Empty, GetMachineName(machine), machine.Identifier, machine.Description, machine.Type, machine.MachineSubType, machine.SummaryStatus));
                        }

                        // 物理リソースを取得
                        foreach (Model.PhysicalGroup physicalGroup in EnumerateMachineGroupTop(session))
                        {
                            // Each top physical group becomes a parentless node, and its full
                            // subtree follows it in the list.
                            TreeNodeItem node = new TreeNodeItem(Guid.Empty, physicalGroup.Name, physicalGroup.Identifier, physicalGroup.Description, physicalGroup.Type, bcDao.CollectSummaryPhysicalGroup(physicalGroup));
                            items.Add(node);

                            List<TreeNodeItem> childList = GetChildItem(session, node, true/*子供を探すかどうか*/);
                            foreach (TreeNodeItem childItem in childList)
                            {
                                items.Add(childItem);
                            }
                        }
                    }
                    else if (viewType == ViewType.GroupView)//グループ表示
                    {
                        ServerGroupDao sgDao = session.GetDao<ServerGroupDao>();

                        // TALANT043対応：2011.08.01.MODIFY START

                        // サーバグループを取得
                        foreach (ZenvoNor.Model.ServerGroup serverGroup in sgDao.EnumerateTop())
                        {
                            // Each top server group becomes a parentless node, followed by its
                            // flattened subgroups and machines.
                            TreeNodeItem node = new TreeNodeItem(Guid.Empty, serverGroup.Name, serverGroup.Identifier, serverGroup.Description, serverGroup.Type, serverGroup.SubType, bcDao.CollectSummaryServerGroup(serverGroup));
                            items.Add(node);
                            // TALANT043対応：2011.08.01.MODIFY END

                            List<TreeNodeItem> childList = GetChildItem(session, node, true/*子供を探すかどうか*/);
                            foreach (TreeNodeItem childItem in childList)
                            {
                                items.Add(childItem);
                            }
                        }
                    }
                }

                if (viewType == ViewType.ResourceView)
                {
                    // The resource view uses a comparer that places ManagerGroup nodes ahead of
                    // all others. The other views sort purely by name. List.Sort is not stable, so
                    // items with equal names may change places.
                    items.Sort(new TreeNodeItemCompareInMachineTree());
                }
                else
                {
                    // TALANT043対応：2011.07.29.ADD START
                    items.Sort(new TreeNodeItemCompare());
                    // TALANT043対応：2011.07.29.ADD END
                }

                return items.ToArray();
            }) as TreeNodeItem[];
        }
        #region TALANT040対応：資産管理必須項目改善対応：2011.08.02.UPDATE START
        /// <summary>
        /// Adds each of the eight counters of the second summary onto the first, in place. A null
        /// on either side makes the call do nothing, with no exception.
        /// </summary>
        internal static void SumGroupMachineSummary(GroupMachineSummary sumGroupSummary, GroupMachineSummary addGroupSummary)
        {
            if (sumGroupSummary == null)
            {
                return;
            }
            if (addGroupSummary == null)
            {
                return;
            }

            sumGroupSummary.Discovered += addGroupSummary.Discovered;
            sumGroupSummary.Error += addGroupSummary.Error;
            sumGroupSummary.Execute += addGroupSummary.Execute;
            sumGroupSummary.Maintenance += addGroupSummary.Maintenance;
            sumGroupSummary.Normal += addGroupSummary.Normal;
            sumGroupSummary.Pool += addGroupSummary.Pool;
            sumGroupSummary.Unknown += addGroupSummary.Unknown;
            sumGroupSummary.Warning += addGroupSummary.Warning;
        }

        /// <summary>
        /// Adds one machine's status to the summary by raising exactly one counter. A status
        /// without a case label here changes nothing.
        /// </summary>
        internal static void SumGroupMachineSummary(GroupMachineSummary sumGroupSummary, SummaryStatus machineSummary)
        {
            if (sumGroupSummary == null)
            {
                return;
            }

            switch (machineSummary)
            {
                case SummaryStatus.Unknown:
                    sumGroupSummary.Unknown++;
                    break;
                case SummaryStatus.Normal:
                    sumGroupSummary.Normal++;
                    break;
                case SummaryStatus.Error:
                    sumGroupSummary.Error++;
                    break;
                case SummaryStatus.Warning:
                    sumGroupSummary.Warning++;
                    break;
                case SummaryStatus.Maintenance:
                    sumGroupSummary.Maintenance++;
                    break;
                case SummaryStatus.Execute:
                    sumGroupSummary.Execute++;
                    break;
                case SummaryStatus.Pool:
                    sumGroupSummary.Pool++;
                    break;
                case SummaryStatus.Discovered:
                    sumGroupSummary.Discovered++;
                    break;
            }
        }

        /// <summary>
        /// Marks a manager's node as Error when its connection is judged faulty. When a parent node
        /// is given, the parent's Error count is raised once, only if the node was not already
        /// Error. The manager must not be null, since its ConnectionStatus is read first.
        /// </summary>
        private static void SetConnectionStatusToTreeNode(Model.Manager manager, Model.Machine vmsMachine, TreeNodeItem managerNode, TreeNodeItem parentNode)
        {
            if (manager.ConnectionStatus == ConnectionStatus.CampusManager || manager.ConnectionStatus == ConnectionStatus.CanNotSpecified)
            {
                //継続運用中または接続状態が「認識不可」であれば何もしない
            }
            else
            {
                // The Unknown exemption applies only when a machine is supplied. With a null
                // vmsMachine, an Unknown connection is still marked as Error.
                if (vmsMachine != null && vmsMachine.EventPolicyStatus != EventPolicyStatus.Campus && manager.ConnectionStatus == ConnectionStatus.Unknown)
                {
                    //継続運用が未運用で、接続状態が「不明」の仮想マシンは何もしない
                }
                else
                {
                    if (parentNode != null)
                    {
                        // Checking the node's current status before incrementing keeps the
                        // parent's count from rising twice for the same node.
                        if (managerNode.MachineStatus != SummaryStatus.Error)
                        {
                            parentNode.GroupMachineSummary.Error++;
                        }
                    }
                    managerNode.MachineStatus = SummaryStatus.Error;
                }
            }
        }

        /// <summary>
        /// Returns the machines with ManagedStatus Supervise that belong to no LAN or WAN connect
        /// group. For example, supervised machines A, B and C, with only B in a LAN group, give A
        /// and C.
        /// </summary>
        internal static MachineCollection GetManagedMachineNotConnectPhysicalGroup()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                PhysicalGroupDao pgDao = session.GetDao<PhysicalGroupDao>();
                MachineDao mDao = session.GetDao<MachineDao>();
                mDao.ExtendedParameterFlag = false;

                List<Guid> phygroup_machine = new List<Guid>();

                // Machine identifiers from every LAN connect group and then every WAN connect
                // group are gathered into one list. The Contains check keeps each identifier once,
                // even when a machine sits in several groups.
                foreach (Model.PhysicalGroup machineGroup in pgDao.Enumerate(PhysicalGroupType.LanConnectGroup))
                {
                    foreach (Model.Machine machine1 in mDao.Enumerate(machineGroup))
                    {
                        if (!phygroup_machine.Contains(machine1.Identifier))
                        {
                            phygroup_machine.Add(machine1.Identifier);
                        }
                    }
                }

                foreach (Model.PhysicalGroup machineGroup in pgDao.Enumerate(PhysicalGroupType.WANConnectGroup))
                {
                    foreach (Model.Machine machine2 in mDao.Enumerate(machineGroup))
                    {
                        if (!phygroup_machine.Contains(machine2.Identifier))
                        {
                            phygroup_machine.Add(machine2.Identifier);
                        }
                    }
                }

                MachineCollection resultMachine = new MachineCollection();
                // All machines are scanned, and each is kept only if it is supervised and its
                // identifier was not gathered above.
                foreach (Model.Machine machine in mDao.Enumerate())
                {
                    //グループに接続されていない「監視マネージャに管理されているマシン」の検索
                    if(machine.ManagedStatus == ManagedStatus.Supervise && !phygroup_machine.Contains(machine.Identifier))
                    {
                        resultMachine.Add(machine);
                    }

                }

                return resultMachine;
            }
        }

        /// <summary>
        /// Returns the top physical groups, with the MachineGroupTop root replaced by its direct
        /// children placed at the front. For example, tops [A, Root, B] where Root has children [C,
        /// D] become [C, D, A, B]. Find takes only the first MachineGroupTop it meets.
        /// </summary>
        private static IEnumerable<Model.PhysicalGroup> EnumerateMachineGroupTop(Transaction session)
        {
            PhysicalGroupDao dao = session.GetDao<PhysicalGroupDao>();
            List<Model.PhysicalGroup> top = new List<Model.PhysicalGroup>(dao.EnumerateTop());

            // The resource top (MachineGroupTop) stands for its child groups beside the other top groups.
            Model.PhysicalGroup root = top.Find(g => g.NodeType == NodeType.MachineGroupTop);
            if (root != null)
            {
                top.Remove(root);
                top.InsertRange(0, dao.Enumerate(root, Dependency.Direct));
            }

            return top;
        }

        /// <summary>
        /// A null machine gives an empty string. A machine with a null or empty UnitName falls back
        /// to Name; for example, UnitName "" and Name "srv1" give "srv1".
        /// </summary>
        private static string GetMachineName(Model.Machine machine)
        {
            if (machine == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(machine.UnitName))
            {
                return machine.Name;
            }
            else
            {
                return machine.UnitName;
            }
        }
        #endregion

        /// <summary>
        /// ツリーノード用の名称比較クラス
        /// </summary>
        internal class TreeNodeItemCompare : IComparer<TreeNodeItem>
        {
            /// <summary>
            /// Compares names with string.CompareTo, which is culture-sensitive. A null x.Name
            /// throws NullReferenceException, while a null y.Name sorts before any non-null name.
            /// </summary>
            public int Compare(TreeNodeItem x, TreeNodeItem y)
            {
                return x.Name.CompareTo(y.Name);
            }
        }

        /// <summary>
        /// 物理リソースツリー用の名称比較クラス
        /// </summary>
        internal class TreeNodeItemCompareInMachineTree : IComparer<TreeNodeItem>
        {
            /// <summary>
            /// Orders ManagerGroup nodes before all others and by name within each part. For
            /// example, [B (ManagerGroup), A, C (ManagerGroup)] sorts to [B, C, A].
            /// </summary>
            public int Compare(TreeNodeItem x, TreeNodeItem y)
            {
                // When neither node is a ManagerGroup, plain name order decides.
                if (x.PhysicalGroupType != PhysicalGroupType.ManagerGroup && y.PhysicalGroupType != PhysicalGroupType.ManagerGroup)
                {
                    return x.Name.CompareTo(y.Name);
                }

                // 物理リソースツリーの場合、このグループ種別を先頭に並べる
                if (x.PhysicalGroupType == PhysicalGroupType.ManagerGroup && y.PhysicalGroupType != PhysicalGroupType.ManagerGroup)
                {
                    return -1;
                }

                if (x.PhysicalGroupType != PhysicalGroupType.ManagerGroup && y.PhysicalGroupType == PhysicalGroupType.ManagerGroup)
                {
                    return 1;
                }

                // Both nodes are ManagerGroup here, so they are ordered by name. Together with the
                // three tests above, every combination of the two types is handled.
                if (x.PhysicalGroupType == PhysicalGroupType.ManagerGroup && y.PhysicalGroupType == PhysicalGroupType.ManagerGroup)
                {
                    return x.Name.CompareTo(y.Name);
                }
                return x.Name.CompareTo(y.Name);//ここに到達することはないはず
            }
        }
    }
}
