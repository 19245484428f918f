/*
 * Creates a VLAN port group on a virtual switch of a VM server and returns the id of the create
 * job. The host designator is resolved to a VM server, its machine and the requested switch type
 * are used to find the switch, and a name clash on that switch is rejected. A new DeviceVlan is
 * then built, given its VLAN id, and passed to the client.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20131013;
	using ZenvoNor.WebConnector.Models.Validator;

	//URL: http://localhost/Jobs/CreatePortGroup?version=2013-10-13
	[SupportedVersion(ApiVersion.v20131013, ApiVersion.v20160708)]
	class CreatePortGroup : ExecuteJobOperationBase
	{
		public PortGroup Request { get; set; }

		public CreatePortGroup(PortGroup req)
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

			// Validation runs after the request is logged, so invalid values still show up in the
			// log.
			PortGroupValidator.Validate(this.Request);

			//1. Find switch
			var hostLogic = LogicFactory.Get<IHostLogic>();
			var networkLogic = LogicFactory.Get<INetworkLogic>();
			var vmServer = hostLogic.GetVMServerByHostDesignator(this.Request.HostSystem);
			var machine = vmServer.Machine;

			var switchType = this.Request.SwitchType.ToEnum<WebSwitchType>("SwitchType");
			// The SwitchType text is parsed into a WebSwitchType before the switch lookup, which
			// is done on the VM server's machine.
			var sw = networkLogic.GetSwitch(machine, this.Request.Switch, switchType);

			//2. Check whether port group exist.
			var existed = networkLogic.FindPortGroup(sw, this.Request.Name);
			// FindPortGroup returns null when the name is free; any existing port group with that
			// name on the switch ends the request with a conflict.
			if (existed != null)
			{
				throw new HttpPortGroupConflictException(sw.Name, sw.Type, this.Request.Name);
			}

			//3. Create the port group
			var vlan = new Model.DeviceVlan
			{
				PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine,
				Name = this.Request.Name,
			};
			// The requested VLAN id is applied to the new object before it is sent, so the create
			// job carries it.
			networkLogic.SetVlanId(sw, vlan, this.Request.VLANID);

			// The VLAN is created on the switch by its identifier, and the returned job id becomes
			// the response.
			var jobId = Client.CreateVLAN(vlan, null, sw.Identifier);
			return jobId;
		}
	}
}
