/*
 * Converts a virtual switch into a network device structure and attaches one VLAN structure for
 * each VLAN in its list. It traces the switch name and each VLAN's name and id.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVVirtualSwitch : VirtualSwitchStructure
    {
        private HyperVVirtualSwitch(NetworkDevice model)
            : base(model)
        { }
        internal static HyperVVirtualSwitch Convert(VirtualSwitchData vs)
        {
            Logger.TraceAll.Log("Virtual Switch: {0}", vs.ElementName);
            HyperVVirtualSwitch virtualSwitch = new HyperVVirtualSwitch(Converter.ToNetworkDevice(vs));

            foreach (DeviceVLANData vlan in vs.VLANList)
            {
                Logger.TraceAll.Log("Virtual Network: {0}({1})", vlan.Name, vlan.VLANID);
                virtualSwitch.DeviceVlanCollection.Add(HyperVDeviceVlan.Convert(vlan));
            }
            return virtualSwitch;
        }
    }
}
