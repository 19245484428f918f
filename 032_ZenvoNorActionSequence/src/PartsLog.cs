/*
 * Writes part and lock-agent messages to one static DebugLog that is created on first use, and
 * forwards event log entries to EscalationAction. Every Logger overload resolves a method name,
 * either from the call stack or as passed in, and ends in Logging. Logging prefixes the job ID and
 * silently drops the message if the log cannot be opened or the write fails. GetEventLogKey reads
 * a flag value from the local machine registry.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using ZenvoNor;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// AS,AS工程内で使用するクラス
    /// </summary>
    public class PartsLog
    {
        /// <summary>
        /// ログファイル名
        /// </summary>
        private const string LogFileName = "ActionSequence";

        /// <summary>
        /// ログハンドル
        /// </summary>
        private static DebugLog logger;

        /// <summary>
        /// Log出力を初期化する
        /// </summary>
        private static bool initLog()
        {
            // The handle is created once and then reused; if creation throws, it stays null and
            // the next message tries again.
            if (logger != null)
            {
                return true;
            }

            try
            {
                logger = new DebugLog(null, ProcID.SystemProvisioning, LogFileName + "%d.log", null);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #region Loggging Method
        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="logKind">ログの種類</param>
        /// <param name="msg">ログメッセージ</param>
        public static void Logger(DLevel logKind, string msg, params object[] args)
        {
            // Frame 1 is the direct caller, so the logged name is that caller's class and method;
            // messages without a job are tagged "--------".
            StackFrame callFrame = new StackFrame(1);
            string thisMethod = callFrame.GetMethod().DeclaringType.Name + "." + callFrame.GetMethod().Name;

            Logging("--------", thisMethod, logKind, msg, args);
        }

        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="logKind">ログの種類</param>
        /// <param name="msg">ログメッセージ</param>
        public static void Logger(string jobId, DLevel logKind, string msg, params object[] args)
        {
            // When LockAgentLogger calls this overload, frame 1 is LockAgentLogger, so every
            // LockAgent line carries "LockAgent.LockAgentLogger" and not the method that called
            // it.
            StackFrame callFrame = new StackFrame(1);
            string thisMethod = callFrame.GetMethod().DeclaringType.Name + "." + callFrame.GetMethod().Name;

            Logging(jobId, thisMethod, logKind, msg, args);
        }

        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="logKind">ログの種類</param>
        /// <param name="msg">ログメッセージ</param>
        /// <param name="stackLevel">スタックの取る流さの指定</param>
        public static void Logger(string jobId, DLevel logKind, int stackLevel, string msg, params object[] args)
        {
            // stackLevel picks the frame: 1 is the direct caller and 2 is that caller's caller,
            // which lets a helper log under the name of the method that called it.
            StackFrame callFrame = new StackFrame(stackLevel);
            string thisMethod = callFrame.GetMethod().DeclaringType.Name + "." + callFrame.GetMethod().Name;

            Logging(jobId, thisMethod, logKind, msg, args);
        }

        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="methodName">メソッド名（状態ログ以外なら何でも）</param>
        /// <param name="logKind">ログの種類</param>
        /// <param name="msg">ログメッセージ</param>
        public static void Logger(string jobId, string methodName, DLevel logKind, string msg, params object[] args)
        {
            // The given name is used as is, with no stack walk.
            Logging(jobId, methodName, logKind, msg, args);
        }

        /// <summary>
        /// ログを記録する実処理
        /// </summary>
        private static void Logging(string jobId, string methodName, DLevel logKind, string msg, params object[] args)
        {
            if (initLog() == false)
            {
                return;
            }

            try
            {
                // The message becomes "[job] message", e.g. job "J1" and "start" give "[J1]
                // start"; args are handed to PutDebugLog unchanged, and any exception it throws is
                // swallowed.
                logger.PutDebugLog(methodName, logKind, true, "[" + jobId + "] " + msg, args);
            }
            catch
            {

                return;
            }
        }
        #endregion

        #region EventLog Method
        public static void PutEventLog(string message, EventLogEntryType level, int id)
        {
            try
            {
                // A failure to post the entry is not thrown; it is written to the debug log
                // instead.
                EscalationAction.RequestEventLogEntry(null, message, level, id);
            }
            catch (Exception err)
            {
                Logger(DLevel.ERROR, " Exception! : " + err.Message);

                if (err.StackTrace != null)
                {
                    // The stack trace is split on runs of three spaces, the indent before each
                    // frame line, so each frame is logged on its own line.
                    foreach (string stackTrace in err.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Logger(DLevel.ERROR, "      stacktrace: " + stackTrace);
                    }
                }
                else
                {
                    Logger(DLevel.ERROR, "Couldn't get stack trace because of null.");
                }
            }
        }

        public static bool GetEventLogKey(string Key)
        {
            try
            {
                // The subkey is opened with write access. A missing key leaves reg null, and the
                // exception that follows, like any other, makes the method return false.
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\ActionSequence", true))
                {
                    // Only a non-empty string value counts as set; a missing value returns false,
                    // and a non-string value fails the cast and also ends in false.
                    if (string.IsNullOrEmpty((string)reg.GetValue(Key)) == true)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
