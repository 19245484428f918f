/*
 * Common base for placement parts. The sealed Invoke fixes the run order: it records the job id on
 * the thread, validates parameters, runs InvokeImpl, rethrows any stored exception, sets progress
 * to 100, and always calls Cleanup. It also provides machine-state predicates and a progress
 * scaler driven by TargetProgress. SetReportingEvent forwards engine or workflow events into this
 * part's status, messages and event log. Parameters are read from PartsParams through typed
 * lookups that report missing values.
 */
using System;
using System.Diagnostics;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
	public abstract class OptimalPlacementParts : PartBase
	{
		#region const member variable
		/// <summary>
		/// Registry key read in the constructor. Only the value 1 enables faulted-host use.
		/// </summary>
		const string keyFaultedStrategy = "UseFaultedVMS";
		#endregion

		#region readonly static variables
		protected static readonly EngineLogger Error = EngineLogger.Error;
		protected static readonly EngineLogger Warning = EngineLogger.Warning;
		protected static readonly EngineLogger Info = EngineLogger.Info;
		protected static readonly EngineLogger Trace = EngineLogger.Trace1;
		protected static readonly EngineLogger Verbose = EngineLogger.Trace5;
		#endregion

		#region member variables

		bool useFaultedHost;

		/// <summary>
		/// Set through the Exception property. Invoke throws it after InvokeImpl returns, so a part
		/// can finish its work and still fail.
		/// </summary>
		System.Exception exception;
		/// <summary>
		/// Start and end of the range that SetAdjustedProgress maps 0..100 onto. Until
		/// TargetProgress is set, the range is 0..100 and values pass through unchanged.
		/// </summary>
		int progressFrom;
		int progressTo = 100;
		#endregion

		public OptimalPlacementParts()
		{
			// Read once per instance. A missing value falls back to 0, so the flag stays false.
			useFaultedHost = 1 == EngineRegistry.GetValue(keyFaultedStrategy, 0);
		}

		#region protected properties
		/// <summary>
		/// name of this class
		/// </summary>
		protected string TypeName
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// placement engine factory object instance
		/// </summary>
		protected IEngineFactory EngineFactory
		{
			get { return DefaultEngineFactory.Instance; }
		}

		/// <summary>
		/// handled exception
		/// </summary>
		protected System.Exception Exception
		{
			get { return exception; }
			set { exception = value; }
		}

		protected bool UseFaultedHost
		{
			get { return useFaultedHost; }
		}
		#endregion

		#region Invoke

		/// <summary>
		/// Execute parts process
		/// </summary>
		public sealed override void Invoke()
		{
			// Errors from validation, InvokeImpl or the stored exception are logged at Error level
			// and rethrown. Cleanup runs in finally whether the run succeeds or fails.
			try
			{
				Trace.Log("called : JobId=" + this.JobId);
				// The job id is set on the thread before any subclass code runs.
				ThreadLocal.JobId = this.JobId;
				ValidatePartsParams();
				InvokeImpl();

				// throw exception when exception handled
				if (exception != null) throw exception;

				// Progress 100 is reached only when nothing was thrown.
				Progress = 100;

			}
			catch (System.Exception e)
			{
				Error.Log(string.Format("exception... {0}", e.ToString()));
				throw;
			}
			finally { Cleanup(); }
		}

		#endregion

		#region protected methods

		protected abstract void InvokeImpl();

		protected virtual void ValidatePartsParams() { }
		protected virtual void Cleanup() { }

		/// <summary>
		/// Only the Inhibition maintenance status counts as invalid. There is no null check, so the
		/// machine must not be null.
		/// </summary>
		protected static bool IsInvalidState(Machine machine)
		{
			return machine.MaintenanceStatus == MaintenanceStatus.Inhibition;
		}

		protected static bool IsValidState(Machine machine)
		{
			return !IsInvalidState(machine);
		}

		#endregion

		#region protected method for state (reserved or unreserved)
		/// <summary>
		/// A machine counts as reserved when the lock manager refuses a Reserve lock for this
		/// JobId. A null machine gives false here, so IsNotReserved(null) is true; the managed,
		/// faulted and running checks below treat null the same way.
		/// </summary>
		protected bool IsReserved(Machine machine)
		{
			if (machine == null) return false;
            return !ASLockManager.GetInstance().CanLock(this.JobId, machine.Identifier, ASLockManager.LockAction.Reserve);
		}

		protected bool IsNotReserved(Machine machine)
		{
			return !IsReserved(machine);
		}
		#endregion

		#region protected method for state (managed or unmanaged)
		protected bool IsManaged(Machine machine)
		{
			if (machine == null) return false;
			return machine.ManagedStatus == ManagedStatus.Managed;
		}

		protected bool IsNotManaged(Machine machine)
		{
			return !IsManaged(machine);
		}
		#endregion

		#region protected methods for state (fault or not)
		protected bool IsFaulted(Machine machine)
		{
			if (machine == null) return false;
			// Threshold counts as faulted, as well as Faulted itself.
			return machine.HardwareStatus == HardwareStatus.Threshold || machine.HardwareStatus == HardwareStatus.Faulted;
		}

		protected bool IsNotFaulted(Machine machine)
		{
			return !IsFaulted(machine);
		}
		#endregion

		#region protected methods for state (Running or not)
		protected bool IsRunning(Machine machine)
		{
			if (machine == null) return false;
			return machine.RunningStatus == RunningStatus.Running;
		}

		protected bool RestrainedVmPowerOn(Machine machine)
		{
			if (machine == null) return false;
			// This is a bit test, so the result is true whenever the RestrainedVMPowerON flag is
			// set, whatever other sub-status bits are set.
			return (machine.ManagedSubStatus & ManagedSubStatus.RestrainedVMPowerON) == ManagedSubStatus.RestrainedVMPowerON;
		}
		#endregion

		#region protected method for tweeking progress
		/// <summary>
		/// Write-only. It captures the current Progress as the start of the range. For example,
		/// with Progress at 20, setting 100 maps later reports onto 20..100.
		/// </summary>
		protected int TargetProgress
		{
			set
			{
				progressFrom = this.Progress;
				progressTo = value;
			}
		}

		/// <summary>
		/// Set Progress value adjusting range to (progessTo - progressFrom)
		/// </summary>
		/// <param name="original"></param>
		protected void SetAdjustedProgress(int original)
		{
			// Integer arithmetic multiplies before dividing. With the range 20..100, an input of
			// 33 gives 20 + 80*33/100 = 20 + 26 = 46.
			Progress = progressFrom + (progressTo - progressFrom) * original / 100;
		}
		#endregion

		#region protected methods for logging (StatusDescripition)
		/// <summary>
		/// Each handler ignores events whose sender is not an IEngine. Progress is rescaled, the
		/// description becomes StatusDescription, and messages are re-sent with this part's
		/// progress. Event-log entries go to NotifyEvent, and log targets are forwarded only when
		/// Machines is set.
		/// </summary>
		protected void SetReportingEvent(IEngine engine)
		{
			engine.ProgressChanged += (sender, args) => {
				// インタフェースをIEngineに変更したので、以下キャストは不要となるが念のため
				IEngine engine2 = sender as IEngine; if (engine2 == null) return;
				SetAdjustedProgress(engine2.Progress);
			};
			engine.DescriptionChanged += (sender, args) => {
				// インタフェースをIEngineに変更したので、以下キャストは不要となるが念のため
				IEngine engine2 = sender as IEngine; if (engine2 == null) return;
				this.StatusDescription = engine2.Description;
			};
			engine.MessageNotified += (sender, args) => {
				// インタフェースをIEngineに変更したので、以下キャストは不要となるが念のため
				IEngine engine2 = sender as IEngine; if (engine2 == null) return;
				MessageEventArgs msgArgs = args as MessageEventArgs; if (msgArgs == null) return;
				// Message and level are kept, but the progress is replaced with this part's own
				// overall value.
				MessageEventArgs newArgs = new MessageEventArgs(msgArgs.Message, msgArgs.Level, this.Progress);
				StatusDescriptionWithLevel(this, newArgs);
			};
			engine.EventLogNotified += (sender, args) => {
				// インタフェースをIEngineに変更したので、以下キャストは不要となるが念のため
				IEngine engine2 = sender as IEngine; if (engine2 == null) return;
				EventLogArgs a = args as EventLogArgs; if (a == null) return;
				this.NotifyEvent(a);
			};

            engine.EventCreateDescriptionLogTargetNotified += (sender, args) => {
				// インタフェースをIEngineに変更したので、以下キャストは不要となるが念のため
				IEngine engine2 = sender as IEngine; if (engine2 == null) return;
				MachineLogTargetEventArgs e = args as MachineLogTargetEventArgs; if (e == null) return;
                if (e.Machines == null) return;
                this.CreateDescriptionLogTarget(e);
			};		
		}

		/// <summary>
		/// Same bridging for a Workflow: its Status feeds StatusDescription, and senders that are
		/// not a Workflow are ignored.
		/// </summary>
		protected void SetReportingEvent(Workflow workflow)
		{
			workflow.ProgressChanged += (sender, args) => {
				Workflow flow = sender as Workflow; if (flow == null) return;
				SetAdjustedProgress(flow.Progress);
			};
			workflow.StatusChanged += (sender, args) => {
				Workflow flow = sender as Workflow; if (flow == null) return;
				this.StatusDescription = flow.Status;
			};
			workflow.NotifyMessageHandler += (sender, args) => {
				Workflow flow = sender as Workflow; if (flow == null) return;
				MessageEventArgs msgArgs = args as MessageEventArgs; if (msgArgs == null) return;
				MessageEventArgs newArgs = new MessageEventArgs(msgArgs.Message, msgArgs.Level, this.Progress);
				StatusDescriptionWithLevel(this, newArgs);
			};
			workflow.EventLogNotified += (sender, args) => {
				Workflow engine = sender as Workflow; if (engine == null) return;
				EventLogArgs a = args as EventLogArgs; if (a == null) return;
				this.NotifyEvent(a);
			};

			workflow.CreateDescriptionLogTargetEventHandler += (sender, args) =>
			{
                Workflow flow = sender as Workflow; if (flow == null) return;
			   // The arguments are already typed here, so only null needs checking.
			   MachineLogTargetEventArgs e = args; if (e == null) return;
               if (e.Machines == null) return;
               CreateDescriptionLogTarget(e);
			};
		}

		#region StatusDescription Logging

		/// <summary>
		/// Update StatusDescription with writing trace log.
		/// </summary>
		protected void UpdateStatusDescription(string format, params object[] args)
		{
			// The text is formatted once and used for both the status and the trace log.
			String content = String.Format(format, args);
			StatusDescription = content;
			Trace.Log(content);
		}
		#endregion

		#region Notity Event
		// 明示的にStatusDescriptionを設定する必要あり。
		// NotifyAndLogの誤用を防ぐために追加
		protected void NotifyMessage(EventHistoryLevel level, string format, params object[] args)
		{
			// Sends the message with the part's current progress. Unlike NotifyAndLog, it writes
			// no trace log.
			string content = String.Format(format, args);
			MessageEventArgs msgArgs = new MessageEventArgs(content, level, this.Progress);
			this.StatusDescriptionWithLevel(this, msgArgs);
		}

		protected void NotifyAndLog(EventHistoryLevel level, string format, params object[] args)
		{
			string content = String.Format(format, args);
			StatusDescriptionWithLevel(this, new MessageEventArgs(content, level, this.Progress));
			Trace.Log(content);
		}

		protected void NotifyEvent(EventLogArgs args)
		{
			// Null arguments or a null message are dropped without writing anything.
			if (args == null || args.Message == null) return;
			this.PutEventLog(args.Message, args.Type, args.EventLogId);
		}

		protected void NotifyEvent(EventLogEntryType type, PlacementEventId eventId, string messageFormat, params object[] args)
		{
			// The enum id is passed on as its integer value.
			NotifyEvent(type, (int)eventId, messageFormat, args);
		}

		protected void NotifyEvent(EventLogEntryType type, int eventLogId, string messageFormat, params object[] args)
		{
			string message = String.Format(messageFormat, args);
			EventLogArgs args2 = new EventLogArgs(message, type, eventLogId);
			NotifyEvent(args2);
		}
		#endregion

		#region Notifyd Message and Event
		public void NotifyMessageAndEvent(EventHistoryLevel level, PlacementEventId eventLogId, string messageFormat, params object[] args)
		{
			// The history level decides the event-log entry type. The same format and arguments
			// then produce both the status message and the event-log text.
			EventLogEntryType type = EventLogArgs.ConvertType(level);
			this.NotifyMessage(level, messageFormat, args);
			this.NotifyEvent(type, eventLogId, messageFormat, args);
		}
		#endregion


		protected void CreateDescriptionLogTarget(MachineLogTargetEventArgs args)
		{
            // After the null check, this calls the two-argument overload, passing this part as the
            // source.
            if (args == null) return;
            CreateDescriptionLogTarget(this, args);
		}

		#endregion

		#region IntegrationExportPartsparameter
		/// <summary>
		/// 引数のオブジェクト取得
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected bool TryGetParameter<T>(string key, out T value) where T : class
		{
			// A missing key, a stored null and a value of another type all give null. Each of
			// these returns false and is traced.
			value = default(T);
			if (PartsParams.ContainsKey(key))
			{
				value = PartsParams[key] as T;
			}
			if (value == null)
			{
				Trace.Log("{0} is not specified.", key);
			}
			return (value != null);
		}

		/// <summary>
		/// 引数の値取得
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected bool TryGetValueParameter<T>(string key, out T value) where T : struct
		{
			// default(T) is both the initial value and the value left on failure.
			return this.TryGetValueParameter<T>(key, out value, default(T));
		}

		/// <summary>
		/// 引数の値取得
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		protected bool TryGetValueParameter<T>(string key, out T value, T defaultValue) where T : struct
		{
			// If the lookup or the unboxing cast throws, value keeps defaultValue. Unboxing needs
			// the exact type, so a boxed int read as long fails and returns false, as does a
			// stored null.
			value = defaultValue;
			try
			{
				value = (T)PartsParams[key];
			}
			catch
			{
				Trace.Log("{0} is not specified.", key);
				return false;
			}
			return true;
		}
		#endregion
	}
}
