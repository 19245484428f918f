/*
 * Takes a snapshot of a Xen VM and hands back the resulting snapshot as a model object. WorkerImpl
 * opens the session and factory, resolves the VM reference and runs PreCheck. It then starts the
 * snapshot task under the requested name and waits for it. Next it reads the new snapshot VM from
 * the finished task, sets its description if it differs, and converts it with ConvertSnapshot.
 * Progress goes 0, 10, 50, 80, 100.
 */
using XenAPI;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// ÉXÉiÉÉÉVÉáÉbÉgÇçÏê¨Ç∑ÇÈ
	/// </summary>
	public class CreateSnapshot
		: XenSnapshotOperation, ICreateSnapshot
	{
		/// <summary>
		/// Setting key for the timeout, read in seconds with a default of 3600 and multiplied by
		/// 1000, so the default is 3,600,000 ms.
		/// </summary>
		private static readonly string KEY_CREATE_SNAPSHOT_TIMEOUT = "CreateSnapShotTimeout";

		/// <summary>
		/// Holds the requested name and description until WorkerImpl replaces it with the converted
		/// result.
		/// </summary>
		private Snapshot snapshot;

		public Snapshot Snapshot { get { return snapshot; } }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="vm"></param>
		/// <param name="snapshot"></param>
		public CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot)
			: base(manager, vm, GetTimeout(KEY_CREATE_SNAPSHOT_TIMEOUT, 3600) * 1000)
		{
			this.snapshot = snapshot;
		}

		protected override void WorkerImpl()
		{
			ProgressPercentage = 0;

			// Welcome
			Debug.Log(string.Format(START_LOG, "CreateSnapShot", VM.Name));

			// Connection
			GetSession();
			GetFactory();
			ProgressPercentage = 10;

			// VM reference
			XenRef<XenAPI.VM> vmRef = this.GetReference<XenAPI.VM>(this.VM);

			// precheck
			PreCheck(vmRef);

			Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VM.async_snapshot", VM.Name));
			// The name comes from the requested snapshot; PreCheck has already rejected a null,
			// empty or duplicate name.
			XenRef<Task> task = XenAPI.VM.async_snapshot(Session, (string)vmRef, Snapshot.Name);
			
			// wait
			this.WaitFor(base.Manager, task, true);
			ProgressPercentage = 50;

			// result VM
			XenRef<XenAPI.VM> snapshotRef = this.Factory.VM.GetReference(task);
			// The new snapshot's reference is read from the task result before DestoryTask
			// releases the task.
			XenAPI.VM snapshotVM = this.Factory.VM.GetApi(snapshotRef);
			DestoryTask(Session, task);

			// Description
			if (snapshotVM.name_description != this.Snapshot.Description)
			{
				// PreCheck has turned a null description into an empty string, so a request with
				// no description on a snapshot with an empty description skips this call.
				Debug.Log(string.Format("execute XenAPI:{0} -> Target:[{1}] Description:{2}", "VM.set_name_description", this.Snapshot.Name, this.Snapshot.Description));
				XenAPI.VM.set_name_description(Session, (string)snapshotRef, Snapshot.Description);
				// Re-reads the record so the conversion sees the updated description.
				snapshotVM = this.Factory.VM.GetApi(snapshotRef);
			}
			ProgressPercentage = 80;

			// return
			ZenvoNor.Model.Snapshot snap = this.ConvertSnapshot(snapshotVM);
			// Callers read the outcome through the Snapshot property, which now returns this
			// converted object instead of the request.
			snapshot = snap;
			Debug.Log(string.Format(END_LOG, "CreateSnapShot", VM.Name));

			ProgressPercentage = 100;
		}

		private void PreCheck(XenRef<XenAPI.VM> vmRef)
		{
			// A null or empty VM reference means the VM was not found.
			if (vmRef == null || !XenApiUtility.IsNotEmptyReference(vmRef))
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, VM.Name));
			}
			if (this.Snapshot.Name == null || this.Snapshot.Name == string.Empty)
			{
				throw new OperationException(Resources.XEN_LOG_SNAPSHOT_NAME_EMPTY);
			}
			// Names must be unique among this VM's snapshots.
			if (XenApiUtilities.HasSnapshotName(Session, Factory, vmRef, this.Snapshot.Name)) 
			{
				throw new OperationException(string.Format(Resources.XEN_SNAPSHOT_NAME_ALREADY_USED, this.Snapshot.Name));
			}

			//  VM‚Ì”»’è
			CheckOperationEnable(vmRef, XenAPI.vm_operations.snapshot);
			
			// DescriptionÇ™nullÇ»ÇÁstring.emptyÇê›íË
			if (this.Snapshot.Description == null)
			{
				// Normalises the description so the comparison and set call in WorkerImpl get a
				// string.
				this.Snapshot.Description = string.Empty;
			}
		}
	}
}
