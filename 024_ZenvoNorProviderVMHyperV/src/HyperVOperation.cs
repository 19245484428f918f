/*
 * Common base for every Hyper-V provider request. Worker runs the subclass's WorkerImpl, logs
 * begin and end, and routes every exception to an error path or a cancel path, each ending in
 * OperationCompleted. Timeout is a millisecond budget that is extended for lock waits,
 * cancellation and error handling. Asynchronous WMI jobs are waited on through the shared job
 * field and a watcher. Static helpers read settings from two registry keys and connect scopes and
 * clusters, recording each connection outcome as the manager's CMDB status. SearchVM follows a VM
 * that has moved to another cluster node, and ResumeProcess continues suspended work.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Runtime.InteropServices;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 個々のオペレーション要求クラスの共通の親
    /// </summary>
    public abstract class HyperVOperation : OperationBase
    {
        /// <summary>
        /// Set by a subclass that leaves work pending; Worker and ResumeProcess then skip
        /// EndOperation, and ResumeProcess clears the flag before resuming.
        /// </summary>
        protected bool suspended;

        static readonly string REGISTRY_PATH_COMMON = "SOFTWARE\\CALTETIX\\PVM\\Provider\\VM";
        static readonly string REGISTRY_PATH = "SOFTWARE\\CALTETIX\\PVM\\Provider\\VM\\HyperV";
        /// <summary>
        /// Settings are looked up in this Hyper-V key first and in the common VM key second (see
        /// GetTimeout and GetRegistryDouble).
        /// </summary>
        internal static RegistryUtility registry = new RegistryUtility(REGISTRY_PATH);
        internal static RegistryUtility regstryCommon = new RegistryUtility(REGISTRY_PATH_COMMON);
        /// <summary>
        /// In seconds; the one-argument constructor multiplies by 1000 because Timeout is kept in
        /// milliseconds.
        /// </summary>
        static int defaultTimeout = 600;

        /// <summary>
        /// Bit masks: IsVM and ClassifyMachines treat a machine as matching only when all bits of
        /// the mask are set in its type.
        /// </summary>
        protected static MachineType HyperVVMType = MachineType.Hyperv_VM;
        protected static MachineType HyperVVMServerType = MachineType.Hyperv_AdminOS;

        /// <summary>
        /// ログ出力
        /// </summary>
        internal static Logger Error { get { return Logger.Error; } }
        internal static Logger Warning { get { return Logger.Warning; } }
        internal static Logger Info { get { return Logger.Info; } }
        internal static Logger Debug { get { return Logger.Debug; } }
        internal static Logger Trace { get { return Logger.Trace; } }
        internal static Logger TraceAll { get { return Logger.TraceAll; } }

        #region Job Management

        protected string ClassName;     //ログ用クラス名

        /// <summary>
        /// Written to the log when ResumeProcess starts.
        /// </summary>
        protected string ResumeInfo;    // Resume用情報

        /// <summary>
        /// Filled by WMI calls that start an asynchronous job (for example ModifyResources through
        /// its out parameter). It is read by WaitForJobCompleted and CancelJob and reset to null
        /// once a wait has finished.
        /// </summary>
        internal HyperVJob job; // 実行中のジョブ

        /// <summary>
        /// ジョブ完了待ち
        /// </summary>
        /// <param name="result">Invoke メソッドの戻り値（JOB_XXX)</param>
        protected void WaitForJobCompleted(uint result)
        {
            // Three outcomes: JOB_SUCCESS returns at once; JOB_RUNNING waits on job for the
            // remaining time and then either clears it or throws its error description; any other
            // code throws OperationException with that code.
            if (result == HyperVWMIBase.JOB_SUCCESS)
            {
                Trace.Log("Success");
            }
            else if (result == HyperVWMIBase.JOB_RUNNING)
            {
                // watcherを生成
                Trace.Log("Running: ({0:x})", Thread.CurrentThread.ManagedThreadId);
                // A running result without a stored job has nothing to wait on.
                if (job == null)
                {
                    throw new OperationException(Resources.MSG_JOB_NULL);
                }
                // With no time left the job is cancelled and TimeoutException is raised without
                // starting a watcher.
                if (this.TimeLeft == 0)
                {
                    CancelProcessImpl();
                    throw new TimeoutException(Resources.MSG_TIMEOUT);
                }
                // After the wait the job is in a final state: completed clears job and returns;
                // anything else throws the job's error description.
                this.OperationWaitByWatcher(new HyperVWatcher(job, Manager, TimeLeft));

                if (job.GetJobState() == HyperVJob.JOB_STATE_COMPLETED)
                {
                    job = null;
                    return;
                }
                else
                {
                    string str = job.GetErrorDescription();
                    Error.Log(str);
                    job = null;
                    throw new OperationException(str);
                }
            }
            else
            {
                string ErrorString = "Initial State: " + result.ToString();
                Trace.Log(ErrorString);
                string str = String.Format(Resources.MSG_MSVM_METHOD_ERROR, result);
                Trace.Log(str);
                throw new OperationException(str);
            }
        }

        /// <summary>
        /// Watcherによる待機
        /// </summary>
        /// <param name="watcher">watcherオブジェクト</param>
        internal void OperationWaitByWatcher(IWatcher watcher)
        {
            // Blocks in OperationWait until the watcher finishes. An abort ends the current
            // thread, and Worker's handler then routes the ThreadAbortException to CancelProcess.
            // On a timeout the budget is extended by RESTTIME (120 s, so 120000 ms) to give
            // cancellation time, the job is cancelled, and the exception is rethrown.
            OperationWait(watcher);
            // 外部から中断されていた場合はException
            if (watcher.Aborted)
            {
                Thread.CurrentThread.Abort();
            }
            if (watcher.Exception != null)
            {
                Trace.Log("watcher.Exception : " + watcher.Exception);
                if (watcher.Exception is TimeoutException)
                {
                    ExtendTimeout(RESTTIME);
                    CancelProcessImpl();
                }
                throw watcher.Exception;
            }
        }

        #endregion

        #region 要求ごとのExceptionProcessを呼び出す共通実装

        HyperVScope scope;
        /// <summary>
        /// The getter only logs a null scope and still returns null, so callers must check it
        /// themselves.
        /// </summary>
        internal HyperVScope Scope
        {
            get
            {
                if (scope == null)
                {
                    Debug.Log("Null Scope is returned");
                }
                return scope;
            }
            set
            {
                scope = value;
            }
        }


        HyperVScope targetScope;
        internal HyperVScope TargetScope
        {
            get
            {
                return targetScope;
            }
            set
            {
                targetScope = value;
            }
        }

        protected bool ShowVMInfo = true;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">処理対象マネージャー</param>
        /// <param name="cancelSupported">処理の取り消しをサポートする場合はtrue、しない場合はfalseを指定する。</param>
        protected HyperVOperation(Manager manager, int timeout, bool cancelSupported)
            : base(manager, cancelSupported)
        {
            // The timeout is used as given, in milliseconds.
            Timeout = timeout;
            ClassName = this.GetType().Name;
        }

        /// <summary>
        ///コンストラクタ
        /// </summary>
        /// <param name="manager">処理対象マネージャー</param>
        protected HyperVOperation(Manager manager, int timeout)
            : base(manager, true)
        {
            // Always passes true for cancel support, whatever the caller needs.
            Timeout = timeout;
            ClassName = this.GetType().Name;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">処理対象マネージャー</param>
        protected HyperVOperation(Manager manager)
            : base(manager, true)
        {
            Timeout = defaultTimeout * 1000;
            ClassName = this.GetType().Name;
        }

        /// <summary>
        /// Timeout値の延長による残り時間の延長
        /// </summary>
        /// <param name="seconds">延長する秒数</param>
        protected void ExtendTimeout(int seconds)
        {
            // Converts seconds to the millisecond budget; ExtendTimeout(120) adds 120000 ms.
            Timeout += seconds * 1000;
        }

        DateTime LockStartTime;
        /// <summary>
        /// PreLock and PostLock bracket a lock wait; PostLock adds the measured wait to Timeout so
        /// time spent waiting for the lock does not use up the operation's budget.
        /// </summary>
        protected void PreLock()
        {
            LockStartTime = DateTime.Now;
        }
        protected void PostLock()
        {
            // Ticks are 100 ns, so the 100000000 threshold below is 10 seconds; a 12.5 s wait is
            // logged and adds 12500 ms to Timeout.
            TimeSpan ExLockTime = DateTime.Now - LockStartTime;

            //10秒以下はログに出さない
            if (ExLockTime.Ticks > 100000000) Trace.Log("Lock Wait Time: {0}", ExLockTime.TotalSeconds);

            Timeout += (int)(ExLockTime.TotalSeconds * 1000);
        }

        /// <summary>
        /// 通常実行メソッド
        /// </summary>
        protected sealed override void Worker()
        {
            // Sealed so that subclasses supply WorkerImpl instead. Every exception from WorkerImpl
            // is handled by ExceptionProcess rather than thrown to the caller, and EndOperation is
            // logged only when the work was not suspended.
            try
            {
                Info.BeginOperation(ClassName, "WorkerImpl", Timeout);
                WorkerImpl();
                if (!suspended)
                {
                    Info.EndOperation(ClassName, "WorkerImpl");
                }
            }

            catch (Exception e) { ExceptionProcess(e); }
        }

        protected abstract void WorkerImpl();

        /// <summary>
        /// The type tests run in order and the first match wins. Delete-pending COM errors pass
        /// through unchanged; other COM errors become ConnectionException with the scopes cleared.
        /// Thread aborts lead to cancellation, and access denials become CertificationException
        /// with the scopes cleared. Anything unmatched is wrapped in OperationException, after a
        /// ManagementException's error code is logged.
        /// </summary>
        private void ExceptionProcess(Exception e)
        {
            if (e is COMException)
            {
                if (((COMException)e).ErrorCode == (int)HyperVWMIBase.ERROR_DELETE_PENDING)
                {
                    ErrorProcess(e);
                    return;
                }

                // LoggingHostname adds "(hostname)" only for VMS managers and is empty otherwise.
                var ce = new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, LoggingHostname(Manager)), e);
                ClearScope();
                ErrorProcess(ce);
                return;
            }
            if (e is ConnectionException)
            {
                ClearScope();
                ErrorProcess(e);
                return;
            }
            if (e is ThreadAbortException)
            {
                CancelProcess();
                return;
            }
            if (e is TimeoutException)
            {
                ErrorProcess(e);
                return;
            }
            if (e is UnauthorizedAccessException)
            {
                // The access-denied message is formatted with an empty host here, unlike in
                // GetScope and GetCluster.
                var ae = new CertificationException(string.Format(Resources.MSG_ACCESS_DENIED, ""), e);
                ClearScope();
                ErrorProcess(ae);
                return;
            }
            if (e is OperationException)
            {
                ErrorProcess(e);
                return;
            }
            if (e is System.Management.ManagementException)
            {
                Error.Log("Error: ManagementException ErrorCode: {0}", ((System.Management.ManagementException)e).ErrorCode);
            }
            OperationException oe = new OperationException(e.Message, e);
            ErrorProcess(oe);
            return;
        }

        /// <summary>
        /// 取り消し中の処理
        /// </summary>
        private void CancelProcess()
        {
            // The finally block reports OperationCompleted(true, null) and the cancel-end message
            // even when CancelProcessImpl throws; that exception is only logged.
            try
            {
                try
                {
                    Info.BeginOperation(ClassName, "CancelProcessImpl", TimeLeft);
                    CancelProcessImpl();
                    Info.EndOperation(ClassName, "CancelProcessImpl");
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                    //e.toStringはネストが深くなるので
                    //　例外：○○
                    //　　　　↓
                    //　　　　例外：●●
                    //の深さでログが出てくるので、\nだけで区切りをつけてみる。
                    var msg = e.ToString().Split('\n');
                    // Splitting ToString() on '\n' logs a nested inner-exception chain one trace
                    // entry per line.
                    foreach (var t in msg)
                    {
                        Trace.Log(t);
                    }
                }
            }
            finally
            {
                OperationCompleted(true, null);
                NotifyMessage(Resources.MSG_CANCEL_END, ClassName);
            }
        }

        /// <summary>
        /// 継承クラスで取消し処理が必要な場合は、CancelProcessImplをoverrideすること
        /// </summary>
        protected virtual void CancelProcessImpl()
        {
            // By default only the current WMI job is cancelled; subclasses override to undo
            // further work.
            CancelJob();
        }

        /// <summary>
        /// currentJobの取消し
        /// </summary>
        /// <returns></returns>
        protected uint CancelJob()
        {
            // Adds 120 s to the budget before cancelling. Returns the job's CancelJob result, or 0
            // when no job is stored.
            ExtendTimeout(120);
            if (job != null)
            {
                return job.CancelJob();
            }
            return 0;
        }

        /// <summary>
        /// 例外発生時に呼ばれるメソッド
        /// </summary>
        /// <param name="e">発生した例外</param>
        private void ErrorProcess(Exception e)
        {
            //エラーが発生した旨をメッセージに出力する。
            //自動回復できないタイムアウト系はユーザーの介入が必要なのでメッセージを出力する。
            //WMIエラーはたまに発生するので、単発のエラーはログだけ（後続の処理で回復を試みる）
            try
            {
                // The budget is extended first. Notifying and logging sit in a try whose failure
                // is ignored, so ErrorProcessImpl and then OperationCompleted(false, e) still run.
                ExtendTimeout(RESTTIME);
                NotifyMessage(e.Message);
                Error.Log(e.Message);
                var msg = e.ToString().Split('\n');
                foreach (var t in msg)
                {
                    Warning.Log(t);
                }
            }
            catch{} //メッセージ出力に失敗しても、検知やCMDBエラー情報は書き込むため例外は無視する
            // Subclass cleanup runs before completion is reported, so it still runs on the
            // operation's thread with the budget extended.
            ErrorProcessImpl(e);
            OperationCompleted(false, e);

            //Abort時のスレッド排水溝のため、ログを残す
            try { Debug.Log(ClassName + ": Error Process finished."); }
            catch { }
        }

        /// <summary>
        /// 継承クラスでエラー時の処理が必要な場合は、ErrorProcessImplをoverrideすること
        /// </summary>
        /// <param name="e">発生した例外</param>
        protected virtual void ErrorProcessImpl(Exception e)
        {
        }

        /// <summary>
        /// 使用中のスコープをクリアする
        /// </summary>
        private void ClearScope()
        {
            // Both the main scope and the target scope are cleared; this runs after connection and
            // access failures.
            if (Scope != null)
            {
                Scope.Clear();
            }
            if (this.TargetScope != null)
            {
                this.TargetScope.Clear();
            }
        }

        /// <summary>
        /// Looks in the Hyper-V key, then the common key, then falls back to defaultValue. Zero,
        /// negative or unreadable values count as unset; for example, if only the common key holds
        /// 300, the result is 300.
        /// </summary>
        internal static int GetTimeout(string regName, int defaultValue)
        {
            int val;

            val = GetTimeoutFromRegistry(registry, regName);
            if (val > 0)
            {
                Trace.Log("Timeout in Hyper-V Provider Registry: {0}", val);
                return val;
            }

            val = GetTimeoutFromRegistry(regstryCommon, regName);
            if (val > 0)
            {
                Trace.Log("Timeout in Common VM Provider Registry: {0}", val);
                return val;
            }

            Trace.Log("Timeout by Default: {0}", defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Any read or cast failure yields 0, which GetTimeout treats as unset.
        /// </summary>
        private static int GetTimeoutFromRegistry(RegistryUtility registryUtility, string regName)
        {
            try
            {
                int timeout = (int)registryUtility.GetRegistryValue(regName, 0);
                return timeout;
            }
            catch{}
            return 0;
        }

        /// <summary>
        /// 数値タイプのレジストリビューを取得する
        /// </summary>
        /// <param name="regName">レジストリ値の名前</param>
        /// <param name="defaultvalue"></param>
        /// <returns></returns>
        internal static int GetRegistryInt(string regName, int defaultvalue)
        {
            // A value that is not an int causes an InvalidCastException, which falls back to
            // defaultvalue without logging; other errors are logged first.
            try
            {
                return (int)registry.GetRegistryValue(regName, defaultvalue);
            }
            catch (Exception e)
            {
                if (!(e is InvalidCastException))
                {
                    Debug.Log("Reg Error: {0}",e);
                }
            }
            return defaultvalue;

        }

        /// <summary>
        /// デジタルタイプのレジストリビューを取得する
        /// </summary>
        /// <param name="regName">レジストリ値の名前</param>
        /// <returns></returns>
        internal static double GetRegistryDouble(string regName)
        {
            // 値を文字列で取る
            string str;
            // The value is read as text and parsed with the current culture. Zero or unparsable
            // text counts as unset, and 0 is returned when neither key gives a nonzero number, so
            // a stored 0 and a missing value look the same.
            double val;

            // プロバイダーレジストリ
            str = GetStringFromRegistry(registry, regName);
            if (str != null && double.TryParse(str, out val) && val != 0)
            {
                return val;
            }

            // プロバイダー共通レジストリ
            str = GetStringFromRegistry(regstryCommon, regName);
            if (str != null && double.TryParse(str, out val) && val != 0)
            {
                return val;
            }

            return 0;

        }

        /// <summary>
        /// The value is converted to text and then parsed, so non-numeric or negative values fall
        /// back to defaultValue.
        /// </summary>
        internal static ulong GetUlongFromRegistry(string regName,ulong defaultValue)
        {
            try
            {
                return ulong.Parse(registry.GetRegistryValue(regName, defaultValue).ToString());
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True"/"false" text and numbers (nonzero is true); other text
        /// throws and yields defaultValue.
        /// </summary>
        internal static bool GetBoolFromRegistry(string regName,bool defaultValue)
        {
            try
            {
                return Convert.ToBoolean(registry.GetRegistryValue(regName, defaultValue));
            }
            catch
            {
            }
            return defaultValue;
        }


        /// <summary>
        /// レジストリから文字列を取得
        /// </summary>
        /// <param name="regName">レジストリ値の名前</param>
        /// <returns>取得した値</returns>
        private static string GetStringFromRegistry(RegistryUtility registryUtility, string regName)
        {
            // A value that is not a string, such as a DWORD, fails the cast and yields null.
            try
            {
                string val = (string)registryUtility.GetRegistryValue(regName, null);
                return val;
            }
            catch
            {
            }
            return null;
        }

        #endregion

        #region VM操作のユーティリティ

        /// <summary>
        /// VMを探す
        /// </summary>
        /// <param name="vm">対象オブジェクト</param>
        /// <returns></returns>
        internal HyperVVM SearchVM(Machine vm, RequiredVMInfo r)
        {
            return SearchVM(vm, r, false);
        }

        /// <summary>
        /// 強制接続フラグありのSearchVM
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="r"></param>
        /// <param name="force"></param>
        /// <returns></returns>
        internal HyperVVM SearchVM(Machine vm, RequiredVMInfo r, bool force)
        {
            // Connects to the VM's host manager (force bypasses the polling-status refusal in
            // GetScope) and asks that scope for the VM. If that fails with OperationException and
            // the scope belongs to a cluster, the current node is asked for the VM instead. The VM
            // is then moved to that node's manager in the CMDB, re-registered in the node scope's
            // cache, and the scope field is pointed at the node.
            Manager vmsmanager = DaoUtility.GetHostManagerByVM(vm);
            Scope = GetScope(vmsmanager, force);
            HyperVVM machine = null;

            // スコープを検索
            try
            {
                machine = Scope.GetVM(vm, r);
            }
            catch (OperationException)  // とりあえず、クラスター環境のみこの変更で　(ノード間で移動の可能性をサポート)← SCVMMチームのコードに合わせる
            {
                // Outside a cluster there is nowhere else to look, so the original not-found error
                // stands.
                if (scope.Cluster == null)
                {
                    throw;
                }

                Debug.Log("Search for moved VM({0})", vm.Name);
                string nodename = null;
                HyperVScope nodeScope = null;

                // 別のホストに移動していないかをチェック
                try
                {
                    nodename = scope.Cluster.GetNodeName(vm);
                    // Setting is added to the requested info (r | RequiredVMInfo.Setting) so the
                    // move can be confirmed against the VM data.
                    nodeScope = scope.Cluster.GetNodeScope(nodename);
                    if (nodeScope != null)
                    {
                        // 移動している場合は、移動先のスコープから移動先のHyperVVM Objectの取得を試みる
                        machine = nodeScope.GetNewVM(vm, r | RequiredVMInfo.Setting);// VMの移動を確認するため、VMデータベースにアクセスする
                    }
                }
                catch (Exception ex)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, vm.Name),ex);
                }
                // Reached when no node scope was found or the node does not hold the VM either.
                if (machine == null)
                {
                    // それでもみつからない場合は、本当の404
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, vm.Name));
                }

                // ホストをセットして、CMDBのデータを更新しておく
                try
                {
                    Debug.Log("Move VM({0}) to {1}", vm.Name, nodeScope.Hostname);
                    Manager managerOfScope = DaoUtility.GetHostManagerByScope(nodeScope);
                    if (managerOfScope == null)
                    {
                        throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
                    }
                    CmdbUtility.MoveVM(vm, managerOfScope, managerOfScope.Type);

                    // ローカルスコープに登録
                    Scope.UnregisterVM(machine.Uuid);
                    nodeScope.RegisterVM(machine);
                    // From here on Scope refers to the node that now holds the VM.
                    scope = nodeScope;
                }
                catch (Exception e)
                {
                    // CMDB or cache update failures are only logged; the VM found on the node is
                    // still returned, although Scope may still refer to the old host.
                    Debug.Log("Exception occurred while moving vm in CMDB. " + e);
                    // 失敗しても取得したVMでどうにかする続行する
                }
            }
            if (ShowVMInfo) Debug.Log("{0} on {1}", machine.ElementName, machine.Scope.Hostname);
            return machine;
        }

        /// <summary>
        /// 処理中のメッセージを通知する。
        /// 
        /// ClusterやVMチェック中はイベント通知スレッドがいないためしたスレッドにて出力。
        /// オペレーションの途中途中にtimeout判定の割り込みなど入るため途中で落ちるのを防止する挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        internal void RelayNotifyMessage(object sender, MessageEventArgs msg)
        {
            // An InvalidOperationException from NotifyMessage is logged and swallowed, so relaying
            // an event never ends the operation.
            try
            {
                NotifyMessage(msg.Level, msg.Message);
            } catch (InvalidOperationException) {
                Debug.Log("Failed to relay message. LOG: {0}",msg.Message);
            }
        }

        /// <summary>
        /// VMMサーバーのホスト名のログ出力用
        /// (実IPが必要なので、リクエストと別に作られたVMMオブジェクトをチェックし、Hyper-V限定でホスト名を出力する。別途ユーザーに見せる場合を想定して）
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        protected string LoggingHostname(Manager m)
        {
            if (m == null || m.Type != ManagerType.Hyperv_VMS || string.IsNullOrEmpty(m.HostName)) return "";
            return string.Format("({0})", m.HostName);
        }

        #endregion

        /// <summary>
        /// A Hyper-V virtual machine carries every bit of the Hyper-V VM machine type.
        /// </summary>
        internal static bool IsVM(Machine machine)
        {
            // Every bit of HyperVVMType must be set in machine.Type; extra bits do not matter.
            return ((uint)machine.Type & (uint)HyperVVMType) == (uint)HyperVVMType;
        }

        /// <summary>
        /// Sorts the machines of a request: virtual machines grouped under the host manager they
        /// reside on (one Manager instance per host), Hyper-V hosts, and the rest (machines of
        /// neither kind, and virtual machines whose host manager the CMDB does not hold).
        /// </summary>
        protected static void ClassifyMachines(IEnumerable<Machine> machines, out Dictionary<Manager, List<Machine>> vmsByHostManager,
            out List<Machine> hosts, out List<Machine> others)
        {
            // The VM test comes first, so a type carrying both masks is counted as a VM. A VM
            // whose host-manager lookup raises OperationException goes to others.
            vmsByHostManager = new Dictionary<Manager, List<Machine>>();
            hosts = new List<Machine>();
            others = new List<Machine>();
            Dictionary<Guid, Manager> managers = new Dictionary<Guid, Manager>();
            foreach (Machine machine in machines)
            {
                if (IsVM(machine))
                {
                    Manager hostManager;
                    try
                    {
                        hostManager = DaoUtility.GetHostManagerByVM(machine);
                    }
                    catch (OperationException e)
                    {
                        Debug.Log("No host manager for {0} ({1})", machine.Name, e.Message);
                        others.Add(machine);
                        continue;
                    }
                    Manager known;
                    // The first Manager instance seen for an Identifier is reused as the key for
                    // later VMs of that host, so they all land in one list even when DaoUtility
                    // returns separate instances.
                    if (!managers.TryGetValue(hostManager.Identifier, out known))
                    {
                        managers[hostManager.Identifier] = known = hostManager;
                        vmsByHostManager[known] = new List<Machine>();
                    }
                    vmsByHostManager[known].Add(machine);
                }
                else if (((uint)machine.Type & (uint)HyperVVMServerType) == (uint)HyperVVMServerType)
                {
                    hosts.Add(machine);
                }
                else
                {
                    others.Add(machine);
                }
            }
        }

        #region Scopeの取得、取得できない場合はHealthCheckをかけてConnectionExceptionを返すメソッド
        /// <summary>
        /// スコープを取得
        /// </summary>
        /// <param name="vmmanager"></param>
        /// <returns></returns>
        internal static HyperVScope GetScope(Manager vmmanager)
        {
            return GetScope(vmmanager, false);
        }


        /// <summary>
        /// スコープを取得、forceの場合は強制接続
        /// </summary>
        /// <param name="vmmanager"></param>
        /// <returns></returns>
        internal static HyperVScope GetScope(Manager vmmanager, bool force)
        {
            //通常時ポーリング中なら接続処理を行なわず例外とする
            if (!force && vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
            {
                // While the manager is in Provider status (being polled), only a forced call may
                // connect.
                throw new OperationException(string.Format(Resources.MSG_VMS_DISCONNECTED, vmmanager.HostName));
            }

            // Each outcome is recorded as the manager's CMDB status unless the status is Provider.
            // Success or VMServerInitializingException records Normal. An access denial records
            // Warning and throws CertificationException, and a COM failure records Error and
            // throws ConnectionException. Any other exception records Error and is rethrown.
            // Thread aborts pass through without a status change.
            HyperVScope scope;
            try
            {
                scope = HyperVWMI.Instance.GetScope(vmmanager);
                try
                {
                    scope.CheckConnection();
                }
                catch (COMException)
                {
                    //CMDBを見て接続済みとなっているのにWMIが失敗したら再接続してみる
                    if (vmmanager.ConnectionStatus == ConnectionStatus.Normal)
                    {
                        // Only one retry, and only when the CMDB says the manager was connected; a
                        // second COMException goes to the outer COM handler.
                        Debug.Log("Reconnecting to {0}",vmmanager.HostName);
                        scope.CheckConnection();
                    }
                    else
                    {
                        throw;
                    }
                }

                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Normal);
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (System.UnauthorizedAccessException e)
            {
                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Warning);
                var ae = new CertificationException(string.Format(Resources.MSG_ACCESS_DENIED, vmmanager.HostName), e);
                throw ae;
            }
            catch (CertificationException)
            {
                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Warning);
                throw;
            }
            catch (COMException)
            {
                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Error);
                throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, vmmanager.HostName));
            }
            catch (VMServerInitializingException)
            {
                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Normal);
                throw;  // Hyper-V初期化中
            }
            catch (Exception)
            {
                if (!vmmanager.ConnectionStatus.Equals(ConnectionStatus.Provider))
                    UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Error);
                throw;
            }
            return scope;
        }

        /// <summary>
        /// クラスターを取得
        /// </summary>
        /// <param name="ClusterManager"></param>
        /// <returns></returns>
        internal HyperVCluster GetCluster(Manager ClusterManager)
        {
            // Uses the same mapping as GetScope but has no force flag and no Provider guard, so
            // the status is always written. COM failures use the cluster connection message.
            HyperVCluster cluster;
            try
            {
                cluster = HyperVWMI.Instance.GetCluster(ClusterManager);
                cluster.CheckConnection();
                UpdateManagerConnectionStatus(ClusterManager, ConnectionStatus.Normal);
            }
            catch (ThreadAbortException) { throw; }
            catch (System.UnauthorizedAccessException e)
            {
                UpdateManagerConnectionStatus(ClusterManager, ConnectionStatus.Warning);
                CertificationException ae = new CertificationException(string.Format(Resources.MSG_ACCESS_DENIED, ClusterManager.HostName), e);
                throw ae;
            }
            catch (CertificationException)
            {
                UpdateManagerConnectionStatus(ClusterManager, ConnectionStatus.Warning);
                throw;
            }
            catch (COMException)
            {
                UpdateManagerConnectionStatus(ClusterManager, ConnectionStatus.Error);
                throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, ClusterManager.HostName));
            }
            catch (Exception)
            {
                UpdateManagerConnectionStatus(ClusterManager, ConnectionStatus.Error);
                throw;
            }
            return cluster;
        }

        #endregion

        #region オペレーション完遂時・例外発生時のCMDB記録系メソッド

        /// <summary>
        /// Re-reads the manager by Identifier, so the comparison uses the stored status rather than
        /// the caller's copy. It writes only when the status differs, and write failures are logged
        /// and swallowed, except thread aborts.
        /// </summary>
        protected static void UpdateManagerConnectionStatus(Manager vmsmanager, ConnectionStatus status)
        {
            Manager updateManager = DaoUtility.GetManagerById(vmsmanager.Identifier);
            // 差分でしか更新しない
            if (updateManager.ConnectionStatus != status)
            {
                Debug.Log("{0}: {1} -> {2}", updateManager.HostName, updateManager.ConnectionStatus, status);
                updateManager.ConnectionStatus = status;
                try
                {
                    DaoUtility.UpdateManager(updateManager);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to Update Manager's connection Status. Error: {0}", e);
                }
            }
        }

        #endregion

        /// <summary>
        /// Continues suspended work. A cancel runs CancelProcess. A reported exception goes through
        /// ResumeExceptionProcess, which may return null to absorb it, and otherwise to
        /// ErrorProcess. With no exception, ResumeImpl runs, and completion is logged and notified
        /// unless it suspends again; its exceptions go through ExceptionProcess.
        /// </summary>
        protected void ResumeProcess(bool canceled, Exception e)
        {
            Debug.Log("{0} ({1})", ClassName, ResumeInfo);
            suspended = false;

            if (canceled)
            {
                CancelProcess();
                return;
            }

            if (e != null)
            {
                e = ResumeExceptionProcess(e);
                if (e != null)
                {
                    ErrorProcess(e);
                    return;
                }
            }

            try
            {
                ResumeImpl();
                if (!suspended)
                {
                    Info.EndOperation(ClassName, "WorkerImpl");
                    NotifyMessage(Resources.MSG_OPERATION_END, ClassName);
                }
            }
            catch (Exception ex)
            {
                ExceptionProcess(ex);
            }
        }

        protected virtual void ResumeImpl()
        {}

        /// <summary>
        /// 再開時の例外処理
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual Exception ResumeExceptionProcess(Exception e)
        {
            // By default a timeout extends the budget by RESTTIME and cancels the job; the
            // exception is returned unchanged, so ResumeProcess reports it.
            Trace.Log("Exception : " + e);

            if (e is TimeoutException)
            {
                ExtendTimeout(RESTTIME);
                CancelProcessImpl();
            }
            return e;
        }

        /// <summary>
        /// In seconds; ExtendTimeout converts it, so 120 becomes 120000 ms of extra budget.
        /// </summary>
        protected const int RESTTIME = 120;
    }
}
