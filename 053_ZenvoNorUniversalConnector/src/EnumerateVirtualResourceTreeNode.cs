/*
 * Builds the virtual-resource tree: virtual managers are the roots, each manager's ESXi host
 * groups sit under it, machines sit under those groups, and a VMS management target machine lists
 * the machines of the manager it belongs to. GetTopModels supplies the roots, EnumerateUnderModel
 * supplies each model's children, and CreateTALTANORNode turns every model into a node with
 * summary, role and path data. DoPostProcessing then sums status, sorts and prunes the result.
 * DAOs are fetched from the session on first use and kept in fields, and the group-machine summary
 * dictionary is loaded once per instance. The ESXi double-registration check reads a flag that
 * manager expansion sets, so a machine's children depend on which manager was expanded before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// This class provide methods to EnumerateVirtualResourceTreeNode.
    /// </summary>
    internal class EnumerateVirtualResourceTreeNode : TALTANORNodeOperation
    {
        /// <summary>
        /// Describes whether this node scanning for ESXi.
        /// </summary>
        bool isScanningESXiNode = false;

        /// <summary>
        /// This node Authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Operators;
            }
        }

        /// <summary>
        /// Role check.
        /// </summary>
        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Get TargetResourceIdList from EnumerateVirtualResouceTree.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // Role scope is the single system target identifier, returned in a new list on each
            // read.
            get { return new List<Guid>() {RoleUtility.TARGET_SYSTEM_ID}; }
        }

        /// <summary>
        /// Gets AvailableRoleRelationList from EnumerateVirtualResourceTreeNode.
        /// </summary>
        private Dictionary<Guid, List<RoleRelation>> AvailableRoleRelationList
        {
            // Maps a machine identifier to its available role relations. Only GetTopModels fills
            // it, and only under role checking; both machine access checks receive it.
            get;
            set;
        }

        /// <summary>
        /// Stores GroupMachineSummary.
        /// </summary>
        private Dictionary<Guid, GroupMachineSummary> GroupMachineSummaryDic
        {
            // Stays null until the first manager or VMS machine node is built, then holds the
            // summaries loaded at that point for all later nodes.
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateVirtualResourceTreeNode class.
        /// </summary>
        public EnumerateVirtualResourceTreeNode()
        {
            // Only the role map is allocated here; the summary cache is left null because a null
            // value is what triggers its one-time load.
            AvailableRoleRelationList = new Dictionary<Guid, List<RoleRelation>>();
        }

        /// <summary>
        /// Get top models from DB.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <returns>Dcoument root list.</returns>
        protected override List<Object> GetTopModels(Transaction session)
        {
            // The DAO is created on first use and kept for later calls on this instance.
            if (this.ManagerDao == null)
            {
                ManagerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            }

            List<Object> topModel = new List<Object>();

            // Enumerate Manager
            foreach (Manager manager in this.ManagerDao.Enumerate())
            {
                // Render only Virtual Manager
                if (ManagerUtility.IsVirtualManager(manager))
                {
                    // Only managers that ManagerUtility reports as virtual become roots; every
                    // other manager is dropped here.
                    topModel.Add(manager);
                }
            }

            // Enumerate machine and determine right
            if (IsRoleCheck)
            {
                // this node is always display
                List<Guid> topNodeList = new List<Guid>();

                // extract Host, VMServer machine .
                foreach (Machine machine in this.MachineDao.Enumerate())
                {
                    // Flag tests on the machine type: a machine qualifies when its Host bit or its
                    // VMSManagementTarget bit is set, whatever other bits it carries. A machine
                    // with both bits is still added only once, because the second test is skipped
                    // once the first is true.
                    if (((int)machine.Type & (int)MachineType.Host) == (int)MachineType.Host ||
                        ((int)machine.Type & (int)MachineType.VMSManagementTarget) == (int)MachineType.VMSManagementTarget)
                    {
                        topNodeList.Add(machine.Identifier);
                    }
                }
                // Callculatte role
                foreach (Guid identifier in topNodeList)
                {
                    // Role relations are computed once per qualifying machine. Dictionary.Add
                    // throws ArgumentException for a key already present, so each identifier can
                    // be added only once on an instance.
                    AvailableRoleRelationList.Add(identifier, RoleUtility.GetAvailableRoleRelationList(
                        session, identifier, ElementType.Machine, UsersRoleRelationList));
                }
                // The root list is the same with or without role checking; the role branch only
                // fills AvailableRoleRelationList.
                return topModel;
            }
            return topModel;
        }

        /// <summary>
        /// Create TALTANORNode using model.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <param name="model">Model object.</param>
        /// <param name="parentNode">Parent TALTANORNode.</param>
        /// <returns>TALTANORNode.</returns>
        protected override TALTANORNode CreateTALTANORNode(Transaction session, Object model, TALTANORNode parentNode)
        {
            // Starts blank; a model that matches no branch, or a VMS machine whose manager is not
            // found, comes back as this blank node.
            TALTANORNode node = new TALTANORNode();

            if (model is Manager)
            {
                if (this.GroupMachineSummaryDao == null)
                {
                    GroupMachineSummaryDao = session.GetDao<ConfigurationManagement.Dao.BatchCollector>();
                }
                if (GroupMachineSummaryDic == null)
                {
                    // Loaded once and shared by later manager and VMS machine nodes, so those
                    // nodes see the summary data as it was when the first of them was built.
                    GroupMachineSummaryDic = this.GroupMachineSummaryDao.EnumerateGroupMachineSummary();
                }

                Manager manager = model as Manager;
                // The summary passed to the node covers just this one manager's identifier, looked
                // up in the cached dictionary.
                GroupMachineSummary gms = this.GroupMachineSummaryDao.CollectGroupMachineSummary(new List<Guid>() { manager.Identifier }, GroupMachineSummaryDic);

                TALTANORNode.CreateVirtualManagerNode(node, manager, parentNode, gms);
                if (IsRoleCheck)
                {
                    // Under role checking, access is decided from the parent node and the user's
                    // role relations; otherwise the node is marked role-effective and
                    // role-takeover.
                    RoleUtility.CheckAccessAuthorityToTreeResource(
                        session, this.RoleDao, node, parentNode, UsersRoleRelationList);
                }
                else
                {
                    node.IsRoleEffective = node.IsRoleTakeOver = true;
                }
                // Manager nodes always get a full path under the "virtual:" prefix, without the
                // CanAccess test that other node kinds pass through.
                node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "virtual:");
            }
            else if (model is Machine)
            {
                Machine machine = model as Machine;

                // ESXi and VMS are in the same tree.
                if ((machine.Type & MachineType.VMSManagementTarget) != MachineType.VMSManagementTarget)
                {
                    // A machine without the VMSManagementTarget bit, such as an ESXi host, becomes
                    // a plain machine node.
                    TALTANORNode.CreateMachineNode(node, machine, parentNode, "virtual:");

                    if (IsRoleCheck)
                    {
                        RoleUtility.CheckAccessAuthorityToMachineTreeResource(session, MachineDao, ManagerDao, GroupDao, PhysicalDao, RoleDao, node, parentNode, UsersRoleRelationList, AvailableRoleRelationList);
                    }
                    else
                    {
                        node.IsRoleEffective = node.IsRoleTakeOver = true;
                    }
                    // The full path is set only on accessible nodes; DoPostProcessing may still
                    // keep an inaccessible node that has children.
                    if (CanAccess(node))
                    {
                        //----Set FullPath
                        node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "virtual:");
                    }
                }
                else
                {
                    //----Find manager for Machine by VMS
                    if (ManagerDao == null)
                    {
                        ManagerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                    }
                    // The VMS machine's manager is looked up to obtain its summary; when none is
                    // found, the blank node from the start of this method is returned.
                    Manager manager = ManagerDao.Find(machine);
                    if (manager == null)
                    {
                        //----The node are deleted.
                        return node;
                    }

                    //---Set Summaries
                    if (this.GroupMachineSummaryDao == null)
                    {
                        GroupMachineSummaryDao = session.GetDao<ConfigurationManagement.Dao.BatchCollector>();
                    }
                    if (GroupMachineSummaryDic == null)
                    {
                        GroupMachineSummaryDic = this.GroupMachineSummaryDao.EnumerateGroupMachineSummary();
                    }
                    // The VMS machine node carries its manager's summary, collected the same way
                    // as for a manager node.
                    GroupMachineSummary gms = this.GroupMachineSummaryDao.CollectGroupMachineSummary(new List<Guid>() { manager.Identifier }, GroupMachineSummaryDic);

                    //----Create VMS Machine.
                    TALTANORNode.CreateVMSMachineNode(node, machine, manager, parentNode, gms, "virtual:");

                    if (IsRoleCheck)
                    {
                        RoleUtility.CheckAccessAuthorityToMachineTreeResource(session, MachineDao, ManagerDao, GroupDao, PhysicalDao, RoleDao, node, parentNode, UsersRoleRelationList, AvailableRoleRelationList);
                    }
                    else
                    {
                        node.IsRoleEffective = node.IsRoleTakeOver = true;
                    }
                    if (CanAccess(node))
                    {
                        //----Set FullPath
                        node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "virtual:");
                    }
                }
            }
            else if (model is PhysicalGroup)
            {
                PhysicalGroup physicalGroup = model as PhysicalGroup;

                TALTANORNode.CreatePhysicalGroupNode(node, physicalGroup, parentNode, null);

                if (IsRoleCheck)
                {
                    RoleUtility.CheckAccessAuthorityToTreeResource(session, RoleDao, node, parentNode, UsersRoleRelationList);
                }
                else
                {
                    node.IsRoleEffective = node.IsRoleTakeOver = true;
                }
                if (CanAccess(node))
                {
                    //----Set FullPath
                    node.FullPath = TALTANORNode.GetTALTANORNodeFullPath(parentNode, node.Name, "virtual:");
                }
            }
            else
            {
                // Unrecognised model types yield a fresh blank node.
                node = new TALTANORNode();
            }
            return node;
        }

        /// <summary>
        /// Enumerate under model.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <param name="model">Model object.</param>
        /// <returns>Dcoument leaf list.</returns>
        protected override List<Object> EnumerateUnderModel(Transaction session, Object model)
        {
            // An empty list is returned for any model type not handled below.
            List<Object> modelsUnder = new List<Object>();

            if (model is Manager)
            {
                Manager manager = model as Manager;
                // Non-virtual managers get no children.
                if (!ManagerUtility.IsVirtualManager(manager))
                {
                    return modelsUnder;
                }
                // set fslag describing if this node Machine Or PhysicalNode may be double registered as VMS
                if (manager.Type == ManagerType.ESXi)
                {
                    // Records whether the manager being expanded is ESXi.
                    // IsDoubleRegistrationForESXi reads this value later, when machines under that
                    // manager's groups are expanded.
                    isScanningESXiNode = true;
                }
                else
                {
                    isScanningESXiNode = false;
                }

                if (this.PhysicalDao == null)
                {
                    PhysicalDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                }

                // Of the manager's physical groups, only those of type ESXiHostGroup are kept.
                foreach (PhysicalGroup group in this.PhysicalDao.Enumerate(manager))
                {
                    //only display ESXiHostGroup
                    if (group.Type == PhysicalGroupType.ESXiHostGroup)
                    {
                        modelsUnder.Add(group);
                    }
                }
            }
            else if (model is PhysicalGroup)
            {
                PhysicalGroup group = model as PhysicalGroup;

                if (this.MachineDao == null)
                {
                    MachineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                }

                // Every machine in the group is added, without filtering by type.
                foreach (Machine machine in this.MachineDao.Enumerate(group))
                {
                    modelsUnder.Add(machine);
                }
            }
            else if (model is Machine)
            {
                Machine machine = model as Machine;

                // If Machine is VMS, enumerate VMSs under the Machine.
                if ((machine.Type & MachineType.VMSManagementTarget) != MachineType.VMSManagementTarget)
                {
                    // Machines without the VMSManagementTarget bit are leaves.
                    return modelsUnder;
                }
                if (this.MachineDao == null)
                {
                    MachineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                }

                // Enumeration VMS.
                if (this.ManagerDao == null)
                {
                    ManagerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                }

                // A VMS machine's children are the machines of the manager it belongs to; with no
                // manager there are no children.
                Manager manager = this.ManagerDao.Find(machine);
                if (manager == null)
                {
                    return modelsUnder;
                }

                // Check ESXi Host is chlid of vCenter(or VMS)?
                if (IsDoubleRegistrationForESXi(session, machine))
                {
                    // While an ESXi manager is being scanned, a machine found in more than one
                    // ESXi host group is not expanded.
                    return modelsUnder;
                }

                //  Enumerate VMS or vCenter.
                foreach (Machine childMachine in this.MachineDao.Enumerate(manager))
                {
                    modelsUnder.Add(childMachine);
                }
            }
            return modelsUnder;
        }

        /// <summary>
        /// Do post processing.
        /// </summary>
        /// <param name="nodeList">Node list.</param>
        protected override void DoPostProcessing(List<TALTANORNode> nodeList)
        {
            // Summaries are summed before sorting and pruning, so the totals still include nodes
            // that are removed afterwards.
            SumNodeSummaryInfo(nodeList);
            TALTANORNode.SortTALTANORNode(nodeList);

            foreach (TALTANORNode managerTALTANORNode in nodeList)
            {
                // The second level is pruned first: a child node is removed when it is
                // inaccessible and has no children. An accessible child with no children stays,
                // and so does an inaccessible child with machines under it.
                managerTALTANORNode.ChildNodes.RemoveAll((dc) =>
                {
                    return (!CanAccess(dc) && !(dc.ChildNodes.Count > 0));
                });
            }

            // The root pass runs after the child pass, so a manager left with no children and no
            // access of its own is removed. For example, a manager whose only group was pruned
            // above goes too, unless CanAccess accepts the manager itself.
            nodeList.RemoveAll((vc) =>
            {
                return (vc.ChildNodes.Count <= 0 && !CanAccess(vc));
            });

            TALTANORNode.CalculateSummaryInRole(nodeList);
            // Role summaries and full paths are recalculated on the tree as it stands after
            // pruning.
            TALTANORNode.GenerateNodeFullPath(nodeList);
        }

        /// <summary>
        /// To determine whether ESXi is double registration.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <param name="vmsMachine">TALTANORNode machine.</param>
        /// <returns>True if the current node is a double registration.</returns>
        private bool IsDoubleRegistrationForESXi(Transaction session, Machine vmsMachine)
        {
            //----No machine
            if (vmsMachine == null)
            {
                return false;
            }

            // If this node may be double registered.
            if (!isScanningESXiNode)
            {
                // Only machines reached while an ESXi manager is being scanned can count as double
                // registered.
                return false;
            }

            if (this.PhysicalDao == null)
            {
                PhysicalDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            }

            // Counts the ESXi host groups that contain this machine. A count of 2 or more returns
            // true, while a count of 1 returns false and the machine is expanded normally.
            List<PhysicalGroup> list = new List<PhysicalGroup>(PhysicalDao.Enumerate(vmsMachine, PhysicalGroupType.ESXiHostGroup));
            if (list != null && list.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sum GroupMachine Summary.
        /// </summary>
        /// <param name="nodeList">Node list.</param>
        private void SumNodeSummaryInfo(List<TALTANORNode> nodeList)
        {
            // The walk goes three levels down: root node, then group-level child, then
            // machine-level grandchild.
            foreach (TALTANORNode managerTALTANORNode in nodeList)
            {
                foreach (TALTANORNode ESXiorPGSSCNode in managerTALTANORNode.ChildNodes)
                {
                    // Summary Summary of its childNode.
                    foreach (TALTANORNode machineTALTANORNode in ESXiorPGSSCNode.ChildNodes)
                    {
                        // GroupMachineSummary
                        TALTANORNode.SumGroupMachineSummary(managerTALTANORNode.GroupMachineSummary, machineTALTANORNode.NodeStatus);
                        // For each machine, the root summary adds the machine's status, while the
                        // group summary adds both the machine's own summary and its status.
                        TALTANORNode.SumGroupMachineSummary(ESXiorPGSSCNode.GroupMachineSummary, machineTALTANORNode.GroupMachineSummary);

                        // NodeStatus
                        TALTANORNode.SumGroupMachineSummary(ESXiorPGSSCNode.GroupMachineSummary, machineTALTANORNode.NodeStatus);
                    }

                    // The group's status is derived from its summary only after every machine
                    // under it has been added.
                    ESXiorPGSSCNode.NodeStatus = TALTANORNode.ConvertToNodeStatus(ESXiorPGSSCNode.GroupMachineSummary);
                }
            }
        }
    }
}
