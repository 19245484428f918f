/*
 * Holds a disk file name together with its IOPS limit, reservation and allocation units, as plain
 * fields.
 */
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// VirtualHardDiskSettingData value class
    /// </summary>
    internal class VirtualHardDiskSetting
    {
        internal string DiskFileName;
        internal ulong IOPSLimit;
        internal ulong IOPSReservation;
        internal string IOPSAllocationUnits;
    }
}
