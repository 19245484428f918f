using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using UpdateDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class UpdateDiskVolume : ExecuteJobOperationBase
    {
        public UpdateDiskVolumeRequest Request { get; set; }

        public UpdateDiskVolume(UpdateDiskVolumeRequest req)
        {
            Request = req;
        }
    }
}
