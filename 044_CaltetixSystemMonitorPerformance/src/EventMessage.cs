/*
 * Carries the details of one monitoring event as EventArgs, and maps its numeric type and category
 * codes to display strings and Windows event log entry types. The full constructor stamps the
 * local machine name and marks the event as notified. Set merges a newer event into an existing
 * one: Id, Date and EventSourceServer stay as they were, and the old Description and Source
 * survive when the new ones are empty.
 */
using System;
using System.Diagnostics;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// イベント内容を管理するクラス
    /// </summary>
    [Serializable]
    public class EventMessage : System.EventArgs
    {
        /// <summary>イベント番号</summary>
        public Int32 Id;
        /// <summary>
        /// Comes from the constructor's flag argument.
        /// </summary>
        public Boolean IsNotifyConsole;
        public Int16 Type;                   //イベントログの種類
        public String Description;           //エラーメッセージ（任意）
        public String Source;                //ソース（任意）
        public DateTime Date;                //発生日時（任意）
        public RmEventDisplayLevel Level;    //画面表示レベル
        public RmEventCategory Category;     //分類
        public String EventSourceServer;     //エラーの発生しているサーバー名（RM EventC -> DB）
        /// <summary>
        /// The full constructor sets this to true and Set copies it over; the parameterless
        /// constructor leaves it false.
        /// </summary>
        public Boolean IsNotify;             //通知済：true 未通知：false

        /// <summary>
        /// Leaves every field at its default: no machine name, a default Date and IsNotify false.
        /// </summary>
        public EventMessage() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">イベント番号</param>
        /// <param name="flag">コンソールへの通知要否</param>
        /// <param name="type">イベントの種類</param>
        /// <param name="source">ソース（変数部に含まれる情報が一致する場合のみ指定）</param>
        /// <param name="description">エラーメッセージ（エラー内容と変数部を記述）</param>
        public EventMessage(Int32 id, Boolean flag, Int16 type, String source,
            String description, RmEventDisplayLevel level, RmEventCategory category)
        {
            Id = id;
            IsNotifyConsole = flag;
            Type = type;
            Source = source;
            Description = description;
            Level = level;
            Category = category;
            // Records the machine that built the event. Date is not set here, so it stays at
            // default(DateTime) unless a caller assigns it.
            EventSourceServer = System.Environment.MachineName;
            IsNotify = true;
        }

        /// <summary>
        /// 種類の文字列を取得します。
        /// </summary>
        /// <param name="type">種類の数値</param>
        /// <returns>種類の文字列</returns>
        public static String GetTypeString(Int16 type)
        {
            // Any value that matches no RmEventType case gets the Error string, the same text as a
            // real Error.
            switch (type)
            {
                case (Int16)RmEventType.Error:
                    return RmSvif.Error;
                case (Int16)RmEventType.SeriousError:
                    return RmSvif.SeriousError;
                case (Int16)RmEventType.Warning:
                    return RmSvif.Warning;
                case (Int16)RmEventType.Information:
                    return RmSvif.Information;
                case (Int16)RmEventType.Alarm:
                    return RmSvif.Alarm;
                default:
                    return RmSvif.Error;
            }
        }

        /// <summary>
        /// カテゴリの文字列を取得します。
        /// </summary>
        /// <param name="category">カテゴリの数値</param>
        /// <returns>カテゴリの文字列</returns>
        public static String GetCategoryString(Int16 category)
        {
            // The Int16 is cast to the enum, so a number with no case below falls to the default
            // and shows as Other.
            switch ((RmEventCategory)category)
            {
                case RmEventCategory.Service: return RmSvif.EventCategoryService;
                case RmEventCategory.Console: return RmSvif.EventCategoryConsole;
                case RmEventCategory.DataGathering: return RmSvif.EventCategoryDataGathering;
                case RmEventCategory.SystemProvisioning: return RmSvif.EventCategorySystemProvisioning;
                case RmEventCategory.ThresholdMonitoring: return RmSvif.EventCategoryThresholdMonitoring;
                case RmEventCategory.PerformanceInfo: return RmSvif.EventCategoryPerformanceInfo;
                case RmEventCategory.Resource: return RmSvif.EventCategoryResource;
                case RmEventCategory.Setting: return RmSvif.EventCategorySetting;
                case RmEventCategory.Other: return RmSvif.EventCategoryOther;
                default: return RmSvif.EventCategoryOther;
            }
        }

        /// <summary>
        /// イベントログの種類に変換します。
        /// </summary>
        public static EventLogEntryType GetEventLogType(Int16 type, Int32 id)
        {
            // Error and SeriousError both become Error entries. Only Alarm depends on the event
            // id.
            switch (type)
            {
                case (Int16)RmEventType.Error :
                    return EventLogEntryType.Error;
                case (Int16)RmEventType.SeriousError:
                    return EventLogEntryType.Error;
                case (Int16)RmEventType.Warning:
                    return EventLogEntryType.Warning;
                case (Int16)RmEventType.Information:
                    return EventLogEntryType.Information;
                case (Int16)RmEventType.Alarm:
                    // Alarm events log as Warning only for the listed ids and as Error for all
                    // others. For example, Alarm with id 80 gives Warning, and Alarm with id 82
                    // gives Error.
                    switch (id)
                    {
                        case 34:    // RM_EV_SR_JISSOKUCAST_OVER
                        case 35:    // RM_EV_SR_JISSOKUCAST_RECOVER
                        case 80:    // RM_EV_CIR_TCP_WARN
                        case 81:    // RM_EV_CIR_TCP_RECOV
                        case 95:    // RM_EV_PM_TCP_WARN
                        case 96:    // RM_EV_PM_TCP_RECOVER
                        case 103:   // RM_EV_PM_FC_ABNORMAL
                        case 104:   // RM_EV_PM_FC_RESTORE
                            return EventLogEntryType.Warning;
                        default:
                            return EventLogEntryType.Error;
                    }
                default :
                    return EventLogEntryType.Error;
            }
        }

        /// <summary>
        /// Id, Date and EventSourceServer keep their current values. Description and Source are
        /// replaced only when newEvt has non-empty text, so a null or empty value keeps the old
        /// one. newEvt must not be null.
        /// </summary>
        public void Set(EventMessage newEvt)
        {
            IsNotifyConsole = newEvt.IsNotifyConsole;
            Type = newEvt.Type;
            if (!String.IsNullOrEmpty(newEvt.Description))
            {
                Description = newEvt.Description;
            }
            if (!String.IsNullOrEmpty(newEvt.Source))
            {
                Source = newEvt.Source;
            }
            Level = newEvt.Level;
            Category = newEvt.Category;
            IsNotify = newEvt.IsNotify;
        }
    }
}
