using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// Exception for the product's own logs (debug and usual log): thrown when a log cannot be
    /// opened or written, caught by the callers that then go on without the log.
    /// </summary>
    [Serializable()]
    public class PvmLogException : Exception
    {
        public PvmLogException()
        {
        }

        public PvmLogException(string msg) : base(msg)
        {
        }

        public PvmLogException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        protected PvmLogException(SerializationInfo info, StreamingContext streamingContext)
            : base(info, streamingContext)
        {
        }
    }
}
