/*
 * Disconnects a VMware host through the managing server and records the new state for its manager.
 * A host that is already disconnected or not responding is only recorded with its mapped state,
 * and no task is started. Otherwise a DisconnectHost task is run and awaited, and Disconnected is
 * stored.
 */
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
	public class DisconnectVMServer : EntityOperation, IDisconnectVMServer
	{
		private const int TIMEOUT = 230;
		private Manager targetEsx;
		private Machine targetMachine;

		public Manager VMServerManager
		{
			get { return targetEsx; }
		}

		public Machine VMServerMachine
		{
			get { return targetMachine; }
		}

		public DisconnectVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
			: base(manager, VMwareOperation.GetTimeout("DisconnectVMServer", TIMEOUT))
		{
			this.targetEsx      = vmServerManager;
			this.targetMachine  = vmServerMachine;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");
			
			Connection conn = GetConnection(Manager);

			ProgressPercentage = 5;

			HostSystem host = FindHostSystem(conn, targetEsx);

			HostSystemConnectionState state = host.RefreshConnectionState();

			if (state == HostSystemConnectionState.disconnected ||
				state == HostSystemConnectionState.notResponding)
			{
				DbUtil.UpdateManagerConnection(VMServerManager, VMwareHostMachine.ConvertConnectionState(state), true);
				VMwareOperation.Trace.Log("Connection already disconnected");
				ProgressPercentage = 100;
				return;
			}

			// Progress during the disconnect wait stays within 90; 100 comes only after the
			// database update.
			ProgressLimit = 90;

			Task task = host.DisconnectHost();

			WaitFor(task);
			
			DbUtil.UpdateManagerConnection(VMServerManager, ConnectionStatus.Disconnected, true);

			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok");
		}
	}
}
