/*
 * Defines three exception types that derive from ApplicationException and differ only by type, so
 * callers can catch each case separately. Their constructors are internal, so only code in this
 * assembly can create them, though any code can catch them.
 */
using System;


namespace ZenvoNor.InformationCollect
{
    public class NotReadyException : System.ApplicationException
    {
        internal NotReadyException()
            : base()
        {
        }
        internal NotReadyException(String detailMessage)
            : base(detailMessage)
        {
        }
        /// <summary>
        /// Uses the wrapped exception's message as this exception's message and keeps the original
        /// as InnerException; passing null fails with NullReferenceException when ex.Message is
        /// read.
        /// </summary>
        internal NotReadyException(Exception ex)
            : base(ex.Message, ex)
        {
        }
        internal NotReadyException(String detailMessage, Exception ex)
            : base(detailMessage, ex)
        {
        }
    }
    public class NoServerException : System.ApplicationException
    {
        internal NoServerException()
            : base()
        {
        }
        internal NoServerException(String detailMessage)
            : base(detailMessage)
        {
        }
        /// <summary>
        /// Same pattern as the other wrapping constructors: the inner message is reused, so a null
        /// ex is not accepted.
        /// </summary>
        internal NoServerException(Exception ex)
            : base(ex.Message, ex)
        {
        }
        internal NoServerException(String detailMessage, Exception ex)
            : base(detailMessage, ex)
        {
        }
    }
    public class NoHardwareException : System.ApplicationException
    {
        internal NoHardwareException()
            : base()
        {
        }
        internal NoHardwareException(String detailMessage)
            : base(detailMessage)
        {
        }
        internal NoHardwareException(Exception ex)
            : base(ex.Message, ex)
        {
        }
        internal NoHardwareException(String detailMessage, Exception ex)
            : base(detailMessage, ex)
        {
        }
    }
}
