using System;
using System.Collections.Generic;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Specification of modify private VLAN operation.
	/// </summary>
	internal class ModifyPrivateVlanConfigSpec : PrivateVlanConfigSpec
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of private VLAN</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port group</param>
		internal ModifyPrivateVlanConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile, dvSwitch, dvPortgroups)
		{
		}
		
		/// <summary>
		/// Print specification information.
		/// </summary>
		protected override void PrintProfileImpl()
		{
			Logger.Out.Trace1("dvSwitch[{0}] TargetId[{1}] PrimaryId[{2}] SecondaryId[{3}] Type[{4}]",
			                  dvSwitch.Name, profile.TargetGuid, profile.VlanId, profile.ExtendVlanId, profile.ProfileVlanType);
		}
		
		/// <summary>
		/// Get target model.
		/// </summary>
		internal override void GetTargetModel()
		{
			targetModel = DbUtil.ReadPrivateVlan(profile.TargetGuid);
		}

		/// <summary>
		/// Get target object.
		/// </summary>
		internal override void GetTargetObject()
		{
			base.GetTargetObject();

			// The entry being changed is found by the IDs stored in the database.
			this.pVlanEntry = VMwareDVSPvlanMapEntryObject.FindById(this.pVlanEntries, targetModel.PrimaryId, targetModel.SecondaryId);
			// Here the duplicate must match the pair and the new type too, so a matching entry
			// means nothing would change.
			this.duplicatePVlanEntry = VMwareDVSPvlanMapEntryObject.FindByIdAndType(this.pVlanEntries, profile.VlanId, profile.ExtendVlanId, Convert(profile));
		}
		
		/// <summary>
		/// Check target object.
		/// </summary>
		/// <param name="notifyMessage">Nofity message callback method</param>
		/// <returns>True if it has no problem</returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			CheckProfile();
			
			if (pVlanEntry == null)
				throw new OperationException(string.Format(Resource.PrivateVlanNotFound, targetModel.PrimaryId, targetModel.SecondaryId));
			
			if ( DbUtil.IsPrivateNoneVlanType(profile) )
				throw new OperationException("Not Specified Private VLAN type.");
			
			// The promiscuous entry of a primary cannot be changed, and no entry can be changed
			// into one.
			if ( (promiscuousPVlanEntry != null) && (pVlanEntry == promiscuousPVlanEntry) )
				throw new OperationException(Resource.CannotModifyPromiscuosPrivateVlan);
			
			if ( DbUtil.IsPrivatePromiscuousVlanType(profile) )
				throw new OperationException(Resource.CannotModifyToPromiscuosPrivateVlan);
			
			// Changing to isolated is refused when the primary already has an isolated entry other
			// than this same pair with the same type.
			if ( DbUtil.IsPrivateIsolatedVlanType(profile) && (isolatedPVlanEntry != null) && (duplicatePVlanEntry == null) )
				throw new OperationException( string.Format(Resource.CannotAddIsolatedPrivateVlan, isolatedPVlanEntry.primaryVlanId, isolatedPVlanEntry.secondaryVlanId) );
			
			CheckDuplicateVlanId();
			
			return true;
		}

		/// <summary>
		/// Create modify configuration task for switch VLAN.
		/// </summary>
		/// <returns>Modify configuration task for switch VLAN</returns>
		internal override Task CreateTask()
		{
			// The pair already has the requested type, so no change is needed.
			if (duplicatePVlanEntry != null)
				return null;
			
			List<VMwareDVSPvlanConfigSpec> configList = new List<VMwareDVSPvlanConfigSpec>();
			
			// PrimaryId and SecondaryId can not be modified
			VMwareDVSPvlanConfigSpec config = VMwareDVSPvlanMapEntryObject.CreateEditConfigSpec(pVlanEntry, Convert(profile));
			if (config != null)
				configList.Add(config);
			
			if (configList.Count == 0)
				return null;

			VMwareDVSConfigSpec spec = new VMwareDVSConfigSpec();
			// The current configVersion must be sent, or the server rejects a change made against
			// an older configuration.
			spec.configVersion = this.dvSwitch.RefreshConfig().configVersion;
			spec.pvlanConfigSpec = configList.ToArray();
			
			return this.dvSwitch.ReconfigureDvs(spec);
		}
		
		#region Object method
		///<summary>
		/// Returns a string which represents the specification.
		/// </summary>
		/// <returns>A string which represents the specification.</returns>
		public override string ToString()
		{
			return Resource.ModifyPrivateVlan;
		}
		#endregion
	}
}
