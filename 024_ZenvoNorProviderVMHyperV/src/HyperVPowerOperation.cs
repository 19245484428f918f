using System;
using System.Management;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 電源操作系オペレーションの基底クラスです。
    /// </summary>
    public abstract class HyperVPowerOperation : HyperVMachineOperation
    {
        protected HyperVPowerOperation(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        protected HyperVPowerOperation(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }

        #region Timeouts
        /// <summary>起動タイムアウトのプロパティ名です（秒）。</summary>
        internal static readonly string KEY_STARTUP_TIMEOUT = "StartupTimeout";
        internal static readonly int defaultStartupTimeout = 600;

        /// <summary>初期構築用起動タイムアウトのプロパティ名です（秒）。</summary>
        internal static readonly string KEY_INITIALSTARTUP_TIMEOUT = "InitialStartupTimeout";
        internal static readonly int defaultInitialStartupTimeout = 1800;

        /// <summary>シャットダウンタイムアウトのプロパティ名です（秒）。</summary>
        internal static readonly string KEY_SHUTDOWN_TIMEOUT = "ShutdownTimeout";
        internal static readonly int defaultShutdownTimeout = 600;

        /// <summary>クラスタサービス起動待ちタイムアウトのプロパティ名です（分）。</summary>
        internal static readonly string KEY_CLUSTER_SERVICE_STARTUP_TIMEOUT = "ClusterServiceStartupTimeout";
        internal static readonly int defaultClusterServiceStartupTimeout = 10;
        #endregion

        /// <summary>クラスタ化された仮想マシンの操作に使うクラスタです。</summary>
        internal HyperVCluster cluster;

        #region Power state
        /// <summary>
        /// 仮想マシンの電源状態が指定の状態になるまで待ちます（残り時間まで）。
        /// </summary>
        internal void CheckPowerState(HyperVVM vm, PowerStatus desired)
        {
            ushort target = ToEnabledState(vm.Scope, desired);
            OperationWaitByWatcher(new HyperVSubWatcher(vm.Scope, new VMPowerStateWatcherHelper(vm, target), Manager, TimeLeft));
            Trace.Log("Power state reached: {0} {1}", vm.ElementName, desired);
        }

        /// <summary>
        /// 電源状態が操作できない状態であれば例外とします。
        /// </summary>
        protected void CheckInvalidPowerStatus(PowerStatus status, PowerStatus invalid)
        {
            if (status == invalid)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_BAD_POWER_STATE, status));
            }
        }

        /// <summary>
        /// 電源状態を、仮想マシンがその状態で示す EnabledState に変換します。
        /// </summary>
        private static ushort ToEnabledState(HyperVScope scope, PowerStatus status)
        {
            if (Converter.ConvertPowerStatus(HyperVWMIBase.STATE_ENABLED) == status)
            {
                return HyperVWMIBase.STATE_ENABLED;
            }
            if (Converter.ConvertPowerStatus(HyperVWMIBase.STATE_DISABLED) == status)
            {
                return HyperVWMIBase.STATE_DISABLED;
            }
            return scope.IsLaterWS2012R2 ? HyperVWMIBase.STATE_SAVED_V2 : HyperVWMIBase.STATE_SUSPENDED;
        }
        #endregion

        /// <summary>WMI オブジェクトのプロパティ値（NULL なら既定値）。</summary>
        internal static T GetValue<T>(ManagementBaseObject mo, string propertyName) where T : struct
        {
            return HyperVWMIBase.GetValue<T>(mo, propertyName);
        }

        #region CMDB
        protected void UpdateCmdbMachineStatus(PowerStatus power)
        {
            DaoUtility.UpdateMachineStatus(Machine, power, Machine.OperatingSystemStatus);
        }

        protected void UpdateCmdbMachineStatus(PowerStatus power, OperatingSystemStatus os)
        {
            DaoUtility.UpdateMachineStatus(Machine, power, os);
        }

        protected void UpdateCmdbMachineStatus(Machine machine, PowerStatus power, OperatingSystemStatus os)
        {
            DaoUtility.UpdateMachineStatus(machine, power, os);
        }

        /// <summary>
        /// For a VM with a network adapter connected to no switch: its adapters are read again and
        /// the whole VM (state, parts, adapters) is written to the CMDB under its host, as a refresh
        /// writes it.
        /// </summary>
        internal void UpdateUnassignedNic(HyperVVM vm)
        {
            vm.UpdateNICInfo();
            HyperVVMMachine structure = HyperVVMMachine.Convert(vm);
            Manager hostManager = DaoUtility.GetHostManagerByVM(Machine);
            CmdbUtility.UpdateVM(Machine, structure, hostManager, hostManager.Type, NotifyMessage);
        }
        #endregion

        #region Stop
        /// <summary>
        /// クラスタリソースとして仮想マシンをオフラインにします。
        /// </summary>
        internal void TakeVMOffline(HyperVVM vm, OfflineAction action, ManagementObject vmResource)
        {
            if (!this.cluster.TakeOffline(vm, action, vmResource, TimeLeft / 1000))
            {
                throw new OperationException(string.Format(Resources.MSG_VM_POWEROFF_ERROR, vm.ElementName));
            }
        }

        /// <summary>
        /// ゲスト OS をシャットダウンし、電源 OFF になるまで待ちます。
        /// クラスタ化された仮想マシンはクラスタリソースを Shutdown でオフラインにします。
        /// </summary>
        internal void TakeOfflineStopVM(HyperVVM vm)
        {
            if (vm.IsClustered)
            {
                this.cluster = GetCluster(Manager);
                using (ManagementObject vmMo = this.cluster.GetVMResourceSelected(vm, null))
                {
                    TakeVMOffline(vm, OfflineAction.Shutdown, vmMo);
                }
            }
            else
            {
                this.job = null;
                WaitForJobCompleted(HyperVWMI.InitiateShutdown(vm.Scope, vm.Name));
            }
            CheckPowerState(vm, Converter.ConvertPowerStatus(HyperVWMIBase.STATE_DISABLED));
        }
        #endregion

        #region Host
        /// <summary>
        /// VM サーバが停止する（前回の起動時刻が指定されていれば、再起動して戻る）まで待ちます。
        /// </summary>
        internal void WaitForHostOff(HyperVScope scope, DateTime lastBootUpTime)
        {
            OperationWaitByWatcher(new HyperVWatcher(new HostPowerStateWatcherHelper(scope, PowerStatus.Off, lastBootUpTime), Manager, TimeLeft));
        }

        /// <summary>
        /// VM サーバが起動するまで待ちます。
        /// </summary>
        internal void WaitForHostOn(HyperVScope scope)
        {
            OperationWaitByWatcher(new HyperVWatcher(new HostPowerStateWatcherHelper(scope, PowerStatus.On), Manager, TimeLeft));
        }
        #endregion

        #region Startup
        /// <summary>
        /// ゲスト OS のハートビートが正常になるまで待ち、CMDB の OS 状態を更新します。
        /// </summary>
        internal void CheckOperationSystemStatus(HyperVVM vm)
        {
            OperationWaitByWatcher(new HyperVSubWatcher(vm.Scope, new HeartbeatWatcherHelper(vm), Manager, TimeLeft));
            UpdateCmdbMachineStatus(vm.GetPowerStatus(), HyperVVM.ConvertHeartbeatStatus(2));
        }

        /// <summary>
        /// 起動後の再開処理：ゲスト OS の起動待ちを続けます。
        /// </summary>
        internal void StartupResumeImpl(HyperVVM vm)
        {
            CheckOperationSystemStatus(vm);
        }

        /// <summary>
        /// 起動後の再開処理の例外処理：OS の起動待ちがタイムアウトした場合は、電源 ON のまま OS 状態を更新して例外を返します。
        /// </summary>
        protected Exception StartupResumeExceptionProcess(Exception e)
        {
            if (e is TimeoutException)
            {
                Error.Log("Guest OS did not respond in time: {0}", e.Message);
                try
                {
                    UpdateCmdbMachineStatus(Converter.ConvertPowerStatus(HyperVWMIBase.STATE_ENABLED), HyperVVM.ConvertHeartbeatStatus(0));
                }
                catch (Exception ex)
                {
                    Warning.Log("Failed to update machine status: {0}", ex.Message);
                }
            }
            return e;
        }
        #endregion
    }
}
