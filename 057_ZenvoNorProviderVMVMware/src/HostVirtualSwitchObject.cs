/*
 * Builds the HostVirtualSwitchConfig entries that add, edit or remove a standard virtual switch on
 * a host, and checks a switch for a console-and-VMkernel port group. Physical NICs become the
 * device list of a bond bridge. The edit spec starts from the switch's current bridge devices,
 * adds and removes NICs, and keeps the switch's port count and name. Each builder returns null
 * rather than throwing when its required input is missing.
 */
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HostVirtualSwitchObject
    {
        internal static HostVirtualSwitchConfig CreateAddConfigSpec(string name, int numPorts, PhysicalNic[] pNics)
        {
            // A non-positive port count yields null, so callers must check the result before using
            // it.
            if (numPorts <= 0) { return null; }
            HostVirtualSwitchBondBridge bridge = null;
            // With no physical NICs the bridge stays null, and the spec carries no bridge at all.
            if (pNics != null && pNics.Length > 0)
            {
                bridge = new HostVirtualSwitchBondBridge();
                List<string> nicDevice = new List<string>();
                foreach (PhysicalNic nic in pNics){ nicDevice.Add(nic.device); }
                bridge.nicDevice = nicDevice.ToArray();
            }

            HostVirtualSwitchSpec spec = new HostVirtualSwitchSpec();
            spec.numPorts = numPorts;
            spec.bridge = bridge;


            HostVirtualSwitchConfig config = new HostVirtualSwitchConfig()
            {
                changeOperation = VMwareEnum.ToString(HostConfigChangeOperation.add),
                name = name,
                spec = spec,
            };
            return config;
        }

        internal static HostVirtualSwitchConfig CreateEditConfigSpec(HostVirtualSwitch svSwitch, PhysicalNic[] addPnics, PhysicalNic[] removePnics)
        {
            if (svSwitch == null) { return null; }
            if (svSwitch.spec == null) { return null; }

            // The cast gives null for any other bridge type; the device list then starts empty and
            // a new bond bridge is built below.
            HostVirtualSwitchBondBridge bridge = svSwitch.spec.bridge as HostVirtualSwitchBondBridge;
            List<string> pnicList = bridge != null && bridge.nicDevice != null ? new List<string>(bridge.nicDevice) : new List<string>();

            if (addPnics != null)
            {
                foreach (PhysicalNic pnic in addPnics)
                {
                    // Devices already in the list are skipped, compared without case, so the same
                    // NIC is not listed twice.
                    if (pnicList.Exists(name => string.Compare(name, pnic.device, true) == 0) == false)
                    {
                        pnicList.Add(pnic.device);
                    }
                }
            }

            if (removePnics != null)
            {
                foreach (PhysicalNic pnic in removePnics)
                {
                    if (pnicList.Exists(name => string.Compare(name, pnic.device, true) == 0))
                    {
                        pnicList.Remove(pnic.device);
                    }
                }
            }

            // The switch's existing bridge object is reused, so its nicDevice array is replaced in
            // place as well.
            HostVirtualSwitchBondBridge newBridge = bridge != null ? bridge : new HostVirtualSwitchBondBridge();
            newBridge.nicDevice = pnicList.ToArray();

            HostVirtualSwitchSpec spec = new HostVirtualSwitchSpec();
            spec.numPorts = svSwitch.numPorts;
            // An empty device list drops the bridge entirely; for example, removing the only
            // listed vmnic0 leaves spec.bridge null.
            spec.bridge = newBridge.nicDevice.Length > 0 ? newBridge : null;


            HostVirtualSwitchConfig config = new HostVirtualSwitchConfig()
            {
                changeOperation = VMwareEnum.ToString(HostConfigChangeOperation.edit),
                name = svSwitch.name,
                spec = spec,
            };
            return config;
        }

        internal static HostVirtualSwitchConfig CreateRemoveConfigSpec(HostVirtualSwitch svSwitch)
        {
            if (svSwitch == null) { return null; }

            // A remove entry carries only the operation and the switch name; no spec is set.
            HostVirtualSwitchConfig config = new HostVirtualSwitchConfig()
            {
                changeOperation = VMwareEnum.ToString(HostConfigChangeOperation.remove),
                name = svSwitch.name,
            };
            return config;
        }

        internal static bool HasConsoleAndVmkPort(HostNetworkInfo networkInfo, HostVirtualSwitch sw)
        {
            // Returns true at the first port group on the switch that
            // HostPortGroupObject.IsConsoleAndVmkPort accepts.
            foreach (HostPortGroup group in HostPortGroupObject.GetHostPortGroup(networkInfo, sw))
            {
                if (HostPortGroupObject.IsConsoleAndVmkPort(group))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
