using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Class for RemoveStandardVirtualPortgroupConfigSpec.
	/// </summary>
	class RemoveStandardVirtualPortgroupConfigSpec : StandardVirtualPortgroupConfigSpec
	{
		/// <constructor>
		/// Constructor.
		/// </constructor>
		/// <param name="profile">Instance of NetworkProfile.</param>
		/// <param name="switchModel">Instance of NetworkDevice.</param>
		/// <param name="host">Instance of HostSystem.</param>
		/// <param name="netInfo">Instance of HostNetworkInfoObject.</param>
		internal RemoveStandardVirtualPortgroupConfigSpec(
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
				"svSwitch[{0}] TargetId[{1}]",
				this.switchModel.Name,
				this.profile.TargetGuid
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
				// The search uses the stored name from targetModel, so GetTargetModel must run
				// before this.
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
			// Find network
			Logger.Out.Trace1("search network device.");
			// The port group is matched to a network object by name, ignoring case; that object
			// holds the list of attached virtual machines.
			Network target = Array.Find(this.networks, delegate(Network obj)
			{
				return (string.Compare(obj.Name, this.hostPortgroup.spec.name, true) == 0);
			});
			// A port group with no matching network gets the same not-found error as a missing
			// port group.
			if (target == null)
			{
				string errMsg = string.Format(Resource.PortgroupNotFoundWithName,
				this.profile.Name);
				throw new OperationException(errMsg);
			}

			// If there are any VMs connected, can not remove it.
			if (target.Vm != null && target.Vm.Length != 0)
			{
				VirtualMachine vm = new VirtualMachine(target.Conn, target.Vm[0]);
				// Get useful properties about virtual machine
				vm.RefreshAll();
				int vmCount = target.Vm.Length;
				string errMsg = string.Format(Resource.CannotRemovePortgroupOnVm,
				target.Name, vm.Name, vmCount);
				throw new OperationException(errMsg);
			}
			return true;
		}

		/// <summary>
		/// From VMware.Execute.
		/// </summary>
		internal override Task CreateTask()
		{
			// This runs only after CheckTargetObject passed, so hostPortgroup is set and no
			// virtual machine was attached at check time.
			this.hostNetSystem.RemovePortGroup(this.hostPortgroup);
			// No Necessary.
			return null;
		}

		/// <summary>
		/// Process description to notify.
		/// </summary>
		/// <returns>Description.</returns>
		public override String ToString()
		{
			return Resource.RemoveStandardVirtualPortgroup;
		}
	}
}
