/*
 * Activity that writes one event log entry, with the type, id and message given to its
 * constructor, when executed. It writes nothing for a null or empty message and returns success in
 * every case.
 */
using System.Diagnostics;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement {
    /// <summary>
    /// EventLog出力用Activity
    /// </summary>
    public class EventLogActivity : Activity {
        private const string name = "eventlog";

        private string message;
        private EventLogEntryType type;
        private int eventLogId;

        // public:

        #region プロパティ
        public override string NickName {
            get { return name; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// シンプルコンストラクタ
        /// </summary>
        /// <param name="message">通知するメッセージ</param>
        public EventLogActivity(EventLogEntryType type, int eventLogId,string message) {
            this.type = type;
            this.eventLogId = eventLogId;
            this.message = message;
        }
        #endregion

        #region 基底クラスオーバーライド

        #region Executeオーバーライド
        /// <summary>
        /// Execute
        /// </summary>
        /// <returns></returns>
        public override ActivityResult Execute() {
            // A null or empty message makes this activity a no-op that still succeeds.
            if (message != null && message != string.Empty) {
                NotifyEvent(type, eventLogId, message);
            }
            return ActivityResult.success;
        }
        #endregion

        #endregion
    }//End of class
}
