using System;

namespace ZenvoNor.OutOfBand
{
	public class Logging
	{
		/// <summary>
		/// By default logs go to the product log; assigning Logger swaps this for every caller at
		/// once, because the field is static.
		/// </summary>
		static IIpmiClientLogger _logger = new PimClientLog();

		/// <summary>
		/// Logger to be used by the PimIpmiClient
		/// </summary>
		public static IIpmiClientLogger Logger
		{
			get { return Logging._logger; }
			set { Logging._logger = value; }
		}

		public static void Write( Loglevel level, String message )
		{
			// An empty method name is passed here as the source.
			_logger.Write( "", level, message );
		}

		/// <summary>
		/// Write defining method name and specify log-message.
		/// </summary>
		/// <param name="methodName">method name for tracing execute function.</param>
		/// <param name="level">Logging level.</param>
		/// <param name="msg">Logging message.</param>
		public static void Write( string methodName, Loglevel level, string msg )
		{
			_logger.Write( methodName, level, msg );
		}

		/// <summary>
		/// log-writing with definitional method and other error object.
		/// </summary>
		/// <param name="methodName">method name for tracing execute function.</param>
		/// <param name="level">Logging level.</param>
		/// <param name="message">Logging message.</param>
		public static void Write( string methodName, Loglevel level, object message )
		{
			// Passed as one params element, so a byte[] message is written out as hex.
			_logger.Write( methodName, level, message );
		}
		
		/// <summary>
		/// Outputs error log with the specified method name and the object.
		/// </summary>
		/// <param name="methodName">method name for tracing execute function.</param>    
		/// <param name="objs">additional information to stack trace.</param>
		public static void Error( string methodName, params Object[] objs )
		{
			// objs is forwarded as the params array itself, so each object is formatted on its
			// own, not as one array.
			_logger.Write( methodName, Loglevel.Error, objs );
		}
		
		/// <summary>
		/// Outputs warning log with the specified method name and the object.
		/// </summary>
		/// <param name="methodName">method name for tracing execute function.</param>    
		/// <param name="objs">additional information to stack trace.</param>
		public static void Warn( string methodName, params Object[] objs )
		{
			_logger.Write( methodName, Loglevel.Warning, objs );
		}

		public static void Start( string methodName, Loglevel level )
		{
			Start( methodName, level, "" );
		}
		public static void Start( string methodName, Loglevel level, object msg )
		{
			// With no message, the log line reads "Start " followed by nothing.
			Write( methodName, level, string.Format( "Start {0}", msg ) );
		}
		public static void End( string methodName )
		{
			// By default the end is logged at Info whatever level was used to log the start.
			End( methodName, Loglevel.Info, "" );
		}
		public static void End( string methodName, Loglevel level )
		{
			End( methodName, level, "" );
		}
		public static void End( string methodName, Loglevel level, object msg )
		{
			Write( methodName, level, string.Format( "End. [OK] {0}", msg ) );
		}
	}
}
