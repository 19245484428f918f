/*
 * Polls a rescue service for events and fires the handling that each event's trigger definition
 * calls for. After the environment check and both readiness waits, each pass fetches the events
 * between the listener's last update time and now. Each event is expanded through its trigger
 * handlers, and Happen is called on the enabled results. The last update time moves forward only
 * when a whole pass succeeds, and repeated failures are reported to the management log.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenvoNor.Core.Rescue;
using ZenvoNor.Core.Rescue.Setting;
using ZenvoNor.Core.Rescue.WebApi;
using ZenvoNor.Core.Rescue.Event;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Core {
    class RescueEventCollector : ScheduleThreadBase {
        #region View Model

        /// <summary>
        /// Counts failed passes since the last handled event, and is shared by MonitorRescueEvent's
        /// loop and its catch block.
        /// </summary>
        private int errorCount = 0;

        #endregion

        #region public methods

        public RescueEventCollector() {
            // Sets no log file, because this class logs through RescueEventListener.Logger. The
            // poll interval defaults to one minute.
            logFileName = null;
            intervalKey = "RescueEventCollectorIntervalKey";
            intervalDafaultMinute = 1;
        }

        public void Invoke() {
            try {
                if( !RescueEventListener.Instance.IsValidEnvironment() ) {
                    RescueEventListener.Logger.Trace1( "not prepared environment.", null, "Invoke" );
                    OutputManagementLog( EventHistoryLevel.INFO, "Can not start rescue event collector." );
                    return;
                }

                //起動待機
                RescueEventListener.Instance.Ready.WaitOne();

                // マルチスレッドのキャッシュ汚染対策で停止
                Thread.Sleep( 30 * 1000 );

                //コレクタの起動待機
                Collector.Ready.WaitOne();

                // 各イベント適用情報を読み込んで
                RescueEventListener.Logger.Trace1( "start RescueEventCollector thread.", null, "Invoke" );
                while( true ) {
                    // 動作状況取得
                    MonitorRescueEvent();

                    // 待機
                    Thread.Sleep( GetInterval() * 60 * 1000 );
                }
            } catch( ThreadAbortException ) {
                Thread.ResetAbort();
            } catch(Exception e) {
                RescueEventListener.Logger.Error( e, "Invoke" );
            }

            RescueEventListener.Logger.Trace1( "stop RescueEventCollector thread.", null, "Invoke" );
        }

        #endregion

        #region methods

        internal void MonitorRescueEvent() {

            // Taken once, so the same instant is both the query end and the new last update time,
            // which leaves no gap between passes.
            var now = DateTime.UtcNow;
            try {
                foreach( var evt in GetRescueEvent( RescueEventListener.Instance.LatestUpdate, now ) ) {
                    RescueEventListener.Logger.Trace1( "Recieve : {0}.", new object[] { evt }, "MonitorRescueEvent" );

                    // 実施に必要な下準備を実施
                    foreach ( var e in GetHappenableEvent(evt).ToArray() )
                    {
                        // ToArray runs the whole lazy expansion, including any related-event
                        // requests, before the first Happen. Null entries and disabled definitions
                        // are skipped.
                        if( e != null && e.Definition.Enable )
                        {
                            RescueEventListener.Logger.Trace1( "Happen : {0}.", new object[] { e }, "MonitorRescueEvent" );
                            e.Happen();
                        }
                    }

                    // Reset only after an event is handled, so a successful pass that returns no
                    // events leaves the count unchanged.
                    errorCount = 0;
                }

                // Reached only if every event was handled. On an exception the last update time
                // stays put, and the next pass queries again from the same start.
                RescueEventListener.Instance.UpdateLatestDate( now );
            } catch(Exception e) {
                errorCount++;

                //エラーが5回続いたらマネージメントログに出力する
                if( errorCount > 5 ) {
                    // Because the test is errorCount > 5, the sixth failure since the last reset
                    // is logged, and then counting starts again.
                    OutputManagementLog( EventHistoryLevel.ERROR, "Can not get event ({0} - {1})", RescueEventListener.Instance.LatestUpdate, now );
                    errorCount = 0;
                }

                RescueEventListener.Logger.Error( e, "MonitorRescueEvent" );
            }
        }

        internal IEnumerable<RescueEvent> GetRescueEvent( System.DateTime start, System.DateTime end ) {
            var query = new Dictionary<string, string>() {
                {"start", Rfc3339.ToString( start )},
                {"end", Rfc3339.ToString(end)},
            };

            return GetRescueEvent( query );
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is fetched until it is enumerated. SingleOrDefault
        /// yields no events when no trigger matches the identifier, and throws when more than one
        /// does. With handlers self and related, the output is the event itself followed by every
        /// event returned for its RelatedId.
        /// </summary>
        internal IEnumerable<RescueEvent> GetHappenableEvent( RescueEvent evt ) {

            //イベント発生条件に一致するトリガを検索
            var def = RescueEventListener.Instance.EnumerateEventTrigger().SingleOrDefault( d => d.Identifier == evt.Definition.Identifier );
            if (def != null) {
                //他のイベントを発生させるイベントのハンドリング開始
                foreach( var handler in def.Handler ) {
                    switch ( handler.type ) {
                        case TriggerActionType.self:
                            yield return evt;
                            break;
                        case TriggerActionType.related:
                            var query = new Dictionary<string, string>() {
                                {"id", evt.RelatedId},
                            };

                            foreach (var e in GetRescueEvent(query)) {
                                yield return e;
                            }
                            break;
                        case TriggerActionType.none:
                            break;
                    }
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Uses a new RescueClient per call and retries only on 408 RequestTimeout, pausing one
        /// second between tries. Any other status or exception type propagates at once. Timeouts
        /// with retry at 0 through 3 raise it to 4, and the fifth timeout throws, so at most five
        /// attempts are made.
        /// </summary>
        private IEnumerable<RescueEvent> GetRescueEvent( Dictionary<string, string> query ) {

            //新しく通信用のオブジェクトを作成
            IEnumerable<RescueEvent> collection;
            int retry = 0;
            using(var client = new RescueClient( RescueEventListener.Instance.AccessPoint, RescueEventListener.Instance.Port, RescueEventListener.Instance.Username, RescueEventListener.Instance.Password, RescueEventListener.Instance.Schema )) {

                while( true ) {
                    try {
                        collection = client.Get<RescueEvent[]>( "/api/v1/events", query, RescueEvent.ToRescueEvent );
                        break;
                    } catch(HttpStatusException e) {
                        if( e.Status != HttpStatusCode.RequestTimeout ) {
                            throw;
                        }

                        if( retry > 3 ) {
                            throw;
                        }

                        retry++;
                        Thread.Sleep( 1000 );
                    }
                }

            }

            return collection;
        }

        /// <summary>
        /// Creates the schedule event's history first, then writes the formatted message under its
        /// EventNumber.
        /// </summary>
        private void OutputManagementLog( EventHistoryLevel level, string format, params object[] args ) {

            // 管理ログ
            var evt = new ScheduleEvent( "Collect rescue event", "Scheduler" );
            evt.CreateEventHistory();
            ManagementLog.InformationLog( evt.EventNumber, level, string.Format( format, args ) );
        }

        #endregion
    }
}
