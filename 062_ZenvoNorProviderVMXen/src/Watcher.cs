using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// Program to wait for processing to finish.
	/// </summary>
	internal class XenWatcher : WatcherBase
	{
		#region private

		/// <summary>
		/// Per-poll check that decides when the wait ends; the base class repeats Check until it
		/// returns true or the timeout passes.
		/// </summary>
		private IWatcherHelper helper;

		/// <summary>
		/// Sync lock object
		/// </summary>
		private object CancelLock;

		#endregion

		#region internal

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager">Manager targeted</param>
		/// <param name="helper">Check process</param>
		/// <param name="timeout">Maximum wait time</param>
		/// <param name="cancelLock">Sync lock object</param>
		internal XenWatcher(Manager manager, IWatcherHelper helper, int timeout, object cancelLock)
			: base(manager, timeout)
		{
			this.helper = helper;
			// The same lock object is handed to every helper call, so all XenAPI calls made
			// through it are serialized with other users of this lock.
			this.CancelLock = cancelLock;
		}

		/// <summary>
		/// Check process.
		/// <returns><c>True</c>: Process end.<br/>
		///          <c>False</c>: Waiting for the process complete.
		/// </returns>
		/// </summary>
		protected override bool Check()
		{
			// Get Session
			Session session = SessionManager.Instance.GetSession(this.Manager, this.CancelLock);

			// A session is fetched again on every poll rather than held, so each check runs
			// against whatever session the manager currently provides.
			return helper.Check(session, this.CancelLock);
		}

		#endregion
	}

	/// <summary>
	/// Task status check process.
	/// </summary>
	internal class TaskStatusWatcherHelper : IWatcherHelper
	{
		/// <summary>
		/// Task reference
		/// </summary>
		private string reference;

		/// <summary>
		/// End judgment status
		/// </summary>
		private task_status_type origin;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="taskReference">Task reference</param>
		/// <param name="origin">End judgment status</param>
		internal TaskStatusWatcherHelper(string taskReference, task_status_type origin)
		{
			this.reference = taskReference;
			this.origin = origin;
		}

		/// <summary>
		/// Check if the task status has changed.<br/>
		/// End if Task status is no longer <c>origin</c>.
		/// </summary>
		/// <param name="session">session</param>
		/// <param name="cancelLock">Sync lock object</param>
		/// <returns><c>True</c>: Success, <c>False</c>: Not Succeeded</returns>
		public bool Check(Session session, object cancelLock)
		{
			Logger.TraceAll.Log("start.");
			// Starts as unknown so the log line has a value even though the lock block always
			// overwrites it.
			task_status_type now = task_status_type.unknown;
			double now2 = 0;

			lock (cancelLock)
			{
				now = Task.get_status(session, this.reference);
				// Progress is a fraction from 0 to 1; the log multiplies by 100, so 0.35 is shown
				// as 35%.
				now2 = Task.get_progress(session, this.reference);
			}

			Logger.TraceAll.Log(string.Format("origin = [{0}] now = [{1}] Progress[{2}%]", this.origin.ToString(), now.ToString(), now2 * 100));

			Logger.TraceAll.Log("end.");
			// Ends as soon as the status differs from origin, whether the task succeeded, failed
			// or was cancelled; the caller must inspect the final status itself.
			return now != this.origin;
		}
	}

	/// <summary>
	/// Host thread normal operation confirmation watch process
	/// </summary>
	internal class HostLiveStatusWatcherHelper : IWatcherHelper
	{
		/// <summary>
		/// Target reference
		/// </summary>
		private string reference;

		/// <summary>
		/// End judgment status
		/// </summary>
		private bool distLiveStatus;



		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="hostMetricsReference">Target Host Metrics Reference</param>
		/// <param name="distLiveStatus">End judgment status</param>
		internal HostLiveStatusWatcherHelper(string hostMetricsReference, bool distLiveStatus)
		{
			this.reference = hostMetricsReference;
			this.distLiveStatus = distLiveStatus;
		}



		/// <summary>
		/// Check if the host is normal.
		/// </summary>
		/// <param name="session">session</param>
		/// <param name="cancelLock">Sync lock object</param>
		/// <returns><c>True</c>: Success, <c>False</c>: Not Succeeded</returns>
		public bool Check(Session session, object cancelLock)
		{
			Logger.TraceAll.Log("start.");
			bool now = false;

			lock (cancelLock)
			{
				// The reference is a host metrics reference, not a host reference; passing a host
				// reference here would fail.
				now = Host_metrics.get_live(session, this.reference);
			}

			Logger.TraceAll.Log("end.");
			// Unlike the other helpers, this one ends when the value reaches the target rather
			// than when it leaves a starting value, so it can wait for the host to go down as well
			// as up.
			return now == this.distLiveStatus;
		}
	}

	/// <summary>
	/// VM Power state check process.
	/// </summary>
	internal class VMPowerStatusWatcherHelper : IWatcherHelper
	{
		/// <summary>
		/// VM reference
		/// </summary>
		private string reference;

		/// <summary>
		/// End judgment status
		/// </summary>
		private vm_power_state origin;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vmReference">VM reference</param>
		/// <param name="origin">End judgment status</param>
		internal VMPowerStatusWatcherHelper(XenRef<XenAPI.VM> vmReference, vm_power_state origin)
		{
			this.reference = vmReference;
			this.origin = origin;
		}

		/// <summary>
		/// Check if the Power status status isn't origin.
		/// </summary>
		/// <param name="session">session</param>
		/// <param name="cancelLock">Sync lock object</param>
		/// <returns><c>True</c>: Succeeded, <c>False</c>: Not Succeeded</returns>
		public bool Check(Session session, object cancelLock)
		{
			Logger.TraceAll.Log("start.");
			vm_power_state now = vm_power_state.unknown;
			lock (cancelLock)
			{
			    now = XenAPI.VM.get_power_state(session, reference);
			}
			Logger.TraceAll.Log("end.");

			// Any power state other than origin ends the wait, so a move from Running may end on
			// Halted, Paused or Suspended alike.
			return now != this.origin;
		}
	}

	/// <summary>
	/// VM allowed operation check process.
	/// </summary>
	internal class VMAllowedOperationWatcherHelper : IWatcherHelper
	{
		/// <summary>
		/// Monitoring target object
		/// </summary>
		private string target;

		/// <summary>
		/// Operation name to monitor
		/// </summary>
		private vm_operations checkOperation;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vmReference">VM reference</param>
		/// <param name="operation">Operation to monitor</param>
		internal VMAllowedOperationWatcherHelper(XenRef<XenAPI.VM> vmReference, vm_operations operation)
		{
			this.target = vmReference;
			this.checkOperation = operation;
		}

		/// <summary>
		/// Check if the operation is allowed.
		/// </summary>
		/// <param name="session">session</param>
		/// <param name="cancelLock">Sync lock object</param>
		/// <returns><c>True</c>: Succeeded, <c>False</c>: Not Succeeded</returns>
		public bool Check(Session session, object cancelLock)
		{
			try
			{
				List<vm_operations> list = null;
				lock (cancelLock)
				{
					// The allowed-operations list is refreshed before it is read, so the result
					// reflects the current state rather than a cached one.
					XenAPI.VM.update_allowed_operations(session, this.target);
					list = XenAPI.VM.get_allowed_operations(session, this.target);
				}

				// A null list is treated as "not yet allowed", so polling continues.
				return list != null && list.Contains(this.checkOperation);
			}
			catch (Failure ex)
			{
				String message = XenApiUtilities.CreateErrorMessage(ex);
				Logger.TraceAll.Log(message);
			}
			// A XenAPI failure is logged and counted as not allowed yet, so a transient error
			// keeps the wait going until the timeout instead of aborting it.
			return false;
		}
	}
}
