/*
 * Holds pending port targets in two first-in-first-out queues, one for high and one for low
 * priority, guarded by a single lock. ContainsItemEvent signals whether anything is pending, and
 * the thread manager waits on it before adding spare workers. Producers call Enqueue, and
 * consumers call Dequeue until it returns null.
 */
using System.Threading;
using System.Collections.Generic;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// 監視対象PortListを扱うためのクラス。
    /// 外部から、監視対象PortをQueueに追加し、ポーリング監視スレッドがDequeueして監視対象として扱う。
    /// 優先度を持っており、Queue中のPortに優先度の高い処理があったら、そちらから取り出す。
    /// </summary>
    internal class PortMonitorQueue
    {
        Queue<IPortTarget> lowPriortyMonitorTargets;
        Queue<IPortTarget> highPriortyMonitorTargets;

        /// <summary>
        /// Set on every Enqueue and reset by the Dequeue that leaves both queues empty, so a waiter
        /// on it wakes only while a target is pending.
        /// </summary>
        ManualResetEvent containsItemEvent;
        public ManualResetEvent ContainsItemEvent { get { return this.containsItemEvent; } }

        readonly object queueLockObj = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PortMonitorQueue()
        {
            this.containsItemEvent = new ManualResetEvent(false);
            lowPriortyMonitorTargets = new Queue<IPortTarget>();
            highPriortyMonitorTargets = new Queue<IPortTarget>();
        }

        /// <summary>
        /// 監視対象Portを、優先度に応じて、キューに積み上げる。
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(IPortTarget item)
        {
            lock (queueLockObj)
            {
                // Targets are routed by their HighPriority flag, and order is kept within each
                // queue.
                if (item.HighPriority)
                {
                    this.highPriortyMonitorTargets.Enqueue(item);
                }
                else
                {
                    this.lowPriortyMonitorTargets.Enqueue(item);
                }
                this.containsItemEvent.Set();
            }
        }

        /// <summary>
        /// 監視対象Port(IPortTarget)をDequeueする。
        /// 優先度の高い順に取り出す。
        /// </summary>
        /// <returns></returns>
        public IPortTarget Dequeue()
        {
            IPortTarget item = null;

            lock (queueLockObj)
            {
                // High-priority targets always come out first; a low-priority target is taken only
                // when the high queue is empty, and null is returned when both are empty.
                if (highPriortyMonitorTargets.Count != 0)
                {
                    item = highPriortyMonitorTargets.Dequeue();
                }
                else if (lowPriortyMonitorTargets.Count != 0)
                {
                    item = lowPriortyMonitorTargets.Dequeue();
                }
                // The event is reset inside the same lock that Enqueue uses, so an Enqueue running
                // at the same time cannot have its Set undone.
                if (highPriortyMonitorTargets.Count == 0 && lowPriortyMonitorTargets.Count == 0)
                {
                    this.containsItemEvent.Reset();
                }
                return item;
            }
        }

    }
}
