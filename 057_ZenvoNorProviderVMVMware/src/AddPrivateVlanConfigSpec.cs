using System;
using System.Collections.Generic;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Specification of add private VLAN operation.
	/// </summary>
	internal class AddPrivateVlanConfigSpec : PrivateVlanConfigSpec
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of private VLAN</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port group</param>
		internal AddPrivateVlanConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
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
		}

		/// <summary>
		/// Get target object.
		/// </summary>
		internal override void GetTargetObject()
		{
			base.GetTargetObject();
		}
		
		/// <summary>
		/// Check target object.
		/// </summary>
		/// <param name="notifyMessage">Nofity message callback method</param>
		/// <returns>True if it has no problem</returns>
		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			CheckProfile();
			
			// Re-adding an existing pair is allowed only with the same type; CreateTask then
			// returns null.
			if ( (duplicatePVlanEntry != null) && (duplicatePVlanEntry.pvlanType != VMwareEnum.ToString(Convert(profile))) )
				throw new OperationException( string.Format(Resource.IncorrectVlanTypeForPrivateVlan, profile.VlanId, profile.ExtendVlanId) );

			if ( DbUtil.IsPrivateNoneVlanType(profile) )
				throw new OperationException("Not Specified Private VLAN type.");
			
			// One isolated secondary is allowed per primary; re-adding that same isolated pair is
			// allowed.
			if ( DbUtil.IsPrivateIsolatedVlanType(profile) && (isolatedPVlanEntry != null) && (isolatedPVlanEntry != duplicatePVlanEntry) )
				throw new OperationException( string.Format(Resource.CannotAddIsolatedPrivateVlan, isolatedPVlanEntry.primaryVlanId, isolatedPVlanEntry.secondaryVlanId) );
			
			CheckDuplicateVlanId();
			
			return true;
		}

		/// <summary>
		/// Create add configuration task for switch VLAN.
		/// </summary>
		/// <returns>add configuration task for switch VLAN</returns>
		internal override Task CreateTask()
		{
			if (duplicatePVlanEntry != null)
				return null;
			
			List<VMwareDVSPvlanConfigSpec> configList = new List<VMwareDVSPvlanConfigSpec>();
			
			// A primary without a promiscuous entry gets one with primary = secondary, e.g.
			// 100/100, sent in the same reconfigure as the requested entry.
			if (promiscuousPVlanEntry == null)
			{
				// When add a non-promiscuous private VLAN for newly assigned primary VLAN,  
				// the user need to also configure a promiscuous private VLAN with primaryVlanID == secondaryVlanID == newly assigend primary VLAN.
				VMwareDVSPvlanConfigSpec promiscConfig = VMwareDVSPvlanMapEntryObject.CreateAddConfigSpec(profile.VlanId, profile.VlanId, VmwareDistributedVirtualSwitchPvlanPortType.promiscuous);
				if (promiscConfig != null)
					configList.Add(promiscConfig);
			}
			
			// A promiscuous request is fully covered by the entry above, so no second entry is
			// added for it.
			if ( ! DbUtil.IsPrivatePromiscuousVlanType(profile) )
			{
				VMwareDVSPvlanConfigSpec config = VMwareDVSPvlanMapEntryObject.CreateAddConfigSpec(profile.VlanId, profile.ExtendVlanId, Convert(profile));
				if (config != null)
					configList.Add(config);
			}
			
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
			return Resource.AddPrivateVlan;
		}
		#endregion
	}
}
