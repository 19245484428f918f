/*
 * Deletes a Xen virtual machine and its management-DB record, optionally keeping its disks and
 * optionally forcing a hard shutdown first. PreCheck validates the target and, unless force is
 * set, requires the VM to be Off and its host to be live. DeleteProcess then hard-stops the VM if
 * forced and removes its snapshots. After that, under the XenMutex.Machine lock, it destroys the
 * VM and calls Collect. The VMNotFound flag connects PreCheck and WorkerImpl: when the reference
 * lookup fails and force is set, WorkerImpl absorbs the InvalidVMException and still removes the
 * DB record under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// 仮想マシン削除クラス
    /// </summary>
    public class DeleteVM : XenVMDeleteOperation, IDeleteVM
    {
        /// <summary>
        /// Configuration key for the operation timeout. Both constructors read it with a default of
        /// 600 and multiply by 1000, so with no setting the base class receives 600000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "DeleteTimeout";

        #region メンバ

        private bool deleteVirtualDisk;
        /// <summary>
        /// Only the four-argument constructor sets this. The three-argument constructor leaves it
        /// false, so the power-state and host-live checks run and no hard shutdown is attempted.
        /// </summary>
        private bool force;
        /// <summary>
        /// Set to true only when PreCheck's reference lookup throws InvalidVMException. WorkerImpl
        /// reads it to separate a VM that no longer exists from other InvalidVMException causes,
        /// such as a machine that is not a VM.
        /// </summary>
        private bool VMNotFound;

        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// VM情報管理クラス
        /// </summary>
        public Machine VM
        {
            get
            {
                return this.Machine;
            }
        }

        /// <summary>
        /// 仮想ディスクを削除するか
        /// </summary>
        public bool DeleteVirtualDisk
        {
            get
            {
                return deleteVirtualDisk;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// 仮想マシン管理サーバとして利用するManagerとMachineの情報をセットする
        /// </summary>
        /// <param name="manager">vm管理サーバManager情報</param>
        /// <param name="vm">対象vm情報</param>
        /// <param name="deleteVirtualDisk">仮想ディスクを削除するかどうか</param>
        public DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, 600)*1000)
        {
            this.deleteVirtualDisk = deleteVirtualDisk;
        }

        /// <summary>
        /// コンストラクタ
        /// 仮想マシン管理サーバとして利用するManagerとMachineの情報をセットする
        /// </summary>
        /// <param name="manager">vm管理サーバManager情報</param>
        /// <param name="vm">対象vm情報</param>
        /// <param name="deleteVirtualDisk">仮想ディスクを削除するかどうか</param>
        /// <param name="force">強制停止するかどうか</param>
        public DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk, bool force)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
            this.deleteVirtualDisk = deleteVirtualDisk;
            this.force = force;
        }

        #endregion

        #region プロテクテッドメソッド

        /// <summary>
        /// 仮想マシンのリファレンスを取得する
        /// </summary>
        /// <returns>仮想マシンのリファレンス</returns>
        protected override XenAPI.XenRef<XenAPI.VM> GetVmReference()
        {
            XenAPI.XenRef<XenAPI.VM> reference = Factory.VM.GetReference(this.VM);
            // A null reference becomes InvalidVMException, and PreCheck relies on this to detect a
            // VM that is missing on the server.
            if (reference == null)
            {
                throw new InvalidVMException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, this.VM.Name));
            }

            return reference;
        }

        /// <summary>
        /// 実行前のチェックを行う
        /// </summary>
        protected override void PreCheck()
        {
            // VM確認
            if (IsVM() == false)
            {
                // This is thrown before VMNotFound is set, so even with force this case reaches
                // the caller instead of the DB-only cleanup.
                throw new InvalidVMException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            try
            {
                this.GetVmReference();
            }
            catch (InvalidVMException)
            {
                Debug.Log(string.Format("Not found the virtual machine. -> Target:[{0}]", Machine.Name));
                VMNotFound = true;
                // Rethrown after the flag is set, so the operation stops here and the forced
                // cleanup is left to WorkerImpl's catch block.
                throw;
            }

            // [ForceがTrueの場合]パワーステータスのチェックをスキップ
            if (force == false)
            {
                // PowerStatusチェック
                GetPowerStatus getPowerStatus = new GetPowerStatus(this.Manager, this.VM);
                getPowerStatus.Invoke();
                // Without force the VM must already be Off. Any other reported state aborts the
                // deletion, and the message names Off as expected and the actual state.
                if (PowerStatus.Off != getPowerStatus.PowerStatus)
                {
                    throw new OperationException(string.Format(Resources.VM_BAD_POWER_STATE, "", PowerStatus.Off.ToString(), getPowerStatus.PowerStatus.ToString()));
                }

                // 所属するホストのLiveチェック
                Machine belongsToHost = SelectHost(this.VM);
                XenAPI.XenRef<XenAPI.Host> belongsToHostReference = GetReference<XenAPI.Host>(belongsToHost);
                if (belongsToHostReference == null)
                {
                    // 発生しないはず
                    throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.VM.Name));
                }

                // A host that is not live aborts the deletion, and the message names both the host
                // and the VM.
                bool isLive = GetHostLiveState(belongsToHostReference);
                if (isLive == false)
                {
                    throw new OperationException(string.Format(Resources.HOST_NOT_LIVE_NOTDELETEVM, belongsToHost.Name, this.VM.Name));
                }

                Trace.Log("end.");
            }
        }
        
        /// <summary>
        /// スナップショットの削除
        /// </summary>
        private void DeleteSnapShot()
        {
            var reference = this.GetVmReference();
            List<XenRef<XenAPI.VM>> vmList = XenAPI.VM.get_snapshots(this.Session, reference);

            // A null list and an empty list both mean there are no snapshots, so nothing is
            // stopped or destroyed.
            if (vmList == null || vmList.Count == 0)
            {
                return;
            }

            Debug.Log(string.Format("Deletion of snapshots that relates to VM:[{0}].", this.VM.Name));
            // Snapshots are handled one at a time, and each is hard-stopped if it is suspended
            // before it is destroyed.
            foreach (var vmReference in vmList)
            {
                // suspend状態のスナップショットVMをハード停止する。
                HardShutdownForSuspendSnapshot(vmReference);

                // スナップショットの削除
                CallApiDestroy(vmReference);
            }
        }

        /// <summary>
        /// 管理DBから削除する
        /// </summary>
        protected override void Collect()
        {
            Debug.Log(string.Format("Delete VM from DB. -> Target:[{0}]", Machine.Name));

            // 管理DBから削除
            CmdbUtility.DeleteVM(this.VM, this.NotifyMessage);
        }

        /// <summary>
        /// 削除APIを実行。
        /// </summary>
        protected override void DeleteProcess()
        {
            // 強制停止
            if (this.force)
            {
                // This runs before the snapshot removal and before the lock is taken, so the hard
                // shutdown is not serialized by XenMutex.Machine.
                this.ForceShutdownVM();
            }

            // VMが属するスナップショットのハード停止と削除
            this.DeleteSnapShot();

            // タイムアウトの延長計算のために保持
            DateTime startTime = DateTime.Now;

            // startTime is captured before Monitor.Enter, so ExtendTimeout receives the moment the
            // wait for the lock began rather than when it ended.
            bool lockTaken = false;
            try
            {
                // VMサーバ内排他
                Monitor.Enter(XenMutex.Machine, ref lockTaken);
                Debug.Log("Lock DeleteVM start");

                // Called only once the lock is held, with the time recorded before waiting.
                ExtendTimeout(startTime);

                // VMの削除を実施
                CallApiDestroy();

                // 進捗率設定
                ProgressPercentage = 90;

                // 保存データを削除する
                Collect();

                Debug.Log("Lock DeleteVM end");
            }
            finally
            {
                // lockTaken is true only if Monitor.Enter actually acquired the lock, so an
                // exception while entering never leads to Monitor.Exit on a lock this thread does
                // not own.
                if (lockTaken)
                {
                    Monitor.Exit(XenMutex.Machine);
                }
            }
        }

        /// <summary>
        /// APIを呼び出す
        /// </summary>
        /// <remarks>
        /// VMの削除
        /// </remarks>
        protected override void CallApiDestroy()
        {
            Debug.Log(string.Format("DeleteVirtualDisk:[{0}]", this.deleteVirtualDisk.ToString()));

            // When true, deletion goes to the base implementation. When false, this branch
            // destroys the VM itself, first checking that destroy is currently allowed.
            if (deleteVirtualDisk)
            {
                // 仮想ディスクも削除する場合
                base.CallApiDestroy();
            }
            else 
            {
                // 仮想ディスクを残す場合
                XenRef<XenAPI.VM> vmRef = GetVmReference();

                // 削除処理が実行可能かチェック
                CheckOperationEnable(vmRef, vm_operations.destroy);

                XenAPI.VM vm = Factory.VM.GetApi(vmRef);

                // Each disk whose storage name is known is logged and reported to the event
                // history at Info level before the destroy call. A disk whose name is null is
                // passed over without a message.
                foreach (var vbd in Factory.VBD.GetApiListOnlyDisk(vm))
                {
                    var vdiName = Factory.VDI.GetStorageName(vbd);
                    if (vdiName != null)
                    {
                        var message = string.Format(Resources.VM_DISCONNECT_VDI, Machine.Name, vdiName);
                        Debug.Log(message);
                        NotifyMessage(EventHistoryLevel.Info, message);
                    }
                }
                Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VM.async_destroy", Machine.Name));
                // The asynchronous destroy task is handed to WaitFor, so the method returns only
                // after WaitFor does.
                WaitFor(XenAPI.VM.async_destroy(Session, vmRef));
                
                Trace.Log("end.");
            }
        }

        /// <summary>
        /// 強制停止を行う。
        /// </summary>
        private void ForceShutdownVM()
        {
            Debug.Log(string.Format("Excute ForceShutdown. -> Target:[{0}].", Machine.Name));

            XenRef<XenAPI.VM> vmRef = GetVmReference();

            // すでにHalted
            if (GetPowerState(vmRef) == vm_power_state.Halted)
            {
                Trace.Log(string.Format("Already Halted.  -> Target:[{0}]", Machine.Name));
                return;
            }

            // 維持管理性向上のためdebugログにも出力する
            Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VM.hard_shutdown", Machine.Name));

            // ハード停止が実行可能かチェック
            CheckOperationEnable(vmRef, vm_operations.hard_shutdown);

            // ハード停止
            WaitFor(XenAPI.VM.async_hard_shutdown(Session, vmRef));

            Debug.Log(string.Format("End ForceShutdown. -> Target:[{0}].", Machine.Name));
        }

        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Wraps the base worker so that a forced deletion of a VM that no longer exists still
        /// removes its DB record. Progress is set to 0 at the start and 100 at the end on both the
        /// normal path and the forced-cleanup path.
        /// </summary>
        protected override void WorkerImpl()
        {
            // 進捗率を初期化
            ProgressPercentage = 0;

            Debug.Log(string.Format("{0} : start. -> Target:[{1}] Force:[{2}]", OperationFactory.DeleteVMMethod, Machine.Name, this.force));

            try
            {
                // 削除処理実施
                base.WorkerImpl();
            }
            catch (InvalidVMException) 
            {
                // VMが見つからない、かつ強制停止の場合
                if (this.force && this.VMNotFound)
                {
                    // Only the combination of force and a missing VM is absorbed. Every other
                    // InvalidVMException is rethrown below.
                    Debug.Log("[Force] is true. and the virtual machine was not found.");

                    bool lockTaken = false;
                    try
                    {
                        // VMサーバ内排他
                        Monitor.Enter(XenMutex.Machine, ref lockTaken);
                        // Collect runs under the same XenMutex.Machine lock used in DeleteProcess,
                        // so this DB removal is serialized with the other holders of that lock.
                        Collect();
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(XenMutex.Machine);
                        }
                    }
                }
                // 呼び出し元に例外を再スローする
                else
                {
                    // The bare throw keeps the original exception and its stack for the caller.
                    throw;
                }
            }

            Debug.Log(string.Format(END_LOG, OperationFactory.DeleteVMMethod, Machine.Name));
            // 進捗率を更新
            ProgressPercentage = 100;
        }
        #endregion

    }
}
