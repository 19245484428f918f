using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // A group's topology and popup as the console asks for them (IntegratedTopologyNodeType.OperationGroup),
    // while 053's GetIntegratedTopology switches on another version's GROUP and GetPopupTopology on ServerGroup;
    // a general group answers its category's node (the tree's CategoryGroup/OperationGroup nodes are groups, which start
    // its walk, of the kinds the console places).
    public class IntegratedTopologyTests
    {
        [Fact]
        public void GroupTopologyAndPopupAnswerTheConsolesNodeType()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var group = new global::ZenvoNor.Model.ServerGroup { Name = "topology-test", Type = ServerGroupType.Category };
            var general = new global::ZenvoNor.Model.ServerGroup { Name = "topology-grp", Type = ServerGroupType.General };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerGroup>().Create(group);
                general.ParentGroupId = group.Identifier;
                tx.GetDao<Dao.ServerGroup>().Create(general);
                tx.Commit();
            }

            string popupName = null;
            int nodes = 0;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    Assert.NotNull(client.GetIntegratedTopology(group.Identifier, IntegratedTopologyNodeType.OperationGroup));
                    popupName = client.GetPopupTopology(group.Identifier, IntegratedTopologyNodeType.OperationGroup).Name;
                    nodes = client.GetIntegratedTopology(general.Identifier, IntegratedTopologyNodeType.OperationGroup).TopologyNodes.FindAll(n => n.TopologyNodeType == IntegratedTopologyNodeType.Category).Count;
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.ServerGroup>().Delete(general);
                    tx.GetDao<Dao.ServerGroup>().Delete(group);
                    tx.Commit();
                }
            }

            Assert.Equal("topology-test", popupName);
            Assert.True(nodes > 0);
        }
    }
}
