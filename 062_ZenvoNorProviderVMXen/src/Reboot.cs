/*
 * Reboots either a Xen VM or a physical Xen host through XenAPI, choosing the path with IsVM once
 * a session is open. For a VM it checks the host and power state, takes a slot on a semaphore
 * shared by all Reboot instances, tries a clean reboot and falls back to a hard reboot. It then
 * releases the slot and waits for the VM to be running. For a host it disables the host and
 * refuses if VMs are still resident. Otherwise it reboots the host and marks the machine and its
 * manager in the CMDB.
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
	#region Reboot

	public class Reboot : XenPowerOperation, IReboot
	{
		/// <summary>
		/// Default cap on concurrent VM reboots, used when the RebootMaxParallel setting is absent.
		/// </summary>
		private const int			maxParallelDefault						= 50;
		private const string		REBOOT_PARALLEL							= "RebootMaxParallel";
		/// <summary>
		/// Timeouts are in seconds and are multiplied by 1000 where used, so the default 600
		/// becomes 600000 ms.
		/// </summary>
		private static readonly string	KEY_VM_TIMEOUT						= "RebootTimeout";
		private static readonly int		defaultVmTimeout					= 600;
		private static readonly string	KEY_VMS_TIMEOUT						= "VMServerRebootTimeout";
		private static readonly int		defaultVmsTimeout					= 1800;
		/// <summary>
		/// Shared by every Reboot instance in the process and created once in the static
		/// constructor, so RebootMaxParallel is read only when the type is first used.
		/// </summary>
		private static Semaphore		rebootSemaphore						= null;

		static Reboot()
		{
			int maxParallel = GetMaxParallelReboot();
			// Initial and maximum counts are equal, so all slots start free. With the default 50,
			// a 51st concurrent VM reboot queues in RebootVM.
			rebootSemaphore = new Semaphore(maxParallel, maxParallel);
		}
		/// <summary>
		/// The base timeout is RebootTimeout in milliseconds. RebootHost replaces it with the
		/// longer VMServerRebootTimeout value.
		/// </summary>
		public Reboot(Manager manager, Machine machine)
							: base(manager, machine, XenOperation.GetTimeout(KEY_VM_TIMEOUT, defaultVmTimeout) * 1000)
		{ }

		protected override Semaphore Semaphore
		{
			get { return rebootSemaphore; }
		}

		private static int GetMaxParallelReboot()
		{
			// Reads RebootMaxParallel through the same settings lookup used for timeouts, falling
			// back to 50.
			int result = XenOperation.GetTimeout(REBOOT_PARALLEL, maxParallelDefault);
			return result;
		}

		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log(string.Format(START_LOG, "Reboot", Machine.Name));

			GetSession();

			// GetSession must run first, because both branches use Session for every XenAPI call.
			if (IsVM()) {
				RebootVM();
			} else {
				RebootHost();
			}

			XenOperation.Debug.Log(string.Format(END_LOG, "Reboot", Machine.Name));
		}

		private void RebootVM()
		{
			XenOperation.Debug.Log("start.");

			XenRef<XenAPI.VM> vmRef = GetReference<XenAPI.VM>(Machine);
			if (vmRef == null) {
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
			}

			XenAPI.VM vm = XenApiWrapper.GetRecord(Session, vmRef,CancelLock);
			// If resident_on is empty, the host from SelectHost is used instead, so the liveness
			// check below still has a host to test.
			XenRef<Host> serverRef = XenApiUtility.IsNotEmptyReference(vm.resident_on) ? vm.resident_on : GetReference<Host>(SelectHost());

			if (!GetHostLiveState(serverRef)) {
				throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
			}
			vm_power_state currentState = GetPowerState(vmRef);
			// Halted and Suspended VMs are rejected before queuing, so a VM that is not running
			// never takes a slot.
			CheckInvalidPowerStatus(currentState, vm_power_state.Halted);
			CheckInvalidPowerStatus(currentState, vm_power_state.Suspended);

			// Annex3-2-52.When semaphore is information acquisition success,wait in semaphore and check the status.
			XenOperation.Debug.Log("semaphore wait -> start.");
			DateTime start = DateTime.Now;
			// If semaphoreTimeout elapses, no slot was taken. This is why the try whose finally
			// calls Release starts only after this succeeds.
			if (!Semaphore.WaitOne(semaphoreTimeout, false)) {
				throw new TimeoutException(Resources.XEN_SEMAPHORE_TIMEOUT);
			}
			XenRef<Task> task = null;
			// Everything in this try runs with a slot held. The finally releases it on every
			// outcome, so a failed reboot still frees its slot.
			try {
				XenOperation.Debug.Log("semaphore wait -> end.");
				// Receives the moment the wait began, so time spent queued for a slot can be taken
				// into account for Timeout.
				ExtendTimeout(start);
				// Host liveness is checked again because it may have changed while waiting for the
				// slot.
				if (!GetHostLiveState(serverRef)) {
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
				}

				CheckOperationEnable(vmRef, vm_operations.clean_reboot);

				try {
					// The task is started under CancelLock, the same lock passed to GetRecord, so
					// its creation is serialised with other holders of that lock.
					lock (CancelLock) {
						XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_clean_reboot", Machine.Name));
						task = XenAPI.VM.async_clean_reboot(Session, vmRef);
					}
					ProgressPercentage = 20;
					WaitFor(task);
				} catch (XmlRpcException e1) {
					XenOperation.Error.Log(e1.Message);
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER,e1);
				} catch (WebException e2) {
					XenOperation.Error.Log(e2.Message);
					throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER,e2);
				} catch (ThreadAbortException tae) {
					XenOperation.Error.Log(tae.Message);
					throw;
				} catch (Exception e3) {
					// Any clean-reboot failure other than XML-RPC, web or thread-abort errors
					// falls through to a hard reboot. This includes a timeout while waiting on the
					// task.
					XenOperation.Debug.Log(string.Format("Failed clean reboot({0}) . Call hard reboot ", e3.Message));
					if (e3 is TimeoutException) {
						// A timed-out clean reboot has consumed its budget, so one more
						// RebootTimeout period is added. With defaults, Timeout grows by 600000 ms
						// before the hard reboot is waited on.
						Timeout += XenOperation.GetTimeout(KEY_VM_TIMEOUT, defaultVmTimeout) * 1000;
					}
					// Hard-reboot failures other than XML-RPC or web errors leave this block
					// unchanged and propagate.
					try {
						// Annex3-2-54. After waiting for the disk to update, operate once more when the status returned is not normal shutdown, 
						CheckOperationEnable(vmRef, vm_operations.hard_reboot);

						lock (CancelLock) {
							XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_hard_reboot", Machine.Name));
							task = XenAPI.VM.async_hard_reboot(Session, vmRef);
						}
						ProgressPercentage = 20;
						WaitFor(task);
					} catch (XmlRpcException e4) {
						XenOperation.Error.Log(e4.Message);
						throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER,e4);
					} catch (WebException e5) {
						XenOperation.Error.Log(e5.Message);
						throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER,e5);
					}
				}

				// T-2-23-78. After succeeding in operation(REBOOT), waiting for times
				XenOperation.Debug.Log("Wait after poweron.");
				WaitAfterPoweron();
			} finally {
				//Annex3-2-52. Release semaphore when operation is done
				Semaphore.Release();
				XenOperation.Debug.Log("semaphore -> releace.");
			}

			// The power-state and allowed_operations waits run after the slot is released, so they
			// do not hold a parallel-reboot slot.
			ProgressPercentage = 50;
			CheckPowerState(vmRef, vm_power_state.Running);
			// Wait until allowed_operations is updated to ensure on those 
			XenOperation.Debug.Log("Wait for updating allowed_operations.");
			// The CMDB is marked On/On only once clean_shutdown is allowed again.
			WaitForAllowedOperation(vmRef, vm_operations.clean_shutdown);

			// T-2-23-79
			XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after rebootVM.  PowerStatus:[On] OS:[ON]", Machine.Name));
			UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.On);

			XenOperation.Debug.Log("end.");
		}

		private void RebootHost()
		{
			// Host reboots replace the constructor's budget with a longer one: default 1800 s,
			// i.e. 1800000 ms.
			Timeout = XenOperation.GetTimeout(KEY_VMS_TIMEOUT, defaultVmsTimeout) * 1000;
			XenOperation.Debug.Log("start.");

			XenRef<Host> host = GetReference<Host>(Machine);
			if (host == null) {
				throw new OperationException(string.Format("{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, Machine.Name));
			}

			if (!GetHostLiveState(host)) {
				throw new OperationException(string.Format("{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, Machine.Name));
			}
			OperatingSystemStatus currentStatus = GetOperatingSystemStatus(host);
			// Only an Off operating system status is rejected; any other status proceeds.
			if (currentStatus == OperatingSystemStatus.Off) {
				throw new OperationException(string.Format(Resources.VMS_BAD_POWER_STATE, "", "not Off", currentStatus.ToString()));
			}

			// A found manager has GetMachines called on it before the host is disabled. It is
			// reused at the end to set the manager's connection status.
			Manager selectedManager = GetManager(Machine);
			if (selectedManager != null) {
				GetMachines(selectedManager);
			}
			#region Stop vm otherwize cannot reboot host.
			XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_disable", Machine.Name));
			// The host is disabled first so that no new VMs are started on it while its resident
			// list is checked.
			WaitFor(Host.async_disable(Session, host));

			Host rHost = XenApiWrapper.GetRecord(Session, host, CancelLock);
			// More than one entry in resident_VMs blocks the reboot. The host is re-enabled before
			// throwing so that a refused reboot does not leave it disabled.
			if (rHost.resident_VMs != null && rHost.resident_VMs.Count > 1) {
				XenOperation.Error.Log("PowerOn VM exists on Host.");
				XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_enable", Machine.Name));
				WaitFor(Host.async_enable(Session, host));
				throw new InvalidStateException(string.Format(Resources.XEN_LOG_ACTIVE_VM_EXISTS, Machine.Name));
			}
			#endregion

			// The pool master is rebooted with the synchronous call, and a XenAPI Failure becomes
			// an OperationException. This path does not wait for the host to come back.
			if (IsPoolMaster(Machine)) {
				try {
					XenOperation.Debug.Log(string.Format("Target is PoolMaster. execute XenAPI:{0} -> Target:[{1}]", "reboot", Machine.Name));
					Host.reboot(Session, host);
					//The method call timing of the actual processing finish and the processing end of Reboot are different, so there is a possibility of
					//running simultaneously. It may accidentally cause a timeout in a processing.
					ProgressPercentage = 20;
				} catch (Failure fail) {
					string message	= XenApiUtilities.CreateErrorMessage(fail);
					XenOperation.Error.Log(message);
					throw new OperationException(message, fail);
				}
			} else {
				XenOperation.Debug.Log(string.Format("Target is not PoolMaster. execute XenAPI:{0} -> Target:[{1}]", "async_reboot", Machine.Name));
				// The returned task is not waited on. WaitAfterRebootHost and the HostLive wait
				// below decide when the host is back.
				Host.async_reboot(Session, host);
				//The method call timing of the actual processing finish and the processing end of Reboot are different, so there is a possibility of
				//running simultaneously. It may accidentally cause a timeout in a processing.
				ProgressPercentage = 20;

				// T-2-23-78. After succeeding in operation(REBOOT), waiting for times
				XenOperation.Debug.Log("Wait after rebootHost.");
				WaitAfterRebootHost();

				//Residual VM after reboot finish, because deactivation canceled after waiting for activation of host, it does not become.
				//WaitForHostLiveStatus is applied because deactivation occurs until activation.
				XenOperation.Debug.Log("Wait for HostLive to become [True].");
				// Blocks until the host's metrics report live as true again.
				WaitForHostLiveStatus(Host.get_metrics(Session, host), true);
			}

			XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after rebootHost.  PowerStatus:[ON] OS:[ON]", Machine.Name));
			UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.On);

			XenOperation.Debug.Log(string.Format("Update Manager:[{0}]. ConnectionStatus:[Connected].", DaoUtility.GetHostName(selectedManager)));
			// Only a manager that was found and is not already Connected gets its status updated.
			if (selectedManager != null && selectedManager.ConnectionStatus != ConnectionStatus.Connected) {
				DaoUtility.UpdateManagerConnectionStatus(selectedManager, ConnectionStatus.Connected, true);
			}

			XenOperation.Trace.Log("end.");
		}
	}

	#endregion
}
