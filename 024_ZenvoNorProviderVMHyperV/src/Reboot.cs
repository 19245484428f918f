/*
 * Reboots either a virtual machine or the Hyper-V host itself, choosing the path with IsVM. For a
 * VM, WorkerImpl only shuts it down through TakeOfflineStopVM. When ResumeImpl is invoked, the
 * phase field steers it: first it powers the VM back on in Phase2, then it continues the startup
 * checks through StartupResumeImpl. ResumeExceptionProcess reads the same field, so errors in
 * phase 3 go to the startup handler. For a host, the reboot is refused when the host cannot be
 * reached or is off, or when running VMs block it; otherwise the host is rebooted and the code
 * waits for it to go down and come back.
 */
#region using
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;
#endregion

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 再起動オペレーションのコマンド実装クラス
    /// </summary>
    public class Reboot : HyperVPowerOperation, IReboot
    {
        /// <summary>
        /// タイムアウトのプロパティ名です。
        /// </summary>
        private static readonly string KEY_VMSERVER_REBOOT_TIMEOUT = "VMServerRebootTimeout";

        /// <summary>
        /// デフォルトのタイムアウト(秒)です。
        /// </summary>
        private static readonly int defaultVMServerRebootTimeout = 2400;

        /// <summary>
        /// Kept in a field because ResumeImpl and Phase2 use the VM after WorkerImpl has returned.
        /// </summary>
        private HyperVVM vm;
        /// <summary>
        /// Starts at 2. ResumeImpl runs Phase2 at 2, after raising it to 3, and runs
        /// StartupResumeImpl at 3.
        /// </summary>
        private uint phase = 2;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">再起動マシン</param>
        public Reboot(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }

        /// <summary>
        /// worker実装部分
        /// </summary>
        protected override void WorkerImpl()
        {
            //パラメタからマシンの種類(ホスト/ゲスト)を判定
            //仮想マシンを再起動
            if (IsVM())
            {
                RebootVM();
            }
            //ハイパーバイザを再起動
            else
            {
                RebootHost();
            }
        }

        /// <summary>
        /// VM再起動
        /// </summary>
        private void RebootVM()
        {
            // The shutdown step uses the inherited shutdown timeout setting, converted from
            // seconds to milliseconds; Phase2 replaces it later with a startup deadline.
            Timeout = GetTimeout(KEY_SHUTDOWN_TIMEOUT, defaultShutdownTimeout) * 1000;

            vm = this.SearchVM(RequiredVMInfo.NIC | RequiredVMInfo.IsClustered);

            PowerStatus status = vm.TryGetPowerStatus();

            //電源ステータスの確認
            CheckInvalidPowerStatus(status, PowerStatus.Suspend);

            ProgressPercentage = 20;

            //状態電源OFFなら次のステップへ
            if (PowerStatus.PowerOff == status)
            {
                // An already halted VM skips the shutdown and is started at once; phase then
                // becomes 3, so the next resume goes straight to the startup checks.
                Trace.Log("already halted.");
                Phase2();
                phase++;
                return;
            }

            //VMシャットダウン
            this.TakeOfflineStopVM(vm);
        }

        /// <summary>
        /// ResumeImpl処理を実装します。
        /// </summary>
        protected override void ResumeImpl()
        {
            if (phase == 2)
            {
                // The phase is raised before Phase2 runs, so an exception thrown inside Phase2 is
                // routed by ResumeExceptionProcess to the startup handler.
                phase++;
                Phase2();
                return;
            }
            else if (phase == 3)
            {
                this.StartupResumeImpl(vm);
            }
        }

        /// <summary>
        /// VM起動
        /// </summary>
        private void Phase2()
        {
            // The new Timeout is relative to ElapsedTime: with 90000 ms already elapsed and a 300
            // s startup setting, it becomes 90000 + 300000 = 390000 ms.
            ProgressPercentage = 50;
            //再起動中の状態を仮設定
            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Stopped);

            //起動準備
            Timeout = ElapsedTime + GetTimeout(KEY_STARTUP_TIMEOUT, defaultStartupTimeout) * 1000;

            //起動実行
            uint retVal = vm.PowerOn(out this.job);

            //戻り値の確認
            WaitForJobCompleted(retVal);

            //電源ステータスの確認
            CheckPowerState(vm, PowerStatus.PowerOn);

            //"電源ON","正常"に設定
            UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Stopped);

            //適用されたIPのMACチェック
            this.CheckOperationSystemStatus(vm);
        }

        /// <summary>
        /// リジューム例外処理
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns>例外。例外発生しない場合<code>NULL</code></returns>
        protected override Exception ResumeExceptionProcess(Exception e)
        {
            // Only phase 3 failures count as startup failures; earlier failures get the base
            // handling.
            if (phase == 3)
            {
                return StartupResumeExceptionProcess(e);
            }
            else
            {
                return base.ResumeExceptionProcess(e);
            }
        }

        /// <summary>
        /// VMサーバ再起動
        /// </summary>
        private void RebootHost()
        {
            // 2400 s by default, giving 2400000 ms for the whole host reboot.
            this.Timeout = GetTimeout(KEY_VMSERVER_REBOOT_TIMEOUT, defaultVMServerRebootTimeout) * 1000;

            //HostManager取得
            Manager mgr = DaoUtility.GetHostManagerByHost(this.Machine);

            // ThreadAbortException is rethrown unchanged. A connection failure is treated as a
            // host that is already off and is reported as unable to reboot.
            try
            {
                //scope取得
                this.Scope = GetScope(mgr, true);
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (ConnectionException)
            {
                Trace.Log("Cannot connect. Maybe already off. end.");
                //VMサーバが終了しているのでエラーコード変更
                throw new OperationException(string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_CANNOT_REBOOT_VMSERVER, mgr.HostName));
            }
            catch (ManagementException e)
            {
                ManagementErrorException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, mgr.HostName), e);
            }

            // A host that reports PowerOff is refused in the same way as one that cannot be
            // reached.
            PowerStatus status = Scope.GetPowerStatus();
            Trace.Log("scope:" + Scope.Hostname + " current power status:" + status);

            //VM起動状態の電源断かの判定
            if (status == PowerStatus.PowerOff)
            {
                Trace.Log("already off. end.");
                //VMサーバが終了しているのでエラーコード変更
                throw new OperationException(string.Format(Resources.MSG_CANNOT_REBOOT_VMSERVER, mgr.HostName));
            }

            //VM情報の取得
            List<Machine> machines = DaoUtility.GetMachines(mgr);
            // The host's VMs are keyed by Guid and matched against each registered machine's Uuid.
            Dictionary<Guid, HyperVVM> vmDic = Scope.GetVMList(RequiredVMInfo.ShutdownCheck);

            //VMの稼働状態の確認
            foreach (Machine m in machines)
            {
                HyperVVM vm = null;
                if (!vmDic.TryGetValue(m.Uuid, out vm))
                {
                    // A registered machine that the host does not report is skipped rather than
                    // treated as an error.
                    Debug.Log("VM({0}) is missing.", m.Name);
                    continue;
                }
                else if (vm.PowerStatus == PowerStatus.PowerOn)
                {
                    // On a cluster node, any running VM blocks the reboot. On a standalone host,
                    // only a running VM whose startup action is none blocks it.
                    if (Scope.Cluster != null)
                    {
                        Error.Log(m.Name + " is on. Shutdown all the VMs before rebooting a cluster node.");
                        throw new InvalidStateException(string.Format(Provider.VM.HyperV.Resources.MSG_VM_NOT_OFF, m.Name));
                    }

                    if (vm.StartupAction == HyperVWMIBase.STARTUP_ACTION_NONE)
                    {
                        Error.Log(m.Name + " is on and will not start after rebooting host.");
                        throw new InvalidStateException(Provider.VM.HyperV.Resources.MSG_ACTIVE_VM_EXISTS);
                    }
                }
            }

            {
                Scope.UpdateOSInfo();

                // The boot time is read before the reboot and passed to WaitForHostOff.
                DateTime lastBootUpTime = Scope.LastBootUpTime;

                //再起動実行
                uint retVal = Scope.Reboot();

                // Any nonzero result fails the operation with the code as eight hex digits; for
                // example, 5 is shown as 0x00000005.
                if (retVal != 0)
                {
                    throw new OperationException(string.Format(Resources.MSG_VMS_REBOOT_ERROR, "0x" + retVal.ToString("X8")));
                }

                ProgressPercentage = 20;

                //再起動状態から停止状態の状態変化待ち
                WaitForHostOff(Scope, lastBootUpTime);

                if (mgr.ConnectionStatus != ConnectionStatus.Normal)
                {
                    HyperVOperation.UpdateManagerConnectionStatus(mgr, ConnectionStatus.Abnormal);
                }

                ProgressPercentage = 50;

                //再起動状態から起動完了状態の状態変化待ち
                WaitForHostOn(Scope);

                if (mgr.ConnectionStatus != ConnectionStatus.Normal)
                {
                    HyperVOperation.UpdateManagerConnectionStatus(mgr, ConnectionStatus.Warning);
                }

                // The host ends as powered on but with OS status Down.
                ProgressPercentage = 80;

                //"電源ON","異常"に設定
                UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Down);
            }
        }

    }
}
