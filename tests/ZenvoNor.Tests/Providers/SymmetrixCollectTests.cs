using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.Symmetrix;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // The Symmetrix provider (050) collects an EM manager's arrays with SYMCLI run on this server
    // (symcfg, symdev, symmask with -output XML). Here small scripts on the PATH answer as SYMCLI
    // would; the collection writes the array, its FA ports (controllers) and their devices
    // (volumes) into the CMDB, and a failing SYMCLI marks the manager and fails the operation.
    public class SymmetrixCollectTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-symcli-" + Guid.NewGuid().ToString("N"));
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly M.Manager manager = new M.Manager();
        private readonly string symid = "0001949" + new Random().Next(10000, 99999);

        public SymmetrixCollectTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            manager.Identifier = Guid.NewGuid();
            manager.Type = ManagerType.Symmetrix;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(manager);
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
                    foreach (M.DiskVolume dv in tx.GetDao<Dao.DiskVolume>().Enumerate(da).ToList()) tx.GetDao<Dao.DiskVolume>().Delete(dv);
                    foreach (M.DiskController dc in tx.GetDao<Dao.DiskController>().Enumerate(da).ToList()) tx.GetDao<Dao.DiskController>().Delete(dc);
                    tx.GetDao<Dao.DiskArray>().Delete(da);
                }
                tx.GetDao<Dao.Manager>().Delete(manager);
                tx.Commit();
            }
            Directory.Delete(folder, true);
        }

        private void Tool(string name, string script)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, "#!/bin/sh\n" + script);
            Process.Start("chmod", "+x " + file).WaitForExit();
        }

        private static string Xml(string body)
        {
            return "cat <<'EOF'\n<?xml version=\"1.0\" standalone=\"yes\" ?>\n<SymCLI_ML><Symmetrix>" + body + "</Symmetrix></SymCLI_ML>\nEOF\n";
        }

        [Fact]
        public void CollectStorageWritesTheArrayItsPortsAndDevices()
        {
            string info = "<Symm_Info><symid>" + symid + "</symid><model>VMAX-1SE</model></Symm_Info>";
            Tool("symcfg.exe",
                "case \"$*\" in\n" +
                "  *-FA*) " + Xml(info + "<Director><Dir_Info><id>FA-7E</id></Dir_Info><Port><Port_Info><port>0</port><port_wwn>5000097208123418</port_wwn></Port_Info></Port></Director>") + ";;\n" +
                "  *-DIR*) " + Xml(info + "<Director><Dir_Info><id>FA-7E</id></Dir_Info><Port><Port_Info><port>0</port></Port_Info><Device><dev_name>00A1</dev_name><lun>001</lun></Device><Device><dev_name>00A2</dev_name><lun>002</lun></Device></Port></Director>" +
                                        "<Director><Dir_Info><id>DF-1A</id></Dir_Info></Director>") + ";;\n" +
                "  *) " + Xml(info) + ";;\n" +
                "esac\n");
            Tool("symdev.exe", Xml(info +
                "<Device><Dev_Info><dev_name>00A1</dev_name></Dev_Info><Capacity><megabytes>8631</megabytes></Capacity></Device>" +
                "<Device><Dev_Info><dev_name>00A2</dev_name></Dev_Info><Capacity><megabytes>17263</megabytes></Capacity></Device>"));
            Tool("symmask.exe", Xml(info + "<Login_History><Port_Info><director>FA-7E</director><port>0</port></Port_Info></Login_History>"));

            CollectStorage collect = new CollectStorage();
            collect.Invoke();

            Assert.Null(collect.Exception);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.DiskArray array = Assert.Single(tx.GetDao<Dao.DiskArray>().Enumerate(manager));
                Assert.Equal(symid, array.Number);
                M.DiskController port = Assert.Single(tx.GetDao<Dao.DiskController>().Enumerate(array));
                Assert.Equal("FA-7E:0", port.Name);
                Assert.Equal(new[] { "00A1:8631", "00A2:17263" },
                    tx.GetDao<Dao.DiskVolume>().Enumerate(port).Select(v => v.Name + ":" + v.Size).OrderBy(s => s).ToArray());
                Assert.Equal(ConnectionStatus.Connected, tx.GetDao<Dao.Manager>().Read(manager.Identifier).ConnectionStatus);
            }
        }

        [Fact]
        public void ASymcliThatCannotReachTheArrayMarksTheManagerAndFailsTheCollection()
        {
            Tool("symcfg.exe", "echo 'The operation failed because of a communication error' >&2\nexit 19\n");

            CollectStorage collect = new CollectStorage();
            collect.Invoke();

            Assert.IsType<OperationException>(collect.Exception);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(ConnectionStatus.Error, tx.GetDao<Dao.Manager>().Read(manager.Identifier).ConnectionStatus);
                Assert.Empty(tx.GetDao<Dao.DiskArray>().Enumerate(manager));
            }
        }
    }
}
