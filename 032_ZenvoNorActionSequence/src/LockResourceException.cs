/*
 * Exception thrown when a lock on a resource such as a server cannot be taken, with a Wait flag
 * for the caller. All four constructors pass straight to the matching Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// サーバーなどのリソースの操作でロックを掛けられなかったことを示す例外。
    /// </summary>
    [Serializable]
    public class LockResourceException : Exception
    {
        /// <summary>
        /// Starts as false; no constructor sets it, so the thrower must assign Wait itself.
        /// </summary>
        private bool wait;
        public bool Wait
        {
            get { return wait; }
            set { wait = value; }
        }

        public LockResourceException()
            : base()
        {
        }

        public LockResourceException(string message)
            : base(message)
        {
        }

        public LockResourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public LockResourceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
