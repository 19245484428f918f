/*
 * Deletes snapshots from one virtual machine and returns the client's job id, or null with 204 No
 * Content when nothing is deleted. After validation it resolves the host and maps the machine's
 * existing snapshots by name. It then picks one of three cases: no snapshots at all, delete-all
 * with no names given, or delete only the requested names that exist.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to delete snapshot.</summary>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class DeleteSnapshot : ExecuteJobOperationBase
    {
        /// <summary>Gets or sets the request.</summary>
        public ZenvoNor.WebConnector.Models.Requests.v20110902.DeleteSnapshot Request { get; set; }

        /// <summary>Initializes a new instance of the <see cref="DeleteSnapshot"/> class.</summary>
        public DeleteSnapshot(ZenvoNor.WebConnector.Models.Requests.v20110902.DeleteSnapshot req)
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
            DeleteSnapshotValidator.Validate(Request);

            IHostLogic HostLogic = LogicFactory.Get<IHostLogic>();
            ISnapshotLogic SnapshotLogic = LogicFactory.Get<ISnapshotLogic>();

            // Only a single host is handled; every snapshot below belongs to its machine.
            var host = HostLogic.GetVMByHostDesignator(Request.Host);

            Logger.Info("Host = {0}", host);
            // DeleteAll only takes effect when no snapshot names are given; with names present,
            // only those names are deleted.
            Logger.Info("DeleteAll = {0}", Request.DeleteAll);

            // snapshot name
            var nameToSnapshot = SnapshotLogic.GetSnapshots(host.Machine).ToDictionary(e => e.Name);

            // The map above is built with ToDictionary keyed by Name, which throws if two
            // snapshots of the machine share a name.
            if (nameToSnapshot.IsEmpty())
            {
                // Skip delete snapshot: no snapshot
                Logger.Warn("Skip delete snapshot: snapshot not exists.");
                HttpStatusCode = HttpStatusCode.NoContent;
                return null;
            }
            else if (Request.Snapshots.IsEmpty() && Request.DeleteAll)
            {
                // all inside the vm
                return Client.DeleteSnapshot(host.MachineId, null);
            }
            else
            {
                // existence
                List<string> snapshots = new List<string>();

                // Requested names are checked against the existing ones; for example, with
                // snapshots a and b and a request for b and c, c is logged and skipped and only b
                // is sent for deletion.
                foreach (string snap in Request.Snapshots)
                {
                    if (!nameToSnapshot.ContainsKey(snap))
                    {
                        Logger.Warn("Skip delete snapshot: snapshot not found: {0}", snap);
                        continue;
                    }

                    // accept deletable snapshot
                    snapshots.Add(snap);
                }

                // Reached when none of the requested names exist, including an empty name list
                // without DeleteAll.
                if (snapshots.IsEmpty())
                {
                    // HTTP status code: 204 No content 
                    Logger.Warn("Skip delete snapshot: snapshot already deleted.");
                    HttpStatusCode = HttpStatusCode.NoContent;
                    return null;
                }

                foreach (var name in snapshots)
                {
                    Logger.Info("Delete snapshot: {0}", name);
                }

                // delete all specified snapshots.
                return Client.DeleteSnapshot(host.MachineId, snapshots.ToArray());
            }
        }
    }
}
