using System;
using System.IO;
using System.Linq;
using Xunit;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// Connector operations that checked other versions' group types, called as the console and the shell call them on
    /// this version's general group (under a category) and its models.
    /// </summary>
    public class ThisVersionGroupTypeTests : IDisposable
    {
        private readonly string name = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly M.ServerGroup category;
        private readonly M.ServerGroup general;
        private readonly M.ServerGroup other;
        private readonly M.ServerGroup vmServer;

        public ThisVersionGroupTypeTests()
        {
            category = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvc-" + name, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            general = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvg-" + name, Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            other = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvo-" + name, Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(other);
            vmServer = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvs-" + name, Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(vmServer);
        }

        public void Dispose()
        {
            ConnectorContractTests.DeleteGroupTree(category.Identifier);
        }

        // 1: the console's datastore setting page of a VM server model and of its general group (Not execute group.).
        [Fact]
        public void AGroupsDatastoreSettingIsLookedUpInAGeneralGroupAndItsModel()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                Assert.Null(client.QueryDatastoreSetting(ElementType.ServerGroup, vmServer.Identifier, "ds1"));
                Assert.Null(client.QueryDatastoreSetting(ElementType.ServerGroup, general.Identifier, "ds1"));
            });
        }

        // 2: the console's VLAN tab connects a network to a general group (Specify not used).
        [Fact]
        public void ANetworkIsConnectedToAGeneralGroup()
        {
            M.Network network = new M.Network { Identifier = Guid.NewGuid(), Name = "tvn-" + name };
            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.Network>().Create(network);
                tx.Commit();
            }
            M.NetworkSetting[] read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.ConnectNetworkSettingToGroup(general.Identifier, new[] { new M.NetworkSetting { Network = new M.Network { Identifier = network.Identifier, Name = network.Name }, NicNumber = 1 } });
                read = client.EnumerateNetworkSettingByGroupId(general.Identifier);
            });

            Assert.Equal(network.Name, Assert.Single(read).Network.Name);
        }

        // 3 and 4: hosts added as the console adds them are listed on the general group's tab (none were), take the
        // group's OS (0) and a second host of a name is refused (it was taken).
        [Fact]
        public void AGeneralGroupsHostsAreListedWithItsOsAndUniqueNames()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateHost(general.Identifier, new M.ServerDefinition { HostName = "h1" }, 1, null, null);
                client.CreateHost(general.Identifier, new M.ServerDefinition { HostName = "h2" }, 1, null, null);
                var e = Assert.ThrowsAny<System.ServiceModel.FaultException>(() => client.CreateHost(general.Identifier, new M.ServerDefinition { HostName = "h1" }, 1, null, null));
                Assert.Contains("Not unique", e.Message);
                var hosts = client.EnumerateHostDetailByGroupId(general.Identifier).Keys;
                Assert.Equal(new[] { "h1", "h2" }, hosts.Select(h => h.HostName).OrderBy(h => h));
                Assert.All(hosts, h => Assert.Equal(OperatingSystemType.Linux, h.OperatingSystem));
            });
        }

        // 5: ssc delete storage <group> -all (Specify not used), and with a host (Group not found).
        [Fact]
        public void AGeneralGroupsAndItsHostsStorageSettingsAreReplaced()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateServerGroupDiskSetting(general.Identifier, new global::ZenvoNor.UniversalConnector.HostDiskInformation[0]);
                // and a model's (Specify not used)
                client.UpdateServerGroupDiskSetting(vmServer.Identifier, new global::ZenvoNor.UniversalConnector.HostDiskInformation[0]);
                client.CreateHost(general.Identifier, new M.ServerDefinition { HostName = "hs" }, 1, null, null);
                M.ServerDefinition host = client.EnumerateHostDetailByGroupId(general.Identifier).Keys.Single();
                client.UpdateHostDiskSetting(host.Identifier, new global::ZenvoNor.UniversalConnector.HostDiskInformation[0]);
            });
        }

        // 6: ssc update host -changegroup (and the console's move) to another general group and to a model.
        [Fact]
        public void AHostMovesToAnotherGeneralGroupAndToAModel()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateHost(general.Identifier, new M.ServerDefinition { HostName = "hm" }, 1, null, null);
                M.ServerDefinition host = client.EnumerateHostDetailByGroupId(general.Identifier).Keys.Single();
                client.MoveHost(new[] { host.Identifier }, other.Identifier);
                Assert.Contains(client.EnumerateHostDetailByGroupId(other.Identifier).Keys, h => h.HostName == "hm");
                client.MoveHost(new[] { host.Identifier }, vmServer.Identifier);
                Assert.Contains(client.EnumerateHostDetailByGroupId(general.Identifier).Keys, h => h.HostName == "hm" && h.RunningGroupId == vmServer.Identifier);
            });
        }

        // 7: ssc set-object-status degrade -name <custom object> (Input data is invalid: CustomObject).
        [Fact]
        public void ACustomObjectsStatusIsChanged()
        {
            string file = Path.GetTempFileName();
            byte[] random = Guid.NewGuid().ToByteArray(); // an object's address is unique, and earlier runs' objects stay
            File.WriteAllText(file, "<customobject version=\"1.0\"><name>tvx-" + name + "</name><identifier>10." + random[0] + "." + random[1] + "." + (random[2] % 254 + 1) + "</identifier><class>switch</class><managedstatus>on</managedstatus></customobject>");
            ConnectorContractTests.WithAdmin(client => client.CreateCustomObject(new global::ZenvoNor.UniversalConnector.CreateCustomObjectSpec { FilePath = file }));
            Guid id = ZenvoNor.DataAccess.CustomObject.Read("tvx-" + name).Identifier;
            ConnectorContractTests.WithAdmin(client => client.ChangeObjectStatus(new[] { id }, ElementType.CustomObject, new[] { "degrade" }));

            Assert.Equal(HardwareStatus.SemiFailure, ZenvoNor.DataAccess.CustomObject.Read("tvx-" + name).HardwareStatus);
            // another version's SemiFailure is this version's Degraded, which reads Warning (it read "-")
            Assert.Equal(SummaryStatus.Warning, ZenvoNor.DataAccess.CustomObject.Read("tvx-" + name).GetSummaryStatus());
            File.Delete(file);
        }
    

        // 61.3: a general group's and a VM server model's datastore settings are saved (Specify not used) and read back,
        // with a datastore made through the CMDB's DAO.
        [Fact]
        public void GroupDatastoreSettingsAreSavedAndReadBack()
        {
            M.DiskPartition datastore = new M.DiskPartition { Name = "tvd-" + name, Type = DiskType.VMFileSystem };
            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.DiskPartition>().Create(datastore);
                tx.Commit();
            }
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateDatastoreSetting(ElementType.ServerGroup, general.Identifier, new[] { new M.DatastoreSetting { Name = "ds1", Source = ProfileSource.Group, DiskPartition = datastore } });
                client.UpdateDatastoreSetting(ElementType.ServerGroup, vmServer.Identifier, new[] { new M.DatastoreSetting { Name = "ds2", Source = ProfileSource.Model, DiskPartition = datastore } });
                Assert.NotNull(client.QueryDatastoreSetting(ElementType.ServerGroup, general.Identifier, "ds1"));
                Assert.NotNull(client.QueryDatastoreSetting(ElementType.ServerGroup, vmServer.Identifier, "ds2"));
            });
        }

        // 61.4: a profile private to a tenant (the shell's -private) is offered to that tenant's groups only.
        [Fact]
        public void APrivateHostProfileIsOfferedToItsTenantsGroupsOnly()
        {
            M.ServerGroup tenant = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvt-" + name, Type = ServerGroupType.Category, SubType = ServerGroupSubType.Organization, TenantId = "tvt-" + name };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(tenant);
            M.ServerGroup inTenant = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvg", Type = ServerGroupType.General, ParentGroupId = tenant.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(inTenant);
            string profile = "tvp-" + name;
            M.CustomProfile[] outside = null, inside = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateHostProfile(new M.CustomProfile
                    {
                        OsCustomSetting = new M.OsCustomSetting { NamedFlag = true, ProfileName = profile, OperatingSystemType = OperatingSystemType.Linux, ResourcePoolType = ResourcePoolType.Tenant, TenantId = tenant.TenantId, Source = ProfileSource.NamedHostProfile },
                        OsCustomDefinition = new M.OsCustomDefinition { Source = ProfileSource.NamedHostProfile },
                        OrganizedDefinition = new M.OrganizedDefinition { Source = ProfileSource.NamedHostProfile },
                    }, new System.Collections.Generic.Dictionary<string, bool>());
                    outside = client.EnumerateReferenceHostProfile(general.Identifier, ElementType.ServerGroup);
                    inside = client.EnumerateReferenceHostProfile(inTenant.Identifier, ElementType.ServerGroup);
                });
            }
            finally
            {
                ConnectorContractTests.DeleteGroupTree(tenant.Identifier);
                ConnectorContractTests.DeleteNamedProfiles(profile);
            }
            Assert.DoesNotContain(outside, p => p.OsCustomSetting.ProfileName == profile);
            Assert.Contains(inside, p => p.OsCustomSetting.ProfileName == profile);
        }

        // 82.4: so is a machine profile private to a tenant (it was stored as a shared one).
        [Fact]
        public void APrivateMachineProfileIsOfferedToItsTenantsGroupsOnly()
        {
            M.ServerGroup tenant = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvm-" + name, Type = ServerGroupType.Category, SubType = ServerGroupSubType.Organization, TenantId = "tvm-" + name };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(tenant);
            M.ServerGroup inTenant = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "tvg", Type = ServerGroupType.General, ParentGroupId = tenant.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(inTenant);
            string profile = "tvm-" + name;
            M.MachineProfile[] outside = null, inside = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    M.MachineProfile made = client.CreateNamedMachineProfile(new M.MachineProfile
                    {
                        ComputerSystemProfile = new M.ComputerSystemProfile { ProfileName = profile, ResourcePoolType = ResourcePoolType.Tenant, TenantId = tenant.TenantId },
                        CpuProfile = new M.ResourceAllocationBase { VirtualQuantity = 2 },
                    });
                    outside = client.EnumerateAvailableMachineProfile(general.Identifier);
                    inside = client.EnumerateAvailableMachineProfile(inTenant.Identifier);
                    client.DeleteNamedMachineProfile(new[] { made.ComputerSystemProfile.Identifier });
                });
            }
            finally
            {
                ConnectorContractTests.DeleteGroupTree(tenant.Identifier);
            }
            Assert.DoesNotContain(outside, p => p.ProfileName == profile);
            Assert.Contains(inside, p => p.ProfileName == profile);
        }

        // 61.9: the create-VM wizard's groups: the general groups holding a model of the type asked for (none were).
        [Fact]
        public void TheGroupsHoldingAModelOfATypeAreListed()
        {
            ConnectorContractTests.WithAdmin(client =>
                Assert.Contains(client.EnumerateSubGroupAllByType(category.Identifier, ServerGroupType.VMServer), d => d.Identifier == general.Identifier));
        }
    }
}
