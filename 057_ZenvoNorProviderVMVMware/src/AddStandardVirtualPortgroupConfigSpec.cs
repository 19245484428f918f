/*
 * Validates and adds a port group on a host's standard virtual switch, using inherited state such
 * as swInfo, duplicateHostPortgroup and hostNetSystem. CheckTargetObject decides whether a port
 * group already present under the profile's name can be reused or must be rejected. CreateTask
 * then adds a new port group only when no such duplicate was found.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Class for AddStandardVirtualPortgroupConfigSpec
	/// </summary>
	class AddStandardVirtualPortgroupConfigSpec : StandardVirtualPortgroupConfigSpec
	{
		/// <constructor>
		/// Constructor.
		/// </constructor>
		/// <param name="profile">Instance of NetworkProfile.</param>
		/// <param name="switchModel">Instance of NetworkDevice.</param>
		/// <param name="host">Instance of HostSystem.</param>
		/// <param name="netInfo">Instance of HostNetworkInfoObject.</param>
		internal AddStandardVirtualPortgroupConfigSpec(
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
				switchModel.Name,
				profile.TargetGuid,
				profile.Name,
				profile.VlanId,
				profile.ExtendVlanId,
				profile.ProfileVlanType
				);
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		internal override void GetTargetModel()
		{
			// No Execution.
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		internal override void GetTargetObject()
		{
			base.GetTargetObject();
		}

		/// <summary>
		/// From VMware.PreCheck.
		/// </summary>
		/// <param name="notifyMessage">NotifyMessage.</param>
		/// <returns></returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			// The switch must exist before any name or VLAN check, since every later step reads
			// swInfo.
			if (this.swInfo == null)
			{
				string errorMessage = string.Format(Resource.SwitchNotFoundWithName, this.switchModel.Name);
				throw new OperationException(errorMessage);
			}
			base.CheckNameLength();
			// No port group with this name exists yet, so the name is free and the add in
			// CreateTask can go ahead.
			if (this.duplicateHostPortgroup == null)
			{
				return true;
			}

			// A duplicate was found, but this switch holds no port group under the profile's name,
			// so the name is taken elsewhere and cannot be reused here.
			if (this.swInfo.FindPortgroupByName(this.profile.Name) == null)
			{
				string errorMessage = string.Format(Resource.DuplicateName, this.profile.Name);
				throw new OperationException(errorMessage);
			}

			// The remaining checks accept reuse only if the existing VLAN setting fits the
			// profile: none type needs vlanId 0, port and trunk types need the same id, and
			// private type is always rejected.
			if (DbUtil.IsNoneVlanType(this.profile) && this.duplicateHostPortgroup.spec.vlanId != 0)
			{
				string errorMessage = string.Format(
					Resource.IncorrectVlanTypeForVirtualPortgroup,
					this.duplicateHostPortgroup.spec.name);
				throw new OperationException(errorMessage);
			}
			if (DbUtil.IsPortVlanType(this.profile) && this.duplicateHostPortgroup.spec.vlanId == 0)
			{
				string errorMessage = string.Format(
					Resource.IncorrectVlanTypeForVirtualPortgroup,
					this.duplicateHostPortgroup.spec.name);
				throw new OperationException(errorMessage);
			}
			// For example, a port type profile with VlanId 10 against an existing vlanId of 20
			// fails here with the VLAN id message.
			if (DbUtil.IsPortVlanType(this.profile) && this.profile.VlanId != this.duplicateHostPortgroup.spec.vlanId)
			{
				string errorMessage = string.Format(
					Resource.IncorrectVlanIdForVirtualPortgroup,
					this.duplicateHostPortgroup.spec.name);
				throw new OperationException(errorMessage);
			}
			if (DbUtil.IsPrivateVlanType(this.profile))
			{
				string errorMessage = string.Format(
					Resource.IncorrectVlanTypeForVirtualPortgroup,
					this.duplicateHostPortgroup.spec.name);
				throw new OperationException(errorMessage);
			}
			if (DbUtil.IsTrunkVlanType(this.profile) && this.profile.VlanId != this.duplicateHostPortgroup.spec.vlanId)
			{
				string errorMessage = string.Format(
					Resource.IncorrectVlanTypeForVirtualPortgroup,
					this.duplicateHostPortgroup.spec.name);
				throw new OperationException(errorMessage);
			}
			// Every check passed, so the existing port group is accepted as it is.
			return true;
		}

		/// <summary>
		/// From VMware.Execute.
		/// </summary>
		internal override Task CreateTask()
		{
			// An accepted duplicate already satisfies the profile, so nothing is added.
			if (this.duplicateHostPortgroup != null)
			{
				// Nothing to do.
				return null;
			}
			// The port group is added with the profile's name and VlanId on the switch found in
			// pre-check, and no Task object is returned.
			this.hostNetSystem.AddPortGroup(this.profile.Name, this.profile.VlanId, this.swInfo.VSwitch.name);
			// No Necessary.
			return null;
		}

		/// <summary>
		/// Process description to notify.
		/// </summary>
		/// <returns>Description.</returns>
		public override String ToString()
		{
			return Resource.AddStandardVirtualPortgroup;
		}
	}
}
