/*
 * Creates a datacenter on the managing server and records it in the configuration database. The
 * name must not match an existing datacenter or cluster. The datacenter is created under the root
 * folder, then scanned, converted and stored while VMwareMutex.Datacenter is held. The field is
 * then replaced with the stored model, so the Datacenter property returns it.
 */
using System;
using System.Text;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
	public class CreateDatacenter : EntityOperation, ICreateDatacenter
	{
		private const int TIMEOUT = 380;
		
		/// <summary>
		/// 作成するデータセンター
		/// </summary>
		private PhysicalGroup datacenter;

		public PhysicalGroup Datacenter
		{
			get { return datacenter; }
		}

		public CreateDatacenter(Manager manager, PhysicalGroup datacenter)
			: base(manager, VMwareOperation.GetTimeout("CreateDatacenter", TIMEOUT))
		{
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			Connection conn = GetConnection(Manager);

			ProgressPercentage = 5;

			Datacenter dc = VMware.Datacenter.FindByName(conn, datacenter.Name);
			if(dc != null)
			{
				string message = string.Format(Resource.DatacenterAlreadyExists, datacenter.Name);
				VMwareOperation.Trace.Log(message);
				throw new OperationException(message);
			}

			// A cluster with the same name also blocks creation; this check logs through the Error
			// log instead of Trace.
			ClusterComputeResource cluster = ClusterComputeResource.FindByName(conn, datacenter.Name, true);
			if(cluster != null)
			{
				string message = string.Format(Resource.ClusterAlreadyExists, datacenter.Name);
				VMwareOperation.Error.Log(message);
				throw new OperationException(message);
			}

			Folder rootFolder = VMware.Datacenter.GetDcRootFolder(conn);

			Datacenter newDc = rootFolder.CreateDatacenter(datacenter.Name);

			ProgressPercentage = 80;

			DateTime baseInfoStart = DateTime.Now;

			lock (VMwareMutex.Datacenter)
			{
				// Lock waiting time is handed to ExtendTimeout right after the lock is acquired.
				ExtendTimeout(baseInfoStart);

				//
				// Entity登録
				//
				newDc.RefreshAll();
				newDc.Scan();

                // Only the description is carried over from the requested group; the rest of the
                // model comes from the scan.
                VMwareDatacenter vmwareDc = VMwareDatacenter.Convert(newDc, false, new HostSystemCollectData());
				vmwareDc.Model.ManagedStatus = ManagedStatus.Preparing;
				vmwareDc.Model.Description = datacenter.Description;

				CmdbUtility.CreateDatacenter(vmwareDc, Manager, NotifyMessage);

				datacenter = vmwareDc.Model;
			}

			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok");
		}
	}
}
