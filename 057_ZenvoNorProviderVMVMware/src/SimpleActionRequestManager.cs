/*
 * Keeps a bounded FIFO of action units on top of ThreadSafeQueue. The manager starts in the
 * stopped state, so Put rejects units until Start is called. Units that are rejected because the
 * manager is stopped or the queue is full are completed at once and not queued. Get returns the
 * oldest unit, or null when the queue is empty, without waiting. Clear drains the queue and
 * completes each unit it removes.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// スレッド制御クラス内でキューを管理します。
    /// マルチスレッドで更新するため、このクラスのメソッドの中でスレッドセーフを担保します。
    /// </summary>
    internal class SimpleActionRequestManager : IActionRequestProvider, IActionRequestReceiver<IActionUnit>, IActionRequestOwner, IRunable
    {
        #region properties<IActionRequestProvider>
        public event EventHandler<System.EventArgs> OnRequestAccepted = (object s, System.EventArgs a) => { };
        public bool StopRequested
        {
            get;
            private set;
        }
        #endregion

        #region properties<IActionRequestOwner>
        public int RequestNumber
        {
            get
            {
                return queue.Count;
            }
        }
        #endregion

        #region fields
        private int maxRequetQueueSize;
        private ThreadSafeQueue<IActionUnit> queue;
        #endregion

        #region methods
        internal SimpleActionRequestManager(int maxRequetQueueSize)
        {
            this.maxRequetQueueSize = maxRequetQueueSize;
            queue = new ThreadSafeQueue<IActionUnit>();
            // Constructed stopped: every Put is rejected until Start clears the flag.
            StopRequested = true;
        }
        #endregion

        #region methods<IActionRequestProvider>
        public void Put(IActionUnit action)
        {
            if (action == null)
            {
                return;
            }

            // The capacity test uses >=, so with a maximum of 10 and 10 already queued, the
            // eleventh unit is rejected and completed.
            if (StopRequested || RequestNumber >= maxRequetQueueSize)
            {
                action.RaiseCompleted();
                Logger.Out.Trace1("max queue size : {0}", RequestNumber);
                Logger.Out.Trace1("reject : {0}", action);
                return;
            }

            queue.Enqueue(action);
            OnRequestAccepted(this, new EventArgs());
        }

        public IActionUnit Get()
        {
            // ThreadSafeQueue.Dequeue returns default(T), here null, when the queue is empty
            // instead of throwing.
            return queue.Dequeue();
        }

        public void Clear()
        {
            // Dropped units are completed so their owners can finish, as the conditional manager does.
            IActionUnit action;
            // The loop stops at the first null. Put never enqueues null, so a null here means the
            // queue is empty.
            while ((action = queue.Dequeue()) != null)
            {
                action.RaiseCompleted();
            }
        }
        #endregion

        #region methods
        public void Start()
        {
            StopRequested = false;
        }

        public void Stop()
        {
            StopRequested = true;
        }
        #endregion
    }
}
