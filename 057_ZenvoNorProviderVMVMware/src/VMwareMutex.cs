/*
 * Acts as a scoped lock guard over Monitor. TryEnter waits on one of the shared static lock
 * objects and returns a guard whose Dispose releases the lock, so the guard belongs in a using
 * block on the thread that acquired it.
 */
using System;
using System.Threading;
using ZenvoNor.Provider;
namespace ZenvoNor.Provider.VM.VMware
{
    internal class VMwareMutex
        : IDisposable
    {
        private object lockObject;

        internal static object VirtualManager = new object();
        internal static object Datacenter = new object();
        internal static object Machine = new object();
        internal static object Template = new object();
        internal static object ManagerStatus = new object();
        internal static object DatastoreOperation = new object();

        private VMwareMutex(object lockObject)
        {
            this.lockObject = lockObject;
            Logger.Out.Trace1("Locked.");
        }

        internal static VMwareMutex TryEnter(object lockObject, int waitTimeSecond = 3)
        {
            // The wait is given in milliseconds, so the default of 3 becomes 3000. On timeout
            // OperationException is thrown and no guard is created. Monitor is reentrant, so a
            // thread that already holds the object enters at once.
            if (!Monitor.TryEnter(lockObject, waitTimeSecond * 1000))
            {
                throw new OperationException("Can not enter critical section.");
            }
            return new VMwareMutex(lockObject);
        }

        public void Dispose()
        {
            Monitor.Exit(this.lockObject);
            Logger.Out.Trace1("UnLocked.");
        }
    }
}
