/*
 * Reads a host's current connection state from the managing server and exposes it, mapped to
 * ConnectionStatus, through the ConnectionStatus property. Nothing is written to the database.
 */
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
	public class GetVMServerConnectionStatus : EntityOperation, IGetConnectionStatus
	{
		private Manager VMServerManager;
		private ConnectionStatus connectionStatus;

		public ConnectionStatus ConnectionStatus
		{
			get { return connectionStatus; }
		}

		/// <summary>
		/// A fixed 3600 is passed to the base instead of a GetTimeout lookup.
		/// </summary>
		public GetVMServerConnectionStatus(Manager manager, Manager VMServerManager)
			: base(manager, 3600)
		{
			this.VMServerManager = VMServerManager;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			// GetConnectionStatusの場合はManagerのパスワードで認証しない。
			Connection conn = GetConnection(Manager, false);

			HostSystem Host = FindHostSystem(conn, VMServerManager);
			
			connectionStatus = VMwareHostMachine.ConvertConnectionState(Host.RefreshConnectionState());

			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok");
		}
	}
}
