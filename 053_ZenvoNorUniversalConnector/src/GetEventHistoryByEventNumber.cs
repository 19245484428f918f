/*
 * Reads the single event history entry identified by an event number. ValidateParameter converts
 * the number into type and index fields through EventUtility.ConvertEventNumber and throws
 * ArgumentException when it cannot. InvokeImpl reads the entry with those fields in one
 * transaction and turns a missing entry into an ArgumentException carrying the localized not-found
 * message. InvokeImpl therefore relies on validation having filled the fields.
 */
using System;
using Model = ZenvoNor.Model;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    using EventHistory = Model.EventHistory;

    /// <summary>
    /// 【IF-015-005-002】
    /// イベント番号に紐づくイベント情報を取得するクラス。
    /// </summary>
    /// <returns>イベント情報。</returns>
    internal class GetEventHistoryByEventNumber : OperationContract<EventHistory> {
        /// <summary>
        /// イベントが見つからなかった場合、引数エラー返却
        /// </summary>
        private const string EventNotFound = "ArgumentExceptionMessageEventNotFound";

        /// <summary>
        /// イベント番号
        /// </summary>
        private string eventNumber;

        /// <summary>
        /// イベント番号の識別子
        /// </summary>
        private EventHistoryNumberType eventType;

        /// <summary>
        /// イベント番号のインデックス
        /// </summary>
        private int eventIndex;

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        /// <summary>
        /// 【IF-015-005-002】
        /// イベント番号に紐づくイベント情報を取得するクラス
        /// </summary>
        /// <param name="eventNumber">イベント番号の先頭の２文字(大文字のみ)はイベントタイプ、後ろの数値部分はイベントインデックスを示す。</param>
        internal GetEventHistoryByEventNumber(string eventNumber) {
            this.eventNumber = eventNumber;
        }

        protected override EventHistory InvokeImpl() {
            Logger.DebugLogging(DLevel.Verbose, "EventNumber : " + eventNumber);

            EventHistory ret_val = null;
            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.EventHistory dao = session.GetDao<Dao.EventHistory>();
                // The read finishes inside the transaction; only the returned object is used after
                // the session is disposed.
                ret_val = dao.Read(eventType, eventIndex);
            }

            // 見つからなかったらエラー
            if (ret_val == null) {
                throw new ArgumentException(GetLocalizedMessage(EventNotFound));
            }

            return ret_val;
        }

        /// <summary>
        /// 引数チェック。
        /// </summary>
        protected override void ValidateParameter() {
            // Rejects null, short, unknown-prefix and non-numeric numbers with the generic
            // argument message, filled with the parameter name eventNumber.
            if (EventUtility.ConvertEventNumber(eventNumber, out eventType, out eventIndex) == false) {
                    throw new ArgumentException(
                        string.Format(
                            GetLocalizedMessage(ArgumentExceptionResourceKey),
                            "eventNumber"
                            ));
            }
        }
    }
}
