/*
 * Full-clone deployment that plugs into CloneAndCustomize by supplying the template as master VM
 * and choosing the source manager, with a default timeout of 3600 from GetTimeout("Deploy").
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware {
	public class CreateVM : CloneAndCustomize, ICreateVM {

		protected override string OperationName {
			get {
				return "Full Clone";
			}
		}

		public CreateVM(Manager manager, Machine vm, Scenario template, MachineProfile machineProfile, CustomProfile customProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool autoOn)
			: base(manager, vm, template, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, autoOn,
				   VMwareOperation.GetTimeout("Deploy", 3600)) {
		}

		protected override VirtualMachine FindMasterVirtualMachine() {
			VirtualMachine masterVM = null;

			try {
				masterVM = FindTemplate(this.conn, this.Template);

			} catch (OperationException ex) {
				string message = string.Format(ZenvoNor.Provider.VM.VMware.Resource.TemplateNotFound, template.ManagedName);
				VMwareOperation.Trace.Log(message);
				throw new InvalidTemplateException(message, ex);
			}
			return masterVM;
		}

		protected override Manager FindSrcManager() {
			System.Collections.Generic.List<Manager> vmsManagers = DbUtil.GetVmsManagers(this.Template);

			if (vmsManagers.Count == 1) {       // Templateにひもづいたものが1つならそのVmServerを使用する
				return vmsManagers[0];
			}
			// 1つでなければ base と同じ処理
			return base.FindSrcManager();
		}
	}
}
