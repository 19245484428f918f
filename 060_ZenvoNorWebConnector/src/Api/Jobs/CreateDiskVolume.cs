/*
 * Creates one disk volume as a job by turning the request into a single storage profile and
 * passing it to the client. A missing Number is sent as -1. A 10 GB request is sent as a size of
 * 10240. The array, the snapshot reserve and the pool tags are optional and are only set when
 * given, while the shared flag is always sent.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using CreateDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.CreateDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class CreateDiskVolume : ExecuteJobOperationBase
    {
        public CreateDiskVolumeRequest Request { get; set; }

        public CreateDiskVolume(CreateDiskVolumeRequest req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            CreateDiskVolumeValidator.Validate(Request);

            Logger.Info("DiskArray = {0}, SerialNumber = {1}", Request.DiskArray, Request.SerialNumber);
            Logger.Info("Name = {0}, Number = {1}, Size = {2}", Request.Name, Request.Number, Request.Size);
            Logger.Info("StoragePool = {0}, StoragePoolTags = [{1}]", Request.StoragePool, Request.StoragePoolTags.Join(", "));

            // The size is given in GB and sent in MB; the OS type and the thin/thick codes are
            // the disk type's bits.
            var profile = new StorageProfile
            {
                Name = Request.Name,
                Number = Request.Number ?? -1,
                Size = Request.Size * 1024,
                PoolId = Request.StoragePool,
                DiskType = (DiskType)(int)Request.OSType.SafeToEnum<CreateDiskVolume_OSType>("OSType")
                    | (DiskType)(int)Request.DiskType.SafeToEnum<DiskVolume_DiskType>("DiskType"),
            };
            // Without a DiskArray no array is looked up, and the profile keeps its default
            // TargetGuid.
            if (Request.DiskArray.IsNotBlank())
            {
                profile.TargetGuid = LogicFactory.Get<IStorageLogic>().GetDiskArray(Request.DiskArray, Request.SerialNumber).Identifier;
            }
            // Clearing first leaves only the keys set below.
            profile.ExtendedParameters.Clear();
            // The reserve key is left out entirely when no value is given.
            if (Request.SnapshotReserved != null)
            {
                profile.ExtendedParameters["SnapshotReserved"] = Request.SnapshotReserved.ToString();
            }
            // This key is always present, holding the text of bool.TrueString or bool.FalseString.
            profile.ExtendedParameters["DiskVolumeSharedFlag"] = Request.Shared ? bool.TrueString : bool.FalseString;
            var tags = Request.StoragePoolTags.NormalizeTag();
            // A named storage pool takes precedence. Tags are sent only when no pool is given and
            // the normalized tag text is not blank.
            if (Request.StoragePool.IsBlank() && tags.IsNotBlank())
            {
                profile.ExtendedParameters["StoragePoolTag"] = tags;
            }

            return Client.CreateDiskVolume(profile);
        }
}
}
