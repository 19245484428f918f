/*
 * Writes network-provider debug lines through a ZenvoNor.DebugLog created once per instance. If
 * creating that logger throws, the field stays null and every log method does nothing. Each write
 * is serialised by locking on the logger object, and any exception it raises is swallowed.
 */
using System;
using ZenvoNor;

namespace ZenvoNor.Provider.NetworkProvider
{
	/// <summary>
	/// NetworkProviderの情報ログ出力クラス
	/// </summary>
	public class NetworkProviderLog
	{

		private ZenvoNor.DebugLog debugLogNetInstance = null;

		public NetworkProviderLog(ProcID p, string s)
		{
			try {
				debugLogNetInstance = new ZenvoNor.DebugLog(null, p, s, null);
			} catch {
			}
		}

		public void NetDebugLog(string methodName, DLevel level, string msg)
		{
			if (debugLogNetInstance != null) {
				lock (debugLogNetInstance) {
					try {
						// Braces are doubled, which is the composite-format escape, so Name:{a} is
						// passed as Name:{{a}} and prints literally if PutDebugLog formats it.
						debugLogNetInstance.PutDebugLog(methodName, level, true, msg.Replace("{", "{{").Replace("}", "}}"));

					} catch {
					}
				}
			}
		}

		public void NetMessageLog(string methodName, DLevel level, string msg)
		{
			if (debugLogNetInstance != null) {
				lock (debugLogNetInstance) {
					try {
						// Splits on newline only, so each part becomes its own entry, and a CRLF
						// message keeps a trailing carriage return on every part except the last.
						string[] s = msg.Split('\n');

						for (int i = 0; i < s.Length; i++) {
							debugLogNetInstance.PutDebugLog(methodName, level, true, s[i].Replace("{", "{{").Replace("}", "}}"));
						}
					} catch {
					}
				}
			}
		}

		public void NetExceptionLog(string methodName, DLevel level, Exception ex)
		{
			if (debugLogNetInstance != null) {
				lock (debugLogNetInstance) {
					try {
						string first = ex.ToString();
						string[] s = first.Split('\n');

						for (int i = 0; i < s.Length; i++) {
							debugLogNetInstance.PutDebugLog(methodName, level, true, s[i].Replace("{", "{{").Replace("}", "}}"));
						}

						string last = ex.StackTrace;

						// ToString already includes the stack trace, so when the two differ the
						// trace lines generally appear twice. A null StackTrace throws at
						// CompareTo, and the catch ends the call after the ToString lines are
						// written.
						if (last.CompareTo(first) != 0) {
							s = last.Split('\n');

							for (int i = 0; i < s.Length; i++) {
								debugLogNetInstance.PutDebugLog(methodName, level, true, s[i].Replace("{", "{{").Replace("}", "}}"));
							}
						}
					} catch {
					}
				}
			}
		}
	}
}
