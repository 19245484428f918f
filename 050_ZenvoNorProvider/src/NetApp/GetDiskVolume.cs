/*
 * Builds a list of StorageProfile entries for those volumes of one disk array that exist both on
 * the device and in the configuration database. Worker reads the array from the database by
 * Identifier and gathers the registered volume names and tags. It then lists the device's volumes
 * through an ONTAP connection and keeps only the registered names. Results accumulate in the list
 * exposed by DiskVolumeInfo, which stays empty until Worker has run.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Gets DiskVolume Information.
    /// </summary>
    public class GetDiskVolume : NetAppOperationBase, IGetDiskVolume
    {
        #region Properties

        /// <summary>
        /// The DiskArray Model
        /// </summary>
        private DiskArray diskArrayModel;

        /// <summary>
        /// The DiskVolume Information
        /// </summary>
        private List<StorageProfile> diskVolumeInfo;

        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }

        public List<StorageProfile> DiskVolumeInfo
        {
            get { return this.diskVolumeInfo; }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">
        /// The manager of the target hypervisor for the operation.
        /// </param>
        /// <param name="diskArrayModel">
        /// The diskArray informaiton.
        /// </param>
        public GetDiskVolume(Manager manager, DiskArray diskArrayModel)
            : base(manager, false)
        {
            this.diskArrayModel = diskArrayModel;
            // Created empty here so DiskVolumeInfo is never null, even when Worker fails or finds
            // no volumes.
            this.diskVolumeInfo = new List<StorageProfile>();
        }

        #endregion


        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Get DiskVolume Information.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                // Var init
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceGetDiskVolume, Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();
                    // The stored record is re-read so the device connection is built from database
                    // values. A missing record aborts with OperationException before the device is
                    // contacted.
                    DiskArray target = diskArrayDao.Read(diskArrayModel.Identifier);
                    if (target == null)
                    {
                        NetAppProviderLog.DebugLog(Name, DLevel.NORMAL, Resources.ErrorNotExistDiskArray);
                        throw new OperationException(Resources.ErrorNotExistDiskArray);
                    }
                    
                    DiskVolumeDao diskVolumeDao = transaction.GetDao<DiskVolumeDao>();
                    // Maps volume name to registered DiskVolume. If two registered volumes share a
                    // name, the later one overwrites the earlier. The lookup uses the caller's
                    // model, while the device is reached through the stored record read above.
                    Dictionary<string, DiskVolume> registeredLogicalVolumeInfo = new Dictionary<string, DiskVolume>();
                    foreach (DiskVolume registerdVolume in diskVolumeDao.EnumerateWithTag(this.diskArrayModel))
                    {
                        registeredLogicalVolumeInfo[registerdVolume.Name] = registerdVolume;
                    }
                    
                    // Example: registered vol1 and vol2, device reports vol1 and vol3. Only vol1
                    // is added, carrying vol1's registered Tag. vol3 is ignored, and vol2 simply
                    // yields nothing.
                    foreach (ProfileVolume volume in VolumeReader.Enumerate<ProfileVolume>(NetAppUtility.DiskArrayToONTAP(target)))
                    {
                        if (registeredLogicalVolumeInfo.ContainsKey(volume.Name))
                        {
                            StorageProfile volumeInfo = volume.ToModel();
                            // Fixed values replace whatever the device conversion produced:
                            // unknown disk type, single pool type, zero consumed size and a
                            // FORMAT_INFO parameter set to a dash.
                            volumeInfo.DiskType = DiskType.UNKNOWN;
                            volumeInfo.PoolType = StoragePoolType.SINGLE;
                            volumeInfo.ConsumedSize = 0;
                            volumeInfo.ExtendedParameters.Add("FORMAT_INFO", "-");
                            volumeInfo.Tag = registeredLogicalVolumeInfo[volumeInfo.Name].Tag;
                            this.diskVolumeInfo.Add(volumeInfo);
                        }
                    }
                }

                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceGetDiskVolume, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                // A thread abort is reported as a cancellation through OperationCompleted rather
                // than as a failure.
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }

        #endregion
    }
}
