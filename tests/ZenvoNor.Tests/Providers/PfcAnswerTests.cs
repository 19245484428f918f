using Xunit;
using ZenvoNor.Provider.PFCProvider.Reader;

namespace ZenvoNor.Tests.Providers
{
    // The PFC provider reads the VLAN maps of a virtual bridge from the controller's answer; an
    // answer holding only the no-VLAN marker means the bridge maps no VLAN.
    public class PfcAnswerTests
    {
        [Fact]
        public void VlanMapsOfTheBridgeBecomeVlansAndTheNoVlanMarkerGivesNone()
        {
            const string answer =
                "<vlanmaps>" +
                "<vlanmap vlanmap_id=\"ANY.10\" vlan_id=\"10\" ofs_subdomain_name=\"sub1\" />" +
                "<vlanmap vlanmap_id=\"OFS.20\" vlan_id=\"20\" dp_id=\"0x0001\" />" +
                "</vlanmaps>";

            var vlans = XmlTextReader.ConvertToBridgeVlan(answer);

            Assert.Equal(2, vlans.Count);
            Assert.Equal(10, vlans[0].VlanId);
            Assert.Equal("VLAN10", vlans[0].Name);
            Assert.Equal("sub1", vlans[0].ExternalId);
            Assert.Equal(ZenvoNor.VlanType.MappedBridgeIF, vlans[1].Type);
            Assert.Equal("0x0001", vlans[1].ExternalId);
            Assert.Empty(XmlTextReader.ConvertToBridgeVlan("<vlanmaps><vlanmap no_vlan_id=\"true\" /></vlanmaps>"));
        }
    }
}
