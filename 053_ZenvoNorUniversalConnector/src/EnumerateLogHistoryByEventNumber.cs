/*
 * Lists management log history entries of one level that belong to a single event number.
 * ValidateParameter splits the number into a type and an index through
 * EventUtility.ConvertEventNumber and keeps them in fields. InvokeImpl then queries the DAO with
 * those fields inside one transaction and returns the entries as a list, so it depends on
 * ValidateParameter having filled eventType and eventIndex first.
 */
using System.Collections.Generic;
using System;
using Model = ZenvoNor.Model;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Linq;
using System.Net.NetworkInformation;
using System.Collections;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// 【IF-015-005-003】
    /// イベント履歴テーブルに格納されたイベント履歴情報を取得するクラス。
    /// </summary>
    /// <returns>イベント履歴情報。</returns>
    internal class EnumerateLogHistoryByEventNumber : OperationContract<IEnumerable<Model.ManagementLogHistory>> {
        /// <summary>
        /// Importance level passed straight to the DAO query.
        /// </summary>
        EventHistoryLevel level;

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
        /// 【IF-015-005-003】
        /// イベント履歴テーブルに格納されたイベント情報を取得するクラス(イベント番号指定)。
        /// </summary>
        /// <param name="level">イベントの重要度を指定</param>
        /// <param name="eventNumber">イベント番号の先頭の２文字(大文字のみ)はイベントタイプ、後ろの数値部分はイベントインデックスを示す。</param>
        internal EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber) {
            this.level = level;
            this.eventNumber = eventNumber;
        }

        protected override IEnumerable<Model.ManagementLogHistory> InvokeImpl() {
            List<Model.ManagementLogHistory> ret_valList = new List<Model.ManagementLogHistory>();
            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.ManagementLogHistory dao = session.GetDao<Dao.ManagementLogHistory>();
                // AddRange copies the DAO result into the list while the session is still open, so
                // the caller never enumerates it after the transaction is disposed.
                ret_valList.AddRange(dao.EnumerateByEventIndex(level, eventType, eventIndex));
            }

            Logger.DebugLogging(DLevel.Verbose, "Count : " + ret_valList.Count);
            return ret_valList;
        }

        /// <summary>
        /// 引数チェック。
        /// </summary>
        protected override void ValidateParameter() {
            // A null, too short, unknown-prefix or non-numeric number fails here with an
            // ArgumentException naming eventNumber; this method touches no database.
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
