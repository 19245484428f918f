/*
 * A pack is a queue of action definitions for one event, run front to back against one shared
 * spec. Execute runs the front definition through a clone of the handler registered under its
 * name, then decides from spec.Exception what happens next. No exception or a ContinuousException
 * dequeues it and schedules the next one after its delay. A RetryRequestException on a conditional
 * definition keeps it and schedules a retry after its interval. Any other exception clears the
 * queue. Remaining definitions are re-dispatched by type, and the spec completes when the pack's
 * completion fires with an empty queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace ZenvoNor.Provider.VM.VMware
{
    internal abstract class ActionUnitBase : IActionUnit
    {
        #region methods<IActionUnit>
        /// <summary>
        /// Starts with an empty handler, so RaiseCompleted never needs a null check.
        /// </summary>
        public event EventHandler<EventArgs> OnCompleted = (object s, EventArgs a) => { };
        public abstract void Execute();
        #endregion

        #region methods<internal>
        public void RaiseCompleted()
        {
            OnCompleted(this, new EventArgs());
        }
        #endregion
    }

    /// <summary>
    /// <para>
    /// 仕様情報、処理一覧からなるセットです。<br/>
    /// 仕様情報を元に、自身を再生成しします。
    /// </para>
    /// </summary>
    internal class VMwareEventActionPack : ActionUnitBase, ITimerActionUnit, IConditionalActionUnit
    {
        #region properties<ITimerActionUnit>
        /// <summary>
        /// UTCを示します。
        /// </summary>
        public DateTime Started
        {
            get;
            private set;
        }

        /// <summary>
        /// UTCを示します。
        /// </summary>
        public DateTime Expired
        {
            get
            {
                // Follows the current front definition while Started stays fixed. When the front
                // is not a timer definition, ExpiredSecond is 0 and Expired equals Started.
                return Started.AddSeconds(ExpiredSecond);
            }
        }

        /// <summary>
        /// UTCを示します。
        /// </summary>
        public DateTime Next
        {
            get;
            private set;
        }

        public int DelaySecond
        {
            get
            {
                VMwareEventTimerActionDefinition definition = CurrentDefinition as VMwareEventTimerActionDefinition;
                if(definition == null)
                {
                    return 0;
                }

                return definition.Delay;
            }
        }
        #endregion

        #region properties<IConditionalActionUnit>
        public bool Executable
        {
            get
            {
                TimeSpan span = DateTime.UtcNow - Next;
                // True once the current UTC time has reached Next; a negative span means the
                // action is not yet due.
                return span.TotalSeconds >= 0;
            }
        }

        public bool Enable
        {
            get
            {
                // True while the current UTC time has not passed Expired. Example: started at T
                // with ExpiredSecond 300, the pack is disabled after T+300 s, and the conditional
                // manager then drops it.
                TimeSpan span = Expired - DateTime.UtcNow;
                return span.TotalSeconds >= 0;
            }
        }
        #endregion

        #region fields
        private VMwareEventActionSpec spec;
        private Queue<VMwareEventActionDefinitionBase> actionQueue;
        #endregion

        #region properties<internal>
        internal int Count
        {
            get
            {
                return actionQueue.Count;
            }
        }

        internal VMwareEventActionDefinitionBase CurrentDefinition
        {
            get
            {
                try
                {
                    // Peek throws on an empty queue; the exception is swallowed and null is
                    // returned.
                    return actionQueue.Peek();
                }
                catch
                {
                }
                return null;
            }
        }

        internal int IntervalSecond
        {
            get
            {
                VMwareEventTimerActionDefinition definition = CurrentDefinition as VMwareEventTimerActionDefinition;
                if(definition == null)
                {
                    return 0;
                }

                return definition.Interval;
            }
        }

        internal int ExpiredSecond
        {
            get
            {
                VMwareEventTimerActionDefinition definition = CurrentDefinition as VMwareEventTimerActionDefinition;
                if(definition == null)
                {
                    return 0;
                }

                return definition.Expired;
            }
        }
        #endregion

        #region methods<internal>
        internal VMwareEventActionPack(VMwareEventManageBase manage, VMwareEventMonitorBase monitor, VMwareEvent item)
        {
            actionQueue = new Queue<VMwareEventActionDefinitionBase>();
            spec = new VMwareEventActionSpec();
            spec.Manage = manage;
            spec.Monitor = monitor;
            spec.Item = item;
            spec.Definition = null;

            Started = DateTime.UtcNow;
            // In the constructor the queue is still empty, so DelaySecond is 0 and Next equals
            // Started; the first definition's delay is not applied here.
            Next = Started.AddSeconds(DelaySecond);
            // The worker raises completion after every Execute, but the spec is completed only
            // when this handler sees an empty queue.
            OnCompleted += (object o, EventArgs a) =>
            {
                if(Count == 0)
                {
                    spec.RaiseCompleted();
                }
            };
        }

        internal void Add(VMwareEventActionDefinitionBase def)
        {
            actionQueue.Enqueue(def);
        }

        /// <summary>
        /// actionの実行を試みます。<br/>
        /// 失敗した場合など、再実行するための設定を行います。<br/>
        /// </summary>
        public override void Execute()
        {
            ExecuteAction();
            ReadyNextAction();
            // The pack is re-dispatched only while definitions remain. The completion the worker
            // raises afterwards then sees Count != 0 and leaves the spec alone.
            if(Count != 0)
            {
                Dispatch();
            }
        }

        /// <summary>
        /// action及び次actionを全て実行します。
        /// </summary>
        public void SyncExecute()
        {
            // Runs every action in turn on the calling thread. Delays are not waited for; a retry
            // waits out its interval and stops once the pack is no longer enabled.
            while(Count != 0)
            {
                // Count unchanged after ReadyNextAction means the retry path ran, because the
                // continue path dequeues one and the abandon path clears all.
                int before = Count;
                ExecuteAction();
                ReadyNextAction();
                if(Count == before)
                {
                    if(Enable == false)
                    {
                        break;
                    }
                    TimeSpan wait = Next - DateTime.UtcNow;
                    if(wait > TimeSpan.Zero)
                    {
                        Thread.Sleep(wait);
                    }
                }
            }
        }

        public void Dispatch()
        {
            // Conditional definitions go to the manager that holds a pack until Executable; all
            // others go to the simple FIFO queue.
            if(CurrentDefinition is VMwareEventConditionalActionDefinition)
            {
                spec.Manage.ConditionalUnit.Put(this);
            }
            else
            {
                spec.Manage.ActionUnit.Put(this);
            }
        }
        #endregion

        #region methods
        private void ExecuteAction()
        {
            try
            {
                // The definition is set only for this run and cleared in finally, so the spec
                // fails Vaild between runs.
                spec.Definition = CurrentDefinition;
                // Any early return here skips Invoke, so spec.Exception keeps whatever the
                // previous run left (null on the first run). ReadyNextAction then decides from
                // that value.
                if(spec.Vaild() == false)
                {
                    return;
                }

                if(spec.Manage.EventActionTable == null)
                {
                    return;
                }
                if(spec.Manage.EventActionTable.Count == 0)
                {
                    return;
                }
                if(spec.Manage.EventActionTable.ContainsKey(spec.Definition.Name) == false)
                {
                    return;
                }

                // Invoke runs on the object returned by the table entry's Clone, not on the table
                // entry itself.
                spec.Manage.EventActionTable[spec.Definition.Name].Clone().Invoke(spec);
            }
            catch(Exception exception)
            {
                // An exception raised inside Invoke has already been stored on the spec; here it
                // is only logged.
                Logger.Out.Exception(exception);
            }
            finally
            {
                spec.Definition = null;
            }
        }

        private void ReadyNextAction()
        {
            if(IsContinuous())
            {
                // After the dequeue, DelaySecond reads the new front. For example, a timer
                // definition with Delay 30 gives Next = now + 30 s, and an empty queue gives a
                // delay of 0.
                actionQueue.Dequeue();
                Next = DateTime.UtcNow.AddSeconds(DelaySecond);
                return;
            }

            if(IsRetry())
            {
                // The front definition stays. IntervalSecond is 0 unless that definition is a
                // VMwareEventTimerActionDefinition, in which case the retry becomes due
                // immediately when it is 0.
                Next = DateTime.UtcNow.AddSeconds(IntervalSecond);
                return;
            }
            // Any other exception abandons every remaining definition, so Count becomes 0 and the
            // spec can complete.
            actionQueue.Clear();
        }

        private bool IsContinuous()
        {
            if(spec.Exception == null)
            {
                return true;
            }
            if(spec.Exception is ContinuousException)
            {
                return true;
            }
            return false;
        }

        private bool IsRetry()
        {
            // `is` binds tighter than ==, so this reads as (spec.Exception is
            // RetryRequestException) == false; a null exception also counts as not a retry.
            if(spec.Exception is RetryRequestException == false)
            {
                return false;
            }
            if(CurrentDefinition is VMwareEventConditionalActionDefinition == false)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
