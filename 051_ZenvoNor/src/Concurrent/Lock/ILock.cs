using System;

namespace ZenvoNor.Concurrent.Lock
{
    /// <summary>
    /// Describes an object as a user mode lock that does discovery naming.
    /// </summary>
    public interface ILock
    {
        /// <summary>
        /// Gets whether acquired.
        /// </summary>
        bool Acquired { get; }

        /// <summary>
        /// Acquire the lock.
        /// </summary>
        void Acquire();

        /// <summary>
        /// Try acquire the lock. This method blocks until acquirable or timeout.
        /// </summary>
        /// <param name="timeout">The limit blocks time.</param>
        /// <returns>Return true when can acquired otherwise false.</returns>
        bool TryAcquire(TimeSpan timeout);

        /// <summary>
        /// Release the lock.
        /// </summary>
        void Release();
    }
}
