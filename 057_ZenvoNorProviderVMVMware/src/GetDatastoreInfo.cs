/*
 * Collects storage profiles for one host: profiles for each datastore attached to it, and for each
 * free SCSI disk that is available for VMFS and not used as RDM. With rescan enabled, WorkerImpl
 * first waits for pending tasks, rescans all HBAs and VMFS volumes, refreshes the storage system,
 * and updates the CMDB afterwards. Without rescan it only reads the current state and leaves the
 * CMDB alone. Results accumulate in datastoreInfoList, which DatastoreInfo copies into a new array
 * on each read.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>
	/// VMware ESX のデータストア情報取得を行うプロバイダクラスが使用するメソッドを定義する。
	/// </summary>
	public class GetDatastoreInfo : EntityOperation, IGetDatastoreInfo, IScanDatastore
	{
		/// <summary>
		/// ESXサーバを含むサーバ仮想化管理情報
		/// </summary>
		public Manager VMServerManager { get { return this.vmServerManager; } }

		/// <summary>
		/// 作業対象の ESXサーバのサーバ仮想化情報
		/// </summary>
		public Machine VMServerMachine { get { return this.vmServerMachine; } }

		/// <summary>
		/// 取得したデータストアの情報
		/// </summary>
		/// <value>DatastoreInfo 構造体の配列が格納される</value>
		/// <remarks>configurationプロパティはnullのまま</remarks>
		public StorageProfile[] DatastoreInfo { get { return this.datastoreInfoList.ToArray(); } }

		/// <summary>
		/// ESXサーバを含むサーバ仮想化管理情報を格納する変数。
		/// </summary>
		private Manager vmServerManager;

		/// <summary>
		/// 作業対象の ESXサーバのサーバ仮想化情報を格納する変数。
		/// </summary>
		private Machine vmServerMachine;

		/// <summary>
		/// データストア情報の一覧
		/// </summary>
		private List<StorageProfile> datastoreInfoList;

		/// <summary>
		/// 再スキャンを行うかどうかを表す boolean 値
		/// </summary>
		private bool withRescan;

		/// <summary>
		/// 操作の件数
		/// </summary>
		internal static int OperationCount = 0;

		/// <summary>
		/// VMware vCenter Server との接続を格納する値
		/// </summary>
		private Connection conn;

		/// <summary>
		/// 作業対象の HostSystem オブジェクト
		/// </summary>
		private HostSystem targetHost;

		/// <summary>
		/// 作業対象の HostStorageSystem オブジェクト
		/// </summary>
		private HostStorageSystem targetStorageSystem;

		/// <summary>
		/// 作業対象の HostDatastoreSystem オブジェクト
		/// </summary>
		private HostDatastoreSystem targetDatastoreSystem;

		/// <summary>
		/// 作業対象の Datastore オブジェクト
		/// </summary>
		private Datastore[] targetDatastores;

		/// <summary>
		/// 作業対象の ScsiLun オブジェクト
		/// </summary>
		private ScsiLun[] targetScsiLuns;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="manager">操作を行う VMware vCenter Server の管理情報</param>
		/// <param name="vmServerManager">ESXサーバを含むサーバ仮想化管理情報</param>
		/// <param name="vmServerMachine">作業対象の ESXサーバのサーバ仮想化情報</param>
		/// <param name="withRescan">LUNの再スキャンを行うか(true:再スキャンを行う,false:再スキャンを行わない)</param>
		/// <param name="timeoutKey">レジストリアクセス時に取得するタイムアウト値のキー</param>
		public GetDatastoreInfo(Manager manager, Manager vmServerManager, Machine vmServerMachine, bool withRescan, string timeoutKey)
			: base(manager, VMwareOperation.GetTimeout(timeoutKey, 600))
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			// Starts empty, so DatastoreInfo returns an empty array, never null, when WorkerImpl
			// exits early.
			this.datastoreInfoList = new List<StorageProfile>();
			this.withRescan = withRescan;
		}

		/// <summary>
		/// データストアの情報を取得する。
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.VMServerMachine.Name);

			this.conn = GetConnection(base.Manager);
			base.ProgressPercentage = 10;

			this.targetHost = FindHostSystem(this.conn, this.VMServerMachine);
			this.targetDatastoreSystem = this.targetHost.GetHostDatastoreSystem();
			base.ProgressPercentage = 20;

			if (this.withRescan)
			{
				// 処理中の Task が存在する場合はここで終了を待つ。
				WaitFor(new TaskCompletionWatcher(this.targetHost), base.TimeLeft);
				// The storage system is fetched only in rescan mode, so targetStorageSystem stays
				// null otherwise, and the rescan helpers must not be called outside this branch.
				this.targetStorageSystem = this.targetHost.GetHostStorageSystem();

				this.RescanAllHba();
				base.ProgressPercentage = 40;

				this.RescanVmfs();
				base.ProgressPercentage = 60;

				RefreshStorageSystem(this.targetHost, this.targetStorageSystem);
			}

			// Only the Storage and Datastores properties are refreshed, which are the two read
			// next.
			this.targetHost.Refresh(HostSystem.PROP_Storage, HostSystem.PROP_Datastores);
			this.targetDatastores = this.targetHost.GetAssociatedDatastores();
			// A null Storage leaves targetScsiLuns null, which the check below treats like an
			// empty LUN list.
			if (this.targetHost.Storage != null)
			{
				this.targetScsiLuns = this.targetHost.Storage.scsiLun;
			}

			// 引数のホストに関連付けられているデータストア、または、SCSIディスパッチデバイス情報
			// が取得(引数のホストに関連付けられていないデータストアが見つかる)できない場合は、情報を作らない。
			if (this.targetScsiLuns == null || this.targetScsiLuns.Length < 1)
			{
				if (this.withRescan)
				{
					// DBのみ更新するモードで動かすと、DBに残っているLUN情報しか更新しないので下記のメソッドを実行しない
					UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, this.targetHost, true);
				}

				// Returning here leaves datastoreInfoList empty, even if the host has datastores.
				return;
			}

			var pack = new ManagedObjectPack(this.conn);
			// All datastores are batched into one pack so that a single RefreshAll fetches their
			// properties.
			Array.ForEach(this.targetDatastores, pack.Add);
			// ここでの用途は、Capacity と FreeSpace のみだが、RefreshAllである程度容量情報も取得できる。
			// datastore.RefreshDatastoreCapacityInfo() で自分でリフレッシュしてもよい。
			pack.RefreshAll();
			base.ProgressPercentage = 80;

			this.CreateStoreageProfile();

			if (this.withRescan)
			{
				// DBのみ更新するモードで動かすと、DBに残っているLUN情報しか更新しないので下記のメソッドを実行しない
				UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, this.targetHost, true);
			}
			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.VMServerMachine.Name);
		}

		/// <summary>
		/// RescanAllHba() メソッドをコールする
		/// </summary>
		private void RescanAllHba()
		{
			try
			{
				this.targetStorageSystem.RescanAllHba();
			}
			catch (VMwareDotNetTimeoutException)
			{
				WaitForRescanAllHba(this.targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// RescanVmfs() メソッドをコールする
		/// </summary>
		private void RescanVmfs()
		{
			try
			{
				this.targetStorageSystem.RescanVmfs();
			}
			catch (VMwareDotNetTimeoutException)
			{
				WaitForRescanVmfs(this.targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// 情報値を基にデータストアの情報作成する。
		/// </summary>
		private void CreateStoreageProfile()
		{
			ScsiLun[] usedLuns = null;

			// Datastore profiles come first; usedLuns receives the LUNs backing them, so the loop
			// below does not list those disks again.
			this.datastoreInfoList.AddRange(Datastore.CreateStorageProfile(this.targetHost, this.targetDatastores, out usedLuns));

			// Queried once, with null, and reused for every LUN in the loop.
			var availableDisks = this.targetDatastoreSystem.QueryAvailableDisksForVmfs(null);

			foreach (var lun in this.targetScsiLuns)
			{
				// LUNs that are not HostScsiDisk, and disks already backing a datastore, are
				// passed over without logging.
				HostScsiDisk disk = lun as HostScsiDisk;

				if (disk != null && !ScsiLunObject.IsContains(disk, usedLuns))
				{
					// 未使用のLUNから、VMFSデータストアのみを作成に含める
					if (!ScsiLunObject.IsContains(disk, availableDisks))
					{
						VMwareOperation.Trace.Log("already used : " + lun.canonicalName);
						continue;
					}

					var vmwareLun = VMwareLun.Convert(disk, true);
					var partitions = DbUtil.GetPartitions(this.VMServerMachine, new string[] { vmwareLun.Model.Name });
					// A disk whose recorded partitions include an RDM disk type is skipped as
					// well.
					var rdmPartition = partitions.Find(diskPartition => DbUtil.IsRdmDiskType(diskPartition));
					if (rdmPartition != null)
					{
						VMwareOperation.Trace.Log("rdm used : " + lun.canonicalName);
						continue;
					}

					// Example: with three disks, one backing a datastore, one absent from the
					// available list and one free, the list ends with the datastore's profiles
					// plus the profiles for the single free disk.
					this.datastoreInfoList.AddRange(ScsiLunObject.CreateStorageProfile(this.targetHost, disk));
				}
			}
		}
	}
}
