/*
 * Decides how many workers exist. Initialize starts the minimum number. Update grows the pool by
 * multiplying the current worker count whenever the backlog exceeds the per-worker quota, capped
 * at the maximum. Each new worker comes from the factory, is started, and then registered with the
 * manager. This class never removes workers; the pool shrinks only when workers exit by
 * themselves.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class SimpleActionWorkerInvocator : IActionWorkerInvocator
    {
        #region properties<IActionWorkerInvocator>
        public int MinWorkerNumber
        {
            get
            {
                return minWorkerNum;
            }
        }

        public int MaxWorkerNumber
        {
            get
            {
                return maxWorkerNum;
            }
        }

        public int WorkerKeepAliveTime
        {
            get
            {
                return workerKeepAliveTime;
            }
        }
        #endregion

        #region fields
        private object updateLock = new object();
        private Func<IActionWorkerManager, IActionWorker> workerFactory;
        private int minWorkerNum;
        private int maxWorkerNum;
        private int workerKeepAliveTime;
        private int requestPerWorker;
        private int stepUpWorker;
        #endregion

        #region methods
        internal SimpleActionWorkerInvocator(int minWorkerNum, int maxWorkerNum, int requestPerWorker, int stepUpWorker, int workerKeepAliveTime, Func<IActionWorkerManager, IActionWorker> workerFactory)
        {
            this.minWorkerNum = minWorkerNum;
            this.maxWorkerNum = maxWorkerNum;
            this.requestPerWorker = requestPerWorker;
            this.stepUpWorker = stepUpWorker;
            this.workerKeepAliveTime = workerKeepAliveTime;
            this.workerFactory = workerFactory;
        }
        #endregion

        #region methods<IActionWorkerInvocator>
        public void Initialize(IActionWorkerManager manager)
        {
            InvokeWorker(manager, minWorkerNum);
        }

        public void Update(IActionWorkerManager manager, IActionRequestOwner request)
        {
            // The lock keeps two concurrent Update calls from reading the same worker count and
            // both adding workers. InvokeWorker registers new workers before the lock is released,
            // so the next caller sees them.
            lock (updateLock)
            {
                int reqNumber = request.RequestNumber;
                int workerNumber = manager.WorkerNumber;
                // Example: with requestPerWorker 5 and 2 workers, a backlog of 10 or fewer causes
                // no growth.
                if (reqNumber <= requestPerWorker * workerNumber)
                {
                    return;
                }

                // Example: 2 workers with stepUpWorker 2 and a maximum of 3 give a target of 4,
                // capped to 3, so 1 worker is added. With 0 workers the target is 0, so nothing is
                // added.
                int stepUpTarget = (workerNumber * stepUpWorker);
                int targetWorkerNumber = (stepUpTarget > maxWorkerNum) ? maxWorkerNum : stepUpTarget;
                // This is zero or negative when the pool is already at the maximum; InvokeWorker
                // then returns without doing anything.
                int addedWorkerNumber = targetWorkerNumber - workerNumber;
                InvokeWorker(manager, addedWorkerNumber);
            }
        }
        #endregion

        #region methods
        private void InvokeWorker(IActionWorkerManager manager, int workerNum)
        {
            if (workerNum <= 0)
            {
                return;
            }

            for (int i = 0; i < workerNum; i++)
            {
                IActionWorker worker = workerFactory(manager);
                worker.StartUp();
                // Registering here makes the new worker count immediately, before its thread has
                // run far enough to register itself.
                manager.RegisterWorker(worker);
            }
        }
        #endregion
    }
}
