/*
 * Lists management log history entries of one level for a set of job numbers. The constructor
 * stores the array of index pairs in ParameterList. InvokeImpl runs one DAO query per pair inside
 * a single transaction and concatenates the results in array order. A repeated pair therefore
 * returns its entries twice, and an empty array returns an empty list.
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
    /// ： イベント履歴テーブルに格納されたイベント情報を取得するクラス(ジョブ番号指定)。
    /// </summary>
    internal class EnumerateLogHistoryByJobNumber : OperationContract<IEnumerable<Model.ManagementLogHistory>> {
        private const string JobNumberListParamKey = "jobNumberList";
        /// <summary>
        /// Log level applied to every per-pair query.
        /// </summary>
        EventHistoryLevel level;

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        /// <summary>
        /// イベントログ表からジョブ番号を指定して、イベント情報及び操作ログ情報を取得するクラス。
        /// </summary>
        /// <param name="level">ログレベルを指定。</param>
        /// <param name="jobNumberList">ジョブ番号のリストを指定。</param>
        internal EnumerateLogHistoryByJobNumber(EventHistoryLevel level, KeyValuePair<int, int>[] jobNumberList) {
            this.level = level;
            ParameterList.Add(JobNumberListParamKey, jobNumberList);
        }

        protected override IEnumerable<Model.ManagementLogHistory> InvokeImpl() {
            List<Model.ManagementLogHistory> ret_valList = new List<Model.ManagementLogHistory>();
            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.ManagementLogHistory dao = session.GetDao<Dao.ManagementLogHistory>();
                /* jobNumberListのキー・・・ジョブインデックス */
                /* jobNumberListの値・・・ジョブサブインデックス */
                foreach (KeyValuePair<int, int> pair in ParameterList[JobNumberListParamKey] as KeyValuePair<int, int>[]) {
                    ret_valList.AddRange(dao.EnumerateByJobIndexNumber(level, pair.Key, pair.Value));
                }
            }

            Logger.DebugLogging(DLevel.Verbose, "Count : " + ret_valList.Count);
            return ret_valList;
        }
    }
}
