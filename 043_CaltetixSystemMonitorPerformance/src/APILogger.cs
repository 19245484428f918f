using System;
using System.Threading;
using System.Diagnostics;
using ZenvoNor;
 
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
	/// API logging class.
	/// </summary>
	public class APILogger
    {
        #region Constants

        /// <summary>
        /// StackFrameDepth.
        /// </summary>
        private static readonly int stackFrameDepth = 3;
        #endregion

        #region Fields

        /// <summary>
        /// Error logger.
        /// </summary>
        public static APILogger Error = new APILogger(DLevel.Error);

        /// <summary>
        /// Warning logger.
        /// </summary>
        public static APILogger Warning = new APILogger(DLevel.Warning);

        /// <summary>
        /// Info logger.
        /// </summary>
        public static APILogger Info = new APILogger(DLevel.Information);

        /// <summary>
        /// Debug logger.
        /// </summary>
        public static APILogger Debug = new APILogger(DLevel.Debug);

        /// <summary>
        /// The log is created when the class first loads; %d in the file name is passed to DebugLog
        /// as given.
        /// </summary>
        private static DebugLog debugLog = new DebugLog(null, ProcID.API, "rm_pfmAPI.%d.log");
        /// <summary>
        /// Log level.
        /// </summary>
        private DLevel level;

        /// <summary>
        /// Trace indent.
        /// </summary>
        private static int indent = 0;
        #endregion

        #region Properties

        /// <summary>
        /// Gets logging object.
        /// </summary>
        private static DebugLog DebugLog
        {
            get
            {
                return debugLog;
            }
        }
        #endregion

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the Logger class.
        /// </summary>
        /// <param name="level">The logging level of this instance.</param>
        internal APILogger(DLevel level)
        {
            this.level = level;
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Log a message.
        /// </summary>
        /// <param name="message">The message format to log.</param>
        /// <param name="args">Arguments to format this message.</param>
        public void Log(string message, params object[] args)
        {
            try
            {
                string info;
                // Without arguments the message is not formatted, so literal braces in it stay as
                // written.
                if (args.Length > 0)
                {
                    info = string.Format(message, args);
                }
                else
                {
                    info = message;
                }
                // A depth of 3 skips this method, Log and the public WriteTrace or WriteLine,
                // reaching their caller. Any extra wrapper layer would shift the name.
                string funcName = GetFunctionName(stackFrameDepth);
                string className = GetClassName(stackFrameDepth);
                // All logging errors are swallowed, so logging never breaks the caller.
                DebugLog.PutDebugLog(className, this.level, true, "{0} : {1}", funcName, info);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the func name.
        /// </summary>
        /// <returns>The func name.</returns>
        private static string GetFunctionName(int depth)
        {
            try
            {
                StackFrame sf = new StackFrame(depth);
                return sf.GetMethod().Name;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // スレッド中止要求が発生すると ThreadAbortException がキャッチされ
                // ますが、まれながら例外の再送出をしない場合があり、スレッドの中止が
                // 実行されない場合があります。スレッドの中断がキャッチされた場合は
                // 常に再送出する必要があります。
                throw;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the calss name.
        /// </summary>
        /// <returns>The calss name.</returns>
        private static string GetClassName(int depth)
        {
            try
            {
                StackFrame sf = new StackFrame(depth);
                return sf.GetMethod().DeclaringType.Name;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // スレッド中止要求が発生すると ThreadAbortException がキャッチされ
                // ますが、まれながら例外の再送出をしない場合があり、スレッドの中止が
                // 実行されない場合があります。スレッドの中断がキャッチされた場合は
                // 常に再送出する必要があります。
                throw;
            }
            catch
            {
            }
            //例外が出るならば文字列を与えてやる。
            return string.Empty;
        }

		/// <summary>
		/// Log a message.
		/// </summary>
		/// <param name="format">Message format.</param>
		/// <param name="inflg">In flg.</param>
		/// <param name="values">Values.</param>
		public void WriteTrace(string format, bool inflg, params object[] values)
        {
            string s = "";
            try
            {
                // Formatting happens before the indent changes, so a bad format leaves the indent
                // untouched; only the message is printed to the console.
                string tstr = string.Format(format, values);

                lock (this)
                {
                    // The indent is decremented before the exit line and incremented after the
                    // entry line, so entry and exit lines line up. For example, nested calls give
                    // ">:A", "-->:B", "--<:B", "<:A".
                    if (!inflg)
                    {
                        indent--;
                    }
                    for (int i = 0; i < indent; i++)
                    {
                        s = s + "--";
                    }
                    if (inflg)
                    {
                        indent++;
                        s = s + ">:";
                    }
                    else
                    {
                        s = s + "<:";
                    }

                    s = s + tstr;
                }

                this.Log(s);
            }
            catch (Exception err)
            {
                System.Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Write line with exception.
        /// </summary>
        /// <param name="ex">Exception.</param>
        /// <param name="place">Exception occurs where.</param>
        public void WriteLine(Exception ex, string place)
        {
            // The place string serves as the format, so it should use {0} for the message and {1}
            // for the stack trace.
            this.WriteLine(place, ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// write singel-line format and arguments to console.
        /// </summary>
        /// <param name="format">Message format.</param>
        /// <param name="values">Values.</param>
        public void WriteLine(string format, params object[] values)
        {
            string tstr = "";
            //Log出力用のパラメータを連結する
            try
            {
                if (values == null || values.Length == 0)
                {
                    //Logの出力にパラメータがない場合
                    tstr = format;
                }
                else
                {
                    // If formatting fails, the raw format is logged with the arguments appended,
                    // e.g. "x{5};arg0=a;arg1=b".
                    try
                    {
                        //Logの出力にパラメータがある
                        tstr = string.Format(format, values);
                    }
                    catch
                    {
                        //Stringの連結ができない際の回避策
                        tstr = format;

                        for (int i = 0; i < values.Length; i++)
                        {
                            tstr = tstr + string.Format(";arg{0}={1}", i, values[i]);
                        }
                    }
                }

                this.Log(tstr);
            }
            catch (Exception err)
            {
                System.Console.WriteLine(err.Message);
            }
        }
        #endregion
    }
}
