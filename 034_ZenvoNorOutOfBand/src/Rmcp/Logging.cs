namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary>
	/// A writer of the RMCP client's log; a host sets its own in <see cref="Logging._logger"/>.
	/// </summary>
	public abstract class AbstractLogger
	{
		/// <summary>Levels the RMCP client logs at.</summary>
		public enum Loglevel
		{
			Error,
			Warning,
			Warn = Warning,
			Info,
			Debug,
			Trace,
		}

		/// <summary>Writes the messages of a method at a level; byte arrays are written as hex.</summary>
		public abstract void Write(string methodName, Loglevel level, params object[] messages);
	}

	/// <summary>
	/// Log front of the RMCP client: the Rmcp classes write through Logging.Write(Logging.Loglevel,
	/// message) to <see cref="_logger"/>, which by default writes into the OutOfBand
	/// <see cref="ZenvoNor.OutOfBand.Logging"/>.
	/// </summary>
	public class Logging : AbstractLogger
	{
		/// <summary>The logger in use.</summary>
		public static AbstractLogger _logger = new Logging();

		public static void Write(Loglevel level, string message)
		{
			_logger.Write("", level, message);
		}

		public override void Write(string methodName, Loglevel level, params object[] messages)
		{
			ZenvoNor.OutOfBand.Logging.Logger.Write(methodName, ToOutOfBandLevel(level), messages);
		}

		private static ZenvoNor.OutOfBand.Loglevel ToOutOfBandLevel(Loglevel level)
		{
			switch (level)
			{
				case Loglevel.Error: return ZenvoNor.OutOfBand.Loglevel.Error;
				case Loglevel.Warning: return ZenvoNor.OutOfBand.Loglevel.Warning;
				case Loglevel.Info: return ZenvoNor.OutOfBand.Loglevel.Info;
				case Loglevel.Debug: return ZenvoNor.OutOfBand.Loglevel.Debug;
				default: return ZenvoNor.OutOfBand.Loglevel.Trace;
			}
		}
	}
}
