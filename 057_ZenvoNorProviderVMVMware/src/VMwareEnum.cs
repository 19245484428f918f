/*
 * Converts between enum values and their member names. The ToString overloads return a value's
 * name. The ConvertTo methods turn a name back into a value; they accept only exact member names,
 * and for any other text they log it at Trace5 and return a fallback member. For most types the
 * fallback is a member spelled UnKnown, Unknown or unknown. For three types it is none,
 * promiscuous or vmVnic, so for those types an unrecognised name and that real member return the
 * same value. GetControllerType maps the profile's controller kinds to vSphere controller classes.
 */
using System;
namespace ZenvoNor.Provider.VM.VMware
{
    internal static class VMwareEnum
    {
        /// <summary>
        /// The vSphere controller class of a profile's controller type (IDE, SCSI, SATA, PCI), as
        /// FindVirtualControllerByBusNumber reads them; null for any other type.
        /// </summary>
        internal static Type GetControllerType(this ZenvoNor.ControllerType type)
        {
            if (type == ZenvoNor.ControllerType.ide) return typeof(VimApi.VirtualIDEController);
            if (type == ZenvoNor.ControllerType.scsi) return typeof(VimApi.VirtualSCSIController);
            if (type == ZenvoNor.ControllerType.sata) return typeof(VimApi.VirtualSATAController);
            if (type == ZenvoNor.ControllerType.pci) return typeof(VimApi.VirtualPCIController);
            return null;
        }

        /// <summary>
        /// Enum.GetName returns the member name, or null when the value matches no defined member,
        /// such as a number cast to the enum that no member uses. The ToString overloads below work
        /// the same way.
        /// </summary>
        internal static string ToString(VirtualDiskType type)
        {
            return Enum.GetName(typeof(VirtualDiskType), type);
        }

        /// <summary>
        /// For any defined member, ConvertToVirtualMachineFileLayoutExFileType(ToString(x)) returns
        /// x again, so the two can be used as a round trip.
        /// </summary>
        internal static string ToString(VirtualMachineFileLayoutExFileType type)
        {
            return Enum.GetName(typeof(VirtualMachineFileLayoutExFileType), type);
        }

        internal static string ToString(VirtualMachineRelocateDiskMoveOptions type)
        {
            return Enum.GetName(typeof(VirtualMachineRelocateDiskMoveOptions), type);
        }

        internal static string ToString(VirtualDiskModeType value)
        {
            return Enum.GetName(typeof(VirtualDiskModeType), value);
        }

        internal static string ToString(PerfCounterGroupType type)
        {
            return Enum.GetName(typeof(PerfCounterGroupType), type);
        }

        internal static string ToString(PerfCounterNameType type)
        {
            return Enum.GetName(typeof(PerfCounterNameType), type);
        }

        internal static string ToString(PerfTargetType type)
        {
            return Enum.GetName(typeof(PerfTargetType), type);
        }

        internal static string ToString(PortGroupConnecteeType type)
        {
            return Enum.GetName(typeof(PortGroupConnecteeType), type);
        }

        internal static string ToString(VmwareDistributedVirtualSwitchPvlanPortType type)
        {
            return Enum.GetName(typeof(VmwareDistributedVirtualSwitchPvlanPortType), type);
        }

        internal static string ToString(VirtualDiskCompatibilityModeType type)
        {
            return Enum.GetName(typeof(VirtualDiskCompatibilityModeType), type);
        }

        internal static string ToString(ConfigSpecOperation type)
        {
            return Enum.GetName(typeof(ConfigSpecOperation), type);
        }

        internal static string ToString(HostConfigChangeOperation type)
        {
            return Enum.GetName(typeof(HostConfigChangeOperation), type);
        }

        internal static string ToString(DistributedVirtualPortgroupPortgroupType type)
        {
            return Enum.GetName(typeof(DistributedVirtualPortgroupPortgroupType), type);
        }
        
