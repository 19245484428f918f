using System.Net;
using Xunit;
using ZenvoNor.Provider.VCNSProvider.Reader;

namespace ZenvoNor.Tests.Providers
{
    // The VCNS provider reads the virtual wires of the manager's answer into overlay VLAN
    // settings: the wire's segment id, multicast address, manager id and backing port groups.
    public class VcnsAnswerTests
    {
        [Fact]
        public void VirtualWiresOfTheAnswerBecomeOverlayVlanSettings()
        {
            const string answer =
                "<virtualWires><sortedDataPage>" +
                "<datapart class=\"virtualWire\"><objectId>virtualwire-7</objectId><name>web</name>" +
                "<description>front</description><vdnId>5001</vdnId><multicastAddr>239.0.0.7</multicastAddr>" +
                "<vdsContextWithBacking><backingValue>dvportgroup-10</backingValue></vdsContextWithBacking>" +
                "<vdsContextWithBacking><backingValue>dvportgroup-11</backingValue></vdsContextWithBacking></datapart>" +
                "<datapart class=\"scope\"><objectId>vdnscope-1</objectId></datapart>" +
                "</sortedDataPage></virtualWires>";

            var settings = XmlTextReader.ConvertToOverlayVlanSetting(answer);

            var wire = Assert.Single(settings);
            Assert.Equal("web", wire.Name);
            Assert.Equal(ZenvoNor.OverlayVlanType.VCNS, wire.Type);
            Assert.Equal(5001L, wire.ExtendId);
            Assert.Equal(IPAddress.Parse("239.0.0.7"), wire.MulticastAddress);
            Assert.Equal("virtualwire-7", wire.ExternalId);
            Assert.Equal(new[] { "dvportgroup-10", "dvportgroup-11" }, wire.PortGroupExternalIdList);
        }

        // An answer in a default namespace: its unprefixed attributes are in none, so the wire is still read.
        [Fact]
        public void AWireOfAnAnswerInADefaultNamespaceIsReadToo()
        {
            const string answer =
                "<virtualWires xmlns=\"http://example.com/vdn\"><sortedDataPage>" +
                "<datapart class=\"virtualWire\"><objectId>virtualwire-8</objectId><name>db</name></datapart>" +
                "</sortedDataPage></virtualWires>";

            Assert.Equal("db", Assert.Single(XmlTextReader.ConvertToOverlayVlanSetting(answer)).Name);
        }
    }
}
