using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // Maintenance mode as 001's ac_pvm sets it: the connector's SetMaintenanceMode, then 007's Dao.Machine reads
    // the state back as its readers compare it.
    public class MaintenanceModeTests : IDisposable
    {
        // The reservation table that SetMaintenanceMode reserves the machine in (008's ReserveResource opens it as a
        // client), which the service holds in Host mode: without it the table's file may not exist yet.
        private readonly Reservation host;

        public MaintenanceModeTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        // 022's SetMaintenanceStatus part in its Modify mode releases the owner that a spec clears (it took the spec's
        // owner as the new value, so a release set maintenance again).
        [Fact]
        public void TheMaintenancePartReleasesTheOwnerItsSpecClears()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var machine = new global::ZenvoNor.Model.Machine { Name = "maintenance-part-test", ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
            machine = global::ZenvoNor.DataAccess.Machine.Read(machine.Identifier);
            machine.SetMaintenance(MaintenanceOwner.User);
            global::ZenvoNor.DataAccess.Machine.Update(machine);

            var part = new global::ZenvoNor.ActionSequence.Parts.SetMaintenanceStatus();
            part.SetPartsParameter("maintenance-part", 1, new System.Collections.Generic.Dictionary<string, object>
            {
                { global::ZenvoNor.ActionSequence.Parts.SetMaintenanceStatus.MACHINE, machine },
                { global::ZenvoNor.ActionSequence.Parts.SetMaintenanceStatus.MACHINESTATUSMODE, MachineStatusMode.Modify },
                { global::ZenvoNor.ActionSequence.Parts.SetMaintenanceStatus.MAINTENANCEOWNER, new[] { new global::ZenvoNor.Model.MaintenanceOwnerSpec { Owner = MaintenanceOwner.User, Set = false } } },
                { global::ZenvoNor.ActionSequence.Parts.SetMaintenanceStatus.DISKMOVEOPTION, default(DiskMoveOption) },
            });
            part.Invoke();

            Assert.Equal(MaintenanceStatus.Off, Read(machine.Identifier));
        }

        [Fact]
        public void MachinePutIntoMaintenanceReadsOnAndOffAfterRelease()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var machine = new global::ZenvoNor.Model.Machine { Name = "maintenance-test", ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";

            // WCF on a thread of its own (Mono leaves an ambient transaction on the thread that opens it).
            MaintenanceStatus afterOn = MaintenanceStatus.Unknown, afterOff = MaintenanceStatus.Unknown;
            Exception failure = null;
            Thread worker = new Thread(() =>
            {
                try
                {
                    ServiceHost host = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(address));
                    host.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), new NetTcpBinding(SecurityMode.None), "");
                    host.Open();
                    try
                    {
                        var client = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                        Assert.Equal(UserAccountType.Administrators, client.LogOn("admin", "admin", null));
                        Assert.Empty(client.SetMaintenanceMode(new[] { machine.Identifier }, MaintenanceStatus.On));
                        afterOn = Read(machine.Identifier);
                        Assert.Empty(client.SetMaintenanceMode(new[] { machine.Identifier }, MaintenanceStatus.Off));
                        afterOff = Read(machine.Identifier);
                        client.LogOff();
                        client.Close();
                    }
                    finally
                    {
                        host.Close();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            worker.Start();
            worker.Join();
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Delete(machine);
                tx.Commit();
            }

            Assert.Null(failure);
            Assert.Equal(MaintenanceStatus.On, afterOn);
            Assert.Equal(MaintenanceStatus.Off, afterOff);
        }

        // Read on a thread without the WCF thread's ambient transaction.
        private static MaintenanceStatus Read(Guid id)
        {
            MaintenanceStatus status = MaintenanceStatus.Unknown;
            Thread reader = new Thread(() =>
            {
                try
                {
                    using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        status = tx.GetDao<Dao.Machine>().Read(id).MaintenanceStatus;
                    }
                }
                catch (Exception)
                {
                }
            });
            reader.Start();
            reader.Join();
            return status;
        }
    }
}
