/*
 * Writes the Pim provider's diagnostic messages to one shared DebugLog instance created in the
 * static constructor. The level-specific helpers all funnel into the four-argument DebugLog
 * overload, which splits the message and the exception text on newlines and writes each line as
 * its own entry under a lock. The Information and Detail helpers first pass the text through
 * msgPlus, which prefixes every line with a marker; the Detail overload taking an exception
 * appends the exception text before prefixing, so its lines carry the marker, whereas the other
 * exception overloads log it unprefixed. If the log cannot be created or a write fails, calls
 * return quietly.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;

namespace ZenvoNor.Provider.Pim
{
	/// <summary>中継プレーンログ出力クラス</summary>
	internal static class PimProviderLog
	{
		/// <summary>レベリングログのファイル名</summary>
		private const string LOGFILENAME = "PimProvider%d.log";

		/// <summary>DebugLog(受信)出力のメソッド名用定数</summary>
		public const string IN = "<----";

		/// <summary>DebugLog(送信)出力のメソッド名用定数</summary>
		public const string OUT = "---->";

		/// <summary>DebugLog(TO)出力のメソッド名用定数</summary>
		public const string TO = "====>";

		/// <summary>DebugLog(FORM)出力のメソッド名用定数</summary>
		public const string FROM = "<====";

        /// <summary>デバックログ</summary>
        private static DebugLog debugLog;

        /// <summary>
        /// Runs before first use; a failing DebugLog constructor leaves debugLog null, which turns
        /// every later write into a no-op instead of a type-initialization failure.
        /// </summary>
        static PimProviderLog()
        {
            try
            {
                debugLog = new DebugLog(null, ProcID.Pim_Provider, PimProviderLog.LOGFILENAME, null);
            }
            catch
            {
            }
        }

		/// <summary>メッセージの先頭に挿入メッセージを付加し、行毎にメッセージ配列化します。</summary>
		/// <param name="msg">対象メッセージ</param>
		/// <param name="insMsg">挿入メッセージ</param>
		/// <returns>付加メッセージの結果</returns>
		private static string msgPlus(string msg, string insMsg)
		{
			List<string> msgList = new List<string>();

			// Null or empty input yields an empty string, since no lines are added.
			if (!string.IsNullOrEmpty(msg))
			{
				// Trailing newlines are dropped first so the split does not produce a final empty
				// line that would still receive the prefix.
				msgList.AddRange(msg.TrimEnd('\n').Split('\n'));
			}

			// 改行毎にメッセージを区切り配列化する
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (string item in msgList)
			{
				// Each line gets the prefix and loses the '\r' left by a "\r\n" ending; AppendLine
				// then ends it with Environment.NewLine.
				sb.AppendLine(item.Insert(0, insMsg).TrimEnd('\r'));
			}
			// Removes the last line ending so the result does not end with a newline; e.g.
			// "a\r\nb\n" with ">>>> " becomes ">>>> a" and ">>>> b" joined by one newline.
			return sb.ToString().TrimEnd("\r\n".ToCharArray());
		}

		// 検証支援ログのレベル関数群
		/// <summary>Traceを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Traceが入力される</remarks>
		public static void Trace(string owner, string msg)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Trace, msg);
		}

		/// <summary>Traceを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Traceが入力される</remarks>
		public static void Trace(string owner, string msg, Exception e)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Trace, msg, e);
		}

		/// <summary>Infomationを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Infomationが入力される</remarks>
		public static void TraceInfo(string owner, string msg)
		{
			// メッセージの変更必要
			DebugLog(owner, DLevel.Infomation, msgPlus(msg, ">>>> "));
		}

		/// <summary>Warningを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Warningが入力される</remarks>
		public static void TraceWarn(string owner, string msg)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Warning, msg);
		}

		/// <summary>Warningを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Warningが入力される</remarks>
		public static void TraceWarn(string owner, string msg, Exception e)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Warning, msg, e);
		}
		/// <summary>Errorを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInf0に機器名、inkind(出力レベル)にDLevel.Errorが入力される</remarks>
		public static void TraceError(string owner, string msg)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Error, msg);
		}

		/// <summary>Errorを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInf0に機器名、inkind(出力レベル)にDLevel.Errorが入力される</remarks>
		public static void TraceError(string owner, string msg, Exception e)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Error, msg, e);
		}

		/// <summary>Detailを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Detailが入力される</remarks>
		public static void TraceDetail(string owner, string msg)
		{
			// メッセージの変更必要
			DebugLog(owner, DLevel.Detail, msgPlus(msg, "//// "));
		}

		/// <summary>Detailを出力</summary>
		/// <param name="owner">sender</param>
		/// <param name="msg">メッセージ</param>
		/// <remarks>ログ情報として、inInfoに機器名、inkind(出力レベル)にDLevel.Detailが入力される</remarks>
		public static void TraceDetail(string owner, string msg, Exception e)
		{
			// メッセージの変更必要
			DebugLog(owner, DLevel.Detail, msgPlus(msg + System.Environment.NewLine + e.ToString(), "//// "));
		}

		/// <summary>MethodStartを出力</summary>
		/// <param name="method">メソッド名</param>
		/// <remarks>ログ情報として、inInfoにメソッド名、inkind(出力レベル)にDLevel.Traceが入力される</remarks>
		public static void TraceMethod(string owner, string method)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Trace, string.Format("$ {0}()", method));

		}

		/// <summary>MethodStartを出力</summary>
		/// <param name="method">メソッド名</param>
		/// <remarks>ログ情報として、inInfoにメソッド名、inkind(出力レベル)にDLevel.Traceが入力される</remarks>
		public static void TraceMethod(string owner, string method, string conjunction, string msg)
		{
			// メッセージの変更不要
			DebugLog(owner, DLevel.Trace, string.Format("$ {0}() {1} {2}", method, conjunction, msg));
		}

		/// <summary>
		/// アプリケーションの動作ログをDebugLogに出力
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="msg"></param>
		public static void TraceOperation(string owner, string msg)
		{
			// Same output as Trace(owner, msg): Trace level, no prefix.
			DebugLog(owner, DLevel.Trace, msg);
		}

		/// <summary>DebugLogを出力(WriteDebugLogの代用)</summary>
		/// <param name="methodName">メソッド名</param>
		/// <param name="level">デバッグレベル</param>
		/// <param name="msg">メッセージ</param>

		public static void DebugLog(string methodName, DLevel level, string msg)
		{
			// A null exception means only the message lines are written.
			DebugLog(methodName, level, msg, null);
		}

		/// <summary>DebugLogを出力(WriteDebugLogの代用)</summary>
		/// <param name="methodName">メソッド名</param>
		/// <param name="level">デバッグレベル</param>
		/// <param name="e">出力する例外</param>							  
		public static void DebugLog(string methodName, DLevel level, Exception e)
		{
			// The null message is skipped by the empty check below, so only the exception lines
			// are written.
			DebugLog(methodName, level, null, e);
		}

		/// <summary>DebugLogを出力(WriteDebugLogの代用)</summary>
		/// <param name="methodName">メソッド名</param>
		/// <param name="level">デバッグレベル</param>
		/// <param name="msg">メッセージ</param>
		/// <param name="e">出力する例外</param>

		public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
		{
            // debugLog is null only when the static constructor failed; logging is then dropped.
            if (debugLog == null)
            {
                return;
            }

            // Any exception from splitting or writing is swallowed so logging never throws to the
            // caller.
            try
            {
                // Locking on the shared instance keeps the lines of one call from interleaving
                // with those of another call through this class.
                lock (debugLog)
                {
                    List<string> msgList = new List<string>();

                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Only '\n' is split on, so lines of "\r\n" text keep a trailing '\r'
                        // here, unlike in msgPlus.
                        msgList.AddRange(msg.Split('\n'));
                    }

                    if (e != null)
                    {
                        // The exception text, including its stack trace, follows the message lines
                        // as further entries.
                        msgList.AddRange(e.ToString().Split('\n'));
                    }

                    // 改行毎にメッセージを区切り配列化する
                    foreach (string item in msgList)
                    {
                        // One entry per line, all under the same method name and level.
                        debugLog.PutDebugLog(methodName, level, true, item);
                    }
                }
            }
            catch
            { }
		}
	}
}
