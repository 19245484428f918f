/*
 * Moves a VM to another VM server, capping how many migrations run at once across the process with
 * a static semaphore sized from the registry. WorkerImpl takes a semaphore slot, validates the
 * target in CheckTarget, and then either starts the Migrate thread for a running or suspended VM
 * or moves a powered-off VM directly. It then suspends the operation with a watcher built on
 * MigrateWatcherHelper, which shares the thread and collects its exception. ResumeImpl confirms
 * the VM on the target and records the move in the CMDB. CancelProcessImpl aborts the libvirt job
 * or thread and syncs the CMDB if the VM already arrived.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System;
using System.Threading;

namespace ZenvoNor.Provider.VM.Kvm
{
	/// <summary>
	/// 指定した VM を移動します。
	/// </summary>
	public class MigrateVM : KvmMachineOperation, IMigrateVM
	{
		/// <summary>
		/// 同時マイグレーション数を最大値のキー
		/// </summary>
		private const string KEY_MAX_PARALLEL = "MigrateMaxParallel";

		/// <summary>
		/// 同時マイグレーション数を最大値のデフォルト値。
		/// 
		/// 変更する場合はコードを変更
		/// </summary>
		private const int defaultMaxParallel = 5;

		/// <summary>
		/// タイムアウトのキー
		/// </summary>
		private static readonly string KEY_TIMEOUT = "MigrateTimeout";

		/// <summary>
		/// タイムアウトのデフォルト値
		/// </summary>
		private static readonly int defaultTimeout = 10*60;

		/// <summary>
		/// 同時マイグレーション数を制御するためのセマフォ
		/// </summary>
		private static Semaphore semaphore = null;

		/// <summary>
		/// 同時マイグレーション数の最大値
		/// </summary>
		private static int maxParallel = defaultMaxParallel;

		/// <summary>
		/// セマフォ待機時間のキー
		/// </summary>
		private const string KEY_SEMAPHORE_TIMEOUT = "MigrateSemaphoreTimeout";

		/// <summary>
		/// セマフォ待機時間のデフォルト値
		/// </summary>
		private const int defaultSemaphoreTimeout = 60*60;

		/// <summary>
		/// VMの移動先となるVMサーバ
		/// </summary>
		private Manager vmServerManager;

		/// <summary>
		/// VMの移動先となるVMサーバ
		/// </summary>
		private Machine vmServerMachine;

		/// <summary>
		/// 一時停止中に移動するかどうか
		/// </summary>
		private bool withSuspend;

		/// <summary>
		/// 移動を行うスレッド
		/// </summary>
		private Thread t;

		/// <summary>
		/// ヘルパー
		/// </summary>
		private MigrateWatcherHelper helper;

		/// <summary>
		/// 移動のために一時停止を行います。
		/// </summary>
		internal new void SuspendForMigration()
		{
			// On the powered-off path no thread is created, so the helper is made here with a null
			// thread, and its Check returns true on the first call.
			if (helper == null)
			{
				helper = new MigrateWatcherHelper(Domain, t);
			}
			base.OperationSuspend(new KvmWatcher(helper, Manager, TimeLeft), ResumeProcess);
			// Marks the operation as suspended in state shared with the base class.
			suspended = true;
		}

		#region IMigrateVM メンバ
		/// <summary>
		/// 移動対象となる VM を取得します。
		/// </summary>
		public Machine VM
		{
			get { return machine; }
		}

		/// <summary>
		/// 移動先となる VM サーバが所属するマネージャを取得します。
		/// </summary>
		public Manager VMServerManager
		{
			get { return vmServerManager; }
		}

		/// <summary>
		/// 移動対象となる、VM サーバマシンを取得します。
		/// </summary>
		public Machine VMServerMachine
		{
			get { return vmServerMachine; }
		}

		/// <summary>
		/// 一時停止してから移動するかどうかを取得します。
		/// </summary>
		public bool WithSuspend
		{
			get { return withSuspend; }
		}
		#endregion

		/// <summary>
		/// 静的コンストラクタです。
		/// </summary>
		static MigrateVM()
		{
			try
			{
				// A zero or negative registry value falls back to 5, so the semaphore always has
				// at least one slot.
				maxParallel = KvmOperation.GetRegistryInt(KEY_MAX_PARALLEL, defaultMaxParallel);
				if (maxParallel <= 0)
				{
					maxParallel = defaultMaxParallel;
				}
				semaphore = new Semaphore(maxParallel, maxParallel);
				KvmOperation.Debug.Log("MaxParallel: {0}", maxParallel);
			}
			catch (Exception)
			{
				// Any failure reading the registry still leaves a usable semaphore of 5 slots.
				semaphore = new Semaphore(defaultMaxParallel, defaultMaxParallel);
				maxParallel = defaultMaxParallel;
			}
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="manager">移動対象のVMが所属するマネージャ</param>
		/// <param name="vm">移動対象のVM</param>
		/// <param name="vmServerManager">移動先のVMサーバが所属するマネージャ</param>
		/// <param name="vmServerMachine">移動先のVMサーバ</param>
		/// <param name="withSuspend">一時停止してから移動するかどうか</param>
		public MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
			: base(manager, vm, KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout)*1000)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.withSuspend = withSuspend;
		}

		/// <summary>
		/// 移動処理を行います。
		/// </summary>
		protected override void WorkerImpl()
		{
			// セマフォの取得
			var timeout = KvmOperation.GetTimeout(KEY_SEMAPHORE_TIMEOUT, defaultSemaphoreTimeout);
			// The timeout is in seconds, so the default 3600 gives a 3,600,000 ms wait. Failing to
			// get a slot throws before the try block, so Release is not called for a slot that was
			// never taken.
			if(semaphore.WaitOne(timeout*1000) == false)
			{
				KvmOperation.Debug.Log("Failed to get semaphore. MaxParallel: {0}, Semaphore Timeout: {1}s", maxParallel, timeout);
				throw new TimeoutException(Resources.MSG_SEMAPHORE_TIMEOUT);
			}
			try
			{
				// 移動先を検証で、すでに移動先に存在すれば、なにもしない
				if (CheckTarget())
				{
					// Returning here still runs the finally block, which releases the slot.
					return;
				}
				// 起動中または一時停止中のときは、VM移動を行う別スレッドを開始する
				if (Domain.PowerStatus == PowerStatus.PoweredOn ||
					Domain.PowerStatus == PowerStatus.PowerSuspended)
				{
					// A live migration runs on its own thread, and the helper keeps a reference to
					// that thread so it can tell when it has stopped.
					t = new Thread(Migrate);
					helper = new MigrateWatcherHelper(Domain, t);
					t.Start();
				}
				else
				{
					KvmOperation.Trace.Log("Moving {0} in power off state.", machine.Name);
					Domain.Move(TargetConnection);
				}
				// マイグレーション中は操作中断
				SuspendForMigration();
			}
			finally
			{
				// セマフォの開放
				semaphore.Release();
			}
		}

		/// <summary>
		/// 移動先の検証を行います。
		/// </summary>
		/// <returns>すでに移動済みならTrue。</returns>
		private bool CheckTarget()
		{
			try
			{
				// VMが存在するかを確認する
				SearchVM();
			}
			catch (LibvirtConnectionException e)
			{
				// Both lookup failures are reported as an invalid VM rather than a connection or
				// operation error.
				throw new InvalidVMException(e.Message);
			}
			catch (OperationException e)
			{
				throw new InvalidVMException(e.Message);
			}

			try
			{
				// 移動先の接続作成
				TargetConnection = GetConnection(vmServerManager);
			}
			catch (Exception e)
			{
				// Any failure to connect to the target is rethrown as an OperationException
				// carrying the original message.
				throw new OperationException(e.Message);
			}
			// すでに移動先に存在すれば、処理を行わない
			if (Connection.IsEqualTo(TargetConnection))
			{
				KvmOperation.Debug.Log("VM[{0}] is already on Target[{1}].", machine.Name, TargetConnection.HostName);
				return true;
			}

			// 転送先のDiskがあるか
			foreach (var disk in Domain.DiskList)
			{
				// Disks whose volume is not found on the source connection are skipped; only found
				// volumes need a pool of the same name on the target.
				var vol = Connection.GetVolume(disk.Path);
				if (vol != null)
				{
					var pool = TargetConnection.GetStoragePool(vol.PoolName);
					if (pool == null)
					{
						throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, vol.PoolName, VMServerMachine.Name));
					}
				}
			}
			// 転送先のNICがあるか
			CheckNetwork(Domain.NicList);
			// 転送先のCDがあるか
			foreach (var cd in Domain.CdList)
			{
				var vol = Connection.GetVolume(cd.Path);
				if (vol != null)
				{
					var pool = TargetConnection.GetStoragePool(vol.PoolName);
					if (pool == null)
					{
						throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, vol.PoolName, VMServerMachine.Name));
					}
				}
			}
			KvmOperation.Trace.Log("Migrating [{0}] from [{1}] to [{2}].", machine.Name, Connection.HostName, TargetConnection.HostName);
			return false;
		}

		/// <summary>
		/// 移動処理を行います。
		/// </summary>
		private void Migrate()
		{
			// The migration uses a separate domain handle obtained from the same connection, and
			// that handle is freed in the finally block.
			LibvirtDomain another = null;
			try
			{
				// 起動中または一時停止中の移動
				KvmOperation.Trace.Log("Migrating {0} in power on state. suspend:{1}", machine.Name, withSuspend);
				// 別接続のドメインを作成
				another = Connection.GetVM(VM, RequiredDomainInfo.Standard);
				// 移動処理
				another.Migrate(TargetConnection, withSuspend);
			}
			catch (Exception e)
			{
				// The exception is not rethrown on this thread; it is stored so that the helper's
				// next Check throws it on the watching side.
				helper.SetException(e);
			}
			finally
			{
				if (another != null)
				{
					another.Free();
				}
			}
		}
		
		/// <summary>
		/// 操作の再開を行います。
		/// </summary>
		protected override void ResumeImpl()
		{
			// 移動先にVMがあるかどうか確認する
			try
			{
				// ドメインのハンドルを開放
				Domain.Free();
				// 移動先にドメインが存在するか確認する
				SearchVM(TargetConnection);
				// 移動先でCMDBに更新
				CmdbUtility.MoveVM(VM, VMServerManager, VMServerManager.Type);
			}
			catch (Exception e)
			{
				KvmOperation.Error.Log("VM({0}) {1}", VM.Name, e.Message);
				throw new OperationException(string.Format(Resources.MSG_MIGRATE_FAILURE, VM.Name, VMServerMachine.Name));
			}
			// CpuTune設定の移動 BugDB標番11149
			try
			{
				// Runs only after the VM is found on the target and the CMDB is updated, and it
				// has its own failure message.
				AdjustCpuTune(Domain);
			}
			catch (Exception e)
			{
				KvmOperation.Error.Log("VM({0}) {1}", VM.Name, e.Message);
				// CPU TUNE 設定ができないというエラーメッセージを表示する
				throw new OperationException(string.Format(Resources.MGS_CPUTUNE_CONFIG_FAILURE, VM.Name));
			}
		}
		
		/// <summary>
		/// キャンセル時の処理を行います。
		/// </summary>
		protected override void CancelProcessImpl()
		{
			try
			{
				// Nothing to cancel when no thread was created (powered-off move) or the thread
				// never started.
				if (t == null || t.ThreadState == ThreadState.Unstarted)
				{
					return;
				}
				// ドメインが期待した状態になっていない場合は、舞台の転送を停止する。
				var jobInfo = Domain.GetJobInfo();
				if (t.ThreadState == ThreadState.Running)
				{
					// For an unbounded, bounded or absent job, the job is aborted first. The
					// thread is aborted only when the job abort succeeds, with one retry after 5
					// seconds.
					if (jobInfo.type == VirDomainJobType.VIR_DOMAIN_JOB_UNBOUNDED ||
						jobInfo.type == VirDomainJobType.VIR_DOMAIN_JOB_BOUNDED ||
						jobInfo.type == VirDomainJobType.VIR_DOMAIN_JOB_NONE)
					{
						// 転送を停止する
						KvmOperation.Debug.Log("aborting job {0}", jobInfo.type);
						if (Domain.AbortJob() == false)
						{
							KvmOperation.Error.Log("failed to abort job. Retry");
							// Abort Jobに失敗したら5秒後にリトライする
							Thread.Sleep(5000);
							if (Domain.AbortJob() == false)
							{
								KvmOperation.Error.Log("Failed to abort job.");
							}
						}
						else
						{
							// 転送を行うスレッドを中断する
							KvmOperation.Debug.Log("aborting thread {0}", t.ThreadState);
							t.Abort();
						}
					}
					else
					{
						// 転送を行うスレッドを中断する
						KvmOperation.Debug.Log("aborting thread {0}", t.ThreadState);
						t.Abort();
					}
					
				}
				// After the thread ends, if a VM with this name exists on the target, the
				// migration has completed, so the CMDB is moved to match.
				t.Join();
				if (TargetConnection.ExistsVMName(Domain.Name))
				{
					// すでに移動した場合は、CMDBを移動する
					CmdbUtility.MoveVM(VM, VMServerManager, VMServerManager.Type);
				}
			}
			catch (Exception e)
			{
				// All cancellation errors are logged at debug level and swallowed.
				KvmOperation.Debug.Log("error:{0}", e);
			}
		}
	
		/// <summary>
		/// 操作再開の際に起こった例外に対して処理を行います。
		/// </summary>
		/// <param name="e">発生した例外</param>
		/// <returns>例外</returns>
		protected override Exception ResumeExceptionProcess(Exception e)
		{
			KvmOperation.Trace.Log("Exception : {0} {1}", VM.Name, e);
			if (e is TimeoutException)
			{
				// タイムアウトが原因なら2分間延長する
				ExtendTimeout(120);
			}
			// Cancellation runs after any timeout extension, and the original exception is
			// returned unchanged.
			CancelProcessImpl();
			return e;
		}	
	}
}
