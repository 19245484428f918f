namespace ZenvoNor.FileTransfer
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// File Transfer Exception.
    /// This exception is used to handle errors during the file transfer process.
    /// </summary>
    [Serializable]
    public class FileTransferException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the FileTransferException class.
        /// </summary>
        public FileTransferException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileTransferException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public FileTransferException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileTransferException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected FileTransferException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileTransferException class with a specified error message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public FileTransferException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
