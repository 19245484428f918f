using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider
{
    #region public class OperationException

    /// <summary>
    /// Represents the error that occurs while a provider operation runs; the base of the provider exceptions.
    /// </summary>
    [Serializable]
    public class OperationException : Exception, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public OperationException() : base(Resource.OperationException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public OperationException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public OperationException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected OperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class InvalidStateException

    /// <summary>
    /// Represents the error that occurs when the target is not in a state that allows the operation.
    /// </summary>
    [Serializable]
    public class InvalidStateException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public InvalidStateException() : base(Resource.InvalidStateException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public InvalidStateException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public InvalidStateException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected InvalidStateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class ConnectionException

    /// <summary>
    /// Represents the error that occurs when the provider cannot connect to the managed device.
    /// </summary>
    [Serializable]
    public class ConnectionException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public ConnectionException() : base(Resource.ConnectionException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public ConnectionException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public ConnectionException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected ConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class CertificationException

    /// <summary>
    /// Represents the error that occurs when the managed device refuses the provider's account.
    /// </summary>
    [Serializable]
    public class CertificationException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public CertificationException() : base(Resource.CertificationException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public CertificationException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public CertificationException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected CertificationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class TargetNotRespondingException

    /// <summary>
    /// Represents the error that occurs when the target does not respond.
    /// </summary>
    [Serializable]
    public class TargetNotRespondingException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public TargetNotRespondingException() : base(Resource.TargetNotRespondingException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public TargetNotRespondingException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public TargetNotRespondingException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected TargetNotRespondingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class OperationRequestException

    /// <summary>
    /// Represents the error that occurs when an operation is requested in a way it does not allow.
    /// </summary>
    [Serializable]
    public class OperationRequestException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public OperationRequestException() : base(Resource.OperationRequestException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public OperationRequestException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public OperationRequestException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected OperationRequestException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class OperationInternalException

    /// <summary>
    /// Represents the error that occurs inside an operation when its own state is inconsistent.
    /// </summary>
    [Serializable]
    public class OperationInternalException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public OperationInternalException() : base(Resource.OperationInternalException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public OperationInternalException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public OperationInternalException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected OperationInternalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class CmdbOperationException

    /// <summary>
    /// Represents the error that occurs while the provider reads or writes the CMDB.
    /// </summary>
    [Serializable]
    public class CmdbOperationException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public CmdbOperationException() : base(Resource.CmdbOperationException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public CmdbOperationException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public CmdbOperationException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization from the CMDB error that caused this; the message names it.
        /// </summary>
        /// <param name="innerException">the exception that caused this.</param>
        public CmdbOperationException(Exception innerException)
            : base(String.Format(Resource.CmdbOperationException_WithDetail, innerException == null ? String.Empty : innerException.Message), innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected CmdbOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class CmdbReservationException

    /// <summary>
    /// Represents the error that occurs when a CMDB entry cannot be reserved.
    /// </summary>
    [Serializable]
    public class CmdbReservationException : CmdbOperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public CmdbReservationException() : base(Resource.CmdbReservationException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public CmdbReservationException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public CmdbReservationException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected CmdbReservationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

}
