/*
 * Records a VMware host's connection state for its manager. The host is disconnected first only
 * when the managing server reports it connected but it does not answer. A connected host that
 * answers is left connected.
 */
using System;
using VimApi;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.VM.VMware
{
	public class DisableVMServer : EntityOperation, IDisableVMServer
	{
		private Manager vmServerManager;
		private Machine vmServerMachine;

		public Manager VMServerManager
		{
			get { return vmServerManager; }
		}

		public Machine VMServerMachine
		{
			get { return vmServerMachine; }
		}

		public DisableVMServer(Manager manager,
							   Manager VMServerManager,
							   Machine VMServerMachine)
			: base(manager, VMwareOperation.GetTimeout("DisableVMServer", 600))
		{
			this.vmServerManager = VMServerManager;
			this.vmServerMachine = VMServerMachine;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + VMServerMachine.Name);
			Connection conn = GetConnection(Manager);
			HostSystem host = FindHostSystem(conn, vmServerMachine);

			host.RefreshConnectionState();
			ConnectionStatus currentstatus = VMwareHostMachine.ConvertConnectionState(host.ConnectionState);
			if (currentstatus == ConnectionStatus.Connected)
			{
				// call disconnect host
				// disconnect request is not timeout because disconnect host hang.
				Uri url = DbUtil.BuildUrl(VMServerManager);
				if (url == null)
				{
					throw new OperationException("Internal Error.");
				}

				// IsAlive is given the manager's URL; a host that answers skips all waiting and
				// keeps Connected.
				if (!HostSystem.IsAlive(url.ToString()))
				{
					// already Ping error
					VMwareOperation.Trace.Log("Waiting for disconnection");
					// Waits up to WaitForDisconnect seconds (180 by default, times 1000) for the
					// server to notice the loss. On timeout, if the host is still unreachable,
					// DisconnectHost is called.
					try
					{
						// Wait for Host disconnect
						WaitFor(new HostConnectionWatcher(host, true), VMwareOperation.GetTimeout("WaitForDisconnect", 180) * 1000);
					}
					catch (TimeoutException)
					{
						// timeout error has occured
						if (!HostSystem.IsAlive(url.ToString()))
						{
							// still ping error
							// low level call
							try
							{
								// If the explicit disconnect fails and the host still reads
								// connected, a TimeoutException naming the URL is thrown;
								// otherwise the failure is ignored.
								WaitFor(host.DisconnectHost());
								host.RefreshConnectionState();
							}
							catch (Exception e)
							{
								VMwareOperation.Trace.Log(e.Message);
								if (host.RefreshConnectionState() == HostSystemConnectionState.connected)
								{
									//still connected, so return error
									string message = string.Format(Resource.DisableTimeout, url);
									VMwareOperation.Trace.Log(message);
									throw new TimeoutException(message);
								}
							}
						}
					}
				}
				// Whatever state the refreshes above left is what gets stored.
				currentstatus = VMwareHostMachine.ConvertConnectionState(host.ConnectionState);
			}

			DbUtil.UpdateManagerConnection(vmServerManager, currentstatus, true);

			VMwareOperation.Trace.Log("ok : " + VMServerMachine.Name);
		}
	}
}
