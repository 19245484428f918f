/*
 * Extends host creation for later API versions by letting the VM name differ from the host name.
 * Only the machine naming changes: VMName is used when it is given, and otherwise HostName is used
 * as in the base class.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using CreateHostModel = ZenvoNor.WebConnector.Models.Requests.v20151201.CreateHost;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20130406)]
    internal class CreateHost2 : CreateHost
    {
        public CreateHost2(CreateHostModel req) : base(req) { }

        internal override void SetMachineName(Machine m)
        {
            if (Request.VMName.IsNotBlank())
            {
                m.Name = Request.VMName;
                return;
            }

            Logger.Trace("VMName not specified. use HostName ({0}) instead.", Request.HostName);
            m.Name = Request.HostName;
        }
    }
}
