/*
 * Runs one command-line command from start to finish. Concrete commands are subclasses that supply
 * Invoke and optionally ParseParams and PostProcess, and describe themselves through class
 * attributes. Run reads those attributes, requires the Windows user to be a local Administrator,
 * splits the arguments into positional values and an option table, logs them (masked where
 * ConcealLog asks), logs on to the service with retries unless the command inhibits it, lets the
 * subclass validate, converts parameters through reflection-created conversion classes, calls
 * Invoke and polls the returned job until it completes. The service proxy is shared through
 * Context.Instance.Proxy and closed in Run's finally block, and each failure is turned into a
 * value in Context.Instance.ReturnCode. The protected helpers report bad input by setting
 * ParameterCheckErrorString and returning false or null, which the subclass passes back through
 * ParseParams.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;
using System.Threading;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;

    /// <summary>
    /// Class of command.
    /// </summary>
    public abstract class CommandBase
    {
        /// <summary>
        /// Method to perform a process. This method is overridden in a subclass.
        /// </summary>
        /// <returns>Identifier of Job.</returns>
        protected abstract string Invoke();

        /// <summary>
        /// Maximum number of characters of the account password.
        /// </summary>
        protected const int MAXPASSWDLENGTH = 256;

        /// <summary>
        /// Option name of the master VM password.
        /// </summary>
        protected const string MASTERVMPASSWD = "-mastervmpasswd";

        /// <summary>
        /// Key of the IP address.
        /// </summary>
        protected const string IP_Address = "IPAddress";

        /// <summary>
        /// Key of the subnet mask.
        /// </summary>
        protected const string SubNetMask = "SubNetMask";

        /// <summary>
        /// Key of the subnet prefix length.
        /// </summary>
        protected const string SubNetPrefixLength = "SubNetPrefixLength";

        /// <summary>
        /// Key of the default gateway.
        /// </summary>
        protected const string DefaultGateway = "DefaultGateway";

        /// <summary>
        /// A prefix of the class that performs conversion of parameters and a namespace.
        /// </summary>
        private readonly string conversionNameSpace = "ZenvoNor.Tools.Conversion.";

        #region handling of command attribute
        /// <summary>
        /// Store the command line argument excepting the parameter of the option.
        /// </summary>
        private string[] commandParams;
        /// <summary>
        /// Get a parameter that was not specified as an option.
        /// </summary>
        protected string[] CommandParams
        {
            // Filled by MakeParameterList, so it is null until Run has called that. It holds every
            // argument seen before the first recognised option, including dash-prefixed values
            // that are not registered options.
            get { return this.commandParams; }
        }

        /// <summary>
        /// Delimiter table of option name and parameter of the command line argument.
        /// </summary>
        private Dictionary<string, string[]> optionParamTable;
        /// <summary>
        /// Get a delimiter table of option name and parameter of the command line argument. 
        /// </summary>
        protected Dictionary<string, string[]> OptionParamTable
        {
            // Keys are option names lower-cased with the current culture. Each maps to the
            // arguments that followed it up to the next recognised option, and an option given
            // without values maps to an empty array.
            get { return this.optionParamTable; }
        }

        /// <summary>
        /// List of a custom attribute of the command.
        /// </summary>
        private CommandAttribute[] commandAttributes;
        /// <summary>
        /// Get the explanation string of the command.
        /// </summary>
        protected string CommandHelp
        {
            get
            {
                string strHelp = string.Empty;
                // When the class has no Command attribute, the help is the empty string, and
                // ShowHelp then prints only an empty usage line.
                if (commandAttributes == null)
                {
                    return strHelp;
                }
                // Only the first attribute with a non-empty Help is used. Its Help is a resource
                // key looked up in Resource, not the text itself, and ResourceManager.GetString
                // returns null for an unknown key, in which case ShowHelp prints nothing.
                foreach (CommandAttribute attribute in commandAttributes)
                {
                    if (attribute != null && !string.IsNullOrEmpty(attribute.Help))
                    {
                        strHelp = Resource.ResourceManager.GetString(attribute.Help);
                        break;
                    }
                }
                return strHelp;
            }
        }

        /// <summary>
        /// Attribute that gives the attribute of the command.
        /// </summary>
        private CommandConstantsAttribute commandConstants;

        /// <summary>
        /// Attribute that gives whether the command requests the UC connection.
        /// </summary>
        private UcConnectionAttribute ucConnection;

        /// <summary>
        /// A command parameter conversion table.
        /// </summary>
        private CommandParameterAttribute[] commandParameterAttributes;

        /// <summary>
        /// When a log is not desired in the whole line of the command, this attribute is set and parameter logging is 
        /// avoided. When you do not wish to leave parameters like the password in the log, you set this attribute and 
        /// replace it with "****".
        /// </summary>
        private ConcealLogAttribute concealLogAttributes;
        #endregion

        #region Result of the parameter check

        /// <summary>
        /// The description of the error that occurred in the parsing of the parameter or it is a return to a caller 
        /// and is used.
        /// </summary>
        private string parameterCheckErrorString = "";

        /// <summary>
        /// Property of parameterCheckErrorString.
        /// </summary>
        internal string ParameterCheckErrorString
        {
            get { return parameterCheckErrorString; }
            // Subclass helpers write the reason for a rejected parameter here, and Run throws it
            // as the argument error when ParseParams returns false.
            set { this.parameterCheckErrorString = value; }
        }

        #endregion

        #region Converted command parameter
        /// <summary>
        /// Store converted command parameters.
        /// </summary>
        protected object[] CommandConversionParams { get; private set; }

        /// <summary>
        /// Store converted option parameters.
        /// </summary>
        protected Dictionary<string, object[]> OptionConversionParamTable { get; private set; }

        /// <summary>
        /// Wait for completion of job.
        /// </summary>
        protected bool SilentWait { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        protected CommandBase()
        {
        }
        #endregion

        #region Main process
        /// <summary>
        /// Execute a command.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        public virtual void Run(string[] args)
        {
            try
            {
                // The attributes must be read first, because option detection, the count check,
                // logging, the logon decision, job polling and parameter conversion all depend on
                // them.
                GetAttributeData();

                // The role check runs before any parsing, so a non-administrator gets the account
                // error even when only asking for help.
                CheckRole();

                // This may set Context.Instance.Help and stop part-way. The help request is then
                // handled before the count check, so "-h" works whatever the parameter limits are.
                MakeParameterList(args);

                if (Context.Instance.Help)
                {
                    ShowHelp(this.CommandHelp);
                    return;
                }

                // CheckParameter counts the raw arguments, option names and option values
                // included, not just the positional ones.
                if (!CheckParameter(args))
                {
                    Logger.TraceWriteLine("ParameterNumberCheckError");
                    throw new TaltanorCliArgumentException(Resource.ParameterNumberError);
                }

                // The raw command line is logged only when there is no ConcealLog attribute or it
                // names nothing and Original is false. In every other case the parsed and masked
                // form is logged, and that form needs concealLogAttributes to be non-null.
                if (this.concealLogAttributes == null ||
                    (this.concealLogAttributes.Locations == null &&
                     this.concealLogAttributes.Options == null &&
                     this.concealLogAttributes.Original == false))
                {
                    // In the original command string
                    this.ParameterLogging(args);
                }
                else
                {
                    // In the structure information where it has been 
                    // parsed for each option
                    this.ParameterLogging();
                }

                // Cleared so that the finally block only logs off a proxy created by this run.
                // Commands that skip Login keep it null.
                Context.Instance.Proxy = null;

                // A command marked UcConnection with Inhibit runs without a service connection.
                // Proxy then stays null, so WaitJob returns at once and no LogOff happens.
                if (this.ucConnection == null || !this.ucConnection.Inhibit)
                {
                    Login();
                }

                Logger.TraceWriteLine("ParseParams");
                // ParseParams runs after logon, so overrides may query the service while they
                // validate. A false result must come with ParameterCheckErrorString set, because
                // that string becomes the exception message.
                if (!ParseParams(args))
                {
                    Logger.TraceWriteLine("ParameterCheckErrorString");
                    throw new TaltanorCliArgumentException(this.ParameterCheckErrorString);
                }

                // Conversion comes after ParseParams, so the conversion tables are built only from
                // arguments that the subclass has accepted.
                MakeParameterConversionTable();

                Logger.TraceWriteLine("Invoke");
                // A null job id means the command started no job, and the polling is skipped.
                string jobid = Invoke();
                if (jobid != null)
                {
                    // WaitJob throws ExecuteJobException when any job reported an exception. That
                    // is caught below, and its own ErrorCode becomes the return code.
                    WaitJob(jobid);
                }

                // Reached only when every earlier step succeeded.
                PostProcess();
            }
            catch (ArgumentNullException argumentNullException)
            {
                // ArgumentNullException derives from ArgumentException, so it must be caught
                // first. Both print the message, show the usage and return ARGUMENT_ERROR.
                Logger.DebugLogging("ArgumentExceptionNullException HelpMessage");
                Logger.ExceptionLogging(argumentNullException);
                Logger.ConsoleWriteLine(argumentNullException.Message, "ArgumentExceptionNullException HelpMessage");
                ShowHelp(this.CommandHelp);
                Context.Instance.ReturnCode = CommandReturnCode.ARGUMENT_ERROR;
            }
            catch (ArgumentException argumentException)
            {
                Logger.DebugLogging("ArgumentException HelpMessage");
                Logger.ExceptionLogging(argumentException);
                Logger.ConsoleWriteLine(argumentException.Message, "ArgumentException HelpMessage");
                ShowHelp(this.CommandHelp);
                Context.Instance.ReturnCode = CommandReturnCode.ARGUMENT_ERROR;
            }
            catch (FaultException<System.ArgumentException> argumentException)
            {
                // An argument fault raised by the service is reported through its Detail message
                // and maps to CONFIGURATION_ERROR, not ARGUMENT_ERROR, even though usage is still
                // shown.
                Logger.DebugLogging("Caught FaultException<ArgumentException>");
                Logger.ConsoleWriteLine(argumentException.Detail.Message, "Caught FaultException<ArgumentException>");
                Logger.ArgumentExcepitonLogging(argumentException);
                ShowHelp(this.CommandHelp);
                Context.Instance.ReturnCode = CommandReturnCode.CONFIGURATION_ERROR;
            }
            catch (FaultException<UniversalConnector.ExecuteException> executeException)
            {
                // Execution faults from the service show no usage, because the arguments were
                // accepted.
                Logger.DebugLogging("Caught FaultException<ExecuteException>");
                Logger.ConsoleWriteLine(executeException.Detail.Message, "Caught FaultException<ExecuteException>");
                Logger.ExecuteExceptionLogging(executeException);
                Context.Instance.ReturnCode = CommandReturnCode.EXECUTION_ERROR;
            }
            catch (TimeoutException timeoutException)
            {
                // System.TimeoutException is not a CommunicationException, so its position here
                // only keeps its own return code.
                Logger.DebugLogging("Caught TimeoutException");
                Logger.ConsoleWriteLine(timeoutException.Message, "Caught TimeoutException");
                Logger.TimeoutExceptionLogging(timeoutException);
                Context.Instance.ReturnCode = CommandReturnCode.EXECUTION_ERROR;
            }
            catch (CommunicationException communicationException)
            {
                // FaultException derives from CommunicationException, so both typed fault handlers
                // must stay above this one, or service faults would be reported as connection
                // errors.
                Logger.DebugLogging("Caught CommunicationException");
                Logger.ConsoleWriteLine(communicationException.Message, "Caught CommunicationException");
                Logger.CommunicationExceptionLogging(communicationException);
                Context.Instance.ReturnCode = CommandReturnCode.CONNECTION_ERROR;
            }
            catch (ExecuteJobException executeJobException)
            {
                // Nothing is written to the console here, because WaitJob already printed each
                // failed job and the summary.
                Logger.DebugLogging("Caught ExecuteJobException");
                Logger.ExceptionLogging(executeJobException);
                Context.Instance.ReturnCode = executeJobException.ErrorCode;
            }
            catch (TaltanorCliException taltanorCliException)
            {
                // The exception's own ErrorCode becomes the return code, and usage is shown only
                // when that code is ARGUMENT_ERROR.
                Logger.DebugLogging("Caught " + taltanorCliException.GetType().Name);
                Logger.ConsoleWriteLine(taltanorCliException.Message, "Caught " + taltanorCliException.GetType().Name);
                Logger.ExceptionLogging(taltanorCliException);
                if (taltanorCliException.ErrorCode == CommandReturnCode.ARGUMENT_ERROR)
                {
                    ShowHelp(CommandHelp);
                }
                Context.Instance.ReturnCode = taltanorCliException.ErrorCode;
            }
            catch (Exception exception)
            {
                // Any other exception gives SYSTEM_ERROR, and its inner exception's message, when
                // there is one, is printed as further information.
                Logger.DebugLogging("Caught " + exception.GetType().Name);
                Logger.ConsoleWriteLine(null, "Caught " + exception.GetType().Name);
                string futherInfo = exception.InnerException != null ? exception.InnerException.Message : null;
                Logger.ConsoleWriteLine(exception.Message, futherInfo);
                Logger.ExceptionLogging(exception);
                Context.Instance.ReturnCode = CommandReturnCode.SYSTEM_ERROR;
            }
            finally
            {
                // Abolish the proxy and the channel.
                if (Context.Instance.Proxy != null)
                {
                    // This also runs after a failure in ParseParams, Invoke or WaitJob, so a
                    // connection that was opened is closed on every path out of Run.
                    this.LogOff();
                }
            }
        }

        /// <summary>
        /// Get a Attribute data of implemention class
        /// </summary>
        private void GetAttributeData()
        {
            // Attributes that may appear several times are read as arrays, and the others as
            // single references. A missing single attribute leaves its field null, which later
            // code treats as "no constraint".
            commandAttributes = Attribute.GetCustomAttributes(this.GetType(), typeof(CommandAttribute)) as CommandAttribute[];
            commandConstants = Attribute.GetCustomAttribute(this.GetType(), typeof(CommandConstantsAttribute)) as CommandConstantsAttribute;
            ucConnection = Attribute.GetCustomAttribute(this.GetType(), typeof(UcConnectionAttribute)) as UcConnectionAttribute;
            commandParameterAttributes = Attribute.GetCustomAttributes(this.GetType(), typeof(CommandParameterAttribute)) as CommandParameterAttribute[];

            concealLogAttributes =
                Attribute.GetCustomAttribute(this.GetType(), typeof(ConcealLogAttribute)) as ConcealLogAttribute;
        }

        /// <summary>
        /// Check user's role of OS.
        /// </summary>
        private void CheckRole()
        {
            // Acquire information of the domain of the current thread.
            AppDomain domain = Thread.GetDomain();

            // Criteria which is used to identify the account.
            domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            // It acquires user's account of OS.
            WindowsPrincipal winPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
            // The casts rely on the WindowsPrincipal policy set just above. The identity is used
            // only to name the account in the error message.
            WindowsIdentity winIdentity = (WindowsIdentity)winPrincipal.Identity;

            // It is confirmed whether administrators authority is attached.
            if (!winPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // Thrown as ExecuteAccountException, so Run's handlers decide the return code from
                // that exception's type.
                string executeAccountError = string.Format(
                    CultureInfo.CurrentCulture, Resource.AccountError, winIdentity.Name);
                Logger.DebugLogging(executeAccountError);
                throw new ExecuteAccountException(executeAccountError);
            }
        }

        /// <summary>
        /// Establish a connection with UC service and guarantee authority.
        /// </summary>
        private void Login()
        {
            #region Get retry count
            // Up to 5 logon attempts by default. A configured value replaces this only when it
            // parses as an int, so "abc" gives 5. A value of 0 still allows one attempt, because
            // the counter is already 1 when it is first compared.
            int maxLogonCount = 5;

            try
            {
                // Reading the configuration sits inside an empty catch, so any failure to read it
                // falls back to the defaults instead of stopping the command.
                string count = ConfigurationManager.AppSettings["MaxLogOnTryCount"];
                int tryMaxCount;
                maxLogonCount = !string.IsNullOrEmpty(count) && int.TryParse(count, out tryMaxCount) ? tryMaxCount : 5;
            }
            catch
            { }

            Logger.DebugLogging(string.Format("try max count : {0}", maxLogonCount.ToString()));
            #endregion


            #region Get retry interval
            // The pause between attempts in milliseconds, passed directly to Thread.Sleep. The
            // default 1000 is one second.
            int tryInterval = 1000;

            try
            {
                string interval = ConfigurationManager.AppSettings["LogOnTryInterval"];
                int tryIntervalSec;
                tryInterval = !string.IsNullOrEmpty(interval) && int.TryParse(interval, out tryIntervalSec) ? tryIntervalSec : 1000;
            }
            catch
            { }
			Logger.DebugLogging(string.Format("try interval : {0}", tryInterval.ToString()));
            #endregion

            // Each pass builds a new client from the named endpoint configuration, so a failed
            // channel is never reused.
            int tryCount = 0;
            while (true)
            {
                Exception exception = null;
                try
                {
                    // The counter is incremented before the attempt, so the log shows attempts
                    // numbered from 1, and the limit test after the attempt sees the number of
                    // tries made so far.
                    Logger.DebugLogging(string.Format("try : {0}", (++tryCount).ToString()));
                    Context.Instance.Proxy = new UniversalConnectorServerClient("NetTcpBinding_IUniversalConnectorServer");
                    if (Context.Instance.Proxy == null)
                    {
                        throw new CommunicationException(Resource.UCConnectionError);
                    }

                    Logger.ConsoleWriteLine(null, " Connected to the TALTANOR.");

                    // Attempt an automatic certification.
                    if (AutoLogonUc() != UserAccountType.Administrators)
                    {
                        // AutoLogonUc returns Unknown when no user name or password is set, so
                        // missing credentials end here the same way as a non-administrator
                        // account.
                        throw new ExecuteAccountException(Resource.TALTANORAccountError);
                    }

                    Logger.ConsoleWriteLine(null, " Logged on the TALTANOR.");
                    return; // success
                }
                catch (ExecuteAccountException)
                {
                    // Account problems are not retried, because another attempt with the same
                    // credentials gives the same answer.
                    throw; // no retry
                }
                catch (CommunicationException e)
                {
                    // Connection failures are kept so that the last one can be thrown once the
                    // attempts run out.
                    exception = e;
                }
                catch (Exception e)
                {
                    // For any other failure, the half-built client is shut down before the next
                    // try. An Opened channel is closed gracefully, and a Faulted one, or one in
                    // any other state, is aborted.
                    exception = e;

                    if (Context.Instance.Proxy != null)
                    {
                        switch (Context.Instance.Proxy.State)
                        {
                            case CommunicationState.Opened:
                                Context.Instance.Proxy.Close();
                                break;
                            case CommunicationState.Faulted:
                                Context.Instance.Proxy.Abort();
                                break;
                            default:
                                Context.Instance.Proxy.Abort();
                                break;
                        }
                    }

                    Logger.DebugLogging(e.Message);
                    Logger.ConsoleWriteLine(null, e.Message);
                }

                // With the defaults, a service that never answers is tried 5 times with 4
                // one-second pauses in between, and then the last failure propagates to Run's
                // handlers.
                if (tryCount >= maxLogonCount)
                {
                    throw exception; // fail
                }

                // retry
                Thread.Sleep(tryInterval);
            }
        }

        /// <summary>
        /// Discard a connection with UC service.
        /// </summary>
        private void LogOff()
        {
            // Called only when a proxy exists. LogOff on a faulted channel can throw; such an
            // error is logged and the channel is aborted.
            try
            {
                Context.Instance.Proxy.LogOff();

                // After the service-side LogOff, an Opened channel is closed and a Faulted one is
                // aborted. A channel in any other state is left alone.
                switch (Context.Instance.Proxy.State)
                {
                    case CommunicationState.Opened:
                        Context.Instance.Proxy.Close();
                        break;
                    case CommunicationState.Faulted:
                        Context.Instance.Proxy.Abort();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.DebugLogging(e.Message);
                // Whatever failed, the channel is aborted so Run can still finish and report its
                // return code.
                Context.Instance.Proxy.Abort();
            }
        }
        #endregion

        #region Method related to connection

        /// <summary>
        /// Automatic certification.
        /// </summary>
        /// <returns>User's authority level.</returns>
        private UserAccountType AutoLogonUc()
        {
            // StartMessage and CompleteMessage bracket the logon in the log. CompleteMessage runs
            // after a normal return or a caught configuration error.
            Logger.StartMessage();
            UserAccountType accountType = UserAccountType.Unknown;
            try
            {
                // Without both a user name and a password, no call is made and Unknown is
                // returned, which Login treats as an account error.
                if (string.IsNullOrEmpty(Context.Instance.UserName) || string.IsNullOrEmpty(Context.Instance.Password))
                {
                    return accountType;
                }

                // The service decides the account type from the credentials and the connection
                // information held in the shared context.
                accountType = Context.Instance.Proxy.LogOn(
                    Context.Instance.UserName,
                    Context.Instance.Password,
                    Context.Instance.ConnectionInfo);

                // Only the message is printed here. Login then throws the account exception
                // because the type is not Administrators.
                if (accountType != UserAccountType.Administrators)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resource.AccountError, Context.Instance.UserName);
                    Logger.ConsoleWriteLine(null, message);
                    Logger.DebugLogging(message);
                }
            }
            catch (ConfigurationErrorsException exception)
            {
                // A configuration error is printed and swallowed, so the result stays whatever it
                // was before the failing call, Unknown if LogOn itself threw. Other exceptions
                // propagate to Login.
                Logger.DebugLogging(exception.Message);
                Logger.ConsoleWriteLine(null, exception.Message);
            }

            Logger.CompleteMessage();
            return accountType;
        }
        #endregion

        #region Method related to waiting of JOB end

        /// <summary>
        /// Wait for the end of JOB.
        /// </summary>
        /// <param name="jobid">Job identifier.</param>
        protected void WaitJob(string jobid)
        {
            // Without a proxy, for example in a command that inhibits the connection, there is
            // nothing to poll and the method returns at once.
            if (Context.Instance.Proxy == null)
            {
                return; // for unittest
            }

            // The last printed percentage and phase are kept so that a progress line is written
            // only when one of them changes.
            int before = 0;
            string beforePhase = null;
            // Ids of jobs whose error has already been printed. It persists across polls, so each
            // failure is printed once, and a non-empty list makes the method throw at the end.
            List<string> errorList = new List<string>();

            UniversalConnector.JobInfo[] jobList = null;
            while (true)
            {
                // The result is keyed by the requested job id. A missing key means the service
                // knows nothing of the job, and that is reported as an error instead of polling
                // forever.
                Dictionary<string, UniversalConnector.JobInfo[]> results = 
                    Context.Instance.Proxy.GetJobList(jobid);

                if (!results.ContainsKey(jobid))
                {
                    throw new JobInformationException(Resource.JobAcquisitionError);
                }

                jobList = results[jobid];
                
                // Recomputed on every poll. completed starts true and is cleared by any counted
                // job that has not finished.
                bool completed = true;
                int total = 0;
                string phase = string.Empty;
                DateTime start = DateTime.MinValue;
                bool gotJobInfo = false;

                foreach (UniversalConnector.JobInfo job in jobList)
                {
                    // The job that does not result does not find the job after being continued.
                    if (!string.IsNullOrEmpty(job.JobId) && !job.JobId.StartsWith(jobid))
                    {
                        // Entries with a non-empty id that does not start with the requested id
                        // are skipped. Entries with an empty id are counted. The prefix test lets
                        // child jobs whose ids extend the parent id count towards the progress.
                        continue;
                    }

                    gotJobInfo = true;

                    // Top-of-the-line acquisition
                    if (job.StartTime > start)
                    {
                        // The phase shown is that of the counted job with the latest start time.
                        phase = job.Phase;
                        start = job.StartTime;
                    }

                    // It is ended or not.
                    if (job.Resulted == false)
                    {
                        // A job counts as finished only when it has Resulted set and its Status is
                        // no longer Normal. Either condition alone keeps the loop polling.
                        completed = false;
                    }

                    // Status
                    if (job.Status == EventActionStatus.Normal)
                    {
                        completed = false;
                    }

                    // Error.
                    if (job.HappenedException != null)
                    {
                        // Resetting start lets the next job with any real start time supply the
                        // phase, so a failed job does not keep the phase it set.
                        start = DateTime.MinValue;

                        // If you have not done the processing the error yet,
                        // report it as error.
                        if (!string.IsNullOrEmpty(job.JobId))
                        {
                            if (!errorList.Contains(job.JobId))
                            {
                                Logger.ConsoleWriteLine(job.HappenedException + "\n", null);
                                // Recording the id means that the same exception, seen again on
                                // later polls, is not printed again.
                                errorList.Add(job.JobId);
                            }

                            // Because completion occurred with error, 
                            // it is regarded as  a request of the partialness and it handled.
                            total += 100;
                        }
                    }
                    else
                    {
                        // Progress values are summed and averaged below, and a failed job with an
                        // id contributes a full 100. Example: jobs at 100, 40 and one failed give
                        // (100 + 40 + 100) / 3 = 80.
                        total += job.Progress;
                    }
                }

                // This covers an empty list as well as a list whose entries all belong to other
                // jobs.
                if (!gotJobInfo)
                {
                    throw new JobInformationException(Resource.NoJobInformation);
                }

                if (jobList.Length > 0)
                {
                    // The divisor is the full list length, skipped entries included, and integer
                    // division truncates. Example: a single counted job at 80 plus one skipped
                    // entry gives 160 / 2 = 80 only if the skipped one is not zero; with 80 + 0 it
                    // gives 40.
                    total /= jobList.Length;
                }

                if (!SilentWait)
                {
                    // beforePhase starts null, so the first poll prints whenever the phase is
                    // non-null. After that, a line appears only when the phase or the percentage
                    // changes.
                    if (beforePhase != phase || total != before)
                    {
                        string workStatus = string.Format(
                            CultureInfo.CurrentCulture, Resource.Progress, jobid, total, phase);

                        Logger.ConsoleWriteLine(workStatus, null);
                    }
                }

                // This is the only normal exit from the loop. Otherwise it ends only by an
                // exception from the service call or the checks above.
                if (completed == true)
                {
                    break;
                }

                before = total;
                beforePhase = phase;

                // Without a CommandConstants attribute, the polls follow each other with no pause
                // in between.
                if (commandConstants != null)
                {
                    Thread.Sleep(commandConstants.PollingInterval);
                }
            }

            // Display the result.
            if (!this.SilentWait && null != jobList)
            {
                // The summary walks the last list received, including entries that the progress
                // count skipped.
                Logger.ConsoleWriteLine("--------------------------------------------------", null);

                int successCount = 0, failureCount = 0;

                foreach (UniversalConnector.JobInfo job in jobList)
                {
                    Logger.ConsoleWriteLine(
                        string.Format(CultureInfo.CurrentCulture, 
                        "[{0}]  {1}", job.Status.ToString(), job.Summary), 
                        null);

                    // Only Success adds to the success count, and only Failure and
                    // AbnormalTermination add to the failure count. Normal and Warning entries are
                    // printed but counted in neither.
                    switch (job.Status)
                    {
                        case EventActionStatus.Normal:
                            // do nothing
                            break;
                        case EventActionStatus.Success:
                            successCount++;
                            break;
                        case EventActionStatus.Warning:
                            // do nothing
                            break;
                        case EventActionStatus.Failure:
                        case EventActionStatus.AbnormalTermination:
                            failureCount++;
                            break;
                        default:
                            // do nothing
                            break;
                    } // switch
                } // foreach

                Logger.ConsoleWriteLine(
                    Resource.SuccessEnd + " : " + successCount, null);

                Logger.ConsoleWriteLine(
                    Resource.FailureEnd + " : " + failureCount, null);
            }


            // The summary is printed before this check, so the user sees it even when the command
            // ends with ExecuteJobException carrying the parent job id.
            if (errorList.Count > 0)
            {
                Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, "Failed job id : {0}", string.Join(", ", errorList.ToArray())));
                throw new ExecuteJobException(jobid);
            }
        }
        #endregion

        #region Process parameter
        /// <summary>
        /// Separate parameters.
        /// </summary>
        /// <param name="args">Command line argument.</param>
        private void MakeParameterList(string[] args)
        {
            List<string> commandParameters = new List<string>();
            List<string> optionTempParams = new List<string>();
            string optionKey = null;

            // Both tables are reset on each call. commandParams starts empty so that the early
            // return for help leaves it valid and not null.
            optionParamTable = new Dictionary<string, string[]>();
            commandParams = new string[0];

            try
            {
                // Arguments fill the positional list until the first recognised option. After
                // that, every plain argument becomes a value of the most recent option.
                foreach (string arg in args)
                {
                    // Option is omissible.
                    if (arg.StartsWith("-", StringComparison.Ordinal))
                    {
                        // "-h" or "-help" Option.
                        if (null == optionKey)
                        {
                            // Help is recognised only before any option has started, and the check
                            // ignores case. Parsing stops at once, and the tables stay as built so
                            // far.
                            if (arg.Equals("-h", StringComparison.OrdinalIgnoreCase)
                                || arg.Equals("-help", StringComparison.OrdinalIgnoreCase))
                            {
                                Context.Instance.Help = true;
                                return;
                            }
                        }

                        // Option is not confirmed and it handles it as a command parameter.
                        if (!CheckOptionExist(arg))
                        {
                            // A dash-prefixed argument that is not listed in
                            // CommandConstants.Options is treated as a plain value. For example,
                            // "-5" after an option becomes that option's value.
                            if (optionKey == null)
                            {
                                // Commandline parameter
                                commandParameters.Add(arg);
                            }
                            else
                            {
                                // Option parameter (Parameter that is not registered 
                                // as an option character string)
                                optionTempParams.Add(arg);
                            }

                            continue;
                        }

                        if (optionKey != null)
                        {
                            // The previous option is stored when a new one begins. Keys are
                            // lower-cased, so "-Name a -name b" is a duplicate, and Dictionary.Add
                            // then throws the ArgumentException caught below.
                            optionParamTable.Add(optionKey.ToLower(CultureInfo.CurrentCulture), optionTempParams.ToArray());
                        }

                        // optionKey keeps the spelling that was typed and is lower-cased only when
                        // it is stored, so the duplicate error names the option as the user wrote
                        // it.
                        optionKey = arg;
                        // The list is reused for the next option. Its contents were already copied
                        // by ToArray, so the stored arrays are not affected.
                        optionTempParams.Clear();
                    }
                    else
                    {
                        if (optionKey == null)
                        {
                            // Commandline parameter
                            commandParameters.Add(arg);
                        }
                        else
                        {
                            // Option parameter
                            optionTempParams.Add(arg);
                        }
                    }
                }

                // The last option is stored here, because no further option arrives to store it.
                if (optionKey != null)
                {
                    optionParamTable.Add(optionKey.ToLower(CultureInfo.CurrentCulture), optionTempParams.ToArray());
                }

                commandParams = commandParameters.ToArray();
            }
            catch (ArgumentException)
            {
                // The failing Add is always for the current optionKey, so the message names the
                // duplicated option. Example: "-a x -b y -a z" fails at the final store and names
                // "-a".
                Logger.TraceWriteLine("OptionDuplicateError");
                throw new TaltanorCliArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.OptionDuplicateError, optionKey));
            }
        }

        /// <summary>
        /// A help message is confirmed as the criterion.
        /// Display help.
        /// </summary>
        /// <param name="helpString">Help string.</param>
        private void ShowHelp(string helpString)
        {
            Logger.StartMessage();

            // Splitting happens here so that usage and detail can be shown separately.
            string[] splittedString = this.SplitHelpString(helpString);
            // No help text means nothing is printed.
            if (splittedString == null)
            {
                return;
            }

            string usage = splittedString[0];
            string commandHelp = splittedString[1];

            System.Console.WriteLine();
            System.Console.WriteLine(usage);

            // The usage is printed on every call, for example after argument errors. The detailed
            // text is added only when help was explicitly requested.
            if (Context.Instance.Help)
            {
                System.Console.WriteLine();
                System.Console.WriteLine(commandHelp);
            }

            Logger.CompleteMessage();
        }

        /// <summary>
        /// Split the help string.
        /// </summary>
        /// <param name="helpString">[Input]The help string</param>
        /// <returns>The splitted help string. 
        /// [0]:The character string about the usage.
        /// [1]:It is HELP character string other than 1. When there is no HELP character string, it is string.Empty.</returns>
        private string[] SplitHelpString(string helpString)
        {
            string[] ret = null;

            if (helpString == null)
            {
                return ret;
            }

            // The first empty or whitespace-only line separates the usage from the detail.
            // Example: "Usage: cmd x", a blank line, then "Details" gives ["Usage: cmd x",
            // "Details"]. Text with no blank line gives an empty detail.
            StringReader sr = new StringReader(helpString);

            StringBuilder usage = new StringBuilder();
            string commandHelp = string.Empty;

            // It reads by one line until it reaches it in empty line.
            string oneLine = null;
            while ((oneLine = sr.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(oneLine.Trim()))
                {
                    // ReadToEnd keeps the rest of the text as it is, including any later blank
                    // lines.
                    commandHelp = sr.ReadToEnd();
                    break;
                }

                usage = usage.AppendLine(oneLine);
            }

            ret = new string[2];
            ret[0] = usage.ToString();
            if (ret[0].Length > 0)
            {
                // AppendLine leaves a trailing newline on the last usage line, and it is trimmed.
                // TrimEnd removes every trailing carriage return and line feed character.
                ret[0] = ret[0].TrimEnd(Environment.NewLine.ToCharArray());
            }

            ret[1] = commandHelp;

            return ret;
        }

        /// <summary>
        /// It is confirmed whether it is an option key.
        /// </summary>
        /// <param name="option">Option value.</param>
        /// <returns>true: option value, false: not an option value.</returns>
        private bool CheckOptionExist(string option)
        {
            // Without a CommandConstants attribute, or with no options listed, every dash-prefixed
            // argument is a plain value.
            if (commandConstants == null)
            {
                return false;
            }

            if (commandConstants.Options == null || commandConstants.Options.Length == 0)
            {
                return false;
            }

            foreach (string opt in commandConstants.Options)
            {
                // Matching ignores case, so "-HOST" is recognised when the option is registered as
                // "-host".
                if (option.Equals(opt, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check a command line parameter.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <returns>Result of parameter check.</returns>
        protected virtual bool CheckParameter(string[] args)
        {
            // A null array fails the check, and Run turns that into the parameter-count error.
            if (args == null)
            {
                return false;
            }

            if (commandConstants == null)
            {
                return true;
            }
            
            // A limit of -1 means no limit. The counts include option names and values. Example:
            // with Min 2 and Max 4, "a -x b" has 3 arguments and passes.
            if (commandConstants.MinParamNumber > -1 && args.Length < commandConstants.MinParamNumber)
            {
                return false;
            }
            
            if (commandConstants.MaxParamNumber > -1 && args.Length > commandConstants.MaxParamNumber)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Make a command parameter conversion table.
        /// </summary>
        protected virtual void MakeParameterConversionTable()
        {
            // Without CommandParameter attributes, both conversion properties stay null, so
            // subclasses must not read them in that case.
            if (this.commandParameterAttributes == null || this.commandParameterAttributes.Length == 0)
            {
                return;
            }

            this.OptionConversionParamTable = new Dictionary<string, object[]>();
            this.CommandConversionParams = new object[0];

            // Attribute that serves as a base of the related id in the own command is acquired.
            CommandParameterAttribute parentAttribute;
            object[] values = null;
            List<CommandParameterAttribute> attributes = new List<CommandParameterAttribute>(this.commandParameterAttributes);
            // The Group attribute, or failing that the Path attribute, is converted first to find
            // the id that every other conversion receives. Its values are stored now, and the
            // attribute is removed from the list so it is not converted twice.
            Guid relatedId = GetRelatedId(this.commandParameterAttributes, out parentAttribute, out values);
            if (values != null)
            {
                SetConversionTable(parentAttribute, values);
            }

            if (parentAttribute != null)
            {
                attributes.Remove(parentAttribute);
            }

            foreach (CommandParameterAttribute attribute in attributes)
            {
                // An attribute whose position has no argument is skipped, which leaves its slots
                // null in the conversion tables.
                string[] targetParams = GetCommandParameter(attribute);
                if (targetParams == null)
                {
                    continue;
                }

                // Each remaining conversion is given the related id from Group or Path, or
                // Guid.Empty when neither produced one. A null result leaves the slots untouched.
                values = ExecuteMethod(attribute.ParamType, targetParams, attribute.SubInformation, relatedId);
                Logger.DebugLogging(string.Format("OptionKey = {0}", attribute.OptionName));
                if (values == null)
                {
                    continue;
                }

                SetConversionTable(attribute, values);
            }
        }

        /// <summary>
        /// Obtain character string of target of parameter conversion.
        /// </summary>
        /// <param name="attribute">Attribute.</param>
        /// <returns>Character string of parameter.</returns>
        private string[] GetCommandParameter(CommandParameterAttribute attribute)
        {
            string[] targetparam = null;

            if (attribute == null)
            {
                return null;
            }

            string[] commandLine = null;
            // An attribute without OptionName refers to the positional parameters.
            if (attribute.OptionName == null)
            {
                if (this.CommandParams == null)
                {
                    return null;
                }

                Logger.DebugLogging(string.Format("CommandParams.Length = {0}", this.CommandParams.Length));
                // The positional conversion array is sized once, to the number of positional
                // arguments, on the first attribute that needs it. Later attributes write into the
                // same array.
                if (this.CommandConversionParams.Length == 0)
                {
                    this.CommandConversionParams = new object[this.CommandParams.Length];
                }
                
                commandLine = this.CommandParams;
            }
            else
            {
                // The lookup uses OptionName exactly as written, while the table keys are
                // lower-cased, so attributes must name options in lower case to be matched.
                if (!this.OptionParamTable.ContainsKey(attribute.OptionName))
                {
                    return null;
                }

                // An option's conversion array is created with one slot per value given, before
                // conversion, so SetConversionTable finds it later.
                if (!this.OptionConversionParamTable.ContainsKey(attribute.OptionName))
                {
                    this.OptionConversionParamTable.Add(attribute.OptionName, new object[this.OptionParamTable[attribute.OptionName].Length]);
                }

                commandLine = this.OptionParamTable[attribute.OptionName];
            }

            // Length 0 means from Location to the end. Example: with 5 arguments, Location 2 and
            // Length 0 give size 3 and copy items 2 to 4, while Length 2 copies items 2 and 3.
            // When Location is at or past the end, null is returned.
            int size = attribute.Length == 0 ? commandLine.Length - attribute.Location : attribute.Length;

            if (size > 0 && commandLine.Length - attribute.Location > 0)
            {
                targetparam = new string[size];
                Array.Copy(commandLine, attribute.Location, targetparam, 0, size);
            }

            return targetparam;
        }

        /// <summary>
        /// Obtain relevant ID.
        /// </summary>
        /// <param name="attributes">Attribute list.</param>
        /// <param name="outAttribute">Attribute.</param>
        /// <param name="values">Converted parameter.</param>
        /// <returns>Server group ID.</returns>
        private Guid GetRelatedId(CommandParameterAttribute[] attributes, out CommandParameterAttribute outAttribute, out object[] values)
        {
            // Returns Guid.Empty when neither a group nor a plain group node is found.
            // outAttribute and values always describe the last lookup made, so the caller stores
            // and removes that attribute.
            Guid relatedId = Guid.Empty;
            Guid groupId = Guid.Empty;
            TreeNodeItem node = null;
            values = null;

            // <Group>
            values = GetConversionObject("Group", attributes, groupId, out outAttribute);
            if (values != null && values.Length > 0 && values[0] != null)
            {
                // The Group conversion is expected to put a ServerGroup in the first slot, and its
                // Identifier becomes the related id.
                relatedId = ((ServerGroup)values[0]).Identifier;
            }

            // A group found by the Group attribute wins, and the Path attribute is not looked at.
            if (relatedId != Guid.Empty)
            {
                return relatedId;
            }

            // <Path>
            values = GetConversionObject("Path", attributes, groupId, out outAttribute);
            // The Path conversion is expected to put a TreeNodeItem in the first slot.
            if (values != null && values.Length > 0 && values[0] != null)
            {
                node = (TreeNodeItem)values[0];
            }

            if (node == null)
            {
                return relatedId;
            }

            // Only a plain group node, one whose machine, manager and physical-group types are all
            // Unknown, supplies the id. A node for a machine, a manager or a physical group gives
            // Guid.Empty.
            if (node.MachineType != MachineType.Unknown ||
                node.ManagerType != ManagerType.Unknown ||
                node.PhysicalGroupType != PhysicalGroupType.Unknown)
            {
                return relatedId;
            }

            relatedId = node.Guid;

            return relatedId;
        }

        /// <summary>
        /// Obtain setting from the data to convert.
        /// </summary>
        /// <param name="paramType">Parameter type.</param>
        /// <param name="attributes">Attribute list.</param>
        /// <param name="id">Server group.</param>
        /// <param name="attribute">Attribute.</param>
        /// <returns>Object converted.</returns>
        private object[] GetConversionObject(string paramType, CommandParameterAttribute[] attributes, Guid id, out CommandParameterAttribute attribute)
        {
            object[] objects = null;
            attribute = null;
            string[] targetparam = null;

            // The first attribute whose ParamType equals the requested name exactly, with case
            // counting, is used.
            foreach (CommandParameterAttribute cmdattribute in attributes)
            {
                if (cmdattribute.ParamType != paramType)
                {
                    continue;
                }

                attribute = cmdattribute;
                break;
            }

            if (attribute == null)
            {
                return objects;
            }

            targetparam = GetCommandParameter(attribute);
            if (targetparam == null)
            {
                return objects;
            }

            // GetRelatedId passes Guid.Empty here, so the Group and Path conversions themselves
            // run without a related id.
            objects = ExecuteMethod(paramType, targetparam, attribute.SubInformation, id);
            return objects;
        }

        /// <summary>
        /// Set of setting table of parameter conversion.
        /// </summary>
        /// <param name="cmd">Attribute.</param>
        /// <param name="values">Converted value.</param>
        private void SetConversionTable(CommandParameterAttribute cmd, object[] values)
        {
            object[] objects = null;

            // An attribute with an option writes into that option's slots, which
            // GetCommandParameter created before conversion. Every other attribute writes into the
            // positional array.
            if (cmd.OptionName != null && this.OptionConversionParamTable.ContainsKey(cmd.OptionName))
            {
                objects = this.OptionConversionParamTable[cmd.OptionName];

            }
            else
            {
                objects = this.CommandConversionParams;
            }

            if (objects != null && values != null)
            {
                // Results go back to the same indices their source arguments came from. Example:
                // Location 1 with two values fills slots 1 and 2.
                Array.Copy(values, 0, objects, cmd.Location, values.Length);

            }
        }

        /// <summary>
        /// Execute a method of the class that performs conversion.
        /// </summary>
        /// <param name="paramType">Parameter type.</param>
        /// <param name="targetParams">Target parameter.</param>
        /// <param name="subInformation">Other correction information.</param>
        /// <param name="id">Id.</param>
        /// <returns>Converted parameter.</returns>
        private object[] ExecuteMethod(string paramType, string[] targetParams, string[] subInformation, Guid id)
        {
            object[] ret = null;

            // The class name is the namespace prefix plus ParamType, so "Path" looks for
            // ZenvoNor.Tools.Conversion.Path. Type.GetType with no assembly name searches the
            // calling assembly and mscorlib. An unknown name is reported as an invalid
            // CommandParameter.ParamType.
            Type type = Type.GetType(this.conversionNameSpace + paramType);
            if (type == null)
            {
                throw new TaltanorCliExecuteException(
                    string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "CommandParameter.ParamType", paramType), null);
            }

            // A new instance is created for every call through its parameterless constructor. The
            // class must implement IParameterConversion, or the cast throws InvalidCastException.
            Conversion.IParameterConversion parameterConversion = (Conversion.IParameterConversion)Activator.CreateInstance(type);
            ret = parameterConversion.GetData(targetParams, subInformation, id);
            return ret;
        }

        /// <summary>
        /// Check the account password.
        /// </summary>
        /// <param name="passwords">Password.</param>
        /// <param name="optionName">Options.</param>
        /// <returns>true: success, false: error.</returns>
        protected bool CheckPassword(string[] passwords, string optionName)
        {
            // When two or more passwords are inputted, authentication 
            // is regarded as failed.

            if (passwords.Length > 1)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, optionName);

                return false;
            }

            // password length check
            if (passwords[0].Length > MAXPASSWDLENGTH)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.IllegalValueError, optionName, "****");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Parse a command parameter. It is really confirmed and acquired it about the parameter of the option and 
        /// the character string of the command line argument with the confirmation of the format.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <returns>Result of parameter check.</returns>
        protected virtual bool ParseParams(string[] args)
        {
            // The default accepts everything. An override that returns false must set
            // ParameterCheckErrorString, because Run throws that string as the message.
            return true;
        }

        /// <summary>
        /// Process after the function.
        /// </summary>
        protected virtual void PostProcess()
        {
        }

        /// <summary>
        /// Return the path including the space.
        /// </summary>
        /// <param name="args">Command parameter.</param>
        /// <returns>Character string of the path of one included space.</returns>
        protected string GetPathIncludeSpace(string[] args)
        {
            // The joined string is used only for logging. An unquoted path containing a space
            // arrives as several arguments, for example C:\My Data as two.
            string result = string.Join(" ", args);
            Logger.DebugLogging(result);

            // Only a single argument is accepted as the path. Zero or several arguments set the
            // quotation error and return an empty string, so callers must check for that.
            if (args.Length == 1)
            {
                return args[0];
            }

            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NeedDoubleQuotation, "DatastoreName");
            Logger.DebugLogging(this.ParameterCheckErrorString);

            return "";
        }

        /// <summary>
        /// Acquire the IP address from the character string of the command line argument.
        /// (Because IP address is omittable, it is judged whether IP address of the command line argument is intactly performed and acquired.)
        /// </summary>
        /// <param name="ipIndex">Number of the index of the character string of the command line argument that you want to check.</param>
        /// <param name="ipAddressList">IP address list that acquired.</param>
        /// <returns>It exists,false, :it does not exist.</returns>
        protected bool TryGetIPAddressFromCommandParams(int ipIndex, out Dictionary<string,object> ipAddressList)
        {
            // Expected layout from ipIndex: IPv4 is address, mask, optional gateway. IPv6 is
            // address, optional prefix length, optional gateway, or address and gateway.
            ipAddressList = new Dictionary<string, object>();

            // The address itself is required. Example: with ipIndex 1, at least 2 positional
            // parameters must exist.
            if (CommandParams.Length < ipIndex + 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, IP_Address, "");
                return false;
            }

            // IP address
            IPAddress address;
            if (!IPAddress.TryParse(CommandParams[ipIndex], out address))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, IP_Address, CommandParams[ipIndex]);
                return false;
            }
            // The dictionary keys are the class constants, so callers read the values back with
            // IP_Address, SubNetMask, SubNetPrefixLength and DefaultGateway.
            ipAddressList.Add(IP_Address, address);

            // Analyze IP address information by address family
            switch (address.AddressFamily)
            {
                case AddressFamily.InterNetwork:
                    // For IPv4 the subnet mask cannot be left out.
                    if (CommandParams.Length < ipIndex + 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, IP_Address, SubNetMask);
                        return false;
                    }

                    // SubnetMask
                    IPAddress netmask;
                    if (!IPAddress.TryParse(CommandParams[ipIndex + 1], out netmask))
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, SubNetMask, CommandParams[ipIndex + 1]);
                        return false;
                    }
                    ipAddressList.Add(SubNetMask, netmask);

                    // Gateway (Omissible)
                    if (CommandParams.Length == ipIndex + 3)
                    {
                        // The gateway is read only when it is exactly the last positional
                        // argument. With more arguments after the mask, it is not read.
                        IPAddress gateway;
                        if (!IPAddress.TryParse(CommandParams[ipIndex + 2], out gateway))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, DefaultGateway, CommandParams[ipIndex + 2]);
                            return false;
                        }
                        ipAddressList.Add(DefaultGateway, gateway);
                    }
                    break;

                case AddressFamily.InterNetworkV6:
                    // With one extra argument, an integer is taken as the prefix length, so
                    // "fe80::1 64" stores 64. Anything else must parse as an address and becomes
                    // the gateway, so "fe80::1 fe80::fe" stores a gateway and returns at once.
                    if (CommandParams.Length == ipIndex + 2)
                    {
                        // SubnetPrefixLength (Omissible)
                        int subnetPrefixLength;
                        if (!int.TryParse(CommandParams[ipIndex + 1], out subnetPrefixLength))
                        {
                            IPAddress gateway;
                            if (!IPAddress.TryParse(CommandParams[ipIndex + 1], out gateway))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, SubNetPrefixLength, CommandParams[ipIndex + 1]);
                                return false;
                            }
                            ipAddressList.Add(DefaultGateway, gateway);
                            return true;
                        }
                        ipAddressList.Add(SubNetPrefixLength, subnetPrefixLength);
                    }
                    else if (CommandParams.Length == ipIndex + 3)
                    {
                        // SubnetPrefixLength
                        int subnetPrefixLength;
                        // With two extra arguments, the order is strict: first the prefix length,
                        // then the gateway.
                        if (!int.TryParse(CommandParams[ipIndex + 1], out subnetPrefixLength))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, SubNetPrefixLength, CommandParams[ipIndex + 1]);
                            return false;
                        }
                        ipAddressList.Add(SubNetPrefixLength, subnetPrefixLength);

                        // Gateway
                        IPAddress gateway;
                        if (!IPAddress.TryParse(CommandParams[ipIndex + 2], out gateway))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, DefaultGateway, CommandParams[ipIndex + 2]);
                            return false;
                        }
                        ipAddressList.Add(DefaultGateway, gateway);
                    }
                    break;
            }

            // IPAddress.TryParse yields only IPv4 or IPv6 addresses, so every address reaching
            // here has been handled by one of the cases. An IPv6 address with no extras stores
            // only the address.
            return true;
        }

        /// <summary>
        /// It checks it regarding the IP address information(IP address,NETMASK,route information) as legitimate value.
        /// </summary>
        /// <param name="address">IP address.</param>
        /// <param name="netmask">The network mask for address IP .</param>
        /// <param name="gateway">Gateway.</param>
        /// <param name="monitor">Monitoring host.</param>
        /// <param name="subnetPrefixLength">The Subnet prefix length of an IP address.</param>
        /// <returns>The false: not legitimate, :legitimate.</returns>
        protected bool IsValidIPAddress(IPAddress address, IPAddress netmask, IPAddress gateway, bool monitor, int subnetPrefixLength)
        {
            // A null address means none was given. That is allowed unless a monitoring host is
            // required.
            if (address == null)
            {
                if (monitor)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.MoniIpAddressError);
                    return false;
                }
                return true;
            }

            AddressFamily addressFamilyIp = address.AddressFamily;
            if (addressFamilyIp == AddressFamily.InterNetwork)
            {
                if (netmask == null)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IpNetMaskError, address.ToString());
                    return false;
                }

                // The mask is checked in its text form by Utility.IsNetmask.
                if (!Utility.IsNetmask(netmask.ToString()))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "NetMask", netmask.ToString());
                    return false;
                }

                // IPv4 carries its prefix in the mask, so a non-zero prefix length together with
                // an IPv4 address is rejected.
                if (subnetPrefixLength != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "NetMask", subnetPrefixLength);
                    return false;
                }
            }

            // The 0 to 128 range applies to every family. IPv4 has already been held to 0 above.
            if (subnetPrefixLength < 0 || subnetPrefixLength > 128)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "SubnetPrefixLength", subnetPrefixLength);
                return false;
            }

            // Monitoring is accepted only with IPv4 addresses.
            if (monitor && addressFamilyIp == AddressFamily.InterNetworkV6)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-monitor", "IPv6 address");
                return false;
            }

            if (gateway != null)
            {
                // The gateway must be in the same family as the address. Example: an IPv4 address
                // with an IPv6 gateway fails.
                if (addressFamilyIp != gateway.AddressFamily)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "Gateway", gateway.ToString());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Acquire a specified host of the parameter from the specified group.
        /// </summary>
        /// <param name="targetNode">Object group.</param>
        /// <returns>Acquired host,null:it does not exist.</returns>
        protected TreeNodeItem GetHost(TreeNodeItem targetNode)
        {
            // Callers must call this only when "-host" was given, because the dictionary indexer
            // throws KeyNotFoundException for a missing key.
            if (0 == this.OptionParamTable["-host"].Length)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.InvalidValueError, "-host", "");
                return null;
            }

            // Exactly one host name is accepted.
            if (1 != this.OptionParamTable["-host"].Length)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-host");
                return null;
            }

            // Only General groups are searched, so a host under any other kind of group is
            // reported as not found.
            if (targetNode.GroupType != ServerGroupType.General)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Host", this.OptionParamTable["-host"][0]);
                return null;
            }

            // The search itself is left to Utility.SearchHost, using the group's Guid and the host
            // name as typed.
            TreeNodeItem definition = Utility.SearchHost(targetNode.Guid, this.OptionParamTable["-host"][0]);
                
            if (definition == null)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Host", this.OptionParamTable["-host"][0]);
                return null;
            }

            return definition;
        }

        /// <summary>
        /// Acquire a host specified with a parameter from groups.
        /// </summary>
        /// <param name="group">Parent of the server group.</param>
        /// <returns>Acquired server definition.null:failed in the acquisition.</returns>
        protected ServerDefinition GetHost(ServerGroup group)
        {
            // Same rules as the TreeNodeItem overload: "-host" must be present in the table and
            // carry exactly one value.
            if (0 == this.OptionParamTable["-host"].Length)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.InvalidValueError, "-host", "");
                return null;
            }

            if (1 != this.OptionParamTable["-host"].Length)
            {
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-host");
                return null;
            }

            if (group.Type != ServerGroupType.General)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Host", this.OptionParamTable["-host"][0]);
                return null;
            }

            ServerDefinition definition = null;
            // This needs a logged-on proxy, so it cannot be used by commands that inhibit the
            // connection. Host names are compared ignoring case with the current culture, and the
            // first match wins.
            foreach (ServerDefinition server in Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Identifier))
            {
                if (server.HostName.Equals(this.OptionParamTable["-host"][0], StringComparison.CurrentCultureIgnoreCase))
                {
                    definition = server;
                    break;
                }
            }

            if (definition == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Host", this.OptionParamTable["-host"][0]);
                return null;
            }

            return definition;
        }
    
        /// <summary>
        /// Logging of parameters.
        /// </summary>
        /// <param name="arg">The Input parameter.</param>
        private void ParameterLogging(string[] arg)
        {
            // The arguments are logged exactly as given, joined by spaces.
            Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", arg)));
        }

        /// <summary>
        /// Logging of parameters.
        /// </summary>
        protected virtual void ParameterLogging()
        {
            List<string> paramList = new List<string>();
            if (this.CommandParams.Length != 0)
            {
                for (int i = 0; i < this.CommandParams.Length; i++)
                {
                    // ConcealLog locations count from 1, so location 2 masks the second positional
                    // argument. Run calls this only when concealLogAttributes is set, and
                    // overrides called elsewhere need the same guarantee.
                    paramList.Add(
                        this.concealLogAttributes.LocationContains(i + 1)
                            ? "****"
                            : this.CommandParams[i]);
                }
            }

            foreach (KeyValuePair<string, string[]> pair in this.OptionParamTable)
            {
                // The option name is always logged. Masked options get one "****" per value, so
                // the number of values stays visible.
                paramList.Add(pair.Key);

                if (this.concealLogAttributes.OptionContains(pair.Key))
                {
                    foreach (string s in pair.Value)
                    {
                        paramList.Add("****");
                    }
                }
                else
                {
                    foreach (string s in pair.Value)
                    {
                        paramList.Add(s);
                    }
                }
            }

            // Positional values come first and then the options in dictionary order, so the logged
            // line may not match the order that was typed.
            Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", paramList.ToArray())));
        }
        #endregion
    }
}
