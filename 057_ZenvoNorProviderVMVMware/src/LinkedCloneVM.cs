/*
 * Differential clone with no guest customization: it passes null as the custom profile to
 * LinkedOperation and uses the "LinkedCloneVM" timeout, defaulting to 3600.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware {
	public class LinkedCloneVM : LinkedOperation, ILinkedCloneVM {
		protected override string OperationName {
			get {
				return "Differential Clone";
			}
		}

		public LinkedCloneVM(Manager manager,
			Machine VM, Scenario Template, Machine SourceVM, MachineProfile machineProfile,
			Manager VMServerManager, Machine VMServerMachine, DiskPartition datastore)
			: base(manager, VM, Template, SourceVM, machineProfile, null, VMServerManager, VMServerMachine, datastore,
				VMwareOperation.GetTimeout("LinkedCloneVM", 3600)) {
		}

	}
}
