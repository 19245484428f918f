/*
 * Registers a new manager by checking it is not already registered, opening a connection,
 * requiring a virtual-center type connection, copying product name and version onto the manager
 * model, creating the CMDB record and then starting event monitoring. Progress rises from 10 to
 * 100 as each step completes. A failed check throws and ends the run before any record is created.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
	public class AddManager : ManagerOperation, IAddManager
	{
		public AddManager( Model.Manager manager ) : base( manager, 3600 )
		{
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log( "called : " + ManagerString );

			// progress is delegated to connection open waiter.
			this.ProgressPercentage = 10;

			CheckNotAlreadyExists( this.Manager );
			this.ProgressPercentage = 20;

			Connection conn = GetConnection( this.Manager, false );

			// The type check comes before the parameters are written, so a rejected connection
			// leaves the manager model unchanged.
			CheckConnectionType( conn );
			UpdateManagerParameters( this.Manager, conn );
			this.ProgressPercentage = 50;

			// The structure is built after the parameters are updated, so the CMDB record carries
			// the product name, version and CONNECTED status.
			VMManagerStructure managerStructure = new VMManagerStructure( this.Manager );
			CmdbUtility.CreateVMManager( managerStructure, new NotifyMessageDelegate( this.NotifyMessage ) );
			this.ProgressPercentage = 90;

			// start monitoring
			EventManage.Instance.AddEventMonitor( managerStructure.Model );
			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log( "ok : " + ManagerString );
		}

		private void CheckConnectionType( Connection conn )
		{
			if( !conn.IsVirtualCenterType )
			{
				NotifyMessage( Resource.InvalidVCManager );
				VMwareOperation.Trace.Log( Resource.InvalidVCManager );
				throw new ArgumentException( Resource.InvalidVCManager );
			}
		}

		private void UpdateManagerParameters( Model.Manager manager, Connection conn )
		{
			// When the service content has no about info, a fixed product name and an empty
			// version are used instead; both branches mark the manager CONNECTED.
			VimApi.AboutInfo about = conn.ServiceContent.about;
			if( about != null )
			{
				manager.ProductName = about.name;
				manager.Version = about.version;
			}
			else
			{
				manager.ProductName = "vCenter Server";
				manager.Version = string.Empty;
			}

			manager.ConnectionStatus = ConnectionStatus.CONNECTED;
		}
	}
}
