/*
 * Reboots a VMware virtual machine in two phases. Phase 1 connects, refreshes the VM and checks
 * the host and its tasks. It then powers the VM on if it is off, or reboots it if the guest is
 * running, and waits for the guest to run; in any other state it throws InvalidStateException.
 * Phase 2 optionally waits for a green heartbeat, reconnects for vCenter appliance machines,
 * refreshes the VM and writes its status to the CMDB. The vm field carries the VM found in phase 1
 * into phase 2, and onlyCallApi ends phase 1 as soon as the power API call completes.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>マシンをクイックリブートする
	/// </summary>
	public class QuickReboot : PowerOperation, IReboot, IRebootRequest
	{
		/// <summary>
		/// Set in phase 1 and read in phase 2, so phase 2 depends on phase 1 having run in this
		/// instance.
		/// </summary>
		private VirtualMachine vm;
		private bool onlyCallApi;

		public QuickReboot(Manager manager, Machine machine, bool onlyCallApi = false)
			: base(manager, machine, VMwareOperation.GetTimeout("Reboot", 600))
		{
			this.onlyCallApi = onlyCallApi;
		}

		protected override void WorkerImpl(int phase)
		{
			// Any machine that is not a VMware VM gets an ArgumentException; a phase other than 1
			// or 2 does nothing.
			if (IsVMwareVirtualMachine(Machine))
			{
				switch (phase)
				{
					case 1:
						WorkerPhase1();
						break;
					case 2:
						WorkerPhase2();
						break;
				}
				return;
			}
			throw new ArgumentException(Resource.InternalError);
		}

		private void WorkerPhase1()
		{
			VMwareOperation.Trace.Log("called : " + Machine.Name);

			CheckManagerConnectionStatus();

			Manager vmsManager = null;
			// A vCenter appliance VM is reached through its VMS manager from the database; every
			// other machine uses this operation's manager.
			if (Machine.IsVCenterApp())
			{
				vmsManager = DbUtil.GetVmsManager(Machine);
			}
			else
			{
				vmsManager = this.Manager;
			}
			Connection conn = GetConnection(vmsManager);
			vm = FindVirtualMachine(conn, Machine);
			vm.RefreshAll();
			CheckAssociatedEsxState(vm);
			CheckNoActiveTask(vm);

			// 状態変更直前の状態をログ出力しておく
			VMwareOperation.Trace.Log(string.Format("Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}]", vm.ToolsStatus, vm.PowerState, vm.HeartbeatStatus, vm.GuestState));
			VMwareOperation.Trace.Log("IpAddress = " + vm.IPAddress);
			
			// ゲストのOS状態が安定状態になるまで待つ
			try
			{
				// A timeout here is swallowed, and the decision below uses whatever state the VM
				// has reached.
				WaitForStable(vm);
			}
			catch (TimeoutException) { }

			if (vm.PowerState == VirtualMachinePowerState.poweredOff)
			{
				// PoweredOffならPowerOn
				base.Timeout = VMwareOperation.GetTimeout("Startup", 600) * 1000;
				VMwareOperation.Trace.Log("Start PowerOn : " + Machine.Name);
				WaitFor(vm.PowerOn(), ExpectedPowerOn);

				if (onlyCallApi)
				{
					ProgressPercentage = 100;
					VMwareOperation.Trace.Log("ok : " + Machine.Name);
					return;
				}
				ProgressPercentage = 20;
				VMwareOperation.Trace.Log("Start Wait OS Status == Running : " + Machine.Name);
				SuspendUntil(vm, GuestState.running);
				VMwareOperation.Trace.Log("ok : " + Machine.Name);
				return;
			}

			if (vm.GuestState == GuestState.running)
			{
				// PoweredOnならReboot
				VMwareOperation.Trace.Log("Start Reboot : " + Machine.Name);
				if (Machine.IsTaltanorApp())
				{
					// SSC論理構成プロファイルアプリケーションは、ゲストOS云々ではなくHyper-Vの
					// シャットダウン/サスペンドのように、ゲストOSのシャットダウンを実行する必要がある
					if (!RebootRequestGuestOs())
					{
						VMwareOperation.Trace.Log("Failed to send shutdown." + Machine.Name);
						NotifyMessage(Resource.FailedToSendGuestOsCommand, Machine.Name, "shutdown.exe");
						// If the guest shutdown command fails, a plain VM reboot is issued. Either
						// path then reports 100 and returns without waiting for the guest to run.
						vm.Reboot();
					}

					ProgressPercentage = 100;
					VMwareOperation.Trace.Log("ok : " + Machine.Name);
					return;
				}

				// When no task is returned, the power-off and power-on waits are skipped and the
				// flow goes straight on to the progress and wait steps.
				Task task = vm.TryRebootAndPowerOff();
				if (task != null)
				{
					WaitFor(task, ExpectedPowerOff);
					WaitFor(vm, VirtualMachinePowerState.poweredOff);

					// 電源オフ直後の短時間に電源オンすると、ゲストOSが止まることがある。
					// 計画的メンテナンス停止に入る前にレジストリに保存されている時間だけ、待つ
					WaitBeforePowerOnTask();
					
					WaitFor(vm.PowerOn(), ExpectedPowerOn);
				}
				if (onlyCallApi)
				{
					ProgressPercentage = 100;
					VMwareOperation.Trace.Log("ok : " + Machine.Name);
					return;
				}
				ProgressPercentage = 20;

				// PowerOnを呼び出した時点では、再起動までにかかる時間は分からない（BIOSチェックにかかる時間なども加味される）
				// タイムアウトを長めに指定していても、大量に再起動を掛けると、その分掛かるのでタイムアウトが発生する可能性がある
				// そのため、ハードコーディングではあるが、先に固定で待っておいて、ポーリングの開始を遅らせる
				int m = (int)VMwareOperation.registry.GetRegistryValue("FixedWaitTimeQuickReboot", 60);
				VMwareOperation.Trace.Log(string.Format("wait for {0}sec : {1}", m, Machine.Name));
				OptinalWait(m);

				VMwareOperation.Trace.Log("Start Wait OS Status == Running : " + Machine.Name);
				SuspendUntil(vm, GuestState.running);
				VMwareOperation.Trace.Log("ok : " + Machine.Name);
				return;
			}

			// ゲストOSが起動できていないので、遅延させる
			string e = string.Format(Resource.QuickRebootNotInvoke, Machine.Name, vm.PowerState, vm.GuestState);
			VMwareOperation.Trace.Log(e);
			throw new InvalidStateException(e);
		}

		private void WorkerPhase2()
		{
			VMwareOperation.Trace.Log("called : " + Machine.Name);

			HeartBeatOptionalWait();

			if (Machine.IsVCenterApp())
			{
				// Waits until the vCenter server accepts connections again, then finds the VM
				// afresh, because the phase-1 connection went through the restarted appliance.
				WaitForConnectedVCenterServer();

				// vCenterの再起動している場合、下記の処理で接続時に失敗してしまう
				Connection conn = GetConnection(this.Manager);
				vm = FindVirtualMachine(conn, Machine);

				// 未コマンド待ちになっているかを確認
				this.WaitFor(vm, GuestState.running);
			}

			// With argument 0 this sleeps only if WaitAfterQuickReboot is set to a positive value.
			OptinalWait(0);
			vm.RefreshAll();	// cacheを捨てる
			UpdateCmdbMachineStatus(PowerStatus.Normal,
			VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus));
			ProgressPercentage = 100;

			VMwareOperation.Trace.Log("ok : " + Machine.Name);
		}

		protected override void ResumeWorkerLog()
		{
			base.ResumeWorkerLog();

			VMwareOperation.Trace.Log(OperationName + " : " + Machine.Name);
		}

		private void OptinalWait(int waitTime)
		{

			// The registry value replaces the argument whenever it is present: an argument of 60
			// with no entry sleeps 60 seconds, and an entry of 0 skips the sleep.
			int registTime = (int)VMwareOperation.registry.GetRegistryValue("WaitAfterQuickReboot", waitTime);
			if (registTime > 0)
			{
				System.Threading.Thread.Sleep(registTime * 1000);
			}
		}

		private void HeartBeatOptionalWait()
		{
			// The heartbeat wait runs only when QuickRebootWithHB equals 1; it uses the vm field
			// set in phase 1 or just above.
			if ((int)VMwareOperation.registry.GetRegistryValue("QuickRebootWithHB", 0) == 1)
			{
				VMwareOperation.Trace.Log("Start Wait Heartbeat == green : " + Machine.Name);
				WaitFor(vm, ManagedEntityStatus.green);
				CheckHeartbeatStatus(vm, ManagedEntityStatus.green);
			}
		}

		/// <summary>
		/// ゲストOSのシャットダウン機能を使って、サーバを再起動させます
		/// </summary>
		/// <returns>うまくいけばtrue</returns>
		private bool RebootRequestGuestOs()
		{
			CustomProfile profile = DbUtil.GetCustomProfile(Machine);
			GuestOsAuth auth = GuestOsAuth.Create(Machine, profile, vm.GuestId, "TaltanorAppAccount", "TaltanorAppPassword");
			// Without valid guest credentials the caller falls back to vm.Reboot().
			if (!auth.IsValid)
			{
				return false;
			}

			// ゲストOSのシャットダウンには時間がかかる場合がある。待ち時間の設定はできるだけ長めに
			int wait = RegistryUtility.TryGetDword("TaltanorAppTimeout", 15);
			// With the default of 15 this builds /C "shutdown /r /t 15", so the guest restarts
			// after a 15-second delay.
			string opt = string.Format("/C \"shutdown /r /t {0}\"", wait);
			GuestProgramSpec spec = new GuestProgramSpec { arguments = opt, programPath = @"C:\Windows\System32\cmd.exe" };
			GuestOsCommand goc;
			try
			{
				goc = new GuestOsCommand(vm, auth, spec);
				goc.Execute();
				// Success means the command's output call returns 0; any exception is logged and
				// counted as failure.
				goc.WaitForProcess(TimeLeft / 1000);

				// waitが少し余裕がある秒数になっているので、あまり時間がないかもしれない
				return (goc.GetOutput(TimeLeft / 1000) == 0);
			}
			catch (Exception e)
			{
				ZenvoNor.Provider.VM.VMware.Logger.Out.Exception(e);
				return false;
			}
		}
	}
}
