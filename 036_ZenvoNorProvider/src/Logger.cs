using System;
using System.Diagnostics;

using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
	/// <summary>
	/// Provider logger class.
	/// </summary>
	static class Logger
	{
		/// <summary>
		/// Default debug logger.
		/// </summary>
		private static DebugLogger logger = new DebugLogger("ProviderCommon%d.log");

		/// <summary>
		/// CMDB log debug logger.
		/// </summary>
		private static DebugLogger loggerCmdb = new DebugLogger("ProviderCommonCmdb%d.log");

		/// <summary>
		/// Default debug logger.
		/// </summary>
		public static DebugLogger Defaullt
		{
			// Both loggers are created once when the class is first used, each writing to its own
			// file name pattern.
			get { return logger; }
		}

		/// <summary>
		/// CMDB log debug logger.
		/// </summary>
		public static DebugLogger Cmdb
		{
			get { return loggerCmdb; }
		}

        /// <summary>
        /// <see cref="DebugLogger.Info"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="messageFormat"><see cref="DebugLogger.Info"/> メソッドに渡す引数。</param>
        /// <param name="args"><see cref="DebugLogger.Info"/> メソッドに渡す引数。</param>
        public static void Info(string messageFormat, params object[] args)
        {
            // Every helper below writes to the default logger, never to the Cmdb logger.
            logger.Info(messageFormat, args);
        }

        /// <summary>
        /// <see cref="DebugLogger.Warning"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="messageFormat"><see cref="DebugLogger.Warning"/> メソッドに渡す引数。</param>
        /// <param name="args"><see cref="DebugLogger.Warning"/> メソッドに渡す引数。</param>
        public static void Warning(string messageFormat, params object[] args)
        {
            logger.Warning(messageFormat, args);
        }

        /// <summary>
        /// <see cref="DebugLogger.Error"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="messageFormat"><see cref="DebugLogger.Error"/> メソッドに渡す引数。</param>
        /// <param name="args"><see cref="DebugLogger.Error"/> メソッドに渡す引数。</param>
        public static void Error(string messageFormat, params object[] args)
        {
            logger.Error(messageFormat, args);
        }

        /// <summary>
        /// <see cref="DebugLogger.Error"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="e">エラーログ出力情報。</param>
        public static void Error(Exception e)
        {
            // Passes the exception to the default logger, which logs its full ToString text at
            // ERROR level.
            logger.Error(e);
        }

        /// <summary>
        /// <see cref="DebugLogger.Trace"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="messageFormat"><see cref="DebugLogger.Trace"/> メソッドに渡す引数。</param>
        /// <param name="args"><see cref="DebugLogger.Trace"/> メソッドに渡す引数。</param>
        public static void Trace(string messageFormat, params object[] args)
        {
            logger.Trace(messageFormat, args);
        }

        /// <summary>
        /// <see cref="DebugLogger.Verbose"/> メソッドに処理を委譲します。
        /// </summary>
        /// <param name="messageFormat"><see cref="DebugLogger.Verbose"/> メソッドに渡す引数。</param>
        /// <param name="args"><see cref="DebugLogger.Verbose"/> メソッドに渡す引数。</param>
        public static void Verbose(string messageFormat, params object[] args)
        {
            logger.Verbose(messageFormat, args);
        }
	}
}
