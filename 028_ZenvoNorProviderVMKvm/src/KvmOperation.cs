/*
 * Base for every KVM provider operation. It runs a subclass's WorkerImpl inside a fixed frame:
 * begin and end logging, progress set to 100, exceptions mapped to operation or connection errors,
 * cancellation on thread abort, and connection cleanup. A subclass can suspend by setting
 * suspended and later finish through ResumeProcess. It also holds the operation's connections,
 * obtained through ConnectionManager, and keeps the host manager's stored ConnectionStatus in step
 * with each connect attempt. Static helpers read settings from the KVM registry key, and some fall
 * back to the common VM key.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System.Runtime.ExceptionServices;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm {
	using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

	using RegistryUtility = ZenvoNor.Provider.VM.Xen.RegistryUtility;
	public abstract class KvmOperation : OperationBase
	{
		internal static Logger Error { get { return Logger.Error; } }
		internal static Logger Warning { get { return Logger.Warning; } }
		internal static Logger Info { get { return Logger.Info; } }
		internal static Logger Debug { get { return Logger.Debug; } }
		internal static Logger Trace { get { return Logger.Trace; } }
		internal static Logger TraceAll { get { return Logger.TraceAll; } }

		/// <summary>
		/// While true after WorkerImpl returns, Worker skips the 100% progress, the end log and
		/// CleanUp, leaving the connections open for ResumeProcess, which clears the flag.
		/// </summary>
		protected bool suspended = false;
		protected string ClassName;

		/// <summary>
		/// Set by subclasses or lazily by SearchVM; CleanUp closes it and sets it to null.
		/// </summary>
		private KvmConnection connection;
		internal KvmConnection Connection {
			get { return connection; }
			set { connection = value; }
		}

		private KvmConnection targetConnection;
		internal KvmConnection TargetConnection {
			get { return targetConnection; }
			set { targetConnection = value; }
		}

		private static readonly string REGISTRY_PATH_COMMON = @"SOFTWARE\CALTETIX\PVM\Provider\VM";
		private static readonly string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\Provider\VM\Kvm";
		/// <summary>
		/// registry is always read first. regstryCommon is only a fallback, used by GetTimeout and
		/// GetRegistryDouble.
		/// </summary>
		internal static RegistryUtility registry = new RegistryUtility(REGISTRY_PATH);
		internal static RegistryUtility regstryCommon = new RegistryUtility(REGISTRY_PATH_COMMON);

		/// <summary>
		/// In seconds; the constructors multiply by 1000, so Timeout is kept in milliseconds (600
		/// gives 600000).
		/// </summary>
		private static int defaultTimeout = 600;

		/// <summary>
		/// IsVM and IsVMServer require both flags of the pair to be set, not just one.
		/// </summary>
		internal static MachineType KvmVMType =
			MachineType.VM
			| MachineType.KvmVirtualMachine;
		internal static MachineType KvmVMServerType =
			MachineType.VMServer
			| MachineType.KvmVMServer;

		protected void ExtendTimeout(int seconds) {
			// Converts seconds to milliseconds: ExtendTimeout(120) adds 120000.
			Timeout += seconds * 1000;
		}

		DateTime LockStartTime;
		/// <summary>
		/// Must be called just before waiting on a lock, paired with PostLock afterwards.
		/// </summary>
		protected void PreLock() {
			LockStartTime = DateTime.Now;
		}

		protected void PostLock() {
			// The wait time is added to Timeout so lock contention does not use up the operation's
			// time limit. 100000000 ticks is 10 seconds; a 12.5 second wait is logged and adds
			// 12500 ms.
			TimeSpan elapse = DateTime.Now - LockStartTime;

			if (elapse.Ticks > 100000000)
			{
				Trace.Log("Lock Wait Time: {0}", elapse.TotalSeconds);
			}
			Timeout += (int)(elapse.TotalSeconds * 1000);
		}

		/// <summary>
		/// The timeout argument is stored unchanged, so callers pass milliseconds. The overloads
		/// without it default to 600 seconds, and those without cancelSupported default to
		/// cancellable.
		/// </summary>
		protected KvmOperation(Model.Manager manager, int timeout, bool cancelSupported)
			:base(manager, cancelSupported)
		{
			this.Timeout = timeout;
			this.ClassName = this.GetType().Name;
		}

		protected KvmOperation(Model.Manager manager, int timeout)
			: base(manager, true)
		{
			this.Timeout = timeout;
			this.ClassName = this.GetType().Name;
		}

		protected KvmOperation(Model.Manager manager)
			:base(manager, true)
		{
			this.Timeout = defaultTimeout * 1000;
			this.ClassName = this.GetType().Name;
		}

		protected KvmOperation(Model.Manager manager, bool cancelSupported)
			:base(manager, cancelSupported)
		{
			this.Timeout = defaultTimeout * 1000;
			this.ClassName = this.GetType().Name;
		}

		/// <summary>
		/// インスタンスがVMかどうか
		/// </summary>
		/// <param name="machine">サーバーインスタンス</param>
		/// <returns>インスタンスがVMか否か</returns>
		protected bool IsVM(Model.Machine machine) {
			return (machine.Type & KvmVMType) == KvmVMType;
		}

		/// <summary>
		/// インスタンスがVMサーバーかどうか
		/// </summary>
		/// <param name="machine">サーバーインスタンス</param>
		/// <returns>インスタンスがVMサーバーか否か</returns>
		protected bool IsVMServer(Model.Machine machine) {
			return (machine.Type & KvmVMServerType) == KvmVMServerType;
		}

		/// <summary>
		/// 管理対象固有の処理実行中に発生した例外処理
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Worker() {
			try {
				Info.BeginOperation(ClassName, "WorkerImpl");
				Debug.Log("Timeout:" + Timeout);
				WorkerImpl();
				if (!this.suspended) {
					ProgressPercentage = 100;
					Info.EndOperation(ClassName, "WorkerImpl");
				}
			} catch (Exception e) {
				ExceptionProcess(e);
			} finally {
				if (!this.suspended) {
					CleanUp();
				}
			}
		}

		/// <summary>
		/// 実処理フロー
		/// </summary>
		protected abstract void WorkerImpl();

		/// <summary>
		/// Thread abort becomes a cancellation. Libvirt operation errors and unmanaged SEH errors
		/// become OperationException, and libvirt connection errors become ConnectionException.
		/// Anything else is reported unchanged.
		/// </summary>
		private void ExceptionProcess(Exception e) {
			if (e is System.Threading.ThreadAbortException) {
				CancelProcess();
			} else if (e is LibvirtOperationException) {
				ErrorProcess(new OperationException(e.Message, e));
			} else if (e is LibvirtConnectionException) {
				ErrorProcess(new ConnectionException(e.Message, e));
			} else if (e is System.Runtime.InteropServices.SEHException) {
				Error.Log("Unmanaged Exception. ErrorCode:0x{0:X}", ((System.Runtime.InteropServices.SEHException)e).ErrorCode);
				ErrorProcess(new OperationException(e.Message, e));
			} else {
				ErrorProcess(e);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void CleanUp() {
			if (connection != null) {
				try {
					connection.Close();
				} catch (Exception e) {
					Error.Log("Failed to close. {0}", e.Message);
				}
				connection = null;
			}
			if (targetConnection != null) {
				try {
					targetConnection.Close();
				} catch (Exception e) {
					Error.Log("Failed to close. {0}", e.Message);
				}
				targetConnection = null;
			}
		}

		/// <summary>
		/// The finally block always reports the operation as canceled and sends the cancel message,
		/// even when CancelProcessImpl throws.
		/// </summary>
		private void CancelProcess() {
			try {
				Info.BeginOperation(ClassName, "CancelProcessImpl");
				CancelProcessImpl();
				Info.EndOperation(ClassName, "CancelProcessImpl");
			} catch (Exception e) {
				Debug.Log(e.Message);
				string[] strs = e.ToString().Split('\n');
				foreach (string str in strs) {
					Trace.Log(str);
				}
			} finally {
				OperationCompleted(true, null);
				NotifyMessage(Resources.MSG_CANCEL_END, ClassName);
			}
		}

		/// <summary>
		/// ユーザーキャンセルされた場合の中断時処理
		/// </summary>
		protected virtual void CancelProcessImpl() {
		}

		/// <summary>
		/// A null exception returns at once, so nothing is reported. Failures in notification or
		/// logging are swallowed, so ErrorProcessImpl and the failed completion always follow.
		/// </summary>
		private void ErrorProcess(Exception e) {
			try {
				if (e == null) return;
				ExtendTimeout(120);/// タイムアウトを120秒延長
				NotifyMessage(e.Message);
				Error.Log(e.Message);
				string[] strs = e.ToString().Split('\n');
				foreach (string str in strs) {
					Warning.Log(str);
				}
			} catch { }

			ErrorProcessImpl(e);
			OperationCompleted(false, e);
			try {
				Debug.Log("{0}: Error Process finished.", ClassName);
			} catch { }
		}

		protected virtual void ErrorProcessImpl(Exception e) {
		}

		/// <summary>
		/// Unlike Worker, this always runs CleanUp at the end, even if ResumeImpl sets suspended
		/// again. A resume error is first passed through ResumeExceptionProcess.
		/// </summary>
		protected void ResumeProcess(bool canceled, Exception e) {
			Debug.Log(ClassName);
			suspended = false;
			try {
				if (canceled) {
					CancelProcess();
					return;
				} else if (e != null) {
					ErrorProcess(ResumeExceptionProcess(e));
				} else {
					try {
						ResumeImpl();
						if (!this.suspended) {
							Info.EndOperation(ClassName, "WorkerImpl");
						}
					} catch (Exception ce) {
						ExceptionProcess(ce);
					}
				}
			} finally {
				CleanUp();
			}
		}

		protected virtual void ResumeImpl() {
		}

		/// <summary>
		/// On a TimeoutException it grants 120 more seconds and runs the subclass's cancel hook
		/// before the error is reported. The exception is returned unchanged.
		/// </summary>
		protected virtual Exception ResumeExceptionProcess(Exception e) {
			Trace.Log("Exception : " + e);
			if (e is System.TimeoutException) {
				ExtendTimeout(120);/// タイムアウトを120秒延長
				this.CancelProcessImpl();
			}
			return e;
		}

		/// <summary>
		/// Values of zero or less, and unreadable ones, count as absent. Example: the KVM key has
		/// no value, the common key holds 300, so 300 is returned.
		/// </summary>
		internal static int GetTimeout(string regName, int defaultValue)
		{
			int val = GetTimeoutFromRegistry(registry, regName);
			if (val > 0)
			{
				Trace.Log("Timeout in Kvm Provider Registry: {0}", val);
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

		static int GetTimeoutFromRegistry(RegistryUtility registryUtility, string regName)
		{
			try
			{
				// A missing or non-int value makes the cast throw, and 0 is returned.
				return (int)registryUtility.GetRegistryValue(regName, 0);
			}
			catch { }
			return 0;
		}

		/// <summary>
		/// Reads only the KVM key. A value of the wrong type silently gives the default; other read
		/// errors are also logged.
		/// </summary>
		internal static int GetRegistryInt(string regName, int defaultvalue) {
			try {
				return (int)registry.GetRegistryValue(regName, defaultvalue);
			} catch (Exception e) {
				if (!(e is InvalidCastException))
					Debug.Log("Reg Error: {0}", e);
			}
			return defaultvalue;
		}

		internal static double GetRegistryDouble(string regName) {
			double value;
			string sval;
			sval = GetStringFromRegistry(registry, regName);
			// Values are stored as strings and parsed with double.TryParse; a parsed zero is
			// treated as absent, and 0 is returned when neither key gives a value.
			if (sval != null && double.TryParse(sval, out value) && value != 0) {
				return value;
			}
			sval = GetStringFromRegistry(regstryCommon, regName);
			if (sval != null && double.TryParse(sval, out value) && value != 0) {
				return value;
			}
			return 0;
		}

		internal static ulong GetRegistryUlong(string regName, ulong defaultValue) {
			ulong rtn;
			// Any stored type is accepted through its text form; text that does not parse as ulong
			// gives the default.
			if (!ulong.TryParse(registry.GetRegistryValue(regName, defaultValue).ToString(), out rtn))
				return defaultValue;
			return rtn;
		}

		internal static string GetRegistryString(string regName, string defaultValue) {
			string sval = GetStringFromRegistry(registry, regName);
			// An empty string counts as missing, the same as a non-string or absent value.
			if (string.IsNullOrEmpty(sval))
				return defaultValue;
			return sval;
		}

		internal static bool GetRegistryBool(string regName, bool defaultValue) {
			try {
				// Convert.ToBoolean accepts "True"/"False" text or numbers (non-zero is true);
				// anything else falls back to the default.
				return Convert.ToBoolean(registry.GetRegistryValue(regName, defaultValue));
			} catch { }
			return defaultValue;
		}

		internal static string GetStringFromRegistry(RegistryUtility registryUtility, string regName) {
			try {
				// A non-string value makes the cast throw, so it is reported as null.
				return (string)registryUtility.GetRegistryValue(regName, null);
			} catch { }
			return null;
		}
		#region VM
		internal LibvirtDomain SearchVM(Model.Machine vm, RequiredDomainInfo r) {

			// Reuses the operation's connection when one is set. Otherwise it connects to the VM's
			// host manager and keeps that connection, for CleanUp to close.
			if (connection == null) {
				Manager vmmanager = DaoUtility.GetHostManagerByVM(vm);
				connection = GetConnection(vmmanager);
			}
			var rvm = connection.GetVM(vm, r);
			Debug.Log("{0} on {1}", vm.Name, connection.HostName);
			return rvm;
		}
		#endregion

		/// <summary>
		/// Signature fits a message event, so it can be attached as a handler to forward another
		/// object's messages; an InvalidOperationException from NotifyMessage is only logged.
		/// </summary>
		internal void RelayNotifyMessage(object sender, MessageEventArgs msg) {
			try {
				NotifyMessage(msg.Level, msg.Message);
			} catch (InvalidOperationException) {
				Debug.Log("Failed to relay message. LOG: {0}", msg.Message);
			}
		}

		/// <summary>
		/// Gives "(host1)" for a KVM host manager named host1, and "" for null, other types or an
		/// empty name.
		/// </summary>
		protected string LoggingHostname(Manager m) {
			if (m != null
				&& m.Type == ManagerType.KvmHost
				&& !string.IsNullOrEmpty(m.HostName))
			{
				return string.Format("({0})", m.HostName);
			}
			return "";
		}

		internal KvmConnection GetConnection(Manager vmmanager)
		{
			return GetConnection(vmmanager, false);
		}

		/// <summary>
		/// Unless force is set, a manager marked Disconnect is refused before any connection
		/// attempt. With force, the status updates below still leave Disconnect unchanged, because
		/// they pass force as false.
		/// </summary>
		internal KvmConnection GetConnection(Manager vmmanager, bool force)
		{
			if(!force
				&& vmmanager.ConnectionStatus == ConnectionStatus.Disconnect)
			{
				throw new OperationException(string.Format(Resources.MSG_VMS_DISCONNECT ,vmmanager.HostName));
			}

			KvmConnection conn;
			try
			{
				conn = ConnectionManager.Instance.GetConnection(vmmanager);
				conn.CheckConnection();
				// A successful probe marks the manager Normal. Any failure marks it Error and is
				// rethrown, so callers still see the original exception.
				UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Normal, false);
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (LibvirtConnectionException)
			{
				UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Error, false);
				throw;
			}
			catch (Exception)
			{
				UpdateManagerConnectionStatus(vmmanager, ConnectionStatus.Error, false);
				throw;
			}
			return conn;
		}

		/// <summary>
		/// Writes only when the status actually changes. A failed save to the configuration
		/// database is logged, but the in-memory status keeps the new value.
		/// </summary>
		protected void UpdateManagerConnectionStatus(Model.Manager vmsmanager, ConnectionStatus status, bool force)
		{
			if (!force
			    && vmsmanager.ConnectionStatus == ConnectionStatus.Disconnect)
			{
				return;
			}
			if (vmsmanager.ConnectionStatus != status)
			{
				Debug.Log("{0}: {1} -> {2}", vmsmanager.HostName, vmsmanager.ConnectionStatus, status);
				vmsmanager.ConnectionStatus = status;
				try
				{
					CmdbUtility.UpdateManager(vmsmanager, false);
				}
				catch (System.Threading.ThreadAbortException) { throw; }
				catch (Exception e)
				{
					Debug.Log("Failed to Update Manager's connection Status. Error: {0}", e);
				}
			}
		}
	}
}
