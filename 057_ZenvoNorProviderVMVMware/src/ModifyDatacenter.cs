/*
 * Renames a VMware datacenter or cluster and then records the new name in the CMDB. WorkerImpl
 * loads the stored group by the identifier of the requested one and validates the request. It
 * rejects the rename if a cluster or datacenter already has the new name. It then renames either
 * the cluster or the datacenter found under the old name, waits for the host task, and writes the
 * requested group to the CMDB.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
	public class ModifyDatacenter : EntityOperation, IModifyDatacenter
	{
		private const int TIMEOUT = 380;

		private PhysicalGroup customized;
		/// <summary>
		/// Stays null until WorkerImpl finishes, so Datacenter returns null before the run or after
		/// any exception.
		/// </summary>
		private PhysicalGroup applied;

		#region Property
		public PhysicalGroup Datacenter
		{
			get
			{
				return this.applied;
			}
		}

		#endregion

		#region Constructor
		public ModifyDatacenter(Manager manager, PhysicalGroup customized)
			: base(manager, VMwareOperation.GetTimeout("ModifyDatacenter", TIMEOUT))
		{
			this.customized = customized;
			this.applied = null;
		}
		#endregion

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			Connection conn = GetConnection(this.Manager);

			this.ProgressPercentage = 5;

			PhysicalGroup original = DbUtil.FindById<PhysicalGroup, ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>(this.customized.Identifier);

			this.ProgressPercentage = 20;

			// DataCenterかClusterかを見る
			this.CheckDatacenter();
			// Both checks look up the new name, so renaming "DC1" to "DC2" fails if either a
			// cluster or a datacenter called "DC2" exists. They run before any rename, so a clash
			// changes nothing on the host or in the CMDB.
			this.CheckAlreadyCRExists(conn);
			this.CheckAlreadyDCExists(conn);

			if (IsClusterComputeResource(original))
			{
				RenameClusterComputeResource(conn, original);
			}
			else
			{
				RenameDatacenter(conn, original);
			}

			// Runs only after WaitFor returns, so a thrown exception leaves the CMDB with the old
			// name.
			CmdbUtility.UpdatePhysicalGroup(this.customized);

			this.applied = this.customized;

			this.ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok");
		}

		private void CheckAlreadyDCExists(Connection conn)
		{
			// 同名のデータセンタが既にあったらエラー
			Datacenter existDc = ZenvoNor.Provider.VM.VMware.Datacenter.FindByName(conn, this.customized.Name);
			if (existDc != null)
			{
				string msg = string.Format(
					Resource.DatacenterAlreadyExists, this.customized.Name);
				VMwareOperation.Error.Log(msg);
				throw new OperationException(msg);
			}
		}

		private void RenameDatacenter(Connection conn, PhysicalGroup original)
		{
			// check already exist
			Datacenter dc = ZenvoNor.Provider.VM.VMware.Datacenter.FindByName(conn, original.Name);
			// The lookup uses the stored old name because the new name is not on the host yet.
			if (dc == null)
			{
				string msg = string.Format(Resource.DatacenterNotFound, original.Name);
				VMwareOperation.Trace.Log(msg);
				throw new OperationException(msg);
			}

			this.ProgressLimit = 80;
			Task task2 = dc.Rename(this.customized.Name);
			this.WaitFor(task2);
		}

		private void CheckAlreadyCRExists(Connection conn)
		{
			// 同名のComputeResourceが既にあったらエラー
			ClusterComputeResource existCr = ClusterComputeResource.FindByName(conn, customized.Name, true);
			if (existCr != null)
			{
				string msg = string.Format(
					Resource.ClusterAlreadyExists, customized.Name);
				VMwareOperation.Error.Log(msg);
				throw new OperationException(msg);
			}
		}

		private void RenameClusterComputeResource(Connection conn, PhysicalGroup original)
		{
			// ClusterComputeResourceをUuidで探す		
			ClusterComputeResource cr = FindClusterComputeResource(conn, original);

			this.ProgressLimit = 80;
			Task task = cr.Rename(this.customized.Name);
			this.WaitFor(task);
		}

		/// <summary>
		/// データセンタかを検査
		/// </summary>
		private void CheckDatacenter()
		{
			// The requested group must be of type DATACENTER even when the stored object is
			// renamed as a cluster.
			if (this.customized.Type != PhysicalGroupType.DATACENTER)
			{
				throw new OperationException(Resource.InvalidDatacenter);
			}

			// Trim makes a name of only spaces count as missing.
			if (this.customized.Name == null || this.customized.Name.Trim() == String.Empty)
			{
				throw new OperationException(Resource.DCNameNotPresent);
			}
		}

	}
}
