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
            if (Request != null)
            {
                Request.Names.RemoveEmpty();
            }
        }
    }
}
