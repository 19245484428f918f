using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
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

            ServiceHost host = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(address));
            host.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            try
            {
                // Mono's NetTcpBinding opens its client factory inside a TransactionScope it never
                // disposes: the client runs on a thread of its own, so the ambient transaction it
                // leaves does not reach the CMDB tests that run after this one.
                object version = null;
                var thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        var client = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                        version = client.GetPvmProductVersion();
                        client.Close();
                    }
                    catch (Exception e)
                    {
                        version = e;
                    }
                });
                thread.Start();
                thread.Join();
                Assert.Equal("7.1", version);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
