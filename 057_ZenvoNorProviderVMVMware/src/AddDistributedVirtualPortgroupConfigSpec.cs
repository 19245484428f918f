/*
 * Adds a port group named by the profile to a distributed virtual switch, or accepts a same-named
 * group that already exists. GetTargetObject must run first, because CheckTargetObject and
 * CreateTask both read the group it finds. CheckTargetObject throws if that group belongs to
 * another switch or if its VLAN setting disagrees with the profile. CreateTask returns null when
 * such a group exists. Otherwise it builds a VLAN spec and port group policy and asks the switch
 * to add the group.
 */
using System;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Specification of add distributed virtual port group operation.
	/// </summary>
	internal class AddDistributedVirtualPortgroupConfigSpec : DistributedVirtualPortgroupConfigSpec
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of distributed virtual port group</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port groups</param>
		internal AddDistributedVirtualPortgroupConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile, dvSwitch, dvPortgroups)
		{
		}

		/// <summary>
		/// Print specification information.
		/// </summary>
		protected override void PrintProfileImpl()
		{
			// Unlike the private VLAN specs, this trace includes the port group name, because the
			// add is keyed by name.
			Logger.Out.Trace1("dvSwitch[{0}] TargetId[{1}] Name[{2}] PrimaryId[{3}] SecondaryId[{4}] Type[{5}]",
			                  dvSwitch.Name, profile.TargetGuid, profile.Name, profile.VlanId, profile.ExtendVlanId, profile.ProfileVlanType);
		}

		/// <summary>
		/// Get target model.
		/// </summary>
		internal override void GetTargetModel()
		{
		}

		/// <summary>
		/// Get target object.
		/// </summary>
		internal override void GetTargetObject()
		{
			// The search covers allDvPortgroups, not just this switch's groups, so a name already
			// used on another switch is also found. The result is null when no group has the name.
			this.duplicateDvPortgroup = DistributedVirtualPortgroup.FindByName(this.allDvPortgroups, profile.Name);
		}
		
		/// <summary>
		/// Check target object.
		/// </summary>
		/// <param name="notifyMessage">Nofity message callback method</param>
		/// <returns>True if it has no problem</returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			// The name length is checked first, so a name over the registry limit (80 by default)
			// throws even if a group with that name exists.
			CheckNameLength();
			
			if (this.duplicateDvPortgroup == null)
				return true;
			
			// dvPortgroups holds only this switch's groups, as filtered in the base constructor,
			// so a name taken on a different switch throws DuplicateName.
			if ( Array.Exists<DistributedVirtualPortgroup>(this.dvPortgroups, target => target.MorEquals(this.duplicateDvPortgroup.Self)) == false )
				throw new OperationException(string.Format(Resource.DuplicateName, profile.Name));
			
			VMwareDVSPortSetting portSetting = this.duplicateDvPortgroup.PortSetting;
			// If the existing group has no port setting or VLAN spec, there is nothing to compare
			// and it is accepted.
			VmwareDistributedVirtualSwitchVlanSpec vlanSpec = (portSetting != null) ? portSetting.vlan : null;
			
			if (vlanSpec == null)
				return true;
			
			// The cast gives null when the existing group uses a private VLAN or trunk spec, which
			// the checks below treat as a type mismatch.
			VmwareDistributedVirtualSwitchVlanIdSpec vlanIdSpec = vlanSpec as VmwareDistributedVirtualSwitchVlanIdSpec;
			if ( DbUtil.IsNoneVlanType(this.profile) )
			{
				// A profile with no VLAN needs an existing VLAN ID spec of 0. For example, an
				// existing group with ID 10 throws a type error.
				if ( (vlanIdSpec == null) || (vlanIdSpec.vlanId != 0) )
					throw new OperationException(string.Format(Resource.IncorrectVlanTypeForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				return true;
			}
			
			if ( DbUtil.IsPortVlanType(this.profile) )
			{
				// A port VLAN needs a nonzero ID equal to the profile's. For example, a profile ID
				// of 20 against an existing 30 passes the type check but throws IncorrectVlanId.
				if ( (vlanIdSpec == null) || (vlanIdSpec.vlanId == 0) )
					throw new OperationException(string.Format(Resource.IncorrectVlanTypeForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				if ( (vlanIdSpec == null) || (this.profile.VlanId != vlanIdSpec.vlanId) )
					throw new OperationException(string.Format(Resource.IncorrectVlanIdForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				return true;
			}
			
			VmwareDistributedVirtualSwitchPvlanSpec pvlanSpec = vlanSpec as VmwareDistributedVirtualSwitchPvlanSpec;
			if ( DbUtil.IsPrivateVlanType(this.profile) )
			{
				if (pvlanSpec == null)
					throw new OperationException(string.Format(Resource.IncorrectVlanTypeForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				// The secondary ID (ExtendVlanId) is compared because CreateVlanSpec stores it as
				// pvlanId.
				if ( (pvlanSpec == null) || (this.profile.ExtendVlanId != pvlanSpec.pvlanId) )
					throw new OperationException(string.Format(Resource.IncorrectVlanIdForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				return true;
			}
			
			VmwareDistributedVirtualSwitchTrunkVlanSpec trunkSpec = vlanSpec as VmwareDistributedVirtualSwitchTrunkVlanSpec;
			if ( DbUtil.IsTrunkVlanType(this.profile) )
			{
				// For trunks only the spec type is checked, not any IDs.
				if (trunkSpec == null)
					throw new OperationException(string.Format(Resource.IncorrectVlanTypeForVirtualPortgroup, this.duplicateDvPortgroup.Name));
				
				return true;
			}
			
			// Profile types that match no branch accept the existing group.
			return true;
		}
		
		/// <summary>
		/// Create reconfigure task for distributed virtual port group.
		/// </summary>
		/// <returns>Reconfigure task for distributed virtual port group</returns>
		internal override Task CreateTask()
		{
			// An existing group has already passed the checks, so no task is created and the
			// caller gets null.
			if (this.duplicateDvPortgroup != null)
				return null;
			
			CheckDuplicateVlanId();
			
			VmwareDistributedVirtualSwitchVlanSpec vlanSpec = CreateVlanSpec();
			// CreateVlanSpec returns null for trunk and unmatched types, so those profiles create
			// no task.
			if (vlanSpec == null)
				return null;
			
			VMwareDVSPortgroupPolicy policy = null;
			// The registry value defaults to 1. When it is 0, policy stays null and is passed as
			// such.
			if ( RegistryUtility.TryGetDword("EnableShapingOverrideAllowed", 1) != 0 )
				policy = new VMwareDVSPortgroupPolicy
					{ portConfigResetAtDisconnect = true, blockOverrideAllowed = true, shapingOverrideAllowed = true };
			
			// Defaults to 128 when the registry value is absent.
			int maxPortgroupNum = RegistryUtility.TryGetDword("MAX_DISTRIBUTEDPORTGROUP_NUM", 128);
			DVPortgroupConfigSpec spec = DistributedVirtualPortgroup.CreateAddConfigSpec(profile.Name, vlanSpec, policy, DistributedVirtualPortgroupPortgroupType.earlyBinding, maxPortgroupNum);
			if (spec == null)
				return null;
			
			return dvSwitch.AddDVPortgroup(spec);
		}
		
		#region Object method
		///<summary>
		/// Returns a string which represents the specification.
		/// </summary>
		/// <returns>A string which represents the specification.</returns>
		public override string ToString()
		{
			return Resource.AddDistributedVirtualPortgroup;
		}
		#endregion
	}
}
