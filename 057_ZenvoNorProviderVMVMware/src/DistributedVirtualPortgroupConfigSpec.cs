using System;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Base class of distributed virtual port group specification.
	/// </summary>
	internal abstract class DistributedVirtualPortgroupConfigSpec : VirtualPortgroupConfigSpec
	{
		/// <summary>
		/// Distributed virtual switch
		/// </summary>
		protected DistributedVirtualSwitchBase dvSwitch;
		/// <summary>
		/// Distributed virtual port groups of dvSwitch
		/// </summary>
		protected DistributedVirtualPortgroup[] dvPortgroups;
		
#pragma warning disable 1591
		protected VMwareDVSPvlanMapEntry[] pVlanEntries;
		
		/// <summary>
		/// All distributed virtual port groups on a root folder
		/// </summary>
		protected DistributedVirtualPortgroup[] allDvPortgroups;
		protected DistributedVirtualPortgroup dvPortgroup;
		protected DistributedVirtualPortgroup duplicateDvPortgroup;
#pragma warning restore 1591

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of distributed virtual port group</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port groups</param>
		internal DistributedVirtualPortgroupConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile)
		{
			this.dvSwitch = dvSwitch;
			// Private VLAN map of this switch, read once here and used by CheckDuplicateVlanId to
			// reject port VLAN IDs already taken as a primary or secondary private VLAN ID.
			this.pVlanEntries = this.dvSwitch.PvlanIdSetting;
			this.allDvPortgroups = dvPortgroups;
			// allDvPortgroups keeps every port group under the root folder for name checks across
			// switches; dvPortgroups holds only those of this switch.
			this.dvPortgroups = DistributedVirtualPortgroup.FindDvPortgroupByDvSwitch(this.allDvPortgroups, new DistributedVirtualSwitchBase[] { this.dvSwitch });
		}

		/// <summary>
		/// Create VLAN specification.
		/// </summary>
		/// <returns>Specification of virtual switch VLAN</returns>
		protected VmwareDistributedVirtualSwitchVlanSpec CreateVlanSpec()
		{
			// Stays null for the trunk type and for any type not matched below, and callers then
			// return no task.
			VmwareDistributedVirtualSwitchVlanSpec vlanSpec = null;
			// The none type is sent as a VLAN ID spec with ID 0, not as an absent spec, so ID 0 is
			// how a none-type group is later recognised.
			if (DbUtil.IsNoneVlanType(profile))
			{
				// vlan none
				vlanSpec = new VmwareDistributedVirtualSwitchVlanIdSpec();
				(vlanSpec as VmwareDistributedVirtualSwitchVlanIdSpec).vlanId = 0;
			}
			else if (DbUtil.IsPortVlanType(profile))
			{
				// vlan port
				vlanSpec = new VmwareDistributedVirtualSwitchVlanIdSpec();
				(vlanSpec as VmwareDistributedVirtualSwitchVlanIdSpec).vlanId = profile.VlanId;
			}
			else if (DbUtil.IsTrunkVlanType(profile))
			{
				// vlan trunk
			}
			else if (DbUtil.IsPrivateVlanType(profile))
			{
				// private vlan
				vlanSpec = new VmwareDistributedVirtualSwitchPvlanSpec();
				(vlanSpec as VmwareDistributedVirtualSwitchPvlanSpec).pvlanId = profile.ExtendVlanId;
			}
			return vlanSpec;
		}

		/// <summary>
		/// Check duplicate VLAN ID.
		/// </summary>
		protected void CheckDuplicateVlanId()
		{
			// Only the port VLAN type takes a plain VLAN ID that can clash with a private VLAN;
			// the other types are not checked here.
			if ( ! DbUtil.IsPortVlanType(profile) )
				return;
			
			// A port VLAN ID must match neither the primary nor the secondary ID of any private
			// VLAN entry on the switch.
			if ( VMwareDVSPvlanMapEntryObject.FindAllById(pVlanEntries, profile.VlanId).Length != 0)
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.VlanId));
		
			if ( VMwareDVSPvlanMapEntryObject.FindAllBySecondaryId(pVlanEntries, profile.VlanId).Length != 0)
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.VlanId));
		}
		
		/// <summary>
		/// Check the length of name.
		/// </summary>
		protected void CheckNameLength()
		{
			if ( string.IsNullOrEmpty(profile.Name) )
				return;
			
			// The limit comes from the registry with a default of 80 characters; a name of exactly
			// the limit passes.
			int lengthLimit = RegistryUtility.TryGetDword("dvsPortgroupNameLength", 80);

			if ( lengthLimit < profile.Name.Length )
				throw new OperationException(string.Format(Resource.DvsPortgroupNameTooLong, profile.Name));
		}
		
		/// <summary>
		/// Set traffic shaping policy to spec.
		/// </summary>
		/// <param name="spec">Specification of distributed virtual port group</param>
		protected void SetTrafficShapingPolicy(DVPortgroupConfigSpec spec)
		{
			// BandControl None leaves any shaping already on the spec unchanged.
			if ( BandControlType.None.Equals(profile.BandControl) )
				// no changed
				return;
			
			// Created on demand because an edit spec may carry no port settings yet.
			if (spec.defaultPortConfig == null)
				spec.defaultPortConfig = new VMwareDVSPortSetting();
			
			// With no direction chosen, shaping applies both ways; this writes back to the shared
			// profile.
			if (DbUtil.IsTrafficShapingNoneType(profile))
				profile.TrafficShaping = TrafficShapingType.Both;
			
			// Disable sends only enabled = false and leaves the bandwidth values alone.
			if (BandControlType.Disable.Equals(profile.BandControl))
			{
				// Disable
				if (DbUtil.IsTrafficShapingInType(profile))
					spec.defaultPortConfig.inShapingPolicy = CreateDisableDVSTrafficShapingPolicy();

				if (DbUtil.IsTrafficShapingOutType(profile))
					spec.defaultPortConfig.outShapingPolicy = CreateDisableDVSTrafficShapingPolicy();
			}
			else
			{
				// Enable
				CheckAverageBandwidth(profile.AverageBandwidth);
				// All three values are checked before either direction is written, so a bad value
				// leaves the spec untouched.
				CheckPeakBandwidth(profile.PeakBandwidth);
				CheckBurstSize(profile.BurstSize);
				
				if (DbUtil.IsTrafficShapingInType(profile))
					spec.defaultPortConfig.inShapingPolicy = CreateEnableDVSTrafficShapingPolicy(profile.AverageBandwidth, profile.PeakBandwidth, profile.BurstSize);

				if (DbUtil.IsTrafficShapingOutType(profile))
					spec.defaultPortConfig.outShapingPolicy = CreateEnableDVSTrafficShapingPolicy(profile.AverageBandwidth, profile.PeakBandwidth, profile.BurstSize);
			}
		}
		
		/// <summary>
		/// Create 'Enable' traffic shaping policy.
		/// </summary>
		/// <param name="average">Average burstwidth</param>
		/// <param name="peak">Peak burstwidth</param>
		/// <param name="burst">Burstsize</param>
		/// <returns>'Enable' traffic shaping policy</returns>
		private DVSTrafficShapingPolicy CreateEnableDVSTrafficShapingPolicy(long average, long peak, long burst)
		{
			DVSTrafficShapingPolicy policy = new DVSTrafficShapingPolicy();
			policy.enabled = new BoolPolicy();
			policy.enabled.value = true;
			// Each value needs its Specified flag set, or the serializer leaves the value out and
			// the server ignores it.
			policy.enabled.valueSpecified = true;
			policy.averageBandwidth = new LongPolicy();
			policy.averageBandwidth.value = average;
			policy.averageBandwidth.valueSpecified = true;
			policy.peakBandwidth = new LongPolicy();
			policy.peakBandwidth.value = peak;
			policy.peakBandwidth.valueSpecified = true;
			policy.burstSize = new LongPolicy();
			policy.burstSize.value = burst;
			policy.burstSize.valueSpecified = true;
			return policy;
		}
		
		/// <summary>
		/// Create 'Disable' traffic shaping policy.
		/// </summary>
		/// <returns>'Disable' traffic shaping policy</returns>
		private DVSTrafficShapingPolicy CreateDisableDVSTrafficShapingPolicy()
		{
			DVSTrafficShapingPolicy policy = new DVSTrafficShapingPolicy();
			policy.enabled = new BoolPolicy();
			policy.enabled.value = false;
			policy.enabled.valueSpecified = true;
			return policy;
		}
	}
}
