using System;
using System.Data.SqlClient;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // The resources that the machines of a resource pool compound consume (all of them) and use
    // (the powered-on ones), as the compound DAO sums them for its consumption checks.
    public class ResourceSummaryTests
    {
        [Fact]
        public void ConsumedCountsEveryMachineOfTheCompoundAndUsedOnlyThePoweredOnOnes()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid rpc = Guid.NewGuid();
            Guid[] machines = { Guid.NewGuid(), Guid.NewGuid() };
            Execute("INSERT INTO TBL_ResourcePoolCompound (Identifier, ParentId, Name) VALUES ('{0}', '{1}', 'rpc')", rpc, Guid.Empty);
            for (int i = 0; i < 2; i++)
            {
                Guid sdef = Guid.NewGuid(), cpu = Guid.NewGuid(), memory = Guid.NewGuid(), disk = Guid.NewGuid();
                // machine 0: on, 2 vCPUs, 4096 MB, a 100 GB disk, capacity 2; machine 1: off, 4, 2048, 50, 3.
                Execute("INSERT INTO TBL_Machine (Identifier, Name, Capacity, PowerStatus) VALUES ('{0}', 'vm', {1}, {2})", machines[i], 2 + i, i == 0 ? (int)PowerStatus.On : (int)PowerStatus.Off);
                Execute("INSERT INTO TBL_ServerDefinition (Identifier, MachineId) VALUES ('{0}', '{1}')", sdef, machines[i]);
                Execute("INSERT INTO TBL_ResourceConsumptionRelation (TargetId, ResourcePoolId) VALUES ('{0}', '{1}')", sdef, rpc);
                Execute("INSERT INTO TBL_Parts (Identifier, Type, Quantity, Spec) VALUES ('{0}', {1}, {2}, 2000)", cpu, (int)PartsType.Processor, 2 + 2 * i);
                Execute("INSERT INTO TBL_Parts (Identifier, Type, Quantity, Spec) VALUES ('{0}', {1}, {2}, {2})", memory, (int)PartsType.Memory, 4096 >> i);
                Execute("INSERT INTO TBL_DiskVolume (Identifier, Size) VALUES ('{0}', {1})", disk, 100 >> i);
                Execute("INSERT INTO TBL_MachineRelation (TargetId, MachineId) VALUES ('{0}', '{1}')", cpu, machines[i]);
                Execute("INSERT INTO TBL_MachineRelation (TargetId, MachineId) VALUES ('{0}', '{1}')", memory, machines[i]);
                Execute("INSERT INTO TBL_DiskVolumeRelation (DiskVolumeId, TargetId) VALUES ('{0}', '{1}')", disk, machines[i]);
            }

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.ResourceSummary consumed = tx.GetDao<Dao.ResourcePoolCompound>().GetResourceSummary(rpc, SummaryType.Consumed);
                Assert.Equal(new long[] { 6, 6144, 150, 5, 2 }, new[] { consumed.CpuQuantity, consumed.MemoryQuantity, consumed.StorageSize, consumed.MachineCapacity, consumed.MachineNumber });
                M.ResourceSummary used = tx.GetDao<Dao.ResourcePoolCompound>().GetResourceSummary(rpc, SummaryType.Used);
                Assert.Equal(new long[] { 2, 4096, 100, 2, 1 }, new[] { used.CpuQuantity, used.MemoryQuantity, used.StorageSize, used.MachineCapacity, used.MachineNumber });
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
