/*
 * Detaches the LUN behind a deleted datastore from one host. WorkerImpl refreshes the host's
 * configuration and storage, and skips everything when the vCenter or host product is below the
 * supported level. Otherwise it finds exactly one SCSI disk by the volume's unique ID. Only if
 * that disk's first operational state is "ok" does it wait for pending tasks, detach the LUN and
 * delete its LUN state. The CMDB is updated afterwards whether or not the detach ran, unless the
 * version check returned early.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;

	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>
	/// データストアを削除時の LUN 切り離しオブジェクトをアクセスするクラス。
	/// </summary>
	public class DetachDatastore : EntityOperation, IDetachDatastore
	{
		/// <summary>
		/// ESXサーバを含むサーバ仮想化管理情報
		/// </summary>
		public Manager VMServerManager { get; private set; }

		/// <summary>
		/// 作業対象の ESXサーバのサーバ仮想化情報
		/// </summary>
		public Machine VMServerMachine { get; private set; }

		/// <summary>
		/// データストアの情報
		/// </summary>
		public DiskVolume Disk { get; private set; }

		/// <summary>
		/// データストア削除時に必要なパラメータ情報を文字列化したもの
		/// </summary>
		private string paramString;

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
		private HostStorageSystem storageSystem; 

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="manager">操作を行う VMware vCenter Server の管理情報</param>
		/// <param name="vmServerManager">ESXサーバを含むサーバ仮想化管理情報</param>
		/// <param name="vmServerMachine">作業対象の ESXサーバのサーバ仮想化情報</param>
		/// <param name="disk">データストアの情報</param>
		public DetachDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskVolume disk)
			: base(manager, VMwareOperation.GetTimeout("DetachDatastore", 600))
		{
			this.VMServerManager = vmServerManager;
			this.VMServerMachine = vmServerMachine;
			this.Disk = disk;
			this.paramString = this.VMServerMachine.Name + "  --> " + this.Disk.Name;
		}

		/// <summary>
		/// LUN 切り離しを行う。
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.paramString);

			this.conn = GetConnection(base.Manager);
			base.ProgressPercentage = 10;

			// The refresh calls that follow matter for the version check, which reads
			// targetHost.Config.product.
			this.targetHost = FindHostSystem(conn, this.VMServerMachine);
			// 直前の操作の影響で HostSystem.Configuration プロパティが更新されていない場合があるので、更新する。
			this.targetHost.RefreshConfig();
			// データストア作成・削除でも再設定が行われていない場合があるので、更新する。
			this.targetHost.RefreshStorage();

			// ESX5.1より前のバージョンは、LUN情報が得られないため、切り離し処理をスキップする。
			if (this.conn.ValidateManagerVersion51Under(conn.ServiceContent.about) || this.conn.ValidateManagerVersion51Under(targetHost.Config.product))
			{
				this.Logger.Info("VC or ESX version is under 5.1 .");
				// This early return also skips the CMDB update and leaves progress at 10.
				return;
			}

			// A blank or whitespace-only ID fails before any disk lookup.
			if (String.IsNullOrWhiteSpace(this.Disk.UniqueId))
			{
				throw new OperationException(String.Format(Resource.NotFoundLun, StringExtension.OrEmpty(this.Disk.UniqueId)));
			}
			var lunList = targetHost.FindHostScsiDisksByIea64(this.Disk.UniqueId);
			// Zero or several disks with that ID both fail, so the detach never acts on an
			// ambiguous match.
			if (lunList.Length != 1)
			{
				throw new OperationException(String.Format(Resource.NotFoundLun, this.Disk.UniqueId));
			}
			var lun = lunList[0];

			base.ProgressPercentage = 30;

			this.Logger.Trace1(String.Format("Disk Unique ID {0}", this.Disk.UniqueId));

			// Only the first operationalState entry is checked, case-insensitively, against "ok";
			// an empty array or any other state takes the skip branch.
			if (lun.operationalState.Length > 0 && String.Equals(lun.operationalState[0], "ok", StringComparison.CurrentCultureIgnoreCase))
			{
				// 処理中の Task が存在する場合はここで終了を待つ。
				WaitForTaskCompletion(targetHost, base.TimeLeft);

				// 最新の情報に更新
				this.storageSystem = targetHost.GetHostStorageSystem();

				// The LUN is detached by uuid first, then its state is deleted by canonical name;
				// both calls use the storage system fetched just after the task wait.
				this.DetachScsiLun(lun);
				this.DeleteScsiLunState(lun);
			}
			else
			{
				// The skip is only logged; the CMDB update below still runs.
				this.Logger.Info(Resource.SkipDetachDiskVolume, this.Disk.Name);
			}

			base.ProgressPercentage = 80;
			UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, targetHost, false);
			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.paramString);
		}

		/// <summary>
		/// LUN 切り離しメソッド（試験版では DetachScsiLun() であったが、安定版でメソッドが変わった）
		/// </summary>
		/// <param name="lun">ScsiLuns 情報</param>
		private void DetachScsiLun(ScsiLun lun)
		{
			try
			{
				this.storageSystem.DetachScsiLun(lun.uuid);
			}
			catch (VMwareDotNetTimeoutException)
			{
				// A timeout hands over to WaitForDetachScsiLun; other exceptions are rethrown.
				WaitForDetachScsiLun(targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// LUN スキャン削除メソッド（安定版で追加）
		/// </summary>
		/// <param name="lun">ScsiLuns 情報</param>
		private void DeleteScsiLunState(ScsiLun lun)
		{
			try
			{
				this.storageSystem.DeleteScsiLunState(lun.canonicalName);
			}
			catch (VMwareDotNetTimeoutException)
			{
				// Same timeout handling, through WaitForDeleteScsiLunState.
				WaitForDeleteScsiLunState(targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}
	}
}
