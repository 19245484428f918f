/*
 * Provides the shared base for VMware provider operations: it reads timeouts and parallel limits
 * from two registry keys, opens server connections, and runs an operation's work in numbered
 * phases. A subclass puts its steps in WorkerImpl(phase). A wait helper either blocks the thread
 * through a watcher (OperationWait) or suspends through the base OperationSuspend with
 * ResumeWorker as callback, which raises the phase and calls Worker again. The latest watcher is
 * kept in one field so a cancel can reach the vSphere task it watches. Failures end in
 * ErrorProcess and thread aborts in CancelProcess, both running CleanUpOperation before reporting
 * completion, while rules set with SetExceptionMap convert a resume's exception once and are then
 * cleared.
 */
#pragma warning disable 1591

using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.CustomizationIdentity;
using System.Linq;
using VimApi;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class VMwareOperation : OperationBase
    {
        /// <summary>The job that created the operation (the creating thread's job), for the logs.</summary>
        internal readonly string JobId = ThreadLocal.JobId;

        // for access from inherited class's static method
        private static readonly string REGISTRY_PATH_COMMON = @"SOFTWARE\CALTETIX\PVM\Provider\VM";
        private static readonly string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\Provider\VM\VMware";
        /// <summary>
        /// Two registry readers: GetTimeout consults the VMware-specific key first and then the
        /// common VM key, while every other setting in this class is read only from the VMware key.
        /// </summary>
        protected static RegistryUtility regstryCommon = new RegistryUtility(REGISTRY_PATH_COMMON);
        protected static RegistryUtility registry = new RegistryUtility(REGISTRY_PATH);

        /// <summary>
        /// Shorthands for the VMware logger levels; Trace maps to level 1, Sdk to level 4 and
        /// Verbose to level 5.
        /// </summary>
        internal static LoggerAdapter Error { get { return VMwareLogger.Error; } }
        internal static LoggerAdapter Warning { get { return VMwareLogger.Warning; } }
        internal static LoggerAdapter Info { get { return VMwareLogger.Info; } }
        internal static LoggerAdapter Trace { get { return VMwareLogger.Trace1; } }
        internal static LoggerAdapter Sdk { get { return VMwareLogger.Trace4; } }
        internal static LoggerAdapter Verbose
        {
            get { return VMwareLogger.Trace5; }
        }
        /// <summary>
        /// Returns a timeout in seconds for a setting name: the VMware key's "&lt;name&gt;Timeout"
        /// value if it is positive, else the common key's value if positive, else defaultValue. For
        /// example, GetTimeout("IpWatch", 600) with neither value set returns 600, which callers
        /// then multiply by 1000. A zero or negative registry value counts as unset.
        /// </summary>
        internal static int GetTimeout(string regName, int defaultValue)
        {
            Verbose.Log("regName : " + regName);

            int d = GetTimeoutFromRegistry(registry, regName);
            if (d > 0)
            {
                Verbose.Log("VMwareProvider timeout value is used : " + d);
                return d;
            }

            d = GetTimeoutFromRegistry(regstryCommon, regName);
            if (d > 0)
            {
                Verbose.Log("VM common timeout value is used : " + d);
                return d;
            }

            Verbose.Log("default timeout value is used : " + defaultValue);
            return defaultValue;
        }

        private static int GetTimeoutFromRegistry(RegistryUtility registryUtility, string regName)
        {
            try
            {
                // Appends "Timeout" to the name and reads it with a default of 0; any read or cast
                // failure also yields 0, which GetTimeout treats as not set.
                return (int)registryUtility.GetRegistryValue(regName + "Timeout", 0);
            }
            catch
            {
                // use default
            }

            return 0;
        }

        /// <summary>
        /// Reads MigrateMaxParallel. A value of zero or less means no limit and becomes
        /// int.MaxValue, while a read or cast failure falls back to defaultValue.
        /// </summary>
        protected static int GetMaxParallelMigration(int defaultValue)
        {
            try
            {
                int maxParallel = (int)registry.GetRegistryValue("MigrateMaxParallel", defaultValue);
                return maxParallel > 0 ? maxParallel : int.MaxValue;
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Same rule as GetMaxParallelMigration for FailoverMaxParallel: zero or less means
        /// int.MaxValue, and a failure gives defaultValue.
        /// </summary>
        protected static int GetMaxParallelFailover(int defaultValue)
        {
            try
            {
                int maxParallel = (int)registry.GetRegistryValue("FailoverMaxParallel", defaultValue);
                return maxParallel > 0 ? maxParallel : int.MaxValue;
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Unlike the two parallel limits, a zero or negative count here falls back to defaultValue
        /// instead of meaning unlimited.
        /// </summary>
        protected static int GetSysprepWaitCount(int defaultValue)
        {
            try
            {
                int waitCount = (int)registry.GetRegistryValue("SysprepWaitCount", defaultValue);
                return waitCount > 0 ? waitCount : defaultValue;
            }
            catch
            {
            }

            return defaultValue;
        }

        protected VMwareOperation(Manager manager, int timeout)
            : base(manager, true)
        {
            // The timeout arrives in seconds; Timeout is kept in milliseconds, which every wait
            // and both ExtendTimeout overloads below assume.
            Timeout = timeout * 1000; // seconds -> milliseconds

            // Starts with no conversion rules; SetExceptionMap adds them, and ResumeWorker applies
            // and then clears them.
            ExceptionMap = new Dictionary<Predicate<Exception>, Type>();
        }

        /// <summary>
        /// Runs on cancel. If the current watcher is a VMwareSubWatcher whose managed object is a
        /// vSphere Task, that task is asked to cancel; VMwareWatcher waits and non-task objects are
        /// left alone.
        /// </summary>
        private void CancelCurrentTask()
        {
            VMwareSubWatcher w = currentWathcer as VMwareSubWatcher;
            if (w != null)
            {
                Task task = w.ManagedObject as Task;
                if (task != null)
                {
                    task.Cancel();
                }
            }
        }
        #region Logger
        /// <summary>
        /// Logger that Worker and ResumeWorker register for the running thread; the Logger property
        /// lets it be swapped.
        /// </summary>
        private Logger _logger = ZenvoNor.Provider.VM.VMware.Logger.Common;

        internal Logger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }
        #endregion
        protected virtual string OperationName
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Formats the manager as "user@host" for messages, or gives just the user id when no URL
        /// can be built.
        /// </summary>
        protected string ManagerString
        {
            get
            {
                string str = Manager.UserId;
                System.Uri u = BuildUrl(Manager);
                if (u != null)
                {
                    str += "@" + u.Host;
                }
                return str;
            }
        }

        /// <summary>
        /// Passes 1 as the IP setting flag; both overloads defer to DbUtil.BuildUrl.
        /// </summary>
        internal static Uri BuildUrl(Manager manager)
        {
            return BuildUrl(manager, 1);
        }

        internal static Uri BuildUrl(Manager manager, int EnableIPSetting)
        {
            return DbUtil.BuildUrl(manager, EnableIPSetting);
        }

        /// <summary>
        /// All connection overloads end here. The method argument picks Connection.Get or
        /// Connection.GetUnmanagedConnection, and UpdateModel is true in the forms that do not take
        /// it.
        /// </summary>
        private Connection GetConnection(Manager manager, DbUtil.GetConnectionMethod method, bool UpdateModel)
        {
            return DbUtil.GetConnection(manager, method, UpdateModel);
        }

        protected Connection GetConnection(Manager manager)
        {
            return GetConnection(manager, true);
        }

        protected Connection GetConnection(Manager manager, bool UpdateModel)
        {
            return GetConnection(manager, Connection.Get, UpdateModel);
        }

        protected Connection GetUnmanagedConnection(Manager manager)
        {
            return GetUnmanagedConnection(manager, true);
        }

        protected Connection GetUnmanagedConnection(Manager manager, bool UpdateModel)
        {
            return GetConnection(manager, Connection.GetUnmanagedConnection, UpdateModel);
        }

        /// <summary>
        /// Same as the full overload, but discards which credentials succeeded.
        /// </summary>
        protected Connection TryGetConnection(Manager esxManager, Machine machine, string defaultUser, string defaultPasswd)
        {
            string usedUserId = null; string usedPasswd = null;
            return TryGetConnection(esxManager, machine, defaultUser, defaultPasswd, out usedUserId, out usedPasswd);
        }

        /// <summary>
        /// Tries the manager's stored credentials first. If that raises ConnectionException, it
        /// retries with defaultUser and defaultPasswd placed on the manager temporarily. On success
        /// the out values name the pair that worked and the DB status becomes Normal. If the second
        /// try fails, the status becomes Disconnect and the exception is rethrown. A Maintenance
        /// status is left untouched on every path.
        /// </summary>
        protected Connection TryGetConnection(Manager esxManager, Machine machine, string defaultUser, string defaultPasswd, out string usedUserId, out string usedPasswd)
        {
            // Connections must not be cached in this method, because this method is for account check.
            Connection conn;
            try
            {
                // Both attempts pass false for UpdateModel.
                conn = GetConnection(esxManager, false);
                // modify status information when need to (exclude maintenance state)
                if (esxManager.ConnectionStatus != ConnectionStatus.Maintenance)
                {
                    // DB connection status will update
                    DbUtil.UpdateManagerConnection(esxManager, ConnectionStatus.Normal);
                }
                usedUserId = esxManager.UserId;
                usedPasswd = esxManager.Password;
                return conn;
            }
            catch (ConnectionException e)
            {
                // Only ConnectionException leads to the fallback; any other exception leaves the
                // method without a retry.
                Verbose.Log(e.Message);
                // ignore failure, because may be default user will connect successful.
            }

            // Write log if tried 1st connection and failed.
            if (machine != null)
            {
                string s = string.Format(Resource.EsxLoginFailure, machine.Name);
                NotifyMessage(s);
                Trace.Log(s);
            }

            // The stored credentials are saved so they can be put back on both the success and
            // failure paths of the second attempt.
            string tmpUserId = esxManager.UserId;
            string tmpPasswd = esxManager.Password;
            esxManager.UserId = defaultUser;
            esxManager.Password = defaultPasswd;

            Connection conn2;
            try
            {
                conn2 = GetConnection(esxManager, false);

                // 結果を呼び出し元で使うのでもとに戻す
                esxManager.UserId = tmpUserId;
                esxManager.Password = tmpPasswd;

                // modify status information when need to (exclude maintenance state)
                if (esxManager.ConnectionStatus != ConnectionStatus.Maintenance)
                {
                    // DB connection status will update
                    DbUtil.UpdateManagerConnection(esxManager, ConnectionStatus.Normal);
                }
                usedUserId = defaultUser;
                usedPasswd = defaultPasswd;
                return conn2;
            }
            catch
            {
                // 結果を呼び出し元で使うのでもとに戻す
                esxManager.UserId = tmpUserId;
                esxManager.Password = tmpPasswd;

                // modify status information when need to (exclude maintenance state)
                if (esxManager.ConnectionStatus != ConnectionStatus.Maintenance)
                {
                    // DB connection status will update
                    DbUtil.UpdateManagerConnection(esxManager, ConnectionStatus.Disconnect);
                }
                // Rethrows the second failure; the first ConnectionException was only logged at
                // Verbose.
                throw;
            }
        }
        #region Wait for State
        /// <summary>
        /// Central blocking wait. It builds a VMwareSubWatcher tied to mo, or a VMwareWatcher when
        /// mo is null, and stores it in currentWathcer so a cancel can reach it. It then blocks
        /// through the base OperationWait. An aborted watcher aborts the current thread, which
        /// Worker catches as ThreadAbortException and routes to CancelProcess. A watcher exception
        /// is logged and rethrown.
        /// </summary>
        private void OperationWait(ManagedObject mo, IWatcherHelper helper, int timeout)
        {
            if (mo == null)
            {
                currentWathcer = new VMwareWatcher(this, helper, Manager, timeout);
            }
            else
            {
                currentWathcer = new VMwareSubWatcher(this, mo, helper, Manager, timeout);
            }
            OperationWait(currentWathcer);

            if (currentWathcer.Aborted)
            {
                Thread.CurrentThread.Abort();
            }

            if (currentWathcer.Exception != null)
            {
                Trace.Log("watcher.Exception : " + currentWathcer.Exception.ToString());
                throw currentWathcer.Exception;
            }
        }

        /// <summary>
        /// Overloads without a timeout use TimeLeft from the base class.
        /// </summary>
        private void OperationWait(ManagedObject mo, IWatcherHelper helper)
        {
            OperationWait(mo, helper, TimeLeft);
        }

        private void OperationWait(IWatcherHelper helper, int timeout)
        {
            OperationWait(null, helper, timeout);
        }

        private void OperationWait(IWatcherHelper helper)
        {
            OperationWait(helper, TimeLeft);
        }

        /// <summary>
        /// The default predicate accepts no fault, so any task state other than success throws.
        /// </summary>
        protected void WaitFor(Task task)
        {
            WaitFor(task, (f) => false);
        }

        /// <summary>
        /// Waits for the task's status to change. If the wait itself throws or times out, the task
        /// is force-cancelled before the exception goes on. After a normal return, CheckTaskResult
        /// decides the outcome, and isSuccess can accept a specific fault, for example one that
        /// ExpectedPowerOn matches.
        /// </summary>
        protected void WaitFor(Task task, Func<MethodFault, bool> isSuccess)
        {
            Verbose.Log("called");
            try
            {
                OperationWait(task, new TaskStatusChange(task));
            }
            catch
            {
                ForceCancelTask(task);
                throw;
            }
            CheckTaskResult(task, isSuccess);
        }

        /// <summary>
        /// Power-state waits use TimeLeft; the overload with a timeout takes milliseconds.
        /// </summary>
        protected void WaitFor(VirtualMachine vm, VirtualMachinePowerState ps)
        {
            Verbose.Log("called");
            OperationWait(vm, new VirtualMachinePowerStateMatch(vm, ps));
        }

        protected void WaitFor(VirtualMachine vm, VirtualMachinePowerState ps, int timeout)
        {
            Verbose.Log("called");
            OperationWait(vm, new VirtualMachinePowerStateMatch(vm, ps), timeout);
        }

        /// <summary>
        /// afterInstallTools defaults to false and is handed to the heartbeat matcher unchanged.
        /// </summary>
        protected void WaitFor(VirtualMachine vm, ManagedEntityStatus heartbeat)
        {
            WaitFor(vm, heartbeat, false);
        }

        protected void WaitFor(VirtualMachine vm, ManagedEntityStatus heartbeat, bool afterInstallTools)
        {
            Verbose.Log("called");
            OperationWait(vm, new VirtualMachineHeartbeatStatusMatch(vm, heartbeat, afterInstallTools));
        }
        /// <summary>
        /// gs is passed to VirtualMachineGuestStateMatch as the state to wait for.
        /// </summary>
        protected void WaitFor(VirtualMachine vm, string gs)
        {
            Verbose.Log("called");
            OperationWait(vm, new VirtualMachineGuestStateMatch(vm, gs));
        }

        /// <summary>
        /// Watchers built by the caller are waited on with TimeLeft, tied to the VM so a cancel can
        /// reach it.
        /// </summary>
        protected void WaitFor(VirtualMachine vm, GuestOsRecognizeDeivces watcher)
        {
            Verbose.Log("called");
            OperationWait(vm, watcher);
        }

        protected void WaitFor(VirtualMachine vm, GuestOsOperationReady watcher)
        {
            Verbose.Log("called");
            OperationWait(vm, watcher);
        }

        /// <summary>
        /// 仮想マシンの PowerState と ToolsStatus が rendevous するのを待つ
        /// </summary>
        /// <param name="vm">monitor対象の仮想マシン</param>
        protected void WaitForStable(VirtualMachine vm)
        {
            // Returns at once for a VM that is not powered on or has no tools installed, so only a
            // running VM with tools is waited on.
            if (vm.PowerState != VirtualMachinePowerState.poweredOn)
            {
                return;
            }

            if (vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled)
            {
                return;
            }

            Verbose.Log("called");
            // The timeout comes from WaitForStableTimeout in seconds, default 120, read through
            // the static RegistryUtility.TryGetDword. A value of 0 or less skips the wait, and 120
            // gives a 120000 ms watch.
            int timeout = RegistryUtility.TryGetDword("WaitForStableTimeout", 120);
            if (timeout > 0)
            {
                OperationWait(vm, new VirtualMachineStableWatcher(vm), timeout * 1000);
            }
        }

        /// <summary>
        /// Caps the requested timeout, in milliseconds, at TimeLeft: asking for 600000 with 300000
        /// left waits 300000. A null mo means a VMwareWatcher, so a cancel during these waits has
        /// no task to cancel.
        /// </summary>
        protected void WaitFor(IWatcherHelper helper, int timeout)
        {
            Verbose.Log("called : timeout = " + timeout);
            int t = timeout;
            if (TimeLeft < timeout)
            {
                Verbose.Log("TimeLeft '" + TimeLeft + "' shorter than timeout");
                t = TimeLeft;
            }
            OperationWait(null, helper, t);
        }
        #endregion
        #region Specialize

        /// <summary>
        /// An empty address list from the profile, after exclusions, means DHCP: isDHCP becomes
        /// true and the watcher gets an empty array. The watch uses IpWatch, default 600 seconds,
        /// capped by TimeLeft in WaitFor. Timeouts and other failures each log their own message
        /// and are rethrown.
        /// </summary>
        protected void WaitForIpAddressConfigured(VirtualMachine target, CustomProfile customProfile, int[] exclusions, out bool isDHCP)
        {
            isDHCP = false;
            string[] ipAddresses = null;

            var ipDefines = DbUtil.GetIpAddressDefinition(customProfile);
            ipAddresses = DbUtil.GetIpAddresses(ipDefines, exclusions);
            if (ipAddresses.Length == 0)
            {
                // 1個もIPア ドレスが設定されていなければDHCP 
                isDHCP = true;
            }

            int timeout = GetTimeout("IpWatch", 600) * 1000;
            IWatcherHelper helper = new IpConfigurationWatcher(target, ipAddresses);
            try
            {
                string msg = string.Format(Resource.IpConfigStart, target.Name);
                Trace.Log(msg);
                NotifyMessage(msg);

                WaitFor(helper, timeout);
            }
            catch (TimeoutException e)
            {
                string msg = string.Format(Resource.IpConfigTimeout, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);

                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.IpConfigFailed, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);

                throw;
            }
        }

        protected void WaitForIpAddressConfigured(VirtualMachine target, CustomProfile customProfile, out bool isDHCP)
        {
            // Same wait with no excluded address definitions.
            WaitForIpAddressConfigured(target, customProfile, new int[] { }, out isDHCP);
        }

        /// <summary>
        /// Uses MacWatch, default 600 seconds. Failures are only logged here and then rethrown.
        /// </summary>
        protected void WaitForMacAddressConfigured(VirtualMachine target)
        {
            IWatcherHelper helper = new MacAddressConfigurationWatcher(target);
            int timeout = GetTimeout("MacWatch", 600) * 1000;
            try
            {
                WaitFor(helper, timeout);
            }
            catch (TimeoutException e)
            {
                Trace.Log(e.Message);

                throw;
            }
            catch (Exception e)
            {
                Trace.Log(e.Message);

                throw;
            }
        }

        protected void WaitForIpSettingGuestOsConfigured(VirtualMachine target)
        {
            // A PowerCtrlWithIp value of 0 skips this check entirely; the default 1 runs it.
            int flag = (int)registry.GetRegistryValue("PowerCtrlWithIp", 1);
            if (flag == 0)
            {
                return;
            }

            IWatcherHelper helper = new IpSettingGuestOsWatcher(target);
            // Waits up to IpSettingGuestWatch, default 180 seconds, and then TimeLeft caps it.
            int timeout = GetTimeout("IpSettingGuestWatch", 180) * 1000;
            // With the default 1, a timeout or other failure is shown as an error but the
            // operation goes on; only 0 makes it rethrow.
            int flag2 = (int)registry.GetRegistryValue("IgnoreIpWaitTimeout", 1);
            Trace.Log("IgnoreIpWaitTimeout : " + flag2);
            try
            {
                string msg = string.Format(Resource.IpConfirmStart, target.Name);
                Trace.Log(msg);
                NotifyMessage(msg);

                WaitFor(helper, timeout);
            }
            catch (TimeoutException e)
            {
                string msg = string.Format(Resource.IpConfirmTimeout, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);
                NotifyMessage(EventHistoryLevel.Error, msg);

                if (flag2 == 0)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.IpConfirmFailed, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);
                NotifyMessage(EventHistoryLevel.Error, msg);

                if (flag2 == 0)
                {
                    throw;
                }
            }

            // Whenever the wait did not end in a rethrow, missing tools are reported as an error
            // without throwing.
            if (target.RefreshToolsStatus() == VirtualMachineToolsStatus.toolsNotInstalled)
            {
                string msg = string.Format(Resource.VMwareToolsNotInstalled, target.Name);
                Trace.Log(msg);
                NotifyMessage(EventHistoryLevel.Error, msg);
            }
        }

        protected void WaitForTaskCompletion(ManagedEntity target)
        {
            // Uses TaskCompletionWatch, default 120 seconds.
            int timeout = GetTimeout("TaskCompletionWatch", 120) * 1000;
            WaitForTaskCompletion(target, timeout);
        }

        /// <summary>
        /// Best effort: a timeout or any other failure is only logged, so callers go on whether or
        /// not the tasks finished.
        /// </summary>
        protected void WaitForTaskCompletion(ManagedEntity target, int taskWatchTimeout)
        {
            IWatcherHelper helper = new TaskCompletionWatcher(target);
            try
            {
                WaitFor(helper, taskWatchTimeout);
            }
            catch (TimeoutException e)
            {
                Trace.Log(e.Message);
            }
            catch (Exception e)
            {
                Trace.Log(e.Message);
            }
        }

        /// <summary>
        /// Same best-effort pattern as WaitForTaskCompletion, with VmHasSnapshotWatch defaulting to
        /// 120 seconds.
        /// </summary>
        protected void WaitForVmHasSnapshot(VirtualMachine target, Snapshot snapshot)
        {
            IWatcherHelper helper = new VmHasSnapshotWatcher(target, snapshot);
            int timeout = GetTimeout("VmHasSnapshotWatch", 120) * 1000;
            try
            {
                WaitFor(helper, timeout);
            }
            catch (TimeoutException e)
            {
                Trace.Log(e.Message);
            }
            catch (Exception e)
            {
                Trace.Log(e.Message);
            }
        }

        protected void WaitForHostNameConfigured(VirtualMachine target, CustomProfile customProfile)
        {
            // The expected computer name comes from the profile's user data. A null name skips the
            // wait with a notice instead of failing.
            UserData userData = UserData.Convert(customProfile.OsCustomSetting, customProfile.OrganizedDefinition);

            if(userData.ComputerName == null)
            {
                string msg = string.Format(Resource.HostNameConfigFailed, target.Name);
                Trace.Log("HostName is Invalid");
                NotifyMessage(msg);

                return;
            }

            // HostNameWatch defaults to 900 seconds, longer than the other watches. Failures below
            // are logged and rethrown.
            int timeout = GetTimeout("HostNameWatch", 900) * 1000;
            IWatcherHelper helper = new HostNameConfigWatcher(target, userData.ComputerName);
            try
            {
                string msg = string.Format(Resource.HostNameConfigStart, target.Name);
                Trace.Log(msg);
                NotifyMessage(msg);

                WaitFor(helper, timeout);
            }
            catch (TimeoutException e)
            {
                string msg = string.Format(Resource.HostNameConfigTimeout, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);

                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.HostNameConfigFailed, target.Name);
                Trace.Log(msg);
                Trace.Log(e.Message);

                throw;
            }

        }

        #endregion

        /// <summary>
        /// Like WaitFor(Task) but without CheckTaskResult: it refreshes and returns the task so the
        /// caller can read its state, fault or result.
        /// </summary>
        protected Task WaitForTask(Task task)
        {
            Verbose.Log("called");
            try
            {
                OperationWait(task, new TaskStatusChange(task));
            }
            catch
            {
                ForceCancelTask(task);
                throw;
            }

            task.RefreshAll();
            return task;
        }

        /// <summary>
        /// Waits with TimeLeft until the helper finds a VM with this name on conn, then asserts
        /// that a result was set.
        /// </summary>
        protected VirtualMachine WaitForVirtualMachineFound(Connection conn, string name)
        {
            Verbose.Log("called");
            VirtualMachineFound helper = new VirtualMachineFound(conn, name);
            OperationWait(helper);

            Trace.AssertNotNull(helper.Found, "helper.Found");

            return helper.Found;
        }
        #region Suspend Until
        /// <summary>
        /// Suspend variants pass the watcher to the base OperationSuspend with ResumeWorker as
        /// callback. Nothing here inspects the watcher afterwards; the outcome reaches ResumeWorker
        /// as its canceled flag and exception. The watcher is still stored so a cancel can reach
        /// its task.
        /// </summary>
        private void OperationSuspend(IWatcherHelper helper)
        {
            currentWathcer = new VMwareWatcher(this, helper, Manager, TimeLeft);
            OperationSuspend(currentWathcer, ResumeWorker);
        }

        private void OperationSuspend(ManagedObject mo, IWatcherHelper helper)
        {
            currentWathcer = new VMwareSubWatcher(this, mo, helper, Manager, TimeLeft);
            OperationSuspend(currentWathcer, ResumeWorker);
        }

        private void OperationSuspend(ManagedObject mo, IWatcherHelper helper, int timeout)
        {
            currentWathcer = new VMwareSubWatcher(this, mo, helper, Manager, timeout);
            OperationSuspend(currentWathcer, ResumeWorker);
        }

        /// <summary>
        /// The task's result is not checked here; a later phase can call CheckTaskResult on it.
        /// </summary>
        protected void SuspendUntil(Task task)
        {
            Verbose.Log("called");
            OperationSuspend(task, new TaskStatusChange(task));
        }

        protected void SuspendUntil(Task task, int timeout)
        {
            Verbose.Log("called");
            OperationSuspend(task, new TaskStatusChange(task), timeout);
        }

        internal void SuspendUntil(GuestOsCommand command)
        {
            Verbose.Log("called");
            // Ties the watch to the command's VM.
            OperationSuspend(command.Vm, new GuestOsCommandCompleteWatcher(command));
        }

        protected void SuspendUntil(VirtualMachine vm, VirtualMachinePowerState ps)
        {
            Verbose.Log("called");
            OperationSuspend(vm, new VirtualMachinePowerStateMatch(vm, ps));
        }

        protected void SuspendUntil(VirtualMachine vm, VirtualMachinePowerState ps, int timeout)
        {
            Verbose.Log("called");
            OperationSuspend(vm, new VirtualMachinePowerStateMatch(vm, ps), timeout);
        }

        protected void SuspendUntil(VirtualMachine vm, ManagedEntityStatus heartbeat)
        {
            SuspendUntil(vm, heartbeat, false);
        }

        protected void SuspendUntil(VirtualMachine vm, ManagedEntityStatus heartbeat, bool afterInstallTools)
        {
            Verbose.Log("called");
            OperationSuspend(vm, new VirtualMachineHeartbeatStatusMatch(vm, heartbeat, afterInstallTools));
        }

        protected void SuspendUntil(VirtualMachine vm, string gs)
        {
            Verbose.Log("called");
            OperationSuspend(vm, new VirtualMachineGuestStateMatch(vm, gs));
        }

        protected void SuspendUntil(VirtualMachine vm, IWatcherHelper watcher)
        {
            Verbose.Log("called");
            OperationSuspend(vm, watcher);
        }
        #endregion
        /// <summary>
        /// Best-effort cancel used when a task wait fails. It logs the current state and calls
        /// Cancel even when the task reports it is not cancelable, then sleeps 10 seconds to let
        /// the cancel take effect. Any error is logged and swallowed, so the exception from the
        /// failed wait is the one that propagates.
        /// </summary>
        protected void ForceCancelTask(Task task)
        {
            if (task == null)
            {
                Trace.Log("not a task");
                return;
            }

            try
            {
                TaskInfoState state = task.RefreshState();
                Trace.Log(string.Format("task state = {0}", Enum.GetName(typeof(TaskInfoState), state)));
                if (task.RefreshCancelable() == false)
                {
                    Trace.Log("task not cancelable...");
                    // キャンセル操作してみる
                }
                task.Cancel();
                // キャンセル完了を待つ
                Thread.Sleep(10 * 1000);
            }
            catch (Exception e)
            {
                Trace.Log(string.Format("Force cancel failed : {0}", e.Message));
            }
        }

        /// <summary>
        /// progressTo is the top of the current progress band. phase starts at 1 and is raised by
        /// ResumeWorker on each successful resume.
        /// </summary>
        private int progressTo = 100;
        private int phase = 1;
        /// <summary>
        /// The most recent watcher from a wait or suspend; CancelCurrentTask reads it.
        /// </summary>
        private IWatcher currentWathcer;

        private readonly Dictionary<Predicate<Exception>, Type> ExceptionMap;

        /// <summary>
        /// Setting a limit starts a new band from the current percentage: at 40, setting
        /// ProgressLimit to 80 makes the band 40 to 80.
        /// </summary>
        protected int ProgressLimit
        {
            get { return progressTo; }
            set
            {
                progressFrom = ProgressPercentage;
                progressTo = value;
            }
        }

        private int progressFrom;
        internal void InterpolateProgress(int val)
        {
            // Maps val, a 0 to 100 share of the band, onto it: with a band of 40 to 80 and val 50,
            // 40 + 40 * 50 / 100 gives 60. Multiplying before dividing keeps integer precision.
            ProgressPercentage = progressFrom + (progressTo - progressFrom) * val / 100;
        }

        /// <summary>
        /// Adds step but never goes past progressTo: at 75 with a limit of 80, a step of 10 gives
        /// 80.
        /// </summary>
        internal void IncrementProgress(int step)
        {
            int prog = ProgressPercentage + step;
            if (prog > progressTo)
            {
                prog = progressTo;
            }
            ProgressPercentage = prog;
        }

        protected void OnProgressChange(object sender, EventArgs args)
        {
            IOperation op = (IOperation)sender;
            Verbose.Log("progress = " + op.ProgressPercentage);
        }

        /// <summary>
        /// Sealed entry point for every phase. It registers the logger for this thread and runs
        /// WorkerImpl with the current phase. A thread abort is routed to CancelProcess and any
        /// other exception to ErrorProcess, and then the logger is unregistered.
        /// </summary>
        protected sealed override void Worker()
        {
            ZenvoNor.Provider.VM.VMware.Logger.Register(Logger, this);
            Trace.Log(this.GetType().Name + " : Phase = " + phase);
            try
            {
                WorkerImpl(phase);
            }
            catch (ThreadAbortException)
            {
                CancelProcess();
            }
            catch (Exception e)
            {
                ErrorProcess(e);
            }

            Trace.Log(OperationName + " : end ms = " + ElapsedTime);
            ZenvoNor.Provider.VM.VMware.Logger.Unregister();
        }

        /// <summary>
        /// A subclass overrides this phase-less form or WorkerImpl(int). Overriding neither makes
        /// Worker fail with "not implemented", which ErrorProcess handles.
        /// </summary>
        protected virtual void WorkerImpl()
        {
            throw new OperationException("not implemented");
        }

        protected virtual void WorkerImpl(int phase)
        {
            WorkerImpl();
        }

        /// <summary>
        /// Callback for suspended waits. The exception is first converted by the registered rules,
        /// which are then cleared, so each rule set serves one resume. A cancel takes precedence
        /// over an error. With neither, phase goes up by one and Worker runs again, so a subclass
        /// that suspended in phase 1 continues in WorkerImpl(2).
        /// </summary>
        private void ResumeWorker(bool canceled, Exception e)
        {
            ZenvoNor.Provider.VM.VMware.Logger.Register(Logger, this);
            ResumeWorkerLog();
            e = ConvertException(e);
            ExceptionMap.Clear();

            if (canceled)
            {
                CancelProcess();
                Trace.Log(OperationName + " : end");
                return;
            }

            if (e != null)
            {
                ErrorProcess(e);
                Trace.Log(OperationName + " : end");
                return;
            }

            phase++;
            Worker();
        }

        /// <summary>
        /// Logs the phase before it is incremented; subclasses can override it to log more.
        /// </summary>
        protected virtual void ResumeWorkerLog()
        {
            Trace.Log(OperationName + " : previous phase = " + phase);
        }

        private void CancelProcess()
        {
            // CleanUpOperation and the canceled completion run even if logging or the task cancel
            // throws; the user notice comes after them.
            try
            {
                Info.Log(OperationName + " : canceled");
                CancelCurrentTask();
            }
            finally
            {
                CleanUpOperation();
                OperationCompleted(true, null);
            }
            NotifyMessage(Resource.OperationCanceled, OperationName);
        }

        private void ErrorProcess(Exception e)
        {
            // Same shape for failures: the log is written, finally ensures cleanup and completion
            // with the exception, then two notices give the operation name and the message.
            try
            {
                OutputLog(e);
            }
            finally
            {
                CleanUpOperation();
                OperationCompleted(false, e);
            }
            NotifyMessage(Resource.OperationException, OperationName);
            NotifyMessage(Resource.OperationReason, e.Message);
        }

        /// <summary>
        /// Hook for subclasses, run before OperationCompleted on both the cancel path and the error
        /// path.
        /// </summary>
        protected virtual void CleanUpOperation()
        {
        }

        protected void ExtendTimeout(int seconds)
        {
            Verbose.Log("extend time = " + seconds);
            // Adds seconds to the millisecond Timeout; 30 adds 30000.
            Timeout += seconds * 1000;
        }

        protected void ExtendTimeout(DateTime waitStartTime)
        {
            TimeSpan span = DateTime.Now - waitStartTime;
            Verbose.Log("wait time = " + span.TotalSeconds);
            // Adds the time spent since waitStartTime: 12.5 seconds elapsed adds 12500 ms.
            Timeout += (int)(span.TotalSeconds * 1000);
        }

        protected void OutputLog(Exception e)
        {
            Trace.Log(OperationName + " : " + e.Message);

            // Splits the full exception text on newlines so each line of the trace becomes its own
            // log entry.
            string[] lines = e.ToString().Split('\n');
            foreach (string line in lines)
            {
                Trace.Log(line + "\n");
            }
        }

        protected void CheckTaskResult(Task task)
        {
            CheckTaskResult(task, (f) => false);
        }

        /// <summary>
        /// Any state other than success fails unless isSuccess accepts the fault, and a missing
        /// fault is never accepted. The reason is the fault's localized message, or a fixed text
        /// when there is no fault. Each detail message is traced before an OperationException is
        /// thrown.
        /// </summary>
        protected void CheckTaskResult(Task task, Func<MethodFault, bool> isSuccess)
        {
            if (task.RefreshState() != TaskInfoState.success)
            {
                LocalizedMethodFault f = task.RefreshFault();
                if (f != null && isSuccess(f.fault))
                {
                    return;
                }

                string reason = "task wan't success";
                if (f != null)
                {
                    reason = f.localizedMessage;
                    if (f.fault.IsNotNull())
                    {
                        foreach (LocalizableMessage detail in f.fault.faultMessage.OrEmpty())
                        {
                            if (detail.message.IsNotNull())
                            {
                                ZenvoNor.Provider.VM.VMware.Logger.Out.Trace1("Detail Error : {0}", detail.message);
                            }
                        }
                    }
                }

                Trace.Log(reason);
                throw new OperationException(reason);
            }
        }

        protected bool IsWorkGroupSetting(CustomProfile customProfile)
        {
            OperatingSystemType osType = DbUtil.GetOperatingSystemType(customProfile);
            // For the Linux, Suse and Red types, the identification settings decide. Every other
            // type counts as workgroup without inspecting the profile.
            switch (osType)
            {
                // Linuxの場合は対象外
                // 通常の識別子設定で弾かれると思うが、念のためほかのルートも弾いておく
                case OperatingSystemType.Linux:
                case OperatingSystemType.Suse:
                case OperatingSystemType.Red:
                    break;
                // WINDOWSの場合
                // Windowsはこの処理に来る時点でUserDataを保持している
                // ここで判定できるまで待ち受ける必要ないのでしない
                default:
                    return true;
            }

            // 識別設定取得
            Identification id = Identification.Convert(customProfile.OsCustomDefinition);

            // 識別子ドメイン参加 起動待ちしない
            return IsWorkGroupSetting(id);
        }

        /// <summary>
        /// Null settings count as workgroup. A domain needs a join domain, an admin name and a
        /// non-null password, and an empty password is accepted. Failing that, a workgroup name
        /// means workgroup, and having neither throws.
        /// </summary>
        protected bool IsWorkGroupSetting(Identification id)
        {
            // 識別設定チェック
            if (id == null)
            {
                // 識別設定なしでもワークグループ扱いとする
                return true;
            }

            if (String.IsNullOrEmpty(id.JoinDomain) == false
                && String.IsNullOrEmpty(id.DomainAdmin) == false
                && id.DomainAdminPassword != null)
            {
                // 全て条件を満たす場合はドメイン
                return false;
            }

            if (String.IsNullOrEmpty(id.JoinWorkgroup) == false)
            {
                // 念のためワークグループ指定もチェック
                return true;
            }

            // ドメインとワークグループの片方は指定されているので、ここに来る事はないはずだが・・・
            throw new OperationException("Domain or Workgroup is needed");
        }

        /// <summary>
        /// With EnableWaitForFixedTime non-zero, it always sleeps WaitForFixedTime seconds, default
        /// 120. Otherwise it sleeps that long only for domain-join profiles, and a workgroup setup
        /// returns at once. The sleep blocks the worker thread directly.
        /// </summary>
        protected void WaitForFixedTime(CustomProfile customProfile)
        {
            int iEnable = (int)registry.GetRegistryValue("EnableWaitForFixedTime", 0);
            Trace.Log("EnableWaitForFixedTime : " + iEnable);

            int iTime = (int)registry.GetRegistryValue("WaitForFixedTime", 120);
            Trace.Log("WaitForFixedTime : " + iTime);

            if (iEnable != 0)
            {
                System.Threading.Thread.Sleep(iTime * 1000);
                return;
            }

            bool bWgSetting = IsWorkGroupSetting(customProfile);

            if (bWgSetting == true)
            {
                Trace.Log("WorkGroup Setting.");
                return;
            }

            System.Threading.Thread.Sleep(iTime * 1000);
        }

        /// <summary>
        /// Signature matching a leveled NotifyMessage that takes format arguments.
        /// </summary>
        internal delegate void NotifyMessageMethod(EventHistoryLevel level, string messageFormat, params object[] args);

        protected void CheckManagerConnectionStatus()
        {
            CheckManagerConnectionStatus(Manager);
        }

        /// <summary>
        /// A manager in Maintenance status fails the operation with its URL in the message; any
        /// other status passes.
        /// </summary>
        protected void CheckManagerConnectionStatus(Manager manager)
        {
            if (manager.ConnectionStatus == ConnectionStatus.Maintenance)
            {
                Uri u = DbUtil.BuildUrl(manager);
                string m = string.Format(Resource.VMServerDisconnected, u.ToString());
                Trace.Log(m);
                throw new OperationException(m);
            }
        }

        /// <summary>
        /// Both machines must be present and resolve to datacenters with the same Identifier.
        /// </summary>
        protected void CheckSameDatacenter(Machine a, Machine b)
        {
            if (a == null || b == null)
            {
                throw new OperationException(Resource.VMServerIsNotUnderSameDC);
            }          
            PhysicalGroup pa = DbUtil.GetDatacenterByMachine(a);
            PhysicalGroup pb = DbUtil.GetDatacenterByMachine(b);
            if (pa.Identifier != pb.Identifier)
            {
                throw new OperationException(
                    string.Format(Resource.VMServerIsNotUnderSameDCWithName, a.Name, b.Name));
            }
        }

        protected string GetManagerName(Manager manager)
        {
            if (manager.IpAddress != null && !manager.IpAddress.Equals(IPAddress.Any) && !manager.IpAddress.Equals(IPAddress.Broadcast))
            {
                return manager.IpAddress.ToString();
            }

            if (!String.IsNullOrEmpty(manager.HostName))
            {
                return manager.HostName;
            }

            throw new OperationException("Internal Error.");
        }

        /// <summary>
        /// Only machines with a non-empty ExtendedUuid take part. For each primary FT VM, the
        /// machine whose ExtendedUuid matches its InstanceUuid, ignoring case, is found. The
        /// machines listed in the primary FT config's instanceUuids, minus the primary itself, are
        /// stored as its secondaries. Primaries with no matching machine or no instance list are
        /// skipped.
        /// </summary>
        protected void UpdateVMwareFTRelation(Machine[] machines, VirtualMachine[] primaries)
        {
            // FT設定がされているMachinesが対象になる
            // FT設定がされていないものは判定を行っても意味ないので
            var targetMachines = machines.Where(m => m.ExtendedUuid != Guid.Empty);

            // プライマリ側のVMの一覧を取得し、設定をすすめる
            foreach (var primary in primaries.Where(v => v.IsPrimary))
            {
                // FTのプライマリ側のVMのMachine設定を実施
                Machine primaryMachine = targetMachines.FirstOrDefault(m => string.Compare(m.ExtendedUuid.ToString(), primary.InstanceUuid, true) == 0);
                if (primaryMachine != null)
                {
                    // FTのプライマリ側のVMの設定を使用してセカンダリ側のMachineを登録
                    var config = primary.FtInfo as FaultTolerancePrimaryConfigInfo;
                    if (config.instanceUuids != null)
                    {
                        Machine[] seconderyMachines = targetMachines
                                                        .Where(m => Array.Exists(config.instanceUuids, i => string.Compare(i, m.ExtendedUuid.ToString(), true) == 0))
                                                        .Except(new Machine[] { primaryMachine }).ToArray();
                        DbUtil.UpdateVMwareFTRelation(primaryMachine, seconderyMachines);
                    }
                }
            }
        }

        #region ExceptionHandling

        /// <summary>
        /// for ChangeState
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        protected bool ExpectedPowerOn(MethodFault fault)
        {
            return this.ExpectedPowerStatus(fault, VirtualMachinePowerState.poweredOn);
        }

        /// <summary>
        /// for ChangeState
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        protected bool ExpectedPowerOff(MethodFault fault)
        {
            return this.ExpectedPowerStatus(fault, VirtualMachinePowerState.poweredOff);
        }

        /// <summary>
        /// for ChangeState
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        protected bool ExpectedSuspended(MethodFault fault)
        {
            return this.ExpectedPowerStatus(fault, VirtualMachinePowerState.suspended);
        }

        /// <summary>
        /// Accepts a fault only when it is an InvalidPowerState whose IsExistingState reports the
        /// given power state. A null fault and any other fault type give false, so CheckTaskResult
        /// still throws for them.
        /// </summary>
        protected bool ExpectedPowerStatus(MethodFault fault, VirtualMachinePowerState power)
        {
            // PowerStatus未設定 = 一致から外れる
            if (fault == null)
            {
                return false;
            }

            // Fault検証
            var invalidPowerState = fault as InvalidPowerState;
            if (invalidPowerState == null)
            {
                return false;
            }

            return invalidPowerState.IsExistingState(power);
        }

        /// <summary>
        /// TALTANOR_APP, VCENTERが「MGMT」かどうかをチェックする
        /// </summary>
        /// <param name="machine">チェック対象のMachine</param>
        /// <returns>チェック結果</returns>
        protected bool CheckMachineSubTypeIsMgmt(Machine machine)
        {
            // True when the machine is neither of the two app subtypes tested; Not() negates the
            // combined check.
            return (machine.IsTaltanorApp() || machine.IsVCenterApp()).Not();
        }

        /// <summary>
        /// Walks the map and uses the first rule whose predicate matches. It builds the mapped type
        /// with the message and the original as inner exception, and returns it through the throw
        /// and catch below. When no rule matches, the input comes back unchanged, and null passes
        /// straight through.
        /// </summary>
        private Exception ConvertException(Exception exception)
        {
            // 無効値は引き継がせる
            if (exception.IsNull())
            {
                return exception;
            }

            // 対象の例外を新しい例外に変換することを試みる。
            // 該当なし、もしくは変奇種の例外発生時にはそのまま返す。
            try
            {
                foreach (KeyValuePair<Predicate<Exception>, Type> m in ExceptionMap)
                {
                    // 変換対象に該当するか
                    if (m.Key(exception))
                    {
                        Exception newException = Activator.CreateInstance(m.Value, exception.Message, exception) as Exception;
                        throw newException; //変換したら例外を発行
                    }
                }

                // 結果逃した、何もしていないと同じ状態
                return exception;
            }
            catch (Exception converted)
            {
                // このメソブは意図的に例外を生成する。
                return converted;
            }
        }

        /// <summary>
        /// 途中で発生した例外をキャッチして、それを変換するルールを登録する。
        /// 変換先のクラスのコンストラクタはメッセージと内側の例外の2つを受け取れるように定義する。
        /// </summary>
        protected void SetExceptionMap(Predicate<Exception> predicate, Type after)
        {
            // Registering the same predicate instance again replaces its target type. The map is
            // cleared on the next resume, so rules must be set before each suspend they should
            // cover.
            ExceptionMap[predicate] = after;
        }
        #endregion
    }
}
