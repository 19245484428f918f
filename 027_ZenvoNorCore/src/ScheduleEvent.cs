using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.Core
{
    /// <summary>
    /// スケジュールされた処理を実行時するスケジューラ用のイベント情報クラス
    /// </summary>
    /// <remarks>
    /// <para>
    /// この情報クラスは、ジョブマネージャが管理するスケジューラのために内部的に使用されるイベント情報クラスです。
    /// </para>
    /// </remarks>
    public class ScheduleEvent : EventBase
    {
        private string description;
        private string targetInformation;

        /// <summary>
        /// イベント番号
        /// </summary>
        /// <remarks>
        /// <para>
        /// この情報クラスで記録されたイベント情報のイベント番号を取得します。
        /// </para>
        /// </remarks>
        public string EventNumber
        {
            get { return eventNumber; }
        }

        /// <summary>
        /// The event number is assigned once when the instance is created, before the constructor
        /// body runs, and stays the same for both the created and finished history records.
        /// </summary>
        private string eventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.Job);

        /// <summary>
        /// ジョブスケジューラのイベント情報を初期化します。
        /// </summary>
        /// <param name="description">説明</param>
        /// <param name="targetInformation">処理対象情報</param>
        /// <remarks>
        /// <para>
        /// 情報クラスのインスタンスを生成し、パラメータで初期化を行います。
        /// </para>
        /// </remarks>
        public ScheduleEvent(string description, string targetInformation)
        {
            this.description = description;
            this.targetInformation = targetInformation;
            // Every schedule event reports the job scheduler singleton as its sender.
            this.Sender = JobScheduler.Instance;
        }

        /// <summary>
        /// 説明
        /// </summary>
        /// <remarks>
        /// <para>
        /// この情報クラスで記録された説明を取得します。
        /// </para>
        /// </remarks>
        public string Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// 処理対象情報
        /// </summary>
        /// <remarks>
        /// <para>
        /// この情報クラスで記録された処理対象情報を取得します。
        /// </para>
        /// </remarks>
        public string TargetInformation
        {
            get { return this.targetInformation; }
        }

        private EventHistory eventHistory = null;

        /// <summary>
        /// 履歴情報
        /// </summary>
        /// <remarks>
        /// <para>
        /// この情報クラスで記録された履歴情報を取得します。
        /// </para>
        /// </remarks>
        public EventHistory EventHistory
        {
            get { return this.eventHistory; }
        }

        /// <summary>
        /// 履歴情報を作成します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// この情報クラスに記録された値から履歴情報を作成します。
        /// 作成した履歴情報は、プロパティから取得できます。
        /// </para>
        /// <para>
        /// 履歴情報は、イベント履歴記録（ログ種別：情報ログ/レベル：情報）
        /// として記録エンドポイントへ記録されます。
        /// 
        /// <list type="table">
        ///   <listheader>
        ///     <item>
        ///       <term>ログ種別</term>
        ///       <description>情報ログ</description>
        ///     </item>
        ///     <item>
        ///       <term>レベル</term>
        ///       <description>情報レベル</description>
        ///     </item>
        ///     <item>
        ///       <term>番号</term>
        ///       <description>インスタンス生成時に割り当てたイベント番号です。</description>
        ///     </item>
        ///     <item>
        ///       <term>Uuid</term>
        ///       <description>Guid.Empty</description>
        ///     </item>
        ///     <item>
        ///       <term>Identifier</term>
        ///       <description>Guid.Empty</description>
        ///     </item>
        ///     <item>
        ///       <term>TargetId</term>
        ///       <description>Guid.Empty</description>
        ///     </item>
        ///     <item>
        ///       <term>TargetInformation</term>
        ///       <description>処理対象情報</description>
        ///     </item>
        ///     <item>
        ///       <term>ProviderId</term>
        ///       <description>JobScheduler</description>
        ///     </item>
        ///     <item>
        ///       <term>Message</term>
        ///       <description>説明</description>
        ///     </item>
        ///     <item>
        ///       <term>AcceptDate（履歴記録時刻）</term>
        ///       <description>履歴情報を作成した日時（UTC）</description>
        ///     </item>
        ///     <item>
        ///       <term>OccurredDate（履歴発生時刻）</term>
        ///       <description>AcceptDateと同日時が登録されます。</description>
        ///     </item>
        ///   </listheader>
        /// </list>
        /// </para>
        /// </remarks>
        public void CreateEventHistory()
        {
            // Each call builds a new history record and replaces any earlier one, so
            // FinishEventHistory updates only the latest record.
            this.eventHistory = new EventHistory();
            this.eventHistory.EventNumber = this.eventNumber;
            this.eventHistory.Identifier = System.Guid.Empty;
            this.eventHistory.Message = this.description;
            this.eventHistory.ProviderId = "JobScheduler";
            this.eventHistory.TargetId = System.Guid.Empty;
            this.eventHistory.Uuid = System.Guid.Empty;
            // OccurredDate is copied from AcceptDate rather than read from the clock again, so
            // both timestamps are identical.
            this.eventHistory.AcceptDate = System.DateTime.UtcNow;
            this.eventHistory.TargetInformation = this.targetInformation;
            this.eventHistory.OccurredDate = this.eventHistory.AcceptDate;
            // The record is written immediately; creating the object alone records nothing.
            ManagementLog.Create(
                this.eventHistory
                , this
                , EventHistoryLevel.InfomationOnly);
        }

        /// <summary>
        /// 履歴情報の終了を更新します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public void FinishEventHistory(string message)
        {
            // Does nothing when CreateEventHistory was never called or no event number was
            // assigned.
            if (this.eventHistory == null || string.IsNullOrEmpty(this.eventHistory.EventNumber))
            {
                return; // スキップ
            }

            ManagementLog.UpdateEventHistoryFin(this.eventHistory.EventNumber, EventHistoryLevel.InfomationOnly, message);
        }
    }
}
