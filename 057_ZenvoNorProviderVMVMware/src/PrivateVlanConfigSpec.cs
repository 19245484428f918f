/*
 * Base for add and modify private VLAN operations on one distributed switch. The constructor keeps
 * the switch and narrows the port groups to those on it. GetTargetObject reads the switch's
 * private VLAN map and caches several entries: the one matching the profile's primary/secondary
 * pair, and the promiscuous and isolated entries under the primary ID. Subclasses call it before
 * their checks. Convert maps the profile type to a VMware port type, CheckProfile validates IDs
 * and type consistency, and CheckDuplicateVlanId rejects IDs that clash with port groups or
 * existing map entries, all by throwing OperationException.
 */
using System;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;
using PrivateVlan = ZenvoNor.Model.PrivateVlan;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Base class of private VLAN specification.
	/// </summary>
	internal abstract class PrivateVlanConfigSpec : NetworkDeviceConfigSpec
	{
		/// <summary>
		/// Distributed virtual switch
		/// </summary>
		protected DistributedVirtualSwitchBase dvSwitch;
		/// <summary>
		/// Distributed virtual port group
		/// </summary>
		protected DistributedVirtualPortgroup[] dvPortgroups;
		/// <summary>
		/// Target model
		/// </summary>
		protected PrivateVlan targetModel;
		/// <summary>
		/// All private VLANs defined in dvSwitch
		/// </summary>
		protected VMwareDVSPvlanMapEntry[] pVlanEntries;
		/// <summary>
		/// Target private VLAN
		/// </summary>
		protected VMwareDVSPvlanMapEntry pVlanEntry;
		/// <summary>
		/// Duplicate VLAN
		/// </summary>
		protected VMwareDVSPvlanMapEntry duplicatePVlanEntry;
		/// <summary>
		/// Promiscuous VLAN
		/// </summary>
		protected VMwareDVSPvlanMapEntry promiscuousPVlanEntry;
		/// <summary>
		/// Isolated VLAN
		/// </summary>
		protected VMwareDVSPvlanMapEntry isolatedPVlanEntry;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of private VLAN</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port group</param>
		internal PrivateVlanConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile)
		{
			this.dvSwitch = dvSwitch;
			// Only port groups on this switch take part in the VLAN ID clash checks.
			this.dvPortgroups = DistributedVirtualPortgroup.FindDvPortgroupByDvSwitch(dvPortgroups, new DistributedVirtualSwitchBase[] { this.dvSwitch });
		}
		
		/// <summary>
		/// Get target object.
		/// </summary>
		internal override void GetTargetObject()
		{
			// The map is read here, not in the constructor, so CheckDuplicateVlanId depends on
			// this method having run first.
			this.pVlanEntries = dvSwitch.PvlanIdSetting;
			// This matches on the exact primary/secondary pair, whatever the type.
			this.duplicatePVlanEntry = VMwareDVSPvlanMapEntryObject.FindById(this.pVlanEntries, profile.VlanId, profile.ExtendVlanId);
			// When this is null, the add operation also creates the promiscuous entry for the
			// primary ID.
			this.promiscuousPVlanEntry = VMwareDVSPvlanMapEntryObject.FindByType(this.pVlanEntries, profile.VlanId, VmwareDistributedVirtualSwitchPvlanPortType.promiscuous);
			// The subclasses use this to allow at most one isolated entry per primary ID.
			this.isolatedPVlanEntry = VMwareDVSPvlanMapEntryObject.FindByType(this.pVlanEntries, profile.VlanId, VmwareDistributedVirtualSwitchPvlanPortType.isolated);
		}
		
		/// <summary>
		/// Convert from VLAN type to VMware VLAN type.
		/// </summary>
		/// <param name="profile">Specification of private VLAN</param>
		/// <returns>Private VLAN type</returns>
		protected VmwareDistributedVirtualSwitchPvlanPortType Convert(NetworkProfile profile)
		{
			if ( DbUtil.IsPrivateCommunityVlanType(profile) )
				return VmwareDistributedVirtualSwitchPvlanPortType.community;
			
			if ( DbUtil.IsPrivateIsolatedVlanType(profile) )
				return VmwareDistributedVirtualSwitchPvlanPortType.isolated;
			
			if ( DbUtil.IsPrivatePromiscuousVlanType(profile) )
				return VmwareDistributedVirtualSwitchPvlanPortType.promiscuous;
			
			// No-type and unmatched profiles fall back to community.
			return VmwareDistributedVirtualSwitchPvlanPortType.community;
		}
		
		/// <summary>
		/// Check profile value.
		/// </summary>
		protected void CheckProfile()
		{
			if ( ! VMwareDVSPvlanMapEntryObject.IsValidVlanId(profile.VlanId) )
				throw new OperationException("Invalid Primary ID.");
			
			if ( ! VMwareDVSPvlanMapEntryObject.IsValidVlanId(profile.ExtendVlanId) )
				throw new OperationException("Invalid Secondary ID.");
			
			// Equal IDs are valid only for promiscuous. For example, 100/100 community throws,
			// 100/100 promiscuous passes, and 100/101 promiscuous throws at the next check.
			if ( (profile.VlanId == profile.ExtendVlanId) && ! DbUtil.IsPrivatePromiscuousVlanType(profile) )
				throw new OperationException("Invalid Private VLAN Type.");
			
			if ( (profile.VlanId != profile.ExtendVlanId) && DbUtil.IsPrivatePromiscuousVlanType(profile) )
				throw new OperationException("Invalid Promiscuous Private VLAN Type.");
		}
		
		/// <summary>
		/// Check duplicated VLAN ID.
		/// </summary>
		protected void CheckDuplicateVlanId()
		{
			// Neither ID may already be a port group VLAN ID on this switch.
			if ( DistributedVirtualPortgroup.FindByVlanId(this.dvPortgroups, profile.VlanId).Length != 0)
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.VlanId));
		
			if ( DistributedVirtualPortgroup.FindByVlanId(this.dvPortgroups, profile.ExtendVlanId).Length != 0)
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.ExtendVlanId));
		
			// The primary ID may appear as a secondary only in a promiscuous entry, whose primary
			// equals its secondary. Any other entry with it as a secondary means it is already in
			// use as a secondary ID.
			if 
			( 
				Array.Exists( VMwareDVSPvlanMapEntryObject.FindAllBySecondaryId(this.pVlanEntries, profile.VlanId),
				               delegate( VMwareDVSPvlanMapEntry entry )
				              {
				                  return ( !VmwareDistributedVirtualSwitchPvlanPortType.promiscuous.Equals(VMwareEnum.ConvertToVmwareDistributedVirtualSwitchPvlanPortType(entry.pvlanType)) );
				              }
				             )
			)
			{
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.VlanId));
			}
		
			// The secondary ID may not be the primary ID of any entry.
			if ( VMwareDVSPvlanMapEntryObject.FindAllById(this.pVlanEntries, profile.ExtendVlanId).Length != 0)
				throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.ExtendVlanId));

			// For a pair not found by either lookup, the secondary must not already sit under
			// another primary. For example, adding 100/101 when 200/101 exists throws.
			if ( (duplicatePVlanEntry == null) && (VMwareDVSPvlanMapEntryObject.FindById(this.pVlanEntries, profile.VlanId, profile.ExtendVlanId) == null) )
				{
				if ( VMwareDVSPvlanMapEntryObject.FindAllBySecondaryId(this.pVlanEntries, profile.ExtendVlanId).Length != 0)
					throw new OperationException(string.Format(Resource.DuplicateVlanId, profile.ExtendVlanId));

				}
		}
	}
}
