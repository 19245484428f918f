using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // What the shell's show commands read through 007's DAOs: a general group and its model (the
    // schema's fn_GetGroupOsType, called for every group but a category) and the disk arrays
    // (VIEW_DiskArrayWithStoragePool).
    public class GroupOsTypeAndStorageViewTests
    {
        [Fact]
        public void GeneralGroupTakesItsOsTypeAndItsModelTheGroups()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid category = Guid.NewGuid(), general = Guid.NewGuid(), model = Guid.NewGuid(), setting = Guid.NewGuid();
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, Type) VALUES ('{0}', 'os-cat', {1})", category, (int)ServerGroupType.Category);
            // The general group's OS type stands in its OS setting only, the model (a VM model) has none.
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, ParentGroupId, Type, OperatingSystemType) VALUES ('{0}', 'os-grp', '{1}', {2}, 0)", general, category, (int)ServerGroupType.General);
            Execute("INSERT INTO TBL_OsCustomSetting (Identifier, OperatingSystemType) VALUES ('{0}', 2)", setting);
            Execute("INSERT INTO TBL_OsCustomSettingRelation (TargetId, OsCustomSettingId) VALUES ('{0}', '{1}')", general, setting);
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, ParentGroupId, Type) VALUES ('{0}', 'os-model', '{1}', {2})", model, general, (int)ServerGroupType.VM);
            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                    Assert.Equal(2, (int)dao.Read(general).OperatingSystemType);
                    Assert.Equal(2, (int)dao.Read(model).OperatingSystemType);
                    Assert.Equal(0, (int)dao.Read(category).OperatingSystemType);
                }
            }
            finally
            {
                Execute("DELETE FROM TBL_ServerGroup WHERE Identifier IN ('{0}', '{1}', '{2}')", category, general, model);
                Execute("DELETE FROM TBL_OsCustomSettingRelation WHERE TargetId = '{0}'", general);
                Execute("DELETE FROM TBL_OsCustomSetting WHERE Identifier = '{0}'", setting);
            }
        }

        [Fact]
        public void DiskArrayCountsItsPoolsAndVolumes()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid array = Guid.NewGuid(), pool = Guid.NewGuid();
            Execute("INSERT INTO TBL_DiskArray (Identifier, Name) VALUES ('{0}', 'i28-array')", array);
            Execute("INSERT INTO TBL_StoragePool (Identifier, DiskArrayId, Name) VALUES ('{0}', '{1}', 'pool0')", pool, array);
            Execute("INSERT INTO TBL_DiskVolume (Identifier, Name, DiskArrayId, StoragePoolId) VALUES ('{0}', 'lv0', '{1}', '{2}')", Guid.NewGuid(), array, pool);
            Execute("INSERT INTO TBL_DiskVolume (Identifier, Name, DiskArrayId, ManagedStatus) VALUES ('{0}', 'lv1', '{1}', 2)", Guid.NewGuid(), array);
            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    M.DiskArrayDetail detail = null;
                    foreach (M.DiskArrayDetail d in tx.GetDao<Dao.DiskArrayDetail>().Enumerate())
                    {
                        if (d.Identifier == array)
                        {
                            detail = d;
                        }
                    }
                    Assert.NotNull(detail);
                    Assert.Equal("i28-array", detail.Name);
                    Assert.Equal(1, detail.StoragePoolCount);
                    Assert.Equal(1, detail.DiskVolumeCount); // the managed ones, which the shell and the console show
                    Assert.Equal(2, detail.AllDiskVolumeCount);
                }
            }
            finally
            {
                Execute("DELETE FROM TBL_DiskVolume WHERE DiskArrayId = '{0}'", array);
                Execute("DELETE FROM TBL_StoragePool WHERE Identifier = '{0}'", pool);
                Execute("DELETE FROM TBL_DiskArray WHERE Identifier = '{0}'", array);
            }
        }

        [Fact]
        public void PoolIsReadByItsManagedStatusAndVlanDetailNamesThePortsOfAVlan()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            // A pool written through the DAO is listed too, asked by the console's status (SuppliedManaged).
            M.StoragePool written = new M.StoragePool { Name = "dao-pool" };
            Guid managed = Guid.NewGuid(), discovered = Guid.NewGuid(), device = Guid.NewGuid(), port = Guid.NewGuid(), vlan = Guid.NewGuid();
            Execute("INSERT INTO TBL_StoragePool (Identifier, Name, ManagedStatus) VALUES ('{0}', 'managed-pool', {1})", managed, (int)ManagedStatus.Managed);
            Execute("INSERT INTO TBL_StoragePool (Identifier, Name, ManagedStatus) VALUES ('{0}', 'found-pool', {1})", discovered, (int)ManagedStatus.Discovered);
            Execute("INSERT INTO TBL_NetworkDevice (Identifier, Name) VALUES ('{0}', 'sw-vlan')", device);
            Execute("INSERT INTO TBL_DevicePort (Identifier, ParentId, Name) VALUES ('{0}', '{1}', 'p1')", port, device);
            Execute("INSERT INTO TBL_DeviceVlan (Identifier, Name, VlanId) VALUES ('{0}', 'v3001', 3001)", vlan);
            Execute("INSERT INTO TBL_DeviceVlanRelation (DeviceVlanId, TargetId) VALUES ('{0}', '{1}')", vlan, port);
            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.StoragePool>().Create(written);
                    List<Guid> pools = new List<Guid>();
                    foreach (M.StoragePool pool in tx.GetDao<Dao.StoragePool>().Enumerate(ManagedStatus.SuppliedManaged))
                    {
                        pools.Add(pool.Identifier);
                    }
                    Assert.Contains(managed, pools);
                    Assert.Contains(written.Identifier, pools);
                    Assert.DoesNotContain(discovered, pools);

                    M.VlanSetting setting = null;
                    foreach (M.VlanSetting s in tx.GetDao<Dao.BatchCollector>().EnumerateVlanSetting())
                    {
                        if (s.VlanId == 3001) setting = s;
                    }
                    Assert.Equal("v3001", setting.UsedVlanInfo[0].VlanName);
                    Assert.Equal("sw-vlan", setting.UsedVlanInfo[0].DeviceName);
                    Assert.Equal("p1", setting.UsedVlanInfo[0].PortName);
                }
            }
            finally
            {
                Execute("DELETE FROM TBL_StoragePool WHERE Identifier IN ('{0}', '{1}')", managed, discovered);
                Execute("DELETE FROM TBL_DeviceVlanRelation WHERE DeviceVlanId = '{0}'", vlan);
                Execute("DELETE FROM TBL_DeviceVlan WHERE Identifier = '{0}'", vlan);
                Execute("DELETE FROM TBL_DevicePort WHERE Identifier = '{0}'", port);
                Execute("DELETE FROM TBL_NetworkDevice WHERE Identifier = '{0}'", device);
            }
        }

        private static void Execute(string format, params object[] values)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\Information\SQLServer"))
            using (SqlConnection connection = new SqlConnection(string.Format(
                @"Data Source=(local)\{0};Initial Catalog=pvminf;User ID={1};Password={2}",
                key.GetValue("InstanceName"), key.GetValue("Account"), ZenvoNor.Encoding.Decode((string)key.GetValue("Password")))))
            {
                connection.Open();
                new SqlCommand(string.Format(format, values), connection).ExecuteNonQuery();
            }
        }
    }
}
