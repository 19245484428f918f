/*
 * Powers on a XenServer virtual machine and then updates the machine's record in the CMDB.
 * WorkerImpl connects and checks that the target is a VM. Unless startWithMove is set, it also
 * resolves a target host and checks that the host is live. If the VM is already Running, only the
 * CMDB status is updated. Otherwise StartVM returns a XenServer task, which is waited on before
 * the Running state is confirmed. When startWithMove is set, GetManager then looks up the manager
 * of the host the VM landed on, so the CMDB entry can be moved there.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Xen;
using CookComputing.XmlRpc;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// 仮想マシンを電源投入します。
	/// </summary>
	public class PowerOn : XenPowerOperation, IPowerOn, IInitialStartupVM
	{
		/// <summary>
		/// Passed to StartVM as its force argument, so a start on a host short of CPU or other
		/// resources fails instead of going ahead.
		/// </summary>
		private const bool force = false;							// 強制稼働起動。false固定。
		/// <summary>
		/// Read from settings in the constructor. When true, no host is chosen up front, and the
		/// CMDB entry is moved to whichever host XenServer picks.
		/// </summary>
		private bool startWithMove;
		private ZenvoNor.Model.Machine vm = null;
		private ZenvoNor.Model.CustomProfile customProfile = null;

		private static readonly string KEY_TIMEOUT = "PowerOnTimeout";
		/// <summary>
		/// Default timeout in seconds. The constructor multiplies it by 1000, so 600 reaches the
		/// base class as 600000.
		/// </summary>
		private static readonly int defaultTimeout = 600;

		/// <summary>
		/// 電源投入を行う仮想マシンを表すオブジェクトを取得します。
		/// </summary>
		public ZenvoNor.Model.Machine VM
			{ get { return vm; } }

		/// <summary>
		/// 電源投入時に適用するカスタムプロファイルを取得します。
		/// </summary>
		public ZenvoNor.Model.CustomProfile CustomProfile
			{ get { return customProfile; } }

		/// <summary>
		/// 新しく<see cref="ZenvoNor.Provider.VM.Xen.PowerOn"/>クラスの
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="manager">操作対象の管理コンポーネントを表すオブジェクト。</param>
		/// <param name="machine">操作対象の仮想マシンを表すオブジェクト。</param>
		public PowerOn(Manager manager, ZenvoNor.Model.Machine machine)
			: this(manager, machine, null)
		{}
		/// <summary>
		/// 新しく<see cref="ZenvoNor.Provider.VM.Xen.PowerOn"/>クラスの
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="manager">操作対象の管理コンポーネントを表すオブジェクト。</param>
		/// <param name="machine">操作対象の仮想マシンを表すオブジェクト。</param>
		/// <param name="customProfile">
		/// 電源投入時に適用するカスタムプロファイルを表すオブジェクト。</param>
		public PowerOn(Manager manager, ZenvoNor.Model.Machine machine, CustomProfile customProfile)
			: base(manager, machine, GetTimeout(KEY_TIMEOUT, defaultTimeout)*1000)
		{
			// 仮想マシンが起動した仮想サーバに移動するかどうかの設定値
			startWithMove = Settings.Default.PowerOnWithMove;
			this.customProfile = customProfile;
			vm = machine;
		}

		/// <summary>
		/// 非同期操作を行うスレッドの実装です。
		/// </summary>
		protected override void WorkerImpl()
		{
			Debug.Log(string.Format(START_LOG, "PowerOn", Machine.Name));

			// 接続
			GetSession();

			// ターゲットの種類確認
			if (!IsVM())
				throw new NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);

			// 仮想マシンのリファレンスを取得
			var vmRef = GetReference<XenAPI.VM>(Machine);
			if (vmRef == null)
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));

			// The host reference stays null when startWithMove is set; StartVM then calls
			// async_start or async_resume, which take no host.
			XenAPI.XenRef<XenAPI.Host> hostRef =
				startWithMove ? null : GetReference<XenAPI.Host>(SelectHost());

			if (!startWithMove && hostRef == null)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
			}

			if (!startWithMove)
			{
				// SelectHost is called a second time here only to log the chosen host's name.
				Debug.Log(string.Format("StartWithMove is [false]. SelectHost:[{0}]", SelectHost().Name));
				// 指定ホストの稼働状態を取得
				if (!GetHostLiveState(hostRef))
				{
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
				}
			}

			var state= GetPowerState(vmRef);
			// An already running VM is not started again. Only its CMDB power status is set to On,
			// and its OS status is left unchanged.
			if (state == XenAPI.vm_power_state.Running)
			{
				Debug.Log("already running.");
				UpdateCmdbMachineStatus(PowerStatus.On);
			}
			else
			{
				// 起動
				WaitFor(StartVM(vmRef, hostRef, false, force));

				// 稼働が確定するまで待機
				CheckPowerState(vmRef, XenAPI.vm_power_state.Running);

				// DBへの投入状態更新処理
				Debug.Log(string.Format("Update Machine:[{0}] after poweron.  PowerStatus:[ON] OS:[OFF]", Machine.Name));

				// Once the VM is running, its record is read again so that resident_on shows the
				// host XenServer actually placed it on.
				if (startWithMove)
				{
					// フェイルオーバで、稼働情報が新しくなる
					var vmRecord = XenApiWrapper.GetRecord<XenAPI.VM>(Session, vmRef, CancelLock);

					// 稼働情報(Host)
					var hostRecord = XenApiWrapper.GetRecord<XenAPI.Host>(Session, vmRecord.resident_on, CancelLock);
					// This branch is reached after the VM has already started, so the exception
					// leaves a running VM whose CMDB entry was not moved.
					if (hostRecord != null)
					{
						// マシンの移動を行う
						CmdbUtility.MoveVM(Machine, GetManager(hostRecord), ManagerType.XENServerManager);
					}
					else
					{
						var msg = string.Format(Resources.XEN_LOG_API_NOT_FOUND, "host");
						Trace.Log(msg);
						throw new OperationException(msg);
					}
				}
				// Records the power as on and the operating system as off until the guest has booted.
				UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Off);
			}

			Debug.Log(string.Format(END_LOG, "PowerOn", Machine.Name));
		}

		/// <summary>
		/// 指定したホストが管理している、管理コンポーネントを表すオブジェクトを
		/// DBから取得します。
		/// </summary>
		/// <param name="host">管理コンポーネントを検索する条件となるホスト</param>
		/// <returns>指定したホストを管理している管理コンポーネントを表すオブジェクト。</returns>
		private ZenvoNor.Model.Manager GetManager(XenAPI.Host host)
		{
			Trace.Log("start.");

			// The transaction is disposed by the using block on both the return path and the
			// exception path.
			using (Transaction work = Cmdb.Default.GetTransaction())
			{
				try
				{
					ZenvoNor.Model.Machine foundMachine = null;
					// Hosts are matched by comparing this UUID with the EXTENDED_HOST_UUID
					// extended parameter stored on each CMDB machine.
					var targetUuid = host.uuid;

					// 物理グループ(Pool)一覧取得
					foreach(var group in work.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>().Enumerate())
					{
						// 収容仮想サーバ(Host)一覧取得
						foreach(var machine in work.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Enumerate(group))
						{
							// hostのUUIDが一致するマシンを取得
							if (machine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID) &&
								(machine.ExtendedParameters[Converter.EXTENDED_HOST_UUID].Equals(targetUuid)))
							{
								foundMachine = machine;
								// The break leaves only the inner loop. The outer loop goes on
								// through the remaining groups, so a match in a later group
								// replaces an earlier one.
								break;
							}
						}
					}

					// 見つからなかった
					if (foundMachine == null)
					{
						var msg = string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, host.name_label);
						Trace.Log(msg);
						throw new OperationException(msg);
					}

					// マシンの管理コンポーネントを取得
					var manager = work.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>()
						.Find(foundMachine);
					if (manager == null)
					{
						var msg = string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, foundMachine.Name);
						Trace.Log(msg);
						throw new OperationException(msg);
					}

					// 管理コンポーネントを返す
					return manager;
				}
				catch (Exception e)
				{
					Error.Log("DB error.");
					// Every exception raised in the try, including the not-found
					// OperationExceptions above, reaches the caller wrapped in a
					// CmdbOperationException.
					throw new CmdbOperationException(e);
				}
			}
		}

		/// <summary>
		/// 仮想マシンを起動します。
		/// 非同期処理としてXenServerが管理し処理するTaskを作成し、
		/// このTaskはこのメソッドから返されます。
		/// </summary>
		/// <param name="target">起動する仮想マシンのリファレンス。</param>
		/// <param name="host">稼働させるホストのリファレンス。</param>
		/// <param name="pause">仮想マシンを一時停止状態で起動するかどうかを表す値。
		/// <c>true</c>ならば一時停止状態で起動します。<c>false</c>ならば起動直後に停止せずに起動します。</param>
		/// <param name="force">指定したホストのCPU 等のリソース不足を無視するかどうかを表す値。
		/// <c>true</c>ならば指定したホストのリソース不足を無視して起動を行います。
		/// <c>false</c>ならば指定したホストのリソース不足を無視せずに起動を行います。
		/// 仮想マシンを実行するためのリソースが不足している場合は仮想マシンの起動は失敗します。</param>
		/// <returns>仮想マシンを起動する操作に対して作成されたタスクのリファレンス。</returns>
		private XenAPI.XenRef<XenAPI.Task> StartVM(XenAPI.XenRef<XenAPI.VM> target, XenAPI.XenRef<XenAPI.Host> host, bool pause, bool force)
		{
			Debug.Log("start.");

			XenAPI.XenRef<XenAPI.Task> task = null;
			// The current power state picks the call: Halted leads to start or start_on, Suspended
			// leads to resume or resume_on, and any other state throws.
			XenAPI.vm_power_state powerState = GetPowerState(target);
			try
			{
				if (powerState == XenAPI.vm_power_state.Halted)
				{
					Debug.Log("detect power on type -> start.");
					Debug.Log("semaphore wait -> start.");
					DateTime start = DateTime.Now;
					// Only starts from Halted take the semaphore; resumes do not. The wait sits
					// outside the inner try, so Release in the finally runs only after the
					// semaphore was actually acquired.
					if (!Semaphore.WaitOne(semaphoreTimeout, false))
						throw new System.TimeoutException(Resources.XEN_SEMAPHORE_TIMEOUT);
					try
					{
						Debug.Log("semaphore wait -> end.");
						// Receives the moment the semaphore wait began, so the time spent waiting
						// can be taken into account.
						ExtendTimeout(start);

						//--前方互換性
						// virsh系のコマンドで起動した場合、移動先Hostの指定は無い。エラーとなるのを避ける。
						//--前方互換性
						if (startWithMove)
						{
							CheckOperationEnable(target, XenAPI.vm_operations.start);

							lock (CancelLock)
							{
								Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_start", Machine.Name));
								task = XenAPI.VM.async_start(Session, target, pause, force);
							}
						}
						else
						{
							// 指定ホストの稼働状態を取得
							if (!GetHostLiveState(host))
							{
								throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
							}

							try
							{
								CheckOperationEnable(target, XenAPI.vm_operations.start_on);
								lock (CancelLock)
								{
									Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_start_on", Machine.Name));
									task = XenAPI.VM.async_start_on(Session, target, host, pause, force);
								}
							}
							catch (XmlRpcException e)
							{
								Error.Log(e.Message);
								throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
							}
							catch (System.Net.WebException e)
							{
								Error.Log(e.Message);
								throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
							}
						}

						Debug.Log("wait after start.");
						// WaitAfterPoweron runs before the finally releases the semaphore, so the
						// next queued start begins only after this pause.
						WaitAfterPoweron();

					}
					finally
					{
						// Powerオン操作が終了する寸前でセマフォを解放することで、複数のHostに移送されることを防ぐ。
						Semaphore.Release();
						Debug.Log("semaphore -> releace.");
					}
				}
				else if (powerState == XenAPI.vm_power_state.Suspended)
				{
					Debug.Log("detect power on type -> resume.");

					if (startWithMove)
					{
						CheckOperationEnable(target, XenAPI.vm_operations.resume);
						lock (CancelLock)
						{
							Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_resume", Machine.Name));
							task = XenAPI.VM.async_resume(Session, target, pause, force);
						}
					}
					else
					{
						// 指定ホストの稼働状態を取得
						if (!GetHostLiveState(host))
						{
							throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
						}
						try
						{
							CheckOperationEnable(target, XenAPI.vm_operations.resume_on);
							lock (CancelLock)
							{
								Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_resume_on", Machine.Name));
								task = XenAPI.VM.async_resume_on(Session, target, host, pause, force);
							}
						}
						catch (XmlRpcException e)
						{
							Error.Log(e.Message);
							throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
						}
						catch (System.Net.WebException e)
						{
							Error.Log(e.Message);
							throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
						}
					}
				}
				else
				{
					Error.Log("Cannot detect PowerOn method because power_state is invalid.");
					// The message lists Off and Suspend as the states from which a power-on is
					// possible, next to the state that was actually found.
					throw new OperationException(
						string.Format(Resources.VM_BAD_POWER_STATE, "", "Off, Suspend", Mapper.GetPowerStatus(powerState).ToString()));
				}

			}
			catch
			{
				// If a task was created but a later step threw, for example during
				// WaitAfterPoweron, the task is cancelled. A cancel failure is only logged,
				// DestoryTask still runs, and the original exception is rethrown.
				if (task != null)
				{
					Debug.Log("Exception occured in StartVM after generate task.");
					try
					{
						CancelTask(task);
					}
					catch (Exception ex)
					{
						Error.Log("Task cancel error.");
						Error.Log(ex.Message);
					}
					DestoryTask(Session, task);
				}
				throw;
			}

			Debug.Log("end.");

			// The returned task is passed by WorkerImpl to WaitFor before the Running state is
			// checked.
			return task;
		}
	}
}
