/*
 * Registers a subsystem from a v20160708 request body as a job. The request is checked for
 * presence, validated and logged field by field. The subsystem logic then returns a job ID, which
 * the inherited InvokeImpl turns into a job detail response with status Accepted.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Api.Jobs;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20160708;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// Instance class for AddSubsystem
    /// </summary>
    [SupportedVersion(ApiVersion.v20160708,ApiVersion.v20160708)]
    class AddSubsystem : ExecuteJobOperationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AddSubsystem(Models.Requests.v20160708.AddSubsystem req)
        {
            Request = req;
        }

        #region properties
        /// <summary>
        /// Request entity
        /// </summary>
        public Models.Requests.v20160708.AddSubsystem Request { get; set; }
        #endregion

        protected override string ExecuteJob()
        {
            // A missing body is rejected first, so the validator and the logging below never
            // receive a null request.
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            SubsystemValidator.Validate(Request);

			Logger.Info("Type: {0}", Request.Type);
			Logger.Info("HostName: {0}", Request.HostName);
			Logger.Info("IPAddress: {0}", Request.IPAddress);
			Logger.Info("Port: {0}", Request.Port);
			Logger.Info("URL: {0}", Request.URL);
			Logger.Info("Datacenter: {0}", Request.Datacenter);
			Logger.Info("Account: {0}", Request.Account);
			// The password is not logged in plain text: a blank password logs as an empty string,
			// and any other value logs as five asterisks.
			Logger.Info("Password: {0}", Request.Password.IsBlank() ? "" : "*****");

			var subsystemLogic = LogicFactory.Get<ISubsystemLogic>();
            return subsystemLogic.AddSubsystem(Request);
        }
    }
}
