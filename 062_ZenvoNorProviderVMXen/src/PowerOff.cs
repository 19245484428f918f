/*
 * Hard-shuts down one VM and records Off/Off for it in the CMDB. The timeout passed to the base is
 * the registry value PowerOffTimeout, 600 seconds by default, converted to milliseconds (600
 * becomes 600000). The worker rejects hosts, resolves the VM and the host it must reach, and stops
 * if that host is not live. It skips the shutdown call when the VM is already Halted; otherwise it
 * checks that the operation is allowed, waits for async_hard_shutdown and then for the Halted
 * state. Connection-level errors from the call are rethrown as InvalidStateException, the same
 * error used when the host check fails.
 */
using System;
using System.Diagnostics;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using CookComputing.XmlRpc;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    using VM = XenAPI.VM;

    /// <summary>
    /// シャットダウン操作クラス
    /// </summary>
    public class  PowerOff : XenPowerOperation, IPowerOff
    {
        // レジストリキー
        private static readonly string KEY_TIMEOUT = "PowerOffTimeout";
        // デフォルトタイムアウト値（秒）
        private static readonly int defaultTimeout = 600;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理対象</param>
        /// <param name="machine">対象マシン</param>
        public PowerOff(Manager manager, Machine machine)
            : base(manager, machine, XenOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout)*1000)
        {
        }

        /// <summary>
        /// 工程：ハードシャットダウン
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log(string.Format(START_LOG, "PowerOff", Machine.Name));

            // セッション取得
            GetSession();

            // VMSに対するシャットダウン要求以外の場合はエラー
            if (!IsVM())
            {
                throw new NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            // 対象VM取得
            XenAPI.XenRef<VM> vmRef = GetReference<VM>(Machine);
            if (vmRef == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
            }

            VM vm = XenApiWrapper.GetRecord<VM>(Session, vmRef, CancelLock);
            // VMが起動用のVMSのRef取得
            XenRef<Host> vmsRef = XenApiUtility.IsNotEmptyReference(vm.resident_on) ? vm.resident_on: GetReference<Host>(SelectHost());
            // VMSの生存確認(XenAPIのコール後にVMSが応答無し、⇒異常終了へ)
            if (!GetHostLiveState(vmsRef))
            {
                throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER);
            }

            // パワーステータスチェック
            vm_power_state powerState = GetPowerState(vmRef);
            // The current state is checked against Suspended by CheckInvalidPowerStatus before the
            // Halted test.
            CheckInvalidPowerStatus(powerState, vm_power_state.Suspended);
            if (powerState == vm_power_state.Halted)
            {
                // 要求仕様に記載のあるケース
                XenOperation.Debug.Log("already halted.");
            }
            else
            {
                try
                {
                    // VMに対してシャットダウン
                    // 操作可能チェック
                    CheckOperationEnable(vmRef, vm_operations.hard_shutdown);
                    XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_hard_shutdown", Machine.Name));
                    // WaitFor blocks on the task that the asynchronous call returns.
                    WaitFor(VM.async_hard_shutdown(Session, vmRef));
                }
                catch (XmlRpcException e)
                {
                    //障害発生時はCMDBを基にしたサーバ通信防止チェック機能によるものと
                    //同様のエラーとした方が他機能処理との整合が取れるので、
                    //下記例外の発生を抑止し、下記例外で返されるエラーをInvalidStateExceptionにて返す
                    XenOperation.Error.Log(e.Message);
                    throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
                }
                catch (System.Net.WebException e)
                {
                    XenOperation.Error.Log(e.Message);
                    throw new InvalidStateException(Resources.XEN_LOG_CONNECTION_ERROR_SERVER, e);
                }
                // Confirms the VM actually reached Halted before the CMDB is updated.
                CheckPowerState(vmRef, vm_power_state.Halted);
            }

            // 成功時、CMDBにキャッシュしているマシン状態を更新
            XenOperation.Debug.Log(string.Format("Update Machine:[{0}] after PowerOff.  PowerStatus:[Off] OS:[Off]", Machine.Name));
            // Reached on both paths, so an already-halted VM is also written as Off/Off.
            UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);

            XenOperation.Debug.Log(string.Format(END_LOG, "PowerOff", Machine.Name));
        }
    }
}
