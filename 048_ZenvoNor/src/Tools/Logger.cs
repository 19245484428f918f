/*
 * Static file logger for the command tool, plus console output helpers. StartLogging must run
 * first: it picks an output folder from the app setting, then a registry value, then a "log"
 * folder next to the current directory, and it builds the log and backup paths and creates their
 * directories. TraceWriteLine appends one timestamped line while holding a named mutex, so
 * processes writing the same file take turns. After writing, it moves the file to the backup name
 * once it exceeds the size limit. The exception helpers, DebugLogging and the start and complete
 * messages all go through TraceWriteLine, and the ConsoleWriteLine variants filter by the
 * context's write switch.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Logger.cs
    /// </summary>
    internal class Logger
    {
        /// <summary>
        /// The app-setting key, the LocalMachine registry subkey and the registry value name are
        /// tried in that order to find the output folder.
        /// </summary>
        private const string PvmLogConfig = "LogFileOutputPath";
        private const string PvmLogRegistry = @"SOFTWARE\CALTETIX\PVM\LOG";
        private const string DebugLogPath = "DLogPath";

        /// <summary>
        /// Set only by StartLogging. Before that, logFileName is null, so the append in
        /// TraceWriteLine throws, the exception is caught and the call returns false.
        /// </summary>
        private static string logFileName;
        private static string backupLogFileName;
        private static uint maxLogFileSize;

        /// <summary>
        /// Checked only by StartLogging and StopLogging; TraceWriteLine does not look at it.
        /// </summary>
        private static bool isLogging = false;

        /// <summary>
        /// A named system mutex, not owned at creation and shared with every process that opens the
        /// same name.
        /// </summary>
        private static Mutex mutex = new Mutex(false, "ssccmd");

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Logger()
        {
        }
        
        /// <summary>
        /// ログ出力開始
        /// </summary>
        /// <param name="LogFileName">LogFileName</param>
        /// <param name="BackupLogFileName">BackupLogFileName</param>
        /// <param name="MaxLogFileSize">MaxLogFileSize</param>
        /// <returns>true:成功,false:失敗</returns>
        internal static bool StartLogging(string LogFileName, string BackupLogFileName, UInt32 MaxLogFileSize)
        {
            // Any failure, including registry or directory errors, is printed to the console and
            // returned as false.
            try
            {
                //パラメータチェック
                if ((string.IsNullOrEmpty(LogFileName)) ||
                    (string.IsNullOrEmpty(BackupLogFileName)) ||
                    (MaxLogFileSize == 0))
                {
                    return false;
                }

                //ログファイル出力開始がすでにコールされているかチェック
                if (isLogging)
                {
                    // A second call while logging is active returns false and leaves the earlier
                    // paths in place.
                    return false;
                }

                string outputPath = ConfigurationManager.AppSettings[PvmLogConfig];

                if (string.IsNullOrEmpty(outputPath))
                {
                    // If the key is missing, registry is null and outputPath stays empty, so the
                    // fallback below applies.
                    using (RegistryKey registry = Registry.LocalMachine.OpenSubKey(PvmLogRegistry))
                    {
                        if (registry != null)
                        {
                            outputPath = (string)registry.GetValue(DebugLogPath);
                        }
                    }
                }

                if (string.IsNullOrEmpty(outputPath))
                {
                    string currentPath = Directory.GetCurrentDirectory();
                    // The fallback is the parent of the current directory plus "\log", e.g.
                    // current "C:\app\bin" gives "C:\app\log".
                    outputPath = Directory.GetParent(currentPath) + @"\log";
                }

                //ログファイルのフルパスを作成
                LogFileName = outputPath + @"\" + LogFileName;
                BackupLogFileName = outputPath + @"\" + BackupLogFileName;

                //ログ出力リソースの設定
                logFileName = LogFileName;
                backupLogFileName = BackupLogFileName;
                maxLogFileSize = MaxLogFileSize;

                //入出力先のディレクトリの":作成
                FileInfo logFile = new FileInfo(logFileName);
                FileInfo backupLogFile = new FileInfo(backupLogFileName);

                // Both directories are checked; when they are the same folder, the second check
                // finds it already created.
                if (!logFile.Directory.Exists)
                {
                    logFile.Directory.Create();
                }
                if (!backupLogFile.Directory.Exists)
                {
                    backupLogFile.Directory.Create();
                }

                // Set only after every step above has succeeded.
                isLogging = true;
            }
            catch (IOException ie)
            {
                Console.WriteLine(ie.Message);
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ログ出力終了
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        internal static bool StopLogging()
        {
            // Stopping only clears the flag; no file is held open, because each write opens and
            // closes the file.
            if (!isLogging)
            {
                return false;
            }
            isLogging = false;
            return true;
        }

        /// <summary>
        /// ArgumentExcepitonFaultExceptionをログに出力
        /// </summary>
        /// <param name="argumentException">FaultException</param>
        internal static void ArgumentExcepitonLogging(FaultException<ArgumentException> argumentException)
        {
            // Logs the fields of the fault's detail exception, one line each, ending with its
            // ParamName.
            Logger.TraceWriteLine("Caught : ArgumentExcepitonLogging");
            Logger.TraceWriteLine("Source         : " + argumentException.Detail.Source);
            Logger.TraceWriteLine("Message        : " + argumentException.Detail.Message);
            Logger.TraceWriteLine("StackTrace     : " + argumentException.Detail.StackTrace);

            if (argumentException.InnerException != null)
            {
                Logger.TraceWriteLine("InnerException : " + argumentException.Detail.InnerException.Message);
            }
            Logger.TraceWriteLine("ParamName      : " + argumentException.Detail.ParamName);
        }

        /// <summary>
        /// ExecuteExceptionFaultExceptionログに出力
        /// </summary>
        /// <param name="executeException">FaultException</param>
        internal static void ExecuteExceptionLogging(FaultException<ExecuteException> executeException)
        {
            Logger.TraceWriteLine("Caught : ExecuteException");
            Logger.TraceWriteLine("Source         : " + executeException.Detail.Source);
            Logger.TraceWriteLine("Message        : " + executeException.Detail.Message);
            Logger.TraceWriteLine("StackTrace     : " + executeException.Detail.StackTrace);

            if (executeException.InnerException != null)
            {
                Logger.TraceWriteLine("InnerException : " + executeException.Detail.InnerException.Message);
            }
        }

        /// <summary>
        /// TimeoutExceptionをログに出力
        /// </summary>
        /// <param name="timeoutException">timeoutException</param>
        internal static void TimeoutExceptionLogging(TimeoutException timeoutException)
        {
            Logger.TraceWriteLine("Caught : TimeoutException");
            Logger.TraceWriteLine("Source         : " + timeoutException.Source);
            Logger.TraceWriteLine("Message        : " + timeoutException.Message);
            Logger.TraceWriteLine("StackTrace     : " + timeoutException.StackTrace);

            if (timeoutException.InnerException != null)
            {
                Logger.TraceWriteLine("InnerException : " + timeoutException.InnerException.Message);
            }
        }

        /// <summary>
        /// CommunicationExceptionをログに出力
        /// </summary>
        /// <param name="communicationException">communicationException</param>
        internal static void CommunicationExceptionLogging(CommunicationException communicationException)
        {
            Logger.TraceWriteLine("Caught : CommunicationException");
            Logger.TraceWriteLine("Source         : " + communicationException.Source);
            Logger.TraceWriteLine("Message        : " + communicationException.Message);
            Logger.TraceWriteLine("StackTrace     : " + communicationException.StackTrace);

            if (communicationException.InnerException != null)
            {
                Logger.TraceWriteLine("InnerException : " + communicationException.InnerException.Message);
            }
        }

        /// <summary>
        /// Exceptionログに出力
        /// </summary> 
        /// <param name="exception">exception</param>
        internal static void ExceptionLogging(Exception exception)
        {
            Logger.TraceWriteLine("Caught : Exception");
            Logger.TraceWriteLine("Source         : " + exception.Source);
            Logger.TraceWriteLine("Message        : " + exception.Message);
            Logger.TraceWriteLine("StackTrace     : " + exception.StackTrace);
            
            if (exception.InnerException != null)
            {
                Logger.TraceWriteLine("InnerException : " + exception.InnerException.Message);
            }
        }

        /// <summary>
        /// DebugLogメッセージをログに出力
        /// </summary> 
        /// <param name="logMessage">logMessage</param>
        internal static void DebugLogging(string logMessage)
        {
            // Frame 1 is the method that called DebugLogging; its name goes in front of the
            // message, left-aligned in 20 characters.
            StackFrame callerFrame = new StackFrame(1);
            string methodName = callerFrame.GetMethod().Name;

            string msg = string.Format(CultureInfo.CurrentCulture, "{0, -20} {1}", methodName, logMessage);
            Logger.TraceWriteLine(msg);
        }

        /// <summary>
        /// DebugLogメッセージをログに出力
        /// </summary> 
        /// <param name="logMessage">logMessage</param>
        internal static void DebugLogging(string logMessage, string methodName)
        {
            // Takes the method name as a parameter, so StartMessage and CompleteMessage can pass
            // their own caller's name instead of their own.
            string msg = string.Format(CultureInfo.CurrentCulture, "{0, -20} {1}", methodName, logMessage);
            Logger.TraceWriteLine(msg);
        }

        /// <summary>
        /// logFileNameにメッセージを出力する（改行する）。
        /// </summary>
        /// <param name="message">message</param>
        /// <returns>true:成功,false:失敗</returns>
        internal static bool TraceWriteLine(string Message)
        {
            try
            {
                // Waits for other writers; the finally block releases the mutex on every path,
                // including the early false return after CheckFileSize.
                mutex.WaitOne();

                DateTime dateTime = DateTime.Now;

                // The line is the short date, the long time, ":" and milliseconds in three digits,
                // the process id in four digits inside brackets, then the message.
                string logMessage = string.Format(
                    CultureInfo.CurrentCulture,
                    "{0} {1}:{2:D3}[{3:D4}] {4}",
                    dateTime.ToShortDateString(),
                    dateTime.ToLongTimeString(),
                    dateTime.Millisecond,
                    Process.GetCurrentProcess().Id,
                    Message);

                // The file is opened and closed for each line, which lets CheckFileSize move it
                // afterwards.
                using (StreamWriter sw = File.AppendText(logFileName))
                {
                    sw.WriteLine(logMessage);
                    sw.Flush();
                }
                // Rotation runs while the mutex is still held, so no other writer appends while
                // the file is being moved.
                if (!CheckFileSize())
                {
                    return false;
                }
            }
            catch (FormatException fe)
            {
                Console.WriteLine(fe.Message);
                return false;
            }
            catch (ObjectDisposedException ode)
            {
                Console.WriteLine(ode.Message);
                return false;
            }
            catch (ArgumentNullException ane)
            {
                Console.WriteLine(ane.Message);
                return false;
            }
            catch (IOException ie)
            {
                Console.WriteLine(ie.Message);
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }
            return true;
        }

        /// <summary>
        /// メッセージを出力する (no verbose message)
        /// </summary>
        /// <param name="message">final message</param>
        internal static void ConsoleWriteLine(string message)
        {
            ConsoleWriteLine(message, null);
        }

        /// <summary>
        /// メッセージを出力する
        /// </summary>
        /// <param name="message">final message</param>
        /// <param name="verboseMessage">verbose message</param>
        internal static void ConsoleWriteLine(string message, string verboseMessage)
        {
            // OFF silences everything. At any other level the message prints, and the verbose text
            // prints only at VERBOSE or a later level in the enum's order.
            if (ConsoleWriteSwitch.OFF == Context.Instance.WriteSwitch)
            {
                return;
            }
            if (null != message)
            {
                Console.WriteLine(message);
            }
            if (ConsoleWriteSwitch.VERBOSE <= Context.Instance.WriteSwitch
               && null != verboseMessage)
            {
                Console.WriteLine(verboseMessage);
            }
        }

        /// <summary>
        /// デバッグメッセージを出力する
        /// </summary>
        /// <param name="message">debug message</param>
        internal static void ConsoleWriteLineDebug(string message)
        {
            if (ConsoleWriteSwitch.OFF == Context.Instance.WriteSwitch)
            {
                return;
            }
            // Debug text prints only when the switch is exactly DEBUG.
            if (ConsoleWriteSwitch.DEBUG == Context.Instance.WriteSwitch
               && null != message)
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// ログファイルサイズチェック
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        private static bool CheckFileSize()
        {
            FileInfo logFile = new FileInfo(logFileName);
            FileInfo backupLogFile = new FileInfo(backupLogFileName);

            // A missing log file is treated as success, since there is nothing to rotate.
            if (!logFile.Exists)
            {
                return true;
            }

            try
            {
                // Once the file is larger than maxLogFileSize bytes, any old backup is deleted and
                // the log is renamed to the backup name, so only one older generation is kept and
                // the next write starts a new file.
                if (logFile.Length > maxLogFileSize)
                {
                    if (backupLogFile.Exists)
                    {
                        backupLogFile.Delete();
                    }
                    logFile.MoveTo(backupLogFileName);
                }
                return true;
            }
            catch (IOException ie)
            {
                Console.WriteLine(ie.Message);
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// StartMessageをログに出力
        /// </summary> 
        internal static void StartMessage()
        {
            // Frame 1 is the method calling StartMessage, e.g. a command's Invoke, which gets
            // logged as "Invoke" followed by "---- Started".
            StackFrame callerFrame = new StackFrame(1);
            if (null == callerFrame)
            {
                return;
            }

            string methodName = callerFrame.GetMethod().Name;

            Logger.DebugLogging("---- Started", methodName);
        }

        /// <summary>
        /// CompleteMessageをログに出力
        /// </summary>
        internal static void CompleteMessage()
        {
            // Works like StartMessage, but logs "---- Completed" under the caller's method name.
            StackFrame callerFrame = new StackFrame(1);
            if (null == callerFrame)
            {
                return;
            }

            string methodName = callerFrame.GetMethod().Name;

            Logger.DebugLogging("---- Completed", methodName);
        }
    }
}
