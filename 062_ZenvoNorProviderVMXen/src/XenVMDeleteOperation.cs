/*
 * Base for delete operations. WorkerImpl fixes the order: session, factory, the subclass PreCheck,
 * then the subclass DeleteProcess, with progress at 0, 10, 20 and 100. CallApiDestroy helpers
 * remove a VM's disk VDIs one by one and then the VM itself. HardShutdownForSuspendSnapshot forces
 * a non-halted snapshot off when the server allows it.
 */
using System;
using System.Linq;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// æÑèúì‡óeÇéÊìæÇ∑ÇÈÇÃÇ…ê≥èÌÇ»èÛë‘Ç©
	/// </summary>
	public abstract class XenVMDeleteOperation : XenMachineOperation
	{
		public XenVMDeleteOperation(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine machine, int timeout)
			: base(manager, machine, timeout)
		{ }

		/// <summary>
		/// For operations without a single machine, null is passed as the machine.
		/// </summary>
		public XenVMDeleteOperation(ZenvoNor.Model.Manager manager, int timeout)
			:base(manager, null, timeout)
		{ }

		protected abstract void DeleteProcess();
		protected abstract void PreCheck();
		protected abstract XenAPI.XenRef<XenAPI.VM> GetVmReference();
		protected abstract void Collect();

		/// <summary>
		///	ç˘èúÇÃèàóù
		/// </summary>
		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log("DeleteOperation : start.");

			ProgressPercentage = 0;

			// ê⁄ë±
			GetSession();
			// The factory must exist before PreCheck and DeleteProcess, since the helpers below
			// read records through it.
			GetFactory();

			ProgressPercentage = 10;

			// æÑèúÉ`ÉFÉbÉN
			PreCheck();

			// Progress stays at 20 for the whole of DeleteProcess and jumps to 100 only when it
			// returns.
			ProgressPercentage = 20;

			DeleteProcess();

			ProgressPercentage = 100;

			XenOperation.Debug.Log("DeleteOperation : end.");
		}

		/// <summary>
		/// áHÇΩÇÒDestroyÇÇƒÇ—Ç‘
		/// </summary>
		/// <returns></returns>
		protected virtual void CallApiDestroy()
		{
			// Ç≥çÌèúëŒè€ÇÃÉäÉtÉadditÇéÊìæ
			XenAPI.XenRef<XenAPI.VM> targetReference = GetVmReference();

			// Ç≈ÅAÇ±Ç±
			CallApiDestroy(targetReference);
			return;
		}

		// Ç≈ÅAçÏê¨ÇµÇ√Ç¡ÇΩÇ†
		protected void CallApiDestroy(XenAPI.XenRef<XenAPI.VM> targetReference)
		{
			XenOperation.Trace.Log("start.");
			// Runs before anything is deleted, so a refused destroy leaves the disks in place.
			CheckOperationEnable(targetReference, vm_operations.destroy);
			
			XenAPI.VM targetVM = Factory.VM.GetApi(targetReference);
			XenOperation.Debug.Log(String.Format(EXECUTE_XENAPI_LOG, "VDI.async_destroy", targetVM.name_label));

			// Each VDI task is awaited before the next starts, so disks go away strictly in list
			// order.
			foreach (XenAPI.VBD vbdOfTarget in Factory.VBD.GetApiListOnlyDisk(targetVM)) 
			{
				WaitFor(XenAPI.VDI.async_destroy(Session, vbdOfTarget.VDI));
			}

			//---------------------
			//destroy
			//---------------------
			//ã∑ñ°Ç¢ÇÕñæÇ¢ÇÃëŒè€ÇÕVMÇ©ÇÁ
			Debug.Log(String.Format(EXECUTE_XENAPI_LOG, "VM.async_destroy", targetVM.name_label));
			// The VM record is destroyed last, after all its listed VDIs.
			WaitFor(XenAPI.VM.async_destroy(Session, targetReference));

			XenOperation.Trace.Log("end.");
		}

		protected void HardShutdownForSuspendSnapshot(XenAPI.XenRef<XenAPI.VM> snapshotRef)
		{
			XenAPI.VM snapshotVM = Factory.VM.GetApi(snapshotRef);

			// Nothing to do when the record is missing or already halted.
			if (snapshotVM == null || snapshotVM.power_state == vm_power_state.Halted)
			{
				return;
			}

			Debug.Log(string.Format("Snapshot:[{0}] is not Halted. PowerStatus:[{1}]", snapshotVM.name_label, snapshotVM.power_state));

			// Without hard_shutdown in allowed_operations the method returns silently and leaves
			// the snapshot running.
			if (snapshotVM.allowed_operations != null && snapshotVM.allowed_operations.Contains(vm_operations.hard_shutdown))
			{
				Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_hard_shutdown", snapshotVM.name_label));
				this.WaitFor(XenAPI.VM.async_hard_shutdown(Session, snapshotRef));
			}
		}
	}
}
