/*
 * Removes a datacenter or a cluster from the managing server, then deletes its configuration
 * database entry. WorkerImpl holds VMwareMutex.Datacenter for both steps and lets the group decide
 * which removal path runs. The database entry is deleted only when the removal returns without an
 * exception.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
	public class DeleteDatacenter : EntityOperation, IDeleteDatacenter
	{
		private const int TIMEOUT = 260;

		private PhysicalGroup datacenter;

		public PhysicalGroup Datacenter
		{
			get { return datacenter; }
		}

		public DeleteDatacenter(Manager manager, PhysicalGroup datacenter)
			: base(manager, VMwareOperation.GetTimeout("DeleteDatacenter", TIMEOUT))
		{
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			Connection conn = GetConnection(Manager);

			ProgressPercentage = 5;

			DateTime baseInfoStart = DateTime.Now;
			
			lock (VMwareMutex.Datacenter)
			{
				ExtendTimeout(baseInfoStart);

				if (IsClusterComputeResource(datacenter))
				{
					WorkForClusterComputeResource(conn);
				}
				else
				{
					WorkForDatacenter(conn);
				}

				CmdbUtility.DeleteDatacenter(datacenter, NotifyMessage);
			}

			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok");
		}

		/// <summary>
		/// A missing datacenter raises DatacenterNotFound. A datacenter that still holds any
		/// cluster is refused with ClusterManagedDatacenter, and the trace names only its first
		/// cluster.
		/// </summary>
		private void WorkForDatacenter(Connection conn)
		{
			Datacenter dc = VMware.Datacenter.FindByName(conn, datacenter.Name);
			if (dc == null)
			{
				string message = string.Format(Resource.DatacenterNotFound, datacenter.Name);
				VMwareOperation.Trace.Log(message);
				throw new OperationException(message);
			}
			dc.RefreshAll();
			ClusterComputeResource[] clusters = dc.GetClusterClusters();
			if (clusters.Length != 0)
			{
				VMwareOperation.Trace.Log("Datacenter has Clustster : " + clusters[0].Name);
				throw new OperationException(string.Format(Resource.ClusterManagedDatacenter, dc.Name));
			}

			ProgressLimit = 80;
			Task task = dc.Destroy();

			WaitFor(task);
		}

		/// <summary>
		/// The cluster lookup is not wrapped, so its exception passes through unchanged, unlike the
		/// datacenter path.
		/// </summary>
		private void WorkForClusterComputeResource(Connection conn)
		{
			ClusterComputeResource cluster = FindClusterComputeResource(conn, datacenter);

			ProgressLimit = 80;
			Task task = cluster.Destroy();

			WaitFor(task);
		}
	}
}
