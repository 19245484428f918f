using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using Xunit;

namespace ZenvoNor.Tests.Cmdb
{
    // The CMDB reaches pvminf through SqlClient with the settings that Cmdb.Default reads from the
    // registry; test.sh starts the SQL Server stand-in (stubs/TdsServer) and writes those settings.
    public class SqlServerStandInTests
    {
        private static SqlConnection Open()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\Information\SQLServer"))
            {
                SqlConnection connection = new SqlConnection(string.Format(
                    @"Data Source=(local)\{0};Initial Catalog=pvminf;User ID={1};Password={2}",
                    key.GetValue("InstanceName"), key.GetValue("Account"), ZenvoNor.Encoding.Decode((string)key.GetValue("Password"))));
                connection.Open();
                return connection;
            }
        }

        [Fact]
        public void InsertReturnsTheNewIdentifierAndAParameterisedQueryReadsTheRowBack()
        {
            using (SqlConnection connection = Open())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                Guid machineId = Guid.NewGuid();
                SqlCommand insert = new SqlCommand("INSERT INTO [TBL_MachineAccessHistory] ([MachineId], [MachineName], [Revision], [LastUpdateDate]) " +
                    "OUTPUT Inserted.Identifier VALUES (@MachineId, @MachineName, @Revision, @LastUpdateDate)", connection, transaction);
                insert.Parameters.Add("@MachineId", SqlDbType.UniqueIdentifier).Value = machineId;
                insert.Parameters.Add("@MachineName", SqlDbType.NVarChar, int.MaxValue).Value = "vm01";
                insert.Parameters.Add("@Revision", SqlDbType.Int).Value = 3;
                insert.Parameters.Add("@LastUpdateDate", SqlDbType.DateTime).Value = new DateTime(2026, 12, 13, 10, 0, 0);
                object identifier = insert.ExecuteScalar();
                Assert.IsType<Guid>(identifier);

                SqlCommand select = new SqlCommand("SELECT TOP 1 Identifier, MachineName, Revision, LastUpdateDate FROM TBL_MachineAccessHistory WITH (NOLOCK) " +
                    "WHERE (MachineId = @MachineId) AND ISNULL(Charged, LastUpdateDate) = LastUpdateDate", connection, transaction);
                select.Parameters.Add("@MachineId", SqlDbType.Variant).Value = machineId;
                DataTable table = new DataTable();
                new SqlDataAdapter(select).Fill(table);
                Assert.Equal(1, table.Rows.Count);
                Assert.Equal(identifier, table.Rows[0]["Identifier"]);
                Assert.Equal("vm01", table.Rows[0]["MachineName"]);
                Assert.Equal(3, table.Rows[0]["Revision"]);
                Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0), table.Rows[0]["LastUpdateDate"]);
                Assert.Equal("LastUpdateDate", table.Columns[3].ColumnName);

                SqlCommand missing = new SqlCommand("SELECT * FROM TBL_NoSuchTable", connection, transaction);
                Assert.Equal(208, Assert.Throws<SqlException>(() => missing.ExecuteScalar()).Number);
                transaction.Rollback();
            }
        }
    

        // T-SQL's POWER keeps its first argument's type, so the DAOs' bit tests (Type & POWER(2, n)) run.
        [Fact]
        public void ABitTestWithPowerRuns()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (var tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Empty(tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>().GetReferenceMachine(Guid.NewGuid()));
                tx.Rollback();
            }
        }

        // The CMDB maintenance trims the event history beyond its newest rows (OFFSET n ROWS).
        [Fact]
        public void TheEventHistoryBeyondTheNewestRowsIsTheOldest()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (var tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                SqlCommand insert = new SqlCommand("INSERT INTO TBL_EventHistory (EventNumber, AcceptDate) VALUES (@number, @date)", tx.DbConnection, tx.DbTransaction);
                insert.Parameters.AddWithValue("@number", "oldest");
                insert.Parameters.AddWithValue("@date", new DateTime(2001, 1, 1));
                insert.ExecuteNonQuery();
                int count = (int)new SqlCommand("SELECT COUNT(*) FROM TBL_EventHistory", tx.DbConnection, tx.DbTransaction).ExecuteScalar();

                var beyond = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateBeyond(count - 1).ToList();

                Assert.Equal("oldest", Assert.Single(beyond).EventNumber);
                tx.Rollback();
            }
        }
    }
}
