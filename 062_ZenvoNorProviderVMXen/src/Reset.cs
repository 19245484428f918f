/*
 * Hard-resets a Xen VM through XenAPI and rejects physical hosts with NotSupportedException. It
 * checks host liveness and power state, then waits on the Semaphore property, which is not
 * overridden here. Host liveness is checked again after the wait. It issues only a hard reboot and
 * releases the slot. Finally it waits for Running and records power On with OS Off in the CMDB.
 */
using System;
using System.Net;
using System.Threading;

using CookComputing.XmlRpc;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	#region Reset

	public class Reset : XenPowerOperation, IReset
	{
		/// <summary>
		/// Seconds, converted by the constructor to milliseconds: the default 600 becomes 600000
		/// ms.
		/// </summary>
		private static readonly string	KEY_TIMEOUT			= "ResetTimeout";
		private static readonly int		defaultTimeout		= 600;

		public Reset(Manager manager, Machine machine)
							: base(manager, machine, XenOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{ }

		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log(string.Format(START_LOG, "Reset", Machine.Name));

			GetSession();

			if (!IsVM()) {
				throw new NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
			}

			XenRef<XenAPI.VM> vm = GetReference<XenAPI.VM>(Machine);
			if (vm == null) {
				// A missing VM reference is reported with the connection-error message.
				throw new OperationException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
			}

			XenAPI.VM vmInstace = XenApiWrapper.GetRecord(Session, vm, CancelLock);

			// An empty resident_on falls back to the host from SelectHost, as in Reboot.
			XenRef<Host> serverRef = XenApiUtility.IsNotEmptyReference(vmInstace.resident_on) ? vmInstace.resident_on : GetReference<Host>(SelectHost());

			if (!GetHostLiveState(serverRef)) {
				throw new InvalidStateException(string.Format("{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, Machine.Name));
			}
			vm_power_state currentState = GetPowerState(vm);
			CheckInvalidPowerStatus(currentState, vm_power_state.Halted);
			CheckInvalidPowerStatus(currentState, vm_power_state.Suspended);

			// Annex3-2-52.When semaphore is information acquisition success,wait in semaphore and check the status.
			XenOperation.Debug.Log("semaphore wait -> start.");
			DateTime start = DateTime.Now;
			// On timeout nothing was acquired, and the finally below is never entered.
			if (!Semaphore.WaitOne(semaphoreTimeout, false)) {
				throw new TimeoutException(Resources.XEN_SEMAPHORE_TIMEOUT);
			}
			try {
				XenOperation.Debug.Log("semaphore wait -> end.");
				ExtendTimeout(start);
				// Liveness is rechecked because the host may have changed while queued.
				if (!GetHostLiveState(serverRef)) {
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
				}
				try {
					// Annex3-2-54. check of allowed_operations for executing target operation
					CheckOperationEnable(vm, vm_operations.hard_reboot);

					XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_hard_reboot", Machine.Name));
					// There is no clean attempt and no fallback. Other exceptions, including
					// timeouts, propagate after the finally releases the slot.
					WaitFor(XenAPI.VM.async_hard_reboot(Session, vm));
				} catch (XmlRpcException e1) {
					XenOperation.Error.Log(e1.Message);
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e1);
				} catch (WebException e2) {
					XenOperation.Error.Log(e2.Message);
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e2);
				}

				// T-2-23-78. After succeeding in operation(REBOOT), waiting for times
				XenOperation.Debug.Log("Wait after poweron");
				WaitAfterPoweron();
			} finally {
				//Annex3-2-52. Release semaphore when operation is done.
				Semaphore.Release();
				XenOperation.Debug.Log("semaphore -> releace.");
			}
			// caution : allowed_operations equals "hard_reboot" for execute_monitor but vm_power_status equals ON for cmdb_monitor.
			// to ensure that CMDB not break, "hard_reboot" allowed_operation doesn't wait for allowed_operations but
			// wait vm_power_status is ON.
			CheckPowerState(vm, vm_power_state.Running);
			XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after Reset.  PowerStatus:[ON] OS:[Off]", Machine.Name));
			// The OS status is recorded as Off, whereas Reboot records On.
			UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Off);

			XenOperation.Debug.Log(string.Format(END_LOG, "Reset", Machine.Name));
		}
	}
	#endregion
}
