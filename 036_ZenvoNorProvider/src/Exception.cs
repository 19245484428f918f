using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider
{
    #region public class InvalidVMException

    /// <summary>
    /// Represents the error that occurs when FMS is accessed to an incorrect ESXi Host.
    /// </summary>
    [Serializable]
    public class InvalidVMException : InvalidStateException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public InvalidVMException() : base(Resource.InvalidVMException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public InvalidVMException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public InvalidVMException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected InvalidVMException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class InvalidVMServerException

    /// <summary>
    /// Represents the error that occurs when there is a problem with the information about FMS management device.
    /// </summary>
    [Serializable]
    public class InvalidVMServerException : InvalidStateException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public InvalidVMServerException() : base(Resource.InvalidVMServerException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public InvalidVMServerException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public InvalidVMServerException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected InvalidVMServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class InvalidTemplateException

    /// <summary>
    /// Represents the error that occurs when there is a problem with the information about VM template.
    /// </summary>
    [Serializable]
    public class InvalidTemplateException : InvalidStateException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public InvalidTemplateException() : base(Resource.InvalidTemplateException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public InvalidTemplateException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public InvalidTemplateException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected InvalidTemplateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class DuplicateNameException : OperationException, ISerializable

    /// <summary>
    /// Represents the error that occurs when FMS management tool is registered with same name.
    /// </summary>
    [Serializable]
    public class DuplicateNameException : OperationException, ISerializable
    {

        /// <summary>
        /// the initialization.
        /// </summary>
        public DuplicateNameException() : base(Resource.DuplicateNameException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public DuplicateNameException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public DuplicateNameException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected DuplicateNameException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region public class AddressConflictException : OperationException, ISerializable

    /// <summary>
    /// Represents the error that occurs when other device is using IP address that is in compliance with settings value.
    /// </summary>
    [Serializable]
    public class AddressConflictException : OperationException, ISerializable
    {
        /// <summary>
        /// the initialization.
        /// </summary>
        public AddressConflictException() : base(Resource.AddressConflictException_Default) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        public AddressConflictException(String message) : base(message) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="message">the error messages.</param>
        /// <param name="innerException">the exception that caused this.</param>
        public AddressConflictException(String message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// the initialization.
        /// </summary>
        /// <param name="info">the information you need in the process.</param>
        /// <param name="context">the context in which object is being used.</param>
        protected AddressConflictException(SerializationInfo info, StreamingContext context) :
            base(info, context) { }
    }

    #endregion
}
