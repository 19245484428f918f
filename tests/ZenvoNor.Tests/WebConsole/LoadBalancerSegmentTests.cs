using System.Net;
using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // The console's load balancer group screens (061) store a group's segment as its address
    // masked by the netmask, and list the netmask as its prefix length.
    public class LoadBalancerSegmentTests
    {
        [Fact]
        public void TheSegmentIsTheAddressUnderItsMaskAndTheMaskListsAsItsPrefixLength()
        {
            IPAddress mask = IPAddress.Parse("255.255.254.0");

            Assert.Equal(IPAddress.Parse("10.1.2.0"), IPAddressUtil.GetNetAddress(IPAddress.Parse("10.1.3.77"), mask));
            Assert.Equal(23, IPAddressUtil.GetMaskNumber(mask));
            Assert.Equal(-1, IPAddressUtil.GetMaskNumber(IPAddress.Parse("255.0.255.0")));
        }
    }
}
