using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // A host's network settings (061 NetworkUtility) list as a five-column table: NIC numbers,
    // network, switch, VLAN and tag.
    public class NetworkSettingTableTests
    {
        [Fact]
        public void ASettingListsItsNicsNetworkSwitchVlanAndTagInThatOrder()
        {
            var info = new SettingInfo { Name = "net1", NetworkLink = "javascript:open('net1')", SwitchName = "sw1", VlanName = "v10", Tag = true };
            info.SetNicNumber(1);
            info.SetNicNumber(2);
            info.SetNicNumber(1);
            var model = new NetworkSettingTableModel(5);

            Assert.Equal("1,2", model.ConvertToCell(info, 0).text);
            Assert.Equal("javascript:open('net1')", model.ConvertToCell(info, 1).href);
            Assert.Equal("sw1", model.ConvertToCell(info, 2).text);
            Assert.Equal("v10", model.ConvertToCell(info, 3).text);
            Assert.Equal(Resources.Images.Img_Tag_True, model.ConvertToCell(info, 4).src);
        }
    }
}
