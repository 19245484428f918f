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
    }
}
