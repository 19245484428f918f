using System;
using System.Linq;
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

        // 70.2: a general group's and its category's topology hold the group, its model and the machine running in the
        // model (the group tree listed a general group's machines, which run in its models, and named no model's node).
        [Fact]
        public void AGroupsTopologyHoldsItsModelAndMachines()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string n = Guid.NewGuid().ToString("N").Substring(0, 6);
            var category = new global::ZenvoNor.Model.ServerGroup { Name = "tpc-" + n, Type = ServerGroupType.Category };
            var general = new global::ZenvoNor.Model.ServerGroup { Name = "tpg-" + n, Type = ServerGroupType.General };
            var model = new global::ZenvoNor.Model.ServerGroup { Name = "tpm-" + n, Type = ServerGroupType.Physical };
            var machine = new global::ZenvoNor.Model.Machine { Name = "tph-" + n, Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var groups = tx.GetDao<Dao.ServerGroup>();
                groups.Create(category);
                general.ParentGroupId = category.Identifier;
                groups.Create(general);
                model.ParentGroupId = general.Identifier;
                groups.Create(model);
                var machines = tx.GetDao<Dao.Machine>();
                machines.Create(machine);
                var host = new global::ZenvoNor.Model.ServerDefinition { HostName = machine.Name, OwnerGroupId = general.Identifier };
                tx.GetDao<Dao.ServerDefinition>().Create(host);
                machines.ToRunning(machines.Read(machine.Identifier), model, host);
                tx.Commit();
            }
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    foreach (var top in new[] { category, general })
                    {
                        var names = new System.Collections.Generic.List<string>();
                        Action<System.Collections.Generic.IEnumerable<global::ZenvoNor.UniversalConnector.IntegratedTopologyNode>> walk = null;
                        walk = list => { foreach (var node in list) { names.Add((int)node.TopologyNodeType + ":" + node.Name); walk(node.ChildNodes ?? new System.Collections.Generic.List<global::ZenvoNor.UniversalConnector.IntegratedTopologyNode>()); } };
                        walk(client.GetIntegratedTopology(top.Identifier, IntegratedTopologyNodeType.OperationGroup).TopologyNodes);
                        Assert.True(names.Contains((int)IntegratedTopologyNodeType.OperationGroup + ":" + general.Name) && names.Contains((int)IntegratedTopologyNodeType.Model + ":" + model.Name)
                            && names.Contains((int)IntegratedTopologyNodeType.Machine + ":" + machine.Name), string.Join(",", names));
                    }
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Delete(machine);
                    tx.Commit();
                }
                ConnectorContractTests.DeleteGroupTree(category.Identifier);
            }
        }
    }
}
