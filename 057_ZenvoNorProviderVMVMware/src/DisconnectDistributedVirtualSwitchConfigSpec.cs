/*
 * Removes the host from a given distributed switch. The constructor sets which kinds of attachment
 * block removal: if the profile is a service console, VMkernel or uplink type, the check for that
 * kind is skipped. GetTargetObject looks the switch up in the host's network info.
 * CheckTargetObject then rejects a missing switch, blocking NICs, and portgroups used by the
 * host's virtual machines. CreatePreTask deletes the console and VMkernel NICs whose check was
 * skipped, and CreateTask reconfigures the switch with a host-removal spec.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using System.Linq;
using System.Collections;
using ZenvoNor.Provider;
using System.Web;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// 分散スイッチから切断します。 
	/// </summary>
	internal class DisconnectDistributedVirtualSwitchConfigSpec : DistributedVirtualSwitchConfigSpec
	{
		private DistributedVirtualSwitchBase targetDvSwitch;

		/// <summary>
		/// Each flag is true unless the profile is of the matching type. A true flag means that
		/// kind of NIC on the switch blocks removal.
		/// </summary>
		class CheckDistributedVirtualSwitchState
		{
			internal CheckDistributedVirtualSwitchState(NetworkProfile profile)
			{
				checkServiceConsole = !DbUtil.IsServiceConsoleType(profile);
				checkVMkernel = !DbUtil.IsVMkernelType(profile);
				checkUplinkPort = !DbUtil.IsUplinkType(profile);
			}
			internal bool CheckServiceConsole
			{
				get { return checkServiceConsole; }
			}

			internal bool CheckVMkernel
			{
				get { return checkVMkernel; }
			}

			internal bool CheckUplinkPort
			{
				get { return checkUplinkPort; }
			}

			private bool checkServiceConsole = true;
			private bool checkVMkernel = true;
			private bool checkUplinkPort = true;
		}
		private CheckDistributedVirtualSwitchState state;

		internal DisconnectDistributedVirtualSwitchConfigSpec(
			Machine machineModel, NetworkProfile switchProfile, 
			NetworkProfile[] physicalNicProfiles, HostSystem host, 
			HostNetworkInfoObject netInfo,
			DistributedVirtualSwitchBase targetDvSwitch,
			DistributedVirtualSwitchBase[] dvSwitches, 
			DistributedVirtualPortgroup[] dvPortgroups)
			: base(machineModel, switchProfile, physicalNicProfiles, host, netInfo, dvSwitches, dvPortgroups)
		{
			this.targetDvSwitch = targetDvSwitch;
			this.state = new CheckDistributedVirtualSwitchState(switchProfile);
		}

		internal override void GetTargetModel()
		{
			base.GetTargetModel();
		}

		internal override void GetTargetObject()
		{
			base.GetTargetObject();

			VirtualSwitchInfo candidate = netInfo.FindSwitchInfo(targetDvSwitch.Name);
			// The cast gives null when no switch has that name or when the match is not a
			// distributed switch.
			dvSwInfo = candidate as DvSwitchInfo;
		}


		internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
		{
			if ( dvSwInfo == null )
			{
				throw new OperationException(string.Format(Resource.DvSwitchNotFoundWithName, string.IsNullOrEmpty(targetDvSwitch.Name) ? "" : targetDvSwitch.Name));
			}
			else if ( state.CheckServiceConsole && dvSwInfo.ConsoleVnics.Length > 0 )
			{
				// The checks run in order: console NICs, then physical NICs, then VMkernel NICs.
				// Only the first failing check is reported.
				throw new OperationException(string.Format(Resource.ExistConsoleNicOnDistributedSwitch, dvSwInfo.DvSwitch.Name));
			}
			else if ( state.CheckUplinkPort && dvSwInfo.Pnics.Length > 0 )
			{
				throw new OperationException(string.Format(Resource.ExistPhysicalNicOnDistributedSwitch, dvSwInfo.DvSwitch.Name));
			}
			else if ( state.CheckVMkernel && dvSwInfo.Vnics.Length > 0 )
			{
				throw new OperationException(string.Format(Resource.ExistVMkernelOnDistributedSwitch, dvSwInfo.DvSwitch.Name));
			}
			foreach ( DistributedVirtualPortgroup pg in dvSwInfo.Portgroups )
			{
				// Lists the host's virtual machines that are attached to this portgroup.
				IEnumerable<ManagedObjectReference> vmArray = pg.HasVirtualMachine(host.VM);
				if ( vmArray.Count() > 0 )
				{
					// Only the first virtual machine is loaded, to put its name in the message;
					// the message also gives the total count.
					VirtualMachine vm = new VirtualMachine(host.Conn, vmArray.First());
					vm.RefreshAll();
					throw new OperationException(string.Format(Resource.CannotRemovePortgroupOnVm, pg.Name, vm.Name, vmArray.Count()));
				}
			}
			return true;
		}

		internal override Task CreatePreTask()
		{
			// When the host is not connected, NIC removal is skipped and the removal spec alone is
			// applied in CreateTask.
			if ( host.ConnectionState != HostSystemConnectionState.connected )
			{
				return null;
			}

			if ( !state.CheckServiceConsole )
			{
				foreach ( var p in dvSwInfo.ConsoleVnics )
				{
					// Runs only when the profile is a service console type, where console NICs are
					// removed rather than blocking.
					hostNetSystem.RemoveServiceConsoleVirtualNic(p);
				}
			}

			if ( !state.CheckVMkernel )
			{
				foreach ( var p in dvSwInfo.Vnics )
				{
					hostNetSystem.RemoveVirtualNic(p);
				}
			}

			return null;
		}

		internal override Task CreateTask()
		{
			// The host-removal spec is sent through the switch's reconfiguration, together with
			// the config version read just now.
			DistributedVirtualSwitchHostMemberConfigSpec newDvSwitchSpec = host.CreateRemoveDistributedVirtualSwitchSpec();

			VMwareDVSConfigSpec newSpec = new VMwareDVSConfigSpec();
			newSpec.configVersion = dvSwInfo.DvSwitch.RefreshConfig().configVersion;
			newSpec.host = new DistributedVirtualSwitchHostMemberConfigSpec[] { newDvSwitchSpec };

			return dvSwInfo.DvSwitch.ReconfigureDvs(newSpec);
		}

		public override string ToString()
		{
			return Resource.DisconnectToDistributedVirtualSwitch;
		}
	}
}
