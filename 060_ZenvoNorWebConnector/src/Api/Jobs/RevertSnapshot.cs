/*
 * Reverts a host VM to a named snapshot as a job. After the body check and validation, it resolves
 * the host, looks up the snapshot by name on its machine, and calls RevertToSnapshotWithInfo with
 * the machine id, the snapshot's name and a fixed option set, returning the job id.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using System.Collections.Generic;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class RevertSnapshot : ExecuteJobOperationBase
    {
        #region request body

        public Models.Requests.v20110902.RevertSnapshot Request
        {
            get;
            set;
        }

        #endregion


        public RevertSnapshot(Models.Requests.v20110902.RevertSnapshot req)
        {
            Request = req;
        }


        protected override string ExecuteJob()
        {
            if (Request == null) { throw new HttpBadRequestException("Missing request body."); }

            RevertSnapshotValidator.Validate(Request);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var snapshotLogic = LogicFactory.Get<ISnapshotLogic>();

            var host = hostLogic.GetVMByHostDesignator(Request.Host);
            Logger.Info("Host = {0}", host);
            Logger.Info("Snapshot = {0}", Request.Snapshot);
            var snapshot = snapshotLogic.GetSnapshotByName(host.Machine, Request.Snapshot);
            // The name sent is the one on the looked-up snapshot object, not the request's text.
            return Client.RevertToSnapshotWithInfo(host.MachineId, snapshot.Name, ApiParameter);
        }

        /// <summary>
        /// A static option dictionary shared by all requests. It holds only Sync with 0 and, unlike
        /// ReconfigureHost's options, has no Force entry.
        /// </summary>
        static Dictionary<string, int> ApiParameter = new Dictionary<string, int>()
        {
            { "Sync", 0 }
        };
    }
}
