/*
 * Powers off a Xen guest VM or a Xen host (VMServer) as an asynchronous provider operation, then
 * writes the resulting power and OS states to the CMDB. WorkerImpl opens a session and branches on
 * IsVM to either ShutdownVM or ShutdownHost. The guest path tries clean_shutdown first and falls
 * back to hard_shutdown. The host path disables the host and stops its running guests in bulk
 * through GuestVMShutdown, WaitForTasksFinished and CheckStatusAndUpdateVMs, re-enabling the host
 * if that fails, before shutting the host down. Both paths change the inherited Timeout value,
 * which later waits then use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CookComputing.XmlRpc;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    using VM = XenAPI.VM;

    /// <summary>
    /// 仮想マシンを電源オフにするクラスです。
    /// </summary>
    public class Shutdown : XenPowerOperation, IShutdown
    {
        #region メンバ変数の定義

        /// <summary>
        /// Provider setting name and fallback, in seconds, for the guest shutdown timeout. The
        /// constructor converts the value to milliseconds, so the default 600 becomes 600000.
        /// </summary>
        private static readonly string KEY_VM_TIMEOUT = "ShutdownTimeout";
        private static readonly int defaultVmTimeout = 600;

        // VMServerのシャットダウンにかかるタイムアウト時間[s]を指定するプロバイダ設定項目名
        private static readonly string KEY_VMS_TIMEOUT = "VMServerShutdownTimeout";

        // VMServer上のActiveVMsのシャットダウンにかかる1VMあたりの時間[s]を指定するプロバイダ設定項目名
        private static readonly string KEY_VMS_VM_SHUTDOWN_WAIT_TIME = "VMServerVMShutdownWaitTime";
        /// <summary>
        /// Fallback, in seconds, for KEY_VMS_TIMEOUT. ShutdownHost turns it into 900000 ms when the
        /// setting gives no other value.
        /// </summary>
        private static readonly int defaultVmsTimeout = 900;

        /// <summary>
        /// When true, ShutdownHost refuses to stop a host whose OS is on while any guest on it is
        /// Running. The two-argument constructor passes false.
        /// </summary>
        private bool isSafe;

        #endregion

        #region コンストラクタの定義

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="manager">電源オフする対象の仮想マシンサーバ</param>
        /// <param name="machine">電源オフする対象の仮想マシン</param>
        public Shutdown(Manager manager, Machine machine)
            : this(manager, machine, false)
        {
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="manager">電源オフする対象の仮想マシンサーバ</param>
        /// <param name="machine">電源オフする対象の仮想マシン</param>
        /// <param name="isSafe">Shutdown時のActiveVMチェックを行うか否か</param>
        public Shutdown(Manager manager, Machine machine, bool isSafe)
            : base(manager, machine, XenOperation.GetTimeout(KEY_VM_TIMEOUT, defaultVmTimeout) * 1000)
        {
            // The base timeout always comes from the guest setting, even when the target is a
            // host. ShutdownHost overwrites it with the host setting before any host wait runs.
            this.isSafe = isSafe;
        }

        #endregion

        #region Workerメソッド

        /// <summary>
        /// 非同期で行われる本来の処理です。
        /// </summary>
        /// <exception cref="ZenvoNor.Provider.OperationException">
        /// 電源オフ操作に失敗した場合にスローされます。
        /// </exception>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log(string.Format(START_LOG, "Shutdown", Machine.Name));

            // A session failure on the pool master is reported as TargetNotRespondingException.
            // For any other machine the original exception propagates unchanged.
            try
            {
                GetSession();
            }
            catch (Exception)
            {
                if (DaoUtility.IsMaster(Machine))
                {
                    XenOperation.Debug.Log("Master is down.");
                    throw new TargetNotRespondingException(String.Format(Resources.VMS_IS_NOTRESPONDING, Machine.Name));
                }
                else
                {
                    throw;
                }
            }

            // Only the guest path writes the CMDB here. The host path records host, guest and
            // manager states inside ShutdownHost.
            if (IsVM())
            {
                ShutdownVM();

                XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after ShutdownVM.  " +
                    "PowerStatus:[Off] OS:[Off].", Machine.Name));
                UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);
            }
            else
            {
                ShutdownHost();
            }

            XenOperation.Debug.Log(string.Format(END_LOG, "Shutdown", Machine.Name));
        }

        /// <summary>
        /// GuestVMをシャットダウンします。
        /// </summary>
        private void ShutdownVM()
        {
            XenOperation.Debug.Log("start.");

            // A null reference means Xen has no VM for this Machine, so the shutdown cannot
            // proceed.
            XenRef<VM> vmReference = GetReference<VM>(Machine);
            if (vmReference == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
            }

            VM vm = XenApiWrapper.GetRecord(Session, vmReference, CancelLock);
            // A halted VM has no resident host. In that case the host chosen by SelectHost is
            // used, so that the liveness check below still has a host to test.
            XenRef<Host> hostReference =
                XenApiUtility.IsNotEmptyReference(vm.resident_on) ? vm.resident_on : GetReference<Host>(SelectHost());

            // If the host is not live, the operation stops before any power state is read or
            // changed.
            if (!GetHostLiveState(hostReference))
            {
                throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
            }

            #region パワーステータスの確認

            // Suspended VMs are rejected by CheckInvalidPowerStatus. Halted VMs pass through to
            // the no-op branch below.
            vm_power_state powerState = GetPowerState(vmReference);

            // サスペンド中の場合はPowerOffを許可しない
            CheckInvalidPowerStatus(powerState,
                    XenAPI.vm_power_state.Suspended, true);

            #endregion

            #region シャットダウンの実施

            XenRef<Task> task = null;
            // An already halted VM gets no API call and no CheckPowerState check, but the caller
            // still records it as Off.
            if (powerState == vm_power_state.Halted)
            {
                XenOperation.Debug.Log("already halted.");
            }
            else
            {
                CheckOperationEnable(vmReference, vm_operations.clean_shutdown);
                try
                {
                    // Creating the task under CancelLock serialises it with any other code that
                    // holds the same lock while it uses the task.
                    lock (CancelLock)
                    {
                        XenOperation.Debug.Log(
                            string.Format(EXECUTE_XENAPI_LOG, "async_clean_shutdown", Machine.Name));
                        task = VM.async_clean_shutdown(Session, vmReference);
                    }
                    ProgressPercentage = 20;

                    // Connection-level errors from this block end the operation without any
                    // hard_shutdown attempt. Every other exception falls back to hard_shutdown.
                    WaitFor(task);
                }
                catch (XmlRpcException ex)
                {
                    XenOperation.Error.Log(ex.Message);
                    throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, ex);
                }
                catch (System.Net.WebException ex)
                {
                    XenOperation.Error.Log(ex.Message);
                    throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, ex);
                }
                catch (ThreadAbortException ex)
                {
                    XenOperation.Error.Log(ex.Message);
                    throw;
                }
                catch (Exception ex)
                {
                    XenOperation.Debug.Log(
                        string.Format("Failed clean shutdown({0}) . Call hard shutdown ", ex.Message));

                    // For example, with the setting at 600 s and Timeout still 600000 ms, Timeout
                    // becomes 1200000 ms, which gives hard_shutdown its own full budget.
                    if (ex is TimeoutException)
                    {
                        // clean_shutdownでタイムアウトしているので、その分を超過時間に加算
                        Timeout += XenOperation.GetTimeout(KEY_VM_TIMEOUT, defaultVmTimeout) * 1000;
                    }

                    // clean_shutdown失敗時の処理
                    try
                    {
                        // If hard_shutdown is not allowed, or fails other than on the connection,
                        // that exception propagates as raised.
                        CheckOperationEnable(vmReference, vm_operations.hard_shutdown);
                        lock (CancelLock)
                        {
                            XenOperation.Debug.Log(
                                string.Format(EXECUTE_XENAPI_LOG, "async_hard_shutdown", Machine.Name));
                            task = VM.async_hard_shutdown(Session, vmReference);
                        }
                        ProgressPercentage = 20;
                        WaitFor(task);
                    }
                    catch (XmlRpcException secondEx)
                    {
                        XenOperation.Error.Log(secondEx.Message);
                        throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, secondEx);
                    }
                    catch (System.Net.WebException secondEx)
                    {
                        XenOperation.Error.Log(secondEx.Message);
                        throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, secondEx);
                    }
                }

                // Confirms the VM reached Halted, whichever of the two shutdown calls ran.
                CheckPowerState(vmReference, vm_power_state.Halted);
            }

            #endregion

            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// VMServerをシャットダウンします。
        /// </summary>
        private void ShutdownHost()
        {
            // ActiveGuestVMが存在した場合、タイムアウトに1VMあたりのスリープ時間分を加算するため、
            // このタイミングで上書きする。
            Timeout = XenOperation.GetTimeout(KEY_VMS_TIMEOUT, defaultVmsTimeout) * 1000;

            // Timeout has already been replaced above. Any guest time added later by ExtendTimeout
            // builds on the host value, not the guest one.
            XenOperation.Debug.Log("start.");

            XenRef<Host> targetReference = GetReference<Host>(Machine);
            if (targetReference == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, Machine.Name));
            }

            // If the host is not live, the operation stops before the guest list is read or any
            // host call is made.
            if (!GetHostLiveState(targetReference))
            {
                throw new TargetNotRespondingException(String.Format(Resources.VMS_IS_NOTRESPONDING, Machine.Name));
            }

            // Host上に存在する仮想マシン一覧を取得する。
            List<Machine> residentOnList = new List<Machine>();
            // If no Manager is found, the list stays empty, so the guest CMDB updates and the
            // rollback marking below do nothing.
            Manager targetManager = GetManager(Machine);
            if (targetManager != null)
            {
                residentOnList = GetMachines(targetManager);
            }

            // この時点でオペレーションステータス チェック
            OperatingSystemStatus hostOSStatus = GetOperatingSystemStatus(targetReference);

            // Only a running host OS is shut down. Otherwise the guests are refreshed and the host
            // is reported as not responding.
            if (hostOSStatus == OperatingSystemStatus.On)
            {
                // ActiveGuestVM Check
                if (isSafe)
                {
                    XenOperation.Debug.Log("Safe is true. Excuting SafeShutdown.");
                    // The safe check reads a fresh host record and throws on the first Running
                    // guest. This happens before the host is disabled, so nothing has been changed
                    // yet.
                    foreach (VM vmObj in XenApiFactory.GetInstance(Session).VM.GetApiListOnlyGuest(Host.get_record(Session, targetReference)))
                    {
                        // ライフサイクルが稼働中かチェック
                        if (vmObj.power_state == vm_power_state.Running)
                        {
                            XenOperation.Error.Log(String.Format("SafeShutDown failed VM:{0} PowerStatus:{1}",
                                String.IsNullOrEmpty(vmObj.name_label) ? "" : vmObj.name_label, vmObj.power_state.ToString()));
                            throw new InvalidStateException(string.Format(Resources.XEN_LOG_ACTIVE_VM_EXISTS, Machine.Name));
                        }
                    }
                }
                // ActiveVMが存在しない場合は電源管理処理へ移行
                ShutdownHostProcess(targetReference, residentOnList);
            }
            else
            {
                XenOperation.Debug.Log(String.Format("Host OS Status is already Off."));
                // Guest statuses are refreshed first, because the exception thrown next ends the
                // method before the usual guest update loop.
                UpdateVMPowerStatus(residentOnList);

                throw new TargetNotRespondingException(String.Format(Resources.VMS_IS_NOTRESPONDING, Machine.Name));
            }

            XenOperation.Debug.Log("Update GuestVM on ShutdownHost.  PowerStatus:[Off] OS:[Off]");
            // Writes the in-memory statuses that ShutdownHostProcess set on each guest Machine, so
            // this must run after that method returns.
            foreach (Machine notRespondingMachine in residentOnList)
            {
                UpdateCmdbMachineStatus(notRespondingMachine, notRespondingMachine.PowerStatus, notRespondingMachine.OperatingSystemStatus, true);
            }

            XenOperation.Debug.Log(string.Format("Update Manager:[{0}]. ConnectionStatus:[NotResponding]", DaoUtility.GetHostName(targetManager)));
            // The manager is written only when its status differs, which avoids a redundant
            // update.
            if (targetManager != null && targetManager.ConnectionStatus != ConnectionStatus.NotResponding)
            {
                DaoUtility.UpdateManagerConnectionStatus(targetManager, ConnectionStatus.NotResponding, true);
            }

            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// シャットダウン処理を実行する。
        /// </summary>
        /// <param name="target">処理対象(VMServer)</param>
        /// <param name="residentOn">処理対象上のGuestVM</param>
        private void ShutdownHostProcess(XenRef<Host> target, ICollection<Machine> residentOn)
        {
            #region 1.対象ホストの無効化

            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_disable", Machine.Name));
            // The host is disabled and the wait completes before any guest is stopped.
            WaitFor(Host.async_disable(Session, target));

            #endregion

            #region 2.ゲストOSのシャットダウン

            try
            {
                // The start time is captured before the guest shutdown, which may take several
                // minutes, and is passed to ExtendTimeout afterwards.
                DateTime before = DateTime.Now;
                GuestVMShutdown(target);
                ExtendTimeout(before);
            }
            catch (Exception)
            {
                // 無効化の取消
                XenOperation.Error.Log(string.Format("Failed ShutdownHostProcess. Start roll back. (Change VMServer enable.)", Machine.Name));
                XenOperation.Error.Log(string.Format(EXECUTE_XENAPI_LOG, "async_enable", Machine.Name));
                // A failed re-enable is only logged. The original guest shutdown exception is
                // rethrown in either case, so the caller sees the real cause.
                try
                {
                    WaitFor(Host.async_enable(Session, target));
                }
                catch (Exception)
                {
                    XenOperation.Error.Log(string.Format("Failed roll back. -> VMServer:[{0}]", Machine.Name));
                }

                throw;
            }

            #endregion

            #region 3.対象ホストのシャットダウン

            // The pool master is shut down with a synchronous call and no wait for it to go
            // offline, so its OS state is recorded as Unknown rather than Off.
            if (IsPoolMaster(Machine))
            {
                // シャットダウンが完了するまで待たない
                try
                {
                    XenOperation.Debug.Log(string.Format("Target is PoolMaster. execute XenAPI:{0} -> Target:[{1}]",
                        "shutdown", Machine.Name));
                    Host.shutdown(Session, target);
                    ProgressPercentage = 20;
                }
                catch (XenAPI.Failure ex)
                {
                    // A XenAPI failure is turned into an OperationException that carries the
                    // formatted XenAPI message.
                    string message = XenApiUtilities.CreateErrorMessage(ex);
                    XenOperation.Error.Log(message);
                    throw new OperationException(message, ex);
                }
                XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after shutdown.  " +
                        "PowerStatus:[On] OS:[Unknown]", Machine.Name));
                UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Unknown);
            }
            else
            {
                // Ackした後、オフラインになるまで待つ
                XenOperation.Debug.Log(string.Format("Target is not PoolMaster. execute XenAPI:{0} -> Target:[{1}]",
                    "async_shutdown", Machine.Name));
                // A non-master host is waited on twice: first for the shutdown task, then for its
                // metrics to report not live. Only after both is its OS recorded as Off.
                WaitFor(Host.async_shutdown(Session, target));
                ProgressPercentage = 20;

                WaitForHostLiveStatus(Host.get_metrics(Session, target), false);

                XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after async_shutdown.  " +
                        "PowerStatus:[On] OS:[Off]", Machine.Name));
                UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Off);
            }

            #endregion

            // Host上のGuestVMを更新する以外に、例外は発生する可能性がなくなった時点でMachineリストを更新する
            // 但し、Poweredonの場合は除く
            foreach (Machine onHostMachine in residentOn)
            {
                // Guests marked PoweredOn are left as they are. The others are set to Off only in
                // memory, and ShutdownHost later writes these values to the CMDB.
                if (onHostMachine.PowerStatus != PowerStatus.PoweredOn)
                {
                    onHostMachine.PowerStatus = PowerStatus.Off;
                    onHostMachine.OperatingSystemStatus = OperatingSystemStatus.Off;
                }
            }

            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// GuestVMをシャットダウンします。
        /// ActiveGuestVMの場合はhard_shutdownする。
        /// </summary>
        /// <param name="targetReference">対象ホスト</param>
        private void GuestVMShutdown(XenRef<Host> targetReference)
        {
            // GetFactory must run before Factory is used. CheckStatusAndUpdateVMs also relies on
            // the Factory set up here.
            GetFactory();
            Host targetHost = Factory.Host.GetApi(targetReference);
            if (targetHost == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, Machine.Name));
            }

            // The list holds every guest on the host whatever its state. Halted and suspended
            // guests are dropped later by CheckStatusAndUpdateVMs.
            List<VM> guestVMList = Factory.VM.GetApiListOnlyGuest(targetHost);
            if (guestVMList.Count == 0)
            {
                return;
            }

            List<XenRef<Task>> xenTaskList = new List<XenRef<Task>>();

            // Wait for ActiveVMs
            XenOperation.Debug.Log(string.Format("Active VMs exist on Host:[{0}].", Machine.Name));
            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "clean_shutdown", "Active VMs on Host"));
            foreach (VM activeVM in guestVMList)
            {
                // If a clean_shutdown cannot be submitted, the error is ignored and no task is
                // added. The VM stays in guestVMList and is hard-stopped in the second round.
                if (activeVM.power_state == vm_power_state.Running)
                {
                    XenRef<VM> activeRef = new XenRef<VM>(activeVM.opaque_ref);
                    try
                    {
                        xenTaskList.Add(VM.async_clean_shutdown(Session, activeRef));
                    }
                    catch (XenAPI.Failure)
                    {
                        // do nothing
                    }
                }
            }

            // The wait scales with the number of submitted tasks. With the default 60 s and 3
            // tasks it is 180 s, and with no tasks it is 0.
            int waitTime = XenOperation.GetTimeout(KEY_VMS_VM_SHUTDOWN_WAIT_TIME, 60) * xenTaskList.Count;
            XenOperation.Debug.Log(string.Format("Wait for the shutdown of active VMs. Time:{0}[sec]", waitTime));
            // Only tasks still unfinished at the deadline come back, and these are the ones
            // cancelled below.
            xenTaskList = WaitForTasksFinished(xenTaskList, waitTime);
            // Halted, suspended and vanished guests are removed, and their CMDB state is written.
            // If none remain, the host can proceed.
            guestVMList = CheckStatusAndUpdateVMs(guestVMList);
            if (guestVMList.Count == 0)
            {
                XenOperation.Debug.Log(string.Format("The shutdown of Active VMs succeeded."));
                return;
            }

            // Cancel clean_shutdown tasks
            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_cancel", "clean_shutdown tasks"));
            // Cancel failures are ignored, because the hard_shutdown round that follows does not
            // depend on cancellation succeeding.
            foreach (XenRef<Task> task in xenTaskList)
            {
                try
                {
                    Task.async_cancel(Session, task);
                }
                catch (XenAPI.Failure)
                {
                    //do nothing
                }
            }

            // force shutdown ActiveVM
            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "hard_shutdown", "Active VMs on Host"));
            // Hard shutdown tasks are appended to the same list, which may still hold the
            // cancelled clean tasks. The fixed 120 s wait covers all of them.
            foreach (VM activeVM in guestVMList)
            {
                if (activeVM.power_state == vm_power_state.Running)
                {
                    XenRef<VM> activeRef = new XenRef<VM>(activeVM.opaque_ref);
                    try
                    {
                        xenTaskList.Add(VM.async_hard_shutdown(Session, activeRef));
                    }
                    catch (XenAPI.Failure)
                    {
                        // do nothing
                    }
                }
            }
            XenOperation.Debug.Log("Wait for the hard_shutdown of active VMs. Time:120[sec]");
            WaitForTasksFinished(xenTaskList, 120);
            guestVMList = CheckStatusAndUpdateVMs(guestVMList);
            // Any guest that is still not halted or suspended makes the operation fail, which
            // triggers the host re-enable in ShutdownHostProcess.
            if (guestVMList.Count != 0)
            {
                throw new OperationException(string.Format(Resources.XEN_FAILED_SHUTDOWN_VM_ON_HOST, Machine.Name));
            }
            XenOperation.Debug.Log(string.Format("The shutdown of Active VMs succeeded."));
        }

        /// <summary>
        /// 指定されたタスク群が完了するまで、Activeになっているタスクを調査して定期的にwaitする。
        /// 途中Task数が減ったら再計算する。
        /// </summary>
        /// <param name="taskList"> XenAPIのTask参照クラスのリスト</param>
        /// <param name="waitTime"> タイムアウト時間（s）</param>
        /// <returns>処理完了したタスク参照のリスト</returns>
        private List<XenRef<Task>> WaitForTasksFinished(List<XenRef<Task>> taskList, int waitTime)
        {
            // The deadline is computed once, so removing tasks from the list does not extend the
            // total wait.
            DateTime timeouttime = DateTime.Now + new TimeSpan(0,0,waitTime);
            while (taskList.Count > 0)
            {
                // The loop walks a copy of the list, because tasks are removed from the original
                // while it runs.
                XenRef<Task>[] targetList = taskList.ToArray();
                foreach (XenRef<Task> targetTask in targetList)
                {
                    Task task = null;
                    try
                    {
                        // A task whose record cannot be read is dropped, as though it had
                        // finished, and is not destroyed.
                        task = Task.get_record(Session, targetTask);
                    }
                    catch (XenAPI.Failure)
                    {
                        taskList.Remove(targetTask);
                        continue;
                    }
                    if (task == null)
                    {
                        taskList.Remove(targetTask);
                        continue;
                    }
                    // Tasks in a final state are removed and destroyed. Pending tasks stay in the
                    // list for the next pass.
                    if (task.status == task_status_type.success ||
                        task.status == task_status_type.failure ||
                        task.status == task_status_type.cancelled)
                    {
                        taskList.Remove(targetTask);
                        try
                        {
                            Task.destroy(Session, targetTask);
                        }
                        catch (XenAPI.Failure)
                        {
                            // do nothing
                        }
                        continue;
                    }
                }
                // The deadline is checked after each full pass, so at least one pass always runs.
                // Passes are spaced 2 s apart.
                if (DateTime.Now > timeouttime)
                {
                    XenOperation.Debug.Log("Timeout WaiForTasks.");
                    break;
                }
                else 
                {
                    // タスク確認処理の実行間隔
                    Thread.Sleep(2000);
                }
            }
            // The list is the caller's own instance, trimmed in place, and still holds only the
            // tasks that were pending at the deadline.
            return taskList;
        }

        /// <summary>
        /// GuestVMsのリストから停止している仮想マシンを省く
        /// </summary>
        /// <param name="guestVMList">GuestVMList</param>
        /// <returns>存在しないVM、停止またはサスペンド状態のVMを除いたリスト</returns>
        private List<VM> CheckStatusAndUpdateVMs(List<VM> guestVMList)
        {
            // The loop walks a copy, because guestVMList is modified in place and the same list is
            // returned.
            VM[] targetList = guestVMList.ToArray();
            foreach (VM target in targetList)
            {
                // Each guest is looked up again by uuid so that its current power state is used
                // instead of the earlier snapshot.
                VM targetVM = Factory.VM.GetApi(target.uuid);
                if (targetVM == null)
                {
                    // VMが存在しない場合
                    guestVMList.Remove(target);
                }
                else if (targetVM.power_state == vm_power_state.Halted || targetVM.power_state == vm_power_state.Suspended)
                {
                    // PowerStatus.Suspendedのときは、MgmtWareには「hard_shutdown」の操作がないのでここで終えとく。
                    // ただし、MgmtWareは、PowerStatus.Suspendedの時点では、仮想マシンに電源オフ禁止にする
                    guestVMList.Remove(target);
                    // Update
                    Machine machine = DaoUtility.GetVirtualMachine(targetVM);
                    // The CMDB is written only when a matching Machine exists. Guests that have
                    // vanished are dropped without any update.
                    if (machine != null)
                    {
                        // The recorded power status comes from the Xen state, so Suspended and
                        // Halted map differently, but the OS is always written as Off.
                        PowerStatus powerStatus = Mapper.GetPowerStatus(targetVM.power_state);
                        UpdateCmdbMachineStatus(machine, powerStatus, OperatingSystemStatus.Off);
                    }
                }
            }

            return guestVMList;
        }

        #endregion
    }
}
