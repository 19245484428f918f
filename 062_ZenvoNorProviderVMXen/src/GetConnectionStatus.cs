using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// GetConnectionStatus process for Xen Server
	/// </summary>
	public class GetConnectionStatus : XenMachineOperation, IGetConnectionStatus
	{
		#region public

		/// <summary>
		/// Connection status
		/// </summary>
		public ConnectionStatus ConnectionStatus
		{
			get
			{
				return this.connectionStatus;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager">Target manager</param>
		public GetConnectionStatus(Manager manager)
			: base(manager, null, 300000)
		{
		}

		#endregion

		#region protected

		/// <summary>
		/// WorkerImpl override to do the main process of Operation
		/// </summary>
		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log("start.");
			// Progress steps are fixed at 0, 20, 40 and 100; every return path sets 100.
			this.ProgressPercentage = 0;
			this.PreCheck();
			this.ProgressPercentage = 20;

			try
			{
				// The login goes to the pool master manager, not to this host's manager, so a
				// reachable member host still fails here if its master is down.
				base.GetUnManagedSession(this.TopManager);
			}
			catch (ConnectionException)
			{
				// If Master LogIn fails and Host is Master,return Error
				XenOperation.Trace.Log(String.Format("Failed in GetSession for Master({0}).", DaoUtility.GetHostName(this.TopManager)));

				// If the host itself is the master, failing to log in is a normal result and is
				// reported as Stop; for a member host the master's failure is a real error and is
				// rethrown.
				if (DaoUtility.IsMaster(this.xenHostMachine))
				{
					this.connectionStatus = ConnectionStatus.Stop;
					this.ProgressPercentage = 100;

					XenOperation.Debug.Log("end.");
					return;
				}
				else throw;
			}

			this.ProgressPercentage = 40;

			// Acquisition Host
			XenRef<Host> hostReference = this.GetReference<Host>(this.xenHostMachine);
			// A null or empty reference both mean the host is unknown to the pool.
			if (hostReference == null || !XenApiUtility.IsNotEmptyReference(hostReference))
			{
				throw new OperationException(
					String.Format(
						Resources.XEN_NOT_FOUND_HOST,
						this.xenHostMachine.Name));
			}

			// Acquisition host status
			if (GetHostLiveState(hostReference))
			{
				this.connectionStatus = ConnectionStatus.Running;
			}
			else
			{
				this.connectionStatus = ConnectionStatus.Stop;
			}

			try
			{
				// Logout failures are ignored so that the status already determined is still
				// returned.
				this.Session.logout();
			}
			catch { }

			this.ProgressPercentage = 100;

			XenOperation.Debug.Log("end.");
		}

		#endregion

		#region private

		/// <summary>
		/// Connection state
		/// </summary>
		ConnectionStatus connectionStatus;

		/// <summary>
		/// Attribute entity of the Manager:(!= null)
		/// </summary>
		private Manager TopManager;

		/// <summary>
		/// XEN host machine:(!= null)
		/// </summary>
		private Machine xenHostMachine;

		/// <summary>
		/// Pre-determination process
		/// </summary>
		private void PreCheck()
		{
			// Acquisition of the host to connect
			this.xenHostMachine = DaoUtility.GetXenHostMachine(this.Manager);

			// Both lookups must succeed before any session is opened; later steps rely on these
			// two fields being non-null.
			if (this.xenHostMachine == null)
			{
				throw new OperationException("Failed in the acquisition of XenHostMachine.");
			}

			// Acquisition Master Manager
			this.TopManager = DaoUtility.GetTopManager(this.xenHostMachine);

			if (this.TopManager == null)
			{
				throw new OperationException("Failed in the acquisition of PoolMasterManager.");
			}
		}

		#endregion
	}
}
