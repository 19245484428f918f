/*
 * Ends the caller's session. It captures the logged-on user's login IP before
 * UserManagement.RemoveUser discards the session, and treats an empty result from RemoveUser as a
 * repeated log-off. Otherwise it writes a debug trace, a LogOff event history entry and a
 * user-level management log. It always returns null.
 */
using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.ServiceModel;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ログオフAPI
	/// </summary>
	internal class LogOff : AnonymousOperation<object>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LogOff() { }

		/// <summary>
		/// ログオフ処理
		/// </summary>
		/// <returns></returns>
		override protected object InvokeImpl()
		{
			String ActivityId = UserManagement.CurrentSessionId;
			//ログオン時のユーザ情報の取得を最初に行う（ログオフ時にセッションを破棄してしまうため）
			UserAccount logonUser = null;
			// An ArgumentException from the lookup is swallowed so log-off still goes ahead; the
			// IP then stays null in the event history.
			try { logonUser = UserManagement.GetLogOnUser(); } catch (ArgumentException) { }
			IPAddress ipAddress = null;
			if (logonUser != null)
			{
				ipAddress = logonUser.LoginIPAddress;
			}

			// The string RemoveUser returns is the user label written into both the history entry
			// and the log message.
			string session = UserManagement.RemoveUser();
			if (string.IsNullOrEmpty(session))
			{
				//クライアントプロセスから複数ログオフ呼び出しされたらここに落ちてくる。
				//これはログオフバグではなく、ログオフ処理を複数呼ばれることがあるという
				//注意喚起なので、errorログではなくdebugログのレベルで出力してログを保護する。
				Logger.DebugLogging(DLevel.WARNING, "LogOff - session is Null or Empty");
				return null;
			}
			int thread = Thread.CurrentThread.ManagedThreadId;
			string log;
			if (Logging)
			{
				log = "Thread Id [ " + thread + " ]";
				if (!string.IsNullOrEmpty(ActivityId))
				{
					log += " : SessionId = " + ActivityId;
				}
				Logger.DebugLogging(DLevel.DEBUG, log);
			}

			//USマネージャイベントを生成
			UniversalConnectorEvent eventData = new UniversalConnectorEvent();
			eventData.SetEventInfo();

			//該当ユーザによるLogOn時の操作ログを生成
			eventData.CreateEventHistory(session,"LogOff",ipAddress);
			ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.USER, String.Format(CultureInfo.CurrentCulture, Resource.LogOff, session));
			eventData.EndEvent();

			return null;
		}
	}
}
