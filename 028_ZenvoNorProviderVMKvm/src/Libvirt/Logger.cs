/*
 * Wraps one shared DebugLog writer in per-level logger instances. Log formats the message, reads
 * the calling method and its class from two stack frames up, and writes one line at the instance's
 * fixed level. Verbose shares the Debug level, and LogOption writes only after SetOption(true).
 */
using System;
using System.Threading;
using System.Diagnostics;

using ZenvoNor;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
	/// <summary>
	/// Logger for simplified.
	/// </summary>
	/// <remarks>See below for examples of use.
	/// 
	/// 
	/// Logger.Info.Log("Hello! {0}", name);
	/// 
	/// 
	/// Logger.Verbose.Log("{0}:{1}", param.Key, param.Value);
	/// </remarks>
	internal class Logger
	{
		/// <summary>
		/// Frame 0 is GetFunctionName or GetClassName, frame 1 is Log, so depth 2 lands on whoever
		/// called Log.
		/// </summary>
		private static readonly int stackFrameDepth = 2;
		public static Logger Error = new Logger(DLevel.Error);
		public static Logger Warning = new Logger(DLevel.Warn);
		public static Logger Info = new Logger(DLevel.Info);
		public static Logger Debug = new Logger(DLevel.Debug);
		public static Logger Trace = new Logger(DLevel.Trace);
		public static Logger TraceAll = new Logger(DLevel.TraceAll);

		public static Logger Verbose = new Logger(DLevel.Debug);

		static DebugLog debugLog = new DebugLog(null, ProcID.KVMWRAP, "LibvirtWrapper.%d.log");
		private static DebugLog DebugLog
		{
			get { return debugLog; }
		}

		private DLevel level;
		internal Logger(DLevel level)
		{
			this.level = level;
		}

		private bool doOutput = false;

		public void Log(string message, params object[] args)
		{
			try
			{
				string log;
				// With no arguments the message is used as-is, so braces in it are not parsed as
				// format items.
				if (args.Length > 0)
				{
					log = String.Format(message, args);
				}
				else
				{
					log = message;
				}

				string fname = GetFunctionName(stackFrameDepth);
				string cname = GetClassName(stackFrameDepth);
				// Any failure while formatting or writing is swallowed, so logging never throws
				// into the calling operation.
				DebugLog.PutDebugLog(cname, this.level, true, "{0} : {1}", fname, log);
			}
			catch
			{
				// Never!
			}
		}

		public void LogOption(string message, params object[] args)
		{
			if (this.doOutput)
			{
				this.Log(message, args);
			}
		}

		public void SetOption(bool flag)
		{
			this.doOutput = flag;
		}

		public void BeginOperation(string className, string MethodName)
		{
			this.LogOperation("Started.", className, MethodName);
		}

		public void EndOperation(string className, string MethodName)
		{
			this.LogOperation("Ended.", className, MethodName);
		}

		private void LogOperation(string output
				, string className
				, string MethodName)
		{
			// Class and method names come from the arguments here, not from the stack.
			DebugLog.PutDebugLog(className, this.level, true, "{0} : {1}", MethodName, output);
		}

		private static string GetFunctionName(int depth)
		{
			try
			{
				StackFrame stackFrame = new StackFrame(depth);
				return stackFrame.GetMethod().Name;
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch
			{
			}
			// An unreadable frame, such as a stack shallower than the depth, yields an empty name
			// instead of an error.
			return string.Empty;

		}

		private static string GetClassName(int depth)
		{
			try
			{
				StackFrame stackFrame = new StackFrame(depth);
				// Uses the same depth as GetFunctionName so the class matches the logged method.
				return stackFrame.GetMethod().DeclaringType.Name;
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch
			{
			}
			return string.Empty;

		}
	}
}
