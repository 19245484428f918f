using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Class for ModifyStandardVirtualPortgroupConfigSpec
	/// </summary>
	class ModifyStandardVirtualPortgroupConfigSpec : StandardVirtualPortgroupConfigSpec
	{
		/// <constructor>
		/// Constructor.
		/// </constructor>
		/// <param name="profile">Instance of NetworkProfile.</param>
		/// <param name="switchModel">Instance of NetworkDevice.</param>
		/// <param name="host">Instance of HostSystem.</param>
		/// <param name="netInfo">Instance of HostNetworkInfoObject.</param>
		internal ModifyStandardVirtualPortgroupConfigSpec(
			NetworkProfile profile,
			NetworkDevice switchModel,
			HostSystem host,
			HostNetworkInfoObject netInfo)
			: base(profile, switchModel, host, netInfo)
		{
		}

		/// <summary>
		/// Print parameters of execution for method.
		/// </summary>
		protected override void PrintProfileImpl()
		{
			Logger.Out.Trace1(
				"svSwitch[{0}] TargetId[{1}] Name[{2}] PrimaryId[{3}] SecondaryId[{4}] Type[{5}]",
				this.switchModel.Name,
				this.profile.TargetGuid,
				this.profile.Name,
				this.profile.VlanId,
				this.profile.ExtendVlanId,
				this.profile.ProfileVlanType
				);
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		internal override void GetTargetModel()
		{
			// Read Model with database.
			this.targetModel = DbUtil.ReadDeviceVlan(this.profile.TargetGuid);
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		internal override void GetTargetObject()
		{
			base.GetTargetObject();

			if (this.swInfo != null)
			{
				// The lookup uses the stored name from targetModel, so a group can be found under
				// its current name while the profile carries a new one. GetTargetModel must run
				// first, or targetModel is unset here.
				this.hostPortgroup = this.swInfo.FindPortgroupByName(this.targetModel.Name);
			}
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		/// <param name="notifyMessage">NotifyMessage.</param>
		/// <returns></returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			if (this.swInfo == null)
			{
				string errorMessage = string.Format(Resource.SwitchNotFoundWithName, this.switchModel.Name);
				throw new OperationException(errorMessage);
			}
			if (this.hostPortgroup == null)
			{
				string errorMessage = string.Format(Resource.PortgroupNotFoundWithName, this.profile.Name);
				throw new OperationException(errorMessage);
			}
			return true;
		}

		/// <summary>
		/// From VMware.Execute.
		/// </summary>
		internal override Task CreateTask()
		{
			// This assumes CheckTargetObject passed, so swInfo and hostPortgroup are not null.
			VimApi.HostPortGroupSpec spec = new VimApi.HostPortGroupSpec();
			spec.name = this.profile.Name;
			// The existing group's policy is the starting point, so settings not set here come
			// from the current group.
			spec.policy = this.hostPortgroup.spec.policy;
			spec.vlanId = this.profile.VlanId;
			spec.vswitchName = this.swInfo.VSwitch.name;
			this.SetTrafficShapingPolicy(spec);
			// The update is keyed by the group's current name on the host, while spec.name takes
			// profile.Name, so a changed name renames the group.
			this.hostNetSystem.UpdatePortGroup(this.hostPortgroup.spec.name, spec);

			// No Necessary.
			return null;
		}

		/// <summary>
		/// Process description to notify.
		/// </summary>
		/// <returns>Description.</returns>
		public override String ToString()
		{
			return Resource.ModifyStandardVirtualPortgroup;
		}
	}
}
