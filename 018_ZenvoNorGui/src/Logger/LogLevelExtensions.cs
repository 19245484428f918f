/*
 * Turns a log level into an upper-case label padded on the right to six characters, so Warn
 * becomes "WARN  ".
 */
using System;

namespace ZenvoNor.Gui.Logger
{
	public static class LogLevelExtensions
	{
		public static string ToLogString(this LogLevel level)
		{
			string label;
			switch (level)
			{
				case LogLevel.Warn:
					label = "Warn";
					break;
				case LogLevel.Info:
					label = "Info";
					break;
				default:
					label = level.ToString();
					break;
			}
			return string.Format("{0, -6}", label.ToUpper());
		}
	}
}
