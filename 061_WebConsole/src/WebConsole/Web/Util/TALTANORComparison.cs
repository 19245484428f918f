using System;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// The orders the console's lists are sorted in (Array.Sort / List.Sort comparisons): names
    /// alphabetically, numbers and dates ascending.
    /// </summary>
    public static class TALTANORComparison
    {
        public static int CompareCommandOptionByGeneratrionNumber(ZenvoNor.UniversalConnector.SoftwareImageDetail x, ZenvoNor.UniversalConnector.SoftwareImageDetail y)
        {
            return x.GenerationNumber.CompareTo(y.GenerationNumber);
        }

        public static int CompareDeviceSwitchByName(NetworkDevice x, NetworkDevice y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareDeviceVlanByName(DeviceVlan x, DeviceVlan y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareDiskPartionByName(DiskPartition x, DiskPartition y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareFwprofileByName(FirewallProfile x, FirewallProfile y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareJobDetailByAcceptDate(JobDetail x, JobDetail y)
        {
            return x.AcceptDate.CompareTo(y.AcceptDate);
        }

        public static int CompareJobDetailByOccurredDate(JobDetail x, JobDetail y)
        {
            return x.OccurredDate.CompareTo(y.OccurredDate);
        }

        /// <summary>
        /// A log entry is accepted when it is entered.
        /// </summary>
        public static int CompareLogDetailByAcceptDate(ManagementLogHistory x, ManagementLogHistory y)
        {
            return x.EntryDate.CompareTo(y.EntryDate);
        }

        public static int CompareMachineByName(Machine x, Machine y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareMachineDetailByMachineName(MachineDetail x, MachineDetail y)
        {
            return string.Compare(x.Machine.Name, y.Machine.Name, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// By the manager's IP address, or its host name where it has no address.
        /// </summary>
        public static int CompareManagerByManagerIpOrHostName(Manager x, Manager y)
        {
            string a = x.IpAddress != null ? x.IpAddress.ToString() : x.HostName;
            string b = y.IpAddress != null ? y.IpAddress.ToString() : y.HostName;
            return string.Compare(a, b, StringComparison.CurrentCulture);
        }

        public static int CompareNICByNicNumber(NICDefinition x, NICDefinition y)
        {
            return x.NicNumber.CompareTo(y.NicNumber);
        }

        public static int ComparePhysicalGroupByName(PhysicalGroup x, PhysicalGroup y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int ComparePolicyByName(Policy x, Policy y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int ComparePrivilegeByUserAccountName(RoleSetting x, RoleSetting y)
        {
            return string.Compare(x.User.Name, y.User.Name, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// By the reporting provider, then by the event.
        /// </summary>
        public static int CompareResourceEventByReporterAndEvent(ZenvoNor.Model.PolicySetting x, ZenvoNor.Model.PolicySetting y)
        {
            int result = string.Compare(x.ProviderId, y.ProviderId, StringComparison.CurrentCulture);
            return result != 0 ? result : string.Compare(x.EventId, y.EventId, StringComparison.CurrentCulture);
        }

        public static int CompareVTNByName(VirtualTenantNetwork x, VirtualTenantNetwork y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        public static int CompareVlanSettingByVlanId(VlanSetting x, VlanSetting y)
        {
            return x.VlanId.CompareTo(y.VlanId);
        }

        /// <summary>
        /// By the LUN the disk is connected as.
        /// </summary>
        public static int HostDiskInformation(ZenvoNor.UniversalConnector.HostDiskInformation x, ZenvoNor.UniversalConnector.HostDiskInformation y)
        {
            return x.ConnectLun.CompareTo(y.ConnectLun);
        }

        /// <summary>
        /// By NIC number, then by the address's bytes.
        /// </summary>
        public static int IPAddressDefinition(IpAddressDefinition x, IpAddressDefinition y)
        {
            int result = x.NicNumber.CompareTo(y.NicNumber);
            if (result != 0 || x.IpAddress == null || y.IpAddress == null)
            {
                return result;
            }
            byte[] a = x.IpAddress.GetAddressBytes();
            byte[] b = y.IpAddress.GetAddressBytes();
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Length.CompareTo(b.Length);
        }

        public static int PortDetailByPortName(PortDetail x, PortDetail y)
        {
            return string.Compare(x.DevicePort.Name, y.DevicePort.Name, StringComparison.CurrentCulture);
        }

        public static int ServerGroupByName(ServerGroup x, ServerGroup y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Virtual NICs in their slot order (Location).
        /// </summary>
        public static int VirtualNIC(Parts x, Parts y)
        {
            return string.Compare(x.Location, y.Location, StringComparison.Ordinal);
        }
    }
}
