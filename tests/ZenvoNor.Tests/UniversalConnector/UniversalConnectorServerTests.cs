using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;
using Xunit;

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
    }
}
