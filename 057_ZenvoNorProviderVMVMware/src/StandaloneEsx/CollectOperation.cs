/*
 * Runs a list of collect managers one after another, giving each a share of this operation's
 * progress range, and reports any that are skipped or fail as warnings instead of stopping. It
 * also removes guest machines from a datacenter while holding the datacenter, machine and template
 * locks. InvokeCollectManagerOperations checks each manager's connection, hooks its progress
 * event, invokes it, then reads its Exception property. A thread abort asks every cancellable
 * manager in the list to cancel and lets the abort continue.
 */
namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using ZenvoNor.Provider;

    /// <summary>
    /// Collect操作を管理するためのユーティリティクラスです。
    /// </summary>
    public abstract class CollectOperation : EntityOperation
    {
        /// <summary>
        /// <see cref="T:ZenvoNor.Provider.VM.VMware.StandaloneEsx.CollectOperation"/> クラスの新規インスタンスを初期化します。
        /// </summary>
        /// <param name="manager">
        /// 操作の対象となる <see cref="ZenvoNor.Model.Manager"/> オブジェクト。
        /// </param>
        /// <param name="timeout">
        /// タイムアウト値の値。
        /// </param>
        public CollectOperation(ZenvoNor.Model.Manager manager, int timeout)
            : base(manager, timeout)
        {
        }

        /// <summary>
        /// ICollectManagerを実行します。
        /// </summary>
        /// <param name="operations">
        /// ICollectManagerの配列
        /// </param>
        /// <returns>
        /// 実行成功時はtrue、失敗時はfalse
        /// </returns>
        protected bool InvokeCollectManagerOperations(List<ICollectManager> operations)
        {
            try
            {
                // The starting limit is saved because ProgressLimit is overwritten on each pass,
                // and every slice must be worked out from the original value.
                int parentLimit = this.ProgressLimit;
                bool result = true;
                for (int i = 0; i < operations.Count; i++)
                {
                    if (!CheckManagerConnection(operations[i]))
                    {
                        // A disconnected manager makes the whole result false, but the loop still
                        // runs the remaining managers.
                        result = false;
                        continue;
                    }

                    // Example: with a saved limit of 90 and 3 managers, the limits are 90*1/3=30,
                    // 60 and 90. Multiplying before dividing keeps integer division from dropping
                    // early slices to zero. A skipped manager does not move the limit, so the next
                    // one's slice covers both.
                    this.ProgressLimit = (parentLimit * (i + 1)) / operations.Count;
                    // The handler is attached before Invoke so that progress raised while the
                    // manager runs is passed on.
                    operations[i].ProgressChanged += CollectManagerProgressChanged;
                    operations[i].Invoke();

                    // Failure is read from the Exception property after Invoke returns rather than
                    // caught here. A failed manager is logged and the loop moves on to the next.
                    if (operations[i].Exception != null)
                    {
                        if (operations[i].Manager != null)
                        {
                            this.NotifyMessage(
                                EventHistoryLevel.Warning,
                                Resource.SkipCollect,
                                operations[i].Manager.HostName,
                                operations[i].Exception.Message);
                        }
                        else
                        {
                            // マネージャがnull = 仮想マシン以外の収集が失敗した場合
                            this.NotifyMessage(
                                EventHistoryLevel.Warning,
                                Resource.SkipCollectNoManager,
                                operations[i].Exception.Message);
                        }
                        result = false;
                    }
                }

                return result;
            }
            catch (ThreadAbortException)
            {
                // On abort, every manager in the list is asked to cancel, whether it has finished,
                // is running or never started, as long as it reports cancel support.
                foreach (ICollectManager manager in operations)
                {
                    if (manager.CancelSupported)
                    {
                        manager.Cancel();
                    }
                }

                // Rethrowing lets the abort keep unwinding after the managers are cancelled.
                throw;
            }
        }

        /// <summary>
        /// 管理下に存在するが一覧に表示されていないゲストOSを選択し、仮想化基盤から削除します。
        /// </summary>
        /// <param name="manager">
        /// 操作を行うマネージャ情報。
        /// </param>
        /// <param name="datacenter">
        /// 操作を行うデータセンター情報。
        /// </param>
        protected void SelectAndUnregister(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.PhysicalGroup datacenter)
        {
            // データセンター、仮想マシン、テンプレートの処理と削除が
            // ぶつからないよう、排他ロックを行う。
            lock (VMwareMutex.Datacenter)
            {
                // The locks are always taken in the order Datacenter, Machine, Template. Other
                // code that takes these same locks should use the same order, or the two can
                // deadlock.
                lock (VMwareMutex.Machine)
                {
                    lock (VMwareMutex.Template)
                    {
                        SelectAndUnregister selectAndUnregister = new SelectAndUnregister(datacenter);

                        // 未登録VM削除対象検索
                        selectAndUnregister.GetHostSystemSpec();
                        selectAndUnregister.GetVirtualMachines();
                        // Host messages are read only after both the host spec and virtual machine
                        // queries have run. Entries with no message are skipped.
                        var InfoList = selectAndUnregister.HostInfo;
                        foreach (var Info in InfoList)
                        {
                            if (!string.IsNullOrEmpty(Info.Message))
                            {
                                this.NotifyMessage(
                                    EventHistoryLevel.Warning,
                                    Resource.HappenWarning,
                                    Info.Message);
                            }
                        }
                        // The selection spec is built and decided before UnregisterVirtualMachine
                        // is called, so the steps stay in this order.
                        selectAndUnregister.CreateSelectManagerSpec();
                        selectAndUnregister.DecideSelectManagerSpec();
                        selectAndUnregister.UnregisterVirtualMachine();

                        // Each machine can carry several warnings. A null or empty Messages array
                        // produces no warning.
                        var VmInfoList = selectAndUnregister.VmInfo;
                        foreach (var Info in VmInfoList)
                        {
                            if (Info.Messages != null && Info.Messages.Length > 0)
                            {
                                foreach (var Message in Info.Messages)
                                {
                                    this.NotifyMessage(
                                        EventHistoryLevel.Warning,
                                        Resource.HappenWarning,
                                        Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 個別のマネージャーの進捗が更新された場合に発生します。
        /// </summary>
        /// <param name="sender">
        /// マネージャーを提供するオブジェクト。
        /// </param>
        /// <param name="args">
        /// このイベントのデータ。
        /// </param>
        private void CollectManagerProgressChanged(
            object sender,
            EventArgs args)
        {
            // マネージャーの現在の状態を取得
            ICollectManager op = (ICollectManager)sender;

            // The manager's own percentage is handed to InterpolateProgress while ProgressLimit
            // holds the slice that was set for that manager.
            InterpolateProgress(op.ProgressPercentage);
        }

        /// <summary>
        /// 処理に指定されたマネージャの接続状態をチェックする。
        /// </summary>
        /// <param name="op">サブマネージャー。</param>
        /// <returns>true：接続状態　false：切断状態</returns>
        private bool CheckManagerConnection(ICollectManager op)
        {
            // オーナーマネージャの接続状態チェック
            ZenvoNor.Model.Manager manager = op.Manager;
            // A null manager marks a collect that is not for a virtual machine. It has no
            // connection to check, so it is treated as connected.
            if (manager == null)
            {
                // 仮想マシン以外のCollect
                return true;
            }

            // Only the Disconnected status causes a skip. Any other status lets the manager run.
            if (manager.ConnectionStatus == ConnectionStatus.Disconnected)
            {
                // The manager's URL goes into the message so the trace log and the warning both
                // show which server is disconnected.
                Uri uri = DbUtil.BuildUrl(manager);
                string message = string.Format(Resource.VMServerDisconnected, uri.ToString());
                VMwareOperation.Trace.Log(message);
                this.NotifyMessage(EventHistoryLevel.Warning, Resource.SkipCollectNoManager, message);
                return false;
            }

            return true;
        }
    }
}
