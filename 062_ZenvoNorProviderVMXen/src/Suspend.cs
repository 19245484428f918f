/*
 * Suspends a Xen VM and records it as suspended with the OS off. Host machines, an unknown VM and
 * an unreachable host are rejected first. The power state is passed to CheckInvalidPowerStatus
 * with Halted. A VM that is already suspended skips the API call but still gets the status update.
 * Transport faults from the suspend call are rethrown as InvalidStateException.
 */
using System;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// VM‚ÌI—¹‘€ìŠ®—¹ˆ—“I‚Éˆ—‚·‚é
	/// </summary>
	public class Suspend : XenPowerOperation, ISuspend
	{
		private static readonly string KEY_TIMEOUT = "SuspendTimeout";
		/// <summary>
		/// Seconds; the base receives 600 * 1000 = 600,000 ms unless the setting overrides it.
		/// </summary>
		private static readonly int defaultTimeout = 600;

		public Suspend(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine machine)
			: base(manager, machine, XenOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{ }
		
		/// <summary>
		/// ˆ—‚ÌÀ‘•
		/// </summary>
		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log(string.Format(START_LOG, "Suspend", Machine.Name));
			this.GetSession();
			if (!this.IsVM())
			{
				throw new System.NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
			}

			XenAPI.XenRef<XenAPI.VM> vm = this.GetReference<XenAPI.VM>(this.Machine);
			if (vm == null)
			{
				throw new ZenvoNor.Provider.OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.Machine.Name));
			}
			//  VM‚ª‹N“®‚µ‚Ä‚¢‚é Hosts Žæ“¾
			XenAPI.VM vmApi = XenApiWrapper.GetRecord<XenAPI.VM>(this.Session, vm, this.CancelLock);
			// A VM that is not resident on any host has an empty resident_on, so a host picked by
			// SelectHost is used for the liveness check.
			XenAPI.XenRef<XenAPI.Host> resident_on = 
				XenApiUtility.IsNotEmptyReference(vmApi.resident_on) ? vmApi.resident_on : this.GetReference<XenAPI.Host>(this.SelectHost());

			// VM‘€ì”»’è‚Ì‚½‚ßAHOST‚Ìó‘Ô‚ðŽæ“¾
			if (!this.GetHostLiveState(resident_on))
			{
				throw new ZenvoNor.Provider.InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
			}
			// VM‚Ìó‘Ô‚Ìƒ`ƒFƒbƒN 
			var state = GetPowerState(vm);
			CheckInvalidPowerStatus(state, XenAPI.vm_power_state.Halted);

			// This branch still falls through to the status update, so the stored status is
			// corrected even when no suspend was needed.
			if (state == XenAPI.vm_power_state.Suspended)
			{
				XenOperation.Debug.Log("already suspended.");
			}
			else
			{
				// API‚Ì”»’è
				try
				{
					//  VM‚Ì”»’è
					CheckOperationEnable(vm, XenAPI.vm_operations.suspend);
					XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_suspend", Machine.Name));
					XenAPI.XenRef<XenAPI.Task> taskRef = XenAPI.VM.async_suspend(Session, (string)vm);
					// Progress is set before waiting, so it reads 20 for the whole task.
					ProgressPercentage = 20;
					// After this wait, CheckPowerState confirms Suspended outside the try, so its
					// exceptions are not rewrapped.
					this.WaitFor(taskRef);
				}
				catch (CookComputing.XmlRpc.XmlRpcException re)
				{
					// XML-RPC and web faults are logged and wrapped with the original as inner
					// exception; any other exception propagates unchanged.
					XenOperation.Error.Log(re.Message);
					throw new ZenvoNor.Provider.InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, re);
				}
				catch (System.Net.WebException we)
				{
					XenOperation.Error.Log(we.Message);
					throw new ZenvoNor.Provider.InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, we);
				}

				// ’x‰„‚Ì”»’è
				CheckPowerState(vm, XenAPI.vm_power_state.Suspended);
			}

			XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after suspend. PowerStatus:[Suspend] OS:[Off]", Machine.Name));
			this.UpdateCmdbMachineStatus(ZenvoNor.PowerStatus.Suspend, ZenvoNor.OperatingSystemStatus.Off);
			XenOperation.Debug.Log(string.Format(END_LOG, "Suspend", Machine.Name));
		}
	}
}
