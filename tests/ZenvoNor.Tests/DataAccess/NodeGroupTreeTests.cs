using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.DataAccess
{
    // 008 Node's group tree over the CMDB: a top group's item carries the machine states of its whole
    // subtree, walked by the recursive ServerGroupEntries query (a CTE naming itself).
    public class NodeGroupTreeTests
    {
        private static M.ServerGroup Group(string name, Guid parent)
        {
            M.ServerGroup group = new M.ServerGroup();
            group.Identifier = Guid.NewGuid();
            group.Name = name;
            group.ParentGroupId = parent;
            group.Type = ServerGroupType.Category;
            return group;
        }

        [Fact]
        public void ATopGroupCountsTheMachinesOfItsSubGroups()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.ServerGroup top = Group("tree-" + Guid.NewGuid().ToString("N").Substring(0, 8), Guid.Empty);
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(top);
            M.ServerGroup sub = Group("sub", top.Identifier);
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(sub);
            Guid machine = Guid.NewGuid();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                SqlCommand insert = new SqlCommand("INSERT INTO TBL_Machine (Identifier, Name, SummaryStatus) VALUES (@id, @name, @status); INSERT INTO TBL_PoolMachineRelation (MachineId, ServerGroupId) VALUES (@id, @group)", tx.DbConnection, tx.DbTransaction);
                insert.Parameters.AddWithValue("@id", machine);
                insert.Parameters.AddWithValue("@name", top.Name + "-m");
                insert.Parameters.AddWithValue("@status", (int)SummaryStatus.Error);
                insert.Parameters.AddWithValue("@group", sub.Identifier);
                insert.ExecuteNonQuery();
                tx.Commit();
            }

            ZenvoNor.DataAccess.TreeNodeItem item;
            try
            {
                item = ZenvoNor.DataAccess.Node.EnumerateGroupTop().Single(i => i.Guid == top.Identifier);
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    SqlCommand delete = new SqlCommand("DELETE FROM TBL_PoolMachineRelation WHERE MachineId = @id; DELETE FROM TBL_Machine WHERE Identifier = @id", tx.DbConnection, tx.DbTransaction);
                    delete.Parameters.AddWithValue("@id", machine);
                    delete.ExecuteNonQuery();
                    tx.Commit();
                }
                ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree(top.Identifier);
            }

            Assert.Equal(1, item.GroupMachineSummary.Error);
            Assert.Equal(0, item.GroupMachineSummary.Normal);
        }
    }
}
