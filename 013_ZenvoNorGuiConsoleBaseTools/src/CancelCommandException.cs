/*
 * Exception an OnStarting handler throws to stop a command before it runs; both Execute
 * implementations catch it and return without raising any further events.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public class CancelCommandException : Exception
    {
        public CancelCommandException() { }
        public CancelCommandException(string message) : base(message) { }
        protected CancelCommandException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public CancelCommandException(string message, Exception innerException) : base(message, innerException) { }
    }
}
