using System.Linq;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using Req = ZenvoNor.WebConnector.Models.Requests.v20141225;
using Res1 = ZenvoNor.WebConnector.Models.Responses.v20130406;
using Res2 = ZenvoNor.WebConnector.Models.Responses.v20141225;

namespace ZenvoNor.WebConnector.Api.StoragePools
{
    /// <summary>
    /// Serves API versions v20141225 through v20160708 only; the range is read from this attribute
    /// by SupportedVersionAttribute.Get. The operation only holds the target pool's identifiers and
    /// the request body, and defines no InvokeImpl here.
    /// </summary>
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    class UpdateStoragePoolProperty : WebOperationBase<Res1.StoragePool>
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

        /// <summary>
        /// Storage Array Storage Pool ID.
        /// </summary>
        public string StoragePool { get; set; }

        /// <summary>
        /// Request Parameter
        /// </summary>
        public Req.UpdateStoragePoolProperty Request { get; set; }

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="diskArray">Storage Array UniqueID.</param>
        /// <param name="storagePool">Storage Array Storage Pool ID.</param>
        /// <param name="serialNumber">Storage Array Serial Number.</param>
        /// <param name="req">Request Parameter</param>
        public UpdateStoragePoolProperty(string diskArray, string storagePool, string serialNumber, Req.UpdateStoragePoolProperty req)
        {
            // The identifiers are stored exactly as given; none of them is checked for blank here.
            DiskArray = diskArray;
            StoragePool = storagePool;
            SerialNumber = serialNumber;
            Request = req;
        }

        #endregion Constructor

        /// <summary>
        /// The request's tags are stored as the shell's -tag stores them (joined by spaces), then the storage pool is
        /// returned.
        /// </summary>
        internal override Res1.StoragePool InvokeImpl()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            var logic = LogicFactory.Get<IStorageLogic>();
            var pool = logic.GetStoragePool(DiskArray, SerialNumber, StoragePool);
            if (Request.Tags != null)
            {
                var storage = (StorageLogic)logic;
                var model = storage.EnumerateStoragePoolModels(storage.GetDiskArray(DiskArray, SerialNumber)).First(e => e.Name == StoragePool);
                Client.SetTagByStoragePoolId(model.Identifier, string.Join(" ", Request.Tags));
                pool = logic.GetStoragePool(DiskArray, SerialNumber, StoragePool);
            }
            return pool;
        }
}
}
