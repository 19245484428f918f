namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Log levels of the IPMI client, from the most severe to the most verbose; a logger that
	/// filters passes a message whose level is at or below its filter level. The upper-case and
	/// other names are the ones older callers use for the same levels.
	/// </summary>
	public enum Loglevel
	{
		Error = 0,
		Warning = 1,
		Warn = Warning,
		Info = 2,
		INFO = Info,
		DEFAULT = Info,
		OutSideMethod = Info,
		Debug = 3,
		DEBUG = Debug,
		Occur = Debug,
		Trace = 4,
		TRACE = Trace,
		Verbose = Trace,
		Method = Trace,
	}
}
