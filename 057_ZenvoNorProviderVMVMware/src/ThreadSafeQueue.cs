/*
 * Wraps Queue<T> so that every operation runs under one private lock. Dequeue returns default(T)
 * instead of throwing when the queue is empty, and it trims the storage once the queue becomes
 * empty.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class ThreadSafeQueue<T>
    {
        #region fields
        private object queueLock = new object();
        private Queue<T> queue;
        #endregion

        #region properties<internal>
        internal int Count
        {
            get
            {
                lock (queueLock)
                {
                    return queue.Count;
                }
            }
        }
        #endregion

        #region methods
        internal ThreadSafeQueue()
        {
            queue = new Queue<T>();
        }

        internal T Dequeue()
        {
            lock (queueLock)
            {
                try
                {
                    // Queue.Dequeue throws InvalidOperationException when the queue is empty; the
                    // empty catch below turns that into default(T).
                    T action = queue.Dequeue();
                    Logger.Out.Trace1("current queue size : {0}",Count);

                    if (Count <= 0)
                    {
                        // TrimExcess gives back the capacity left over from a burst once the queue
                        // has drained.
                        queue.TrimExcess();
                    }
                    return action;
                }
                catch
                {
                }
                // Reached only through the catch. Any exception, including one thrown while
                // logging after a successful dequeue, yields default(T).
                return default(T);
            }
        }

        internal void Enqueue(T action)
        {
            lock (queueLock)
            {
                queue.Enqueue(action);
                Logger.Out.Trace1("current queue size : {0}", Count);
            }
        }

        internal void Clear()
        {
            lock (queueLock)
            {
                queue.Clear();
            }
        }
        #endregion
    }
}
