using System.Collections.Generic;
using System.Net;
using Xunit;
using ZenvoNor.Model;
using ZenvoNor.Provider.FirewallProvider;
using ZenvoNor.Provider.FirewallProvider.Adapter.CmdCreater;
using ZenvoNor.Provider.FirewallProvider.Operation;

namespace ZenvoNor.Tests.Providers
{
    // The firewall provider turns a packet filtering rule into the iptables command it sends to
    // the device over SSH, and reads the device's answer (the echoed return code) back.
    public class FirewallCommandTests
    {
        [Fact]
        public void RuleToTheDeviceIsAppendedToTheInputChainAndDeletedWithTheSameCondition()
        {
            var device = new NetworkDevice { IpAddress = IPAddress.Parse("127.0.0.1") };
            var rule = new PacketFilteringRule
            {
                Protocol = ProtocolType.TCP,
                SourceIpAddress = "127.0.0.10-127.0.0.20",
                DestinationIpAddress = "127.0.0.1",
                DestinationPort = 22,
                Handling = TrafficHandlingType.Accept,
            };
            var creater = new IptablesCmdCreater();

            string add = creater.GetConfigureFilteringRuleCmd(rule, new ConfigureRequest(ProfileRequest.Create, device, rule));
            string delete = creater.GetConfigureFilteringRuleCmd(rule, new ConfigureRequest(ProfileRequest.Destroy, device, rule));

            Assert.Equal("iptables -A INPUT -p tcp -m iprange --src-range '127.0.0.10-127.0.0.20' -d '127.0.0.1' --dport 22 -j ACCEPT", add);
            Assert.Equal("iptables -D" + add.Substring("iptables -A".Length), delete);
        }

        [Fact]
        public void ReturnCodeOneOfTheDeviceMeansNoRuleMatched()
        {
            var analyzer = new ErrorAnalyzer(new Dictionary<string, string>());

            analyzer.AnalyzeErrorCode("echo $?\n0\n", "");
            Assert.Throws<NoMatchRuleException>(() => analyzer.AnalyzeErrorCode("echo $?\n1\n", ""));
        }
    }
}
