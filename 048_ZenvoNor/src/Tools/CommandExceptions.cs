using System;
using System.ServiceModel;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Command execution exception
    /// </summary>
    internal class TaltanorCliArgumentException : TaltanorCliException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        internal TaltanorCliArgumentException(string message)
            : base(message)
        {
            // Without an inner exception the error is always an argument error.
            this.ErrorCode = CommandReturnCode.ARGUMENT_ERROR;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        internal TaltanorCliArgumentException(string message, Exception innerException)
            : base(message, innerException)
        {
            // InnerException must not be null here; a FaultException carrying ArgumentException is
            // reported as a configuration error instead of an argument error.
            if (this.InnerException.GetType() == typeof(FaultException<ArgumentException>))
            {
                this.ErrorCode = CommandReturnCode.CONFIGURATION_ERROR;
            }
            else
            {
                this.ErrorCode = CommandReturnCode.ARGUMENT_ERROR;
            }
        }
    }

    /// <summary>
    /// The exception thrown when an Command execution error occurs.
    /// </summary>
    internal class TaltanorCliExecuteException : TaltanorCliException
    {
        /// <summary>
        /// Initializes a new instance of the TaltanorCliExecuteException class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        internal TaltanorCliExecuteException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Every execution failure maps to EXECUTION_ERROR whatever the inner exception is.
            this.ErrorCode = CommandReturnCode.EXECUTION_ERROR;
        }
    }

    /// <summary>
    /// Execute log-on user Insufficient authority exception
    /// </summary>
    /// <remarks>
    /// This exception is thrown when the user account specified by the Command execution
    /// matches the machine administrator.
    /// </remarks>
    internal class ExecuteAccountException : TaltanorCliException
    {
        /// <summary>
        /// Initializes a new instance of the ExecuteAccountException class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        internal ExecuteAccountException(string message)
            : base(message)
        {
            // Reports ACCOUNT_ERROR as the exit code for this failure.
            this.ErrorCode = CommandReturnCode.ACCOUNT_ERROR;
        }
    }

    /// <summary>
    /// The exception thrown when an Invalid job information.
    /// </summary>
    internal class JobInformationException : TaltanorCliException
    {
        /// <summary>
        /// Initializes a new instance of the JobInformationException class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        internal JobInformationException(string message)
            : base(message)
        {
            // Reports JOBINFORMATION_ERROR as the exit code for this failure.
            this.ErrorCode = CommandReturnCode.JOBINFORMATION_ERROR;
        }
    }

    /// <summary>
    /// The exception thrown when an Command execution error has been job registered.
    /// </summary>
    internal class ExecuteJobException : TaltanorCliException
    {

        /// <summary>
        /// Initializes a new instance of the ExecuteJobException class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        internal ExecuteJobException(string message)
            : base(message)
        {
            // Reports JOB_ERROR as the exit code for this failure.
            this.ErrorCode = CommandReturnCode.JOB_ERROR;
        }
    }
}
