/*
 * Reads management log history records inside the caller's transaction, through a typed table
 * adapter that the constructor takes from the session. Each public query builds a delegate and
 * hands it to the base helpers EnumerateModel, EnumerateType or GetType, which run the delegate.
 * Target queries take one of two routes. The unpaged ones list the operation targets from the
 * OperationTarget DAO and join their logs by event and job number. The paged ones let the adapter
 * filter by baseId, sortOrder and count, then remove duplicate Identifiers and cut the result to
 * count.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using ZenvoNor.ConfigurationManagement.Adapter;
    using Model = ZenvoNor.Model;
    using ManagementLogHistoryTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ManagementLogHistoryTableAdapters;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 管理ログ履歴アクセス用Daoクラス
    /// </summary>
    [UpdateDate(true)]
    public class ManagementLogHistory : Element<Model::ManagementLogHistory>
    {
        /// <summary>
        /// コンストラクタ。トランザクション制御下に入る
        /// </summary>
        /// <param name="session"></param>
        internal ManagementLogHistory(Transaction session)
            : base(session)
        {
            // The adapter must come from the same session so its queries run under this
            // transaction. LogHistoryAdapter casts this stored value back, so it must stay a
            // TBL_ManagementLogHistoryTableAdapter.
            TableAdapter = session.GetAdapter<ManagementLogHistoryTableAdapters.TBL_ManagementLogHistoryTableAdapter>();
        }

        /// <summary>
        /// 管理ログ履歴用のテーブルアダプタ
        /// </summary>
        private ManagementLogHistoryTableAdapters.TBL_ManagementLogHistoryTableAdapter LogHistoryAdapter
        {
            // Casting through object lets the cast compile whatever static type TableAdapter has.
            // If the stored adapter were any other type, the cast would throw InvalidCastException
            // when read.
            get { return (ManagementLogHistoryTableAdapters.TBL_ManagementLogHistoryTableAdapter)(object)TableAdapter; }
        }

        /// <summary>
        /// 履歴情報を取得する
        /// </summary>
        /// <param name="level">イベント種別</param>
        /// <param name="timeSpan">今現在からの時間</param>
        /// <returns>IEnumerable</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(ZenvoNor.EventHistoryLevel level, TimeSpan timeSpan)
        {
            // The clock is read once, outside the delegate. The lambda captures fixed bounds even
            // if EnumerateModel runs it later.
            DateTime nowDateTime = DateTime.UtcNow;

            // The lower bound comes from Utility.DatesBackTo applied to now and timeSpan, so the
            // window ends at the current UTC time.
            DateTime pastDateTime = Utility.DatesBackTo(nowDateTime, timeSpan);

            // Arguments go in max-then-min order, now first and the past bound second, matching
            // the maxDateTime, minDateTime overload below.
            return EnumerateModel(() => { return LogHistoryAdapter.Enumerate((int)level, nowDateTime, pastDateTime); });
        }

        /// <summary>
        /// TBL_ManagementLogHistoryのレコードのカウントを返す
        /// </summary>
        /// <returns>TBL_ManagementLogHistoryのレコード数</returns>
        public int GetCount()
        {
            // The table name is passed as a literal string. It must match the table this adapter
            // reads, or the count will describe a different table.
            return GetType<int>(() => { return Utility.GetRecordCount(Session, "TBL_ManagementLogHistory"); });
        }

        /// <summary>
        /// TBL_ManagementLogHistoryの識別子のリストを返す
        /// </summary>
        /// <returns>TBL_ManagementLogHistoryの識別子のリスト</returns>
        public IEnumerable<Guid> EnumerateIdentifier()
        {
            // Returns only the Guid identifiers of rows, read through Utility by table name rather
            // than through the typed adapter.
            return EnumerateType<Guid>(() => { return Utility.EnumerateIdentifier(Session, "TBL_ManagementLogHistory"); });
        }

        /// <summary>
        /// 履歴情報を取得する
        /// </summary>
        /// <param name="level">イベント種別</param>
        /// <param name="maxDateTime">Enumerateする最大の日時。指定した日時を含む。エントリ日時で絞り込まれる。</param>
        /// <param name="minDateTime">Enumerateする最小の日時。指定した日時を含む。エントリ日時で絞り込まれる。</param>
        /// <param name="type">Enumerateする順序。</param>
        /// <returns>IEnumerable</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(ZenvoNor.EventHistoryLevel level, DateTime maxDateTime, DateTime minDateTime, ZenvoNor.SortOrder type)
        {
            // Both date bounds are inclusive according to the parameter docs. level is sent as its
            // integer value, and type sets the order of the rows.
            return EnumerateModel(() => { return LogHistoryAdapter.Enumerate((int)level, maxDateTime, minDateTime, type); });
        }

        /// <summary>
        /// 履歴情報を取得する
        /// </summary>
        /// <param name="level">イベント種別</param>
        /// <param name="eventType">取込んだRegsitry所属</param>
        /// <param name="eventIndex">EventIndex</param>
        /// <returns>IEnumerable</returns>
        public IEnumerable<Model::ManagementLogHistory> EnumerateByEventIndex(ZenvoNor.EventHistoryLevel level, ZenvoNor.EventHistoryNumberType eventType, int eventIndex)
        {
            // Both enums are converted to int before reaching the adapter, so the adapter query
            // compares against their numeric values.
            return EnumerateModel(() => { return LogHistoryAdapter.EnumerateByEventIndex((int)level, (int)eventType, eventIndex); });
        }

        /// <summary>
        /// 履歴情報を取得する
        /// </summary>
        /// <param name="level">イベント種別</param>
        /// <param name="jobIndexNumber">JobIndexNumber</param>
        /// <param name="jobSubIndexNumber">JobSubIndexNumber</param>
        /// <returns>IEnumerable</returns>
        public IEnumerable<Model::ManagementLogHistory> EnumerateByJobIndexNumber(ZenvoNor.EventHistoryLevel level, int jobIndexNumber, int jobSubIndexNumber)
        {
            // Filters by the job index pair together with the level. The pair is passed unchanged,
            // with no range check here.
            return EnumerateModel(() => { return LogHistoryAdapter.EnumerateByJobIndexNumber((int)level, jobIndexNumber, jobSubIndexNumber); });
        }
        /// <summary>
        /// 対象ターゲットの履歴情報を取得する
        /// </summary>
        /// <param name="targetId">対象ターゲットのID</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>履歴情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(Guid targetId, ZenvoNor.ElementType type)
        {
            // The join and duplicate removal happen in the private helper. The lambda only defers
            // that work to EnumerateModel.
            return EnumerateModel(() => { return EnumerateByEventAndJobNumber(targetId, type); });
        }

        /// <summary>
        /// 対象ターゲットのイベント情報を返します。
        /// </summary>
        /// <param name="targetId">対象ターゲットのID</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>イベント情報</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumber(Guid targetId, ZenvoNor.ElementType type)
        {
            // The OperationTarget DAO comes from the same session, so the target lookup and the
            // log queries share one transaction.
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            // Every operation target matching the id and type gives one event and job number pair.
            // If no target matches, no log query runs and an empty list is returned.
            foreach (Model::OperationTarget item in target.Enumerate(targetId, type))
            {
                // One adapter query runs per target. With three targets this runs three times, and
                // the results are merged in the order the targets were returned.
                foreach (Model::ManagementLogHistory log in LogHistoryAdapter.EnumerateByEventAndJobNumber(item.EventNumber, item.JobNumber))
                {
                    // Different targets can share an event and job number and so return the same
                    // rows. For example, if two targets yield the same log, only its first copy is
                    // kept.
                    if (!IsContain(log, Logs))
                    {
                        Logs.Add(log);
                    }
                }
            }

            // The list is fully built before it is returned, so nothing is read lazily after this
            // method ends.
            return Logs;
        }

        /// <summary>
        /// 対象ターゲットの履歴情報を取得する
        /// </summary>
        /// <param name="targetName">対象ターゲットの名前</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>履歴情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(string targetName, ZenvoNor.ElementType type)
        {
            return EnumerateModel(() =>
            {
                // The null check runs inside the delegate rather than before EnumerateModel is
                // called. A null name therefore surfaces wherever the delegate runs.
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type); });
        }

        /// <summary>
        /// 対象ターゲットのイベント情報を返します。
        /// </summary>
        /// <param name="targetName">対象ターゲットの名前</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>イベント情報</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumberAndName(string targetName, ZenvoNor.ElementType type)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            // Same join as the id-based helper, but targets are matched by name and type.
            foreach (Model::OperationTarget item in target.Enumerate(targetName, type))
            {
                foreach (Model::ManagementLogHistory log in LogHistoryAdapter.EnumerateByEventAndJobNumber(item.EventNumber, item.JobNumber))
                {
                    if (!IsContain(log, Logs))
                    {
                        Logs.Add(log);
                    }
                }
            }

            // The order is that of the first occurrence of each Identifier across the targets, not
            // a sort by date.
            return Logs;
        }

        /// <summary>
        /// 二重取得チェック
        /// </summary>
        /// <param name="log">ログ情報</param>
        /// <param name="list">ログ情報のリスト</param>
        /// <returns>判定結果（同一なら、True）</returns>
        private bool IsContain(Model::ManagementLogHistory log, List<Model::ManagementLogHistory> list)
        {
            // A linear scan is done for every candidate. Removing duplicates from n logs therefore
            // costs up to n squared comparisons.
            foreach (Model::ManagementLogHistory item in list)
            {
                // Only Identifier is compared. Two records with equal ids count as the same even
                // if other fields differ.
                if (log.Identifier == item.Identifier)
                {
                    return true;
                }
            }
            // An empty list always gives false, so the first log is always added.
            return false;
        }

        #region ログ履歴ウィント
        /// <summary>
        /// 指定したTargetのイベント情報を取得し、更に2ページ目以降であれば、次のページ前までの情報をフィルタリングする
        /// </summary>
        /// <param name="targetId">ターゲットアイディ</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>イベント情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(Guid targetId, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            // baseId, sortOrder and count go to the adapter for paging. The helper also cuts its
            // result to count.
            return EnumerateModel(() => { return EnumerateByEventAndJobNumber(targetId, type, baseId, sortOrder, count); });
        }

        /// <summary>
        /// ターゲットID指定でのログデータ取得
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="baseId"></param>
        /// <param name="sortOrder"></param>
        /// <param name="count"></param>
        /// <returns>ターゲットIDで指定したログデータ</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumber(Guid targetId, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            #region TBL_EventNumber - TBL_JobNumber 判定

            // The adapter applies the target filter and the paging itself, using baseId, sortOrder
            // and count. This loop only removes duplicate Identifiers.
            foreach (Model::ManagementLogHistory logHistory in
            LogHistoryAdapter.EnumerateTargetIdByEventAndJobNumber(targetId,
            (int)type,
            baseId,
            sortOrder,
            count))
            {
                if (!IsContain(logHistory, Logs))
                {
                    Logs.Add(logHistory);
                }
            }

            #endregion

            // A count of zero returns an empty list even when logs were found.
            if (Logs.Count == 0 || count == 0)
            {
                return new List<Model::ManagementLogHistory>();
            }

            // For example, with count 10 and 25 logs after removing duplicates, the first 10 are
            // returned. With 4 logs, all 4 are returned.
            if (Logs.Count >= count)
            {
                return Logs.GetRange(0, count);
            }
            // GetRange copies the whole list, so the caller gets a new list. A negative count is
            // not handled here: it passes the check above and reaches GetRange with a negative
            // length, which throws ArgumentOutOfRangeException.
            return Logs.GetRange(0, Logs.Count);
        }

        /// <summary>
        /// 指定したTargetのイベント情報を取得し、更に2ページ目以降であれば、次のページ前までの情報をフィルタリングする
        /// </summary>
        /// <param name="targetName"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <returns>イベント情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(string targetName, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            return EnumerateModel(() =>
            {
                // Only the name overloads check for null. The id overloads take a Guid, which
                // cannot be null.
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type, baseId, sortOrder, count); });
        }

        /// <summary>
        /// ターゲット名指定でのログデータ取得
        /// </summary>
        /// <param name="targetName"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="baseId"></param>
        /// <param name="sortOrder"></param>
        /// <param name="count"></param>
        /// <returns>ターゲット名で指定したログデータ</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumberAndName(string targetName, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            #region TBL_EventNumber - TBL_JobNumber 判定

            // The target name is passed to the adapter as given. Matching by name is left to the
            // adapter query.
            foreach (Model::ManagementLogHistory log in
           LogHistoryAdapter.EnumerateTargetNameByEventAndJobNumber(targetName,
           (int)type,
           baseId,
           sortOrder,
           count))
            {
                if (!IsContain(log, Logs))
                {
                    Logs.Add(log);
                }
            }

            #endregion

            // The empty result is a new list, never null, so callers can enumerate it without a
            // check.
            if (Logs.Count == 0 || count == 0)
            {
                return new List<Model::ManagementLogHistory>();
            }

            // Duplicates removed here can leave fewer rows than count, even if the adapter
            // returned count rows.
            if (Logs.Count >= count)
            {
                return Logs.GetRange(0, count);
            }

            return Logs.GetRange(0, Logs.Count);
        }

        #region イベントログレベル指定
        /// <summary>
        /// 指定したTargetのイベント情報を取得し、更に2ページ目以降であれば、次のページ前までの情報をフィルタリングする
        /// </summary>
        /// <param name="targetId">ターゲットアイディ</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="level">イベントログレベル</param>
        /// <returns>イベント情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(Guid targetId, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.EventHistoryLevel level, ZenvoNor.SortOrder sortOrder, int count)
        {
            // Like the paged id overload, with level added as an extra filter passed to the
            // adapter.
            return EnumerateModel(() => { return EnumerateByEventAndJobNumber(targetId, type, baseId, level, sortOrder, count); });
        }

        /// <summary>
        /// ターゲットID指定でのログデータ取得
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="level">イベントログレベル</param>
        /// <param name="baseId"></param>
        /// <param name="sortOrder"></param>
        /// <param name="count"></param>
        /// <returns>ターゲットIDで指定したログデータ</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumber(Guid targetId, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.EventHistoryLevel level, ZenvoNor.SortOrder sortOrder, int count)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            #region TBL_EventNumber - TBL_JobNumber 判定

            // level is converted to int here, the same way as in the non-target queries above.
            IEnumerable<Model::ManagementLogHistory> logs = LogHistoryAdapter.EnumerateTargetIdByEventAndJobNumber(targetId, (int)type, baseId, (int)level, sortOrder, count);
            foreach (Model::ManagementLogHistory logHistory in logs)
            {
                if (!IsContain(logHistory, Logs))
                {
                    Logs.Add(logHistory);
                }
            }
            
            #endregion
            
            // Even with the level filter, a count of zero still short-circuits to an empty list.
            if (Logs.Count == 0 || count == 0)
            {
                return new List<Model::ManagementLogHistory>();
            }

            //結果を件数でフィルタリング
            if (Logs.Count >= count)
            {
                // Trimming keeps the adapter's order, so sortOrder decides which rows survive the
                // cut.
                return Logs.GetRange(0, count);
            }

            return Logs.GetRange(0, Logs.Count);
        }

        /// <summary>
        /// 指定したTargetのイベント情報を取得し、更に2ページ目以降であれば、次のページ前までの情報をフィルタリングする
        /// </summary>
        /// <param name="targetName"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="level">イベントログレベル</param>
        /// <returns>イベント情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(string targetName, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.EventHistoryLevel level, ZenvoNor.SortOrder sortOrder, int count)
        {
            return EnumerateModel(() =>
            {
                // targetName is checked before the helper runs, so the adapter never receives a
                // null name.
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type, baseId, level, sortOrder, count);
            });
        }

        /// <summary>
        /// ターゲット名指定でのログデータ取得
        /// </summary>
        /// <param name="targetName"></param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="level">イベントログレベル</param>
        /// <param name="baseId"></param>
        /// <param name="sortOrder"></param>
        /// <param name="count"></param>
        /// <returns>ターゲット名で指定したログデータ</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumberAndName(string targetName, ZenvoNor.ElementType type, Guid baseId, ZenvoNor.EventHistoryLevel level, ZenvoNor.SortOrder sortOrder, int count)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            #region TBL_EventNumber - TBL_JobNumber 判定

           // The name, type, baseId and level filters are all applied by the adapter. Here
           // duplicates are removed and the result is trimmed.
           foreach (Model::ManagementLogHistory log in
           LogHistoryAdapter.EnumerateTargetNameByEventAndJobNumber(targetName,
           (int)type,
           baseId,
           (int)level,
           sortOrder,
           count))
            {
                if (!IsContain(log, Logs))
                {
                    Logs.Add(log);
                }
            }

            #endregion

            // With count 5 and 8 unique logs this returns the first 5. With 0 unique logs it
            // returns an empty list.
            if (Logs.Count == 0 || count == 0)
            {
                return new List<Model::ManagementLogHistory>();
            }

            //結果を件数でフィルタリング
            if (Logs.Count >= count)
            {
                return Logs.GetRange(0, count);
            }
            return Logs.GetRange(0, Logs.Count);
        }
        #endregion
        #region 複数ターゲット指定
        /// <summary>
        /// 指定したTargetのイベント情報を取得し、更に2ページ目以降であれば、次のページ前までの情報をフィルタリングする
        /// </summary>
        /// <param name="level">イベントログレベル</param>
        /// <param name="targetInformationList">ターゲット情報のリスト</param>
        /// <returns>イベント情報</returns>
        public IEnumerable<Model::ManagementLogHistory> Enumerate(ZenvoNor.EventHistoryLevel level, Guid baseId, List<string> targetInformationList, ZenvoNor.SortOrder sortOrder, int count)
        {
            // Unlike the single-name overloads, the target list is not checked for null before the
            // helper runs.
            return EnumerateModel(() => { return EnumerateByEventAndJobNumberAndName(level, baseId, targetInformationList, sortOrder, count); });
        }

        /// <summary>
        /// ターゲット情報のリスト指定でのログデータ取得
        /// </summary>
        /// <param name="level">イベントログレベル</param>
        /// <param name="baseId"></param>
        /// <param name="targetInformationList">ターゲット情報のリスト</param>
        /// <param name="sortOrder"></param>
        /// <param name="count"></param>
        /// <returns>ターゲット情報で指定したログデータ</returns>
        private IEnumerable<Model::ManagementLogHistory> EnumerateByEventAndJobNumberAndName(
            ZenvoNor.EventHistoryLevel level, Guid baseId, List<string> targetInformationList, ZenvoNor.SortOrder sortOrder, int count)
        {
            OperationTarget target = Session.GetDao<OperationTarget>();
            List<Model::ManagementLogHistory> Logs = new List<Model::ManagementLogHistory>();

            #region TBL_EventNumber - TBL_JobNumber 判定

            // The whole list of target strings goes to the adapter in one call, instead of one
            // query per target.
            IEnumerable<Model::ManagementLogHistory> logs = LogHistoryAdapter.EnumerateTargetListByEventAndJobNumber((int)level, baseId, targetInformationList, sortOrder, count);
            foreach (Model::ManagementLogHistory log in logs)
            {
                if (!IsContain(log, Logs))
                {
                    Logs.Add(log);
                }
            }

            #endregion
       
            // An empty or fully duplicated adapter result leads to this empty list.
            if (Logs.Count == 0 || count == 0)
            {
                return new List<Model::ManagementLogHistory>();
            }

            //結果を件数でフィルタリング
            if (Logs.Count >= count)
            {
                // When targets overlap, duplicate removal can cut the page to fewer than count
                // rows.
                return Logs.GetRange(0, count);
            }

            return Logs.GetRange(0, Logs.Count);
        }
        #endregion
        #endregion
        /// <summary>
        /// 指定日数前日以前のイベント件数を返します。
        /// </summary>
        /// <param name="days">指定日数</param>
        /// <returns>イベント件数</returns>
        public int GetPastCount(int days)
        {
            // days and the EntryDate column name go to Utility together with the table name. The
            // count is taken over EntryDate and read through GetType.
            return GetType<int>(() => { return Utility.GetPastCount(Session, days, "TBL_ManagementLogHistory", "EntryDate"); });
        }

    }
}
