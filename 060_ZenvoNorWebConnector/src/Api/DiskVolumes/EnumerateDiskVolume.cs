/*
 * Lists the volumes of one disk array for API versions v20130406 to v20140410. The array id and a
 * serial number come in through the constructor. InvokeImpl checks the id, logs both values and
 * hands off to the virtual EnumerateDiskVolumeImpl. That method asks IStorageLogic for the volumes
 * and wraps them in a v20130406 DiskVolumeList.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using BaseExtensions = ZenvoNor.WebConnector.Base.Extensions;
using BaseExtension = ZenvoNor.WebConnector.Base.Extensions.Extensions;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Api.DiskVolumes
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20140410)]
    internal class EnumerateDiskVolume : WebOperationBase<object>
    {
        #region Variables

        /// <summary>
        /// Storage Array UniqueID.
        /// </summary>
        public string DiskArray { get; set; }

        /// <summary>
        /// Storage Array Serial Number.
        /// </summary>
        public string SerialNumber { get; set; }

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="diskArray">Storage Array UniqueID.</param>
        /// <param name="serialNumber">Storage Array Serial Number id.</param>
        public EnumerateDiskVolume(string diskArray, string serialNumber)
        {
            DiskArray = diskArray;
            SerialNumber = serialNumber;
        }

        #endregion Constructor

        internal override object InvokeImpl()
        {
            // Only DiskArray is validated here. SerialNumber may be null or blank and goes to the
            // storage logic as is.
            if (DiskArray.IsBlank())
            {
                throw new HttpBadRequestException("Missing diskArray parameter.");
            }
            // The log runs only after the id check passes, so rejected requests leave no entry
            // here.
            Logger.Info("DiskArray = {0} (SerialNumber = {1})", DiskArray, SerialNumber);
            return EnumerateDiskVolumeImpl();
        }

        /// <summary>
        /// Virtual, so a derived operation can change the lookup while reusing the validation and
        /// logging in InvokeImpl. The object return type lets an override return a different
        /// response model.
        /// </summary>
        internal virtual object EnumerateDiskVolumeImpl()
        {
            var logic = LogicFactory.Get<IStorageLogic>();
            return new Res.DiskVolumeList { DiskVolumes = logic.EnumerateDiskVolume(DiskArray, SerialNumber) };
        }
    }
}
