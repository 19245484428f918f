/*
 * Deletes one or more disk volumes of a disk array as a single job. The array and the volumes are
 * resolved from the request's names or numbers, and each volume is logged. All their identifiers
 * then go to the client in one call.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using DeleteDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.DeleteDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class DeleteDiskVolume : ExecuteJobOperationBase
    {
        public DeleteDiskVolumeRequest Request { get; set; }

        public DeleteDiskVolume(DeleteDiskVolumeRequest req)
        {
            Request = req;
            // Empty names are dropped before validation, so blank entries never count as volume
            // names. A null body is left for ExecuteJob to reject.
            if (Request != null)
            {
                Request.Names.RemoveEmpty();
            }
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            DeleteDiskVolumeValidator.Validate(Request);

            var array = LogicFactory.Get<IStorageLogic>().GetDiskArray(Request.DiskArray, Request.SerialNumber);
            var volumes = DiskVolumeTargets.GetDiskVolumes(Client, array, Request.SerialNumber, Request.Names, Request.Numbers);
            foreach (var v in volumes)
            {
                Logger.Info("Delete DiskVolume: {0} ({1}) on {2}", v.Name, v.Number, array.Name);
            }
            // Only the identifiers are sent; the names and numbers serve the lookup and the log.
            return Client.DeleteDiskVolume(array.Identifier, volumes.Select(e => e.Identifier).ToArray());
        }
}
}
