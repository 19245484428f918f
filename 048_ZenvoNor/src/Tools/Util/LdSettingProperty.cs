/*
 * Turns one host disk's storage settings into display strings and prints them as a numbered row.
 * The constructor fills in empty, "-" or "ALL" where a value is missing, and WriteLine passes
 * those strings, in a fixed order, to a format string that the caller supplies.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Util
{
    public class LdSettingProperty
    {
        public string diskArrayName = string.Empty;
        public string diskVolumeName = string.Empty;
        public string sharedStatus = string.Empty;
        public string hbaNumber = string.Empty;
        public string address = string.Empty;
        public string location = string.Empty;
        public string lun = string.Empty;
        public string distribution = string.Empty;
        public string hostName = string.Empty;

        public LdSettingProperty(ServerDefinition host, HostDiskInformation disk, string location)
        {
            this.diskArrayName = disk.DiskArray != null ? disk.DiskArray.Name : "";
            this.diskVolumeName = disk.DiskVolume != null ? disk.DiskVolume.Name : "";
            // DiskVolume may be unset here too, in which case the shared status stays empty.
            this.sharedStatus = disk.DiskVolume == null ? "" : (disk.DiskVolume.SharedFlag ? "Shared" : "Unshared");
            this.hbaNumber = string.Empty;
            this.address = string.Empty;
            // A volume of type Volume shows "-" for HBA and uses the disk's host address, or the
            // host name when that is blank. Any other disk, including one with no volume, shows
            // its HBA number ("ALL" if blank) and "-" for the address.
            if (disk.DiskVolume != null && disk.DiskVolume.Type == DiskVolumeType.Volume)
            {
                this.hbaNumber = "-";
                this.address = string.IsNullOrEmpty(disk.HostAddress) ? host.HostName : disk.HostAddress;
            }
            else
            {
                this.hbaNumber = string.IsNullOrEmpty(disk.HbaNumber) ? "ALL" : disk.HbaNumber;
                this.address = "-";
            }
            this.location = location;
            // A negative Lun means there is no LUN: -1 gives "", while 3 gives "3".
            this.lun = disk.Lun < 0 ? string.Empty : disk.Lun.ToString();
            this.distribution = disk.BootDevice ? "ON" : "OFF";
            this.hostName = host.HostName;
        }
        /// <summary>
        /// The format uses {0} for number, then {1}–{8} for array, volume, shared status, HBA,
        /// address, location, LUN and boot flag; hostName is not passed.
        /// </summary>
        public void WriteLine(string format, int number)
        {
            Console.WriteLine(format, new object[] {
                number,
                this.diskArrayName,
                this.diskVolumeName,
                this.sharedStatus,
                this.hbaNumber,
                this.address,
                this.location,
                this.lun,
                this.distribution});
        }
    }
}
