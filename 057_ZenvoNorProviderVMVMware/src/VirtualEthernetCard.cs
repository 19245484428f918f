using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The class represents the VirtualEthernetCard and the create/edit specification.
    /// </summary>
    internal class VirtualEthernetCardObject
    {
        /// <summary>
        /// Orders cards by ascending device key, for use with List.Sort or Array.Sort.
        /// </summary>
        internal static Comparison<VirtualEthernetCard> SortKey()
        {
            // Plain subtraction is used, so the order holds only while the key difference fits in
            // an int.
            return delegate(VirtualEthernetCard a, VirtualEthernetCard b) { return (a.key - b.key); };
        }

        /// <summary>
        /// Copies the VirtualDeviceBackingInfo to VirtualEthernetCard.
        /// </summary>
        /// <param name="srcNic">A source VirtualEthernetCard.</param>
        /// <param name="dstNic">A destination VirtualEthernetCard.</param>
        internal static void CopyVirtualDeviceBackingInfo(VirtualEthernetCard srcNic, VirtualEthernetCard dstNic)
        {
            if (srcNic.backing == null)
                return;
            VirtualDeviceBackingInfo backing = null;
            // A distributed port backing is copied field by field into a new object, so the
            // destination does not share the source's port.
            if (srcNic.backing is VirtualEthernetCardDistributedVirtualPortBackingInfo)
            {
                VirtualEthernetCardDistributedVirtualPortBackingInfo dvpBacking = srcNic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                VirtualEthernetCardDistributedVirtualPortBackingInfo copy = new VirtualEthernetCardDistributedVirtualPortBackingInfo();
                // The destination always gets a port object, even when the source port is null; in
                // that case the port fields stay unset.
                copy.port = new DistributedVirtualSwitchPortConnection();
                if (dvpBacking.port != null)
                {
                    copy.port.switchUuid = dvpBacking.port.switchUuid;
                    copy.port.portgroupKey = dvpBacking.port.portgroupKey;
                    copy.port.portKey = dvpBacking.port.portKey;
                }
                backing = copy;
            }
            else
            {
                // For a standard network backing only the device name is copied; any other backing
                // is passed on as it is.
                VirtualEthernetCardNetworkBackingInfo networkBacking = srcNic.backing as VirtualEthernetCardNetworkBackingInfo;
                VirtualEthernetCardNetworkBackingInfo copy = new VirtualEthernetCardNetworkBackingInfo();
                if (networkBacking == null)
                    backing = srcNic.backing;
                else
                {
                    copy.deviceName = networkBacking.deviceName;
                    backing = copy;
                }
            }
            dstNic.backing = backing;
            // The destination always gets a new connect info object; the flags are copied only
            // when the source has one.
            dstNic.connectable = new VirtualDeviceConnectInfo();
            if (srcNic.connectable != null)
            {
                dstNic.connectable.allowGuestControl = srcNic.connectable.allowGuestControl;
                dstNic.connectable.connected = srcNic.connectable.connected;
                dstNic.connectable.startConnected = srcNic.connectable.startConnected;
            }
        }

        /// <summary>
        /// Creates the instance of VirtualEthernetCard.
        /// </summary>
        /// <param name="type">A type of the VirtualEthernetCard</param>
        /// <returns>The instance of VirtualEthernetCard remaped from the type.</returns>
        internal static VirtualEthernetCard CreateInstance(Type type)
        {
            if (type == null)
                return null;
            // Returns null, with a trace entry, when the SDK cannot build a card for this type.
            VirtualEthernetCard instance = SdkUtils.GetObject<VirtualEthernetCard>(type);
            if (instance != null)
                return instance;
            VMwareLogger.Trace1.Log("Not Supported Type : " + type.Name);
            return null;
        }

        /// <summary>
        /// Creates the specification of VM editing for adding NIC.
        /// </summary>
        /// <param name="nic">A VirtualEthernetCard instance as adding NIC. Must not be null.</param>
        /// <param name="spec">A specification for bind target network or DVPortgroup. Must not be null.</param>
        /// <returns>The specification of VM editing for adding NIC.</returns>
        internal static VirtualDeviceConfigSpec CreateAddConfigSpec(VirtualEthernetCard nic, VirtualEthernetCardBindSpec spec)
        {
            // The placeholder name "Unknown Network" is refused, just like an empty name.
            if (string.IsNullOrEmpty(spec.Name) || spec.Name == "Unknown Network")
                return null;
            VirtualDeviceBackingInfo backing = null;
            // A spec without a portgroup binds to a standard network by name. Otherwise it binds
            // to the distributed switch and portgroup.
            if (spec.DvPortgroup == null)
            {
                // The existing backing is reused when it has the right type, and replaced when it
                // does not.
                VirtualEthernetCardNetworkBackingInfo networkBacking = nic.backing as VirtualEthernetCardNetworkBackingInfo;
                if (networkBacking == null)
                    networkBacking = new VirtualEthernetCardNetworkBackingInfo();
                networkBacking.deviceName = spec.Name;
                backing = networkBacking;
            }
            else
            {
                VirtualEthernetCardDistributedVirtualPortBackingInfo dvpBacking = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                if (dvpBacking == null)
                    dvpBacking = new VirtualEthernetCardDistributedVirtualPortBackingInfo();
                if (dvpBacking.port == null)
                    dvpBacking.port = new DistributedVirtualSwitchPortConnection();
                // Both DvSwitch and DvPortgroup must be set on this path, or reading their Config
                // throws.
                dvpBacking.port.switchUuid = spec.DvSwitch.Config.uuid;
                dvpBacking.port.portgroupKey = spec.DvPortgroup.Config.key;
                // The port key is cleared so no specific port is requested.
                dvpBacking.port.portKey = null;
                backing = dvpBacking;
            }
            nic.backing = backing;

            // A NIC without connect info gets new info with guest control allowed, so the connect
            // flags below get applied.
            if (nic.connectable == null)
            {
                nic.connectable = new VirtualDeviceConnectInfo();
                nic.connectable.allowGuestControl = true;
            }
            // The connect flags are set only when guest control is allowed. Otherwise the device's
            // existing flags stay as they are.
            if (nic.connectable.allowGuestControl)
            {
                nic.connectable.connected = spec.IsConnected;
                nic.connectable.startConnected = spec.IsConnected;
            }
            VirtualDeviceConfigSpec addConfigSpec = new VirtualDeviceConfigSpec()
            {
                fileOperationSpecified = false,
                operation = VirtualDeviceConfigSpecOperation.@add,
                operationSpecified = true,
                device = nic
            };
            return addConfigSpec;
        }

        /// <summary>
        /// Check the networking is able to connect after VM power on.
        /// </summary>
        /// <param name="nic">The VirtualEthernetCard to check.</param>
        /// <param name="powerStatus">The VirtualMachinePowerState of VM which the networking is associated.</param>
        /// <returns>True if able to connect, else false.</returns>
        internal static bool IsConnectedOrAutoConnected(VirtualEthernetCard nic, VirtualMachinePowerState powerStatus)
        {
            if (nic == null)
                return false;
            if (nic.connectable == null)
                return false;
            if (VirtualMachinePowerState.poweredOn.Equals(powerStatus))
                return nic.connectable.connected;
            return nic.connectable.startConnected;
        }

        /// <summary>
        /// Creates the specification of the VM editing for updating NIC.
        /// </summary>
        /// <param name="nic">A VirtualEthernetCard instance as updating NIC. Must not be null.</param>
        /// <param name="spec">The specification for bind target network or DVPortgroup.</param>
        /// <param name="powerStatus">The power status of the VM with updating NIC.</param>
        /// <returns>The specification of VM editing for updating NIC.</returns>
        internal static VirtualDeviceConfigSpec CreateUpdateConfigSpec(VirtualEthernetCard nic, VirtualEthernetCardBindSpec spec, VirtualMachinePowerState powerStatus)
        {
            bool isUpdated = false;
            // An empty name leaves the binding as it is, so only the connect state can change.
            if (!string.IsNullOrEmpty(spec.Name))
            {
                isUpdated = true;
                if (spec.DvPortgroup == null)
                {
                    VirtualEthernetCardNetworkBackingInfo networkBacking = nic.backing as VirtualEthernetCardNetworkBackingInfo;
                    if (networkBacking == null)
                        networkBacking = new VirtualEthernetCardNetworkBackingInfo();
                    // A binding to the same network name does not count as an update. The compare
                    // is ordinal and case-sensitive.
                    if (string.Compare(networkBacking.deviceName, spec.Name) == 0)
                        isUpdated = false;
                    // This check comes after the name compare, but the backing is not touched yet
                    // when it returns null.
                    if (spec.Name == "Unknown Network")
                        return null;
                    networkBacking.deviceName = spec.Name;
                    nic.backing = networkBacking;
                }
                else
                {
                    VirtualEthernetCardDistributedVirtualPortBackingInfo dvpBacking = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                    if (dvpBacking == null)
                        dvpBacking = new VirtualEthernetCardDistributedVirtualPortBackingInfo();
                    if (dvpBacking.port == null)
                        dvpBacking.port = new DistributedVirtualSwitchPortConnection();
                    // A binding counts as unchanged only when both the switch UUID and the
                    // portgroup key already match.
                    if (string.Compare(dvpBacking.port.switchUuid, spec.DvSwitch.Config.uuid) == 0 && string.Compare(dvpBacking.port.portgroupKey, spec.DvPortgroup.Config.key) == 0)
                        isUpdated = false;
                    dvpBacking.port.switchUuid = spec.DvSwitch.Config.uuid;
                    dvpBacking.port.portgroupKey = spec.DvPortgroup.Config.key;
                    dvpBacking.port.portKey = null;
                    nic.backing = dvpBacking;
                }
            }

            if (nic.connectable == null)
            {
                nic.connectable = new VirtualDeviceConnectInfo();
                nic.connectable.allowGuestControl = true;
            }
            if (nic.connectable.allowGuestControl)
            {
                // Returns null when the binding is unchanged and the connect state already matches
                // the request. This avoids an empty edit.
                if (isUpdated == false && VirtualEthernetCardObject.IsConnectedOrAutoConnected(nic, powerStatus) == spec.IsConnected)
                    return null;
                nic.connectable.connected = spec.IsConnected;
                nic.connectable.startConnected = spec.IsConnected;
            }
            VirtualDeviceConfigSpec editConfigSpec = new VirtualDeviceConfigSpec()
            {
                fileOperationSpecified = false,
                operation = VirtualDeviceConfigSpecOperation.edit,
                operationSpecified = true,
                device = nic
            };
            return editConfigSpec;
        }

        /// <summary>
        /// Creates the specification of the VM editing for removing NIC.
        /// </summary>
        /// <param name="nic">A VirtualEthernetCard instance as updating NIC. Must not be null.</param>
        /// <returns>the specification of VM editing for removing NIC.</returns>
        internal static VirtualDeviceConfigSpec CreateRemoveConfigSpec(VirtualEthernetCard nic)
        {
            VirtualDeviceConfigSpec removeConfigSpec = new VirtualDeviceConfigSpec()
            {
                fileOperationSpecified = false,
                operation = VirtualDeviceConfigSpecOperation.remove,
                operationSpecified = true,
                device = nic
            };
            return removeConfigSpec;
        }

        /// <summary>
        /// Reconfigure VirtualEthernetCardObject
        /// </summary>
        /// <param name="nic">A VirtualEthernetCard instance as updating NIC. Must not be null.</param>
        /// <returns>A updated VirtualEthernetCardObject 's specification</returns>
        internal static VirtualDeviceConfigSpec CreateResetConfigSpec(VirtualEthernetCard nic)
        {
            VirtualEthernetCardDistributedVirtualPortBackingInfo dvpBacking = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
            if (dvpBacking == null)
                return null;
            if (dvpBacking.port == null)
                return null;
            dvpBacking.port.connectionCookie = 0;
            dvpBacking.port.connectionCookieSpecified = false;
            dvpBacking.port.portKey = null;
            VirtualDeviceConfigSpec resetConfigSpec = new VirtualDeviceConfigSpec()
            {
                fileOperationSpecified = false,
                operation = VirtualDeviceConfigSpecOperation.edit,
                operationSpecified = true,
                device = nic
            };
            return resetConfigSpec;
        }
    }


    /// <summary>
    /// The class represents the specification for VirtualEthernetCard.
    /// </summary>
    internal class VirtualEthernetCardBindSpec
    {
        /// <summary>
        /// Is network connected or not, default is connected.
        /// </summary>
        private bool isConnected = true;

        /// <summary>
        /// Name of a target network or DVPortgroup.
        /// </summary>
        private string name;

        /// <summary>
        /// A DistributedVirtualSwitch instance.
        /// </summary>
        private DistributedVirtualSwitchBase dvSwitch;

        /// <summary>
        /// A DistributedVirtualPortgroup instance.
        /// </summary>
        private DistributedVirtualPortgroup dvPortgroup;

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        internal DistributedVirtualSwitchBase DvSwitch
        {
            get { return dvSwitch; }
            set { dvSwitch = value; }
        }

        internal DistributedVirtualPortgroup DvPortgroup
        {
            get { return dvPortgroup; }
            set { dvPortgroup = value; }
        }
    }


    /// <summary>
    /// The class represents VirtualFloppy.
    /// </summary>
    internal class VirtualFloppyObject
    {
        /// <summary>
        /// A remote floppy backing with an empty device name stands for an empty drive.
        /// </summary>
        internal static VirtualDeviceBackingInfo DefaultBacking()
        {
            VirtualFloppyRemoteDeviceBackingInfo remoteBacking = new VirtualFloppyRemoteDeviceBackingInfo();
            remoteBacking.deviceName = string.Empty;
            return remoteBacking;
        }

        /// <summary>
        /// Builds a floppy device with the given key and the default empty backing.
        /// </summary>
        internal static VirtualFloppy Empty(int key)
        {
            return new VirtualFloppy() { backing = DefaultBacking(), key = key };
        }
    }
}
