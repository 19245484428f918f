/*
 * Prints messages to the console when their level falls within the level chosen by
 * StartShowMessage. Before that call the level is Off, so nothing is printed. The exception
 * helpers prefix the message with the exception's text and print it at Error level.
 */
using System;

namespace ac_pvm {
	/// <summary>
	/// ShowMessage の概要の説明です。
	/// </summary>
	public class ShowMessage {
		private static Settings.ShowMessageLevel messageLevel_ ;

		public ShowMessage() {
		}

		public static void StartShowMessage(Settings.ShowMessageLevel messageLevelToUse) {
			messageLevel_ = messageLevelToUse;
		}

		public static void TraceError(string message){
			// Because ShowMessageLevel runs from Off to Verbose, a chosen level of Warning prints
			// Error and Warning messages but not Info or Verbose.
			if (messageLevel_ >= Settings.ShowMessageLevel.Error) {
				Console.WriteLine(message);
			}
		}
		
		public static void TraceWarning(string message){
			if (messageLevel_ >= Settings.ShowMessageLevel.Warning) {
				Console.WriteLine(message);
			}
		}
		
		public static void TraceInfo(string message){
			if (messageLevel_ >= Settings.ShowMessageLevel.Info) {
				Console.WriteLine(message);
			}
		}

		public static void TraceVerbose(string message){
			if (messageLevel_ >= Settings.ShowMessageLevel.Verbose) {
				Console.WriteLine(message);
			}
		}

		public static void TraceRemotingException(string message, System.Runtime.Remoting.RemotingException ex){
			string logmsg = "Caught RemotingException !! : " + message + " : " + ex.Message;
			TraceError(logmsg);
		}
		
		public static void TraceException(string message, Exception ex){
			string logmsg = "Caught Exception !! : " + message + " : " + ex.Message;
			TraceError(logmsg);
		}
	}
}
