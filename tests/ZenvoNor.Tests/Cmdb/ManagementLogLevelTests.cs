using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // 027's ManagementLog queues the log lines its callers put and writes them to the CMDB; 053's
    // latest log list (EnumerateLatestJobInformation: level Debug, no user list for an account
    // without roles) and the shell's show log (EnumerateLogHistory: a level, the last days) read them
    // back through 007's DAO (show log -all: from DateTime.MinValue), and 048/040 read each line's level as
    // its number.
    public class ManagementLogLevelTests
    {
        private static string Write(EventHistoryLevel level, string eventNumber)
        {
            ManagementLog.InformationLog(eventNumber, level, "log level " + level);
            ManagementLog.ManagementLogQueueWorkerThread(100000);
            return eventNumber;
        }

        [Fact]
        public void TheLatestLogListHoldsAWrittenLine()
        {
            string eventNumber = Write(EventHistoryLevel.Warning, "T" + Guid.NewGuid().ToString("N").Substring(0, 12));
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                List<M.ManagementLogHistory> logs = tx.GetDao<Dao.ManagementLogHistory>()
                    .Enumerate(EventHistoryLevel.Debug, Guid.Empty, null, SortOrder.Descending, 1000).ToList();
                M.ManagementLogHistory log = Assert.Single(logs, l => l.EventIndividualNumber == eventNumber);
                Assert.Equal(EventHistoryLevel.Warning, (EventHistoryLevel)int.Parse(log.LogLevel));
            }
        }

        // The console's event detail lists an event's lines as 053's EnumerateLogHistoryByEventNumber reads them:
        // by the type and index its number stands for.
        [Fact]
        public void AnEventsLinesAreReadBackByItsNumbersTypeAndIndex()
        {
            string eventNumber = Write(EventHistoryLevel.Warning, ManagementLog.AssignEventNumber(EventHistoryNumberType.ProviderEvent));
            EventHistoryNumberType type;
            int index;
            Assert.True(ZenvoNor.UniversalConnector.EventUtility.ConvertEventNumber(eventNumber, out type, out index));
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Single(tx.GetDao<Dao.ManagementLogHistory>().EnumerateByEventIndex(EventHistoryLevel.Normal, type, index),
                    l => l.EventIndividualNumber == eventNumber);
            }
        }

        [Fact]
        public void ALevelFilterTakesThatLevelAndTheMoreImportantOnes()
        {
            string warning = Write(EventHistoryLevel.Warning, "T" + Guid.NewGuid().ToString("N").Substring(0, 12));
            string detail = Write(EventHistoryLevel.Detail, "T" + Guid.NewGuid().ToString("N").Substring(0, 12));
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                List<string> numbers = tx.GetDao<Dao.ManagementLogHistory>()
                    .Enumerate(EventHistoryLevel.Normal, DateTime.MaxValue, DateTime.MinValue, SortOrder.Descending)
                    .Select(l => l.EventIndividualNumber).ToList();
                Assert.Contains(warning, numbers);
                Assert.DoesNotContain(detail, numbers);
            }
        }
    }
}
