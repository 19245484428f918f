/*
 * Reverts a XenServer virtual machine to a named snapshot, then restores the power state the
 * snapshot recorded. WorkerImpl opens a session and a factory, then runs PreCheck: the host
 * version must be at least 5.6, the VM must have allowed operations, and the snapshot must be
 * found by name. Holding XenMutex.Machine, it waits for async_revert, reapplies host affinity, and
 * refreshes the VM record with CollectVM. A failed revert still runs the affinity and refresh
 * steps before rethrowing. After the lock is released, RevertPowerStatus may resume or start the
 * VM on the selected host and refreshes the record again.
 */
using System;
using System.Linq;
using System.Text;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServerのスナップショットから仮想マシンを巻き戻すためのクラスです。
    /// </summary>
    public class RevertVM : XenSnapshotOperation, IRevertVM
    {
        /// <summary>
        /// 参照スナップショットを返します。
        /// </summary>
        /// <value>参照スナップショットのインスタンス。</value>
        public Snapshot Snapshot
        {
            get { return this.snapshot; }
        }

        /// <summary>
        /// 参照スナップショットを含む情報のインスタンスです。
        /// </summary>
        private Snapshot snapshot;


        /// <summary>
        /// スナップショット巻き戻しタイムアウトキー
        /// </summary>
		private static readonly string KEY_REVERTVM_TIMEOUT = "RevertVmTimeout";

		/// <summary>
		/// Key in the snapshot's snapshot_info map, read by RevertPowerStatus. Its value is
		/// compared with the Running constant, ignoring case.
		/// </summary>
		private static readonly string SNAPSHOT_INFO_POWER_STATE_KEY = "power-state-at-snapshot";
		private static readonly string SNAPSHOT_INFO_POWER_STATE_VALUE_RUNNING = "Running";

        /// <summary>
        /// 初期化。スナップショットから仮想マシンを巻き戻します。
        /// </summary>
        /// <param name="manager">リソース情報を取得するManager情報。</param>
        /// <param name="vm">仮想マシン情報。</param>
        /// <param name="snapshot">スナップショット情報。</param>
        public RevertVM(Manager manager, Machine vm, Snapshot snapshot)
			: base(manager, vm, XenOperation.GetTimeout(KEY_REVERTVM_TIMEOUT, 3600) * 1000)
        {
            this.snapshot = snapshot;
        }

        /// <summary>
        /// 処理本体です。
        /// スナップショットから仮想マシンを巻き戻し、巻き戻し後の情報を取得し、保持します。
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// XenServerのバージョンが5.6未満の場合。
        /// </exception>
        /// <exception cref="OperationException">
        /// ・スナップショットが取得できなかった場合。
        /// ・変更対象の仮想マシンを取得できなかった。
        /// XenServerの処理でエラーが起こった場合。
        /// </exception>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;

            XenOperation.Debug.Log(string.Format("{0} : start. -> Target:[{1}]Snapshot:[{2}]", "RevertVM", this.VM.Name, this.Snapshot.Name));
            // セッションの取得
            this.GetSession();
            // ファクトリの取得
            this.GetFactory();

            this.ProgressPercentage = 20;

            // 事前チェック処理です。
            // エラーが発生した場合はエラーを発出する。
            XenRef<XenAPI.VM> snapshotRef = this.PreCheck();

            this.ProgressPercentage = 50;

			// リストア処理のロック制御
			// 仮想化基盤全体の処理を対象としたロック.
			bool isLock = false;
			try
			{
				// 仮想化基盤全体に対する処理ロック.
				System.Threading.Monitor.Enter(XenMutex.Machine, ref isLock);
				try
				{
					XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "revert", this.Snapshot.Name));
					// Only an OperationException leads to the recovery below. Any other exception
					// goes straight to the finally block and skips the affinity and refresh steps.
					this.WaitFor(XenAPI.VM.async_revert(this.Session, snapshotRef));
				}
				catch (OperationException)
				{
					//XenServer特性による巻き戻し失敗時のアフター処理.
					//アフター処理内の例外は抑止する.
					try
					{
						// Errors during recovery are only logged, so the rethrow below passes on
						// the original revert failure with its stack trace intact.
						this.SetAffinityAfterRevert();
						this.CollectVM();
					}
					catch (Exception exp)
					{
						XenOperation.Error.Log(string.Format("Failed in the postprocessing of the revert failure. VM:[{0}] cause:[{1}]", this.VM.Name, exp.Message));
					}
					throw;
				}
				// CollectVM locks XenMutex.Machine again. Monitor locks are reentrant for the same
				// thread, so this nested lock does not block.
				this.SetAffinityAfterRevert();
				//情報取得を先に行う
				this.CollectVM();
			}
			finally
			{
				if (isLock)
				{
					System.Threading.Monitor.Exit(XenMutex.Machine);
				}
			}
			this.ProgressPercentage = 80;
			// This runs outside the lock, so starting or resuming the VM does not hold
			// XenMutex.Machine while the task runs.
			this.RevertPowerStatus(snapshotRef);
			XenOperation.Debug.Log(string.Format("{0} : end. -> Target:[{1}]Snapshot:[{2}]", "RevertVM", this.VM.Name, this.Snapshot.Name));
			this.ProgressPercentage = 100;
        }

        /// <summary>
        /// 処理前チェックです。
        /// 正常な場合はスナップショットの参照値を返します。
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// XenServerのバージョンが5.6未満の場合。
        /// </exception>
        /// <exception cref="InvalidStateException">
        /// 仮想マシンが処理中の場合。
        /// </exception>
        private XenRef<XenAPI.VM> PreCheck()
        {
            Machine host = this.SelectHost();
			// Versions are compared component by component. For example, a host at 5.5.0 is
			// rejected and one at 6.0 passes.
			if (!this.Factory.Host.IsAboveHostVersion(host, new Version("5.6.0")))
            {
                throw new NotSupportedException(string.Format(Resources.XEN_LOG_OPERATION_NOT_SUPPORT_VERSION, "5.6"));
            }

            XenAPI.VM vmApi = this.GetTargetVM();
            // An empty allowed_operations list is treated as the VM being busy, so the revert is
            // never attempted.
            if (vmApi.allowed_operations.Count == 0)
            {
                throw new InvalidStateException(string.Format(Resources.XEN_LOG_VM_IN_PROCESS, this.VM.Name));
            }

            return this.GetSnapShotByName(this.VM, this.Snapshot.Name);
        }

        /// <summary>
        /// XenServerから仮想マシンの情報を取得し、保持します。
        /// </summary>
        /// <exception cref="InvalidVMException">
        /// 仮想マシンを取得できなかった場合。
        /// </exception>
        private void CollectVM()
        {
            XenAPI.VM vmApi = this.GetTargetVM();

            // The time is taken before waiting for the lock and handed to ExtendTimeout once the
            // lock is held.
            DateTime now = DateTime.Now;
            // 情報取得処理で使用するXenvMMachineを作る。
            // lockする。
			XenOperation.Debug.Log("start LockMachine by RevertVM.");
            lock (XenMutex.Machine)
            {
				XenOperation.Debug.Log("start LockMachine by RevertVM is in lock.");

                //キャンセルされた場合ロックを抜ける.
                if (this.Canceled)
                {
                    // On cancellation this returns without updating the database, and the vm field
                    // keeps its previous model.
                    return;
                }
                this.ExtendTimeout(now);
                XenVMMachine vmMachine = XenVMMachine.Convert(this.Session, vmApi);

                CmdbUtility.UpdateVM(this.VM, vmMachine, ManagerType.VM, this.NotifyMessage);
                // The inherited vm field is replaced with the converted model, so later steps that
                // read it see the refreshed data.
                this.vm = vmMachine.Model;
                // UnLockする。
				XenOperation.Debug.Log("end LockMachine by RevertVM.");
            }
        }

        /// <summary>
        /// スナップショットの巻き戻し後の、仮想マシンの電源状態を元に戻します。
        /// </summary>
        /// <param name="snapshotRef">参照スナップショット。</param>
        private void RevertPowerStatus(XenRef<XenAPI.VM> snapshotRef)
        {
			XenAPI.VM snapshot = this.Factory.VM.GetApi(snapshotRef);
			// If the snapshot record, its snapshot_info map or the power-state key is missing,
			// this ends quietly and leaves the power state as the revert left it.
			if (snapshot == null ||
				snapshot.snapshot_info == null ||
				!snapshot.snapshot_info.ContainsKey(SNAPSHOT_INFO_POWER_STATE_KEY))
			{
				return;
			}

			// Matching ignores case, so "running" also qualifies. Any other recorded state leaves
			// the VM as the revert left it.
			if (String.Compare(snapshot.snapshot_info[SNAPSHOT_INFO_POWER_STATE_KEY], SNAPSHOT_INFO_POWER_STATE_VALUE_RUNNING, true) != 0)
			{
				return;
			}

            XenAPI.VM vmApi = this.GetTargetVM();
            Machine host = this.SelectHost();
            XenRef<Host> hostRef = this.Factory.Host.GetReference(host);
            // A missing host throws InvalidVMServerException here. This is outside the try below,
            // so it is not turned into a warning.
            if (hostRef == null || !XenApiUtility.IsNotEmptyReference(hostRef))
            {
                throw new InvalidVMServerException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, host.Name));
            }

			XenRef<Task> tariget;

            try
			{
                // Only Suspended and Halted are acted on. A VM in any other state is left alone
                // but is still refreshed by the final CollectVM.
                if (vmApi.power_state == vm_power_state.Suspended)
                {
					XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "resume_on", this.VM.Name));
                    tariget = XenAPI.VM.async_resume_on(this.Session, vmApi.opaque_ref, hostRef, false, false);
					WaitFor(tariget);
                }
                else if (vmApi.power_state == vm_power_state.Halted)
                {
					XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "start_on", this.VM.Name));
					tariget = XenAPI.VM.async_start_on(this.Session, vmApi.opaque_ref, hostRef, false, false);
					WaitFor(tariget);
                }
            }
            catch (OperationException exp)
            {
                var args = new[] { this.VM.Name, exp.Message }.ToArray();

                // A failed resume or start becomes a warning event instead of an error. Execution
                // then continues to the refresh, so the revert still counts as successful.
                XenOperation.Error.Log(string.Format(@"Error in RevertPowerStatus. VM:[{0}] cause:[{1}]", this.VM.Name, exp.Message));
                //イベントを通知するが、ここで発生した例外は、全体には影響がないので正常とする。
                this.NotifyMessage(EventHistoryLevel.WARNING, Resources.XEN_LOG_WARNING_FAILED_START, args);
            }
			this.CollectVM();
        }

        /// <summary>
        /// 仮想マシンの稼動サーバを取得し、紐づけを設定します。
        /// </summary>
        /// <exception cref="InvalidVMException">
        /// 仮想マシンが取得できなかった場合。
        /// </exception>
        private void SetAffinityAfterRevert()
        {
            // The VM's reference is checked before choosing a host. A missing VM throws
            // InvalidVMException, which is logged and suppressed when this runs inside the
            // recovery path.
            XenRef<XenAPI.VM> vmApi = this.Factory.VM.GetReference(this.VM);
            if (vmApi == null || !XenApiUtility.IsNotEmptyReference(vmApi))
            {
                throw new InvalidVMException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.VM.Name));
            }

            Machine host = this.SelectHost();
            this.SetAffinity(vmApi, host);
        }

        /// <summary>
        /// リソース情報に設定されている仮想マシンのVM情報を返します。
        /// </summary>
        /// <returns>VM情報。</returns>
        /// <exception cref="InvalidVMException">
        /// 存在しない場合。
        /// </exception>
        private XenAPI.VM GetTargetVM()
        {
            // The VM is looked up by its Uuid string, and a null result throws InvalidVMException
            // for every caller in this class.
            XenAPI.VM api = this.Factory.VM.GetApi(this.VM.Uuid.ToString());
            if (api == null)
            {
                throw new InvalidVMException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.VM.Name));
            }

            return api;
        }
    }
}
