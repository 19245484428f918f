using System.Net;
using System.Net.Sockets;
using Xunit;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.AliveMonitoring;

namespace ZenvoNor.Tests.Providers
{
    /// <summary>035 alive monitoring: a round of port checks gives Alive for a listening port and Unalive for a closed one.</summary>
    public class PimPortMonitorTests
    {
        private class PortTarget : IPortTarget
        {
            public Machine Machine { get { return null; } }
            public IPAddress MonitoringIPAddress { get { return IPAddress.Loopback; } }
            public string MonitoringPort { get; set; }
            public bool EnablePortMonitor { get { return true; } }
            public bool HighPriority { get { return false; } }
            public bool PortMonitorCompleted { get; set; }
            public HardwarePartsState PortResult { get; set; }
        }

        [Fact]
        public void PortRoundMarksListeningPortAliveAndClosedPortUnalive()
        {
            AliveMonitorScheduler.RegularAliveMonitorConfig = new RegularAliveMonitoringConfiguration
            {
                EnablePortMonitor = true, PortMinThreads = 1, PortMaxThreads = 1,
                PortConnectRetry = 0, PortConnectTimeout = 1, PortBlockBorder = 1,
            };
            TcpListener open = new TcpListener(IPAddress.Loopback, 0);
            open.Start();
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            PortTarget alive = new PortTarget { MonitoringPort = ((IPEndPoint)open.LocalEndpoint).Port.ToString() };
            PortTarget dead = new PortTarget { MonitoringPort = closedPort.ToString() };
            PortConnectThreadManager manager = new PortConnectThreadManager();
            try
            {
                manager.Load();
                manager.Start();
                manager.MonitorRequest(alive);
                manager.MonitorRequest(dead);
                manager.Join();
            }
            finally
            {
                manager.UnLoad();
                open.Stop();
            }

            Assert.True(alive.PortMonitorCompleted);
            Assert.Equal(HardwarePartsState.Alive, alive.PortResult);
            Assert.True(dead.PortMonitorCompleted);
            Assert.Equal(HardwarePartsState.Unalive, dead.PortResult);
        }
    }
}
