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
    // The machines and state counts of a group as the connector's group tree reads them, and the
    // same-name check that creating a group under a parent runs.
    public class GroupMachineTests
    {
        [Fact]
        public void GroupListsItsRunningAndPoolMachinesAndCountsTheirStates()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid group = Guid.NewGuid(), running = Guid.NewGuid(), pooled = Guid.NewGuid();
            Execute("INSERT INTO TBL_Machine (Identifier, Name, SummaryStatus) VALUES ('{0}', 'run', {1})", running, (int)SummaryStatus.Normal);
            Execute("INSERT INTO TBL_Machine (Identifier, Name, SummaryStatus) VALUES ('{0}', 'pool', {1})", pooled, (int)SummaryStatus.Normal);
            Execute("INSERT INTO TBL_ServerDefinition (Identifier, RunningGroupId, MachineId) VALUES ('{0}', '{1}', '{2}')", Guid.NewGuid(), group, running);
            // A definition running in no group and a machine without a state count for no group.
            Execute("INSERT INTO TBL_ServerDefinition (Identifier, MachineId) VALUES ('{0}', '{1}')", Guid.NewGuid(), pooled);
            Execute("INSERT INTO TBL_PoolMachineRelation (ServerGroupId, MachineId) VALUES ('{0}', '{1}')", group, pooled);
            Guid unstated = Guid.NewGuid();
            Execute("INSERT INTO TBL_Machine (Identifier, Name) VALUES ('{0}', 'new')", unstated);
            Execute("INSERT INTO TBL_PoolMachineRelation (ServerGroupId, MachineId) VALUES ('{0}', '{1}')", Guid.NewGuid(), unstated);

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.BatchCollector dao = tx.GetDao<Dao.BatchCollector>();
                Assert.Equal(running, dao.GetModelGroupIdWithRunningMachines()[group][0].Identifier);
                Assert.Equal(pooled, dao.GetModelGroupIdWithPoolMachines()[group][0].Identifier);
                M.GroupMachineSummary summary = dao.CollectGroupMachineSummary(new List<Guid> { group }, dao.EnumerateGroupMachineSummary());
                Assert.Equal(2, summary.Normal);
            }
        }

        [Fact]
        public void NameIsTakenOnlyByAnotherGroupUnderTheSameParent()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid parent = Guid.NewGuid(), sibling = Guid.NewGuid();
            // A category, as the name check is the same for every group type.
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, ParentGroupId, Type) VALUES ('{0}', 'web', '{1}', {2})", sibling, parent, (int)ServerGroupType.Category);

            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                    Assert.False(dao.IsNotExistName(parent, Guid.Empty, "web"));
                    Assert.True(dao.IsNotExistName(parent, sibling, "web"));
                    Assert.True(dao.IsNotExistName(parent, Guid.Empty, "db"));
                }
            }
            finally
            {
                Execute("DELETE FROM TBL_ServerGroup WHERE Identifier = '{0}'", sibling);
            }
        }

        [Fact]
        public void AllGroupsInParentWalksDownToTheDepthAndLeavesTheGroups()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            Guid top = Guid.NewGuid(), child = Guid.NewGuid(), grandchild = Guid.NewGuid();
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, Type) VALUES ('{0}', 'walk', {1})", top, (int)ServerGroupType.Category);
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, ParentGroupId, Type) VALUES ('{0}', 'walk-g', '{1}', {2})", child, top, (int)ServerGroupType.General);
            Execute("INSERT INTO TBL_ServerGroup (Identifier, Name, ParentGroupId, Type) VALUES ('{0}', 'walk-m', '{1}', {2})", grandchild, child, (int)ServerGroupType.VM);
            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                    Assert.Equal(new HashSet<Guid> { top, child, grandchild }, new HashSet<Guid>(dao.EnumerateAllGroupInParent(top, null)));
                    Assert.Equal(new HashSet<Guid> { top, child }, new HashSet<Guid>(dao.EnumerateAllGroupInParent(top, 2)));
                    Assert.NotNull(dao.Read(top));
                }
            }
            finally
            {
                Execute("DELETE FROM TBL_ServerGroup WHERE Identifier IN ('{0}', '{1}', '{2}')", top, child, grandchild);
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
