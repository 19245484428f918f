/*
 * Wraps a VLAN model converted from switch VLAN data. HyperVVirtualSwitch calls it once for each
 * VLAN in a switch's list.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVDeviceVlan : DeviceVlanStructure
    {
        private HyperVDeviceVlan(DeviceVlan model)
            : base(model)
        { }
        internal static HyperVDeviceVlan Convert(DeviceVLANData vlan)
        {
            HyperVDeviceVlan structure = new HyperVDeviceVlan(Converter.ToDeviceVlan(vlan));
            return structure;
        }
    }
}
