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
    /// What is stored read back through the connector and 007's DAO as the shell, the console and the web connector
    /// call them: objects a provider registers are made through the DAO as the provider leaves them, groups as the
    /// console makes them (a category, its general group and the group's models).
    /// </summary>
    public class StoredValuesReadBackTests : IDisposable
    {
        readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly M.ServerGroup category = new M.ServerGroup { Type = ServerGroupType.Category };
        readonly M.ServerGroup general = new M.ServerGroup { Type = ServerGroupType.General, OperatingSystemType = OperatingSystemType.Linux };
        readonly System.Collections.Generic.List<M.ModelBase> made = new System.Collections.Generic.List<M.ModelBase>();

        public StoredValuesReadBackTests()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            category.Name = "svc-" + n;
            general.Name = "svg-" + n;
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            general.ParentGroupId = category.Identifier;
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
        }

        public void Dispose()
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (M.Machine machine in made.OfType<M.Machine>())
                {
                    tx.GetDao<Dao.Machine>().Delete(machine);
                }
                foreach (M.NetworkDevice device in made.OfType<M.NetworkDevice>())
                {
                    tx.GetDao<Dao.NetworkDevice>().Delete(device);
                }
                tx.Commit();
            }
            ConnectorContractTests.DeleteGroupTree(category.Identifier);
        }

        M.ServerGroup Model(ServerGroupType type)
        {
            var model = new M.ServerGroup { Name = type + "-" + n, Type = type, ParentGroupId = general.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(model);
            return model;
        }

        M.Machine Machine(MachineType type, HardwareStatus hardware = HardwareStatus.Normal)
        {
            var machine = new M.Machine { Name = "svm" + made.Count + "-" + n, Type = type, ManagedStatus = ManagedStatus.Managed, PowerStatus = PowerStatus.On, HardwareStatus = hardware, Uuid = Guid.NewGuid() };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
            made.Add(machine);
            return machine;
        }

        M.NetworkDevice Device(NetworkDeviceType type)
        {
            var device = new M.NetworkDevice { Name = "svd" + made.Count + "-" + n, Type = type, ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.NetworkDevice>().Create(device);
                tx.Commit();
            }
            made.Add(device);
            return device;
        }

        // 77.1: a private VLAN's primary id is stored and read (privatevlan show read PrimaryId from no column).
        [Fact]
        public void APrivateVlansPrimaryIdIsStored()
        {
            M.NetworkDevice dvs = Device(NetworkDeviceType.DistributedVirtualSwitch);
            var vlan = new M.PrivateVlan { Name = "pv-" + n, NetworkDeviceId = dvs.Identifier, PrimaryId = 200, SecondaryId = 201, PrivateType = PrivateVlanType.Community };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.PrivateVlan>().Create(vlan);
                M.PrivateVlan read = tx.GetDao<Dao.PrivateVlan>().Read(vlan.Identifier);
                Assert.Equal(200, read.PrimaryId);
                tx.GetDao<Dao.PrivateVlan>().Delete(read);
                tx.Commit();
            }
        }

        // 82.3: a distributed switch as the VMware provider stores it lists its private VLANs (its type had a value of its own).
        [Fact]
        public void ADistributedSwitchsPrivateVlansAreListed()
        {
            M.NetworkDevice dvs = Device(NetworkDeviceType.DvSwitch);
            var vlan = new M.PrivateVlan { Name = "pv3-" + n, NetworkDeviceId = dvs.Identifier, PrimaryId = 300, SecondaryId = 301, PrivateType = PrivateVlanType.Community };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.PrivateVlan>().Create(vlan);
                tx.Commit();
            }
            M.PrivateVlan[] read = null;
            ConnectorContractTests.WithAdmin(client => read = client.EnumeratePrivateVlanBydvSwitchId(dvs.Identifier));
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.PrivateVlan>().Delete(vlan);
                tx.Commit();
            }
            Assert.Equal(301, read.Single().SecondaryId);
        }

        // 77.2: export vm's and import vm's formats are read from the service's configuration folder (no file was there).
        [Fact]
        public void TheVmFormatsAreReadFromTheConfigurationFolder()
        {
            var ova = global::ZenvoNor.VirtualMachineFormatUtility.Get(FileExtensionType.Ova);
            Assert.Equal(new[] { "ova" }, ova.Extension);
            Assert.True(global::ZenvoNor.VirtualMachineFormatUtility.Get(FileExtensionType.Ovf).IsConvertable);
        }

        // 72.1: a load balancer group attached to a server group is listed by it, and detached (it was read from another
        // table than the one written).
        [Fact]
        public void AServerGroupsLoadBalancerGroupsAreListed()
        {
            var group = new M.LoadBalancerGroup { Name = "lbg-" + n };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tx.GetDao<Dao.LoadBalancerGroup>();
                dao.Create(group);
                dao.Connect(general, new[] { group });
                Assert.Equal(group.Name, dao.Enumerate(general).Single().Name);
                dao.Disconnect(general, new[] { group });
                Assert.Empty(dao.Enumerate(general));
                dao.Delete(group);
                tx.Commit();
            }
        }

        // 72.2: a general switch's VLANs are listed by the connector (only another version's stack switch had them).
        [Fact]
        public void AGeneralSwitchsVlansAreListed()
        {
            M.NetworkDevice sw = Device(NetworkDeviceType.GeneralSwitch);
            var vlan = new M.DeviceVlan { Name = "v77-" + n, VlanId = 77, Type = VlanType.Vlan };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.DeviceVlan>().Create(vlan);
                tx.GetDao<Dao.DeviceVlan>().Connect(sw, new[] { vlan });
                tx.Commit();
            }
            M.DeviceVlan[] read = null;
            ConnectorContractTests.WithAdmin(client => read = client.EnumerateVLANBySwitchId(sw.Identifier).ToArray());
            Assert.Equal(77, read.Single().VlanId);
        }

        // 70.3, 73.6: the dashboard's search of "Error Warning" finds a machine of either status, and a machine search by an
        // upper-case UUID finds it (the string was one keyword; LIKE was case-sensitive).
        [Fact]
        public void TheSearchTakesEachWordAndIgnoresCase()
        {
            M.Machine warning = Machine(MachineType.Unitary, HardwareStatus.Error); // a Warning summary
            M.MachineDetail[] byStatus = null, byUuid = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                byStatus = client.Search("Error Warning", false).ToArray();
                byUuid = client.Search(warning.Uuid.ToString().ToUpperInvariant(), false).ToArray();
            });
            Assert.Contains(byStatus, d => d.Machine.Identifier == warning.Identifier);
            Assert.Equal(warning.Identifier, byUuid.Single().Machine.Identifier);
        }

        // 73.2: a machine's spec changed twice replaces its memory and CPU (the first change's parts stayed).
        [Fact]
        public void ASecondSpecChangeReplacesMemoryAndCpu()
        {
            M.Machine machine = Machine(MachineType.Unitary);
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateMachineSpecSetting(new M.MachineSpec { MachineIdentifier = machine.Identifier, ModifyMemoryParts = true, MemorySize = 65536, ModifyCpuParts = true, CpuClock = 2400, ProcessorName = "Xeon" });
                client.UpdateMachineSpecSetting(new M.MachineSpec { MachineIdentifier = machine.Identifier, ModifyMemoryParts = true, MemorySize = 32768, ModifyCpuParts = true, CpuClock = 3000, ProcessorName = "Epyc" });
            });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var parts = tx.GetDao<Dao.Parts>();
                Assert.Single(parts.Enumerate(machine, PartsType.Memory));
                Assert.Equal("Epyc", parts.Enumerate(machine, PartsType.Processor).Single().Product);
            }
        }

        // 73.1: a general group's datastore setting saved again updates its one row (a second row was added, and the
        // third save failed on the two).
        [Fact]
        public void AGroupsDatastoreSettingIsSavedAgainInPlace()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateDatastoreSetting(ElementType.ServerGroup, general.Identifier, new[] { new M.DatastoreSetting { Name = "ds-" + n, Priority = 4, Source = ProfileSource.Group } });
                client.UpdateDatastoreSetting(ElementType.ServerGroup, general.Identifier, new[] { new M.DatastoreSetting { Name = "ds-" + n, Priority = 5, Source = ProfileSource.Group } });
                client.UpdateDatastoreSetting(ElementType.ServerGroup, general.Identifier, new[] { new M.DatastoreSetting { Name = "ds-" + n, Priority = 6, Source = ProfileSource.Group } });
            });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(6, tx.GetDao<Dao.DatastoreSetting>().Enumerate(general).Single().Priority);
            }
        }

        // 74.1: several machines move into a rack at once (the resource view was refused).
        [Fact]
        public void SeveralMachinesMoveIntoARack()
        {
            M.Machine first = Machine(MachineType.Unitary), second = Machine(MachineType.Unitary);
            var rack = new M.PhysicalGroup { Name = "rack-" + n, Type = PhysicalGroupType.Rack };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.PhysicalGroup>().Create(rack);
                tx.Commit();
            }
            try
            {
                ConnectorContractTests.WithAdmin(client => client.MoveTreeNodes(ZenvoNor.DataAccess.ViewType.ResourceView, new[] { first.Identifier, second.Identifier }, rack.Identifier));
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Assert.Equal(2, tx.GetDao<Dao.Machine>().Enumerate(rack).Count());
                }
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.PhysicalGroup>().Delete(rack);
                    tx.Commit();
                }
            }
        }

        // 75.2, 76.6: the portal's wizard lists the profiles a general group can use, and a general group's pools are read
        // through its VM server model (only other versions' tenant and execute groups were taken).
        [Fact]
        public void AGeneralGroupsProfilesAndPoolsAreRead()
        {
            Model(ServerGroupType.VMServer);
            ConnectorContractTests.WithAdmin(client =>
            {
                Assert.NotNull(client.EnumerateAvailableMachineProfile(general.Identifier));
                Assert.NotNull(client.GetResourcePool(general.Identifier));
            });
        }

        // 73.3: a sub pool, which has no setting, is updated (the update wrote the setting it lacks).
        [Fact]
        public void ASubPoolIsUpdated()
        {
            var sub = new M.ResourcePoolCompound { Name = "sub-" + n, ParentId = Guid.NewGuid(), OwnerId = general.Identifier };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tx.GetDao<Dao.ResourcePoolCompound>();
                dao.Create(sub);
                M.ResourcePoolCompound stored = dao.Read(sub.Identifier);
                stored.OverCommit = true;
                dao.Update(stored);
                Assert.True(dao.Read(sub.Identifier).OverCommit);
                dao.Delete(stored);
                tx.Commit();
            }
        }

        // 74.5, 76.1, 76.3: a group's disk keeps its boot device and HBA, a named profile's disk its unique id, and a
        // firewall profile is read with its rules (no column held the first two; Read read no rules).
        [Fact]
        public void DisksAndFirewallRulesReadBackWhatIsStored()
        {
            var relation = new M.LogicalDiskRelation(general.Identifier, Guid.NewGuid()) { BootDevice = true, HbaNumber = "1", Lun = 3 };
            var disk = new M.StorageProfile { ParentId = Guid.NewGuid(), UniqueId = "uid-" + n };
            var profile = new M.FirewallProfile { Name = "fw-" + n };
            profile.PacketFilteringProfiles.Add(new M.PacketFilteringProfile { DestinationPort = 80 });
            profile.PacketFilteringProfiles.Add(new M.PacketFilteringProfile { DestinationPort = 443 });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.LogicalDiskRelation>().Create(relation);
                M.LogicalDiskRelation read = tx.GetDao<Dao.LogicalDiskRelation>().Read(general.Identifier, relation.DiskPartitionId);
                Assert.True(read.BootDevice);
                Assert.Equal("1", read.HbaNumber);
                tx.GetDao<Dao.LogicalDiskRelation>().Delete(read);
                tx.GetDao<Dao.StorageProfile>().Create(disk);
                Assert.Equal(disk.UniqueId, tx.GetDao<Dao.StorageProfile>().Read(disk.Identifier).UniqueId);
                tx.GetDao<Dao.StorageProfile>().Delete(disk);
                tx.GetDao<Dao.FirewallProfile>().Create(profile);
                Assert.Equal(new[] { 80, 443 }, tx.GetDao<Dao.FirewallProfile>().Read(profile.Identifier).PacketFilteringProfiles.Select(r => r.DestinationPort).OrderBy(p => p));
                tx.GetDao<Dao.FirewallProfile>().Delete(profile);
                tx.Commit();
            }
        }

        // 74.4: a general group's disk setting is opened by its volume (only other versions' group types were taken).
        [Fact]
        public void AGeneralGroupsDiskSettingIsOpenedByItsVolume()
        {
            var volume = new M.DiskVolume { Name = "dv-" + n };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.DiskVolume>().Create(volume);
                tx.Commit();
            }
            Exception refused = new Exception();
            ConnectorContractTests.WithAdmin(client => refused = Record.Exception(() => client.GetServerGroupDiskSettingByDiskVolumeId(volume.Identifier, general.Identifier)));
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.DiskVolume>().Delete(volume);
                tx.Commit();
            }
            Assert.Null(refused);
        }

        // 72.3: a VM server's details carry its VM counts (only another version's managed server had them).
        [Fact]
        public void AVmServersDetailCarriesItsVmCounts()
        {
            M.Machine server = Machine(MachineType.VMServer | MachineType.VMware);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.MachineDetail detail = global::ZenvoNor.UniversalConnector.MachineUtility.CollectMachineDetail(tx, new[] { server }).Single();
                Assert.Equal("0", detail.ExtendedParameters["VmCount"]);
            }
        }

        // 76.4: a VM server's datastore is read as the console reads it, with the running VMs whose disks are on it (the
        // view had no partition type and related partitions to controllers; a datastore needed another version's type).
        [Fact]
        public void AVmServersDatastoreIsReadWithItsVms()
        {
            M.Machine server = Machine(MachineType.VMServer | MachineType.VMware);
            M.Machine vm = Machine(MachineType.VirtualMachine | MachineType.VMware);
            var datastore = new M.DiskPartition { Name = "sds-" + n, Type = DiskType.VMFS, Capacity = 200 };
            var disk = new M.DiskPartition { Name = "sdk-" + n, Type = DiskType.Vmdk };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                vm.RunningStatus = RunningStatus.On;
                tx.GetDao<Dao.Machine>().Update(vm);
                var partitions = tx.GetDao<Dao.DiskPartition>();
                partitions.Create(datastore);
                partitions.Create(disk);
                tx.GetDao<Dao.DiskPartitionRelation>().Create(new M.DiskPartitionRelation(datastore.Identifier, server.Identifier));
                tx.GetDao<Dao.DiskPartitionRelation>().Create(new M.DiskPartitionRelation(disk.Identifier, vm.Identifier));
                partitions.Connect(disk, new[] { datastore });
                tx.Commit();
            }
            var detail = default(ZenvoNor.UniversalConnector.DatastoreDetail);
            ConnectorContractTests.WithAdmin(client => detail = client.QueryDatastoreDetail(Guid.Empty, datastore.Identifier));
            Assert.Equal(datastore.Name, detail.Datastore.Name);
            Assert.Equal(1, detail.VMCount);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.DiskPartition>().Delete(disk);
                tx.GetDao<Dao.DiskPartition>().Delete(datastore);
                tx.Commit();
            }
        }

        // 72.5: a template's detail by its image gives the template's name and that image (an empty detail was returned).
        [Fact]
        public void ASoftwaresDetailIsReadByItsImage()
        {
            var software = new M.Scenario { Name = "swt-" + n };
            global::ZenvoNor.DataAccess.Scenario.Create(software);
            var image = new M.ScenarioImage { Name = "swi-" + n, ScenarioId = software.Identifier };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ScenarioImage>().Create(image);
                tx.Commit();
            }
            ZenvoNor.DataAccess.SoftwareDetail detail = null;
            try
            {
                ConnectorContractTests.WithAdmin(client => detail = client.GetSoftwareDetailByScenarioImageId(image.Identifier));
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.ScenarioImage>().Delete(image);
                    tx.GetDao<Dao.Scenario>().Delete(tx.GetDao<Dao.Scenario>().Read(software.Identifier));
                    tx.Commit();
                }
            }
            Assert.Equal(software.Name, detail.Name);
            Assert.Equal(image.Identifier, detail.ScenarioImageId);
        }

        // 74.6: a Windows profile keeps its owner, organization, time zone and licence mode (only Linux kept them).
        [Fact]
        public void AWindowsProfileKeepsItsOrganization()
        {
            var profile = new M.CustomProfile { OsCustomSetting = new M.OsCustomSetting { OperatingSystemType = OperatingSystemType.WindowsServer }, OrganizedDefinition = new M.OrganizedDefinition { Owner = "o-" + n, Organization = "org", TimezoneCustomCode = "235", LicenseMode = LicenseMode.PerServer, MaxConnection = 5 } };
            M.OrganizedDefinition kept = global::ZenvoNor.UniversalConnector.ProfileUtility.GenerateTargetOrganizedDefinition(profile);
            Assert.Equal("o-" + n, kept.Owner);
            Assert.Equal("235", kept.TimezoneCustomCode);
        }
    }
}
