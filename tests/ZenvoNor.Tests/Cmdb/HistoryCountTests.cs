using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // The CMDB maintenance (027 MaintenanceCmdb.GetCurrentHistoryCount) trims the histories by the
    // counts that the DAOs read from sysindexes; a row written in the transaction is counted in it.
    public class HistoryCountTests
    {
        [Fact]
        public void TheLogHistoryCountIsTheTablesRowCount()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Maintenance.GetTransaction())
            {
                Dao.ManagementLogHistory dao = tx.GetDao<Dao.ManagementLogHistory>();
                int before = dao.GetCount();
                M.ManagementLogHistory log = new M.ManagementLogHistory();
                log.Identifier = Guid.NewGuid();
                log.EntryDate = DateTime.UtcNow;
                log.Message = "history count";
                dao.Create(log);
                Assert.Equal(before + 1, dao.GetCount());
            }
        }
    }
}
