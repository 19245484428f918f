/*
 * Validates a subsystem update request, logs its fields with the password masked, and hands the
 * request to the subsystem logic, whose result is returned as the job id.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using System;

	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20160708;
	using ZenvoNor.WebConnector.Models.Validator;

	/// <summary>
	/// Both bounds of the supported range are the same, so this operation accepts only that one API
	/// version.
	/// </summary>
	[SupportedVersion(ApiVersion.v20160708, ApiVersion.v20160708)]
	class UpdateSubsystem : ExecuteJobOperationBase
	{
		public UpdateSubsystem(Models.Requests.v20160708.UpdateSubsystem req)
		{
			this.Request = req;
		}

		public Models.Requests.v20160708.UpdateSubsystem Request { get; set; }

		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			SubsystemValidator.Validate(this.Request);
			Logger.Info("Id: {0}", this.Request.Id);
			Logger.Info("Type: {0}", this.Request.Type);
			Logger.Info("HostName: {0}", this.Request.HostName);
			Logger.Info("IPUpdateress: {0}", this.Request.IPAddress);
			Logger.Info("Port: {0}", this.Request.Port);
			Logger.Info("URL: {0}", this.Request.URL);
			Logger.Info("Datacenter: {0}", this.Request.Datacenter);
			Logger.Info("Account: {0}", this.Request.Account);
			// A blank password is logged as an empty string and any other value as asterisks, so
			// the password itself never reaches the log.
			Logger.Info("Password: {0}", this.Request.Password.IsBlank() ? "" : "*****");

			var subsystemLogic = LogicFactory.Get<ISubsystemLogic>();
			// The result comes from the subsystem logic rather than a direct Client call.
			return subsystemLogic.UpdateSubsystem(this.Request);
		}
	}
}
