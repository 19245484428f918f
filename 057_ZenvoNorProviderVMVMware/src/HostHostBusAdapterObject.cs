/*
 * Classifies host bus adapters by their vSphere subtype and converts Fibre Channel world wide
 * names between 64-bit numbers and text. The port and node getters read the names from a Fibre
 * Channel adapter, and GetWorldWideName parses a hex string. FormateWorldWideName prints a number
 * as four dash-joined groups of four uppercase hex digits. Throughout these methods, -1 means no
 * name on the numeric side and null means no name on the text side.
 */
using System;
using System.Linq;
using System.Text;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    public class HostHostBusAdapterObject
    {
        /// <summary>
        /// A null adapter or an unlisted subtype gives UnKnown.
        /// </summary>
        public static HostHostBusAdapterType Typeof(VimApi.HostHostBusAdapter adapter)
        {
            if (adapter is VimApi.HostBlockHba)
            {
                return HostHostBusAdapterType.BlockHba;
            }
            
            if (adapter is VimApi.HostFibreChannelHba)
            {
                return HostHostBusAdapterType.FibreChannelHba;
            }

            if(adapter is VimApi.HostInternetScsiHba)
            {
                return HostHostBusAdapterType.InternetScsiHba;
            }

            if (adapter is VimApi.HostParallelScsiHba)
            {
                return HostHostBusAdapterType.ParallelScsiHba;
            }

            return HostHostBusAdapterType.UnKnown;
        }

        public static Int64 GetPortWorldWideName(VimApi.HostHostBusAdapter busAdapter)
        {
            VimApi.HostFibreChannelHba fcHba = busAdapter as VimApi.HostFibreChannelHba;
            if (fcHba == null)
            {
                return -1L;
            }

            return fcHba.portWorldWideName;
        }

        public static Int64 GetNodeWorldWideName(VimApi.HostHostBusAdapter busAdapter)
        {
            VimApi.HostFibreChannelHba fcHba = busAdapter as VimApi.HostFibreChannelHba;
            if (fcHba == null)
            {
                return -1L;
            }

            return fcHba.nodeWorldWideName;
        }
        public static Int64 GetWorldWideName(string worldWideName)
        {
            if (string.IsNullOrEmpty(worldWideName))
            {
                return -1L;
            }
            // Colons and dashes are removed, and exactly 16 characters must remain. For example,
            // "20:00:00:25:b5:00:00:0f" becomes 20000025b500000f. A first digit of 8 or above
            // parses as a negative number, which FormateWorldWideName later turns into null.
            string resultValue = worldWideName.Replace(":", "").Replace("-", "").Trim();
            if (resultValue.Length != 16)
            {
                return -1L;
            }

            // Characters that are not hex digits make Convert.ToInt64 throw, and the method then
            // returns -1.
            try
            {
                return Convert.ToInt64(resultValue, 16);
            }
            catch { }

            return -1L;
        }

        private const string WorldWideNameFormat =
                                     "{0:X2}{1:X2}-{2:X2}{3:X2}-{4:X2}{5:X2}-{6:X2}{7:X2}";

        public static string FormateWorldWideName(Int64 worldWideName)
        {
            try
            {
                // Negative values, including the -1 used for no name, give null.
                if (worldWideName < 0)
                {
                    return null;
                }

                // Reversing puts the most significant byte first on little-endian hardware, so
                // 0x20000025B500000F prints as "2000-0025-B500-000F".
                byte[] bytes = BitConverter.GetBytes(worldWideName);
                if (bytes.Length != 8)
                {
                    return null;
                }
                Array.Reverse(bytes);
                return string.Format(WorldWideNameFormat,
                    bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5], bytes[6], bytes[7]);
            }
            catch (Exception)
            {
            }

            return null;
        }

    }
}
