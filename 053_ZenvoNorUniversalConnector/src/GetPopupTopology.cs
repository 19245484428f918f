/*
 * Builds the popup summary (name, status and node type) for one topology node, identified by a
 * Guid and a node kind. InvokeImpl opens a CMDB transaction and picks the DAO that matches the
 * node kind, then reads the record. For group kinds it first asks the batch collector for an
 * aggregated summary and converts that into a status; other kinds convert the record directly.
 * Each record that is found goes through GetPopupData, which refuses nodes flagged as
 * delete-pending. CheckApiAuthority lets administrator accounts through, and other users only if
 * one of their roles carries the API connection flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Web;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using BatchCollector = ZenvoNor.Model.BatchCollector;
using CustomObject = ZenvoNor.Model.CustomObject;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using EventHistory = ZenvoNor.Model.EventHistory;
using Machine = ZenvoNor.Model.Machine;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Role = ZenvoNor.Model.Role;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using StoragePool = ZenvoNor.Model.StoragePool;
using UserAccount = ZenvoNor.Model.UserAccount;

namespace ZenvoNor.UniversalConnector {
    internal class GetPopupTopology : OperationContract<PopupTopology> {
        /// <summary>
        /// Passed as the count argument to EnumerateByTargetId in GetErrorReason; only the first
        /// returned event is read in any case.
        /// </summary>
        private const int EVENT_COUNT = 1;

        /// <summary>
        /// Set only by the constructor and read by InvokeImpl to find the record.
        /// </summary>
        private Guid NodeId;
        /// <summary>
        /// Selects which DAO InvokeImpl uses; a kind with no matching case throws
        /// NotSupportedException.
        /// </summary>
        private IntegratedTopologyNodeType TopologyNodeType;

        protected override Boolean CheckRolePermission { get { return true; } }
        protected override UserAccountType Authority { get { return UserAccountType.User; } }

        /// <summary>
        /// SystemAdministrator and Administrators accounts return at once without a database
        /// lookup; any other account needs a role lookup in its own transaction.
        /// </summary>
        protected override void CheckApiAuthority() {
            UserAccount user = UserManagement.GetLogOnUser();

            if ((user.Authority == UserAccountType.SystemAdministrator) || (user.Authority == UserAccountType.Administrators)) {
                return;
            }

            // The transaction is disposed before the exception below is thrown, so a refused user
            // never leaves it open.
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.Role dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Role>();
                List<Role> roles = new List<Role>(dao.Enumerate(user));

                // Bitwise flag test, so a role whose RoleType combines ApiConnectionRole with
                // other flags still passes; one matching role among many is enough.
                if (roles.Exists((role) => { return (role.RoleType & RoleType.ApiConnectionRole) == RoleType.ApiConnectionRole; })) {
                    return;
                }
            }

            // Reached only when the user is neither an administrator nor holds an API connection
            // role; the message names the user and the topology display operation.
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionUserNotAuthority, user.Name, Resource.DisplayTopologyInformation));
        }

        public GetPopupTopology(Guid nodeId, IntegratedTopologyNodeType nodeType) {
            this.NodeId = nodeId;
            this.TopologyNodeType = nodeType;
        }

        /// <summary>
        /// Returns null when the record for NodeId does not exist. Throws NotSupportedException for
        /// kinds not listed, and ExecuteException when a found node is delete-pending.
        /// </summary>
        protected override PopupTopology InvokeImpl() {
            PopupTopology popupTopology = null;

            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                // ServerGroup, PerformanceGroup and CategoryView all read from the ServerGroup
                // DAO, and their type comes from the group's own Type and SubType rather than from
                // the requested kind.
                switch (this.TopologyNodeType) {
                    case IntegratedTopologyNodeType.ServerGroup:                
                    case IntegratedTopologyNodeType.PerformanceGroup:
                    case IntegratedTopologyNodeType.CategoryView:
                        {
                            ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                            var g = dao.Read(this.NodeId);

                            // Group status is taken from the collector's summary of the group, not
                            // from the group record itself.
                            if (g != null) {
                                ZenvoNor.ConfigurationManagement.Dao.BatchCollector collector = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                                var summary = collector.CollectSummaryServerGroup(g);
                               
                                popupTopology = this.GetPopupData(g.Name, 
                                    TALTANORNode.ConvertToNodeStatus(summary), 
                                    TALTANORNode.ConvertToNodeType(g.Type, g.SubType));
                            }

                            break;
                        }
                    case IntegratedTopologyNodeType.PhysicalGroup:
                        {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                            var physicalGroup = dao.Read(this.NodeId);

                            // Only LogicGroup physical groups produce a popup; a physical group of
                            // any other type leaves the result null, just as a missing record
                            // does.
                            if ((physicalGroup != null) && (physicalGroup.Type == PhysicalGroupType.LogicGroup)) {
                                ZenvoNor.ConfigurationManagement.Dao.BatchCollector collector = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                                var summary = collector.CollectSummaryPhysicalGroup(physicalGroup);

                                popupTopology = this.GetPopupData(physicalGroup.Name, 
                                    TALTANORNode.ConvertToNodeStatus(summary), 
                                    TALTANORNode.ConvertToNodeType(physicalGroup.Type));
                            }
                            break;
                        }
                        
                    case IntegratedTopologyNodeType.PhysicalServer:
                    case IntegratedTopologyNodeType.VirtualMachine:
                    case IntegratedTopologyNodeType.VirtualServer:
                        {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            var machine = dao.Read(this.NodeId);

                            if (machine != null) {
                                popupTopology = this.GetPopupData(machine.Name,
                                    TALTANORNode.ConvertToNodeStatus(machine),
                                    TALTANORNode.ConvertToNodeType(machine.Type, machine.MachineSubType));
                            }
                            break;
                        }
           
                    // Disk volumes, disk arrays and storage pools pass a fixed NodeType instead of
                    // converting one from the record.
                    case IntegratedTopologyNodeType.DiskVolume: {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                            var m = dao.Read(this.NodeId);

                            if (m != null) {
                                popupTopology = this.GetPopupData(m.Name, 
                                    TALTANORNode.ConvertToNodeStatus(m), 
                                    NodeType.DiskVolume);
                            }
                            break;
                    }

                    case IntegratedTopologyNodeType.DiskArray: {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                            var m = dao.Read(this.NodeId);
                            if (m != null) {
                                popupTopology = this.GetPopupData(m.Name, 
                                    TALTANORNode.ConvertToNodeStatus(m), 
                                    NodeType.DiskArray);
                            }
                            break;
                        }

                       
                    case IntegratedTopologyNodeType.StoragePool:
                        {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                            var m = dao.Read(this.NodeId);

                            if (m != null) {
                                // Storage pools may have no name, so PoolId is shown instead when
                                // Name is null or empty.
                                var name = string.IsNullOrEmpty(m.Name) ? m.PoolId : m.Name;
                                popupTopology = this.GetPopupData(name, 
                                    TALTANORNode.ConvertToNodeStatus(m), 
                                    NodeType.StoragePool);
                            }
                            break;
                        }

                    // These kinds are all stored as custom objects, and the popup type is
                    // converted from the object's own Type.
                    case IntegratedTopologyNodeType.ConfigurationItem:
                    case IntegratedTopologyNodeType.IpAddress:
                    case IntegratedTopologyNodeType.LoadBalancer:
                    case IntegratedTopologyNodeType.NasAddress:
                    case IntegratedTopologyNodeType.SecurityFilter:
                    case IntegratedTopologyNodeType.IscsiAddress:
                    case IntegratedTopologyNodeType.VlanAssigned: {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
                            var cmdbCi = dao.Read(this.NodeId);

                            if (cmdbCi != null) {
                                popupTopology = this.GetPopupData(cmdbCi.Name,
                                    TALTANORNode.ConvertToNodeStatus(cmdbCi),
                                    TALTANORNode.ConvertToNodeType(cmdbCi.Type));
                            }

                            break;
                        }

                    case IntegratedTopologyNodeType.NetworkDevice: {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                            var n = dao.Read(this.NodeId);

                            if (n != null) {
                                popupTopology = this.GetPopupData(n.Name,
                                    TALTANORNode.ConvertToNodeStatus(n),
                                    TALTANORNode.ConvertToNodeType(n.Type));
                            }

                            break;
                    }


                    // Unlisted kinds fail here, inside the transaction's using block, so the
                    // transaction is still disposed.
                    default:
                        throw new NotSupportedException();
                }
            }

            // Stays null when the requested record was not found or the physical group was not a
            // LogicGroup.
            return popupTopology;
        }

        /// <summary>
        /// Shared final step for every case in InvokeImpl: it logs the values at debug level, then
        /// refuses delete-pending nodes before building the result.
        /// </summary>
        private PopupTopology GetPopupData(string name, NodeStatus nodeStatus, NodeType nodeType) {
            Logger.DebugLogging(DLevel.TEMP, string.Format(" name={0}, status={1}, type={2}", name, nodeStatus, nodeType));

            // NodeStatus is tested as a flag set, so a status that combines DeletePending with
            // other bits still throws rather than returning data.
            if ((nodeStatus & NodeStatus.DeletePending) == NodeStatus.DeletePending) {
                throw new ExecuteException(string.Format(this.Culture, Resource.ExecuteExceptionTopologyPopupDeletePending));
            }

            // The fourth constructor argument is always passed as null here.
            return new PopupTopology(name, nodeStatus, nodeType, null);
        }

        /// <summary>
        /// Uses its own transaction, separate from InvokeImpl's. It asks for up to EVENT_COUNT
        /// events for the target and returns the first event's Message, or null when there are
        /// none.
        /// </summary>
        private string GetErrorReason(Guid nodeId) {
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                var evHistory = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>();
                var events = new List<EventHistory>(evHistory.EnumerateByTargetId(nodeId, EVENT_COUNT));
                
                // The list is checked for emptiness before events[0] is read, so a node with no
                // event history yields null rather than an exception.
                if (events.Count > 0)
                    return events[0].Message;
            }

            return null;
        }
    }
}
