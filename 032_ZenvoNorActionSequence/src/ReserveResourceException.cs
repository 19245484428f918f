/*
 * Exception raised when reserving a resource fails; it adds no state, so each constructor simply
 * forwards to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// リソースの予約に失敗した場合のエラー例外。
    /// </summary>
    [Serializable]
    public class ReserveResourceException : Exception
    {
        public ReserveResourceException()
            : base()
        {
        }

        public ReserveResourceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data, as the Serializable
        /// attribute expects.
        /// </summary>
        public ReserveResourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ReserveResourceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
