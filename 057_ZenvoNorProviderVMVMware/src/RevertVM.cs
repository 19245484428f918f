/*
 * Reverts a virtual machine to a named snapshot, then reads its state back and updates its
 * configuration-database record. The revert itself runs outside any lock. Only the read-back and
 * the database update hold the shared machine lock, with the time taken before locking passed to
 * ExtendTimeout.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware {
	public class RevertVM : EntityOperation, IRevertVM {

		private Model.Machine vm;
		public Model.Machine VM {
			get { return vm; }
		}

		private Model.Snapshot snapshot;
		public Model.Snapshot Snapshot {
			get { return snapshot; }
		}

		public RevertVM(Model.Manager manager, Model.Machine vm, Model.Snapshot snapshot)
			: base(manager, VMwareOperation.GetTimeout("RevertVM", 3600))
		{
			this.vm = vm;
			this.snapshot = snapshot;
		}

		protected override void WorkerImpl()
		{
			var id = this.VM.Name;
			VMwareOperation.Trace.Log("called : " + id);

			var conn = GetConnection(Manager);
			base.ProgressPercentage = 5;

			var target = FindVirtualMachine(conn, this.VM);
			// Refuses to revert while another task is active on the machine.
			CheckNoActiveTask(target);

			var snapshotObj = VirtualMachineSnapshotObject.FindByName(conn, target, Snapshot.Name);
			var snap = snapshotObj.Snapshot;

			Task task = snap.RevertToSnapshot(null, false);
			WaitFor(task);

			// vm information
			DateTime time = System.DateTime.Now;
			lock (VMwareMutex.Machine)
			{
				ExtendTimeout(time);

				target.RefreshAll();
				target.Scan();
				var m = VMwareVirtualMachine.Convert(target, true);

				CmdbUtility.UpdateVM(this.VM, m, ManagerType.VMServer, NotifyMessage);
				// After this, VM returns the converted model rather than the instance passed in.
				this.vm = m.Model;
			}

			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + id);
		}

	}
}
