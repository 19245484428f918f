using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to delete host.</summary>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class DeleteHost : ExecuteJobOperationBase
    {
        /// <summary>Gets or sets the request.</summary>
        public ZenvoNor.WebConnector.Models.Requests.v20110902.DeleteHost Request { get; set; }

        /// <summary>Initializes a new instance of the <see cref="DeleteHost"/> class.</summary>
        public DeleteHost(ZenvoNor.WebConnector.Models.Requests.v20110902.DeleteHost req)
        {
            Request = req;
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
            DeleteHostValidator.Validate(Request);

            IHostLogic HostLogic = LogicFactory.Get<IHostLogic>();

            var designators = HostDesignator.Create(Request.Hosts);

            // gets existing host detail
            var details = HostLogic.SearchHostDetailByHostDesignator(designators);

            // When no named host exists, the request succeeds with 204 and no job id, so repeating
            // a delete does no harm.
            if (details.IsEmpty())
            {
                // do nothing
                Logger.Warn("Skip delete host: hosts not found: {0}", Request.Hosts.Join(", "));
                HttpStatusCode = HttpStatusCode.NoContent;
                return null;
            }

            // check host existence and machine empty
            List<HostModels> hosts = new List<HostModels>();

            // The loop goes by the designators, not the lookup result, so hosts that were not
            // found are logged and skipped.
            foreach (var d in designators)
            {
                if (!details.ContainsKey(d))
                {
                    Logger.Warn("Skip delete host: host not found: {0}", d);
                    continue;
                }

                var det = details[d];

                // is the host assigned?
                if (!det.IsHostAssigned)
                {
                    Logger.Warn("Skip delete host: host not assigned: {0}", d);
                    continue;
                }

                // is the machine assigned?
                else if (!det.IsMachineAssigned)
                {
                    // Empty host ???
                    if (det.IsCreatingVM)
                    {
                        Logger.Warn("Skip delete host: VM creating: {0}", det);
                    }
                    else
                    {
                        Logger.Trace("Delete host definition: {0}", det);
                        HostLogic.DeleteHostDefinition(det.ServerDefinition);
                    }

                    continue;
                }
                // does the machine assigned to the host a virtual machine?
                else if (det.Machine.Type.IsNotSet(MachineType.VirtualMachine))
                {
                    // cannot delete because the object's machine type is not a virtual machine
                    throw new HttpInvalidMachineTypeException(d.Designator, MachineType.VirtualMachine, det.Machine.Type);
                }

                // accept deletable host
                hosts.Add(det);
            }

            // Every host may have been skipped or handled directly, which leaves no job to start,
            // so the answer is 204.
            if (hosts.IsEmpty())
            {
                // HTTP status code: 204 No content 
                Logger.Warn("Skip delete host: no deletable host: {0}", Request.Hosts.Join(", "));
                HttpStatusCode = HttpStatusCode.NoContent;
                return null;
            }

            foreach (var host in hosts)
            {
                Logger.Info("Delete host: {0}", host);
            }

            // delete virtual machine
            //   delete host configuration in the virtual environment
            //   delete disk files
            return Client.DeleteRunningVirtualMachines(Guid.Empty, hosts.Select(e => e.HostId).ToArray(), Request.DeleteDisk);
        }
    }
}
