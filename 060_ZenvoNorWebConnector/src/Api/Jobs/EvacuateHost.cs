/*
 * Moves the virtual machines off one VM server by starting a failover job, and returns that job
 * id. The request is validated and logged, MoveWithShutdown gets a default, and both host names
 * are resolved to VM server machines. The destination is optional: when it is blank, Guid.Empty is
 * sent and the log reports "auto select".
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20140410;
	using ZenvoNor.WebConnector.Models.Validator;

	[SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
	class EvacuateHost : ExecuteJobOperationBase
	{
		public EvacuateHost(Models.Requests.v20140410.EvacuateHost req)
		{
			this.Request = req;
		}

		public Models.Requests.v20140410.EvacuateHost Request { get; set; }

		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			EvacuateHostValidator.Validate(this.Request);
			Logger.Info("SourceHostSystem = {0}", this.Request.SourceHostSystem);
			Logger.Info("DestinationHostSystem = {0}", this.Request.DestinationHostSystem);
			Logger.Info("MigrationWithSuspend = {0}", this.Request.MigrationWithSuspend);
			Logger.Info("MoveWithShutdown = {0}", this.Request.MoveWithShutdown);
			Logger.Info("MoveAll = {0}", this.Request.MoveAll);

			// An omitted MoveWithShutdown becomes true, so the .Value read further down never
			// meets a null.
			if (this.Request.MoveWithShutdown == null)
			{
				Logger.Info("Set MoveWithShutdown = true by default");
				this.Request.MoveWithShutdown = true;
			}

			var source = GetVMServer(this.Request.SourceHostSystem);
			// The destination is null whenever DestinationHostSystem is blank, because GetVMServer
			// returns null for blank input.
			var destination = GetVMServer(this.Request.DestinationHostSystem);

			Logger.Info("Source VM server: {0}", source.Name);
			Logger.Info("Destination VM server: {0}", destination != null ? destination.Name : "auto select");

			// The fixed booleans sit between the request's MoveAll and MigrationWithSuspend flags,
			// so the argument order must match the client signature exactly.
			var jobId = Client.FailoverVMServer(
				source.Identifier,
				destination != null ? destination.Identifier : System.Guid.Empty,
				true, false, true, this.Request.MoveAll,
				this.Request.MigrationWithSuspend,
				this.Request.MoveWithShutdown.Value,
				false);

			return jobId;
		}

		/// <summary>
		/// A blank host name gives null without any lookup; every other name is resolved through
		/// the VMs logic.
		/// </summary>
		private Model.Machine GetVMServer(string hostSystem)
		{
			if (hostSystem.IsBlank())
			{
				return null;
			}

			var vmLogic = LogicFactory.Get<IVmsLogic>();
			return vmLogic.GetVMServer(hostSystem);
		}
	}
}
