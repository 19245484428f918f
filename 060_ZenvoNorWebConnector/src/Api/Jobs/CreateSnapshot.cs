/*
 * Creates one named snapshot across a set of virtual machines and returns the client's job id.
 * ExecuteJob rejects a missing body and validates the request. It then resolves the requested
 * hosts to virtual machine details and logs them. Finally it passes their machine ids, with a
 * Snapshot carrying the requested name, to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to create snapshot.</summary>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class CreateSnapshot : ExecuteJobOperationBase
    {
        /// <summary>Gets or sets the request.</summary>
        public ZenvoNor.WebConnector.Models.Requests.v20110902.CreateSnapshot Request { get; set; }

        /// <summary>Initializes a new instance of the <see cref="CreateSnapshot"/> class.</summary>
        public CreateSnapshot(ZenvoNor.WebConnector.Models.Requests.v20110902.CreateSnapshot req)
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
            CreateSnapshotValidator.Validate(Request);

            IHostLogic HostLogic = LogicFactory.Get<IHostLogic>();

            // target hosts
            var hosts = HostLogic.EnumerateHostDetailByHostDesignator(Request.Hosts, MachineType.VirtualMachine, true, true);

            // Each target host is logged before the snapshot is requested, so the log shows which
            // machines a job covers.
            foreach (var host in hosts)
            {
                Logger.Info("Host = {0}", host);
            }

            Logger.Info("Snapshot = {0}", Request.Snapshot);

            // target virtual machines
            Guid[] machineIds = hosts.Select(e => e.MachineId).ToArray();

            // create snapshot
            ZenvoNor.Model.Snapshot snapshot = new ZenvoNor.Model.Snapshot
            {
                Name = Request.Snapshot
            };

            // Every call sends the same shared static parameter dictionary, whose only entry is
            // Sync = 0, along with the machine ids and snapshot.
            return Client.CreateSnapshotWithInfo(machineIds, snapshot, _ApiParameter);
        }

        /// <summary>API parameter.</summary>
        static Dictionary<string, int> _ApiParameter = new Dictionary<string, int> { { "Sync", 0 } };
    }
}
