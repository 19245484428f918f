using System.Collections.Generic;
using System.Net;
using Xunit;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.Model
{
    // An address pool (051 IpAddressPool) hands out the first address of its Enable range that is
    // not blocked by a Disable range, the gateway, an assignment, or the network/broadcast address.
    public class IpAddressPoolTests
    {
        private static IpAddressPool Pool(params IpAddressRange[] ranges)
        {
            var pool = new IpAddressPool();
            pool.IpVersion = IpVersionType.IPv4;
            pool.SubnetMask = IPAddress.Parse("255.255.255.0");
            pool.Gateway = IPAddress.Parse("192.168.0.4");
            pool.IpAddressRanges = ranges;
            return pool;
        }

        private static IpAddressRange Range(IpAddressRangeType type, string start, string end)
        {
            var range = new IpAddressRange();
            range.Type = type;
            range.StartAddress = IPAddress.Parse(start);
            range.EndAddress = end == null ? null : IPAddress.Parse(end);
            return range;
        }

        [Fact]
        public void TheFreeAddressSkipsNetworkAddressAssignmentsDisabledRangesAndGateway()
        {
            var pool = Pool(
                Range(IpAddressRangeType.Enable, "192.168.0.0", "192.168.0.10"),
                Range(IpAddressRangeType.Disable, "192.168.0.2", "192.168.0.3"));

            var free = pool.GetFreeIPAddress(new List<IPAddress> { IPAddress.Parse("192.168.0.1") });

            Assert.Equal(IPAddress.Parse("192.168.0.5"), free);
        }

        [Fact]
        public void APoolWithEveryAddressTakenHasNoFreeAddress()
        {
            var pool = Pool(
                Range(IpAddressRangeType.Enable, "192.168.0.1", "192.168.0.3"),
                Range(IpAddressRangeType.Disable, "192.168.0.2", null));

            var free = pool.GetFreeIPAddress(new List<IPAddress> { IPAddress.Parse("192.168.0.1"), IPAddress.Parse("192.168.0.3") });

            Assert.Null(free);
        }
    }
}
