namespace ZenvoNor.Tools
{
    /// <summary>
    /// Application context class.
    /// </summary>
    /// <remarks>
    /// This class is singleton.
    /// </remarks>
    internal class Context
    {
        /// <summary>
        /// One shared instance holds arguments and proxy for the whole process; nothing here guards
        /// against concurrent access.
        /// </summary>
        private string[] args;
        private UniversalConnectorServerClient proxy;

        /// <summary>
        /// Hide the constructor to disable direct instance.
        /// </summary>
        private Context()
        {
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static Context instance = new Context();

        /// <summary>
        /// Gets singleton instance.
        /// </summary>
        public static Context Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets or sets command arguments.
        /// </summary>
        public string[] Args
        {
            // MainShell replaces this array when it strips a leading output switch.
            get { return args; }
            set { args = value; }
        }

        /// <summary>
        /// Gets or sets proxy object.
        /// </summary>
        public UniversalConnectorServerClient Proxy
        {
            // Null until a command or the version option creates a client; the version path sets
            // it back to null afterwards.
            get { return this.proxy; }
            set { this.proxy = value; }
        }

        /// <summary>
        /// TRACE is the default; the verbose, quiet and debug options replace it.
        /// </summary>
        private ConsoleWriteSwitch writeSwitch = ConsoleWriteSwitch.TRACE;

        /// <summary>
        /// Gets or sets console output setting
        /// </summary>
        public ConsoleWriteSwitch WriteSwitch
        {
            get { return writeSwitch; }
            set { writeSwitch = value; }
        }


        private string userName;

        /// <summary>
        /// Gets or sets user name.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;

        /// <summary>
        /// Gets or sets user password.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string connectionInfo;

        /// <summary>
        /// Gets or sets connection information.
        /// </summary>
        public string ConnectionInfo
        {
            get { return connectionInfo; }
            set { connectionInfo = value; }
        }

        /// <summary>
        /// Starts at the enum's zero value; MainShell returns it as the exit code.
        /// </summary>
        private CommandReturnCode returnCode;

        /// <summary>
        /// Gets or sets return code.
        /// </summary>
        public CommandReturnCode ReturnCode
        {
            get { return returnCode; }
            set { returnCode = value; }
        }

        /// <summary>
        /// Bootstrap resets this to false; MainShell sets it to true for help requests and invalid
        /// options.
        /// </summary>
        private bool help;

        /// <summary>
        /// Gets or sets help request flag.
        /// </summary>
        public bool Help
        {
            get { return help; }
            set { help = value; }
        }

        private string taltanorVersion;

        /// <summary>
        /// Gets or sets TALTANOR version
        /// </summary>
        public string TaltanorVersion
        {
            // Filled only by the version option, from the service or from configuration.
            get { return taltanorVersion; }
            set { taltanorVersion = value; }
        }

        private string ssccmdVersion;

        /// <summary>
        /// Gets or sets taltanor version.
        /// </summary>
        public string SsccmdVersion
        {
            // Set in every bootstrap from the executing assembly's version.
            get { return ssccmdVersion; }
            set { ssccmdVersion = value; }
        }
    }
}
