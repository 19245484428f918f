/*
 * Detaches a VM server: under the CMDB lock its machine record is deleted, with messages sent
 * through NotifyMessage. Progress is then set to halfway and the server's cached connection is
 * dropped.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// Current VMServerの切り離し
	/// </summary>
	public class RemoveVMServer
		: KvmManagerOperation, IRemoveVMServer
	{
		#region Properties

		private Manager vmServerManager;
		public Manager VMServerManager { get { return vmServerManager; } }
		private Machine vmServerMachine;
		public Machine VMServerMachine { get { return vmServerMachine; } }

		#endregion

		public RemoveVMServer(
			Manager manager,
			Manager vmServerManager,
			Machine vmServerMachine)
			: base(manager)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
		}

		protected override void WorkerImpl()
		{
			Debug.Log("HostName: {0}", vmServerManager.HostName);

			lock (KvmMutex.Cmdb)
			{
				CmdbUtility.DeleteVMServer(
					vmServerMachine, base.Manager, new NotifyMessageDelegate(base.NotifyMessage));
			}
			this.ProgressPercentage = 50;

			// Dropping the connection runs outside the CMDB lock, after the record is gone.
			ConnectionManager.Instance.DeleteConnection(vmServerManager);
		}
	}
}
