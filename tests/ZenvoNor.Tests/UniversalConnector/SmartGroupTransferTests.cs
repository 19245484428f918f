using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    public class SmartGroupTransferTests
    {
        private static string Describe(SmartGroupCondition condition)
        {
            return condition.JoinType + " " + condition.TargetType + " " + condition.FormulaType + " " + condition.FormulaValue
                + "(" + string.Join(", ", (condition.ConditionList ?? new System.Collections.Generic.List<SmartGroupCondition>()).Select(Describe)) + ")";
        }

        // A smart group as the shell makes, exports, imports (its name changed in the file) and deletes it: the file
        // carries the condition tree, the imported group reads back with the same condition, and both are deleted.
        [Fact]
        public void ASmartGroupExportsImportsUnderAnotherNameAndBothAreDeleted()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var category = new ServerGroup { Name = "sgt-" + tag, Type = ServerGroupType.Category };
            string parent = "operations:\\" + category.Name, file = Path.Combine(Path.GetTempPath(), "sgt-" + tag + ".xml");
            string made = null, imported = null;
            Exception[] after = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(category);
                    client.CreateSmartGroupEx(parent + "\\sga-" + tag, "", "MachineName", "BeginWith", new[] { "h3" });
                    client.ExportSmartGroup(file, parent + "\\sga-" + tag);
                    File.WriteAllText(file, File.ReadAllText(file).Replace("sga-" + tag, "sgb-" + tag));
                    client.ImportSmartGroup(file, parent);
                    made = Describe(client.EnumerateSmartGroup(parent + "\\sga-" + tag).Single().Condition);
                    imported = Describe(client.EnumerateSmartGroup(parent + "\\sgb-" + tag).Single().Condition);
                    client.DeleteSmartGroupEx(parent + "\\sga-" + tag, false);
                    client.DeleteSmartGroupEx(parent + "\\sgb-" + tag, false);
                    after = new[] { "sga-", "sgb-" }.Select(name => Record.Exception(() => client.EnumerateSmartGroup(parent + "\\" + name + tag))).ToArray();
                });
            }
            finally
            {
                File.Delete(file);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (ServerGroup group in tx.GetDao<Dao.ServerGroup>().Enumerate().Where(g => g.Name == category.Name).ToList())
                    {
                        tx.GetDao<Dao.ServerGroup>().Delete(group);
                    }
                    tx.Commit();
                }
            }

            Assert.Contains("MachineName BeginsWith h3", made);
            Assert.Equal(made, imported);
            Assert.All(after, gone => Assert.Equal(global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, Assert.IsType<System.ServiceModel.FaultException<ArgumentException>>(gone).Detail.Message));
        }

        // 72.4: a smart group placed in a group lists the machines running under it that match (its place's condition had no
        // class, and every listing failed on 'InSGroupRec').
        [Fact]
        public void ASmartGroupInAGroupListsItsMatchingMachines()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var category = new ServerGroup { Name = "sgm-" + tag, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            var general = new ServerGroup { Name = "g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            var model = new ServerGroup { Name = "vm", Type = ServerGroupType.VM, ParentGroupId = general.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(model);
            Machine inside = new Machine { Name = "sgh1-" + tag, Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            Machine outside = new Machine { Name = "sgh2-" + tag, Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(inside);
                tx.GetDao<Dao.Machine>().Create(outside);
                var host = new ServerDefinition { HostName = inside.Name, OwnerGroupId = general.Identifier };
                tx.GetDao<Dao.ServerDefinition>().Create(host);
                tx.GetDao<Dao.Machine>().ToRunning(tx.GetDao<Dao.Machine>().Read(inside.Identifier), model, host);
                tx.Commit();
            }
            Guid[] members = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateSmartGroupEx("operations:\\" + category.Name + "\\sgs-" + tag, "", "MachineName", "BeginWith", new[] { "sgh" });
                    members = client.EnumerateMachineIdBySmartGroupPath(string.Empty, "operations:\\" + category.Name + "\\sgs-" + tag).ToArray();
                    client.DeleteSmartGroupEx("operations:\\" + category.Name + "\\sgs-" + tag, false);
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Delete(inside);
                    tx.GetDao<Dao.Machine>().Delete(outside);
                    tx.Commit();
                }
                ConnectorContractTests.DeleteGroupTree(category.Identifier);
            }
            Assert.Equal(new[] { inside.Identifier }, members);
        }

        // 72.4: a smart group the console places under a rack or under a VM manager (by its id) lists the matching machines
        // in the rack or managed by the manager (the rack's and the manager's place conditions had no class).
        [Fact]
        public void ASmartGroupUnderARackOrAManagerListsItsMatchingMachines()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var rack = new PhysicalGroup { Name = "sgr-" + tag, Type = PhysicalGroupType.Rack };
            var manager = new Manager { Type = ManagerType.VirtualCenter, HostName = "sgv-" + tag };
            Machine inRack = new Machine { Name = "sgr1-" + tag, Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            Machine managed = new Machine { Name = "sgr2-" + tag, Type = MachineType.VirtualMachine | MachineType.VMware, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            var groups = new System.Collections.Generic.List<PhysicalGroup>();
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var machines = tx.GetDao<Dao.Machine>();
                machines.Create(inRack);
                machines.Create(managed);
                tx.GetDao<Dao.PhysicalGroup>().Create(rack);
                machines.Connect(rack, new[] { inRack });
                tx.GetDao<Dao.Manager>().Create(manager);
                machines.Connect(manager, managed, managed.Name);
                tx.Commit();
            }
            var members = new System.Collections.Generic.List<string>();
            try
            {
                var parents = new[] { rack.Identifier, manager.Identifier };
                string[] names = parents.Select(parent => "sgs-" + parent.ToString("N").Substring(0, 6)).ToArray();
                ConnectorContractTests.WithAdmin(client =>
                {
                    for (int i = 0; i < parents.Length; i++)
                    {
                        var smartGroup = new PhysicalGroup { Name = names[i], Type = PhysicalGroupType.SmartGroup, ManagedStatus = ManagedStatus.Managed, NodeType = NodeType.SmartGroup, NodeCapability = NodeCapability.ModifySupported };
                        var condition = new SmartGroupCondition { JoinType = ConditionJoinType.And, ConditionList = new System.Collections.Generic.List<SmartGroupCondition> {
                            new SmartGroupCondition { JoinType = ConditionJoinType.None, TargetType = ConditionTargetType.MachineName, FormulaType = ConditionFormulaType.BeginWith, FormulaValue = "sgr" } } };
                        client.CreateSmartGroup(parents[i], smartGroup, condition);
                    }
                });
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    groups.AddRange(names.Select(name => tx.GetDao<Dao.PhysicalGroup>().Enumerate().Single(g => g.Name == name)));
                }
                ConnectorContractTests.WithAdmin(client => members.AddRange(groups.Select(g =>
                    string.Join(",", client.EnumerateMachineDetailBySmartGroupIdAndManagedStatus(g.Identifier, ManagedStatus.Managed).Select(detail => detail.Machine.Name)))));
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (PhysicalGroup g in groups)
                        tx.GetDao<Dao.PhysicalGroup>().Delete(g);
                    tx.GetDao<Dao.PhysicalGroup>().Delete(rack);
                    tx.GetDao<Dao.Manager>().Delete(manager);
                    tx.GetDao<Dao.Machine>().Delete(inRack);
                    tx.GetDao<Dao.Machine>().Delete(managed);
                    tx.Commit();
                }
            }
            Assert.Equal(new[] { inRack.Name, managed.Name }, members);
        }

        // 95.50: a smart group's machines of a type are counted as they are listed (the count was asked of the physical
        // groups' table with the machines' condition).
        [Fact]
        public void ASmartGroupsMachinesOfATypeAreCountedAsTheyAreListed()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var rack = new PhysicalGroup { Name = "sgc-" + tag, Type = PhysicalGroupType.Rack };
            Machine[] inRack = { new Machine { Name = "sgc1-" + tag }, new Machine { Name = "sgc2-" + tag } };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (Machine machine in inRack)
                {
                    machine.Type = MachineType.Unitary;
                    machine.ManagedStatus = ManagedStatus.Managed;
                    machine.Uuid = Guid.NewGuid();
                    tx.GetDao<Dao.Machine>().Create(machine);
                }
                tx.GetDao<Dao.PhysicalGroup>().Create(rack);
                tx.GetDao<Dao.Machine>().Connect(rack, inRack);
                tx.Commit();
            }
            PhysicalGroup smart = null;
            int listed = -1, counted = -1;
            try
            {
                var smartGroup = new PhysicalGroup { Name = "sgs-" + tag, Type = PhysicalGroupType.SmartGroup, ManagedStatus = ManagedStatus.Managed, NodeType = NodeType.SmartGroup, NodeCapability = NodeCapability.ModifySupported };
                var condition = new SmartGroupCondition { JoinType = ConditionJoinType.And, ConditionList = new System.Collections.Generic.List<SmartGroupCondition> {
                    new SmartGroupCondition { JoinType = ConditionJoinType.None, TargetType = ConditionTargetType.MachineName, FormulaType = ConditionFormulaType.BeginWith, FormulaValue = "sgc" } } };
                ConnectorContractTests.WithAdmin(client => client.CreateSmartGroup(rack.Identifier, smartGroup, condition));
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    smart = tx.GetDao<Dao.PhysicalGroup>().Enumerate().Single(g => g.Name == smartGroup.Name);
                }
                ConnectorContractTests.WithAdmin(client =>
                {
                    listed = client.EnumerateMachineDetailBySmartGroupIdAndMachineType(smart.Identifier, MachineType.Unitary).Length;
                    counted = client.GetSmartGroupMachineCountByMachineType(new[] { smart.Identifier }, MachineType.Unitary, null)[smart.Identifier];
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    if (smart != null)
                        tx.GetDao<Dao.PhysicalGroup>().Delete(smart);
                    tx.GetDao<Dao.PhysicalGroup>().Delete(rack);
                    foreach (Machine machine in inRack)
                        tx.GetDao<Dao.Machine>().Delete(machine);
                    tx.Commit();
                }
            }
            Assert.Equal(2, listed);
            Assert.Equal(listed, counted);
        }

        // 76.7: the Resource view's smart groups are found by their path, at the top and under a rack the console adds at
        // the Machine node (the paths start below the resource top, which the CMDB lacked), and the machine tree lists
        // that rack at its top.
        [Fact]
        public void AResourceViewSmartGroupIsShownExportedAndDeletedByItsPath()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), file = Path.Combine(Path.GetTempPath(), "sgp-" + tag + ".xml");
            var rack = new PhysicalGroup { Name = "sgk-" + tag, Type = PhysicalGroupType.Rack, ManagedStatus = ManagedStatus.Managed };
            string[] paths = { "resource:/sgp-" + tag, "resource:/" + rack.Name + "/sgq-" + tag };
            string[][] shown = null;
            string exported = null;
            Exception[] after = null;
            global::ZenvoNor.UniversalConnector.TALTANORNode[] top = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateResource(rack, Guid.Empty, Guid.Empty);
                    top = client.EnumerateTreeNode(NodeType.MachineGroupTop);
                    foreach (string path in paths)
                        client.CreateSmartGroupEx(path, "", "MachineName", "BeginWith", new[] { "sgp" });
                    shown = new[] { "resource:/", "resource:/" + rack.Name }.Select(parent => client.EnumerateSmartGroup(parent).Select(d => d.Group.Name).ToArray()).ToArray();
                    client.ExportSmartGroup(file, paths[1]);
                    exported = File.ReadAllText(file);
                    foreach (string path in paths)
                        client.DeleteSmartGroupEx(path, false);
                    after = paths.Select(path => Record.Exception(() => client.EnumerateSmartGroup(path))).ToArray();
                });
            }
            finally
            {
                File.Delete(file);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (PhysicalGroup g in tx.GetDao<Dao.PhysicalGroup>().Enumerate().Where(g => g.Name.EndsWith(tag)).ToList())
                        tx.GetDao<Dao.PhysicalGroup>().Delete(g);
                    tx.Commit();
                }
            }
            Assert.Contains(top, node => node.Name == rack.Name);
            Assert.Contains("sgp-" + tag, shown[0]);
            Assert.Equal(new[] { "sgq-" + tag }, shown[1]);
            Assert.Contains("<Name>sgq-" + tag + "</Name>", exported);
            Assert.All(after, gone => Assert.Equal(global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, Assert.IsType<System.ServiceModel.FaultException<ArgumentException>>(gone).Detail.Message));
        }
    }
}
