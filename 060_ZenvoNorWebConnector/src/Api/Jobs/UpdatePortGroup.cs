/*
 * Changes the VLAN id of an existing port group on a virtual switch and returns the update job id.
 * The request is logged and validated, then the VM server and switch are resolved and the named
 * port group is loaded. It uses the same read-only flag test as deletion, so only a port group
 * whose type carries no flag except VirtualPortGroup can be updated.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20131013;
	using ZenvoNor.WebConnector.Models.Validator;

	//URL: http://localhost/Jobs/UpdatePortGroup?version=2013-10-13
	[SupportedVersion(ApiVersion.v20131013, ApiVersion.v20160708)]
	class UpdatePortGroup : ExecuteJobOperationBase
	{
		public PortGroup Request { get; set; }

		public UpdatePortGroup(PortGroup req)
		{
			this.Request = req;
		}

		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			Logger.Info("PortGroup: {0} (VLANID={1})", this.Request.Name, this.Request.VLANID);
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

			//2. Check whether port group readonly.
			var existed = networkLogic.GetPortGroup(sw, this.Request.Name);
			// Any flag left after masking out VirtualPortGroup makes the result greater than 0,
			// and the update is refused.
			if ((existed.PortGroupType & (~NetworkType.VirtualPortGroup)) > 0)
			{
				throw new HttpPortGroupReadOnlyException("update", sw.Name, sw.Type, this.Request.Name);
			}
			// The new VLAN id is written onto the loaded port group object itself, which is then
			// sent as the update.
			networkLogic.SetVlanId(sw, existed, this.Request.VLANID);

			// The modified port group and the switch identifier go to UpdateVLAN, whose returned
			// job id becomes the response.
			var jobId = Client.UpdateVLAN(existed, null, sw.Identifier, null);
			return jobId;
		}
	}
}
