using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// An exception including a reason for retrying
    /// </summary>
    public class RetryRequestException : Exception
    {
        /// <summary>
        /// Without a message, Message falls back to the framework's generic default text.
        /// </summary>
        public RetryRequestException() { }

        public RetryRequestException(string message) : base(message) { }

        public RetryRequestException(string message, Exception e) : base(message, e) { }
    }
}
