/*
 * Lists the storage pools of one disk array for API versions v20130406 to v20160708. InvokeImpl
 * rejects a blank diskArray with HttpBadRequestException and logs the array id and serial number.
 * It then asks IStorageLogic for the pools and returns them inside a StoragePoolList. Unlike the
 * disk volume operation, the lookup is written inline, so there is no virtual hook for a derived
 * version to override.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using BaseExtensions = ZenvoNor.WebConnector.Base.Extensions;
using BaseExtension = ZenvoNor.WebConnector.Base.Extensions.Extensions;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Res = ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Api.StoragePools
{
    /// <summary>
    /// With no access modifier the class is internal, the same access the other operations declare
    /// explicitly.
    /// </summary>
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    class EnumerateStoragePool : WebOperationBase<Res.StoragePoolList>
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
        public EnumerateStoragePool(string diskArray, string serialNumber)
        {
            DiskArray = diskArray;
            SerialNumber = serialNumber;
        }

        #endregion Constructor

        internal override Res.StoragePoolList InvokeImpl()
        {
            // Only the array id is required. A null or blank serial number passes through to the
            // logic unchanged.
            if (DiskArray.IsBlank())
            {
                throw new HttpBadRequestException("Missing diskArray parameter.");
            }
            // Logging happens after validation, so only accepted requests are recorded.
            Logger.Info("DiskArray = {0} (SerialNumber = {1})", DiskArray, SerialNumber);

            var logic = LogicFactory.Get<IStorageLogic>();
            // The generic return type fixes the response to the v20130406 StoragePoolList shape
            // for every version in the declared range.
            return new Res.StoragePoolList { StoragePools = logic.EnumerateStoragePool(DiskArray, SerialNumber) };
        }
    }
}
