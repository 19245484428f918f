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
    }
}
