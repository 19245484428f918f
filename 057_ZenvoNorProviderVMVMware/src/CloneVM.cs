/*
 * Clones a template into a new machine through the shared clone flow and overrides only how the
 * master image and its source manager are found. The template name is used as the master name, and
 * the parameter string reads like "Tmpl --> NewVm".
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
	public class CloneVM : CloneOperation, ICloneVM
	{
		protected Model.Scenario template;
		public Model.Scenario Template { get { return template; } }

		public CloneVM( Model.Manager manager, Model.Machine vm, Model.Scenario template, Model.MachineProfile machineProfile, Model.Manager vmServerManager, Model.Machine vmServerMachine, Model.DiskPartition datastore ) : base( manager, vm, machineProfile, null, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout( "Clone", 1800 ) )
		{
			this.template = template;
			this.paramString = Template.Name + " --> " + VM.Name;

			this.masterVmName = Template.Name;
		}

		protected override VirtualMachine FindMasterVirtualMachine()
		{
			return FindTemplate( conn, Template );
		}

		protected override Model.Manager FindSrcManager()
		{
			// The template's own manager is used only when exactly one is recorded for it; zero or
			// several fall back to the base lookup.
			List<Model.Manager> srcManagerList = DbUtil.GetVmsManagers( Template );

			if( srcManagerList.Count == 1 )
				return srcManagerList[0];

			return base.FindSrcManager();
		}

		/// <summary>
		/// A new clone is recorded as in scope and as a guest OS.
		/// </summary>
		protected override ManagedStatus MachineManagedstatus { get { return ManagedStatus.InScope; } }
		protected override MachineSubType MachineMachineSubType { get { return MachineSubType.GUEST_OS; } }
	}
}
