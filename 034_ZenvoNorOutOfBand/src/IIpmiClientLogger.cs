namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Writes the IPMI client's log; <see cref="Logging.Logger"/> holds the one in use
	/// (<see cref="PimClientLog"/> by default, <see cref="ConsoleLogger"/> or a host's own).
	/// </summary>
	public interface IIpmiClientLogger
	{
		/// <summary>Writes the messages of a method at a level; byte arrays are written as hex.</summary>
		void Write(string methodName, Loglevel level, params object[] messages);
	}
}
