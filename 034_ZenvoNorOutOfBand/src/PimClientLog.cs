/*
 * Sends log entries to one DebugLog shared by every instance and created in the static
 * constructor. If that creation throws, the field stays null and every Write call does nothing.
 */
using System;

namespace ZenvoNor.OutOfBand    
{
	/// <summary>
	/// DebugLog for ServiceProcessor
	/// </summary>
	class PimClientLog : IIpmiClientLogger
	{
		private const string LOGFILENAME = "PvmPimIpmi%d.log";    
		private static DebugLog debugLog = null;
		static PimClientLog()
		{
			try
			{
				debugLog = new DebugLog(
				 null,
										 ProcID.PVM_PRC_PIMIPMI,
				 LOGFILENAME, null);
			}
			catch
			{
				debugLog = null;
			}
		}
		public void Write(Loglevel level, String message)
		{
			// Forwards with an empty method name.
			Write("", level, message);
		}
		public void Write( string methodName, Loglevel level, params Object[] objs )
		{
			if( debugLog != null )
			{
				try
				{
					string msg = "";
					// Non-null objects are concatenated, byte arrays as hex, each followed by a
					// newline.
					foreach( object obj in objs )
					{
						if( obj != null )
						{
							if( obj is Byte[] )
							{
								msg += Utility.BytesToString( (Byte[])obj );
							}
							else
							{
								msg += obj.ToString();
							}
							msg += "\n";
						}
					}
					// Each Loglevel maps to one DLevel, and a level not listed here is dropped
					// without output. Any exception from formatting or writing is swallowed.
					switch( level )
					{
						case Loglevel.Trace:
							debugLog.PutDebugLog( methodName, DLevel.DEBUG3, true, msg );
							break;
						case Loglevel.Debug:
							debugLog.PutDebugLog( methodName, DLevel.DEBUG2, true, msg );
							break;
						case Loglevel.Info:
							debugLog.PutDebugLog( methodName, DLevel.DEBUG0, true, msg );
							break;
						case Loglevel.Warning:
							debugLog.PutDebugLog( methodName, DLevel.WARNING, true, msg );
							break;
						case Loglevel.Error:
							debugLog.PutDebugLog( methodName, DLevel.ERROR, true, msg );
							break;
					}
				}
				catch
				{
				}
			}
		}
	}
}