        internal static string ToString(DistributedVirtualSwitchPortConnecteeConnecteeType type)
        {
            return Enum.GetName(typeof(DistributedVirtualSwitchPortConnecteeConnecteeType), type);
        }

        internal static string ToString(HostMountMode type)
        {
            return Enum.GetName(typeof(HostMountMode), type);
        }

        internal static string ToString(GuestOsDescriptorFirmwareType type)
        {
            return Enum.GetName(typeof(GuestOsDescriptorFirmwareType), type);
        }

        /// <summary>
        /// Enum.IsDefined with a string matches member names only, and the match is case-sensitive.
        /// A name that differs only in case, a name with padding, or a numeric string such as "1"
        /// therefore goes to the fallback, and Enum.Parse only ever sees a defined name. A null
        /// value makes IsDefined throw ArgumentNullException; only the firmware and guest OS family
        /// converters test for null or empty first.
        /// </summary>
        internal static VirtualMachineFileLayoutExFileType ConvertToVirtualMachineFileLayoutExFileType(string value)
        {
            if (Enum.IsDefined(typeof(VirtualMachineFileLayoutExFileType), value))
            {
                return (VirtualMachineFileLayoutExFileType)Enum.Parse(typeof(VirtualMachineFileLayoutExFileType), value);
            }
            // The raw text is logged at Trace5 before the fallback is returned; the other
            // converters follow the same pattern.
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VirtualMachineFileLayoutExFileType.UnKnown;
        }


