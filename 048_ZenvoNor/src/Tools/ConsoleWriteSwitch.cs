namespace ZenvoNor.Tools
{
    /// <summary>
    /// Indicate LogLevel.
    /// </summary>
    internal enum ConsoleWriteSwitch
    {

        /// <summary>
        /// A critical request was made but we can still continue.
        /// The service should still be running.
        /// </summary>
        QUIET  = 0,
        OFF = QUIET,

        /// <summary>
        /// Fulfilling the client request but there was an unexpected error.
        /// </summary>
        TRACE  = 1,

        /// <summary>
        /// A general output
        /// </summary>
        VERBOSE = 2,

        /// <summary>
        /// for debug
        /// </summary>
        DEBUG = 3
                 
    }
}
