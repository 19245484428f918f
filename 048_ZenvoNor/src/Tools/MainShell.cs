/*
 * Runs the command-line tool. Main starts logging; Bootstrap fills the Context singleton and scans
 * the executing assembly for classes carrying CommandAttribute. Run then shows help, reports
 * versions through a service proxy, or hands the arguments to Invoke. Invoke uses SearchCommand to
 * match the leading arguments against command names, creates the single matching class and passes
 * it the remaining arguments. helpList is shared state: CreateHelpTable fills it and ShowHelpList
 * prints it, so a table must be built before it is shown. The process exit code is whatever
 * ReturnCode the Context holds when Main finishes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Configuration;
using System.Globalization;
using System.Text;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// taltanor shell parser class
    /// </summary>
    internal class MainShell
    {
        /// <summary>
        /// Hard-coded user name.
        /// </summary>
        private const string userName = "<USER_NAME>";

        /// <summary>
        /// Hard-coded password.
        /// </summary>
        private const string password = "<PASSWORD>";

        /// <summary>
        /// Client infomation.
        /// </summary>
        private const string clientInfomation = "<CLIENT_CERTIFICATION>";

        /// <summary>
        /// Assembly.
        /// </summary>
        private static Assembly assembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// Prompt of the command area.
        /// </summary>
        private static string prompt = "taltanor> ";

        /// <summary>
        /// Arguments read from console.
        /// </summary>
        private static string[] args;

        /// <summary>
        /// List of command classes and attributes.
        /// </summary>
        private static Dictionary<Type, Attribute[]> commandList;

        /// <summary>
        /// Entry point of the program.
        /// </summary>
        /// <param name="args">Arguments</param>
        /// <returns>Command Return Code</returns>
        private static int Main(string[] args)
        {
            // Stays false when OutputExecuteCode is missing or is not "true". A missing key yields
            // null, so Equals throws, and the empty catch swallows that exception.
            var outputcode = false;
            try
            {
                if (ConfigurationManager.AppSettings["OutputExecuteCode"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                {
                    outputcode = true;
                }
            }
            catch
            {
            }

            try
            {
                // Start logging.
                Logger.StartLogging("taltanor.log", "taltanor-old.log", 1024000u);

                Logger.StartMessage();

                // Bootstrap the application's context.
                Bootstrap(args);

                // Invoke named command or enter the command line.
                Run();
            }
            catch (Exception e)
            {
                // A command that set a non-success ReturnCode before throwing keeps that code. The
                // finally block still writes the exit message before control leaves Main.
                if (Context.Instance.ReturnCode != CommandReturnCode.SUCCEEDED)
                {
                    return (int)Context.Instance.ReturnCode;
                }
                else
                {
                    // Otherwise the failure is unexpected. The message and inner message go to the
                    // console, the full exception goes to the log, and the exit code becomes
                    // SYSTEM_ERROR.
                    string innerExceptionMessage = null;
                    if (e.InnerException != null)
                    {
                        innerExceptionMessage = "Caught InnerException : " + e.InnerException.Message;
                    }

                    Logger.ConsoleWriteLine(e.Message, innerExceptionMessage);
                    Logger.ExceptionLogging(e);

                    Context.Instance.ReturnCode = CommandReturnCode.SYSTEM_ERROR;
                }
            }
            finally
            {
                // The exit line always goes to the debug log. It goes to the normal console only
                // when OutputExecuteCode was "true".
                var exitmessage = string.Format(CultureInfo.CurrentCulture, Resource.Finish, (int)Context.Instance.ReturnCode);

                if (outputcode)
                {
                    Logger.ConsoleWriteLine(Environment.NewLine + exitmessage, null);
                }
                else
                {
                    Logger.ConsoleWriteLineDebug(exitmessage);
                }

                Logger.DebugLogging(exitmessage);
                Logger.CompleteMessage();


                // End logging.
                Logger.StopLogging();
            }

            return (int)Context.Instance.ReturnCode;
        }

        /// <summary>
        /// Bootstrap the application to run.
        /// </summary>
        /// <param name="args">Main arguments</param>
        private static void Bootstrap(string[] args)
        {
            // Args is set to the full array first, so it stays unchanged when no output switch
            // leads the arguments.
            Context.Instance.Args = args;
            Context.Instance.Help = false;

            Context.Instance.SsccmdVersion = string.Format(CultureInfo.CurrentCulture, Resource.CommandName, assembly.GetName().Version.ToString());

            // Parse command line argument.
            if (args.Length > 0)
            {
                bool writeSwitchFlag = false;
                // Only the first argument is checked, so at most one output switch is honoured and
                // it must come first.
                switch (args[0].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-v":
                    case "--verbose":
                        Context.Instance.WriteSwitch = ConsoleWriteSwitch.VERBOSE;
                        writeSwitchFlag = true;
                        break;
                    case "-q":
                    case "--quiet":
                        Context.Instance.WriteSwitch = ConsoleWriteSwitch.QUIET;
                        writeSwitchFlag = true;
                        break;
                    case "-d":
                    case "--debug":
                        Context.Instance.WriteSwitch = ConsoleWriteSwitch.DEBUG;
                        writeSwitchFlag = true;
                        break;
                }

                // The switch is stripped off. ["-q", "delete", "software", "grp"] leaves
                // ["delete", "software", "grp"], and a lone "-v" leaves an empty array, which Run
                // treats as no arguments.
                if (writeSwitchFlag)
                {
                    string[] commandArgs = new string[args.Length - 1];
                    Logger.ConsoleWriteLineDebug("Trimed Argument Length = " + commandArgs.Length);
                    if (commandArgs.Length > 0)
                    {
                        Array.Copy(args, 1, commandArgs, 0, commandArgs.Length);
                    }

                    Context.Instance.Args = commandArgs;
                }
            }

            // Build a command list.
            BuildCommandList();

            // Setup the user context.
            SetupUserContext();
        }

        /// <summary>
        /// Build a command class and its attributes list.
        /// </summary>
        private static void BuildCommandList()
        {
            // The list is rebuilt on each call. Types without a CommandAttribute are skipped, so
            // every key holds at least one attribute.
            commandList = new Dictionary<Type, Attribute[]>();

            Attribute[] attrs;
            Logger.ConsoleWriteLineDebug("Assembly Namespace = " + assembly.GetType().Namespace);
            Type[] types = assembly.GetTypes();
            Logger.ConsoleWriteLineDebug("Assembly = " + assembly);
            foreach (var type in types)
            {
                // A class can carry several CommandAttribute instances, and all of them are kept
                // together in the array for that type.
                attrs = Attribute.GetCustomAttributes(type, typeof(CommandAttribute));
                if (attrs.Length > 0)
                {
                    commandList.Add(type, attrs);
                }
            }
        }

        /// <summary>
        /// Setup the user context.
        /// </summary>
        private static void SetupUserContext()
        {
            // Copies the class constants into the Context singleton, so later code reaches them
            // through Context.Instance.
            Context.Instance.UserName = userName;
            Context.Instance.Password = password;
            Context.Instance.ConnectionInfo = clientInfomation;
        }

        /// <summary>
        /// Run the application.
        /// </summary>
        private static void Run()
        {
            // The local help flag means the first argument was a built-in option already handled
            // here, so no command runs. Context.Instance.Help is separate and asks for the command
            // format text.
            bool help = false;

            // With no arguments, the full command list is printed before the interactive loop.
            if (Context.Instance.Args.Length == 0)
            {
                ShowOptionHelpList();
                MainLoop();
            }
            else
            {
                Logger.ConsoleWriteLineDebug("first arg = " + Context.Instance.Args[0]);
                switch (Context.Instance.Args[0].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-h":
                    case "--help":
                    case "help":
                        Context.Instance.Help = true;
                        help = true;
                        break;
                    case "--ver":
                    case "--version":
                        // The version is reported only when the option is the sole argument. With
                        // extra arguments the format text is shown instead.
                        if (Context.Instance.Args.Length == 1)
                        {
                            try
                            {
                                // The proxy is built from the named endpoint configuration. Any
                                // failure falls back to the configured ProductVersion, including a
                                // product string without "Version:", where IndexOf returns -1 and
                                // Insert throws.
                                Context.Instance.Proxy = new UniversalConnectorServerClient("NetTcpBinding_IUniversalConnectorServer");

                                string version;
                                if (Context.Instance.Proxy == null)
                                {
                                    throw new System.ServiceModel.CommunicationException(Resource.UCConnectionError);
                                }
                                else
                                {
                                    version = Context.Instance.Proxy.GetProductVersion();
                                    version = version.Replace("&copy;", "(c)");
                                    version = version.Replace("©", "(c)");
                                    Context.Instance.TaltanorVersion = version.Insert(version.IndexOf("Version:"), Environment.NewLine);
                                }
                            }
                            catch
                            {
                                Context.Instance.TaltanorVersion = string.Format(CultureInfo.CurrentCulture, Resource.ProductName, ConfigurationManager.AppSettings["ProductVersion"]);
                            }
                            finally
                            {
                                // The proxy is closed only when open, and it is cleared either way
                                // so that no later code reuses it.
                                if (Context.Instance.Proxy != null && Context.Instance.Proxy.State == System.ServiceModel.CommunicationState.Opened)
                                {
                                    Context.Instance.Proxy.Close();
                                }
                                Context.Instance.Proxy = null;
                            }

                            Logger.ConsoleWriteLine(Context.Instance.TaltanorVersion, Context.Instance.SsccmdVersion);
                        }
                        else
                        {
                            Context.Instance.Help = true;
                        }

                        help = true;
                        break;
                    default:
                        // Any other token that starts with "-" is an unknown option and prints the
                        // format text. Anything else is treated as a command.
                        if (Context.Instance.Args[0].StartsWith("-"))
                        {
                            Context.Instance.Help = true;
                        }

                        break;
                }

                // Invoke the command.
                if (Context.Instance.Help)
                {
                    Logger.ConsoleWriteLine(Resource.CommandFormat, null);
                }
                else
                {
                    // The command runs only when no built-in option consumed the arguments.
                    if (!help)
                    {
                        Invoke(Context.Instance.Args);
                    }
                }
            }
        }

        /// <summary>
        /// Main loop of the command area.
        /// </summary>
        private static void MainLoop()
        {
            bool mainLoop = false;
            while (mainLoop)
            {
                Console.Write(prompt);
                string reading = Console.ReadLine();
                Logger.ConsoleWriteLineDebug("#" + reading + "#");
                reading = reading.Trim();
                // The line is split on spaces with empty entries dropped, so repeated spaces are
                // ignored; quoting is not supported.
                args = reading.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // ProcessLine returns false only for quit or exit.
                mainLoop = ProcessLine(args);
            }
        }

        /// <summary>
        /// Process a line read from console.
        /// </summary>
        /// <param name="argv">Arguments</param>
        /// <returns>True if continue; false if exit.</returns>
        private static bool ProcessLine(string[] argv)
        {
            // A blank line is ignored and keeps the loop going.
            if (argv.Length == 0)
            {
                return true;
            }

            // The current line's words are kept in the static args field.
            args = argv;

            switch (argv[0].ToLower(CultureInfo.CurrentCulture))
            {
                // "verbose on" selects VERBOSE and "verbose off" selects TRACE. With no value it
                // reports whether VERBOSE is active; any other value prints an error and leaves
                // the setting unchanged.
                case "verbose":
                    if (argv.Length > 1)
                    {
                        switch (argv[1].ToLower(CultureInfo.CurrentCulture))
                        {
                            case "on":
                                Context.Instance.WriteSwitch = ConsoleWriteSwitch.VERBOSE;
                                break;
                            case "off":
                                Context.Instance.WriteSwitch = ConsoleWriteSwitch.TRACE;
                                break;
                            default:
                                Console.Error.WriteLine("Error. Must be \"on\" or \"off\"");
                                break;
                        }
                    }
                    else
                    {
                        Logger.ConsoleWriteLine("verbose is " + (Context.Instance.WriteSwitch == ConsoleWriteSwitch.VERBOSE ? "on" : "off"), null);
                    }
                    break;
                case "help":
                    // Sets the help flag and prints the full command list.
                    Context.Instance.Help = true;
                    ShowOptionHelpList();
                    break;
                case "quit":
                case "exit":
                    return false;
                default:
                    // Any other first word is looked up as a command.
                    Invoke(argv);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Instantiate the command class and invokes it.
        /// </summary>
        /// <param name="args">Command arguments.</param>
        private static void Invoke(string[] args)
        {
            CommandBase commandInstance = null;
            int cmdnum;
            // cmdnum comes back as the number of words in the matched command name, or 0 when
            // nothing matched.
            commandInstance = SearchCommand(args, out cmdnum);

            List<string> commandListStr = new List<string>();
            // Collects the command words only for the log lines below; the length check keeps the
            // loop inside args.
            for (int i = 0; i < cmdnum; i++)
            {
                if (args.Length >= i + 1)
                {
                    commandListStr.Add(args[i]);
                }
            }

            // When nothing matched, ShowHelpList prints whatever table SearchCommand built from
            // partial matches.
            if (commandInstance == null)
            {
                Logger.TraceWriteLine(Resource.NoSuchCommand);
                Logger.ConsoleWriteLineDebug(Resource.NoSuchCommand);
                ShowHelpList();
                Logger.DebugLogging(string.Format("Specified Command = [{0}]", string.Join(" ", commandListStr)));

                return;
            }

            // The arguments after the command words become the command's own arguments. For
            // example, ["delete", "software", "grp", "-point", "A"] with cmdnum 2 passes ["grp",
            // "-point", "A"].
            string[] commandArgs = new string[args.Length - cmdnum];
            if (commandArgs.Length > 0)
            {
                Array.Copy(args, cmdnum, commandArgs, 0, commandArgs.Length);
            }

            Logger.DebugLogging(string.Format("Run Command  = [{0}]", string.Join(" ", commandListStr)));

            commandInstance.Run(commandArgs);
        }

        /// <summary>
        /// Search a command.
        /// </summary>
        /// <param name="args">Arguments.</param>
        /// <returns>Instance of the command class.</returns>
        private static CommandBase SearchCommand(string[] args, out int cmdnum)
        {
            cmdnum = 0;
            Logger.ConsoleWriteLine(null, "Searching instance providing \"" + string.Join(" ", args) + "\" operation.");
            // nameList collects types whose name begins with the typed words, for the help table.
            // invokeList holds types whose name equals those words; it is keyed by type, so
            // several aliases of one class count once.
            Dictionary<Type, string> nameList = new Dictionary<Type, string>();
            Dictionary<Type, int> invokeList = new Dictionary<Type, int>();

            Attribute[] attributes;
            foreach (Type type in commandList.Keys)
            {
                attributes = commandList[type];
                if (attributes != null)
                {
                    foreach (Attribute attr in attributes)
                    {
                        if (attr is CommandAttribute commandAttribute)
                        {
                            string[] names = commandAttribute.Name.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            int commandSpan;
                            // At most as many arguments as the name has words are compared; any
                            // extra arguments are the command's parameters.
                            if (names.Length > args.Length)
                            {
                                commandSpan = args.Length;
                            }
                            else
                            {
                                commandSpan = names.Length;
                            }

                            string commandString = string.Join(" ", args, 0, commandSpan);
                            // A name shorter than the typed words cannot match. For example,
                            // typing "delete software" skips the "del software" name.
                            if (commandAttribute.Name.Length >= commandString.Length)
                            {
                                List<string> alias = new List<string>();
                                bool flag = false;
                                // With a single argument, each word of the name is a candidate, so
                                // "soft" matches "del software" through its second word. With more
                                // arguments, the whole name is compared.
                                if (args.Length == 1)
                                {
                                    alias.AddRange(names);
                                }
                                else
                                {
                                    alias.Add(commandAttribute.Name);
                                }

                                foreach (string str in alias)
                                {
                                    // This is a case-insensitive prefix comparison: the candidate
                                    // is cut to the typed length, so "delete soft" matches "delete
                                    // software".
                                    int commandLen = str.Length > commandString.Length ? commandString.Length : str.Length;
                                    string tmp = str.Substring(0, commandLen);
                                    if (commandString.Equals(tmp, StringComparison.OrdinalIgnoreCase))
                                    {
                                        flag = true;
                                        break;
                                    }
                                }

                                if (flag)
                                {
                                    // When more arguments than name words were given, the first
                                    // word must match exactly. A prefix of the first word
                                    // therefore cannot claim the trailing parameters.
                                    if (names.Length >= args.Length || names[0].Equals(args[0], StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (commandString.Equals(commandAttribute.Name, StringComparison.OrdinalIgnoreCase) || names.Length >= args.Length)
                                        {
                                            if (!nameList.ContainsKey(type))
                                            {
                                                // Only attributes with a Description enter the help
                                                // list.
                                                if (!string.IsNullOrEmpty(commandAttribute.Description))
                                                {
                                                    nameList.Add(type, commandAttribute.Name);
                                                }
                                            }

                                            // Only an exact, case-insensitive match of every name
                                            // word makes the type invokable, and the type's
                                            // remaining names are then skipped.
                                            if (commandString.Equals(commandAttribute.Name, StringComparison.OrdinalIgnoreCase))
                                            {
                                                invokeList[type] = names.Length;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With no exact match, the partial matches become the help table.
            if (invokeList.Count == 0)
            {
                // No matching command.
                CreateHelpTable(nameList);
            }

            // Two different classes that both match exactly are treated like no match.
            if (invokeList.Count != 1)
            {
                return null;
            }

            Type[] keys = new Type[invokeList.Count];
            invokeList.Keys.CopyTo(keys, 0);
            Logger.ConsoleWriteLine(null, " Found: " + keys[0]);

            // Needs a public parameterless constructor. The as cast yields null if the class is
            // not a CommandBase.
            object command = Activator.CreateInstance(keys[0]);
            cmdnum = invokeList[keys[0]];

            return command as CommandBase;
        }

        /// <summary>
        /// Instance to store help list
        /// </summary>
        private static SortedList<string, string> helpList;

        /// <summary>
        /// Create help table
        /// </summary>
        /// <param name="nameList">Name list</param>
        private static void CreateHelpTable(Dictionary<Type, string> nameList)
        {
            // An empty candidate list prints the format text and leaves helpList from any earlier
            // call unchanged.
            if (nameList != null && nameList.Count == 0)
            {
                Logger.ConsoleWriteLine(Resource.CommandFormat, null);
                return;
            }

            helpList = new SortedList<string, string>();

            // A null nameList means every known command, each named by its own attribute.
            // Otherwise only the candidates are used, named by the name SearchCommand recorded.
            Type[] keys = new Type[nameList == null ? commandList.Count : nameList.Count];
            if (nameList == null)
            {
                commandList.Keys.CopyTo(keys, 0);
            }
            else
            {
                nameList.Keys.CopyTo(keys, 0);
            }

            Attribute[] attributes;
            foreach (Type type in keys)
            {
                attributes = commandList[type];
                if (attributes != null)
                {
                    foreach (Attribute attr in attributes)
                    {
                        if ((attr is CommandAttribute commandAttribute) && !string.IsNullOrEmpty(commandAttribute.Description))
                        {
                            string name = null;

                            name = nameList == null ? commandAttribute.Name : nameList[type];

                            // Only the first described attribute of each type is added. Two types
                            // with the same described name make SortedList.Add throw.
                            helpList.Add(name, commandAttribute.Description);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Show help list
        /// </summary>
        private static void ShowHelpList()
        {
            if (helpList == null || helpList.Count == 0)
            {
                return;
            }

            int padding = 0;
            string[] keys = new string[helpList.Count];
            helpList.Keys.CopyTo(keys, 0);
            // Sorting by descending length only finds the longest name for padding. With names of
            // 15 and 4 characters, every name is padded to 15 before " : ".
            Array.Sort(keys, (cmp1, cmp2) => cmp2.Length.CompareTo(cmp1.Length));
            padding = keys[0].Length;

            Console.WriteLine(Resource.CommandListTitle);
            foreach (string key in helpList.Keys)
            {
                // The stored description is a resource key, resolved here to the display text.
                // Rows print in the sorted list's key order.
                Console.WriteLine(key.PadRight(padding) + " : " + Resource.ResourceManager.GetString(helpList[key]));
            }
        }

        /// <summary>
        /// Show option's help list
        /// </summary>
        private static void ShowOptionHelpList()
        {
            // A null name list builds the table from every registered command.
            CreateHelpTable(null);
            ShowHelpList();
        }
    }
}
