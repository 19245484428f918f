/*
 * Parses an event number, made of a two-letter type prefix followed by digits, into an
 * EventHistoryNumberType and an integer index. The by-event-number operations call it from their
 * ValidateParameter.
 */
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector {
    class EventUtility {

        /// <summary>
        /// The prefix lookup uses the dictionary's default case-sensitive comparison, so lowercase
        /// prefixes are rejected.
        /// </summary>
        private static Dictionary<string, EventHistoryNumberType> EventTypeMap = new Dictionary<string, EventHistoryNumberType>() {
                {"RE", EventHistoryNumberType.ResourceEvent},
                {"SY", EventHistoryNumberType.SystemServiceEvent},
                {"UC", EventHistoryNumberType.UniversalConnectorEvent}
            };

        /// <summary>
        /// イベント番号をイベントタイプとイベントインデックスに変換する。
        /// </summary>
        /// <param name="eventNumber">イベント番号。先頭2文字はイベントタイプ、後ろの数値部分はイベントインデックス。</param>
        /// <param name="eventType">イベントタイプ</param>
        /// <param name="eventIndex">イベントインデックス</param>
        /// <returns>変換できた場合は true</returns>
        public static bool ConvertEventNumber(string eventNumber, out EventHistoryNumberType eventType, out int eventIndex) {
            eventType = EventHistoryNumberType.None;
            // eventType stays None on every failure path. eventIndex ends as -1, or as 0 when
            // int.TryParse has already run and failed.
            eventIndex = -1;

            // At least seven characters are required. For example, in RE00012 the first two
            // characters select ResourceEvent and the remaining "00012" parses to index 12.
            if (string.IsNullOrEmpty(eventNumber) || eventNumber.Length < 7) {
                Logger.DebugLogging(DLevel.Verbose, "Invalid format : " + eventNumber);
                return false;
            }

            if (!EventTypeMap.ContainsKey(eventNumber.Remove(2))) {
                Logger.DebugLogging(DLevel.Verbose, "Unknown event type : " + eventNumber);
                return false;
            }

            if (!int.TryParse(eventNumber.Remove(0, 2), out eventIndex)) {
                Logger.DebugLogging(DLevel.Verbose, "No integer value contained : " + eventNumber);
                return false;
            }

            eventType = EventTypeMap[eventNumber.Remove(2)];

            return true;
        }
    }
}
