/*
 * Deletes a port group from a virtual switch and returns the delete job id. It follows the same
 * path as port group creation: it validates the request, resolves the VM server and the switch,
 * and loads the named port group. Only a port group whose type carries no flag except
 * VirtualPortGroup may be deleted.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20131013;
	using ZenvoNor.WebConnector.Models.Validator;

	//URL: http://localhost/Jobs/DeletePortGroup?version=2013-10-13
	[SupportedVersion(ApiVersion.v20131013, ApiVersion.v20160708)]
	class DeletePortGroup : ExecuteJobOperationBase
	{
		public PortGroup Request { get; set; }

		public DeletePortGroup(PortGroup req)
		{
			this.Request = req;
			// VLANID is cleared on the incoming request, so any VLAN id the caller sent has no
			// part in validation or deletion.
			if (this.Request != null)
			{
				this.Request.VLANID = null;
			}
		}

		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			Logger.Info("PortGroup: {0}", this.Request.Name);
			Logger.Info("Switch: {0} (Type={1})", this.Request.Switch, this.Request.SwitchType);
			Logger.Info("HostSystem: {0}", this.Request.HostSystem);

			PortGroupValidator.Validate(this.Request);

			//1. Find switch
			var hostLogic = LogicFactory.Get<IHostLogic>();
			var networkLogic = LogicFactory.Get<INetworkLogic>();
			var vmServer = hostLogic.GetVMServerByHostDesignator(this.Request.HostSystem);
			var machine = vmServer.Machine;

			var switchType = this.Request.SwitchType.ToEnum<WebSwitchType>("SwitchType");
			var sw = networkLogic.GetSwitch(machine, this.Request.Switch, switchType);

			//2. Delete the port group
			var existed = networkLogic.GetPortGroup(sw, this.Request.Name);
			// Masking out VirtualPortGroup leaves any other flags. For example, a type of exactly
			// VirtualPortGroup masks to 0 and may be deleted, while any extra flag makes the
			// result greater than 0 and the port group read-only.
			if ((existed.PortGroupType & (~NetworkType.VirtualPortGroup)) > 0)
			{
				throw new HttpPortGroupReadOnlyException("delete", sw.Name, sw.Type, this.Request.Name);
			}

			// DeleteVLAN takes an array of identifiers; here it always holds exactly one.
			var jobId = Client.DeleteVLAN(new[] { existed.Identifier }, sw.Identifier);
			return jobId;
		}
	}
}
