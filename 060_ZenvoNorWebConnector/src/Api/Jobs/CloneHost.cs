using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using CloneHostRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.CloneHost;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class CloneHost : ExecuteJobOperationBase
    {
        public CloneHostRequest Request { get; set; }

        public CloneHost(CloneHostRequest req)
        {
            Request = req;
        }

        private Machine GetVMServer()
        {
            var logic = LogicFactory.Get<IVmsLogic>();
            return logic.GetVMServer(Request.HostSystem);
        }
    }
}
