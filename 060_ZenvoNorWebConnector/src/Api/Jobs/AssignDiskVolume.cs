using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using AssignDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.AssignDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class AssignDiskVolume : ExecuteJobOperationBase
    {
        public AssignDiskVolumeRequest Request { get; set; }

        public AssignDiskVolume(AssignDiskVolumeRequest req)
        {
            Request = req;
        }
    }
}
