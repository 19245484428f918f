/*
 * Deletes a registered subsystem as a job and treats an unknown subsystem as already removed. The
 * request is null-checked, validated, logged and passed to the subsystem logic. A returned job ID
 * becomes an Accepted job detail through the base class. A not-found result ends as an empty No
 * Content reply.
 */
using System;
using System.Net;
using ZenvoNor.WebConnector.Api.Jobs;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20160708;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// Instance class for DeleteSubsystem
    /// </summary>
    [SupportedVersion(ApiVersion.v20160708,ApiVersion.v20160708)]
    class DeleteSubsystem : ExecuteJobOperationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DeleteSubsystem(Models.Requests.v20160708.DeleteSubsystem req)
        {
            Request = req;
        }

        #region properties
        /// <summary>
        /// Request entity
        /// </summary>
        public Models.Requests.v20160708.DeleteSubsystem Request { get; set; }
        #endregion

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            SubsystemValidator.Validate(Request);

			Logger.Info("Id: {0}", Request.Id);
			Logger.Info("Type: {0}", Request.Type);
			Logger.Info("HostName: {0}", Request.HostName);
			Logger.Info("IPAddress: {0}", Request.IPAddress);
			Logger.Info("Port: {0}", Request.Port);
			Logger.Info("URL: {0}", Request.URL);
			Logger.Info("Datacenter: {0}", Request.Datacenter);

			var subsystemLogic = LogicFactory.Get<ISubsystemLogic>();
            try
            {
                // Only HttpSubsystemNotFoundException is caught here; any other failure from the
                // logic propagates to the caller.
                return subsystemLogic.DeleteSubsystem(Request);
            }
            catch (HttpSubsystemNotFoundException e)
            {
                Logger.Info("Subsystem not found (already deleted?): subsystem={0}", e.ManagerDesignator);

                // 該当するものがなければ削除済みのものとして扱う(冪等性の考慮)
                HttpStatusCode = HttpStatusCode.NoContent;
                // Returning null together with NoContent is the exact pair the base InvokeImpl
                // checks for. Returning null without setting that status would raise an internal
                // server error instead.
                return null;
            }
        }
    }
}
