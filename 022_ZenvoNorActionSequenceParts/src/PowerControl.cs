/*
 * Works out power-control timing values from the local machine registry and turns configured
 * seconds into clamped milliseconds: overall timeout, polling timeouts, waits after power-on,
 * OS-on and OS-off, the polling failure limit and the progress-update flag. The key read depends
 * on the machine kind, checked in the order VM, VM server (then VMware, Xen, Hyper-V or Kvm), a
 * machine with an HpVSE manager in the CMDB, and then any other machine. For VM servers and other
 * machines, some getters also read legacy values under the DPM provider path. When such a value is
 * present it can override the newer key, and wait values have the time elapsed since a
 * caller-supplied start are subtracted from them. The three target classes at the end plug into
 * PowerControlWithEventPolicyStatus by supplying a power operation unit, a type label and the
 * event policy status to report.
 */
using System;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Microsoft.Win32;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Stateless: every getter reads the registry again on each call, so changes to the registry
    /// take effect on the next call without a restart.
    /// </summary>
    static class PowerControlSettings
    {
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE that holds all the non-legacy keys declared below; the
        /// single-argument Get/TryGet overloads read from here.
        /// </summary>
        const string registryPath = @"SOFTWARE\CALTETIX\PVM\ActionSequence";

#region PowerControlTimeout

        /// <summary>PowerControlTimeoutレジストリキー</summary>
        const string keyPowerControlTimeout = "PowerControlTimeout";

        /// <summary>PowerControlTimeoutデフォルト値（秒）</summary>
        const int defaultPowerControlTimeout = 3600;

#endregion

#region Startup_PollingTimeout

        /// <summary>Startup_PollingTimeoutレジストリキー</summary>
        const string keyStartupPollingTimeout = "Startup_PollingTimeout";

        /// <summary>Startup_PollingTimeout_Hpuxレジストリキー</summary>
        const string keyStartupPollingTimeoutHpux = "Startup_PollingTimeout_Hpux";

        /// <summary>Startup_PollingTimeout_VMServer_VMwareレジストリキー</summary>
        const string keyStartupPollingTimeoutVMServerVMware = "Startup_PollingTimeout_VMServer_VMware";

        /// <summary>Startup_PollingTimeout_VMServer_Xenレジストリキー</summary>
        const string keyStartupPollingTimeoutVMServerXen = "Startup_PollingTimeout_VMServer_Xen";

        /// <summary>Startup_PollingTimeout_VMServer_HyperVレジストリキー</summary>
        const string keyStartupPollingTimeoutVMServerHyperV = "Startup_PollingTimeout_VMServer_HyperV";

        /// <summary>Startup_PollingTimeout_VMServer_Kvmレジストリキー</summary>
        const string keyStartupPollingTimeoutVMServerKvm = "Startup_PollingTimeout_VMServer_Kvm";

        /// <summary>Startup_PollingTimeoutデフォルト値（秒）</summary>
        const int defaultStartupPollingTimeout = 30 * 60;

#endregion

#region Startup_WaitTimeAfterOSOn

        /// <summary>Startup_WaitTimeAfterOSOnレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOn = "Startup_WaitTimeAfterOSOn";

        /// <summary>Startup_WaitTimeAfterOSOn_Hpuxレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnHpux = "Startup_WaitTimeAfterOSOn_Hpux";

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_VMwareレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMServerVMware = "Startup_WaitTimeAfterOSOn_VMServer_VMware";

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_Xenレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMServerXen = "Startup_WaitTimeAfterOSOn_VMServer_Xen";

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_HyperVレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMServerHyperV = "Startup_WaitTimeAfterOSOn_VMServer_HyperV";

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_Kvmレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMServerKvm = "Startup_WaitTimeAfterOSOn_VMServer_Kvm";

        /// <summary>Startup_WaitTimeAfterOSOn_VM_VMwareレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMVMware = "Startup_WaitTimeAfterOSOn_VM_VMware";

        /// <summary>Startup_WaitTimeAfterOSOn_VM_Xenレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMXen = "Startup_WaitTimeAfterOSOn_VM_Xen";

        /// <summary>Startup_WaitTimeAfterOSOn_VM_HyperVレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMHyperV = "Startup_WaitTimeAfterOSOn_VM_HyperV";

        /// <summary>Startup_WaitTimeAfterOSOn_VM_Kvmレジストリキー</summary>
        const string keyStartupWaitTimeAfterOSOnVMKvm = "Startup_WaitTimeAfterOSOn_VM_Kvm";

        /// <summary>Startup_WaitTimeAfterOSOnデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOn = 60;

        /// <summary>Startup_WaitTimeAfterOSOn_Hpuxデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnHpux = 0;

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_VMwareデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMServerVMware = 60;

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_Xenデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMServerXen = 60;

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_HyperVデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMServerHyperV = 60;

        /// <summary>Startup_WaitTimeAfterOSOn_VMServer_Kvmデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMServerKvm = 60;

        /// <summary>Startup_WaitTimeAfterOSOn_VM_VMwareデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMVMware = 0;

        /// <summary>Startup_WaitTimeAfterOSOn_VM_Xenデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMXen = 0;

        /// <summary>Startup_WaitTimeAfterOSOn_VM_HyperVデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMHyperV = 0;

        /// <summary>Startup_WaitTimeAfterOSOn_VM_Kvmデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterOSOnVMKvm = 60;

#endregion

#region Startup_WaitTimeAfterPowerOn

        /// <summary>Startup_WaitTimeAfterPowerOnレジストリキー</summary>
        const string keyStartupWaitTimeAfterPowerOn = "Startup_WaitTimeAfterPowerOn";

        /// <summary>Startup_WaitTimeAfterPowerOn_Hpuxレジストリキー</summary>
        const string keyStartupWaitTimeAfterPowerOnHpux = "Startup_WaitTimeAfterPowerOn_Hpux";

        /// <summary>Startup_WaitTimeAfterPowerOnデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterPowerOn = 0;

        /// <summary>Startup_WaitTimeAfterPowerOn_Hpuxデフォルト値（秒）</summary>
        const int defaultStartupWaitTimeAfterPowerOnHpux = 0;

#endregion

#region Shutdown_PollingTimeout

        /// <summary>Shutdown_PollingTimeoutレジストリキー</summary>
        const string keyShutdownPollingTimeout = "Shutdown_PollingTimeout";

        /// <summary>Shutdown_PollingTimeout_Hpuxレジストリキー</summary>
        const string keyShutdownPollingTimeoutHpux = "Shutdown_PollingTimeout_Hpux";

        /// <summary>Shutdown_PollingTimeout_VMServer_VMwareレジストリキー</summary>
        const string keyShutdownPollingTimeoutVMServerVMware = "Shutdown_PollingTimeout_VMServer_VMware";

        /// <summary>Shutdown_PollingTimeout_VMServer_Xenレジストリキー</summary>
        const string keyShutdownPollingTimeoutVMServerXen = "Shutdown_PollingTimeout_VMServer_Xen";

        /// <summary>Shutdown_PollingTimeout_VMServer_HyperVレジストリキー</summary>
        const string keyShutdownPollingTimeoutVMServerHyperV = "Shutdown_PollingTimeout_VMServer_HyperV";

        ///<summary>Shutdown_PollingTimeout_VMServer_Kvmレジストリキー</summary>
        const string keyShutdownPollingTimeoutVMServerKvm = "Shutdown_PollingTimeout_VMServer_Kvm";

        /// <summary>Shutdown_PollingTimeoutデフォルト値（秒）</summary>
        const int defaultShutdownPollingTimeout = 30 * 60;

#endregion

#region Shutdown_WaitTimeAfterOSOff

        /// <summary>Shutdown_WaitTimeAfterOSOffレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOff = "Shutdown_WaitTimeAfterOSOff";

        /// <summary>Shutdown_WaitTimeAfterOSOff_Hpuxレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffHpux = "Shutdown_WaitTimeAfterOSOff_Hpux";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_VMwareレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMServerVMware = "Shutdown_WaitTimeAfterOSOff_VMServer_VMware";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_Xenレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMServerXen = "Shutdown_WaitTimeAfterOSOff_VMServer_Xen";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_HyperVレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMServerHyperV = "Shutdown_WaitTimeAfterOSOff_VMServer_HyperV";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_Kvmレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMServerKvm = "Shutdown_WaitTimeAfterOSOff_VMServer_Kvm";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_VMwareレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMVMware = "Shutdown_WaitTimeAfterOSOff_VM_VMware";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_Xenレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMXen = "Shutdown_WaitTimeAfterOSOff_VM_Xen";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_HyperVレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMHyperV = "Shutdown_WaitTimeAfterOSOff_VM_HyperV";

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_Kvmレジストリキー</summary>
        const string keyShutdownWaitTimeAfterOSOffVMKvm = "Shutdown_WaitTimeAfterOSOff_VM_Kvm";

        /// <summary>Shutdown_WaitTimeAfterOSOffデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOff = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_Hpuxデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffHpux = 120;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_VMwareデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMServerVMware = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_Xenデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMServerXen = 180;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_HyperVデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMServerHyperV = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VMServer_Kvmデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMServerKvm = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_VMwareデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMVMware = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_Xenデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMXen = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_HyperVデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMHyperV = 60;

        /// <summary>Shutdown_WaitTimeAfterOSOff_VM_Kvmデフォルト値（秒）</summary>
        const int defaultShutdownWaitTimeAfterOSOffVMKvm = 60;

#endregion

#region PowerControl_PollingFailureLimit

        /// <summary>PowerControl_PollingFailureLimitキー</summary>
        const string keyPollingFailureLimit = "PowerControl_PollingFailureLimit";

        /// <summary>PowerControl_PollingFailureLimitデフォルト値（回数）</summary>
        const int defaultPollingFailureLimit = 5;

#endregion

#region PowerControl_ProgressUpdate

        /// <summary>PowerControl_ProgressUpdateキー</summary>
        const string keyProgressUpdate = "PowerControl_ProgressUpdate";

        /// <summary>PowerControl_ProgressUpdateデフォルト値</summary>
        const int defaultProgressUpdate = 1;

#endregion

#region DPM Provider

        /// <summary>DPM Providerレジストリパス</summary>
        const string registryPathDpm = @"SOFTWARE\CALTETIX\PVM\DPMProvider";

        /// <summary>StartupTimeoutキー</summary>
        const string keyStartupTimeoutDpm = "StartupTimeout";

        /// <summary>WaitingPowerON</summary>
        const string keyStartupWaitTimeDpm = "WaitingPowerON";

        /// <summary>WaitingPowerOFF</summary>
        const string keyShutdownWaitTimeDpm = "WaitingPowerOFF";

#endregion
        /// <summary>最大時間（秒）</summary>
        const int maxTimeSeconds = int.MaxValue / 1000;

        /// <summary>
        /// Returns the registry value cast to T, or defaultValue. GetValue itself returns the
        /// default when the value name is absent. A missing subkey leaves svk null, and the
        /// exception that follows is swallowed. A stored value of another type, such as a string
        /// read as int, fails the unboxing cast and also falls back to the default.
        /// </summary>
        static T GetRegistryValue<T>(string path, string key, T defaultValue)
        {
            try
            {
                using (RegistryKey svk = Registry.LocalMachine.OpenSubKey(path))
                {
                    // The cast is an unbox, so the stored registry type must match T exactly; a
                    // DWORD value unboxes to int.
                    return (T)svk.GetValue(key, defaultValue);
                }
            }
            catch
            { }
            // Reached only after an exception; the default is returned no matter what went wrong.
            return defaultValue;
        }

        static T GetRegistryValue<T>(string key, T defaultValue)
        {
            return GetRegistryValue(registryPath, key, defaultValue);
        }

        /// <summary>
        /// Unlike GetRegistryValue, this reports whether a value really exists. The legacy readers
        /// need that, because an absent legacy value must not override the newer settings, while a
        /// present one must.
        /// </summary>
        static bool TryGetRegistryValue<T>(string path, string key, out T value)
        {
            try
            {
                using (RegistryKey svk = Registry.LocalMachine.OpenSubKey(path))
                {
                    object obj = svk.GetValue(key);
                    // A null result means the value name does not exist under an existing subkey.
                    if (obj != null)
                    {
                        value = (T)obj;
                        return true;
                    }
                }
            }
            catch
            { }
            // Covers a missing subkey, a missing value and a failed cast alike; value is always
            // assigned so callers can use it after a false result.
            value = default(T);
            return false;
        }

        static bool TryGetRegistryValue<T>(string key, out T value)
        {
            return TryGetRegistryValue(registryPath, key, out value);
        }

        /// <summary>
        /// Flag test: true only when every bit of MachineType.VM is set in machine.Type; the other
        /// Is* type checks below follow the same pattern.
        /// </summary>
        static bool IsVM(Machine machine)
        {
            return (machine.Type & MachineType.VM) == MachineType.VM;
        }

        static bool IsVMServer(Machine machine)
        {
            return (machine.Type & MachineType.VMServer) == MachineType.VMServer;
        }

        static bool IsVMware(Machine machine)
        {
            return (machine.Type & MachineType.VMware) == MachineType.VMware;
        }

        static bool IsXen(Machine machine)
        {
            return (machine.Type & MachineType.Xen) == MachineType.Xen;
        }

        static bool IsHyperV(Machine machine)
        {
            return (machine.Type & MachineType.HyperV) == MachineType.HyperV;
        }

        static bool IsKvm(Machine machine)
        {
            return (machine.Type & MachineType.Kvm) == MachineType.Kvm;
        }

        /// <summary>
        /// Unlike the flag tests, this queries the CMDB for the managers linked to the machine and
        /// returns true on the first one of type HpVSE. The getters therefore call it only after
        /// the VM and VM server checks fail.
        /// </summary>
        static bool IsHpux(Machine machine)
        {
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Manager dao = trans.GetDao<ConfigurationManagement.Dao.Manager>();
                // Returning from inside the loop still disposes the transaction through the using
                // block.
                foreach (var m in dao.Enumerate(machine))
                {
                    if (m.Type == ManagerType.HpVSE)
                        return true;
                }
            }

            return false;
        }

        /// <summary>指定時間が有効な範囲内に補正した値を取得する</summary>
        static int GetMilliseconds(int seconds)
        {
            // Zero or negative seconds mean no wait at all.
            if (seconds <= 0)
            {
                return 0;
            }
            // maxTimeSeconds is int.MaxValue / 1000 = 2147483, so the clamp keeps the product
            // within int. For example, 3000000 seconds would overflow when multiplied by 1000 but
            // is returned as 2147483000 ms.
            if (seconds >= maxTimeSeconds)
            {
                return maxTimeSeconds * 1000;
            }
            return seconds * 1000;
        }

        /// <summary>startTimeで指定した時刻から経過時間を取得する</summary>
        static int GetElapsedMilliseconds(DateTime startTime)
        {
            // A clock set backwards between start and now gives a negative span, which is treated
            // as no time elapsed.
            int milliseconds = (int)(DateTime.Now - startTime).TotalMilliseconds;
            if (milliseconds <= 0)
                return 0;

            return milliseconds;
        }

        /// <summary>
        /// Legacy DPM StartupTimeout, in seconds, converted to milliseconds. It applies only when
        /// the value exists.
        /// </summary>
        static bool TryGetStartupPollingTimeoutOld(out int timeout)
        {
            if (TryGetRegistryValue<int>(registryPathDpm, keyStartupTimeoutDpm, out timeout))
            {
                timeout = GetMilliseconds(timeout);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the remaining part of the legacy WaitingPowerON wait, measured from startTime.
        /// With 120 s configured and 45 s elapsed, it returns 120000 − 45000 = 75000 ms. With 150 s
        /// elapsed, the difference is negative and becomes 0, but the method still returns true, so
        /// callers treat the legacy value as present.
        /// </summary>
        static bool TryGetStartupWaitTimeOld(DateTime startTime, out int waitTime)
        {
            if (TryGetRegistryValue<int>(registryPathDpm, keyStartupWaitTimeDpm, out waitTime))
            {
                waitTime = GetMilliseconds(waitTime) - GetElapsedMilliseconds(startTime);
                if (waitTime < 0)
                {
                    waitTime = 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same calculation for the legacy WaitingPowerOFF value: configured milliseconds minus
        /// elapsed, floored at 0, and true whenever the value exists.
        /// </summary>
        static bool TryGetShutdownWaitTimeOld(DateTime startTime, out int waitTime)
        {
            if (TryGetRegistryValue<int>(registryPathDpm, keyShutdownWaitTimeDpm, out waitTime))
            {
                waitTime = GetMilliseconds(waitTime) - GetElapsedMilliseconds(startTime);
                if (waitTime < 0)
                {
                    waitTime = 0;
                }

                return true;
            }
            return false;
        }

        /// <summary>電源制御のタイムアウト（ミリ秒）</summary>
        public static int GetPowerControlTimeout()
        {
            // With nothing configured this is 3600 s, that is 3600000 ms; it does not depend on
            // the machine.
            return GetMilliseconds(GetRegistryValue<int>(keyPowerControlTimeout, defaultPowerControlTimeout));
        }

        /// <summary>起動時（電源ON後）のOSアクセス可否確認の最大時間（ミリ秒）を取得する</summary>
        public static int GetStartupPollingTimeout(Machine machine)
        {
            // VMs never consult the legacy DPM timeout and use only the generic key.
            if (IsVM(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyStartupPollingTimeout, defaultStartupPollingTimeout));
            }

            if (IsVMServer(machine))
            {
                // For VM servers, a legacy StartupTimeout wins over every newer per-hypervisor key
                // whenever it exists.
                int old;
                if (TryGetStartupPollingTimeoutOld(out old))
                {
                    return old;
                }

                // Picks the hypervisor key in the order VMware, Xen, Hyper-V, Kvm, falling back to
                // the generic key. All of them share the 30-minute default, so an unset key gives
                // 1800000 ms.
                return GetMilliseconds(GetRegistryValue<int>(
                    (IsVMware(machine) ? keyStartupPollingTimeoutVMServerVMware :
                     IsXen(machine) ? keyStartupPollingTimeoutVMServerXen :
                     IsHyperV(machine) ? keyStartupPollingTimeoutVMServerHyperV :
                     IsKvm(machine) ? keyStartupPollingTimeoutVMServerKvm :
                     keyStartupPollingTimeout),
                    defaultStartupPollingTimeout));
            }

            // HP-UX machines also skip the legacy value and have their own key with the same
            // 30-minute default.
            if (IsHpux(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyStartupPollingTimeoutHpux, defaultStartupPollingTimeout));
            }

            // Other machines: a present legacy timeout replaces the generic key entirely.
            int timeout;
            if (TryGetStartupPollingTimeoutOld(out timeout))
            {
                return timeout;
            }

            return GetMilliseconds(GetRegistryValue<int>(keyStartupPollingTimeout, defaultStartupPollingTimeout));
        }

        /// <summary>リブート機能限定：起動時（電源ON後）のOSアクセス可否確認成功後の待ち時間（ミリ秒）を取得する</summary>
        public static int GetRebootWaitTimeAfterOSOn(Machine machine)
        {
            // Passes useOldSetting = false, so the legacy wait is never read. Because of the
            // short-circuit && in the worker, DateTime.MinValue never reaches
            // GetElapsedMilliseconds.
            return GetStartupWaitTimeAfterOSOn(machine, false, DateTime.MinValue);
        }

        /// <summary>起動時（電源ON後）のOSアクセス可否確認成功後の待ち時間（ミリ秒）を取得する</summary>
        public static int GetStartupWaitTimeAfterOSOn(Machine machine, DateTime startTime)
        {
            // Normal start path: legacy WaitingPowerON can apply, reduced by the time elapsed
            // since startTime.
            return GetStartupWaitTimeAfterOSOn(machine, true, startTime);
        }

        /// <summary>
        /// Shared worker for both public variants. useOldSetting only affects the VM server branch
        /// and the final fallback branch.
        /// </summary>
        private static int GetStartupWaitTimeAfterOSOn(Machine machine, bool useOldSetting, DateTime startTime)
        {
            // VM defaults: 0 s for VMware, Xen and Hyper-V, 60 s for Kvm. A VM with none of these
            // flags gets the 60 s generic default without any registry read.
            if (IsVM(machine))
            {
                return GetMilliseconds(IsVMware(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMVMware, defaultStartupWaitTimeAfterOSOnVMVMware) :
                                       IsXen(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMXen, defaultStartupWaitTimeAfterOSOnVMXen) :
                                       IsHyperV(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMHyperV, defaultStartupWaitTimeAfterOSOnVMHyperV) :
                                       IsKvm(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMKvm, defaultStartupWaitTimeAfterOSOnVMKvm) :
                                       defaultStartupWaitTimeAfterOSOn);
            }

            if (IsVMServer(machine))
            {
                // VM server per-hypervisor wait, 60 s by default for each; with no hypervisor
                // flag, the generic 60 s default is used without reading the registry.
                int wait = GetMilliseconds(IsVMware(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMServerVMware, defaultStartupWaitTimeAfterOSOnVMServerVMware) :
                                           IsXen(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMServerXen, defaultStartupWaitTimeAfterOSOnVMServerXen) :
                                           IsHyperV(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMServerHyperV, defaultStartupWaitTimeAfterOSOnVMServerHyperV) :
                                           IsKvm(machine) ? GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnVMServerKvm, defaultStartupWaitTimeAfterOSOnVMServerKvm) :
                                           defaultStartupWaitTimeAfterOSOn);
                int oldWait;
                // The legacy remaining wait is used only if it is longer than the newer setting.
                // With a new value of 60000 ms, a legacy 120 s and 30 s elapsed, 90000 > 60000, so
                // 90000 is returned. With 90 s elapsed, 30000 is not greater, so 60000 is
                // returned.
                if (useOldSetting && TryGetStartupWaitTimeOld(startTime, out oldWait) && oldWait > wait)
                {
                    return oldWait;
                }

                return wait;
            }

            // HP-UX has its own key, defaulting to 0, and never looks at the legacy value.
            if (IsHpux(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyStartupWaitTimeAfterOSOnHpux, defaultStartupWaitTimeAfterOSOnHpux));
            }

            int sleepBeforeVirtualMediaInsert;
            // Unlike the VM server branch, here a present legacy value replaces the generic
            // setting even when it is smaller, including a remaining wait of 0.
            if (useOldSetting && TryGetStartupWaitTimeOld(startTime, out sleepBeforeVirtualMediaInsert))
                return sleepBeforeVirtualMediaInsert;

            return GetMilliseconds(GetRegistryValue<int>(keyStartupWaitTimeAfterOSOn, defaultStartupWaitTimeAfterOSOn));
        }

        /// <summary>起動時（電源ON後）のOSアクセス可否確認に成功するまでの待ち時間（ミリ秒）を取得する</summary>
        public static int GetStartupWaitTimeAfterPowerOn(Machine machine)
        {
            // VMs and VM servers share the generic key with no hypervisor split; the default is 0,
            // meaning no wait.
            if (IsVM(machine) || IsVMServer(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyStartupWaitTimeAfterPowerOn, defaultStartupWaitTimeAfterPowerOn));
            }

            // HP-UX has a separate key, also defaulting to 0.
            if (IsHpux(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyStartupWaitTimeAfterPowerOnHpux, defaultStartupWaitTimeAfterPowerOnHpux));
            }

            return GetMilliseconds(GetRegistryValue<int>(keyStartupWaitTimeAfterPowerOn, defaultStartupWaitTimeAfterPowerOn));
        }

        /// <summary>停止時（電源OFF）のOSアクセス不可確認の最大時間（ミリ秒）を取得する</summary>
        public static int GetShutdownPollingTimeout(Machine machine)
        {
            // A single key choice with one shared 30-minute default. The conditional operator
            // evaluates IsHpux only for machines that are neither VMs nor VM servers, so the CMDB
            // query is skipped for them. No legacy value is consulted, and a VM server with no
            // known hypervisor flag falls back to the generic key.
            return GetMilliseconds(GetRegistryValue<int>(
                    (IsVM(machine) ? keyShutdownPollingTimeout :
                     IsVMServer(machine) ? (IsVMware(machine) ? keyShutdownPollingTimeoutVMServerVMware :
                                            IsXen(machine) ? keyShutdownPollingTimeoutVMServerXen :
                                            IsHyperV(machine) ? keyShutdownPollingTimeoutVMServerHyperV :
                                            IsKvm(machine) ? keyShutdownPollingTimeoutVMServerKvm :
                                            keyShutdownPollingTimeout) :
                     IsHpux(machine) ? keyShutdownPollingTimeoutHpux :
                     keyShutdownPollingTimeout),
                    defaultShutdownPollingTimeout));
        }

        /// <summary>停止時（電源OFF）のOSアクセス不可確認成功後の待ち時間（ミリ秒）を取得する</summary>
        public static int GetShutdownWaitTimeAfterOSOff(Machine machine, DateTime startTime)
        {
            // Ignores startTime in this branch. VMs with none of the four flags get the Kvm VM
            // default constant (60 s) directly, without reading the registry.
            if (IsVM(machine))
            {
                return GetMilliseconds(IsVMware(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMVMware, defaultShutdownWaitTimeAfterOSOffVMVMware) :
                                       IsXen(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMXen, defaultShutdownWaitTimeAfterOSOffVMXen) :
                                       IsHyperV(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMHyperV, defaultShutdownWaitTimeAfterOSOffVMHyperV) :
                                       IsKvm(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMKvm, defaultShutdownWaitTimeAfterOSOffVMKvm) :
                                       defaultShutdownWaitTimeAfterOSOffVMKvm);
            }

            // VM server defaults are 60 s except Xen, which uses 180 s; the legacy WaitingPowerOFF
            // is not read here.
            if (IsVMServer(machine))
            {
                return GetMilliseconds(IsVMware(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMServerVMware, defaultShutdownWaitTimeAfterOSOffVMServerVMware) :
                                       IsXen(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMServerXen, defaultShutdownWaitTimeAfterOSOffVMServerXen) :
                                       IsHyperV(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMServerHyperV, defaultShutdownWaitTimeAfterOSOffVMServerHyperV) :
                                       IsKvm(machine) ? GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffVMServerKvm, defaultShutdownWaitTimeAfterOSOffVMServerKvm) :
                                       defaultShutdownWaitTimeAfterOSOff);
            }

            // HP-UX waits 120 s by default.
            if (IsHpux(machine))
            {
                return GetMilliseconds(GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOffHpux, defaultShutdownWaitTimeAfterOSOffHpux));
            }

            // Other machines: a present legacy WaitingPowerOFF, reduced by the time elapsed since
            // startTime, replaces the generic 60 s key even when the result is 0.
            int waitTime;
            if (TryGetShutdownWaitTimeOld(startTime, out waitTime))
            {
                return waitTime;
            }

            return GetMilliseconds(GetRegistryValue<int>(keyShutdownWaitTimeAfterOSOff, defaultShutdownWaitTimeAfterOSOff));
        }

        /// <summary>ポーリング失敗回数制限を取得する</summary>
        public static int GetPollingFailureLimit()
        {
            // A zero or negative configured limit is replaced by the default of 5, so callers
            // always get at least 1.
            int value = GetRegistryValue<int>(keyPollingFailureLimit, defaultPollingFailureLimit);
            if (value <= 0)
            {
                return defaultPollingFailureLimit;
            }
            return value;
        }

        /// <summary>進捗状況の更新を行うかどうか</summary>
        public static bool ProgressUpdate()
        {
            // Any positive value enables updates; an absent or unreadable value gives the default
            // 1, which means enabled, and 0 or a negative value disables them.
            int value = GetRegistryValue<int>(keyProgressUpdate, defaultProgressUpdate);
            return (value > 0);
        }
    }

    /// <summary>電源OFF‐＞ON</summary>
    public class PowerCycleTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// The description shown for this part comes from the localized resources.
        /// </summary>
        public PowerCycleTarget()
        {
            this.PartsDescription = Resource.PowerCycleTarget_PartsDescription;
        }

        /// <summary>
        /// Called by the base class for each machine it handles; the unit receives both the machine
        /// and this target.
        /// </summary>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Model.Machine machine)
        {
            return new PowerCycleUnit(machine, this);
        }

        /// <summary>
        /// Localized label for the power-cycle operation.
        /// </summary>
        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_PowerCycle; }
        }
        /// <summary>
        /// Reports the same PowerOn status as PowerOnTarget rather than a separate status for a
        /// cycle.
        /// </summary>
        protected sealed override ZenvoNor.EventPolicyStatus TargetEventPolicyStatus
        {
            get { return EventPolicyStatus.PowerOn; }
        }
    }

    /// <summary>電源OFF</summary>
    public class PowerOffTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// Sets the localized description for the power-off part.
        /// </summary>
        public PowerOffTarget()
        {
            this.PartsDescription = Resource.PowerOffTarget_PartsDescription;
        }

        /// <summary>
        /// The base class gets a PowerOffUnit for each machine, bound to this target.
        /// </summary>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Model.Machine machine)
        {
            return new PowerOffUnit(machine, this);
        }

        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_PowerOff; }
        }
        /// <summary>
        /// The only target here that reports PowerOff as its event policy status.
        /// </summary>
        protected sealed override ZenvoNor.EventPolicyStatus TargetEventPolicyStatus
        {
            get { return EventPolicyStatus.PowerOff; }
        }
    }

    /// <summary>電源ON</summary>
    public class PowerOnTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// Sets the localized description for the power-on part.
        /// </summary>
        public PowerOnTarget()
        {
            this.PartsDescription = Resource.PowerOnTarget_PartsDescription;
        }

        /// <summary>
        /// The base class gets a PowerOnUnit for each machine, bound to this target.
        /// </summary>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Model.Machine machine)
        {
            return new PowerOnUnit(machine, this);
        }

        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_PowerOn; }
        }
        /// <summary>
        /// PowerOn, the same status that PowerCycleTarget reports.
        /// </summary>
        protected sealed override ZenvoNor.EventPolicyStatus TargetEventPolicyStatus
        {
            get { return EventPolicyStatus.PowerOn; }
        }
    }
}
