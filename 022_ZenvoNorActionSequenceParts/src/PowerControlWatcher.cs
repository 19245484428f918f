/*
 * Base for pollers that watch a machine's power or OS state. Check, the override of WatcherBase,
 * runs the subclass's CheckStatus and then raises EveryChecked, whether the check succeeded,
 * returned false or threw. Subclasses report each failed status query through CountFailure and
 * each success through ClearFailureCount. A per-manager counter therefore tracks consecutive
 * failures of one exception type and tells the subclass when that manager has failed too often.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 電源操作のステータスを監視するクラスです。
    /// </summary>
    abstract class PowerControlWatcher : WatcherBase
    {
        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field, so subscribed
        /// handlers are not serialized with the watcher.
        /// </summary>
        [field: NonSerialized()]
        private event EventHandler everyChecked;

        /// <summary>
        /// チェック成功の条件を満たしているかを判断します。
        /// </summary>
        /// <returns>Stopの条件を満たしていれば true; それ以外は false.</returns>
        protected abstract bool CheckStatus();

        /// <summary>
        /// The constructor replaces this with the configured polling failure limit; each new
        /// FailureCounter copies whichever value is current.
        /// </summary>
        int failureLimit = 5;

        /// <summary>
        /// Counters are keyed by Manager.Identifier and created lazily in CountFailure, so
        /// different Manager objects with the same identifier share one count.
        /// </summary>
        Dictionary<Guid, FailureCounter> failureCounters = new Dictionary<Guid, FailureCounter>();

        public PowerControlWatcher(int timeout)
            : base(timeout)
        {
            failureLimit = PowerControlSettings.GetPollingFailureLimit();
        }

        /// <summary>
        /// 電源ステータスを確認するたびに呼び出されるイベントです。
        /// </summary>
        public event EventHandler EveryChecked
        {
            add { everyChecked += value; }
            remove { everyChecked -= value; }
        }
        
        private void NotifyEveryChecked()
        {
            if (everyChecked != null)
            {
                everyChecked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The finally block makes EveryChecked fire after every check, including one where
        /// CheckStatus throws, before the exception leaves.
        /// </summary>
        protected sealed override bool Check()
        {
            try
            {
                return CheckStatus();
            }
            finally
            {
                NotifyEveryChecked();
            }
        }

        /// <summary>
        /// 監視処理中に発生した Exception を通知し、発生数の上限に達したか評価します
        /// </summary>
        /// <param name="manager">チェック処理を行った Manager</param>
        /// <param name="exception">チェック処理中に発生した Exception</param>
        /// <returns>同種の Exception の発生数が上限を超えていれば true</returns>
        protected bool CountFailure(Manager manager, Exception exception)
        {
            FailureCounter counter;
            // The first failure for a manager creates its counter with the current limit.
            if (!failureCounters.TryGetValue(manager.Identifier, out counter))
            {
                counter = new FailureCounter(failureLimit);
                failureCounters[manager.Identifier] = counter;
            }
            counter.Count(exception);
            // With a limit of 5, five TimeoutExceptions in a row leave the count at 5 and return
            // false; the sixth makes it 6 and returns true. A different exception type in between
            // restarts the count at 1.
            return counter.LimitExceeded;
        }

        /// <summary>
        /// エラーカウンタを Clear します
        /// </summary>
        /// <param name="manager">チェック処理を行った Manager</param>
        protected void ClearFailureCount(Manager manager)
        {
            // A manager with no counter is left alone, so a success before any failure allocates
            // nothing.
            if (!failureCounters.ContainsKey(manager.Identifier)) return;
            failureCounters[manager.Identifier].Clear();
        }

        /// <summary>
        /// Counts consecutive failures only while they share one exception type. The exact runtime
        /// type is compared, so a derived exception counts as a different type.
        /// </summary>
        class FailureCounter
        {
            private Type exceptionType;
            private int count;
            public bool LimitExceeded { get { return count > limit; } }
            int limit = 5;

            public FailureCounter(int limit)
            {
                this.limit = limit;
            }

            public void Count(Exception exception)
            {
                Type newExceptinoType = exception.GetType();
                if (exceptionType == newExceptinoType)
                {
                    count++;
                }
                else
                {
                    exceptionType = newExceptinoType;
                    count = 1;
                }
            }

            public void Clear()
            {
                // Nulling the type sends the next failure through the else branch, so it starts
                // again at 1.
                exceptionType = null;
                count = 0;
            }
        }
    }
}
