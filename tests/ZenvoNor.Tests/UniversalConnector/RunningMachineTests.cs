using System;
using System.Linq;
using System.ServiceModel;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// A managed, powered-on physical machine running on a host of a general group's VM server model, made through 007's
    /// DAO as its activation leaves it (Machine.ToRunning), called on through the connector as the shell, the console and
    /// the REST API call it.
    /// </summary>
    public class RunningMachineTests : IDisposable
    {
        readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly M.ServerGroup category = new M.ServerGroup { Type = ServerGroupType.Category };
        readonly M.Machine machine = new M.Machine { Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, PowerStatus = PowerStatus.On, SummaryStatus = SummaryStatus.Normal };
        readonly global::ZenvoNor.Reservation table;

        public RunningMachineTests()
        {
            // the reservation table that the status changes reserve the machine in, which the service holds
            try { table = new global::ZenvoNor.Reservation(MappedFileMode.Host); } catch (System.IO.IOException) { }
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            category.Name = "rmc-" + n;
            machine.Name = "rmh-" + n;
            machine.Uuid = Guid.NewGuid();
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            var general = new M.ServerGroup { Name = "g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            var vsm = new M.ServerGroup { Name = "vsm", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(vsm);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var machines = tx.GetDao<Dao.Machine>();
                machines.Create(machine);
                var host = new M.ServerDefinition { HostName = machine.Name, OwnerGroupId = general.Identifier };
                tx.GetDao<Dao.ServerDefinition>().Create(host);
                machines.ToRunning(machines.Read(machine.Identifier), vsm, host);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            ConnectorContractTests.DeleteGroupTree(category.Identifier);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Delete(machine);
                tx.Commit();
            }
            if (table != null) table.Dispose();
        }

        M.Machine Stored()
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                return tx.GetDao<Dao.Machine>().Read(machine.Identifier);
            }
        }

        // 1: a running machine reads as this version's On, and its view paths hold the group view's (the console's running
        // group; it was given only for another version's IDLE, under another view).
        [Fact]
        public void ARunningMachineIsOnAndHasItsGroupViewPath()
        {
            Assert.Equal(RunningStatus.On, Stored().RunningStatus);
            ConnectorContractTests.WithAdmin(client => Assert.Contains(global::ZenvoNor.DataAccess.ViewType.GroupView, client.GetMachineViewPath(machine.Identifier).Keys));
        }

        // 2 and 3: resetjob leaves the machine idle (Wait; it read another version's Executing), maint puts it in this
        // version's maintenance of the machine itself (Self, which the console reads) and mainteoff takes it out.
        [Fact]
        public void StatusModesSetIdleAndMaintenance()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.ChangeMachineStatus(new[] { machine.Identifier }, "resetjob");
                Assert.Equal(ExecuteStatus.Wait, client.QueryMachine(machine.Identifier).ExecuteStatus);
                client.ChangeMachineStatus(new[] { machine.Identifier }, "maint");
                Assert.Equal(MaintenanceOwner.Self, client.QueryMachine(machine.Identifier).MaintenanceOwner);
                Assert.Equal(MaintenanceStatus.On, client.QueryMachine(machine.Identifier).MaintenanceStatus);
                client.ChangeMachineStatus(new[] { machine.Identifier }, "mainteoff");
                Assert.Equal(MaintenanceStatus.Off, client.QueryMachine(machine.Identifier).MaintenanceStatus);
            });
        }

        // 4: an administrator's power operation reaches its job (here refused: the job manager needs a licence), where it
        // was refused as "Not action".
        [Fact]
        public void AnAdministratorsPowerOperationReachesTheJob()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                var e = Assert.ThrowsAny<FaultException>(() => client.RebootMachine(new[] { machine.Identifier }));
                Assert.Contains("No module performs this job", e.Message);
            });
        }

        // 5 and 6: the machine search finds a machine by its UUID (the shell's -uuid options), and its detail carries the
        // machine's tags (show machine -spec printed its name).
        [Fact]
        public void AMachineIsFoundByItsUuidAndCarriesItsTags()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.SetTagByMachineId(machine.Identifier, "t1");
                var found = client.Search(machine.Uuid.ToString(), false);
                Assert.Equal("t1", Assert.Single(found).Keyword);
            });
        }

        // 7: the spec the shell's update machine writes is read back (its counts went to another version's parts group
        // type, its parts to groups the reader didn't read).
        [Fact]
        public void AMachinesSpecIsReadBack()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateMachineSpecSetting(new M.MachineSpec { MachineIdentifier = machine.Identifier, ModifyCpuParts = true, CpuClock = 2400, ProcessorName = "Xeon", CoreCount = 8, ModifyMemoryParts = true, MemorySize = 65536 });
                var summary = client.EnumerateMachineSummarySpec(new[] { client.QueryMachine(machine.Identifier) })[machine.Identifier];
                Assert.Equal(8, summary.PhysicalCpu.NumCores);
                Assert.Equal("Xeon", summary.PhysicalCpu.Family);
                Assert.Equal(65536, summary.Memory.VirtualQuantity);
            });
        }

        // 8: the console's machine tree lists a managed machine (the managed status condition matched none), as a node of
        // this version's machine type.
        [Fact]
        public void TheMachineTreeListsAManagedMachine()
        {
            global::ZenvoNor.UniversalConnector.TALTANORNode[] top = null;
            ConnectorContractTests.WithAdmin(client => top = client.EnumerateTreeNode(NodeType.MachineGroupTop));
            Assert.Equal(NodeType.Unitary, top.Single(t => t.Name == machine.Name).NodeType);
        }
    }
}
