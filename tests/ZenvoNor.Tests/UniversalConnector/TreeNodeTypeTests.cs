using Xunit;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// The group tree's nodes as 053 makes them for the console (061 picks each node's resource by its node type:
    /// CategoryGroup, OperationGroup, OrganizationGroup; any other type is left out of the tree).
    /// </summary>
    public class TreeNodeTypeTests
    {
        [Theory]
        [InlineData(ServerGroupType.Category, ServerGroupSubType.None, NodeType.CategoryGroup)]
        [InlineData(ServerGroupType.General, ServerGroupSubType.None, NodeType.OperationGroup)]
        [InlineData(ServerGroupType.Category, ServerGroupSubType.Organization, NodeType.OrganizationGroup)]
        public void GroupNodeTakesTheNodeTypeOfItsGroup(ServerGroupType type, ServerGroupSubType subType, NodeType expected)
        {
            TALTANORNode node = new TALTANORNode();
            TALTANORNode.CreateServerGroupNode(node, new ServerGroup { Name = "g", Type = type, SubType = subType }, null);
            Assert.Equal(expected, node.NodeType);
        }

        // 61.8: the Resource tree's nodes of this version's physical groups and machines (they were Unknown, which the
        // console leaves out: a resource group, a rack's machine).
        [Theory]
        [InlineData(PhysicalGroupType.UserSetting, NodeType.UserGroup)]
        [InlineData(PhysicalGroupType.Rack, NodeType.RackGroup)]
        [InlineData(MachineType.Unitary, NodeType.Unitary)]
        [InlineData(MachineType.Blade, NodeType.Blade)]
        // 70.1: this version's network devices and custom objects (a switch, a load balancer and a firewall were Unknown,
        // a custom switch another version's ChatsBoard)
        [InlineData(NetworkDeviceType.GeneralSwitch, NodeType.GeneralSwitch)]
        [InlineData(NetworkDeviceType.LoadBalancer, NodeType.LoadBalancer)]
        [InlineData(NetworkDeviceType.Firewall, NodeType.Firewall)]
        [InlineData(IntegratedTopologyNodeType.CustomSwitch, NodeType.CustomPhysicalSwitch)]
        [InlineData(IntegratedTopologyNodeType.Switch, NodeType.CustomPhysicalSwitch)]
        public void ResourceNodesTakeThisVersionsTypes(object type, NodeType expected)
        {
            Assert.Equal(expected, TALTANORNode.ConvertToNodeType(type));
        }
    }
}
