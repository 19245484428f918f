/*
 * Writes log entries to the console. Only entries whose level is at or below a threshold are
 * printed, and that threshold is set once per instance from marker files beside the executing
 * assembly.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenvoNor.OutOfBand
{
	// This is an internal object
	[ClassInterface( ClassInterfaceType.AutoDual )]
	[ComVisible( true )]
	[Guid( "44C26B36-C444-4F83-AFE8-2DFB7D90EBCC" )]
	internal class ConsoleLogger : IIpmiClientLogger
	{
		Loglevel _filteringLogLevel = Loglevel.Trace;

		public ConsoleLogger()
		{
			var myAssemblyPath = System.IO.Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
			// Files are checked in the order Debug, Info, Trace, Warning, Error, and the first one
			// found wins; with none present the threshold stays Trace.
			if( System.IO.File.Exists( myAssemblyPath + "\\Debug" ) ) { _filteringLogLevel = Loglevel.Debug; }
			else if( System.IO.File.Exists( myAssemblyPath + "\\Info" ) ) { _filteringLogLevel = Loglevel.Info; }
			else if( System.IO.File.Exists( myAssemblyPath + "\\Trace" ) ) { _filteringLogLevel = Loglevel.Trace; }
			else if( System.IO.File.Exists( myAssemblyPath + "\\Warning" ) ) { _filteringLogLevel = Loglevel.Warning; }
			else if( System.IO.File.Exists( myAssemblyPath + "\\Error" ) ) { _filteringLogLevel = Loglevel.Error; }
		}
		public void Write( string methodName, Loglevel level, params object[] objs )
		{
			try
			{
				String msg = "";
				// Null objects are skipped, and byte arrays become hex. Each piece is followed by
				// a space, and the message is built even when the level is then filtered out.
				foreach( var obj in objs )
				{
					if( obj != null )
					{
						if( obj is byte[] )
						{
							msg += Utility.BytesToString( (byte[])obj );
						}
						else
						{
							msg += obj.ToString();
						}
						msg += " ";
					}
				}
				if( level <= _filteringLogLevel )
				{
					Console.WriteLine( "[{0}] {1}: {2}", level, methodName, msg );
				}
			}
			catch
			{
			}

		}
	}
}
