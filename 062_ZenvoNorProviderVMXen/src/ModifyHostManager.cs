using System;
using System.Net;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// Host registration update
	/// </summary>
	public class ModifyHostManager : XenManagerOperation, IModifyManager
	{
		#region private

		/// <summary>
		/// Specify if the password is updated
		/// </summary>
		private bool updatePassword;

		#endregion

		#region IModifyOperation Member

		/// <summary>
		/// Specify if the password is updated
		/// </summary>
		public bool UpdatePassword
		{
			get { return this.updatePassword; }
		}

		#endregion

		#region public

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager">Manager targeted</param>
		/// <param name="updatePassword">Specify if the password is updated</param>
		public ModifyHostManager(Manager manager, bool updatePassword) : base(manager, 3600000) 
		{
			this.updatePassword = updatePassword;
		}

		#endregion

		#region protected

		/// <summary>
		/// Process Content
		/// </summary>
		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log("start.");

			// Confirmation of non-existence of Host to be created
			this.CheckNotAlreadyExists(this.Manager);
			this.ProgressPercentage = 10;

			// Stays false when the old manager cannot be read, so a lookup failure silently means
			// "no network change" instead of aborting.
			bool modifyNetworkInfo = false;

			try
			{
				Manager oldManager = this.GetManager(Manager.Identifier);
				modifyNetworkInfo = this.ModifyNetworkInfo(oldManager);
			}
			catch
			{
			}

			// A test login runs only when network data changed or credentials were supplied;
			// otherwise the manager is stored without contacting the host.
			if (modifyNetworkInfo
				|| !String.IsNullOrEmpty(Manager.Password)
				|| !String.IsNullOrEmpty(Manager.UserId))
			{
				if (Manager.Password == null)
				{
					// Null credentials become empty strings so session creation receives strings
					// rather than null.
					Manager.Password = String.Empty;
				}
				if (Manager.UserId == null)
				{
					Manager.UserId = String.Empty;
				}

				// If the login throws, the method exits before the status is set to Running and
				// before anything is stored.
				TryConnect();

				// Update of connection state
				Manager.ConnectionStatus = ConnectionStatus.Running;
				this.ProgressPercentage = 40;

				// Update the destination information in Manager
				UpdateManagerParameters(null, false);
			}

			this.ProgressPercentage = 90;

			// Update Manager
			CmdbUtility.UpdateManager(this.Manager, updatePassword);

			XenOperation.Debug.Log("end.");
		}

		#endregion

		#region private

		/// <summary>
		/// Modify the network informtion.
		/// </summary>
		/// <param name="oldManager">Registered Manager</param>
		/// <returns>Status of change</returns>
		/// <remarks>
		/// false : No difference was detected compared to the last stage
		/// true : Modification of Manager is required
		/// </remarks>
		private bool ModifyNetworkInfo(Manager oldManager)
		{
			XenOperation.Trace.Log("start.");

			// Initialization of flag
			// null : No modification is required
			// Value (Not null) : Requires modification of data having a null value.
			IPAddress newIpAddress = null;
			// Each of these stays null unless its value changed; a null is written back to the
			// manager below.
			string newHostName = null;
			Uri newUrl = null;

			// Comparing an IP Address
			if (Manager.IpAddress != null)
			{
				// A null new value never counts as a change, so an omitted field cannot clear the
				// stored one.
				if (!Manager.IpAddress.Equals(oldManager.IpAddress))
				{
					newIpAddress = Manager.IpAddress;
				}
			}

			// Compare host name
			if (!String.IsNullOrEmpty(Manager.HostName))
			{
				if (Manager.HostName != oldManager.HostName)
				{
					newHostName = Manager.HostName;
				}
			}

			// Comparing URL
			if (Manager.Url != null)
			{
				if (!Manager.Url.Equals(oldManager.Url))
				{
					newUrl = Manager.Url;
				}
			}

			// No modification is required
			if (newIpAddress == null && newHostName == null && newUrl == null)
			{
				XenOperation.Trace.Log("difference was not detected.");
				return false;
			}

			// Unchanged fields are set to null here on purpose, so only the changed values are
			// kept. For example, if only the host name differs, IpAddress and Url become null.
			this.Manager.IpAddress = newIpAddress;
			this.Manager.HostName = newHostName;
			this.Manager.Url = newUrl;

			XenOperation.Trace.Log("end.");
			return true;
		}

		/// <summary>
		/// When getting a session using the updated contents, try whether connection is possible or not.
		/// </summary>
		private void TryConnect()
		{
			// A pool master accepts a normal login; a member host is tried with a local login
			// instead.
			if (DaoUtility.IsMaster(DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(Manager.InstalledMachineId)))
			{
				XenSession session = null;
				try
				{
					session = SessionManager.Instance.CreateUnManagedSession(Manager, false, this.CancelLock);
				}
				finally
				{
					if (session != null)
					{
						// Logout is done in finally so a session is never left open after the
						// test, whether it succeeded or not.
						session.logout(this.CancelLock);
					}
				}
			}
			else
			{
				XenLocalSession session = null;
				try
				{
					session = SessionManager.Instance.CreateUnManagedLocalSession(Manager, false, this.CancelLock);
				}
				finally
				{
					if (session != null)
					{
						session.local_logout();
					}
				}
			}
		}

		#endregion
	}
}
