using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    public class MonitoringProfileTests
    {
        // A profile as "monitoringprofile create" sends it (enabled, not taken over) reads back as such from the
        // list "monitoringprofile show -profile" reads, so the shell shows its name and not "Do not monitor".
        [Fact]
        public void ACreatedMonitoringProfileReadsBackEnabled()
        {
            string name = "mp-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            MonitoringProfile read = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateMonitoringProfile(new MonitoringProfile { Name = name, Description = "d1", Enabled = true, TakeOverFlag = false, MonitoringSettings = new MonitoringSetting[0] });
                    read = client.EnumerateReferenceMonitoringProfile().Single(p => p.Name == name);
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    MonitoringProfile stored = tx.GetDao<Dao.MonitoringProfile>().FindByName(name);
                    if (stored != null)
                    {
                        tx.GetDao<Dao.MonitoringProfile>().Delete(stored);
                    }
                    tx.Commit();
                }
            }

            Assert.True(read.Enabled);
            Assert.False(read.TakeOverFlag);
        }
    }
}
