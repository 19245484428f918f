using System;

namespace ZenvoNor.Concurrent
{
    /// <summary>
    /// Describes a shutdownable object.
    /// </summary>
    public interface IShutdownable
    {
        /// <summary>
        /// Request for shutdown.
        /// </summary>
        void ShutdownRequest();

        /// <summary>
        /// Wait for the shutdown completion.
        /// </summary>
        /// <param name="timeout">Wait timeout.</param>
        /// <returns>true when succeeded to wait otherwise false.</returns>
        bool WaitForShutdown(TimeSpan timeout);
    }
}
