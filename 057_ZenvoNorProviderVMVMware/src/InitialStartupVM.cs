/*
 * Powers on a newly deployed VM for the first time and waits for guest customization before
 * refreshing its database record, in two phases. Phase 1 connects and powers the VM on if it is
 * off, retrying once after a delay when the power-on check raises InvalidVMServerException. It
 * then suspends until the VM status is green. Phase 2 checks the heartbeat and waits in turn for
 * host name, IP addresses, sysprep completion and a fixed delay. It then runs the root password
 * step for Linux profiles and updates the CMDB under the machine mutex. conn, targetVM and isDHCP
 * carry state between phases.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware {
	public class InitialStartupVM : PowerOperation, IInitialStartupVM {
		private CustomProfile customProfile;

		Connection conn;
		bool isDHCP;
		VirtualMachine targetVM;

		public Machine VM {
			get {
				return Machine;
			}
		}

		public CustomProfile CustomProfile {
			get {
				return customProfile;
			}
		}

		public InitialStartupVM(Manager manager, Machine vm, CustomProfile customProfile)
			: base(manager, vm, VMwareOperation.GetTimeout("InitialStartupVM", 3600)) {

			this.customProfile = customProfile;

			DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
		}

		protected override void WorkerImpl(int phase) {
			switch (phase) {
				case 1: this.WorkerPhase1(); break;
				case 2: this.WorkerPhase2(); break;
			}
		}

		private void WorkerPhase1() {
			string paramString = this.VM.Name;

			VMwareOperation.Trace.Log("called : " + paramString);

			CheckManagerConnectionStatus();             // ManagerConnectionを監視する
			this.conn = GetConnection(Manager);

			ProgressPercentage = 10;

			targetVM = FindVirtualMachine(conn, this.VM);
			targetVM.RefreshAll();
			VMwareOperation.Trace.Log(string.Format("Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}]",
				targetVM.ToolsStatus, targetVM.PowerState, targetVM.HeartbeatStatus, targetVM.GuestState));
			VMwareOperation.Trace.Log("IpAddress = " + targetVM.IPAddress);

			ProgressLimit = 30;

			// If the retry fails, a LibraryServer manager gets InvalidVMException and others get
			// InvalidVMServerException, both wrapping the first error. Other first-attempt errors
			// become InvalidVMException only for LibraryServer managers and are otherwise rethrown
			// unchanged.
			if (targetVM.PowerState != VimApi.VirtualMachinePowerState.poweredOn) {
				try {
					Task task = WaitForTask(targetVM.PowerOn());
					CheckIsVmUsedByAnotherEsx(task);

				} catch (InvalidVMServerException ex) {
					try {
						VMwareOperation.Trace.Log(ex.Message);
						// The delay comes from registry value "WaitForRetryPowerOn" and defaults
						// to 1; for example, a value of 5 sleeps 5000 ms.
						int sec = (int)VMwareOperation.registry.GetRegistryValue("WaitForRetryPowerOn", 1);
						VMwareOperation.Trace.Log("Retry PowerOn_Task after Sleep : " + sec);

						System.Threading.Thread.Sleep(sec * 1000);

						Task retryTask = WaitForTask(targetVM.PowerOn());
						CheckIsVmUsedByAnotherEsx(retryTask);

					} catch (Exception retryEx) {
						VMwareOperation.Trace.Log(retryEx.Message);
						if (Manager.Type == ManagerType.LibraryServer) {
							throw new InvalidVMException(ex.Message, ex);
						}
						throw new InvalidVMServerException(ex.Message, ex);
					}
				} catch (Exception ex) {
					VMwareOperation.Trace.Log(ex.Message);
					if (Manager.Type == ManagerType.LibraryServer) {
						throw new InvalidVMException(ex.Message, ex);
					}
					throw;
				}
			}

			ProgressLimit = 50;
			// Phase 2 runs only after the VM's status reaches green.
			SuspendUntil(targetVM, VimApi.ManagedEntityStatus.green, true);

			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		private void WorkerPhase2() {
			string paramString = this.VM.Name;

			VMwareOperation.Trace.Log("called : " + paramString);

			CheckHeartbeatStatus(targetVM, VimApi.ManagedEntityStatus.green);
			ProgressPercentage = 50;

			WaitForHostNameConfigured(targetVM, CustomProfile);
			ProgressLimit = 70;

			// The NIC numbers the VM lacks are passed on so the IP wait does not wait on those
			// numbers; isDHCP set here then feeds the sysprep wait.
			int[] invalidNics = GetInvalidNics(targetVM);
			WaitForIpAddressConfigured(targetVM, CustomProfile, invalidNics, out isDHCP);
			ProgressPercentage = 70;

			WaitForSysprepCompletion(targetVM, this.isDHCP);
			WaitForFixedTime(this.CustomProfile);
			ProgressPercentage = 80;

			LinuxCustomizing();
			ProgressPercentage = 90;

			// start is captured before the lock so ExtendTimeout receives the moment that waiting
			// for it began.
			DateTime start = DateTime.Now;

			lock (VMwareMutex.Machine) {
				ExtendTimeout(start);

				UpdateCmdbMachine(targetVM);
			}
			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok : " + paramString);
		}

		protected override void ResumeWorkerLog() {
			base.ResumeWorkerLog();
			VMwareOperation.Trace.Log(OperationName + " : " + this.VM.Name);
		}

		/// <summary>
		/// Returns the numbers from the VM's card count plus one up to MaxVirtualNicNumber; for
		/// example, with 2 cards it returns 3 onward, and with as many cards as the maximum it
		/// returns an empty array.
		/// </summary>
		private int[] GetInvalidNics(VirtualMachine vm) {
			List<int> invalidNics = new List<int>();
			VimApi.VirtualEthernetCard[] nics = vm.GetVirtualDevicesWithoutSnapshot<VimApi.VirtualEthernetCard>();

			for (int i = 1; i <= VirtualMachineConfigSpecBuilder.MaxVirtualNicNumber; i++) {
				if (i > nics.Length) {
					invalidNics.Add(i);
				}
			}

			return invalidNics.ToArray();
		}

		/// <summary>
		/// Only Linux profiles continue; Windows and every other type return at once.
		/// </summary>
		private void LinuxCustomizing() {
			OperatingSystemType ostype = DbUtil.GetOperatingSystemType(this.CustomProfile);
			switch (ostype) {
				case OperatingSystemType.Windows:
					return;

				case OperatingSystemType.Linux:
					VMwareOperation.Trace.Log("called : " + this.VM.Name);
					break;

				default:
					return;
			}

			targetVM.RefreshAll();

			LinuxCustomization linuxCustomization = new LinuxCustomization(conn, targetVM, this.VM, this.CustomProfile);

			try {
				string passwd = linuxCustomization.UpdateLinuxRootPassword();

				// A null password from UpdateLinuxRootPassword means no run-once command is sent.
				if (passwd == null) {
					return;     // Root passwordの変更対応無しです。
				}

				linuxCustomization.SendRunOnceCommand(passwd);
				VMwareOperation.Trace.Log("ok : " + this.VM.Name);

			} catch (Exception ex) {
				Logger.Out.Exception(ex);
				throw new OperationException(ex.Message);
			}
		}
	}
}
