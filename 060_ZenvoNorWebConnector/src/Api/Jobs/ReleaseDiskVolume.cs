using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using ZenvoNor.WebConnector.Base.Extensions;
using ReleaseDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.ReleaseDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class ReleaseDiskVolume : ExecuteJobOperationBase
    {
        public ReleaseDiskVolumeRequest Request { get; set; }

        public ReleaseDiskVolume(ReleaseDiskVolumeRequest req)
        {
            Request = req;
        }
    }
}
