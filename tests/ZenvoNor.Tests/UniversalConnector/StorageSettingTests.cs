using System;
using System.Linq;
using System.ServiceModel;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// A disk array with a storage pool of two managed, shared volumes, each with a partition, made through 007's DAO as
    /// the storage providers leave them, and a general group with a host; their storage settings are made and read
    /// through the connector as the shell's add/delete storage and the console make and read them.
    /// </summary>
    public class StorageSettingTests : IClassFixture<StorageSettingTests.Storage>
    {
        public class Storage : IDisposable
        {
            readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);
            public readonly M.ServerGroup Category = new M.ServerGroup { Type = ServerGroupType.Category };
            public readonly M.ServerGroup General = new M.ServerGroup { Name = "g", Type = ServerGroupType.General, OperatingSystemType = OperatingSystemType.Linux };
            public readonly M.ServerDefinition Host = new M.ServerDefinition { HostName = "sth" };
            public readonly M.DiskArray Array = new M.DiskArray { ManagedStatus = ManagedStatus.Managed };
            public readonly M.StoragePool Pool = new M.StoragePool { PoolId = "1" };
            public readonly M.DiskVolume[] Volumes = { new M.DiskVolume(), new M.DiskVolume() };

            public Storage()
            {
                global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
                Category.Name = "stc-" + n;
                Array.Name = Pool.Name = "sta-" + n;
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(Category);
                General.ParentGroupId = Category.Identifier;
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(General);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Host.OwnerGroupId = General.Identifier;
                    tx.GetDao<Dao.ServerDefinition>().Create(Host);
                    tx.GetDao<Dao.DiskArray>().Create(Array);
                    Pool.DiskArrayId = Array.Identifier;
                    tx.GetDao<Dao.StoragePool>().Create(Pool);
                    for (int i = 0; i < Volumes.Length; i++)
                    {
                        Volumes[i].Name = "stv" + i + "-" + n;
                        Volumes[i].DiskArrayId = Array.Identifier;
                        Volumes[i].StoragePoolId = Pool.Identifier;
                        Volumes[i].ManagedStatus = ManagedStatus.Managed;
                        Volumes[i].SharedFlag = true;
                        tx.GetDao<Dao.DiskVolume>().Create(Volumes[i]);
                        tx.GetDao<Dao.DiskPartition>().Create(new M.DiskPartition { Name = Volumes[i].Name, DiskVolumeId = Volumes[i].Identifier });
                    }
                    tx.Commit();
                }
            }

            // A setting of a volume as the shell's add storage makes it.
            public HostDiskInformation Setting(int volume)
            {
                return new HostDiskInformation(new M.LogicalDiskRelation(Guid.Empty, Guid.Empty)) { DiskArray = Array, DiskVolume = Volumes[volume], DiskIndex = 1, HbaNumber = "", Lun = -1 };
            }

            public void Dispose()
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (M.DiskVolume volume in Volumes)
                    {
                        foreach (M.DiskPartition partition in tx.GetDao<Dao.DiskPartition>().Enumerate(volume).ToList())
                        {
                            tx.GetDao<Dao.LogicalDiskRelation>().DeleteRelated(partition.Identifier);
                            tx.GetDao<Dao.DiskPartition>().Delete(partition);
                        }
                        tx.GetDao<Dao.DiskVolume>().Delete(volume);
                    }
                    tx.GetDao<Dao.StoragePool>().Delete(Pool);
                    tx.GetDao<Dao.DiskArray>().Delete(Array);
                    tx.Commit();
                }
                ConnectorContractTests.DeleteGroupTree(Category.Identifier);
            }
        }

        readonly Storage s;

        public StorageSettingTests(Storage s)
        {
            this.s = s;
        }

        // 1: a group's setting reads back as the group's own (the reader looked in another table), the same volume is
        // refused to its host, and the group's settings replaced by none are gone.
        [Fact]
        public void AGroupsSettingReadsBackAndItsVolumeIsRefusedToItsHost()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateServerGroupDiskSetting(s.General.Identifier, new[] { s.Setting(1) });
                var read = Assert.Single(client.EnumerateServerGroupDiskSetting(s.General.Identifier));
                Assert.Equal(s.Volumes[1].Identifier, read.DiskVolume.Identifier);
                Assert.Equal(ProfileSource.Group, read.ParentType);
                var e = Assert.ThrowsAny<FaultException>(() => client.UpdateHostDiskSetting(s.Host.Identifier, new[] { s.Setting(1) }));
                Assert.Contains("Already registered", e.Message);
                client.UpdateServerGroupDiskSetting(s.General.Identifier, new HostDiskInformation[0]);
                Assert.Empty(client.EnumerateServerGroupDiskSetting(s.General.Identifier));
            });
        }

        // 2, 3 and 6: with one volume given to the host and one to the group, a volume's hosts are its host's only (the
        // group's relation gave a NullReferenceException), the volumes set in the group are found for the console's add
        // (Specify not used), and the host's volume reads used (HostUsedFlag was never set).
        [Fact]
        public void VolumesGivenToAHostAndAGroupAreReadAsUsedAndSet()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                client.UpdateHostDiskSetting(s.Host.Identifier, new[] { s.Setting(0) });
                client.UpdateServerGroupDiskSetting(s.General.Identifier, new[] { s.Setting(1) });
                Assert.Equal(s.Host.Identifier, Assert.Single(client.EnumerateHostByDiskVolumeId(s.Volumes[0].Identifier)).Identifier);
                Assert.Empty(client.EnumerateHostByDiskVolumeId(s.Volumes[1].Identifier));
                Assert.Contains(s.Volumes[0].Identifier, client.EnumerateAlreadySettingDiskVolumeId(s.Array.Identifier, s.General.Identifier));
                var used = client.EnumerateDiskVolumeDetailByDiskArrayId(s.Array.Identifier, ManagedStatus.Managed).ToDictionary(v => v.Name, v => v.ExtendedParameters["HostUsedFlag"]);
                Assert.Equal("1", used[s.Volumes[0].Name]);
                Assert.Equal("0", used[s.Volumes[1].Name]);
                client.UpdateHostDiskSetting(s.Host.Identifier, new HostDiskInformation[0]);
                client.UpdateServerGroupDiskSetting(s.General.Identifier, new HostDiskInformation[0]);
            });
        }

        // 4 and 5: an array's managed volumes and a pool's volumes are counted (volumes in no pool; none).
        [Fact]
        public void AnArraysManagedVolumesAndAPoolsVolumesAreCounted()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                Assert.Equal(2, client.EnumerateDiskArrayDetail().Single(a => a.Identifier == s.Array.Identifier).DiskVolumeCount);
                Assert.Equal(2, client.EnumerateStoragePoolForResourceByDiskArrayId(s.Array.Identifier).Single(p => p.Identifier == s.Pool.Identifier).DiskVolumeCount);
            });
        }
    }
}
