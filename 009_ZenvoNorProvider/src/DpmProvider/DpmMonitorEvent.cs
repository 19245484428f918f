/*
 * Represents an event raised by the DPM server connection monitor. It carries a description and
 * target information (an IP address). The event number is taken from ManagementLog when the object
 * is constructed. CreateEventHistory then builds an EventHistory record from these values, keeps
 * it in the eventHistory field, and hands it to ManagementLog.Create at Error level. The
 * EventHistory accessor stays null until CreateEventHistory has run.
 */
using System;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// DPMサーバ接続監視スレッドからのイベント
    /// </summary>
    public class DpmMonitorEvent : ZenvoNor.Core.EventBase
    {
        #region フィールド

        /// <summary>
        /// イベントNo
        /// </summary>
        string eventNumber = DataAccess.ManagementLog.AssignEventNumber(EventHistoryNumberType.Provider);

        /// <summary>
        /// 説明
        /// </summary>
        string description;

        /// <summary>
        /// 特定対象情報
        /// </summary>
        string targetInformation;

        /// <summary>
        /// 出力されるイベント履歴
        /// </summary>
        Model.EventHistory eventHistory;

        #endregion


        #region アクセサ（イベント受信側で使用する）

        /// <summary>
        /// The number comes from the field initializer, so AssignEventNumber is called once for
        /// each instance, even if no history is ever created.
        /// </summary>
        internal string EventNumber { get { return this.eventNumber; } }

        internal string Description { get { return this.description; } }

        internal string TargetInformation { get { return this.targetInformation; } }

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="description"></param>
        /// <param name="targetInformation">Ipアドレス</param>
        internal DpmMonitorEvent(string description, string targetInformation)
        {
            this.description = description;
            this.targetInformation = targetInformation;
            // イベントを送信した側
            Sender = null;
        }

        /// <summary>
        /// ログに記録するイベント履歴
        /// </summary>
        internal Model.EventHistory EventHistory { get { return this.eventHistory; } }

        /// <summary>
        /// イベントヒストリーを作成する
        /// </summary>
        internal void CreateEventHistory()
        {
            // 新しいイベントを生成
            eventHistory = new ZenvoNor.Model.EventHistory();
            // Reusing the number from construction means that calling this method twice produces
            // two history objects with the same event number.
            eventHistory.EventNumber = eventNumber;             // 事象番号
            // Identifier, TargetId and Uuid are all left as Guid.Empty, so only TargetInformation
            // identifies the target.
            eventHistory.Identifier = Guid.Empty;
            eventHistory.Message = description;                 // エラーメッセージ
            eventHistory.ProviderId = "DPM provider monitor";   // ★「プロバイダ」管理テーブルのIDで上記固定値
            eventHistory.TargetId = Guid.Empty;                 // 対象ID
            eventHistory.Uuid = Guid.Empty;                     // UUID
            // AcceptDate is in UTC, and OccurredDate copies it below, so both timestamps are
            // identical.
            eventHistory.AcceptDate = DateTime.UtcNow;          // 受付日時
            eventHistory.TargetInformation = targetInformation; // 対象情報（Ipアドレス）
            eventHistory.OccurredDate = eventHistory.AcceptDate;// 発生日時
            // The eventHistory field is already assigned before this call, so EventHistory returns
            // the record even if Create throws.
            DataAccess.ManagementLog.Create(eventHistory, this, ZenvoNor.EventHistoryLevel.Error);
        }
    }
}
