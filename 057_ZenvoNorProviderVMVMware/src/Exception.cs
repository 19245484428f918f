using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.VM.VMware {

    /// <summary>
    /// File was not created for some reason
    /// </summary>
    [Serializable]
    public class VMwareCannotCreateFileException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareCannotCreateFileException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareCannotCreateFileException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareCannotCreateFileException(String message, Exception e) : base(message, e) { }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareCannotCreateFileException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// File already exists
    /// </summary>
    [Serializable]
    public class VMwareFileAlreadyExistsException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareFileAlreadyExistsException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareFileAlreadyExistsException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareFileAlreadyExistsException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareFileAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An operation required a file that was not found
    /// </summary>
    [Serializable]
    public class VMwareFileNotFoundException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareFileNotFoundException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareFileNotFoundException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareFileNotFoundException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// VirtualCenter login failure.
    /// </summary>
    [Serializable]
    public class VMwareInvalidLoginException : ZenvoNor.Provider.ConnectionException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareInvalidLoginException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareInvalidLoginException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareInvalidLoginException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareInvalidLoginException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// VMware Tools are not available.
    /// </summary>
    [Serializable]
    public class VMwareToolsUnavailableException : ZenvoNor.Provider.ConnectionException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareToolsUnavailableException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareToolsUnavailableException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareToolsUnavailableException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareToolsUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// VMware guest OS error.
    /// </summary>
    [Serializable]
    public class VMwareInvalidGuestLoginException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareInvalidGuestLoginException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareInvalidGuestLoginException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareInvalidGuestLoginException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareInvalidGuestLoginException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The target in the invalid state for the operation.
    /// </summary>
    [Serializable]
    public class VMwareInvalidStateException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareInvalidStateException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareInvalidStateException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareInvalidStateException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareInvalidStateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A VMware web exception
    /// </summary>
    [Serializable]
    public class VMwareWebException : ZenvoNor.Provider.OperationException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareWebException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareWebException(String message) : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareWebException(String message, Exception e) : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareWebException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A timeout has been detected by DotNET.
    /// </summary>
    [Serializable]
    public class VMwareDotNetTimeoutException : VMwareWebException, ISerializable {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VMwareDotNetTimeoutException() : base() { }

        /// <summary>
        /// Raises an exception with a specific message
        /// </summary>
        /// <param name="message">Exception message</param>
        public VMwareDotNetTimeoutException(String message)
            : base(message) { }

        /// <summary>
        ///  Raises an exception with a specific message and inner exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="e">Inner exception</param>
        public VMwareDotNetTimeoutException(String message, Exception e)
            : base(message, e) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Object currently being desrialized</param>
        /// <param name="context">Streaming context</param>
        public VMwareDotNetTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

}
