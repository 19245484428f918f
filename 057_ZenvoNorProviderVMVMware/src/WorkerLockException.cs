using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// An exception including a reason that Workers should not connect to providers
    /// </summary>
    public class WorkerLockException : Exception
    {
        public WorkerLockException() { }

        public WorkerLockException(string message) : base(message) { }

        /// <summary>
        /// Keeps the underlying failure as InnerException, so its cause survives being wrapped.
        /// </summary>
        public WorkerLockException(string message, Exception e) : base(message, e) { }
    }
}
