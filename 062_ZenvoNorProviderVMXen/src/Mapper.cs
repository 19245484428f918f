/*
 * Translates raw XenAPI objects (hosts, host metrics, VMs, guest metrics, VBDs, VDIs and SRs) into
 * the provider's own values: version strings, power, operating-system and connection statuses, CPU
 * share values and disk-type flags. Every method is static and keeps no state; each reads only its
 * arguments, the Converter constants and, for parent-disk lookups, the VDIFactory it is handed.
 * Most methods answer null inputs or missing dictionary keys with an empty string, null, Unknown
 * or false instead of throwing. Share and weight conversion are a pair that scales between the
 * VM's VCPUs_params weight and a 1000-based share, clamping weights to 1..65536. XenApiUtility
 * supplies small reference and SR-type predicates used by the disk checks.
 */
using System;
using System.Linq;
using ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// structure class obj map a object between dupport other objects.
    /// </summary>
    internal class Mapper
    {
        #region Manager

        /// <summary>
        /// Combines product_version from software_version with the API version, e.g.
        /// product_version "1.2" and API 2.5 give "1.2 (api: 2.5)". If the key is absent,
        /// TryGetValue leaves product_version null, which string.Format prints as nothing, giving "
        /// (api: 2.5)". A null host or dictionary yields an empty string before the API version is
        /// read.
        /// </summary>
        internal static string GetManagerSoftwareVersion(XenAPI.Host host)
        {
            if (host == null || host.software_version == null)
            {
                return string.Empty;
            }
            string product_version;
            host.software_version.TryGetValue("product_version", out product_version);
            string softwareVersion = string.Format("{0} (api: {1})", product_version, GetManagerApiVersion(host));
            return softwareVersion;
        }
        /// <summary>
        /// Returns null rather than throwing when the host, the dictionary or the product_version
        /// key is missing, so callers must handle a null Version.
        /// </summary>
        internal static Version GetManagerProductVersion(XenAPI.Host host)
        {
            if (host == null || host.software_version == null) return null;

            string product_version;
            host.software_version.TryGetValue("product_version", out product_version);

            if (product_version == null) return null;

            Logger.TraceAll.Log(string.Format("ProductVersion:[{0}]", product_version));

            Version version = null;
            // System.Version needs at least major.minor digits, so text such as "7" or "1.x" makes
            // the constructor throw; the empty catch turns that into a null result.
            try { version = new Version(product_version); }
            catch { }

            return version;
        }
        /// <summary>
        /// Builds a two-part Version from the host's API major and minor numbers, cast to int.
        /// Unlike its siblings it throws on a null host, so GetManagerSoftwareVersion checks the
        /// host first.
        /// </summary>
        protected static Version GetManagerApiVersion(XenAPI.Host host)
        {
            if (host == null)
            {
                throw new ArgumentNullException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "host"));
            }
            return new Version((int)host.API_version_major, (int)host.API_version_minor);
        }
        /// <summary>
        /// Needs both product_version and build_number; e.g. "1.2" and "345" give "1.2 Build-345".
        /// With either key missing, or a null host or dictionary, the result is empty.
        /// </summary>
        internal static string GetManagerBuildVersion(XenAPI.Host host)
        {
            if (host == null || host.software_version == null) return string.Empty;
            if (host.software_version.ContainsKey("product_version") && host.software_version.ContainsKey("build_number"))
            {
                return string.Format("{0} Build-{1}", host.software_version["product_version"], host.software_version["build_number"]);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the product_brand entry, or empty when the host, dictionary or key is missing; a
        /// key that is present with a null value returns null.
        /// </summary>
        internal static string GetManagerProductName(XenAPI.Host host)
        {
            if (host == null || host.software_version == null) return string.Empty;
            string product_brand = null;
            if (!host.software_version.TryGetValue("product_brand", out product_brand))
            {
                return string.Empty;
            }
            return product_brand;
        }

        #endregion

        #region StatusBase
        /// <summary>
        /// Get the PowerStatus VM_powerstate transformed.
        /// </summary>
        /// <param name="state">Target for the transform</param>
        /// <returns>Power status enum</returns>
        internal static PowerStatus GetPowerStatus(XenAPI.vm_power_state state)
        {
            // Paused has no PowerStatus of its own and shares Unknown with any state not listed.
            switch (state)
            {
                case XenAPI.vm_power_state.Halted:
                    return PowerStatus.Off;
                case XenAPI.vm_power_state.Paused:
                    return PowerStatus.Unknown;
                case XenAPI.vm_power_state.Running:
                    return PowerStatus.On;
                case XenAPI.vm_power_state.Suspended:
                    return PowerStatus.Suspend;
                default:
                    return PowerStatus.Unknown;
            }
        }

        /// <summary>
        /// Host power follows the metrics' live flag; with no metrics the result is Unknown rather
        /// than Off.
        /// </summary>
        internal static PowerStatus GetPowerStatus(XenAPI.Host_metrics metrics)
        {
            if (metrics == null)
            {
                return PowerStatus.Unknown;
            }
            return metrics.live ? PowerStatus.On : PowerStatus.Off;
        }

        /// <summary>
        /// Gets the share value of the operating system.
        /// </summary>
        /// <remarks>This share value is the relative ratio of the total capacity of the host has been set. The machine with the
        /// highest ratio 65536 of the weight of the VM. Here we act the 1 share value for weight value 65536,
        /// the conversion results value is up to 65536. 
        /// It means Floating point is calculated in a raw, may occur if the error is acceptable. 
        /// However, to handle an int type value, type-cast.</remarks>
        internal static string GetShareValue(XenAPI.VM vm)
        {
            // Starts from the default, so a VM with no weight entry ends up with the default
            // share.
            long convertValeu = Converter.DEFAULT_SHARE_VALUE;
            if (vm.VCPUs_params.ContainsKey("weight"))
            {
                var value = vm.VCPUs_params["weight"];
                Logger.TraceAll.Log(string.Format("value:{0}", value));
                // A numeric weight is clamped to 1..65536 before parsing, e.g. "0" becomes 1 and
                // "70000" becomes 65536; non-numeric text falls back to the default.
                convertValeu = (CanMappingWeightFromShareValue(value)) ? long.Parse(Round1to65536(value)) : Converter.DEFAULT_SHARE_VALUE;
            }
            // Scales so the default weight maps to 1000; integer division truncates, so a weight
            // of half the default gives 500 and any fraction is dropped.
            convertValeu = (convertValeu * 1000) / Converter.DEFAULT_SHARE_VALUE;
            return convertValeu.ToString();
        }
        /// <summary>
        /// Gets a VCPUs_params:weight which is the share value.
        /// </summary>
        /// <param name="value">the absolute value.</param>
        internal static string GetWeightFromShareValue(string value)
        {
            Logger.TraceAll.Log(string.Format("value:{0}", value));
            // Text that does not parse as a long, including null or empty, is rejected with
            // ArgumentException before any arithmetic.
            if (!CanMappingWeightFromShareValue(value))
            {
                throw new ArgumentException("this Value is not support");
            }
            // Inverse of GetShareValue: share 1000 gives the default weight and 500 gives half of
            // it, truncated by integer division; the result is then clamped to 1..65536, so a
            // share of 0 still yields weight 1.
            long nomerValue = long.Parse(value);
            nomerValue = (nomerValue * Converter.DEFAULT_SHARE_VALUE) / 1000;
            return Round1to65536(nomerValue.ToString());
        }
        /// <summary>
        /// Decides wether or not can mapping VCPUs_params:weight from this given value.
        /// </summary>
        /// <param name="value">the share value.</param>
        /// <returns><c>true</c> If can convert; otherwise, <c>false</c>.</returns>
        internal static bool CanMappingWeightFromShareValue(string value)
        {
            // Only checks that the text parses as a long, so negative or very large numbers pass;
            // the range limits are applied afterwards by Round1to65536.
            Logger.TraceAll.Log(string.Format("value:{0}", value));
            long nomerValue;
            if (long.TryParse(value, out nomerValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps an integer string to 1..65536 and returns text; values inside the range keep
        /// their original spelling (e.g. "007" stays "007"), and unparsable text comes back
        /// unchanged.
        /// </summary>
        private static string Round1to65536(string value)
        {
            Logger.TraceAll.Log(string.Format("value:{0}", value));
            var result = value;
            long nomerValue;
            if (long.TryParse(value, out nomerValue))
            {
                result = nomerValue < 1 ? "1" : result;
                result = nomerValue > 65536 ? "65536" : result;
            }
            return result;
        }

        #endregion

        #region OperatingSystemBase

        /// <summary>
        /// Takes the os_version "name" entry, keeps only the part before the first '|' and trims
        /// it, e.g. "Example OS 10 |/dev/xvda" gives "Example OS 10". Missing metrics, dictionary,
        /// key or value all give an empty string.
        /// </summary>
        internal static string GetGuestOSName(XenAPI.VM_guest_metrics guestMetrics)
        {
            //check contain for name
            if (IsNullMetricsOSVersion(guestMetrics) || !guestMetrics.os_version.ContainsKey("name"))
            {
                return "";
            }
            //get string
            string osName = guestMetrics.os_version["name"];
            if (osName == null) { return string.Empty; }
            osName = FromatterOsName(osName);//translated to Rule Formatter
            return osName.Trim();
        }

        /// <summary>
        /// Cuts at the first '|' only; a name without '|' passes through unchanged. Needs a
        /// non-null name, which GetGuestOSName checks before calling.
        /// </summary>
        private static string FromatterOsName(string name)
        {
            Logger.TraceAll.Log(string.Format("value:{0}", name));
            if (name.Contains("|"))
            {
                name = name.Substring(0, name.IndexOf("|"));
            }
            return name;
        }

        /// <summary>
        /// Shared guard for the OS name and version readers: true when either the metrics or their
        /// os_version dictionary is null.
        /// </summary>
        private static bool IsNullMetricsOSVersion(XenAPI.VM_guest_metrics guestMetrics)
        {
            return guestMetrics == null || guestMetrics.os_version == null;
        }
        /// <summary>
        /// Transform XenVM_Guest_Metrics to osVersion value string
        /// </summary>
        /// <param name="guestMetrics">Target for the transform</param>
        /// <returns>osVersion value string</returns>
        internal static string GetGuestOSVersion(XenAPI.VM_guest_metrics guestMetrics)
        {
            //metrics is null or dictionary not contain
            if (IsNullMetricsOSVersion(guestMetrics) || HasMajorMinor(guestMetrics))
            {
                // Reached when metrics or os_version are null, or when os_version holds neither a
                // major nor a minor key; either key alone is enough to go on.
                return string.Empty;
            }
            // Empty seed: FormatterOSVersion keeps it when there is no usable major, and treats it
            // as the cue to write "0" before a lone minor.
            var version = string.Empty;

            //get string
            version = FormatterOSVersion(guestMetrics, version);

            return version;
        }

        /// <summary>
        /// Builds "major.minor" from os_version, e.g. major "6" and minor "1" give "6.1"; only
        /// minor "2" gives "0.2"; a missing, null or empty minor leaves the major alone, e.g. "6".
        /// A null major counts as empty.
        /// </summary>
        private static string FormatterOSVersion(XenAPI.VM_guest_metrics guestMetrics, string version)
        {
            if (guestMetrics.os_version.ContainsKey("major"))
            {
                version = guestMetrics.os_version["major"];
                version = version == null ? "" : version;
            }

            if (guestMetrics.os_version.ContainsKey("minor") && guestMetrics.os_version["minor"] != null
                 && guestMetrics.os_version["minor"] != "")
            {
                // A minor without a major gets a "0" major so the result still has two parts.
                version = version == string.Empty ? "0" : version;
                version = version + '.' + guestMetrics.os_version["minor"];
            }
            return version;
        }

        /// <summary>
        /// True when os_version has neither a major nor a minor key; GetGuestOSVersion then returns
        /// empty at once.
        /// </summary>
        private static bool HasMajorMinor(XenAPI.VM_guest_metrics guestMetrics)
        {
            return !guestMetrics.os_version.ContainsKey("major") && !guestMetrics.os_version.ContainsKey("minor");
        }

        /// <summary>
        /// Transform XenVM_Guest_Metrics to OperatingSystemStatus value
        /// </summary>
        /// <param name="vm">Target VM</param>
        /// <param name="metrics">Target for the transform</param>
        /// <returns>OperatingSystemStatus value</returns>
        internal static OperatingSystemStatus GetOperatingSystemStatus(XenAPI.VM vm, XenAPI.VM_guest_metrics metrics)
        {
            Logger.TraceAll.Log("start for VM.");
            // Only the VM's power state is read, without a null check, so vm must be non-null;
            // metrics may be null.
            OperatingSystemStatus status = DecideOperatingSystemStatus(vm.power_state, metrics);
            return status;
        }
        private static OperatingSystemStatus DecideOperatingSystemStatus(
                                            XenAPI.vm_power_state powerState, XenAPI.VM_guest_metrics metrics)
        {
            // Without guest metrics, or with a null or empty PV_drivers_version map, the result
            // stays NotRunning whatever the power state; only when drivers are reported does power
            // choose between Runnning (Running) and Shutdown (any other state).
            var status = OperatingSystemStatus.NotRunning;
            if (metrics != null && metrics.PV_drivers_version != null && metrics.PV_drivers_version.Count != 0)
            {
                if (powerState == XenAPI.vm_power_state.Running)
                {
                    status = OperatingSystemStatus.Runnning;
                }
                else
                {
                    status = OperatingSystemStatus.Shutdown;
                }
            }
            return status;
        }

        /// <summary>
        /// Transform XenHost_Metrics to OperatingSystemStatus value
        /// </summary>
        /// <param name="metrics">Target for the transform</param>
        /// <returns>OperatingSystemStatus value</returns>
        internal static OperatingSystemStatus GetOperatingSystemStatus(XenAPI.Host_metrics metrics)
        {
            Logger.TraceAll.Log("start for Host.");
            // Null metrics count as not live, so a host without metrics reports Shutdown here
            // while GetPowerStatus reports Unknown for it.
            OperatingSystemStatus status = GetHostLiveState(metrics) ? OperatingSystemStatus.Runnning : OperatingSystemStatus.Shutdown;
            return status;
        }

        private static bool GetHostLiveState(XenAPI.Host_metrics metrics)
        {
            return metrics != null && metrics.live;
        }

        /// <summary>
        /// Transform XenHost_Metrics to ConnectionStatus value
        /// </summary>
        /// <param name="metrics">Target for the transform</param>
        /// <returns>ConnectionStatus value</returns>
        internal static ConnectionStatus GetHostConnectionStatus(XenAPI.Host_metrics metrics)
        {
            // Follows the same live flag: live hosts are Manageable, non-live or metric-less hosts
            // NotManaged.
            if (!GetHostLiveState(metrics))
            {
                return ConnectionStatus.NotManaged;
            }
            return ConnectionStatus.Manageable;
        }
        #endregion

        #region Disk

        /// <summary>
        /// Decides the system-disk role from the VBD's userdevice slot: a VBD with no slot is never
        /// a system disk; when the VM has exactly one disk that disk is the system disk whatever
        /// its slot; otherwise only the slot equal to Converter.SYSTEM_DISK_DEVICE_POSITION
        /// qualifies.
        /// </summary>
        internal static bool IsSystemDisk(XenAPI.VBD vbd, int diskCount)
        {
            if (string.IsNullOrEmpty(vbd.userdevice))
            {
                return false;
            }
            if (diskCount == 1)
            {
                return true;
            }
            else if (vbd.userdevice == Converter.SYSTEM_DISK_DEVICE_POSITION)
            {
                return true;
            }
            return false;
        }

        private static bool IsLvmDisk(XenAPI.SR sr)
        {
            // Case-insensitive match of the SR type against each entry of Converter.LvmSRTypes;
            // any match makes the disk LVM.
            foreach (string if_lvm in Converter.LvmSRTypes)
            {
                if (string.Compare(sr.type, if_lvm, true) == 0) return true;
            }

            return false;
        }

        /// <summary>
        /// Two tests, either enough: an sm_config vhd-parent entry, then a non-empty XenAPI parent
        /// reference.
        /// </summary>
        private static bool IsDifferencingDisk(XenAPI.VDI vdi, VDIFactory vdiFactory)
        {
            //sm_config：vhd-parent
            if (vdi.sm_config.ContainsKey(Converter.SM_CONFIG_KEY_VHD_PARENT))
            {
                String vhd_staus = vdi.sm_config[Converter.SM_CONFIG_KEY_VHD_PARENT];
                if (!String.IsNullOrEmpty(vhd_staus))
                {
                    // The vhd-parent value is looked up as a VDI; a parent that cannot be found,
                    // is writable, or is managed marks this VDI as differencing. A found,
                    // read-only, unmanaged parent does not, and the check falls through to the
                    // parent field.
                    var parentVDI = vdiFactory.GetApi(vhd_staus);
                    if (parentVDI == null || parentVDI.read_only == false || parentVDI.managed == true)
                        return true;
                }
            }
            //parent
            if (vdi.parent != null && XenApiUtility.IsNotEmptyReference((string)vdi.parent))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Decided per SR: first by its type being one of Converter.ThinSRTypes, then by the
        /// sm_config allocation entry equalling the thin marker, both compared case-insensitively.
        /// A missing or empty allocation entry with a non-thin type means thick.
        /// </summary>
        internal static bool IsThinDisk(XenAPI.SR sr)
        {
            //1 type
            foreach (string if_lvm in Converter.ThinSRTypes)
            {
                if (string.Compare(sr.type, if_lvm, true) == 0) return true;
            }

            //2  sr's sm_config's allocation value 
            if (sr.sm_config.ContainsKey(Converter.SM_CONFIG_KEY_ALLOCATION) &&
                !String.IsNullOrEmpty(sr.sm_config[Converter.SM_CONFIG_KEY_ALLOCATION]))
            {
                var allocate = sr.sm_config[Converter.SM_CONFIG_KEY_ALLOCATION];
                if (String.Compare(allocate, Converter.SM_CONFIG_VALUE_THIN, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Combines three flag groups with bitwise OR: role (SystemDisk or DataDisk), storage (Lvm
        /// or Local) and provisioning (Differencing, else Thin or Thick). E.g. the only disk of a
        /// VM on an LVM SR with no parent and thin allocation yields SystemDisk | Lvm | Thin. Any
        /// null argument gives Unknown with no other flags.
        /// </summary>
        internal static DiskType GetDiskType(XenAPI.VDI vdi, XenAPI.VBD vbd, XenAPI.SR sr, int diskCount, VDIFactory vdiFactory)
        {
            if (vdi == null || vbd == null || sr == null || vdiFactory == null) return DiskType.Unknown;

            DiskType type = (IsSystemDisk(vbd, diskCount)) ? DiskType.SystemDisk : DiskType.DataDisk;
            type = type | ((IsLvmDisk(sr)) ? DiskType.Lvm : DiskType.Local);

            //differencing disk
            if (IsDifferencingDisk(vdi, vdiFactory))
            {
                // Returning here means a differencing disk never also carries Thin or Thick.
                type = type | DiskType.Differencing;
                return type;
            }
            //thin or thick
            type = type | ((IsThinDisk(sr))
                               ? DiskType.Thin
                               : DiskType.Thick);
            return type;
        }

        #endregion
    }

    /// <summary>
    /// Utility class API for XenApi
    /// </summary>
    internal class XenApiUtility
    {
        /// <summary>
        /// "OpaqueRef:NULL" is the XenAPI form of an empty reference; it and null both count as
        /// empty.
        /// </summary>
        internal static bool IsNotEmptyReference(string reference)
        {
            return (reference != null && reference != "OpaqueRef:NULL");
        }

        /// <summary>
        /// The comparison is case-sensitive, so only an SR whose type is exactly "udev" is reported
        /// as removable; sr must be non-null.
        /// </summary>
        internal static bool IsRemovableStorage(XenAPI.SR sr)
        {
            return (String.Compare(sr.type, "udev") == 0);
        }
    }
}
