/*
 * Activity that sends one notification message when executed and can optionally turn that message
 * into a failure. The message is sent at the given level, or at Invalid when only a message is
 * given. With isError set, the message also becomes a FailOperationException and the result is
 * failure. Otherwise the result is cancel if cancellation was requested, else success.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	///	<summary>
	///	通知用Activity
	///	</summary>
	public class NotifyActivity : Activity
	{
		#region 定数定義
		private const string name = "notify";
		#endregion

		#region メンバ変数
		private string notifyMessage;
		private EventHistoryLevel notifyLevel;
		private bool isError;
		#endregion

		// public:

		#region プロパティ
		public override string NickName {
			get { return name; }
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">通知するメッセージ</param>
		public NotifyActivity(string message) {
			notifyMessage = message;
			// The message-only constructor uses the Invalid level.
			notifyLevel = EventHistoryLevel.Invalid;
			isError = false;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="level">通知するイベントのレベル</param>
		/// <param name="message">通知するメッセージ（イベントメッセージのこと）</param>
		public NotifyActivity(EventHistoryLevel level, string message) {
			notifyMessage = message;
			notifyLevel = level;
			isError = false;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="level">通知するイベントのレベル</param>
		/// <param name="message">通知するメッセージ（イベントメッセージのこと）</param>
		/// <param name="isError">設定したメッセージが（イベントログではない）エラーか</param>
		public NotifyActivity(EventHistoryLevel level, string message, bool isError) {
			notifyMessage = message;
			notifyLevel = level;
			this.isError = isError;
		}
		#endregion

		// 基底クラスオーバーライド

		#region Executeオーバーライド
		/// <summary>
		/// Execute
		/// </summary>
		/// <returns></returns>
		public override ActivityResult Execute() {
			if (notifyMessage != null && notifyMessage != string.Empty) {
				NotifyMessage(notifyLevel, notifyMessage);
				// The exception carries the same text that was just notified.
				if (this.isError) {
					this.exception = new FailOperationException(notifyMessage);
				}
			}

			// isError with a null or empty message creates no exception, so execution falls
			// through to the cancel and success checks.
			if (isError && this.exception != null) {
				return ActivityResult.failure;
			}

			// Cancellation is checked only after the message has been sent.
			if (CancelFlag) {
				return ActivityResult.cancel;
			}

			return ActivityResult.success;
		}
		#endregion
	}//End of class
}
