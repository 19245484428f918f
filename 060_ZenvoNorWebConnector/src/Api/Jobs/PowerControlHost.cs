using System;
using System.Linq;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to power control host.</summary>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class PowerControlHost : ExecuteJobOperationBase
    {
        /// <summary>Gets or sets the request.</summary>
        public ZenvoNor.WebConnector.Models.Requests.v20110902.PowerControlHost Request { get; set; }

        /// <summary>Gets or sets the <see cref="RequestType"/>.</summary>
        public RequestType RequestType { get; set; }

        /// <summary>Initializes a new instance of the <see cref="PowerControlHost"/> class.</summary>
        public PowerControlHost(ZenvoNor.WebConnector.Models.Requests.v20110902.PowerControlHost req, RequestType type)
        {
            Request = req;
            RequestType = type;
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <returns>Job id.</returns>
        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }

            // check request
            PowerControlHostValidator.Validate(Request);

            IHostLogic HostLogic = LogicFactory.Get<IHostLogic>();

            // target hosts
            var hosts = HostLogic.EnumerateHostDetailByHostDesignator(Request.Hosts, true);

            foreach (var host in hosts)
            {
                Logger.Info("Host = {0}", host);
            }

            // RequestType is not checked by the validator; an unknown value fails only at the
            // default below, after the hosts have been looked up.
            Logger.Info("RequestType = {0}", RequestType);

            // target machine Ids
            Guid[] machineIds = hosts.Select(e => e.MachineId).ToArray();

            // Every case sends all hosts in one call and returns a single job id.
            switch (RequestType)
            {
                case RequestType.Startup:   // power on
                    return Client.StartupMachine(machineIds);

                case RequestType.Shutdown:  // shutdown guest os gracefully
                    return Client.ShutdownMachine(machineIds);

                case RequestType.Reboot:    // reboot guest os gracefully
                    return Client.RebootMachine(machineIds);

                case RequestType.Suspend:   // suspend
                    return Client.SuspendMachine(machineIds);

                case RequestType.PowerOff:  // power off
                    return Client.PowerOffMachine(machineIds);

                // Any value not handled above, such as one added to RequestType later, becomes a
                // 400 and not a server error.
                default:
                    throw new HttpBadRequestException("Not supported request: " + RequestType);
            }
        }
    }
}
