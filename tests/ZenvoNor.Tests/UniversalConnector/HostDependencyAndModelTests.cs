using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // A general group's hosts and models as the shell's 'dependency add/show' and 'create group -modeltype VMServer'
    // and the console's in-band options reach them through the connector.
    public class HostDependencyAndModelTests : IDisposable
    {
        private readonly ServerGroup category = new ServerGroup { Name = "hd-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ServerGroupType.Category };
        private readonly ServerGroup general = new ServerGroup { Name = "hd-g", Type = ServerGroupType.General };
        private readonly ServerDefinition source = new ServerDefinition { HostName = "hd-h1" };
        private readonly ServerDefinition destination = new ServerDefinition { HostName = "hd-h2" };
        private readonly DependencySetting setting = new DependencySetting { Name = "hd-dep-" + Guid.NewGuid().ToString("N").Substring(0, 8), Enabled = DependencyOperationType.All };

        public HostDependencyAndModelTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerGroup>().Create(category);
                general.ParentGroupId = category.Identifier;
                tx.GetDao<Dao.ServerGroup>().Create(general);
                source.OwnerGroupId = destination.OwnerGroupId = general.Identifier;
                tx.GetDao<Dao.ServerDefinition>().Create(source);
                tx.GetDao<Dao.ServerDefinition>().Create(destination);
                tx.GetDao<Dao.DependencySetting>().Create(setting);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerDependency>().Delete(setting);
                tx.GetDao<Dao.DependencySetting>().Delete(setting);
                tx.GetDao<Dao.ServerDefinition>().Delete(source);
                tx.GetDao<Dao.ServerDefinition>().Delete(destination);
                foreach (ServerGroup model in tx.GetDao<Dao.ServerGroup>().Enumerate(general).ToList())
                {
                    tx.GetDao<Dao.ServerGroup>().Delete(model);
                }
                tx.GetDao<Dao.ServerGroup>().Delete(general);
                tx.GetDao<Dao.ServerGroup>().Delete(category);
                tx.Commit();
            }
        }

        // 'dependency show' (and 'dependency delete', which finds the dependency there) lists a dependency
        // between two hosts of a general group, with their paths.
        [Fact]
        public void ADependencyBetweenTwoHostsIsListed()
        {
            ServerDependency[] listed = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateServerDependency(new[] { new ServerDependency { DependencySettingId = setting.Identifier, SourceId = source.Identifier, DestinationId = destination.Identifier } });
                listed = client.EnumerateServerDependency(setting.Identifier);
            });

            ServerDependency dependency = Assert.Single(listed);
            Assert.Equal(destination.Identifier, dependency.DestinationId);
            Assert.EndsWith("hd-h1", dependency.SourcePath);
        }

        // A new VM server model holds the load bounds that 'update group -loadbound' reads before it overlays them.
        [Fact]
        public void ANewVmServerModelHoldsTheLoadBoundDefaults()
        {
            ServerGroup model = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateGroup(new ServerGroup { Name = "hd-vsm", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier });
                model = client.EnumerateSubgroup(general.Identifier).Single(g => g.Name == "hd-vsm");
            });

            Assert.Equal("60", model.ExtendedParameters["HighLoadBound"]);
            Assert.Equal("5", model.ExtendedParameters["LowLoadBound"]);
        }

        // 99/80: a placement restriction group set again for another VM model with no name (the shell's add-member
        // sends none) keeps its name and takes the new model as its parent (the parent was only stored with a name).
        [Fact]
        public void ARestrictionGroupSetForAnotherModelWithoutANameTakesThatModel()
        {
            RestrictionGroup moved = null;
            Guid secondModel = Guid.Empty;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateGroup(new ServerGroup { Name = "hd-vm1", Type = ServerGroupType.VM, ParentGroupId = general.Identifier });
                client.CreateGroup(new ServerGroup { Name = "hd-vm2", Type = ServerGroupType.VM, ParentGroupId = general.Identifier });
                ServerGroup[] models = client.EnumerateSubgroup(general.Identifier).Where(g => g.Name.StartsWith("hd-vm")).OrderBy(g => g.Name).ToArray();
                client.SetRestrictionGroup(Guid.Empty, models[0].Identifier, "hd-rg", new Guid[0]);
                moved = client.EnumerateRestrictionGroup(models[0].Identifier, RestrictionGroupType.VM).Single();
                client.SetRestrictionGroup(moved.Identifier, models[1].Identifier, null, new Guid[0]);
                moved = client.GetRestrictionGroupById(moved.Identifier);
                client.DeleteRestrictionGroup(moved.Identifier);
                secondModel = models[1].Identifier;
            });

            Assert.Equal(secondModel, moved.ParentGroupId);
            Assert.Equal("hd-rg", moved.Name);
        }

        // The console's in-band options save sends back what it read (setup.sh's values) with monitoring on.
        [Fact]
        public void InBandAliveMonitoringTurnedOnIsReadBack()
        {
            RegularAliveMonitoringConfiguration read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                RegularAliveMonitoringConfiguration stored = client.GetRegularAliveMonitoringConfiguration();
                RegularAliveMonitoringConfiguration on = client.GetRegularAliveMonitoringConfiguration();
                on.EnableAliveMonitor = true;
                on.MonitoringInterval = 31;
                client.UpdateRegularAliveMonitoringConfiguration(on);
                read = client.GetRegularAliveMonitoringConfiguration();
                client.UpdateRegularAliveMonitoringConfiguration(stored);
            });

            Assert.True(read.EnableAliveMonitor);
            Assert.Equal(31, read.MonitoringInterval);
        }
    }
}
