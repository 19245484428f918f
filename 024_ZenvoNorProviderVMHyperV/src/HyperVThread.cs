/*
 * Runs work items on background threads with a soft cap on the tracked count, then waits for them
 * as a batch. Once threadList reaches threadCount, StartThread blocks until threadSignal is set or
 * a registry-configured timeout passes. It then prunes stopped threads and starts the new thread
 * regardless. WaitForThreadComplete joins each tracked thread, aborts those that overrun, and
 * clears the list.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.HyperV
{
    using System;
    using System.Threading;
    class HyperVThread
    {
        internal List<Thread> threadList = new List<Thread>();

        private int threadCount = 10;

        private string KEY_MULTI_THREAD_TIME_OUT = "MultiThreadTimeOut";

        private int defaultThreadTimeOut = 60;

        /// <summary>
        /// AutoResetEvent: each Set releases a single waiting StartThread call and then resets
        /// itself.
        /// </summary>
        internal AutoResetEvent threadSignal = new AutoResetEvent(false);

        internal HyperVThread(int threadCount)
        {
            this.threadCount = threadCount;
        }

        /// <summary>
        /// Start a thread
        /// </summary>
        /// <param name="function"></param>
        /// <param name="obj"></param>
        internal void StartThread(System.Action<object> function, object[] obj)
        {
            try
            {
                int currentThreadTimeOut;
                // The cap is reached, so the call waits for a signal before starting another
                // thread.
                if (threadList.Count >= threadCount)
                {
                    currentThreadTimeOut = defaultThreadTimeOut;
                    try
                    {
                        // The registry value is cast straight to int, so a value that is not a
                        // boxed int throws, and the 60-second default is used.
                        currentThreadTimeOut = (int)HyperVWMIBase.registry.GetRegistryValue(KEY_MULTI_THREAD_TIME_OUT, defaultThreadTimeOut);
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug.Log("Getting thread's timeout value from registry is failure. error:{0}", ex);
                        currentThreadTimeOut = defaultThreadTimeOut;
                    }

                    // A timeout is only logged and the thread is still started below, so the list
                    // can grow past threadCount when no thread has stopped.
                    if (!threadSignal.WaitOne(currentThreadTimeOut * 1000))
                    {
                        Logger.Debug.Log("Multi-thread's signal waiting is timeout. Correctly collection to make sure, new thread is start.");
                    }
                    // Drops finished threads so that the next cap check counts only live or
                    // unstarted ones.
                    threadList.RemoveAll(delegate(Thread x)
                            { return (x.ThreadState & ThreadState.Stopped) == ThreadState.Stopped; });
                }
                ParameterizedThreadStart tmpFunc = new ParameterizedThreadStart(function);
                Thread tmpThread = new Thread(tmpFunc);
                // Background threads do not keep the process alive after foreground threads end.
                tmpThread.IsBackground = true;
                tmpThread.Start(obj);
                threadList.Add(tmpThread);
            }
            catch (Exception ex)
            {
                Logger.Debug.Log("Ocurred error when start a new thread and add to thread list. Error message:{0}", ex);
            }
        }

        /// <summary>
        /// Wait for all thread complete with timeout
        /// </summary>
        /// <param name="singleThreadTimeOut">Timeout seconds</param>
        internal void WaitForThreadComplete(int singleThreadTimeOut)
        {
            try
            {
                // A value of -1 means read the timeout from the registry, with the default of 60
                // seconds if the read fails.
                if (singleThreadTimeOut == -1)
                {
                    try
                    {
                        singleThreadTimeOut = (int)HyperVWMIBase.registry.GetRegistryValue(KEY_MULTI_THREAD_TIME_OUT, defaultThreadTimeOut);
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug.Log("Getting thread's timeout value from registry is failure. error:{0}", ex);
                        singleThreadTimeOut = defaultThreadTimeOut;
                    }
                }
                singleThreadTimeOut *= 1000;

                foreach (Thread thread in threadList)
                {
                    try
                    {
                        if ((thread.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
                        {
                            // Each thread gets two joins, so with 60 seconds a thread may be
                            // waited on for up to 120 seconds before it is aborted.
                            if (!thread.Join(singleThreadTimeOut))
                            {
                                //once again
                                if (!thread.Join(singleThreadTimeOut))
                                {
                                    Logger.Info.Log("Waiting multi-thread is timeout. Thread status:{0}", thread.ThreadState);
                                    throw new TimeoutException();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug.Log("Multi-thread is not correctly completed. Error message:{0}", ex);
                        AbortThread(thread);
                    }
                }
                if (threadList.Count > 0)
                {
                    // Clearing the list after the batch lets the next StartThread calls start
                    // counting from zero.
                    threadList.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Debug.Log("Exception is occurred, when waiting for all thread's complete status. error:{0}", ex);
            }
        }

        /// <summary>
        /// Stop the thread.
        /// </summary>
        /// <param name="thread"></param>
        internal void AbortThread(Thread thread)
        {
            try
            {
                // Only a live thread is aborted; any error while aborting is logged and swallowed.
                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                }
            }
            catch (Exception ex)
            {
                Logger.TraceAll.Log("Exception is ocurred when stopped the thread. Thread status:{0}  error:{1}", thread.ThreadState, ex);
            }
        }
    }
}
