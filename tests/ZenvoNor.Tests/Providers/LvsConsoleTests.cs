using System.IO;
using System.Net;
using Xunit;
using ZenvoNor.Provider.SLBProvider;

namespace ZenvoNor.Tests.Providers
{
    // The SLB provider reads the load balancer's service table from what "ipvsadm -Ln" prints on
    // the LVS host: each service with its scheduler and persistence, and its real servers.
    public class LvsConsoleTests
    {
        [Fact]
        public void ServicesAndRealServersAreReadFromTheIpvsadmListing()
        {
            const string console =
                "ipvsadm -Ln\n" +
                "IP Virtual Server version 1.2.1 (size=4096)\n" +
                "Prot LocalAddress:Port Scheduler Flags\n" +
                "  -> RemoteAddress:Port           Forward Weight ActiveConn InActConn\n" +
                "TCP  127.0.0.1:80 wlc persistent 300 mask 255.255.255.0\n" +
                "  -> 127.0.0.2:80                 Route   1      0          0\n" +
                "  -> 127.0.0.3:8080               Route   3      0          0\n" +
                "UDP  127.0.0.1:53 rr\n" +
                "  -> 127.0.0.4:53                 Masq    1      0          0\n";

            LoadBalancerTable table = LVSDataReader.ReadConsole(new StringReader(console));

            Assert.Equal(2, table.VsList.Count);
            VirtualServer web = table.VsList[0];
            Assert.Equal(ProtocolType.Tcp, web.Protocol);
            Assert.Equal("80", web.Port);
            Assert.Equal(LoadBalanceType.WeightLeastConnection, web.Type);
            Assert.Equal(300, web.PersistentTime);
            Assert.Equal(SessionType.RangeIp, web.PersistentType);
            Assert.Equal(IPAddress.Parse("255.255.255.0"), web.Netmask);
            Assert.Equal(ForwardType.Mat, web.ForwardType);
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, web.RsList.ConvertAll(rs => rs.Name).ToArray());
            Assert.Equal(3, web.RsList[1].Weight);

            VirtualServer dns = table.VsList[1];
            Assert.Equal(LoadBalanceType.RoundRobin, dns.Type);
            Assert.Equal(SessionType.NoSetting, dns.PersistentType);
            Assert.Equal(ForwardType.Nat, dns.ForwardType);
            Assert.Single(dns.RsList);
        }

        // An edit of a service sends its persistence again: ipvsadm -E without -p takes it away from the service.
        [Fact]
        public void AnEditOfAServiceKeepsItsPersistence()
        {
            VirtualServer web = LVSDataReader.ReadConsole(new StringReader(
                "IP Virtual Server version 1.2.1 (size=4096)\n" +
                "Prot LocalAddress:Port Scheduler Flags\n" +
                "  -> RemoteAddress:Port           Forward Weight ActiveConn InActConn\n" +
                "TCP  127.0.0.1:80 wlc persistent 300 mask 255.255.255.0\n")).VsList[0];

            Assert.Equal("ipvsadm -E -t 127.0.0.1:80 -s wlc -p 300 -M 255.255.255.0", new LVSController().EditVirtualServer(web));
        }
    }
}
