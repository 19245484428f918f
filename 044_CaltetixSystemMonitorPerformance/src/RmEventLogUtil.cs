/*
 * Finds which known event log name already exists, falling back to the default name. It then
 * returns an EventLog bound to the given source, registering that source first when the log does
 * not exist yet.
 */
using System.Diagnostics;

namespace Caltetix.SystemMonitor.Performance
{
    public class RmEventLogUtil
    {
        public const string DEFAULT_EVENTLOG_NAME = "System Monitor - Performance Monitoring Services";
        /// <summary>
        /// Order matters, because the first name that exists wins.
        /// </summary>
        public static readonly string[] EVENTLOG_NAME_LIST = new string[]{
            "System Monitor - Performance Monitoring Services",
            "SystemMonitor 性能監視"};
        /// <summary>
        /// MaximumKilobytes is in kilobytes, so 0x4000 means 16384 KB.
        /// </summary>
        private const int MAX_EVENTLOG_SIZE = 0x4000;

        /// <summary>
        /// レジストリからイベントログ名を取得します。
        /// </summary>
        public static string GetLogName()
        {
            string name = DEFAULT_EVENTLOG_NAME;
            foreach (string elName in EVENTLOG_NAME_LIST)
            {
                // An exception while checking one name is ignored so the next name is still tried.
                try
                {
                    if (EventLog.Exists(elName))
                    {
                        name = elName;
                        break;
                    }
                }
                catch (System.Exception) { }
            }
            return name;
        }

        /// <summary>
        /// イベントログのログ名を取得し、イベントロクオブジェクトを返します。
        /// 存在していない場合は、作成します。
        /// </summary>
        public static EventLog GetEventLog(string source)
        {
            string LOG_NAME = GetLogName();
            // The source is registered only when the log itself is missing, and CreateEventSource
            // creates the log along with it.
            if (!EventLog.Exists(LOG_NAME))
            {
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, LOG_NAME);
                }
            }

            EventLog evtLog = new EventLog(LOG_NAME);
            evtLog.Source = source;
            // The size limit is applied again on every call.
            evtLog.MaximumKilobytes = MAX_EVENTLOG_SIZE;

            return evtLog;
        }
    }
}
