/*
 * Fails a VM over from a dead host to a chosen destination host. It confirms the VM's disks allow
 * moving and, when the VM's recorded host is not live, resets its power state to Halted. On
 * XenServer 5.6 FP1 and later it removes that host's entry from each disk's sm_config. It then
 * checks that the destination is live, pins the VM there with SetAffinity, and updates the DB
 * through Collect. HostIsLive decides liveness in two stages, a live-state query followed by a
 * login attempt, and it is used both to refuse failover while the source host still answers and to
 * refuse a destination that does not. SourceHost is set in WorkerImpl before PowerStateCheck and
 * is read later as a fallback host and in log messages.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using CookComputing.XmlRpc;
using System.Net;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// フェールオーバー実行クラス
    /// </summary>
    public class FailoverVM : XenVMMoveOperation, IFailoverVM
    {

        /// <summary>
        /// Timeout key read with a default of 600 and multiplied by 1000, so the base class
        /// receives 600000 when no setting exists.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "FailoverTimeout";

        /// <summary>
        /// The host the VM was on when failover began. CallApiResetPowerState falls back to it when
        /// the VM record has no resident_on, so it must be assigned before PowerStateCheck runs.
        /// </summary>
        Machine SourceHost;
        /// <summary>
        /// Minimum version for the sm_config cleanup. By Version comparison, 5.6.0 is below it and
        /// is skipped, while 6.0.0 is above it and is cleaned.
        /// </summary>
        private static Version XS56FP1 = new Version("5.6.100");
        /// <summary>
        /// Format for the sm_config key: "host_" followed by a host's opaque ref string.
        /// </summary>
        private static readonly string HOST_INFO_FORMAT = "host_{0}";

        /// <summary>
        /// コンストラクタ
        /// 仮想マシン管理サーバとして利用するManagerとMachineの情報をセットする
        /// </summary>
        /// <param name="manager">vm管理サーバManager情報</param>
        /// <param name="vm">対象vm情報</param>
        /// <param name="vmServerManager">vmサーバManager情報</param>
        /// <param name="vmServerMachine">vmサーバのMachine情報</param>
        public FailoverVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, vm, vmServerManager, vmServerMachine, GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
        }

        /// <summary>
        /// フェールオーバーを行う
        /// </summary>
        protected override void WorkerImpl()
        {
            // The steps run strictly in sequence, and any exception stops the remaining ones. A
            // failure before Collect therefore leaves the DB untouched by this operation.
            Debug.Log(string.Format(START_LOG, OperationFactory.FailoverVMMethod, this.VM.Name));

            //初期値を設定
            ProgressPercentage = 0;

            // 1.VMサーバのセッションを取得
            GetSession();

            // 2.Factoryをインスタンス化
            GetFactory();

            // 10%進捗完了
            ProgressPercentage = PERCENTAGE_10;

            // 3.VM確認
            XenRef<XenAPI.VM> targetReference = PreCheck();

            // 死んでいるホストが分かるようにする
            SourceHost = SelectHost();
            Debug.Log(string.Format("Failover from Host:[{0}] to Host:[{1}].", SourceHost.Name, VMServerMachine.Name));

            // 20%進捗完了
            ProgressPercentage = PERCENTAGE_20;

            // 4.対象VMのパワーステート確認
            PowerStateCheck(targetReference);

            // 50%進捗完了
            ProgressPercentage = PERCENTAGE_50;

            // 5.転送先VMサーバの確認を行う。
            CheckReciveHost();

            // 80%進捗完了
            ProgressPercentage = PERCENTAGE_80;

            // 6.アフィニティを仮想マシンに設定する
            SetAffinity(targetReference, VMServerMachine);

            // 7.DBへデータを移動
            Collect();

            // 100%進捗
            ProgressPercentage = PERCENTAGE_100;

            Debug.Log(string.Format(END_LOG, OperationFactory.FailoverVMMethod, VM.Name));
        }

        /// <summary>
        /// 対象VMのパワーステートをチェックし、Halted以外ならreset_by_power_stateを実行して
        /// Haltedにする。
        /// </summary>
        /// <param name="reference">対象VMのReference</param>
        private void PowerStateCheck(XenRef<XenAPI.VM> reference)
        {
            Debug.Log(string.Format("start. -> Target:[{0}]", this.VM.Name));

            // The returned host, either the VM's resident_on or SourceHost's reference, is the one
            // whose key is later removed from the disks.
            XenRef<Host> resident_on = CallApiResetPowerState(reference);

            vm_power_state powerState = GetPowerState(reference);
            // The power state is re-read after the reset, and anything other than Halted stops the
            // failover before any disk metadata is touched.
            if (vm_power_state.Halted != powerState)
            {
                throw new InvalidVMException(
                    string.Format(Resources.VM_BAD_POWER_STATE,
                    "",
                    OperationFactory.VM_POWERSTATE_OFF,
                    Mapper.GetPowerStatus(powerState).ToString()));
            }

            // VM の VDI の"host_xxx"というsm_configを削除
            RemoveHostInfoFromDisks(reference, resident_on);

            Debug.Log(string.Format("end. VM:[{0}] is Halted.", this.VM.Name));
        }

        /// <summary>
        /// VMのRESIDENT_ONが死んだホスト（main_backup_iqnが切断されていない状態）ならば、
        /// power_state_reset APIを実行できるホストにする。
        /// </summary>
        /// <param name="reference">対象VMのReference</param>
        /// <returns>ResidentOn情報</returns>
        private XenRef<Host> CallApiResetPowerState(XenRef<XenAPI.VM> reference)
        {
            Trace.Log("start.");

            XenAPI.VM vm = XenApiWrapper.GetRecord<XenAPI.VM>(this.Session, reference, this.CancelLock);

            // An empty resident_on is replaced by SourceHost's reference, so the liveness check
            // and the later sm_config cleanup still have a host to work with.
            XenRef<Host> residentOn =
                XenApiUtility.IsNotEmptyReference(vm.resident_on)
                  ? vm.resident_on
                  : GetReference<Host>(SourceHost)
                ;

            // resident_onに対応するManager情報 Host - Manageの紐付けの為にManagerを返却する。
            Manager hostManager = DaoUtility.GetManager(this.VM);
            // A VM without a Manager in the DB ends the failover with OperationException.
            if (hostManager == null)
            {
                // Managerが削除されている場合（ほぼありえない）
                throw new OperationException(string.Format(
                    Resources.XEN_LOG_NOT_FOUND_MANAGER, this.VM.Name));
            }

            // ResidentOnが生きているか
            if (HostIsLive(residentOn, hostManager))
            {
                // A live source host means failover must not proceed, so the exception reports Off
                // as expected against On as observed.
                throw new InvalidVMServerException(string.Format(
                    Resources.VMS_BAD_POWER_STATE,
                    "",
                    "Off",
                    "On"));
            }

            vm_power_state powerState = GetPowerState(reference);

            // power_state_reset is called only for a VM that is not already Halted, and the same
            // residentOn is returned either way.
            if (powerState == vm_power_state.Halted)
            {
                Debug.Log(string.Format("VM:[{0}] is Halted. (Do not execute power_state_reset)", this.VM.Name));
                return residentOn;
            }

            Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_power_state_reset", this.VM.Name));
            // async_power_state_reset marks the VM Halted in the pool without going through its
            // host, and WaitFor blocks until the task ends.
            WaitFor(XenAPI.VM.async_power_state_reset(this.Session, reference));

            Trace.Log("end.");

            return residentOn;
        }

        /// <summary>
        /// 指定したホストはライブか
        /// </summary>
        /// <param name="hostRef">ホストリファレンス</param>
        /// <param name="hostManager">ホストManager情報</param>
        /// <returns>ライブ状態</returns>
        private bool HostIsLive(XenRef<Host> hostRef, Manager hostManager)
        {
            string hostName = DaoUtility.GetHostName(hostManager);

            Debug.Log(string.Format("start. -> TargetManager:[{0}]", hostName));

            // ホストに対して接続してみて、生死の確認をする
            bool isLive = GetHostLiveState(hostRef);
            // A false live state ends the check at once, without any login attempt.
            if (isLive == false)
            {
                Debug.Log(string.Format("end. HostLiveState is false. -> Target:[{0}] result:False", hostName));
                return false;
            }
            if (hostManager != null)
            {
                // Empty credentials are taken from the VM management server's Manager. This writes
                // into the hostManager object passed in, so the caller's instance keeps the
                // filled-in values.
                hostManager.UserId = IsEmpty(hostManager.UserId) ? this.Manager.UserId : hostManager.UserId;
                hostManager.Password = IsEmpty(hostManager.Password) ? this.Manager.Password : hostManager.Password;

                // DBからURLを取得して、ホスト生死判定。
                // (接続情報が未設定の場合は、VMの管理サーバの接続情報を引き継ぐ）
                Uri uri = SessionManager.CreateUri(hostManager);
                Trace.Log(string.Format("Uri={0}", uri));

                try
                {
                    // A successful password login shows that the host answers, so it counts as
                    // live.
                    Session session = new Session(uri.Host, uri.Port);
                    string passwordDecoded = ZenvoNor.Encoding.Decode(hostManager.Password);
                    session.login_with_password(hostManager.UserId, passwordDecoded);
                    Debug.Log(string.Format("end. The connection succeeded. -> Target:[{0}] result:True", hostName));
                    return true;
                }
                //
                // XenServerに接続した結果、戻り値Failureが返ってきた場合はホストが生きている判定している
                //
                catch (XenAPI.Failure failure)
                {
                    ErrorCode errorCode
                        = XenApiUtilities.GetErrorCode(failure);

                    string message = XenApiUtilities.CreateErrorMessage(failure);
                    Trace.Log(message);

                    // An authentication failure or a host-is-slave reply still comes from a
                    // running host, so both count as live. Any other Failure code falls through to
                    // false.
                    if (errorCode == ErrorCode.SESSION_AUTHENTICATION_FAILED ||
                         errorCode == ErrorCode.HOST_IS_SLAVE)
                    {
                        Debug.Log(string.Format("end. Host returned Failure. -> Target:[{0}] result:True", hostName));
                        return true;
                    }
                }
                catch (WebException)
                {
                }
                catch (XmlRpcException)
                {
                }
            }
            // Reached when hostManager is null, when the login fails with a WebException or
            // XmlRpcException, or when the host returns any Failure code other than the two
            // accepted above.
            Debug.Log(string.Format("end. The connection failed. -> Target:[{0}] result:False", hostName));
            return false;
        }

        /// <summary>
        /// 値がEmptyか
        /// </summary>
        /// <param name="value">チェックする値</param>
        /// <returns>テキストが空であるか</returns>
        bool IsEmpty(string value)
        {
            // Only null and the empty string count as empty, so a value made only of whitespace is
            // used as it is.
            return value == null || value == "";
        }

        /// <summary>
        /// 転送先ホストがライブかどうか
        /// </summary>
        private void CheckReciveHost()
        {
            Debug.Log("start.");

            XenRef<Host> hostRef = Factory.Host.GetReference(VMServerMachine);

            Manager hostManager = GetManager(VMServerMachine);
            // Without a Manager the destination cannot be probed by login, so the failover stops
            // here.
            if (hostManager == null)
            {
                // Managerが削除されている場合（ほぼありえない）
                throw new OperationException(string.Format(
                    Resources.XEN_LOG_NOT_FOUND_VMS, VMServerMachine.Name));
            }
            // 転送先ホストのリファレンスとManager
            // ホストの生死確認
            if (HostIsLive(hostRef, hostManager) == false)
            {
                // A destination that fails either liveness stage aborts the failover before
                // SetAffinity or Collect runs.
                throw new OperationException(Resources.HOST_NOT_LIVE + " " + VMServerMachine.Name);
            }

            Debug.Log("end.");
        }

        /// <summary>
        /// Failover実効可能かチェックを行う。
        /// </summary>
        /// <returns></returns>
        private XenRef<XenAPI.VM> PreCheck()
        {
            Trace.Log("start.");

            // VM（通常VMが渡される）確認
            if (IsVM() == false)
            {
                // A target that is not a VM raises NotSupportedException here, whereas MigrateVM
                // and DeleteVM raise InvalidVMException for the same check.
                throw new System.NotSupportedException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            // VM情報取得
            XenRef<XenAPI.VM> reference = Factory.VM.GetReference(VM);

            // VMが使用しているVDIがフェールオーバー、マイグレーションを実行できるものか問い合わせる
            if (Factory.VM.CanMove(reference) == false)
            {
                // 実行できない場合
                throw new InvalidVMException(string.Format(Resources.XEN_LOG_HAS_NON_SHARED_DISK, Machine.Name));
            }


            Trace.Log("end.");

            return reference;
        }

        /// <summary>
        /// "host_xxx"というsm_configを削除
        /// </summary>
        /// <param name="vmRef">対象VMのReference</param>
        /// <param name="hostRef">resident_on</param>
        private void RemoveHostInfoFromDisks(XenRef<XenAPI.VM> vmRef, XenRef<Host> hostRef)
        {
            Trace.Log("start.");

            // XenServer 5.6 FP1以上の場合のみsm_configを削除する
            Version version = Factory.Host.GetXenServerVersion(hostRef);
            // A null version or one below 5.6.100 skips the cleanup entirely. For example, 5.6.0
            // returns here and 6.2.0 continues.
            if (version == null || version < XS56FP1)
            {
                return;
            }

            Trace.Log(string.Format("The version of XenServer is above 5.6FP1. Target:{0}", this.Machine.Name));

            XenAPI.VM vm = Factory.VM.GetApi(vmRef);
            // A missing VM record is an error at this point, because the power-state reset has
            // already run.
            if (vm == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_MACHINE, Machine.Name));
            }

            // VMのDISKを取得する
            foreach (var vbd in Factory.VBD.GetApiListOnlyDisk(vm))
            {
                if (vbd != null)
                {
                    var vdi = Factory.VDI.GetApi(vbd);
                    if (vdi != null)
                    {
                        // The key names only the resident host, so sm_config entries for other
                        // hosts on the same VDI stay in place.
                        string key = string.Format(HOST_INFO_FORMAT, hostRef.ServerOpaqueRef);
                        // A disk without this host's key causes no API call.
                        if (vdi.sm_config.ContainsKey(key))
                        {
                            VDI.remove_from_sm_config(Session, vdi.opaque_ref, key);
                            Trace.Log(string.Format("Remove sm-comfig({0}). Host:{1}, Target:{2}", key, SourceHost.Name, Machine.Name));
                        }
                    }
                }
            }

            Trace.Log("end.");
        }

    }
}
