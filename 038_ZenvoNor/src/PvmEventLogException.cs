using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// Exception for PvmEventLogProvider class
    /// </summary>
    [Serializable()]
    public class PvmEventLogException : Exception
    {
            /// <summary>
            /// Constructor
            /// </summary>
            public PvmEventLogException()
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="msg">Reason for exception</param>
            public PvmEventLogException(string msg) : base(msg)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="msg">Reason for exception</param>
        /// <param name="innerException">Contains inner exception</param>
            public PvmEventLogException(string msg, Exception innerException)
            : base(msg, innerException)
            {
            }

            /// <summary>
            /// Constructor for deserialization
            /// </summary>
            /// <param name="info">Serialized object data</param>
            /// <param name="streamingContext">Source of the serialized data</param>
            protected PvmEventLogException(SerializationInfo info, StreamingContext streamingContext)
            : base(info, streamingContext)
            {
            }
    }
}
