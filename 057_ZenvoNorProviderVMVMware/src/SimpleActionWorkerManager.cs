/*
 * Connects a worker pool to a request provider. Workers call WaitForActionRequest in a loop. Each
 * call takes a slot on a semaphore sized to the invocator's minimum worker count. Under
 * requestLock it then waits on requestEvent until the provider holds requests, lets the invocator
 * grow the pool, and returns the provider's next unit. The provider's OnRequestAccepted sets the
 * event and also asks for growth. Start resets the event and launches the minimum workers. Stop
 * completes queued units, asks workers to stop, waits up to stopTimeout seconds, powers off any
 * that remain, and waits again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class SimpleActionWorkerManager : IActionWorkerManager, IActionRequestOwner, ILogManager
    {
        #region properties<IActionWorkerManager>
        public Logger Logger
        {
            get
            {
                return logger;
            }
        }

        #endregion

        #region properties<IRunable>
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
                return requestProvider.RequestNumber;
            }
        }

        #endregion

        #region properties<IActionWorkerManager>
        public int WorkerNumber
        {
            get
            {
                return activeWorker.Size;
            }
        }

        #endregion

        #region fields
        private Logger logger;
        private IActionWorkerInvocator invocator;
        private IActionRequestProvider requestProvider;
        private ActionWorkerList<IActionWorker> activeWorker;
        private object requestLock = new object();
        private Semaphore workerLock;
        private ManualResetEvent requestEvent;
        private int stopTimeout;
        #endregion

        #region methods
        internal SimpleActionWorkerManager(Logger logger, IActionWorkerInvocator invocator, IActionRequestProvider requestProvider, int stopTimeout)
        {
            this.logger = logger;
            this.invocator = invocator;
            this.requestProvider = requestProvider;
            this.stopTimeout = stopTimeout;

            activeWorker = new ActionWorkerList<IActionWorker>();
            requestEvent = new ManualResetEvent(false);
            // The semaphore holds the minimum worker count, so at most that many workers can be
            // inside WaitForActionRequest at once. Any other worker times out after the keep-alive
            // seconds and exits. Example: with a minimum of 2, 5 workers and a keep-alive of 60,
            // three workers wait, and each one not admitted within 60 s ends.
            workerLock = new Semaphore(this.invocator.MinWorkerNumber, this.invocator.MinWorkerNumber);
            // Starts stopped; WaitForActionRequest returns null and RequestAccepted skips growth
            // until Start is called.
            StopRequested = true;
            requestProvider.OnRequestAccepted += new EventHandler<EventArgs>(RequestAccepted);
        }
        #endregion

        #region methods<IActionWorkerManager>
        /// <summary>
        /// A false WaitOne throws WorkerLockException, which SimpleActionWorker lets end its
        /// thread. This is how the pool shrinks back towards the semaphore's size.
        /// </summary>
        public IActionUnit WaitForActionRequest()
        {
            /*
                workerに空きがないなら、例外(workerロック解除失敗)を送出
            */
            if(workerLock.WaitOne(invocator.WorkerKeepAliveTime * 1000) == false)
            {
                throw new WorkerLockException("nothing");
            }
            try
            {
                // requestLock serialises the admitted workers: one waits on the event and takes a
                // unit while the rest block on the lock.
                lock (requestLock)
                {
                    if (StopRequested)
                    {
                        return null;
                    }

                    // The loop rechecks the count because the event is also set by
                    // ShutdownActiveWorker. A Put that lands between WaitOne returning and Reset
                    // is still caught by this count check.
                    while (requestProvider.RequestNumber == 0)
                    {
                        requestEvent.WaitOne();
                        requestEvent.Reset();

                        if (StopRequested)
                        {
                            return null;
                        }
                    }

                    if (StopRequested == false)
                    {
                        invocator.Update(this, this);
                    }
                    // The provider may still return null, for example when the conditional
                    // manager's list empties; the worker skips a null unit.
                    return requestProvider.Get();
                }
            }
            finally
            {
                // The slot is released in finally, so it is freed on every path, including the
                // null returns.
                workerLock.Release();
            }
        }

        public void RegisterWorker(IActionWorker worker)
        {
            // ActionWorkerList.Add ignores a worker that is already present, so registering the
            // same worker twice is harmless.
            activeWorker.Add(worker);
        }

        public void UnregisterWorker(IActionWorker worker)
        {
            activeWorker.Remove(worker);
        }
        #endregion

        #region methods
        public void Start()
        {
            requestEvent.Reset();
            invocator.Initialize(this);
            StopRequested = false;
        }

        public void Stop()
        {
            // The flag is set first, so waiting workers and RequestAccepted stop taking or growing
            // work before the queue is cleared.
            StopRequested = true;
            requestProvider.Clear();
            ShutdownActiveWorker();
            // The first wait gives workers time to finish their current unit and unregister on
            // their own.
            WaitForShutdownActiveWorker();
            PowerOffActiveWorker();
            // The second wait gives aborted threads time to reach UnregisterWorker.
            WaitForShutdownActiveWorker();
        }

        public void Clear()
        {
            requestProvider.Clear();
        }

        private void ShutdownActiveWorker()
        {
            Logger.Out.Trace1("current worker size : {0}", activeWorker.Size);
            activeWorker.ShutdownRequestAll();
            // Setting the event wakes the worker blocked in WaitOne so that it sees StopRequested
            // and returns null.
            requestEvent.Set();
        }

        private void WaitForShutdownActiveWorker()
        {
            Logger.Out.Trace1("in");
            DateTime timeouter = DateTime.Now;
            // Polls once a second until the list is empty or stopTimeout seconds have passed; with
            // stopTimeout 10, it checks about ten times at most.
            while ((DateTime.Now - timeouter).TotalSeconds < stopTimeout)
            {
                if (activeWorker.Size == 0)
                {
                    return;
                }

                Thread.Sleep(1000);
            }
        }

        private void PowerOffActiveWorker()
        {
            Logger.Out.Trace1("in");
            activeWorker.PowerOffAll();
        }

        private void RequestAccepted(object sender, EventArgs args)
        {
            // The event is set even while stopped, so a blocked worker wakes and can observe the
            // stop.
            requestEvent.Set();
            if (StopRequested)
            {
                return;
            }
            invocator.Update(this, this);
        }
        #endregion

        #region inner class
        /// <summary>
        /// A worker list whose operations all run under listLock. ShutdownRequestAll and
        /// PowerOffAll call into each worker while still holding that lock.
        /// </summary>
        private class ActionWorkerList<T> where T : IActionWorker
        {
            #region fields
            private object listLock = new object();
            private List<T> list;
            #endregion

            #region properties<private>
            internal int Size
            {
                get
                {
                    lock (listLock)
                    {
                        return list.Count;
                    }
                }
            }
            #endregion

            #region methods
            internal ActionWorkerList()
            {
                list = new List<T>();
            }

            internal void Add(T action)
            {
                lock (listLock)
                {
                    if (list.Contains(action))
                    {
                        return;
                    }
                    list.Add(action);
                    // Size takes listLock again on the same thread; Monitor re-entry allows this.
                    Logger.Out.Trace1("current worker size : {0}", Size);
                }
            }

            internal void Remove(T action)
            {
                lock (listLock)
                {
                    if (list.Contains(action) == false)
                    {
                        return;
                    }
                    list.Remove(action);
                    Logger.Out.Trace1("current worker size : {0}", Size);
                }
            }

            internal void ShutdownRequestAll()
            {
                lock (listLock)
                {
                    foreach (T worker in list)
                    {
                        worker.ShutdownRequest();
                    }
                }
            }

            internal void PowerOffAll()
            {
                lock (listLock)
                {
                    foreach (T worker in list)
                    {
                        worker.PowerOff();
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
