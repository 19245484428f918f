/*
 * Converts the connector's machine and node classifications into IntegratedTopologyNodeType values
 * for placing items in an integrated topology. One static overload reads bit flags on a
 * MachineType. The other maps each NodeType value through a switch. Neither holds state or needs
 * setup, so they can be called in any order.
 */
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ZenvoNor.Ovf;

namespace ZenvoNor.UniversalConnector 
{
    /// <summary>
    /// トポロジーユーティリティクラス
    /// </summary>
    public class TopologyUtility
    {
        /// <summary>
        /// マシンタイプをトポロジーノードタイプに変換します
        /// </summary>
        /// <param name="type">MachineType</param>
        /// <returns>トポロジーノードタイプ</returns>
        public static IntegratedTopologyNodeType GetTopologyNodeType(MachineType type)
        {
            // MachineType is tested as bit flags, and each check needs every bit of its flag set.
            // The switch test runs first, so a value carrying both the IOWarpSwitch and
            // PowerDevice bits yields Switch, not Appliance.
            if ((type & MachineType.IOWarpSwitch) == MachineType.IOWarpSwitch) return IntegratedTopologyNodeType.Switch;
            if ((type & MachineType.PowerDevice) == MachineType.PowerDevice) return IntegratedTopologyNodeType.Appliance;
            // Any value with neither flag, including combinations of other flags, falls through to
            // Server.
            return IntegratedTopologyNodeType.Server;
        }

        /// <summary>
        /// NodeTypeをトポロジーノードタイプに変換します
        /// </summary>
        /// <param name="type">NodeType</param>
        /// <returns>トポロジーノードタイプ</returns>
        public static IntegratedTopologyNodeType GetTopologyNodeType(NodeType type)
        {
            // Maps many NodeType values onto fewer topology types. Each case matches one exact
            // value rather than testing bits.
            switch (type)
            {
                // this version's group nodes (the group tree's), placed by the console's hierarchy
                case NodeType.CategoryGroup:
                    return IntegratedTopologyNodeType.Category;
                case NodeType.OperationGroup:
                    return IntegratedTopologyNodeType.OperationGroup;
                case NodeType.VMModelGroup:
                case NodeType.VMSModelGroup:
                case NodeType.PhysicalModelGroup:
                    return IntegratedTopologyNodeType.Model;
                // this version's physical machines, which the group walk starts from (FindAllMachineNode)
                case NodeType.Unitary:
                case NodeType.Blade:
                case NodeType.Partition:
                    return IntegratedTopologyNodeType.Machine;

                case NodeType.BladeServer:
                    return IntegratedTopologyNodeType.Blade;

                case NodeType.PsmGeneric:
                case NodeType.PsmIA64:
                case NodeType.PsmXeon:
                    return IntegratedTopologyNodeType.Cluster;

                // LanSwitch keeps its own topology type, while SanSwitch just below joins the
                // generic Switch group.
                case NodeType.LanSwitch:
                    return IntegratedTopologyNodeType.LanSwitch;

                case NodeType.SanSwitch:
                    return IntegratedTopologyNodeType.Switch;

                // Only PowerSource becomes Pdu; PduDevice further down becomes Appliance instead.
                case NodeType.PowerSource:
                    return IntegratedTopologyNodeType.Pdu;

                case NodeType.VirtualMachineServer:
                    return IntegratedTopologyNodeType.Vlet;

                case NodeType.VirtualMachineHostingServer:
                    return IntegratedTopologyNodeType.VletManager;

                case NodeType.LogicalPartitionServer:
                    return IntegratedTopologyNodeType.Lpar;

                // Unknown has a case here, so it becomes Server; only values with no case at all
                // reach Other.
                case NodeType.Unknown:
                case NodeType.PhysicalServer:
                case NodeType.RackServer:
                case NodeType.TowerServer:
                case NodeType.ManagementServer:
                case NodeType.ApplianceServer:
                    return IntegratedTopologyNodeType.Server;

                // Power hardware here becomes Appliance, the same result the MachineType overload
                // gives for the PowerDevice flag.
                case NodeType.PowerUnit:
                case NodeType.UpsDevice:
                case NodeType.PowerController:
                case NodeType.PduDevice:
                    return IntegratedTopologyNodeType.Appliance;

                case NodeType.L2Switch:
                case NodeType.L3Switch:
                case NodeType.FcSwitch:
                case NodeType.IscsiSwitch:
                case NodeType.BladeSwitch:
                // IOWarpSwitch maps to Switch, agreeing with the flag test in the MachineType
                // overload.
                case NodeType.IOWarpSwitch:
                case NodeType.FabricSwitch:
                case NodeType.CoreSwitch:
                case NodeType.EdgeSwitch:
                case NodeType.StackSwitch:
                case NodeType.ManagedSwitch:
                case NodeType.VirtualSwitch:
                case NodeType.DistributedSwitch:
                case NodeType.LoadBalancer:
                case NodeType.Firewall:
                case NodeType.Router:
                case NodeType.OpenFlowSwitch:
                case NodeType.InfinibandSwitch:
                case NodeType.EthernetSwitch:
                case NodeType.ConvergedSwitch:
                case NodeType.PassThroughModule:
                    return IntegratedTopologyNodeType.Switch;

                // LogicalPartitionHostingServer pairs with LogicalPartitionServer, which maps to
                // Lpar above, just as the VirtualMachine hosting and guest types pair as
                // VletManager and Vlet.
                case NodeType.LogicalPartitionHostingServer:
                    return IntegratedTopologyNodeType.LparManager;

                case NodeType.Hca:
                    return IntegratedTopologyNodeType.HBA;

                case NodeType.Nic:
                    return IntegratedTopologyNodeType.NIC;

                case NodeType.StorageArray:
                    return IntegratedTopologyNodeType.Storage;

                case NodeType.StoragePool:
                    return IntegratedTopologyNodeType.Pool;

                case NodeType.Disk:
                    return IntegratedTopologyNodeType.Disk;

                case NodeType.Rack:
                    return IntegratedTopologyNodeType.Rack;

                // Catches every NodeType value without a case above, so the method returns Other
                // rather than throwing for an unmapped type.
                default:
                    return IntegratedTopologyNodeType.Other;
            }
        }
    }
}
