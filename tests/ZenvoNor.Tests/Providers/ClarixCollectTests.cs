using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.Clarix;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // The Clarix provider (050) collects its arrays with the Navisphere CLI run on this server
    // (navicli.exe for an array registered without a user). Here a small script on the PATH answers
    // as the CLI would; the collection writes the array, its RAID group, LUNs and the storage group's
    // SP port (a controller with the LUN at its HLU) into the CMDB, and a CLI that cannot reach the
    // array's agent marks the manager and fails the operation.
    public class ClarixCollectTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-navicli-" + Guid.NewGuid().ToString("N"));
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly M.Manager manager = new M.Manager();
        private readonly M.DiskArray array = new M.DiskArray();

        public ClarixCollectTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            manager.Identifier = Guid.NewGuid();
            manager.Type = ManagerType.Clarix;
            array.Identifier = Guid.NewGuid();
            array.Name = "cx-" + new Random().Next(10000, 99999);
            array.IpAddress = System.Net.IPAddress.Loopback;
            array.ManagedStatus = ManagedStatus.Managed;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(manager);
                tx.GetDao<Dao.DiskArray>().Create(array);
                tx.GetDao<Dao.DiskArray>().Connect(manager, new[] { array });
                tx.Commit();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (M.DiskArray da in tx.GetDao<Dao.DiskArray>().Enumerate(manager).ToList())
                {
                    foreach (M.DiskController dc in tx.GetDao<Dao.DiskController>().Enumerate(da).ToList()) tx.GetDao<Dao.DiskController>().Delete(dc);
                    foreach (M.DiskVolume dv in tx.GetDao<Dao.DiskVolume>().Enumerate(da).ToList()) tx.GetDao<Dao.DiskVolume>().Delete(dv);
                    foreach (M.StoragePool sp in tx.GetDao<Dao.StoragePool>().Enumerate(da).ToList()) tx.GetDao<Dao.StoragePool>().Delete(sp);
                    foreach (M.DevicePort dp in tx.GetDao<Dao.DevicePort>().Enumerate(da).ToList()) tx.GetDao<Dao.DevicePort>().Delete(dp);
                    tx.GetDao<Dao.DiskArray>().Delete(da);
                }
                tx.GetDao<Dao.Manager>().Delete(manager);
                tx.Commit();
            }
            Directory.Delete(folder, true);
        }

        private void Navicli(string script)
        {
            string file = Path.Combine(folder, "navicli.exe");
            File.WriteAllText(file, "#!/bin/sh\n" + script);
            Process.Start("chmod", "+x " + file).WaitForExit();
        }

        private static string Answer(string text)
        {
            return "cat <<'EOF'\n" + text + "\nEOF\n";
        }

        [Fact]
        public void CollectStorageWritesTheArrayItsRaidGroupLunsAndStorageGroup()
        {
            Navicli(
                "case \"$*\" in\n" +
                "  *getall\\ -array*) " + Answer("Agent/Host Information\n-----------------------\nSerial No:           APM00111000222\nModel:               CX4-120") + ";;\n" +
                "  *port\\ -list\\ -sp*) " + Answer("Information about each SPPORT:\n\nSP Name:             SP A\nSP Port ID:          0\nSP UID:              50:06:01:60:C1:E0:13:F7:50:06:01:60:41:E0:13:F7\nLink Status:         Up") + ";;\n" +
                "  *port\\ -list*) " + Answer("Information about each HBA:\n\nHBA UID:                 20:00:00:00:C9:12:34:56:10:00:00:00:C9:12:34:56\nServer Name:             host1\nInformation about each port of this HBA:\n\n    SP Name:               SP A\n    SP Port ID:            0\n    Logged In:             YES\n    StorageGroup Name:     SG1\n\nInformation about each SPPORT:\n\nSP Name:             SP A\nSP Port ID:          0") + ";;\n" +
                "  *getall\\ -rg*) " + Answer("RaidGroup ID:                              0\nRaidGroup Type:                            r5\nRaw Capacity (Blocks):                     4194304\nLogical Capacity (Blocks):                 4194304\nFree Capacity (Blocks,non-contiguous):     2097152") + ";;\n" +
                "  *storagepool\\ -list*) ;;\n" +
                "  *getall\\ -lun*) " + Answer("LOGICAL UNIT NUMBER 0\nName                        LUN 0\nRAIDGroup ID:               0\nLUN Capacity(Megabytes):    512\nUID:                        60:06:01:60:00:00:00:00\n\nLOGICAL UNIT NUMBER 1\nName                        LUN 1\nRAIDGroup ID:               0\nLUN Capacity(Megabytes):    256\nUID:                        60:06:01:60:00:00:00:01") + ";;\n" +
                "  *getall\\ -sg*) " + Answer("Storage Group Name:    SG1\nStorage Group UID:     8A:00\nHBA/SP Pairs:\n\n  HBA UID                                          SP Name     SPPort\n  -------                                          -------     ------\n  20:00:00:00:C9:12:34:56:10:00:00:00:C9:12:34:56   SP A         0\n\nHLU/ALU Pairs:\n\n  HLU Number     ALU Number\n  ----------     ----------\n    3               1\nShareable:             YES") + ";;\n" +
                "  *) exit 3;;\n" +
                "esac\n");

            CollectStorage collect = new CollectStorage();
            collect.Invoke();

            Assert.Null(collect.Exception);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.DiskArray read = Assert.Single(tx.GetDao<Dao.DiskArray>().Enumerate(manager));
                Assert.Equal("APM00111000222", read.SerialNumber);
                M.StoragePool pool = Assert.Single(tx.GetDao<Dao.StoragePool>().Enumerate(read));
                Assert.Equal("0", pool.PoolId);
                Assert.Equal(StoragePoolType.RaidGroup, pool.Type);
                Assert.Equal(new[] { "LUN 0:512", "LUN 1:256" },
                    tx.GetDao<Dao.DiskVolume>().Enumerate(read).Select(v => v.Name + ":" + v.Size).OrderBy(s => s).ToArray());
                M.DiskController port = Assert.Single(tx.GetDao<Dao.DiskController>().Enumerate(read));
                Assert.Equal("SG1(SP A 0)", port.Name);
                M.DiskVolume lun = Assert.Single(tx.GetDao<Dao.DiskVolume>().Enumerate(port));
                Assert.Equal(1, lun.Number);
                Assert.Equal(3, tx.GetDao<Dao.DiskVolumeRelation>().Read(lun.Identifier, port.Identifier).Lun);
                Assert.Equal(ConnectionStatus.Connected, tx.GetDao<Dao.Manager>().Read(manager.Identifier).ConnectionStatus);
            }
        }

        [Fact]
        public void ACliThatCannotReachTheAgentMarksTheManagerAndFailsTheCollection()
        {
            Navicli("echo 'Could not connect to the specified host'\nexit 1\n");

            CollectStorage collect = new CollectStorage();
            collect.Invoke();

            Assert.IsType<OperationException>(collect.Exception);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(ConnectionStatus.Abnormal, tx.GetDao<Dao.Manager>().Read(manager.Identifier).ConnectionStatus);
                Assert.True(string.IsNullOrEmpty(Assert.Single(tx.GetDao<Dao.DiskArray>().Enumerate(manager)).SerialNumber));
            }
        }
    }
}
