using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// A vCenter (as ssc add manager makes it) with a datacenter, a VM server running on a host of a general group's VM
    /// server model with an ESX manager on it, a running VM and a powered-off one, made through 007's DAO as the VM
    /// builders (036, 057) leave them; the connector's Virtual tree, VM server and host names read them.
    /// </summary>
    public class VirtualResourceTests : IClassFixture<VirtualResourceTests.VCenter>
    {
        public class VCenter : IDisposable
        {
            readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);
            public readonly M.ServerGroup Category = new M.ServerGroup { Type = ServerGroupType.Category };
            public readonly M.Manager Vc = new M.Manager { Type = ManagerType.VirtualCenter };
            public readonly M.Manager Esx = new M.Manager { Type = ManagerType.Esx };
            public readonly M.PhysicalGroup Datacenter = new M.PhysicalGroup { Type = PhysicalGroupType.Datacenter };
            public readonly M.Machine Vms = new M.Machine { Type = MachineType.VMServer, PowerStatus = PowerStatus.On };
            public readonly M.Machine Running = new M.Machine { Type = MachineType.VirtualMachine | MachineType.VMware, PowerStatus = PowerStatus.On };
            public readonly M.Machine Off = new M.Machine { Type = MachineType.VirtualMachine | MachineType.VMware, PowerStatus = PowerStatus.Off };

            public VCenter()
            {
                global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
                Category.Name = "vrc-" + n;
                Vc.HostName = "vrvc-" + n;
                Datacenter.Name = "vrdc-" + n;
                Vms.Name = Esx.HostName = "vrs-" + n;
                Running.Name = "vrv1-" + n;
                Off.Name = "vrv2-" + n;
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(Category);
                var general = new M.ServerGroup { Name = "g", Type = ServerGroupType.General, ParentGroupId = Category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
                var vsm = new M.ServerGroup { Name = "vsm", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier };
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(vsm);
                var vm = new M.ServerGroup { Name = "vm", Type = ServerGroupType.VM, ParentGroupId = general.Identifier };
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(vm);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    var machines = tx.GetDao<Dao.Machine>();
                    tx.GetDao<Dao.Manager>().Create(Vc);
                    tx.GetDao<Dao.PhysicalGroup>().Create(Datacenter);
                    tx.GetDao<Dao.PhysicalGroup>().Connect(Vc, new[] { Datacenter });
                    foreach (M.Machine m in new[] { Vms, Running, Off })
                    {
                        m.ManagedStatus = ManagedStatus.Managed;
                        m.Uuid = Guid.NewGuid();
                        machines.Create(m);
                    }
                    machines.Connect(Datacenter, new[] { Vms });
                    Esx.InstalledMachineId = Vms.Identifier;
                    tx.GetDao<Dao.Manager>().Create(Esx);
                    foreach (M.Machine m in new[] { Running, Off })
                    {
                        machines.Connect(Esx, m, m.Name);
                        machines.Connect(Vc, m, m.Name);
                    }
                    foreach (var run in new[] { Tuple.Create(Vms, vsm), Tuple.Create(Running, vm) })
                    {
                        var host = new M.ServerDefinition { HostName = run.Item1.Name, OwnerGroupId = general.Identifier };
                        tx.GetDao<Dao.ServerDefinition>().Create(host);
                        machines.ToRunning(machines.Read(run.Item1.Identifier), run.Item2, host);
                    }
                    tx.Commit();
                }
            }

            public void Dispose()
            {
                ConnectorContractTests.DeleteGroupTree(Category.Identifier);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (M.Machine m in new[] { Running, Off, Vms })
                    {
                        tx.GetDao<Dao.ManagerRelation>().DeleteRelated(m.Identifier);
                        tx.GetDao<Dao.Machine>().Delete(m);
                    }
                    tx.GetDao<Dao.Manager>().Delete(Esx);
                    tx.GetDao<Dao.Manager>().Delete(Vc);
                    tx.GetDao<Dao.PhysicalGroup>().Delete(Datacenter);
                    tx.Commit();
                }
            }
        }

        readonly VCenter v;

        public VirtualResourceTests(VCenter v)
        {
            this.v = v;
        }

        // 1: the console's Virtual tree names this version's nodes: the vCenter, its datacenter, the VM server and its VMs
        // (it listed other versions' managers, datacenters and VM servers only).
        [Fact]
        public void TheVirtualTreeHoldsTheVCenterDatacenterVmServerAndVms()
        {
            global::ZenvoNor.UniversalConnector.TALTANORNode[] top = null;
            ConnectorContractTests.WithAdmin(client => top = client.EnumerateTreeNode(NodeType.VirtualTop));

            var vc = top.Single(t => t.Name == v.Vc.HostName);
            Assert.Equal(NodeType.VirtualCenter, vc.NodeType);
            var dc = Assert.Single(vc.ChildNodes);
            Assert.Equal(NodeType.DataCenter, dc.NodeType);
            var vms = Assert.Single(dc.ChildNodes);
            Assert.Equal(NodeType.VMwareVMS, vms.NodeType);
            Assert.Equal(new[] { v.Running.Name, v.Off.Name }, vms.ChildNodes.Where(c => c.NodeType == NodeType.VMwareVM).Select(c => c.Name).OrderBy(s => s));
        }

        // 2 and 3: the VM server's datastores are listed (a VM server was refused: Specify not used), and a VM's VM server
        // is the machine its ESX manager runs on (it was the VM itself).
        [Fact]
        public void AVmServersDatastoresAndAVmsVmServerAreRead()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                Assert.Empty(client.EnumerateDatastoreDetailByVMServerMachineId(v.Vms.Identifier));
                Assert.Equal(v.Vms.Name, client.GetVMServerMachineByVMMachineId(v.Running.Identifier).Machine.Name);
            });
        }

        // 5: a running machine's detail carries its host's name (it was blank), as show machine and the console read it.
        [Fact]
        public void ARunningMachinesDetailCarriesItsHostName()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                Assert.Equal(v.Running.Name, client.EnumerateMachineDetail().Single(d => d.Machine.Identifier == v.Running.Identifier).HostName);
                Assert.Equal(v.Vms.Name, client.EnumerateMachineDetailByMachineIds(new[] { v.Vms.Identifier }).Single().HostName);
            });
        }

        // 97/51: a vCenter's tag cloud takes the VMs the vCenter manages (its id was matched as a VM server's, and none was).
        [Fact]
        public void AVirtualManagersTagCloudTakesTheVmsItManages()
        {
            M.TagCloudCluster cluster = null;
            ConnectorContractTests.WithAdmin(client => cluster = client.GetTagCloudClusterByManagerId(new M.TagCloudSpec(), v.Vc.Identifier, RunningStatus.On, new M.TagCloudHistory[0]));
            Assert.Contains(v.Running.Identifier, cluster.ServerIds);
        }
    }
}
