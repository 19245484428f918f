/*
 * Defines an exception type with the three standard constructors, each passing its arguments
 * straight to Exception.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ContinuousException : Exception
    {
        public ContinuousException() { }

        public ContinuousException(string message) : base(message) { }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public ContinuousException(string message, Exception e) : base(message, e) { }
    }
}
