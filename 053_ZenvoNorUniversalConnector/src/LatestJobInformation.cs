/*
 * Carries a serializable snapshot of job and event status: counts of running, failed and warning
 * jobs, lists of job details and log entries, and three update timestamps. The constructor starts
 * both lists empty and copies the current static UpdateDate values of the log history, event
 * history and event action elements. Each instance therefore holds the values current at its
 * construction, and the counts start at zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CM = ZenvoNor.ConfigurationManagement;
using Model = ZenvoNor.Model;
namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// ジョブ実施中・終了後において、ジョブ実施中・失敗数のカウント数、ジョブ履歴情報、イベント履歴情報を取得するクラス。
    /// </summary>
    [DataContract]
    public class LatestJobInformation {
        /// <summary>
        /// ジョブ実施中の本数
        /// </summary>
        [DataMember]
        public Int32 InProcessJobCount { get; set; }

        /// <summary>
        /// 失敗終了したジョブの本数
        /// </summary>
        [DataMember]
        public Int32 FailedJobCount { get; set; }

        /// <summary>
        /// 警告が発生しているジョブの本数
        /// </summary>
        [DataMember]
        public Int32 WarningJobCount { get; set; }

        /// <summary>
        /// ジョブ情報のリスト
        /// </summary>
        [DataMember]
        public List<JobDetail> JobList { get; set; }

        /// <summary>
        /// イベント情報
        /// </summary>
        [DataMember]
        public List<Model.ManagementLogHistory> LogList { get; set; }

        /// <summary>
        /// 最新イベント情報から取得したCM.DaoBase.UpdateDate
        /// </summary>
        [DataMember]
        public Nullable<DateTime> LogUpdateDate { get; set; }

        /// <summary>
        /// 最新ジョブ情報から取得したCM.DaoBase.UpdateDate
        /// </summary>
        [DataMember]
        public Nullable<DateTime> JobUpdateDate { get; set; }

        /// <summary>
        /// 最新ジョブ情報のアクション情報から取得したCM.DaoBase.UpdateDate
        /// </summary>
        [DataMember]
        public Nullable<DateTime> ActionUpdateDate { get; set; }

        /// <summary>
        /// The timestamps are read once here; nothing in this class refreshes them later.
        /// </summary>
        public LatestJobInformation() {
            this.JobList = new List<JobDetail>();
            this.LogList = new List<Model.ManagementLogHistory>();
            this.LogUpdateDate = CM.Dao.Element<Model.ManagementLogHistory>.UpdateDate;
            this.JobUpdateDate = CM.Dao.Element<Model.EventHistory>.UpdateDate;
            this.ActionUpdateDate = CM.Dao.Element<Model.EventAction>.UpdateDate;
        }
    }
}
