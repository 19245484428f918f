using System;
using VimApi;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Specification of remove distributed virtual port group operation.
	/// </summary>
	internal class RemoveDistributedVirtualPortgroupConfigSpec : DistributedVirtualPortgroupConfigSpec
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="profile">Specification of distributed virtual port group</param>
		/// <param name="dvSwitch">dvSwitch</param>
		/// <param name="dvPortgroups">Distributed virtual port group</param>
		internal RemoveDistributedVirtualPortgroupConfigSpec(NetworkProfile profile, DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup[] dvPortgroups)
		: base(profile, dvSwitch, dvPortgroups)
		{
		}

		/// <summary>
		/// Print specification information.
		/// </summary>
		protected override void PrintProfileImpl()
		{
			Logger.Out.Trace1("dvSwitch[{0}] TargetId[{1}]", dvSwitch.Name, profile.TargetGuid);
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
			// Found by the name stored in the database, so a group renamed outside this program is
			// not found.
			this.dvPortgroup = DistributedVirtualPortgroup.FindByName(this.dvPortgroups, targetModel.Name);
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

			// Only the first VM is loaded, for its name in the message; the count covers every
			// attached VM.
			if (dvPortgroup.Vm != null && dvPortgroup.Vm.Length != 0)
			{
				// If virtual machines use elements of a distributed virtual switch, it cannot remove
				VirtualMachine vm = new VirtualMachine(dvPortgroup.Conn, this.dvPortgroup.Vm[0]);
				// Refreshed so that vm.Name is filled in for the error message.
				vm.RefreshAll();
				int vmCount = dvPortgroup.Vm.Length;
				
				throw new OperationException(string.Format(Resource.CannotRemovePortgroupOnVm, this.dvPortgroup.Name, vm.Name, vmCount));
			}

			// Host virtual NICs hold ports without appearing in the group's Vm list, so connectees
			// on each port are checked as well.
			DistributedVirtualPort[] ports = dvSwitch.FetchDVPorts(new DistributedVirtualPortgroup[] { dvPortgroup }, null);
			if ( (ports != null) && (ports.Length != 0) )
			{
				foreach(DistributedVirtualPort port in ports)
				{
					if (port.connectee != null)
					{
						// Gives an empty key in the message when the port has no key.
						string assignedPort = (!string.IsNullOrEmpty(port.key)) ? port.key : string.Empty;
						DistributedVirtualSwitchPortConnecteeConnecteeType connecteeType = VMwareEnum.ConvertToDistributedVirtualSwitchPortConnecteeConnecteeType(port.connectee.type);

						// A connectee of any other type does not block the removal.
						if (connecteeType.Equals(DistributedVirtualSwitchPortConnecteeConnecteeType.hostConsoleVnic))
							throw new OperationException(string.Format(Resource.ServiceConsoleUsedDvPort, assignedPort));
						else if (connecteeType.Equals(DistributedVirtualSwitchPortConnecteeConnecteeType.hostVmkVnic))
							throw new OperationException(string.Format(Resource.VMkernelUsedDvPort, assignedPort));
						else if (connecteeType.Equals(DistributedVirtualSwitchPortConnecteeConnecteeType.vmVnic))
							throw new OperationException(string.Format(Resource.VmUsedDvPort, assignedPort));
					}
				}
			}
			
			return true;
		}

		/// <summary>
		/// Create destroy task for distributed virtual port group.
		/// </summary>
		/// <returns>Destroy task for distributed virtual port group</returns>
		internal override Task CreateTask()
		{
			return this.dvPortgroup.Destroy();
		}
		
		#region Object method
		///<summary>
		/// Returns a string which represents the specification.
		/// </summary>
		/// <returns>A string which represents the specification.</returns>
		public override string ToString()
		{
			return Resource.RemoveDistributedVirtualPortgroup;
		}
		#endregion
	}
}
