/*
 * Fetches log history for one resource, chosen either by identifier or by name, through one of two
 * DAO Enumerate overloads inside a single transaction. The identifier wins whenever it is not
 * Guid.Empty. The name is used only when the identifier is empty and the name is non-empty. When
 * both are missing, the result is an empty list and no query runs. The type, baseId, level, sort
 * order and maxCount are passed through unchanged.
 */
using System;
using System.Collections.Generic;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 【IF-015-005-005】
    /// リソースIDで指定した日付時刻以降(以前)に取得したもので、且つリソースID、リソース名を持つイベント履歴情報のうち、最新(イベント時刻昇順)のデータを指定件数分取得するクラス。
    /// </summary>
    /// <returns>リソース名、リソースID検索で取得した最新の条件に一致するイベント履歴情報のリスト。</returns>
    internal class EnumerateLogHistoryByModel : OperationContract<IEnumerable<Model.ManagementLogHistory>> {
        Guid identifier;
        string name;
        ElementType type;
        Guid baseId;
        /// <summary>
        /// Selects the sort direction of the query in InvokeImpl and has no other effect.
        /// </summary>
        bool periodFlag;
        int maxCount;
        EventHistoryLevel eventLevel;

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        /// <summary>
        /// 【IF-015-005-005】
        /// リソースIDで指定した日付時刻以降(以前)に取得したもので、且つリソースIDを持つイベント履歴情報のうち、最新(イベント時刻昇順)のデータを指定件数分取得するクラス。
        /// </summary>
        /// <param name="identifier">リソースＩＤを指定。</param>
        /// <param name="name">リソース名を指定。</param>
        /// <param name="type">イベント履歴情報のリソースタイプのうち、取得するイベント履歴を絞り込むためにリソースタイプを指定。ただし、システム、ユーザ、ポリシーで分類されているので、ポリシータイプの場合は、カテゴリを列挙から選択して指定する。</param>
        /// <param name="baseId">リソースID起点、リソースＩＤ以降を指定。指定しない場合は、Guid.Empty。</param>
        /// <param name="periodFlag">取得する期間を指定。(ascend)baseIdからの未来のイベントを取得。(descend)baseIdからの過去のイベントを取得。</param>
        /// <param name="maxCount">取得する件数の最大数を指定。(0)全て取得、(1~)指定された数取得</param>
        /// <param name="level">ログレベルを指定。</param>
        internal EnumerateLogHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level) {
            this.identifier = identifier;
            this.name = name;
            this.type = type;
            this.baseId = baseId;
            this.periodFlag = periodFlag;
            this.maxCount = maxCount;
            this.eventLevel = level;
        }

        protected override IEnumerable<Model.ManagementLogHistory> InvokeImpl() {
            List<Model.ManagementLogHistory> ret_val = new List<Model.ManagementLogHistory>();

            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                // periodFlag true gives Ascending and false gives Descending.
                SortOrder sOrder = periodFlag ? SortOrder.Ascending : SortOrder.Descending;
                Dao.ManagementLogHistory dao = session.GetDao<Dao.ManagementLogHistory>();

                if (identifier != Guid.Empty) {
                    // The DAO result is copied into a new list while the session is still open;
                    // the name branch below does the same.
                    ret_val = new List<Model.ManagementLogHistory>(dao.Enumerate(identifier, type, baseId, eventLevel, sOrder, maxCount));
                } else if (!string.IsNullOrEmpty(name)) {
                    ret_val = new List<Model.ManagementLogHistory>(dao.Enumerate(name, type, baseId, eventLevel, sOrder, maxCount));
                }
            }

            return ret_val;
        }
    }
}
