/*
 * Base for KVM collection operations, with a helper that refreshes several managers in parallel.
 * One child collector is built per manager, all are started, and then each is awaited in list
 * order. Failures are reported as skip messages and the result comes back as false. If the thread
 * is aborted, every child that supports cancel is cancelled and the abort is rethrown.
 */
using System;
using System.Collections.Generic;
using Datastore = ZenvoNor.Model.DiskPartition;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 情報収集操作を表すクラスの基底クラス。
    /// </summary>
    public abstract class KvmCollectOperation : KvmOperation
    {
        /// <summary>
        /// The kind of targets these operations collect, shared as one static value by all
        /// subclasses.
        /// </summary>
        internal static readonly CollectTargetMap CollectableInformation = CollectTargetMap.MachineVms;
        /// <summary>
        /// 共通の情報収集操作の初期化
        /// </summary>
        /// <param name="manager">監視元のVM管理を表すModel.Managerオブジェクト</param>
        public KvmCollectOperation(Model.Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 情報収集操作のインスタンスを初期化する。
        /// </summary>
        public KvmCollectOperation()
            : base(null)
        {
        }

        /// <summary>
        /// Returns true only if no awaited child has an Exception; an empty list returns true
        /// without work. When CheckRefreshTarget is true, managers whose RefreshAllTarget is false
        /// are skipped. Progress rises by ProgressCount/4/Count per built child, the same per
        /// started child, and ProgressCount/2/Count per awaited child. With integer division, 40
        /// over 2 managers gives 5, 5 and 10 per manager, 40 in all. 10 over 3 gives 10/4 = 2, then
        /// 2/3 = 0, so it adds nothing.
        /// </summary>
        internal bool InvokeCollectManagers(List<Model.Manager> managers, int ProgressCount, bool CheckRefreshTarget)
        {
            bool success = true;
            List<ICollectManager> childOperations = new List<ICollectManager>();
            foreach (Model.Manager service in managers)
            {
                if (CheckRefreshTarget && !service.RefreshAllTarget)
                {
                    Debug.Log("Refresh skipped: {0}", service.HostName);
                    continue;
                }
                ICollectManager operation = new CollectManager(service);
                // Child messages are relayed through this operation, so they reach this
                // operation's listeners.
                operation.MessageNotified += RelayNotifyMessage;
                childOperations.Add(operation);
                ProgressPercentage += (ProgressCount / 4 / managers.Count);
            }
            try
            {
                // すべてのオペレーションを同時に実行
                foreach (ICollectManager operation in childOperations)
                {
                    operation.InvokeAsync();
                    ProgressPercentage += (ProgressCount / 4 / managers.Count);
                }

                // すべてのオペレーションの結果を待つ
                foreach (ICollectManager operation in childOperations)
                {
                    // Waiting happens in list order, but each child is already running, so a slow
                    // first child does not delay the others.
                    operation.WaitAsync();
                    if (operation.Exception != null)
                    {
                        success = false;
                        Debug.Log("CollectManager Failed: {0}", operation.Exception.Message);
                        if (operation.Exception is ConnectionException)
                        {
                            NotifyMessage(EventHistoryLevel.EntryOnly, Resources.MSG_SKIP_COLLECT, LoggingHostname(operation.Manager), operation.Exception.Message);
                        }
                        else
                        {
                            NotifyMessage(EventHistoryLevel.EntryOnly, Resources.MSG_SKIP_COLLECT, LoggingHostname(operation.Manager), operation.Exception.Message);
                        }
                    }
                    ProgressPercentage += (ProgressCount / 2 / managers.Count);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                foreach (ICollectManager operation in childOperations)
                {
                    if (operation.CancelSupported)
                    {
                        operation.Cancel();
                    }
                }
                throw;
            }

            return success;
        }


    }
}
