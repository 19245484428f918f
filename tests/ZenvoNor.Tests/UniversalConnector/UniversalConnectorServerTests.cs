using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// The universal connector as its clients reach it: 053's server in a ServiceHost on 127.0.0.1 and 001's client
    /// proxy over net.tcp.
    /// </summary>
    public class UniversalConnectorServerTests
    {
        [Fact]
        public void ClientReadsTheProductVersionTheServerFindsInTheRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM"))
            {
                key.SetValue("Version", "7.1");
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";

            // Mono's ServiceHost and channel opens leave an ambient System.Transactions transaction on the thread
            // that opens them, in which the CMDB connections of later tests on that thread would try to enlist
            // (DTC): the WCF work runs on a thread of its own.
            string version = null;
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
                        version = client.GetPvmProductVersion();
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

            Assert.Null(failure);
            Assert.Equal("7.1", version);
        }

        [Fact]
        public void ARepeatedLogOffEndsWithoutFault()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";

            // WCF on a thread of its own (see above); the session holds no user, as after a first log-off.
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
                        client.LogOff();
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

            Assert.Null(failure);
        }

        // EnumerateNamedMachineProfile ('ssc show profile') requires another version's role, ApplicationManager,
        // which Authority ranks with Administrators: the administrator gets the CMDB's profiles, an account
        // with an observer role is refused.
        [Fact]
        public void AnOperationRequiringApplicationManagerRunsForTheAdministratorAndIsRefusedToAViewer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";
            Guid roleId;
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var role = new Role { Name = "uc-viewers", RoleType = RoleType.ForAll | RoleType.Observer };
                tx.GetDao<Dao.Role>().Create(role);
                var user = new UserAccount { Name = "uc-viewer", Password = global::ZenvoNor.Encoding.Encode("uc-Pass1"), CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Viewer };
                tx.GetDao<Dao.UserAccount>().Create(user);
                tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(role.Identifier, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
                tx.Commit();
                roleId = role.Identifier;
            }

            // WCF on a thread of its own (see above).
            ZenvoNor.Model.MachineProfile[] profiles = null;
            Exception refused = null;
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
                        var admin = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                        admin.LogOn("admin", "admin", null);
                        profiles = admin.EnumerateNamedMachineProfile();
                        admin.Close();
                        var viewer = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                        viewer.LogOn("uc-viewer", "uc-Pass1", null);
                        refused = Record.Exception(() => viewer.EnumerateNamedMachineProfile());
                        viewer.Abort();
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
                foreach (UserAccount user in tx.GetDao<Dao.UserAccount>().Enumerate(UserType.NotSpecified))
                {
                    if (user.Name == "uc-viewer")
                    {
                        tx.GetDao<Dao.UserAccount>().Delete(user);
                    }
                }
                foreach (Role role in tx.GetDao<Dao.Role>().Enumerate())
                {
                    if (role.Identifier == roleId)
                    {
                        tx.GetDao<Dao.Role>().Delete(role);
                    }
                }
                tx.Commit();
            }

            Assert.Null(failure);
            Assert.NotNull(profiles);
            Assert.IsAssignableFrom<FaultException>(refused);
        }
    }
}
