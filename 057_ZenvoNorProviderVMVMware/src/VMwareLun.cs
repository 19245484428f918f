/*
 * Wraps a host SCSI disk as a partition model and decides whether a LUN can be an RDM target.
 * Convert accepts only HostScsiDisk and gives null for other LUN kinds. The host overload of
 * IsRdmAvailable gives false if the LUN is reached through a protocol endpoint or through any
 * adapter whose kind is disallowed in the collect data. Missing inputs give true.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareLun : DiskPartitionStructure
    {
        #region public property
        /// <summary>
        /// UUIDを取得します。
        /// </summary>
        public string Uuid { get { return uuid; } }
        private string uuid;
        #endregion
        #region private Constructor

        private VMwareLun(VimApi.HostScsiDisk lun, bool rdmAvailable)
            : base()
        {
            // The display name is used when it is present, and the canonical name otherwise.
            Model.Name = string.IsNullOrEmpty(lun.displayName) ? lun.canonicalName : lun.displayName;
            Model.FileSystem = FileSystemType.VmfsRaw;
            Model.Size = (int)ScsiLunObject.GetCapacityMB(lun);
            Model.Type = default(DiskType);
            // RDM availability follows the argument only when the first operational state is "ok",
            // compared case-insensitively; an empty state array gives false.
            Model.RdmAvailable = lun.operationalState.Length > 0 &&
                                 string.Equals(lun.operationalState[0], "ok", StringComparison.CurrentCultureIgnoreCase)
                                 ? rdmAvailable : false;

            uuid = lun.uuid;
        }

        #endregion
        #region public static Method

        internal static VMwareLun Convert(VimApi.ScsiLun lun, bool rdmAvailable)
        {
            var hostDisk = lun as VimApi.HostScsiDisk;

            if (hostDisk == null)
            {
                return null;
            }

            Logger.Information.Trace5("called : " + lun.canonicalName + " -> " + rdmAvailable);

            var vLun = new VMwareLun(hostDisk, rdmAvailable);

            return vLun;
        }

        internal static bool IsRdmAvailable(HostSystem host, VimApi.ScsiLun lun, HostSystemCollectData data)
        {
            if (host == null || lun == null || data == null)
            {
                return true;
            }

            var endpoint = host.GetProtocolEndpointByScsiLun(lun);
            if (endpoint.IsNotNull())
            {
                return false;
            }

            // Every adapter that serves the LUN must allow RDM; the first one that does not ends
            // the check with false.
            foreach (var hba in host.GetBusAdapterByScsiLun(lun))
            {
                if (!IsRdmAvailable(hba, data))
                {
                    return false;
                }
            }

            return true;
        }

        internal static bool IsRdmAvailable(VimApi.HostHostBusAdapter hba, HostSystemCollectData data)
        {
            if (hba == null || data == null)
            {
                return true;
            }

            // Each adapter kind has its own flag; kinds not listed here are always allowed.
            if (!data.CanBlockHbaBeRdm && hba is VimApi.HostBlockHba)
            {
                return false;
            }
            if (!data.CanFibreChannelHbaBeRdm && hba is VimApi.HostFibreChannelHba)
            {
                return false;
            }
            if (!data.CanInternetScsiHbaBeRdm && hba is VimApi.HostInternetScsiHba)
            {
                return false;
            }
            if (!data.CanParallelScsiHbaBeRdm && hba is VimApi.HostParallelScsiHba)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
