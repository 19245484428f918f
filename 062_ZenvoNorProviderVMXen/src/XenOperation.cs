/*
 * Provides a base for operations that drive a Xen pool through the XenAPI bindings, plus a
 * per-level logger that tags each message with the class and method that called it. Subclasses
 * override WorkerImpl, and the sealed Worker wraps it. Worker maps web, XML-RPC, XenAPI Failure
 * and other exceptions to a user notification, a log entry and OperationCompleted(false), and
 * treats a thread abort as a cancel. Asynchronous XenAPI tasks are awaited through WaitFor, which
 * records the task so CancelProcessImpl can cancel it, then confirms the task's status and
 * destroys it. Each wait helper builds a watcher helper and hands it to OperationWait, which runs
 * a XenWatcher against the remaining time and CancelLock. Session, factory and current task belong
 * to each instance, while the registry readers, mutex and lock object are static and shared by all
 * operations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using CookComputing.XmlRpc;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Log classes for XenProvider
    /// </summary>
    internal class Logger
    {
        // depth of logging function
        private static readonly int stackFrameDepth = 2;

        // log level
        private DLevel level;

        // class memberss
        public static Logger Error = new Logger(DLevel.ERROR);
        /// <summary>
        /// One shared instance per level; the XenOperation properties below hand out these same
        /// objects rather than creating new ones.
        /// </summary>
        public static Logger Warning = new Logger(DLevel.WARNING);
        public static Logger Info = new Logger(DLevel.INFO);
        public static Logger Debug = new Logger(DLevel.DEBUG);
        /// <summary>
        /// TraceAll writes at DLevel.TEST and is exposed to operations under the name Trace.
        /// </summary>
        public static Logger TraceAll = new Logger(DLevel.TEST);      // Trace

        // DebugLog data for XenProvider
        private static DebugLog debugLog = new DebugLog(null ,ProcID.XenProvider , "XenProvider.%d.log");

        /// <summary>
        /// DebugLog data
        /// </summary>
        private static DebugLog DebugLog
        {
            get
            {
                return debugLog;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="level"></param>
        internal Logger(DLevel level)
        {
            this.level = level;
        }

        /// <summary>
        /// output log
        /// </summary>
        /// <param name="message">message</param>
        public void Log(string message)
        {
            // method that outputs log
            string methodName = GetFunctionName(stackFrameDepth);

            // class that outputs log
            string className = GetClassName(stackFrameDepth);

            // message
            string output;
            // When the caller is a subclass's WorkerImpl, the method name is left out and only the
            // class name passed to PutDebugLog identifies the source. For example, a call from
            // WaitFor logs "WaitFor : start.", while a call from WorkerImpl logs just the message.
            if ("WorkerImpl".Equals(methodName))
            {
                // overload may be okay with className
                output = message;
            }
            else
            {
                output = String.Format("{0} : {1}", methodName, message);
            }

            // output log
            DebugLog.PutDebugLog(className, level, true, output);
        }

        /// <summary>
        /// get function name based on depth
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        private static String GetFunctionName(int depth)
        {
            try
            {
                // Frame 0 is this method, frame 1 is Log and frame 2 is whatever called Log, so a
                // stackFrameDepth of 2 names the code that asked for the log.
                StackFrame stkFrame = new StackFrame(depth);

                return stkFrame.GetMethod().Name;
            }
            catch
            {
            }
            // If the frame has no method, GetMethod returns null and reading Name throws. That
            // exception is swallowed, so logging goes ahead with an empty method name instead of
            // failing.
            return String.Empty;
        }


        /// <summary>
        /// get class name based on depth
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        private static String GetClassName(int depth)
        {
            try
            {
                StackFrame stkFrame = new StackFrame(depth);

                // A null DeclaringType ends up in the same catch, giving an empty class name.
                return stkFrame.GetMethod().DeclaringType.Name;
            }
            catch
            {
            }
            return String.Empty;
        }
    }

    /// <summary>
    /// XenProvider operation
    /// </summary>
    public abstract class XenOperation : OperationBase
    {
        /// <summary>
        /// Format strings with an operation-name slot and a target slot, for subclasses' log calls.
        /// </summary>
        internal const string START_LOG = "{0} : start. -> Target:[{1}]";
        internal const string END_LOG = "{0} : end. -> Target:[{1}]";
        internal const string EXECUTE_XENAPI_LOG = "execute XenAPI:{0} -> Target:[{1}]";

        /// <summary>
        /// GetTimeout reads the Xen-specific key first and falls back to this common key.
        /// </summary>
        private static readonly string REGISTRY_PATH_COMMON =
            @"SOFTWARE\CALTETIX\PVM\Provider\VM";

        private static readonly string REGISTRY_PATH =
            @"SOFTWARE\CALTETIX\PVM\Provider\VM\Xen";

        internal static RegistryUtility registry =
            new RegistryUtility(REGISTRY_PATH);
        protected static RegistryUtility regstryCommon =
            new RegistryUtility(REGISTRY_PATH_COMMON);

        /// <summary>
        /// Static and created unowned, so one mutex is shared by every operation in the process.
        /// </summary>
        internal static Mutex ReplaceVMServerMutex = new Mutex(false);
        /// <summary>
        /// Static lock object shared by all operation instances.
        /// </summary>
        internal static Object LockRecover = new Object();

        /// <summary>
        /// These properties let subclasses write Info.Log(...) directly and reach the shared Logger
        /// instances; Trace maps to TraceAll.
        /// </summary>
        internal static Logger Error
        {
            get
            {
                return Logger.Error;
            }
        }
        internal static Logger Warning
        {
            get
            {
                return Logger.Warning;
            }
        }
        internal static Logger Info
        {
            get
            {
                return Logger.Info;
            }
        }
        internal static Logger Debug
        {
            get
            {
                return Logger.Debug;
            }
        }
        internal static Logger Trace
        {
            get
            {
                return Logger.TraceAll;
            }
        }

        /// <summary>
        /// Filled by the GetSession and GetUnManagedSession methods and read through Session and
        /// GetFactory. It stays null until one of them has run, and each call replaces it.
        /// </summary>
        private Session session = null;

        /// <summary>
        /// Holds the task being awaited by WaitFor so that CancelProcessImpl can cancel it. It is
        /// cleared as soon as that wait ends, whether it succeeded or not.
        /// </summary>
        private XenRef<Task> currentTaskReference;

        /// <summary>
        /// Set by GetFactory from the current Session.
        /// </summary>
        private XenApiFactory factory = null;

        protected String OperatingName
        {
            get
            {
                System.Type type =this.GetType();
                // The two clone operation types get display names; any other type reports its own
                // class name in start, end and cancel messages.
                if (type == typeof (DifferentialCloneVM))
                {

                    return "Differential Clone";
                }
                if (type == typeof (FullCloneVM))
                {

                    return "Disk Clone";
                }
                return this.GetType().Name;
            }
        }

        protected XenApiFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">操作対象のManager</param>
        /// <param name="timeout">タイムアウト時間[ミリ秒]</param>
        /// <param name="cancelSupported">取消し操作の可否</param>
        protected XenOperation(Manager manager, Int32 timeout, Boolean cancelSupported) :
            base(manager, cancelSupported)
        {
            // Timeout is in milliseconds and may be lengthened later by ExtendTimeout or by
            // WaitFor when a task times out.
            this.Timeout = timeout;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">操作対象のManager</param>
        /// <param name="timeout">タイムアウト時間[ミリ秒]</param>
        protected XenOperation(Manager manager, Int32 timeout) :
            base(manager, true)
        {
            // This overload always marks the operation as cancellable.
            this.Timeout = timeout;
        }


        /// <summary>
        /// XenApiセッション
        /// </summary>
        protected Session Session
        {
            get
            {
                return this.session;
            }
        }

        /// <summary>
        /// Sealed so every subclass gets the same start and end logging and the same exception
        /// mapping. The end log is written after WorkerImpl returns normally; the catch blocks
        /// other than the abort one all rethrow.
        /// </summary>
        protected sealed override void Worker()
        {
            Info.Log(String.Format(Resources.XEN_LOG_OPERATION_START,OperatingName));

            try
            {
                // Progress is set to 100 only when WorkerImpl returns without an exception.
                this.WorkerImpl();

                // 100 %
                ProgressPercentage = 100;
            }
            catch (WebException e)
            {
                // Connection failures are reported with a fixed server-connection message and then
                // wrapped, so callers see an OperationException.
                NotifyMessage(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
                ErrorProcess(e);
                throw new OperationException(e.Message, e);
            }
            catch (XmlRpcException e)
            {
                // XML-RPC errors get a fixed unmarshalling message and are wrapped in an
                // OperationException in the same way.
                NotifyMessage(Resources.XMLRPC_UNMARSHAL_FAILED);
                ErrorProcess(e);
                throw new OperationException(e.Message, e);
            }
            catch (ThreadAbortException)
            {
                // A thread abort is how cancellation reaches this point; OperationWait raises one
                // when the watcher reports Aborted.
                CancelProcess();
            }
            catch (Failure f)
            {
                // A XenAPI Failure becomes a readable message. The wrapping OperationException,
                // not the Failure, is what ErrorProcess logs and completes the operation with.
                string msgStr = XenApiUtilities.CreateErrorMessage(f);
                NotifyMessage(msgStr);
                OperationException oe = new OperationException(msgStr, f);
                ErrorProcess(oe);
                throw oe;
            }
            catch (Exception e)
            {
                // Any other exception keeps its original type, and throw; preserves its stack
                // trace.
                NotifyMessage(e.Message);
                ErrorProcess(e);
                throw;
            }
            Info.Log(String.Format(Resources.XEN_LOG_OPERATION_END, OperatingName));
        }

        protected virtual void WorkerImpl()
        {
            // Subclasses must override this; the base version sends Worker down its general
            // exception path.
            throw new OperationException("Not implemented");
        }

        private void CancelProcess()
        {
            // Order matters: notify the start, let the subclass cancel, complete the operation as
            // cancelled with no error, then notify the end.
            NotifyMessage(Resources.XEN_LOG_CANCEL_START, OperatingName);

            // ログ出力
            Info.Log("canceled");

            //Implementation of a method to do the cancel process
            CancelProcessImpl();

            //Operation Completion
            OperationCompleted(true, null);

            NotifyMessage(Resources.XEN_LOG_CANCEL_END, OperatingName);
        }

        protected virtual void CancelProcessImpl()
        {
            Trace.Log("start.");
            try
            {
                // Only a task recorded by WaitFor is cancelled. GetSession refreshes the session
                // field before CancelTask uses it.
                if (currentTaskReference != null)
                {
                    GetSession();
                    CancelTask(currentTaskReference);
                }
            }
            catch (Exception ex)
            {
                // Errors while cancelling are logged and swallowed, so CancelProcess still
                // completes the operation and sends its end notification.
                Debug.Log(ex.Message);
                string[] stackTrace = ex.ToString().Split('\n');
                foreach (string stackMsg in stackTrace)
                {
                    Trace.Log(stackMsg);
                }
            }
            Trace.Log("end.");
        }

        protected void CancelTask(XenRef<Task> taskReference)
        {
            Debug.Log("start.");
            // A null reference means there is nothing to cancel.
            if (taskReference == null)
            {
                return;
            }
            List<task_allowed_operations> allowedOperations;
            try
            {
                // If the allowed operations cannot be read, the cancel is skipped and only an
                // error is logged.
                allowedOperations = Task.get_allowed_operations(Session, taskReference);
            }
            catch (Failure f)
            {
                Error.Log(XenApiUtilities.CreateErrorMessage(f));
                return;
            }

            // When the server does not list cancel, nothing is sent and nothing is waited on.
            if (allowedOperations.Contains(task_allowed_operations.cancel))
            {
                Trace.Log("execute cancelling operation.");
                try
                {
                    // A failed cancel request is only traced; the wait below still runs.
                    Task.async_cancel(Session, taskReference);
                }
                catch (Failure f)
                {
                    Trace.Log(XenApiUtilities.CreateErrorMessage(f));
                }
                // waiting for cancel end.
                // ignore aborted operation.
                WaitForAsyncOperation(taskReference, task_status_type.cancelling, false);
            }
        }

        protected void ExtendTimeout(DateTime waitStartTime)
        {
            Trace.Log(String.Format("WaitStartTime:{0}  Timeout:{1}[ms]", waitStartTime.ToString(), Timeout));
            // The time elapsed since waitStartTime is added to Timeout. For example, a wait that
            // started 12.5 s ago raises Timeout from 60000 to 72500 ms; the int cast drops
            // fractions of a millisecond.
            TimeSpan diff = DateTime.Now - waitStartTime;
            Timeout += (int)(diff.TotalSeconds * 1000);
            Trace.Log(String.Format("diff={0}",diff.ToString()));
            Trace.Log(String.Format("Timeout after it changes:{0}[ms]",Timeout));
        }

        private void ErrorProcess(Exception e)
        {
            // The message is logged at error level, then each line of the full exception text at
            // warning level.
            Error.Log(e.Message);
            string[] stackTrace = e.ToString().Split('\n');
            foreach (string stackMsg in stackTrace)
            {
                Warning.Log(stackMsg);
            }

            // Subclass cleanup runs before the operation is marked as failed.
            ErrorProcessImpl(e);
            OperationCompleted(false, e);
        }

        protected virtual void ErrorProcessImpl(Exception e)
        {
            return;
        }

        protected void GetSession()
        {
            // The no-argument form uses this operation's Manager, and both forms store the result
            // in the session field, replacing any earlier one.
            session = SessionManager.Instance.GetSession(Manager, CancelLock);
        }

        protected void GetSession(Manager manager)
        {
            session = SessionManager.Instance.GetSession(manager, CancelLock);
        }

        protected void GetUnManagedSession()
        {
            // Same as GetSession, but the session comes from SessionManager's
            // CreateUnManagedSession.
            session = SessionManager.Instance.CreateUnManagedSession(Manager, CancelLock);
        }

        protected void GetUnManagedSession(Manager manager)
        {
            session = SessionManager.Instance.CreateUnManagedSession(manager, CancelLock);
        }

        protected XenApiFactory GetFactory()
        {
            // Must follow one of the session calls, because the factory is built from the current
            // Session.
            factory = XenApiFactory.GetInstance(Session);
            return Factory;
        }

        protected static Int32 GetTimeout(String regName, Int32 defaultValue)
        {
            // Lookup order is the Xen key, then the common key, then defaultValue. A stored value
            // of zero or less, or one that cannot be read, counts as absent, and the log messages
            // label the value in seconds.
            int value = GetTimeoutFromRegistry(registry, regName);
            if (value > 0)
            {
                Trace.Log(String.Format("The registry of XenProvider is used. Timeout:{0}[sec]", value));
                return value;
            }
            value = GetTimeoutFromRegistry(regstryCommon, regName);
            if (value > 0)
            {
                Trace.Log(String.Format("The registry of VMProvider is used. Timeout:{0}[sec]", value));
                return value;
            }
            Trace.Log(String.Format("Default value is used. Timeout:{0}[sec]", defaultValue));
            return defaultValue;
        }

        private static Int32 GetTimeoutFromRegistry(RegistryUtility registryUtility, String regName)
        {
            try
            {
                // A missing key yields the default 0. A stored value that is not an Int32 fails
                // the cast, which is caught, so it is also treated as 0.
                return (Int32)registryUtility.GetRegistryValue(regName, 0);
            }
            catch { }
            return 0;
        }


        // Function Name : OperationWait(for TaskStatusType)
        // Arguments     : origin - current task status
        // Notes         : Monitors the progress of tasks and transitions to the
        //                 status changes or operation completed.
        //
        protected void WaitForAsyncOperation(XenRef<Task> taskReference, task_status_type origin, Boolean exceptionCheck)
        {
            WaitForAsyncOperation(Manager, taskReference, origin, exceptionCheck);
        }

        protected void WaitForAsyncOperation(Manager manager, XenRef<Task> taskReference, task_status_type origin, Boolean exceptionCheck)
        {
            Trace.Log("start.");

            // Errors raised by the watcher reach the caller only when exceptionCheck is true.
            IWatcherHelper helper =
                new TaskStatusWatcherHelper(taskReference, origin);
            OperationWait(manager, helper, exceptionCheck);
            Trace.Log("end.");
        }

        protected void WaitForHostLiveStatus(XenRef<Host_metrics> hostMetricsReference, Boolean live)
        {
            WaitForHostLiveStatus(Manager, hostMetricsReference, live);
        }

        protected void WaitForHostLiveStatus(Manager manager, XenRef<Host_metrics> hostMetricsReference, Boolean live)
        {
            Trace.Log("start.");

            IWatcherHelper helper =
                new HostLiveStatusWatcherHelper(hostMetricsReference, live);
            // Host liveness waits always pass true, so watcher errors are rethrown.
            OperationWait(manager, helper, true);
            Trace.Log("end.");
        }

        protected void WaitForVMPowerStatus(XenRef<XenAPI.VM> vmReference, vm_power_state origin)
        {
            WaitForVMPowerStatus(Manager, vmReference, origin);
        }

        protected void WaitForVMPowerStatus(Manager manager, XenRef<XenAPI.VM> vmReference, vm_power_state origin)
        {
            Trace.Log("start.");

            IWatcherHelper helper =
                new VMPowerStatusWatcherHelper(vmReference, origin);

            // Power-state waits pass false, so a watcher error is logged but the caller continues.
            OperationWait(manager, helper, false);

            Trace.Log("end.");
        }

        protected void WaitForAllowedOperation(XenRef<XenAPI.VM> vmReference, vm_operations operation)
        {
            WaitForAllowedOperation(Manager, vmReference, operation);
        }

        protected void WaitForAllowedOperation(Manager manager, XenRef<XenAPI.VM> vmReference, vm_operations operation)
        {
            Trace.Log("start.");

            IWatcherHelper helper =
                new VMAllowedOperationWatcherHelper(vmReference, operation);

            // Also passes false, so a watcher error here is logged and not thrown.
            OperationWait(manager, helper, false);

            Trace.Log("end.");
        }

        /// <summary>
        /// Builds a XenWatcher with TimeLeft and CancelLock and runs it through the base
        /// OperationWait. An aborted watch is then turned into a thread abort, so that Worker's
        /// ThreadAbortException path performs the cancel.
        /// </summary>
        private void OperationWait(Manager manager, IWatcherHelper helper,Boolean exceptionCheck)
        {
            Trace.Log("start.");

            // create watcher
            IWatcher watcher = new XenWatcher(manager, helper, TimeLeft, CancelLock);

            // reset time out.
            base.OperationWait(watcher);

            // throw exception for cancel end.
            if (watcher.Aborted == true)
            {
                // This aborts the operation's own thread, which unwinds to Worker's
                // ThreadAbortException handler.
                Thread.CurrentThread.Abort();
            }

            if (watcher.Exception != null)
            {
                Error.Log("watcher exception : " + watcher.Exception.ToString());

                if (exceptionCheck)
                {
                    // When exceptionCheck is false, the watcher's error is only logged and
                    // execution carries on.
                    throw watcher.Exception;
                }
            }

            Trace.Log("end.");
        }

        // common error process
        protected void WaitFor(XenRef<Task> taskReference)
        {
            // Passing false for needTaskRef means the task is destroyed after a successful wait.
            WaitFor(Manager, taskReference, false);
        }

        protected void WaitFor(Manager manager, XenRef<Task> taskReference,Boolean needTaskRef)
        {
            Debug.Log("start.");

            // keep task reference for cancel
            currentTaskReference = taskReference;

            try
            {
                // Waits while the task is pending and rethrows watcher errors, so the catch below
                // cancels and destroys the task.
                WaitForAsyncOperation(manager, taskReference, task_status_type.pending, true);

                // nothing currentTask.
                currentTaskReference = null;
            }
            catch (Exception e)
            {
                try
                {
                    // Cleared first so that a later CancelProcessImpl does not try to cancel the
                    // same task again.
                    currentTaskReference = null;

                    // Task cancellation take time. Extends time-out if a timeout of the task.

                    if (e is TimeoutException)
                    {
                        // add wait time(30 sec) for cancel end
                        Timeout += 30 * 1000;
                    }

                    // On a timeout, 30000 ms has just been added, for example 60000 becomes 90000,
                    // so CancelTask's own wait has time left to finish.
                    CancelTask(taskReference);
                }
                catch (Exception ex2)
                {
                    Error.Log("Task cancel error.");
                    Error.Log(ex2.Message);
                }

                // The task is destroyed whether or not the cancel worked, and then the original
                // exception is rethrown.
                DestoryTask(Session, taskReference);

                throw e;
            }

            // Confirm Task status.
            ConfirmTaskResult(manager, taskReference);

            // With needTaskRef true the task is not destroyed here, so the caller can still read
            // it.
            if (!needTaskRef)
            {
                DestoryTask(Session, taskReference);
            }

            Debug.Log("end.");
        }

        protected void ConfirmTaskResult(Manager manager,XenRef<Task> taskReference)
        {
            Trace.Log("start.");

            // The record is read with a session taken from SessionManager, while the destroy on
            // failure uses the Session field.
            Session getRecordSession = SessionManager.Instance.GetSession(manager, CancelLock);
            Task task = XenApiWrapper.GetRecord(getRecordSession, taskReference, CancelLock);
            if (task == null)
            {
                // This situation is not expected.
                throw new OperationException("Cannot find task information.");
            }
            // A failed task is destroyed and its error_info becomes the OperationException
            // message; any other status returns normally.
            if (task.status == task_status_type.failure)
            {
                Error.Log("detect api failure.");
                String[] errorInfo = task.error_info;
                String message = XenApiUtilities.CreateErrorMessage(errorInfo);
                DestoryTask(Session, taskReference);
                throw new OperationException(message);
            }

            Trace.Log("end.");
        }

        protected void DestoryTask(Session session, XenRef<Task> taskReference)
        {
            Trace.Log("start.");

            try
            {
                Trace.Log("execute task destroying.");
                // Held under CancelLock, the same object handed to SessionManager and XenWatcher.
                lock (CancelLock)
                {
                    Task.destroy(session, taskReference);
                }
            }
            catch (Exception e)
            {
                // Destroy errors are only logged, so cleanup does not replace the exception or
                // result that led here.
                Error.Log("Task destory error.");
                Error.Log(e.Message);
            }

            Trace.Log("end.");
        }
    }
}
