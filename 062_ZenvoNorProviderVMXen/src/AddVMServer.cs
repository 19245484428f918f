/*
 * Adds a XenServer host to the managed pool and registers it in the configuration database.
 * WorkerImpl opens a master session, then a separate unmanaged session to the joining host, which
 * is released and logged out in a finally block. The joining host's uuid is written into
 * VMServerMachine, and PreCheck and Collect both read it, so that step must come first. The host
 * is enabled and told to join the master, and after a configurable pause Collect runs under the
 * Machine and Template locks. Collect finds the host through the master, converts it, registers it
 * and rewrites the stored machine record.
 */
using System;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;
using DcCmdbMachine = ZenvoNor.ConfigurationManagement.Dao.Machine;


namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// 物理サーバリソースマネージャの新規登録を行います。
	/// </summary>
	public class AddVMServer : XenMachineOperation, IAddVMServer
	{
		/// <summary>
		/// Timeout key read in the constructor with a default of 600; the value is multiplied by
		/// 1000 before reaching the base operation, so the default becomes 600000.
		/// </summary>
		private static readonly string KEY_TIMEOUT = "AddVMServerTimeout";
		private const string ADDVMSERVER_WAIT = "AddVMServerWait";
		private const int maxAddVMServerWaitDefault = 30;
		/// <summary>
		/// Replaced in Collect by the model registered in the database, so callers that read the
		/// properties after the run get the registered objects, not the ones passed in.
		/// </summary>
		Manager vmServerManager;
		Machine vmServerMachine;
		PhysicalGroup datacenter;

		/// <summary>
		/// 物理サーバリソースマネージャを取得します。
		/// </summary>
		public Manager VMServerManager { get { return this.vmServerManager; } }

		/// <summary>
		/// 物理サーバリソース情報を取得します。
		/// </summary>
		public Machine VMServerMachine { get { return this.vmServerMachine; } }

		/// <summary>
		/// データセンター情報を取得します。
		/// </summary>
		public PhysicalGroup Datacenter { get { return this.datacenter; } }

		/// <summary>
		/// AddVMServerを初期化します。
		/// </summary>
		/// <param name="manager">管理サーバ</param>
		/// <param name="vmServerManager">物理サーバリソースマネージャ</param>
		/// <param name="vmServerMachine">物理サーバリソース情報</param>
		/// <param name="datacenter">データセンター情報</param>
		public AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
			: base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datacenter = datacenter;
		}

		/// <summary>
		/// マシンの作業内容を定義するプロキシメソッド
		/// </summary>
		protected override void WorkerImpl()
		{ 
            XenOperation.Debug.Log("start.");

			ProgressPercentage = 0;

			// Masterの接続Sessionを取得する
			GetSession();

			// Factory is bound to the master session; PreCheck, CallApiJoin and Collect query the
			// pool through it, while the joining host is queried through joinnerFactory.
			GetFactory();

			ProgressPercentage = 10;
            // 共通前処理/Joinする側のSessionを取得する
            XenAPI.Session unsManagedSession = SessionManager.Instance.CreateUnManagedSession(VMServerManager, false, CancelLock);

            // joinnerFactory wraps the unmanaged session and is released through
            // XenApiFactory.Releace in the finally block below, whatever the join steps do.
            XenApiFactory joinnerFactory = XenApiFactory.GetInstance(unsManagedSession);
			try
			{
				//Join先のXenServerよりAdd対象仮想サーバマシンのUuidを取得する。
				GetJoinXenServerUuid(joinnerFactory);

				//Joinする側のXenServerの事前チェックを行う			
				PreCheck(joinnerFactory);

				ProgressPercentage = 20;
                // Join対象仮想操作
				CallApiEnable(unsManagedSession, joinnerFactory);

				ProgressPercentage = 50;

                // Masterに対してJoin操作発行
				CallApiJoin( unsManagedSession);

				ProgressPercentage = 80;
			}
			finally
			{
                // Failures during release or logout are swallowed, so a cleanup error cannot
                // replace an exception raised by the join steps.
                try
                {
                    XenApiFactory.Releace(unsManagedSession);
                    // Joinしたホストにログアウトを発行
                    unsManagedSession.logout();
                }
                catch
                { 
                    // Nothing todo.
                }
			}

			ProgressPercentage = 90;

			// XenServerでJoin操作を行ってからXenCenterからJoin操作を参照できるようになるまでの時間がかかるので待機する
			WaitAfterCallApiJoinOperation();
			
			// DB更新
			System.DateTime beginTimeout = System.DateTime.Now;

			// The Machine lock is taken before the Template lock and the two are released in
			// reverse order.
			try
			{
				System.Threading.Monitor.Enter(XenMutex.Machine);
				System.Threading.Monitor.Enter(XenMutex.Template);
				// beginTimeout is taken before the lock waits, so the time spent blocked on the
				// two locks is what ExtendTimeout receives.
				ExtendTimeout(beginTimeout);

				XenOperation.Trace.Log("Lock AddVMServer start");
				Collect();
				XenOperation.Trace.Log("Lock AddVMServer end");
			}
			finally
			{
				System.Threading.Monitor.Exit(XenMutex.Template);
				System.Threading.Monitor.Exit(XenMutex.Machine);
			}
			ProgressPercentage = 100;

			XenOperation.Debug.Log("end.");
		}

		/// <summary>
		/// データを回収する
		/// </summary>
		private void Collect()
		{
			// VMServerMachineStructure構造体へ変換するために再度VMServerMachineを取得する
			XenAPI.Host xenapi_host = null;
			// Searches the master's host list for the uuid that GetJoinXenServerUuid recorded;
			// after a successful join the new host should be listed here.
			foreach (XenAPI.Host host in Factory.Host.GetApiList())
			{
				if (host.uuid == VMServerMachine.ExtendedParameters[Converter.EXTENDED_HOST_UUID])
				{
					xenapi_host = host;
					break;
				}
			}
			// No matching host means the join is not visible through the master, and the database
			// is left untouched.
			if (null == xenapi_host)
			{
				throw new OperationException("Internal Error. Update Database failed.");
			}

			VMServerMachineStructure vmServerMachine = XenHostMachine.Convert(Session, xenapi_host);

			//AddVmServerを呼んだ時点ではManagedState.Managingのままだったので、
			//ここでManagedState.Managedにセット
			vmServerMachine.Model.ManagedStatus = ManagedStatus.Managed;

			//先にVMServer(Machine)に設定するManagerを登録した上で、Machine内部のManagerを更新させる
			CmdbUtility.CreateVMServer(vmServerMachine, this.Manager, this.Datacenter, new NotifyMessageDelegate(NotifyMessage));

			// Both fields now point at the registered models; findedMachine replaces
			// vmServerMachine again at the end.
			this.vmServerMachine = vmServerMachine.Model;
			this.vmServerManager = vmServerMachine.VMServerManager.Model;

			//先にManagerを更新しているので、vmServerManagerのみを更新でOK
			Machine findedMachine = DaoUtility.FindById<Machine, DcCmdbMachine>(this.vmServerMachine.Identifier);
			// Every converted extended parameter is added or overwritten on the stored record;
			// keys present only on the stored record are kept.
			foreach (string key in vmServerMachine.Model.ExtendedParameters.Keys) {
                findedMachine.ExtendedParameters[key] = vmServerMachine.Model.ExtendedParameters[key];
			}

			findedMachine.Name = vmServerMachine.Model.Name;
			findedMachine.OperatingSystemStatus = vmServerMachine.Model.OperatingSystemStatus;
			findedMachine.PowerStatus = vmServerMachine.Model.PowerStatus;
			// Bitwise OR adds the VMServer and xenVMServer flags while keeping any type bits
			// already on the record.
			findedMachine.Type |= MachineType.VMServer;		// タイプにVMServerをセット
			findedMachine.Type |= MachineType.xenVMServer;  // タイプにXenVMServerをセット

			CmdbUtility.UpdateMachine(findedMachine);

			this.vmServerMachine = findedMachine; //Mappingによって更新されているので、更新した値を再設定
		}

		/// <summary>
		/// JoinnerHostの事前チェックを行う
		/// </summary>
		private void PreCheck(XenApiFactory joinnerFactory)
		{
			// Rejects a pool that already has 16 or more hosts: a pool of 15 passes and becomes 16
			// after the join, while a pool of 16 is refused.
			if (Factory.Host.GetHostCount() >= 16)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_HOST_HAS_MAX_COUNT_ERROR, 16));
			}

			// Refuses a host whose uuid, read from the joining host, is already a member of the
			// pool.
			if (Factory.Host.HasHost(VMServerMachine.ExtendedParameters[Converter.EXTENDED_HOST_UUID]) == true)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_DUPLICATE, DaoUtility.GetHostName(VMServerManager)));
			}

			XenAPI.Host host = joinnerFactory.Host.GetApi(VMServerMachine);
			// If the joining host cannot be resolved, the running-VM check is skipped and the join
			// goes ahead.
			if (null == host)
			{
				return;
			}

			// Any guest VM, meaning any VM other than the control domain, that is not Halted
			// aborts the join; its name, or an empty string, is logged with its power state.
			foreach (XenAPI.VM vm in joinnerFactory.VM.GetApiListOnlyVM())
			{
				if (vm.is_control_domain == false && vm.power_state != vm_power_state.Halted)
				{
					XenOperation.Error.Log(string.Format("VM:{0} PowerStatus:{1}", string.IsNullOrEmpty(vm.name_label) ? "" : vm.name_label, vm.power_state.ToString()));
					throw new OperationException(Resources.JOINING_HOST_CANNOT_HAVE_RUNNING_OR_SUSPENDED_VMS);
				}
			}
		} 
        /// <summary>
		/// 指定したJoinerの情報からXenServer-APIのPool.Joinを呼ぶ
		/// </summary>
		private void CallApiJoin(XenAPI.Session sendSession)
		{
            XenOperation.Debug.Log("start.");
			string masterAddress = null;

			// An IP address set on the manager takes precedence; otherwise the address is read
			// from the pool master's host record.
			if (Manager.IpAddress != null)
			{
				// 仮想サーバマネージャ作成時にマネージャに[マスタプールのIPaddress]を設定してきているので取得する。
				masterAddress = Manager.IpAddress.ToString();
			}
			else
			{
				// マスターからアドレスを取得しておく
				XenAPI.Host retMaster = Factory.Host.GetMaster();
				masterAddress = retMaster.address;
			}
			if (String.IsNullOrEmpty(masterAddress))
			{
				throw new OperationException("Can not get Master's Address.");
			}

			// The stored password is decoded before it is sent to the join call.
			string password = ZenvoNor.Encoding.Decode(Manager.Password);

            // Pool.join is issued on the joining host's session and points it at the master using
            // the manager's credentials.
            XenAPI.Pool.join(sendSession, masterAddress, Manager.UserId, password);

            XenOperation.Trace.Log("end.");
		}

		/// <summary>
		/// Joinする側の仮想化サーバのEnableをセットする。(仮想化サーバがDisableの時はEnableにし、EnableならEnableをsetする。)
		/// </summary>
		private void CallApiEnable(XenAPI.Session joinnerSession, XenApiFactory joinnerFactory)
		{
            XenOperation.Debug.Log("start.");
			XenRef<XenAPI.Host> reference = joinnerFactory.Host.GetReference(VMServerMachine);
			// An already enabled host returns here without any enable call.
			if (joinnerFactory.Host.GetApi(reference).enabled == true)
			{
				return;
			}
            // 操作対象ホストのEnable化
			XenAPI.Host.enable(joinnerSession, reference.ToString());

            // 再度情報を取得して、Enable化が行われたか確認する。 
			if (joinnerFactory.Host.GetApi(reference).enabled == false)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_HOST_ENABLE_ERROR, DaoUtility.GetHostName(VMServerManager)));
			}
            XenOperation.Trace.Log("end.");
		}

		/// <summary>
		/// JoinnerServerからUuidを取得して、上書きする。
		/// </summary>
		private void GetJoinXenServerUuid(XenApiFactory joinnerFactory)
		{
			// Guards against a missing factory before the host list is read.
			if (joinnerFactory == null)
			{
				throw new OperationException("Internal Error. JoinnerFactory is Invalid.");
			}
			// Only the first host reported by the joining server is used; an empty uuid aborts the
			// run.
			foreach (var host in joinnerFactory.Host.GetApiList())
			{
				if (String.IsNullOrEmpty(host.uuid))
				{
					throw new OperationException("XenServer uuid is Invalid.");
				}
				// Overwrites the uuid on VMServerMachine itself, which PreCheck and Collect read
				// afterwards.
				VMServerMachine.ExtendedParameters[Converter.EXTENDED_HOST_UUID] = host.uuid;
				XenOperation.Trace.Log(string.Format("Join Host Uuid:{0}", host.uuid));
				return;     //先頭のホストの情報さえ取れれば良いのでforeachの途中で抜ける。
			}
			// Hostが無いのは有り得ないはず
			throw new OperationException(string.Format(Resources.XEN_LOG_DUPLICATE, DaoUtility.GetHostName(VMServerManager)));
		}

		/// <summary>
		/// Addjoin操作後の待ち間隔処理を行う。
		/// </summary>
		private void WaitAfterCallApiJoinOperation()
		{
			// Add処理後に、XenCenter上にすぐ反映が行われないのでWait。
			int AddVMServerWait = XenOperation.GetTimeout(ADDVMSERVER_WAIT, maxAddVMServerWaitDefault) * 1000;
			// Blocks the worker thread; with the default of 30 the wait is 30000 ms, that is, 30
			// seconds.
			Thread.Sleep(AddVMServerWait);
			return;
		}
	}
}
