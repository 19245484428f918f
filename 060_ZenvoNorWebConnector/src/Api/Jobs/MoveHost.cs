namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20140410;
	using ZenvoNor.WebConnector.Models.Validator;

	/// <summary>
	/// Declares the MoveHost operation for the supported versions, and resolves a virtual machine
	/// server from a host system designator.
	/// </summary>
	[SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
	class MoveHost : ExecuteJobOperationBase
	{
		public MoveHost(Models.Requests.v20140410.MoveHost req)
		{
			this.Request = req;
		}

		public Models.Requests.v20140410.MoveHost Request { get; set; }

		private Model.Machine GetVMServer(string hostSystem)
		{
			var vmLogic = LogicFactory.Get<IVmsLogic>();
			return vmLogic.GetVMServer(hostSystem);
		}
	}
}
