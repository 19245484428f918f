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

        // A machine row's power cell (the event list's and machine lists' tables): a machine whose power the
        // CMDB doesn't know is a text cell, one that is off an image cell with its text.
        [Fact]
        public void AMachinesPowerCellIsTextWhileItsPowerIsUnknownAndAnImageOnceKnown()
        {
            var unknown = MachineUtility.CreateMachinePowerStatusCell(new global::ZenvoNor.Model.Machine { PowerStatus = PowerStatus.Unknown });
            var off = MachineUtility.CreateMachinePowerStatusCell(new global::ZenvoNor.Model.Machine { PowerStatus = PowerStatus.Off });

            Assert.Equal("text", unknown.type);
            Assert.Equal(Resources.Messages.Text_PowerStatus_Unknown, unknown.text);
            Assert.Equal(Resources.Messages.Text_PowerStatus_Off, off.text);
            Assert.Equal(Resources.Images.Img_PowerStatus_Off, off.src);
        }
    }
}
