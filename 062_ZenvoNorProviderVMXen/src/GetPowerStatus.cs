/*
 * Reports the power state of one machine after opening a session with GetSession. For a VM, the
 * Xen power_state of its reference is translated by ConvertPowerStatus. For a host, no power state
 * is read: it counts as On only when GetOperatingSystemStatus returns On. A target whose reference
 * cannot be resolved raises OperationException before any status is read, and the result is
 * exposed through PowerStatus.
 */
using System.Diagnostics;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    using VM = XenAPI.VM;

    /// <summary>
    /// PowerStatus取得クラス
    /// </summary>
    public class GetPowerStatus : XenPowerOperation, IGetPowerStatus
    {
        /// <summary>
        /// パワーステータス格納用
        /// </summary>
        private PowerStatus powerStatus;

        /// <summary>
        ///  パワーステータス取得
        /// </summary>
        public PowerStatus PowerStatus { get { return powerStatus; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ情報</param>
        /// <param name="machine">対象マシン情報</param>
        public GetPowerStatus(Manager manager, Machine machine)
            : base(manager, machine, 60000)
        {
        }

        /// <summary>
        ///  パワーステータス取得処理
        /// </summary>
        protected override void WorkerImpl()
        {
            // IsVM() is evaluated once for this log line and again to choose the path.
            string m = string.Format("{0} : start. -> Target:[{1}](VM:[{2}])", "GetPowerStatus", Machine.Name, IsVM());
            XenOperation.Debug.Log(m);

            // ログインセッションの取得
            GetSession();

            // 対象マシンの状態取得
            powerStatus = (IsVM() ? GetVMStatus(): GetHostStatus());

            m = string.Format("{0} : end. -> Target:[{1}](PowerStatus:[{2}])", "GetPowerStatus", Machine.Name, powerStatus);
            XenOperation.Debug.Log(m);
        }

        /// <summary>
        /// VMのパワーステータスを取得
        /// </summary>
        /// <returns>パワーステータス</returns>
        private PowerStatus GetVMStatus()
        {
            XenOperation.Trace.Log("start.");

            // VM情報取得
            XenRef<VM> vmRef = GetReference<VM>(Machine);
            // A null reference means the CMDB machine has no match in Xen. The exception message
            // carries the machine name.
            if (vmRef == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
            }
            vm_power_state state = GetPowerState(vmRef);

            XenOperation.Trace.Log("end.");

            return ConvertPowerStatus(state);
        }

        /// <summary>
        /// VMSのパワーステータスを取得
        /// </summary>
        /// <returns>パワーステータス</returns>
        private PowerStatus GetHostStatus()
        {
            XenOperation.Trace.Log("start.");

            // VMS情報取得
            XenRef<Host> hostRef = GetReference<Host>(Machine);
            if (hostRef == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, Machine.Name));
            }

            OperatingSystemStatus operatingSystemStatus = this.GetOperatingSystemStatus(hostRef);
            XenOperation.Trace.Log("end.");

            // Any OS status other than On maps to Off.
            return (operatingSystemStatus != OperatingSystemStatus.On)? PowerStatus.Off : PowerStatus.On;
        }
    }
}
