/*
 * Powers on a Hyper-V VM as a job that is waited on, then records the resulting state in the CMDB.
 * InitialStartupVM reuses the same steps with its own timeout setting and keeps a hardware profile
 * for callers. Timeout settings are multiplied by 1000 to give the milliseconds the base operation
 * takes.
 */
namespace ZenvoNor.Provider.VM.HyperV {
    using ZenvoNor;
    using ZenvoNor.Provider;
    using ZenvoNor.Model;
    using System.Management;

    /// <summary>
    /// VM電源ON
    /// </summary>
    public class PowerOn : HyperVPowerOperation, IPowerOn {
        /// <summary>
        /// Setting key and fallback for the timeout; the constructor multiplies the value by 1000,
        /// so the default 120 becomes 120000 ms.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "PowerOnTimeout";
        private static readonly int defaultTimeout = 120;

        /// <summary>
        /// VM電源ON
        /// </summary>
        /// <param name="manager">環境</param>
        /// <param name="machine">対象マシン</param>
        public PowerOn(Manager manager, Machine machine)
            : base(manager, machine, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000) { }

        /// <summary>
        /// VM電源ON
        /// </summary>
        /// <param name="manager">環境</param>
        /// <param name="machine">対象マシン</param>
        /// <param name="timeout">タイムアウト処理（ミリ秒で指定）</param>
        public PowerOn(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout) { }

        /// <summary>
        /// 電源ON メイン処理
        /// </summary>
        protected override void WorkerImpl() {
            CheckVM();

            HyperVVM vm = SearchVM(RequiredVMInfo.NIC);
            PowerStatus ps = vm.TryGetPowerStatus();
            // A VM that is already running gets only a CMDB status update and no power-on job.
            if (ps == PowerStatus.PoweredOn) {
                HyperVOperation.Debug.Log("already running.");
                UpdateCmdbMachineStatus(PowerStatus.PoweredOn);
                return;
            }

            uint ret = vm.PowerOn(out job);
            // The return code and the inherited job are waited on before CheckPowerState confirms
            // the VM reached PoweredOn.
            WaitForJobCompleted(ret);

            CheckPowerState(vm, PowerStatus.PoweredOn);

            // A VM with an unassigned emulated or synthetic NIC goes through UpdateUnassignedNic;
            // otherwise the CMDB gets PoweredOn with OS status NotAvailable.
            if (vm.IsUnassignedEmulatedNIC || vm.IsUnassignedSyntheticNIC) {
                UpdateUnassignedNic(vm);
            }
            else {
                UpdateCmdbMachineStatus(PowerStatus.PoweredOn, OperatingSystemStatus.NotAvailable);
            }
        }
    }

    /// <summary>
    /// 初期構築用電源ON機能
    /// </summary>
    public class InitialStartupVM : PowerOn, IInitialStartupVM {
        /// <summary>
        /// 起動対象VM
        /// </summary>
        public Machine VM {
            get { return Machine; }
        }
        CustomProfile customProfile;
        /// <summary>
        /// 初期構築用ハードウェアプロファイル
        /// </summary>
        public CustomProfile CustomProfile {
            get { return customProfile; }
        }

        /// <summary>
        /// 初期構築用電源ON機能
        /// </summary>
        /// <param name="manager">管理サーバのオブジェクト</param>
        /// <param name="machine">起動対象VM</param>
        /// <param name="customProfile">初期構築用ハードウェアプロファイル</param>
        public InitialStartupVM(Manager manager, Machine machine, CustomProfile customProfile)
            : base(manager, machine, HyperVOperation.GetTimeout(KEY_INITIALSTARTUP_TIMEOUT, defaultInitialStartupTimeout) * 1000) {
            // Only stored here and exposed through CustomProfile; the power-on steps are the
            // inherited ones.
            this.customProfile = customProfile;
        }
    }
}
