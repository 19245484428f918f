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

        static void DeleteProfiles(string prefix)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (MonitoringProfile stored in tx.GetDao<Dao.MonitoringProfile>().Enumerate().Where(p => p.Name.StartsWith(prefix)).ToList())
                {
                    tx.GetDao<Dao.MonitoringProfile>().Delete(stored);
                }
                tx.Commit();
            }
        }

        // A profile is read with its settings (show, export and the console's edit read none), and an update that
        // leaves one out removes that one only, as "monitoringprofile update -delperfinfo" sends it.
        [Fact]
        public void AProfileIsReadWithItsSettingsAndAnUpdateRemovesOnlyTheOneLeftOut()
        {
            string name = "mps-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateMonitoringProfile(new MonitoringProfile { Name = name, Enabled = true, MonitoringSettings = new[] {
                        new MonitoringSetting { MetricId = 1, Name = "CPU Usage (%)", Interval = 300 },
                        new MonitoringSetting { MetricId = 11, Name = "Guest CPU Usage (%)", Interval = 300 } } });
                    MonitoringProfile read = client.EnumerateReferenceMonitoringProfile().Single(p => p.Name == name);
                    Assert.Equal(new[] { 1, 11 }, read.MonitoringSettings.Select(e => e.MetricId).OrderBy(e => e));
                    read.MonitoringSettings = read.MonitoringSettings.Where(e => e.MetricId != 11).ToArray();
                    client.UpdateMonitoringProfile(read);
                    Assert.Equal(new[] { 1 }, client.EnumerateReferenceMonitoringProfile().Single(p => p.Name == name).MonitoringSettings.Select(e => e.MetricId));
                });
            }
            finally
            {
                DeleteProfiles(name);
            }
        }

        // A copy, as the console's profile list makes it, is a new profile with its own id and settings (it had the
        // original's id, and every later listing failed on the duplicate).
        [Fact]
        public void ACopyIsANewProfileWithItsOwnIdAndSettings()
        {
            string name = "mpc-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateMonitoringProfile(new MonitoringProfile { Name = name, Enabled = true, MonitoringSettings = new[] {
                        new MonitoringSetting { MetricId = 1, Name = "CPU Usage (%)", Interval = 300 } } });
                    MonitoringProfile original = client.EnumerateReferenceMonitoringProfile().Single(p => p.Name == name);
                    client.CopyMonitoringProfile(new[] { original.Identifier });
                    MonitoringProfile copy = client.EnumerateReferenceMonitoringProfile().Single(p => p.Name == name + "[2]");
                    Assert.NotEqual(original.Identifier, copy.Identifier);
                    Assert.Equal(new[] { 1 }, copy.MonitoringSettings.Select(e => e.MetricId));
                    Assert.NotEqual(original.MonitoringSettings[0].Identifier, copy.MonitoringSettings[0].Identifier);
                });
            }
            finally
            {
                DeleteProfiles(name);
            }
        }
    }
}
