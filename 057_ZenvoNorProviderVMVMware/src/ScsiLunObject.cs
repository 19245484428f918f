/*
 * Reads SCSI LUN identity and capacity from a vSphere host and turns each path from an adapter to
 * a LUN into a StorageProfile. Load reads a blacklist of regular expressions from the
 * configuration directory and must run before GetCanonicalName. GetCanonicalName strips the eui.
 * or naa. prefix from a canonical name and falls back to a default for other formats or
 * blacklisted ids. For a whole host, CreateStorageProfile walks every bus adapter that sees the
 * LUN. The result of host.Conn.ValidateManagerVersion40Under decides whether it searches SCSI
 * topology targets or plug-store paths, and it adds one profile for each match.
 */
using ZenvoNor;
using ZenvoNor.Model;
using PvmLogWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class ScsiLunObject
    {
        /// <summary>
        /// The patterns are unanchored, and the capture takes everything after the prefix because
        /// .+ is greedy, so "naa.600a0b80:1" yields "600a0b80:1". The string constants repeat the
        /// same patterns.
        /// </summary>
        private static Regex regexEui = new Regex("eui.(?<EUI>[0-9a-fA-F].+)(:.+)*");
        private static Regex regexNaa = new Regex("naa.(?<NAA>[0-9a-fA-F].+)(:.+)*");
        internal const string EuiFormat = "eui.(?<EUI>[0-9a-fA-F].+)(:.+)*";
        internal const string NaaFormat = "naa.(?<NAA>[0-9a-fA-F].+)(:.+)*";

        /// <summary>
        /// Stays null until Load runs, and ContainsBlacklist dereferences it directly.
        /// </summary>
        private static Regex[] BlackList = null;

        internal static void Load()
        {
            var conf_path = ZenvoNor.Utility.GetConfDirectoryPath();
            var path = Path.Combine(conf_path, "lun_uniqueid_blacklist.txt");

            // A missing file gives an empty blacklist, so no id is rejected.
            if (File.Exists(path).Not())
            {
                BlackList = new Regex[] { };
                return;
            }

            var buffer = new List<string> ();
            using (var streamReader = new StreamReader (path)) {
                var line = streamReader.ReadLine ();
                // Reading stops at the first empty or whitespace-only line, or at end of file, so
                // any lines after a blank line are ignored.
                while (string.IsNullOrWhiteSpace (line).Not ()) {
                    buffer.Add (line);
                    line = streamReader.ReadLine ();
                }
            }

            var regexs = new List<Regex>();
            foreach(var e in buffer) {
                Logger.Out.Trace1 ("lun unique id backlist : {0}", e);
                // Each line is compiled as a regular expression. An invalid pattern throws here,
                // and BlackList keeps its previous value because it is assigned only after the
                // loop.
                regexs.Add(new Regex (e));
            }

            BlackList = regexs.ToArray();
        }


        internal static bool ContainsBlacklist(string uniqueId)
        {
            // A pattern can match anywhere in the id unless the pattern itself is anchored. The
            // first pattern that matches is logged.
            var match = BlackList.FirstOrDefault(e => e.IsMatch(uniqueId));
            if(match.IsNull ()){
                return false;
            }
            Logger.Out.Trace1 ("{0} hits {1}", match.ToString(), uniqueId);
            return true;
        }

        internal static bool IsEquals(ScsiLun a, ScsiLun b)
        {
            if (a == null || b == null) { return false; }
            // Unlike the NIC helpers, LUN keys are compared with case taken into account.
            return string.Compare(a.key, b.key) == 0;
        }

        internal static bool IsContains(ScsiLun item, ScsiLun[] targets)
        {
            if (item == null) { return false; }
            if (targets == null) { return false; }

            return Array.Exists(
                targets,
                target => IsEquals(item, target));
        }

        internal static bool HasScsiLun(HostSystem host)
        {
            if (host == null || host.Storage == null || host.Storage.scsiLun == null)
            {
                return false;
            }

            return host.Storage.scsiLun.Length != 0;
        }

        internal static string GetCanonicalName(ScsiLun lun, string defaultValue)
        {
            return GetCanonicalName(lun.canonicalName, defaultValue);
        }

        internal static string GetCanonicalName(string canonicalName, string defaultValue)
        {
            // For example, "naa.6005076801" gives "6005076801". EUI is tried before NAA. A null or
            // empty name, any other format such as an mpx. name, or an extracted id that hits the
            // blacklist returns defaultValue instead.
            if (string.IsNullOrEmpty(canonicalName)) { return defaultValue; }

            if (regexEui.IsMatch(canonicalName))
            {
                Match match = regexEui.Match(canonicalName);
                canonicalName = match.Groups["EUI"].Value;
            }
            else if (regexNaa.IsMatch(canonicalName))
            {
                Match match = regexNaa.Match(canonicalName);
                canonicalName = match.Groups["NAA"].Value;
            }
            else
            {
                return defaultValue;
            }

            if(ContainsBlacklist(canonicalName)){
                return defaultValue;
            }

            return canonicalName;
        }

        internal static string GetDevicePath(string hbaDevice, int targetNumber, int lunNumner)
        {
            // Joins adapter, target and LUN with colons: ("vmhba1", 2, 5) gives "vmhba1:2:5". The
            // four-argument form puts the channel number first.
            return string.Format("{0}:{1}:{2}", hbaDevice, targetNumber, lunNumner);
        }

        internal static string GetDevicePath(string hbaDevice, int channelNumber, int targetNumber, int lunNumner)
        {
            return string.Format("{0}:{1}:{2}:{3}", hbaDevice, channelNumber, targetNumber, lunNumner);
        }

        internal static long GetCapacityKB(HostScsiDisk scsiLun)
        {
            // The byte count is blockSize times block, divided by 1024: 512-byte blocks times
            // 2,097,152 blocks gives 1,048,576 KB. A missing capacity or any exception yields 0.
            if (scsiLun == null || scsiLun.capacity == null) { return 0; }

            try
            {
                return scsiLun.capacity.blockSize * scsiLun.capacity.block / 1024;
            }
            catch { }

            return 0;
        }

        internal static long GetCapacityMB(HostScsiDisk scsiLun)
        {
            // Integer division truncates, so the example above becomes 1024 MB and anything under
            // 1 MB becomes 0.
            return GetCapacityKB(scsiLun) / 1024;
        }

        internal static StorageProfile CreateStorageProfile(HostScsiDisk scsiLun, HostHostBusAdapter busAdapter, HostScsiTopologyTarget topologyTarget, HostScsiTopologyLun topologyLun)
        {
            Logger.Out.Trace5("in : " + scsiLun.canonicalName);
            StorageProfile profile = new StorageProfile();
            profile.Type = StorageType.Shared;
            // The MB size is narrowed to int, and the LUN number also serves as IndexId.
            profile.Size = (int)GetCapacityMB(scsiLun);
            profile.DevicePath = GetDevicePath(busAdapter.device, topologyTarget.target, topologyLun.lun);
            profile.IndexId = topologyLun.lun;
            // Address carries the adapter's port WWN and ExtendedAddress its node WWN, both
            // formatted by HostHostBusAdapterObject.
            profile.Address = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetPortWorldWideName(busAdapter));
            profile.ExtendedAddress = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetNodeWorldWideName(busAdapter));

            Logger.Out.Trace5("Path  : " + profile.DevicePath);
            Logger.Out.Trace5("Size  : " + profile.Size);
            Logger.Out.Trace5("WWPN  : " + profile.Address);
            Logger.Out.Trace5("WWNN  : " + profile.ExtendedAddress);

            return profile;
        }

        internal static StorageProfile CreateStorageProfile(HostScsiDisk scsiLun, HostHostBusAdapter busAdapter, HostPlugStoreTopologyPath topologyPath)
        {
            Logger.Out.Trace5("in : " + scsiLun.canonicalName);
            StorageProfile profile = new StorageProfile();
            profile.Type = StorageType.Shared;
            profile.Size = (int)GetCapacityMB(scsiLun);
            profile.DevicePath = GetDevicePath(busAdapter.device, topologyPath.channelNumber, topologyPath.targetNumber, topologyPath.lunNumber);
            profile.IndexId = topologyPath.lunNumber;
            // A canonical name that begins with the adapter device name, such as a vmhba
            // path-style name, is not used as UniqueId. The topology-target overload above never
            // sets UniqueId.
            profile.UniqueId = !scsiLun.canonicalName.StartsWith(busAdapter.device)
                ? scsiLun.canonicalName
                : null;
            profile.Address = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetPortWorldWideName(busAdapter));
            profile.ExtendedAddress = HostHostBusAdapterObject.FormateWorldWideName(HostHostBusAdapterObject.GetNodeWorldWideName(busAdapter));

            Logger.Out.Trace5("IEA64 : " + profile.UniqueId);
            Logger.Out.Trace5("Path  : " + profile.DevicePath);
            Logger.Out.Trace5("Size  : " + profile.Size);
            Logger.Out.Trace5("WWPN  : " + profile.Address);
            Logger.Out.Trace5("WWNN  : " + profile.ExtendedAddress);

            return profile;
        }

        internal static StorageProfile[] CreateStorageProfile(HostSystem host, HostScsiDisk lun)
        {
            List<StorageProfile> profileList = new List<StorageProfile>();
            HostHostBusAdapter[] busAdapterList = host.GetBusAdapterByScsiLun(lun);
            foreach (HostHostBusAdapter busAdapter in busAdapterList)
            {
                // The version check runs for each adapter and decides which topology is searched.
                // A LUN reached through several adapters or paths yields several profiles.
                if (host.Conn.ValidateManagerVersion40Under(host.Conn.ServiceContent.about))
                {
                    CreateUnusedStorageProfileForVI3(host, busAdapter, lun, ref profileList);
                }
                else
                {
                    CreateUnusedStorageProfileForVI4(host, busAdapter, lun, ref profileList);
                }
            }
            return profileList.ToArray();

        }

        private static void CreateUnusedStorageProfileForVI3(HostSystem host, HostHostBusAdapter busAdapter, HostScsiDisk lun, ref List<StorageProfile> resultList)
        {
            Logger.Out.Trace5("in");
            HostScsiTopologyTarget[] targetList = host.GetScsiTopologyTargetByBusAdapter(busAdapter);
            foreach (HostScsiTopologyTarget target in targetList)
            {
                // Targets that do not present this LUN are skipped.
                HostScsiTopologyLun lunForTarget = host.GetScsiTopologyLunByScsiLun(target, lun);
                if (lunForTarget != null)
                {
                    resultList.Add(CreateStorageProfile(lun, busAdapter, target, lunForTarget));
                }
            }
        }

        private static void CreateUnusedStorageProfileForVI4(HostSystem host, HostHostBusAdapter busAdapter, HostScsiDisk lun, ref List<StorageProfile> resultList)
        {
            Logger.Out.Trace5("in");
            HostPlugStoreTopologyPath[] targetList = host.GetPlugStoreTopologyPath(busAdapter, lun);
            foreach (HostPlugStoreTopologyPath target in targetList)
            {
                // Every plug-store path returned for the adapter and LUN becomes its own profile.
                resultList.Add(CreateStorageProfile(lun, busAdapter, target));
            }
        }
    }
}
