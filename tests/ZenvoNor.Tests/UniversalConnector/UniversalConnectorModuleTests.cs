using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// The connector module as ComponentManager runs it: Load opens the host from PvmService's App.config (moved
    /// to a free port), and Unload, on the same thread, closes it and saves the graph settings through the CMDB.
    /// </summary>
    public class UniversalConnectorModuleTests
    {
        public class Module : MarshalByRefObject
        {
            public bool Load() { return UniversalConnectorHost.Instance.Load(); }
            public bool Unload() { return UniversalConnectorHost.Instance.Unload(); }
        }

        [Fact]
        public void UnloadReachesTheCmdbOnTheThreadThatLoadedTheModule()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string appConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/PvmService/App.config");
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, File.ReadAllText(appConfig).Replace("net.tcp://localhost:26102/", "net.tcp://127.0.0.1:" + port + "/"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            // A domain of its own: the host's static state and the thread's ambient transaction stay in it.
            var domain = AppDomain.CreateDomain("UniversalConnector", null, setup);
            try
            {
                var module = (Module)domain.CreateInstanceAndUnwrap(typeof(Module).Assembly.FullName, typeof(Module).FullName);
                Assert.True(module.Load());
                // Mono's listener leaves a TransactionScope on this thread; the CMDB work of Unload fails in it
                // unless the host's open put the thread's ambient transaction back.
                Assert.True(module.Unload());
            }
            finally
            {
                File.Delete(configFile);
            }
        }

        // The host that Load opens takes its throttling from App.config: Mono reads no new connection while it holds as
        // many sessions as the smaller of its session and call limits (by default 10 and 16).
        [Fact]
        public void TheHostTakesTwentyConcurrentSessions()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string appConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/PvmService/App.config");
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, File.ReadAllText(appConfig).Replace("net.tcp://localhost:26102/", "net.tcp://127.0.0.1:" + port + "/"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            var domain = AppDomain.CreateDomain("UniversalConnector", null, setup);
            var module = (Module)domain.CreateInstanceAndUnwrap(typeof(Module).Assembly.FullName, typeof(Module).FullName);
            Assert.True(module.Load());
            File.Delete(configFile);

            // The clients on a thread of their own (Mono leaves an ambient transaction on the thread that opens them);
            // Mono's client waits for an unread connection's answer past its open timeout: aborted after 30 s.
            var clients = new List<global::UniversalConnectorServerClient>();
            Exception failure = null;
            Thread worker = new Thread(() =>
            {
                try
                {
                    for (int i = 0; i < 20; i++)
                    {
                        clients.Add(new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer")));
                        clients[i].LogOff();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            worker.Start();
            bool answered = worker.Join(TimeSpan.FromSeconds(30));
            clients.ForEach(c => c.Abort());
            worker.Join();
            Assert.True(module.Unload());
            Assert.True(answered);
            Assert.Null(failure);
        }
    }
}