        internal static VirtualDiskModeType ConvertToVirtualDiskModeType(string value)
        {
            if (Enum.IsDefined(typeof(VirtualDiskModeType), value))
            {
                return (VirtualDiskModeType)Enum.Parse(typeof(VirtualDiskModeType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VirtualDiskModeType.UnKnown;
        }

        internal static PerfCounterGroupType ConvertToPerfCounterGroupType(string value)
        {
            if (Enum.IsDefined(typeof(PerfCounterGroupType), value))
            {
                return (PerfCounterGroupType)Enum.Parse(typeof(PerfCounterGroupType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return PerfCounterGroupType.UnKnown;
        }

        internal static PerfCounterNameType ConvertToPerfCounterNameType(string value)
        {
            if (Enum.IsDefined(typeof(PerfCounterNameType), value))
            {
                return (PerfCounterNameType)Enum.Parse(typeof(PerfCounterNameType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return PerfCounterNameType.UnKnown;
        }

        /// <summary>
        /// Parses into VimApi's own PerfSummaryType rather than a provider enum, and falls back to
        /// its none member.
        /// </summary>
        internal static VimApi.PerfSummaryType ConvertToPerfCounterSummaryType(string value)
        {
            if (Enum.IsDefined(typeof(VimApi.PerfSummaryType), value))
            {
                return (VimApi.PerfSummaryType)Enum.Parse(typeof(VimApi.PerfSummaryType), value);
            }

            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VimApi.PerfSummaryType.none;
        }

        internal static PortGroupConnecteeType ConvertToPortGroupConnecteeType(string value)
        {
            if (Enum.IsDefined(typeof(PortGroupConnecteeType), value))
            {
                return (PortGroupConnecteeType)Enum.Parse(typeof(PortGroupConnecteeType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return PortGroupConnecteeType.unknown;
        }

        internal static ConnectionStatus ConvertToConnectionStatus(string value)
        {
            if (Enum.IsDefined(typeof(ConnectionStatus), value))
            {
                return (ConnectionStatus)Enum.Parse(typeof(ConnectionStatus), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return ConnectionStatus.Unknown;
        }
        internal static PowerStatus ConvertToPowerStatus(string value)
        {
            if (Enum.IsDefined(typeof(PowerStatus), value))
            {
                return (PowerStatus)Enum.Parse(typeof(PowerStatus), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return PowerStatus.Unknown;
        }

        internal static OperatingSystemStatus ConvertToOsStatus(string value)
        {
            if (Enum.IsDefined(typeof(OperatingSystemStatus), value))
            {
                return (OperatingSystemStatus)Enum.Parse(typeof(OperatingSystemStatus), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return OperatingSystemStatus.Unknown;
        }

        internal static EventPolicyStatus ConvertToEventPolicyStatus(string value)
        {
            if (Enum.IsDefined(typeof(EventPolicyStatus), value))
            {
                return (EventPolicyStatus)Enum.Parse(typeof(EventPolicyStatus), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return EventPolicyStatus.Unknown;
        }

        /// <summary>
        /// The fallback promiscuous is also a valid result, so the return value alone cannot tell
        /// an unrecognised name from the text "promiscuous".
        /// </summary>
        internal static VmwareDistributedVirtualSwitchPvlanPortType ConvertToVmwareDistributedVirtualSwitchPvlanPortType(string value)
        {
            if (Enum.IsDefined(typeof(VmwareDistributedVirtualSwitchPvlanPortType), value))
            {
                return (VmwareDistributedVirtualSwitchPvlanPortType)Enum.Parse(typeof(VmwareDistributedVirtualSwitchPvlanPortType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VmwareDistributedVirtualSwitchPvlanPortType.promiscuous;
        }

        internal static VirtualDiskCompatibilityModeType ConvertToVirtualDiskCompatibilityModeType(string value)
        {
            if (Enum.IsDefined(typeof(VirtualDiskCompatibilityModeType), value))
            {
                return (VirtualDiskCompatibilityModeType)Enum.Parse(typeof(VirtualDiskCompatibilityModeType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VirtualDiskCompatibilityModeType.unknown;
        }

        /// <summary>
        /// Falls back to vmVnic, a real member, so an unrecognised name looks the same as "vmVnic"
        /// to the caller.
        /// </summary>
        internal static DistributedVirtualSwitchPortConnecteeConnecteeType ConvertToDistributedVirtualSwitchPortConnecteeConnecteeType(string value)
        {
            if (Enum.IsDefined(typeof(DistributedVirtualSwitchPortConnecteeConnecteeType), value))
            {
                return (DistributedVirtualSwitchPortConnecteeConnecteeType)Enum.Parse(typeof(DistributedVirtualSwitchPortConnecteeConnecteeType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return DistributedVirtualSwitchPortConnecteeConnecteeType.vmVnic;
        }

        internal static HostMountMode ConvertToHostMountMode(string value)
        {
            if (Enum.IsDefined(typeof(HostMountMode), value))
            {
                return (HostMountMode)Enum.Parse(typeof(HostMountMode), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return HostMountMode.Unknown;
        }

        /// <summary>
        /// A null or empty value returns Unknown at once, without logging and without reaching
        /// Enum.IsDefined.
        /// </summary>
        internal static GuestOsDescriptorFirmwareType ConvertToGuestOsDescriptorFirmwareType(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return GuestOsDescriptorFirmwareType.Unknown;
            }
            if (Enum.IsDefined(typeof(GuestOsDescriptorFirmwareType), value))
            {
                return (GuestOsDescriptorFirmwareType)Enum.Parse(typeof(GuestOsDescriptorFirmwareType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return GuestOsDescriptorFirmwareType.Unknown;
        }

        /// <summary>
        /// Declared as an extension method on string, so it can be called as
        /// text.ConvertToVirtualMachineGuestOsFamilyType(). A null receiver is allowed and gives
        /// Unknown.
        /// </summary>
        internal static VirtualMachineGuestOsFamilyType ConvertToVirtualMachineGuestOsFamilyType(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return VirtualMachineGuestOsFamilyType.Unknown;
            }
            if (Enum.IsDefined(typeof(VirtualMachineGuestOsFamilyType), value))
            {
                return (VirtualMachineGuestOsFamilyType)Enum.Parse(typeof(VirtualMachineGuestOsFamilyType), value);
            }
            VMwareLogger.Trace5.Log("Not Defined Type : " + value);
            return VirtualMachineGuestOsFamilyType.Unknown;
        }

        private const string VmDevicePrefix = "vim.vm.device.";
    }

}
