/*
 * Plain field holders for a virtual NIC's feature settings. VirtualNICFeatureSetting groups one
 * security object, one bandwidth object and one offload object, each made of public fields with no
 * validation.
 */
using System;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// VirtualNICFeatureSetting Vlaue Class
    /// </summary>
    internal class VirtualNICFeatureSetting
    {
        /// <summary>
        /// Each of the three references stays null until a caller assigns it.
        /// </summary>
        internal SecurityFeatureSetting Security;
        internal BandwidthFeatureSetting Bandwidth;
        internal OffloadFeatureSetting Offload;
    }

    /// <summary>
    /// SecurityFeatureSetting Value Class
    /// </summary>
    internal class SecurityFeatureSetting
    {
        internal bool AllowMacSpoofing;
        internal bool EnableDhcpGuard;
        internal bool EnableRouterGuard;
        /// <summary>
        /// A byte-sized mode value, stored without any range check.
        /// </summary>
        internal byte MonitorMode;
        internal bool AllowTeaming;
    }

    /// <summary>
    /// BandwidthFeatureSetting Value Class
    /// </summary>
    internal class BandwidthFeatureSetting
    {
        internal UInt64 Reservation;
        internal UInt64 Limit;
        internal UInt64 BurstSize;
        internal UInt64 BurstLimit;
    }

    /// <summary>
    /// OffloadFeatureSetting Value Class
    /// </summary>
    internal class OffloadFeatureSetting
    {
        internal UInt32 VMQOffloadWeight;
        internal UInt32 IPSecOffloadLimit;
        internal UInt32 IOVOffloadWeight;
    }
}
