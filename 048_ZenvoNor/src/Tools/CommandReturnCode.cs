namespace ZenvoNor.Tools
{
    /// <summary>
    /// Return code of a command.
    /// </summary>
    /// <remarks>
    /// Only the SystemProvisioning manages must be used to return code of a command.
    /// </remarks>
    internal enum CommandReturnCode : int
    {
        /// <summary>
        /// The return code normality
        /// </summary>
        NORMAL = 0,
        SUCCEEDED = NORMAL,
        /// <summary>
        /// Because the expression of argument is incorrect,
        ///  the process was stopped
        /// </summary>
        ARGUMENT_ERROR = 1,
        /// <summary>
        /// Because a user name and /or password is wrong,
        ///  the process was stopped
        /// </summary>
        ACCOUNT_ERROR = 2,
        /// <summary>
        /// Because a system configuration setting is invalid,
        ///  the process was stopped
        /// </summary>
        CONFIGURATION_ERROR = 3,
        /// <summary>
        /// Because the process that returned CONFIGURATION_ERROR
        ///  or CONNECTION_ERROR or JOB_ERROR or SYSTEM_ERROR or JOBINFORMATION_ERROR
        ///  it occurred
        /// </summary>
        EXECUTION_ERROR = 4,
        /// <summary>
        /// Because the process of job information,
        ///  an error occurred.
        /// </summary>
        JOBINFORMATION_ERROR = 5,
        /// <summary>
        /// Because failed to access to the Management resource(*), 
        ///  processing was interrupted.
        ///  *Management resource of PVM includes database and middleware.
        /// </summary>
        CONNECTION_ERROR = 6,
        /// <summary>
        /// Because the exception has occurred in the processing of job,
        ///  processing was interrupted.
        /// </summary>
        JOB_ERROR = 7,


        /// <summary>
        /// * is recommended to be blank
        /// </summary>
        RESERVE1 = 8,
        /// <summary>
        /// * is recommended to be the reboot
        /// </summary>
        RESERVE2 = 9,


        /// <summary>
        /// Because the exception has occurred about resource of the operating system,
        ///  processing was interrupted.
        /// </summary>
        SYSTEM_ERROR = 10
    }
}
