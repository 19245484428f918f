/*
 * Applies edits to an existing manager. A WMI top manager is only duplicate-checked and saved
 * under the Cmdb lock. A ClusterFailoverWMI manager is first validated by a live WMI connection to
 * the cluster's MSCluster namespace, and its cluster ID is compared with the stored one. Node
 * credentials, cached clusters and scopes are then updated or dropped depending on what changed,
 * and the manager is saved. Managers of any other type are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Management;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class ModifyManager :
		HyperVManagerOperation,
		IModifyManager
	{
#region Public properties

		public bool UpdatePassword
		{
			get { return updatePassword; }
		}
 
#endregion // Public properties

		public ModifyManager(Manager manager, bool updatePassword) :
			base(manager)
		{
			this.updatePassword = updatePassword;
		}

		protected override void WorkerImpl()
		{
			switch (Manager.Type)
			{
				case ManagerType.ClusterFailoverWMI:
					ModifyCluster();
					break;

				case ManagerType.WMI:
					ModifyTopManager();
					break;
			}
		}

		private void ModifyCluster()
		{
			CheckIDPW(Manager);
			CheckHostname(Manager, "ClusterName");
			CheckNotAlreadyExists(Manager);
			ProgressPercentage = 20;
			
			ManagementScope testscope = ValidateClusterParameters();

			System.Guid new_id = GetClusterID(testscope);
			
			Manager old = DaoUtility.FindById<Manager, ZenvoNor.ConfigurationManagement.Dao.Manager>(this.Manager.Identifier);

			this.CheckClusterID( new_id, old );
			
			ProgressPercentage = 50;

			// There are three cases. When IsModifyNetworkInfo reports true, node credentials are
			// saved if they changed and the cached cluster and node scopes are removed. When only
			// the credentials changed, the cached cluster and scopes are reset in place. When
			// neither changed and the description is equal, nothing is saved, and a
			// description-only change falls through to the save.
			if (IsModifyNetworkInfo(old))
			{
				if (updatePassword || old.UserId != Manager.UserId)
				{
					UpdateNodeManager(old, updatePassword, false);
				}
				RemoveClusterInstance(old);
			}
			else if (updatePassword || old.UserId != Manager.UserId)
			{
				HyperVCluster cluster = HyperVWMI.Instance.TryGetCluster(old);
				if (cluster != null)
				{
					cluster.Clear();
					cluster.Manager = base.Manager;
				}

				UpdateNodeManager(old, updatePassword, true);
			}
			else if (old.Description == Manager.Description)
			{
				Debug.Log("Modification is not detected.");
				return;
			}
			
			// The port is always stored as 0 for cluster managers.
			if (this.Manager.PortNo != 0)
			{
				this.Manager.PortNo = 0;
			}

			ProgressPercentage = 90;

			CmdbUtility.UpdateManager(Manager, updatePassword);
		}

		private void RemoveClusterInstance(Manager old)
		{
			List<Manager> colNodeManagers = DaoUtility.GetHostManagers(old);

			// Cluster
			HyperVWMI.Instance.RemoveCluster(old);

			foreach (Manager nodemanager in colNodeManagers)
			{
				HyperVWMI.Instance.DeleteScope(nodemanager);
			}
		}

		private void UpdateNodeManager(Manager old, bool updatePassword, bool UpdateScope)
		{
			List<Manager> colNodeManagers = DaoUtility.GetHostManagers(old);
			// The node user ID is derived from the cluster manager rather than taken from each
			// node, so every node ends up with the same account and password.
			String New_UserId = HyperVCluster.GetUserID(base.Manager);
			foreach (Manager nodemanager in colNodeManagers)
			{
				nodemanager.UserId = New_UserId;
				nodemanager.Password = Manager.Password;
				CmdbUtility.UpdateManager(nodemanager, updatePassword);

				if (UpdateScope)
				{
					HyperVScope scope = HyperVWMI.Instance.TryGetScope(nodemanager);
					if (scope != null)
					{
						scope.Manager.UserId = New_UserId;
						scope.Manager.Password = Manager.Password;
						scope.Clear();
					}
				}
			}
		}

		private ManagementScope ValidateClusterParameters()
		{
			string userId = HyperVCluster.GetUserID( Manager );

			Debug.Log("Hostname: {0}", Manager.HostName);
			Debug.Log("IP Address: {0}", Manager.IpAddress);
			Debug.Log("User Name: {0} ({1})", Manager.UserId, userId);
			
			ManagementScope testscope;
			ConnectionOptions options = new ConnectionOptions();
			options.Username = userId;
			options.Password = ZenvoNor.Encoding.Decode(Manager.Password);
			options.Impersonation = ImpersonationLevel.Impersonate;
			options.Authentication = AuthenticationLevel.PacketPrivacy;
			// Connects to root\MSCluster on the given host with packet privacy and impersonation.
			// Any connect error, or a scope that stays unconnected, is turned into an
			// OperationException.
			testscope = new ManagementScope( String.Format(@"\\{0}\root\MSCluster", Manager.HostName), options);
	
			try
			{
				testscope.Connect();
			}
			catch (Exception ex)
			{
				ManagementErrorException( Resources.MSG_INVALID_CLUSTER_SETTING, ex );
				throw new OperationException( Resources.MSG_INVALID_CLUSTER_SETTING, ex );
			}
			
			if (!testscope.IsConnected)
			{
				throw new OperationException( Resources.MSG_INVALID_CLUSTER_SETTING );
			}
			
			return testscope;
		}
		
		private Guid GetClusterID(ManagementScope testscope)
		{
			try
			{
				using (ManagementObject target = HyperVCluster.GetClusterGroup(testscope))
				{
					byte[] strGUID = HyperVCluster.ExecuteGroupResourceControl(target, CLUSCTL_GROUP_GET_ID, null);
					string test = System.Text.Encoding.Unicode.GetString(strGUID);
					// The control result is read as UTF-16 text and its last character is dropped
					// before parsing. Any failure is logged as a warning and yields Guid.Empty.
					return new Guid( test.Substring( 0, test.Length - 1));
				}
			}
			catch (Exception ex)
			{
				Warning.Log("Failed to get Cluster Group ID: {0}", ex.ToString());
				return Guid.Empty;
			}
		}
		
		private void CheckClusterID(Guid NewIDGUID, Manager old)
		{
			// Guid.Empty means the ID could not be read, and a stored manager without an "ID"
			// entry is also accepted. Only two known, unequal IDs make the change fail as a
			// different cluster.
			if (NewIDGUID == Guid.Empty) return;
			
			String new_id = NewIDGUID.ToString();
			Debug.Log("New ID: {0}", new_id);
			
			String old_id = null;
			if (old.ExtendedParameters != null)
			{
				if (old.ExtendedParameters.TryGetValue( "ID", out old_id ))
				{
					Debug.Log("Old ID: {0}", old_id);
				}
			}
			if (old_id == null) return;
			
			if (new_id != old_id)
			{
				throw new OperationException( Resources.MSG_DIFFERENT_CLUSTER );
			}
		}
		
		private void ModifyTopManager()
		{
			lock (HyperVMutex.Cmdb)
			{
				CheckNotAlreadyExists(this.Manager);
				ProgressPercentage = 40;

				CmdbUtility.UpdateManager(Manager, this.updatePassword);
			}
		}

		private const int CLUSCTL_GROUP_GET_ID = 0x03000039;

		private bool updatePassword;
	}
}
