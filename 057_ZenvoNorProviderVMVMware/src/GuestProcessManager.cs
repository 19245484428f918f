/*
 * Wraps a vSphere guest process manager so callers can start, list and terminate processes and
 * read environment variables inside a virtual machine's guest OS. Each of these calls sends this
 * object's reference, the target VM's reference and guest credentials through Conn.VimService.
 * Every remote call logs, lets thread aborts pass untouched, hands SOAP faults to
 * VmwareSdkException.ThrowException and wraps any other failure in OperationException with the
 * VimApiExecutionError message. The utility helpers read ListProcessesInGuest results and treat a
 * process with no exit code as still running. A caller can therefore start a program, keep its
 * pid, and poll GetReturnCodeInGuest until it returns a non-empty array.
 */
using System;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using VimApi;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// GuestProcessManager:GuestProcessManager用ラッパークラス
    /// </summary>
    public class GuestProcessManager : ManagedObject
    {
        #region ManagedObjectReference

        /// <summary>
        /// Yields the type name "GuestProcessManager", not a vSphere property.
        /// </summary>
        public static String CLASS
        {
             get
             {
                  return typeof(GuestProcessManager).Name;
             }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="conn">vSphereへのコネクション</param>
        /// <param name="mor">ManagedObjectReference</param>
        public GuestProcessManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// Builds the wrapper from a property-collector result: the base gets the object reference,
        /// and the returned property set is then applied through UpdateProperties.
        /// </summary>
        public GuestProcessManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        #endregion // ManagedObjectReference

        #region Property Table

        /// <summary>
        /// Adds no entries, so only the base table's property names are known for this type.
        /// </summary>
        protected override Dictionary<String, Type> CreatePropertyTable()
        {
            Dictionary<String, System.Type> propTable = base.CreatePropertyTable();
            return propTable;
        }
        #endregion

        #region CreateSubclassArray

        // GuestProcessManagerの配列を生成する。

        public static GuestProcessManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Array.ConvertAll keeps length and order and builds one wrapper per reference through
            // the connection's factory; a null array throws ArgumentNullException.
            return Array.ConvertAll(mors, conn.CreateGuestProcessManager);
        }

        public static GuestProcessManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateGuestProcessManager);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Linuxのシェル向けに引数をダブルクォートで囲み、特殊文字をエスケープする。
        /// </summary>
        public static String EscapedArgumentInLinux(String argument)
        {
            // Backslashes are doubled first, because doing it after the other replacements would
            // double the backslashes they add. Example: a"b$c becomes "a\"b\$c", so inside the
            // double quotes the shell keeps the quote and dollar sign literal instead of ending
            // the string or expanding a variable.
            return String.Format("\"{0}\"",
                argument.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("`", "\\`").Replace("$", "\\$"));
        }

        public bool IsInProcessCommand(GuestProcessInfo info)
        {
            // A process whose exit code was never set counts as still running; a null entry counts
            // as not running.
            return info != null && !info.exitCodeSpecified;
        }

        public GuestProcessInfo[] FindAllInProcessCommand(GuestProcessInfo[] info)
        {
            // A null list yields an empty array, which callers read as nothing still running.
            if (info == null)
            {
                return new GuestProcessInfo[0];
            }
            return Array.FindAll(info, IsInProcessCommand);
        }

        public int ConvertExitCode(GuestProcessInfo info)
        {
            if (info == null || !info.exitCodeSpecified)
            {
                // int.MinValue is the marker for a null entry or a process still running, since
                // neither has an exit code to report.
                return int.MinValue;
            }
            return info.exitCode;
        }

        /// <summary>
        /// 全プロセスが終了している場合のみ終了コードを返す。実行中のプロセスがあれば空配列を返す。
        /// </summary>
        public int[] GetReturnCodeInGuest(VirtualMachine vm, GuestAuthentication auth, long[] pids)
        {
            var processes = ListProcessesInGuest(vm, auth, pids);
            var inProcess = FindAllInProcessCommand(processes);
            // Any running process makes the whole result empty, so callers never see a partial set
            // of exit codes.
            if (inProcess.Length != 0)
            {
                return new int[0];
            }
            // Exit codes come back in the order the service returned the processes.
            return Array.ConvertAll(processes, ConvertExitCode);
        }

        #endregion

        #region vSphere Methods
        public GuestProcessInfo[] ListProcessesInGuest(VirtualMachine vm, GuestAuthentication auth, long[] pids)
        {
            ManagedClass.Info.Log("called");
            try
            {
                return Conn.VimService.ListProcessesInGuest(this.Self, vm.Self, auth, pids);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Rethrown here so a thread abort is not logged and wrapped by the general handler
                // below.
                throw;
            }
            catch (SoapException e)
            {
                ManagedClass.Trace.Log("VMware ListProcessesInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                // ThrowException gets the formatted message and the fault; if it returns without
                // throwing, the bare throw below rethrows the original SoapException.
                VmwareSdkException.ThrowException(errorMsg, e);
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware ListProcessesInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                // Any non-SOAP failure is wrapped in OperationException, with the same message and
                // the original as inner exception.
                throw new OperationException(errorMsg, e);
            }
        }

        public String[] ReadEnvironmentVariableInGuest(VirtualMachine vm, GuestAuthentication auth, String[] names)
        {
            ManagedClass.Info.Log("called");
            try
            {
                // Returns the values of the named variables as read in the guest with auth's
                // credentials; failures are handled as in ListProcessesInGuest.
                return Conn.VimService.ReadEnvironmentVariableInGuest(this.Self, vm.Self, auth, names);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (SoapException e)
            {
                ManagedClass.Trace.Log("VMware ReadEnvironmentVariableInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(errorMsg, e);
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware ReadEnvironmentVariableInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(errorMsg, e);
            }
        }

        public long StartProgramInGuest(VirtualMachine vm, GuestAuthentication auth, GuestProgramSpec spec)
        {
            ManagedClass.Info.Log("called");
            try
            {
                // This pid is what ListProcessesInGuest, GetReturnCodeInGuest and
                // TerminateProcessInGuest later take to find the process.
                long pid = Conn.VimService.StartProgramInGuest(this.Self, vm.Self, auth, spec);
                ManagedClass.Info.Log("Start PID: " + pid);
                return pid;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (SoapException e)
            {
                ManagedClass.Trace.Log("VMware StartProgramInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(errorMsg, e);
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware StartProgramInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(errorMsg, e);
            }
        }

        /// <summary>
        /// プログラムを起動し、指定秒数待機する。
        /// </summary>
        public long StartProgramInGuest(VirtualMachine vm, GuestAuthentication auth, GuestProgramSpec spec, int sleepTime)
        {
            long pid = StartProgramInGuest(vm, auth, spec);
            // sleepTime is in seconds: 5 blocks the calling thread for 5000 ms after the start,
            // and zero or a negative value skips the wait. The pid is returned either way.
            if (sleepTime > 0)
            {
                System.Threading.Thread.Sleep(sleepTime * 1000);
            }
            return pid;
        }

        public void TerminateProcessInGuest(VirtualMachine vm, GuestAuthentication auth, long pid)
        {
            ManagedClass.Info.Log("called: " + pid);
            try
            {
                // Nothing is returned, so success shows only as the absence of an exception.
                Conn.VimService.TerminateProcessInGuest(this.Self, vm.Self, auth, pid);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (SoapException e)
            {
                ManagedClass.Trace.Log("VMware TerminateProgramInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(errorMsg, e);
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware TerminateProgramInGuest API failed. Reason : " + e.Message);
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(errorMsg, e);
            }
        }
        #endregion
    }
}
