/*
 * Holds shared key prefixes for event monitoring and event log recording settings, plus a
 * process-wide switch.
 */
namespace ZenvoNor
{
    public static class GeneralParameterKey
    {
        public const string DisableEventMonitor_Key = "EventMonitor_";
        public const string DisableRecoredEventLog_Key = "EventLogRecord_";

        // trueの場合、DBにイベント監視設定を保存する
        public static bool IsUpdateDisableEventMonitor = false;
    }
}
