using System;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Specification of modify distributed virtual port group operation.
	/// </summary>
	internal class ModifyDistributedVirtualPortgroupConfigSpec : DistributedVirtualPortgroupConfigSpec
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of distributed virtual port group</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port groups</param>
		internal ModifyDistributedVirtualPortgroupConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile, dvSwitch, dvPortgroups)
		{
		}

		/// <summary>
		/// Print specification information.
		/// </summary>
		protected override void PrintProfileImpl()
		{
			Logger.Out.Trace1("dvSwitch[{0}] TargetId[{1}] Name[{2}] PrimaryId[{3}] SecondaryId[{4}] Type[{5}]",
			                  dvSwitch.Name, profile.TargetGuid, profile.Name, profile.VlanId, profile.ExtendVlanId, profile.ProfileVlanType);
		}
		
		/// <summary>
		/// Get target model.
		/// </summary>
		internal override void GetTargetModel()
		{
			targetModel = DbUtil.ReadDeviceVlan(profile.TargetGuid);
		}

		/// <summary>
		/// Get target object.
		/// </summary>
		internal override void GetTargetObject()
		{
			// The current name from the database is looked up on this switch only, while the new
			// name is looked up on all switches.
			this.dvPortgroup = DistributedVirtualPortgroup.FindByName(this.dvPortgroups, targetModel.Name);
			this.duplicateDvPortgroup = DistributedVirtualPortgroup.FindByName(this.allDvPortgroups, profile.Name);
		}
		
		/// <summary>
		/// Check target object.
		/// </summary>
		/// <param name="notifyMessage">Nofity message callback method</param>
		/// <returns>True if it has no problem</returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			if (dvPortgroup == null)
				throw new OperationException( string.Format(Resource.PortgroupNotFoundWithName, targetModel.Name) );
			
			// The new name may equal the group's own current name; it is refused only when it
			// belongs to a different group.
			if (duplicateDvPortgroup != null && dvPortgroup.MorEquals(duplicateDvPortgroup.Self) == false)
				throw new OperationException(string.Format(Resource.DuplicateName, profile.Name));
			
			return true;
		}

		/// <summary>
		/// Create reconfigure task for distributed virtual port group.
		/// </summary>
		/// <returns>Reconfigure task for distributed virtual port group</returns>
		internal override Task CreateTask()
		{
			// Shaping is applied only after the VLAN spec and edit spec exist; a trunk-type
			// profile returns no task, so its shaping is never sent.
			CheckDuplicateVlanId();
			
			VmwareDistributedVirtualSwitchVlanSpec vlanSpec = CreateVlanSpec();
			if (vlanSpec == null)
				return null;
			
			DVPortgroupConfigSpec spec = DistributedVirtualPortgroup.CreateEditConfigSpec(dvPortgroup, profile.Name, vlanSpec);
			if (spec == null)
				return null;
			
			SetTrafficShapingPolicy(spec);

			return dvPortgroup.ReconfigureDVPortgroup(spec);
		}
		
		#region Object method
		///<summary>
		/// Returns a string which represents the specification.
		/// </summary>
		/// <returns>A string which represents the specification.</returns>
		public override string ToString()
		{
			return Resource.ModifyDistributedVirtualPortgroup;
		}
		#endregion
	}
}
