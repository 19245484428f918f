namespace WebConsole.Web.Util
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using Resources;
    using System;
    using System.Linq;
    using WebConsole.Serialize;

    /// <summary>
    /// Utility Class for Job Diagnostics
    /// </summary>
    public static class JobLogUtility
    {
        /// <summary>
        /// The levels a level list offers, each once: this version's Fatal to Trace (the enum's other members are other
        /// versions' names and notices kept out of the history).
        /// </summary>
        public static Array GetLogLevels()
        {
            return Enum.GetValues(typeof(EventHistoryLevel)).Cast<EventHistoryLevel>().Where(e => e >= EventHistoryLevel.Fatal && e <= EventHistoryLevel.Trace).Distinct().ToArray();
        }

        /// <summary>
        /// Returns the Globalized Log Level
        /// </summary>
        /// <param name="level">The level</param>
        /// <returns>The Globalized Log Level</returns>
        public static string GetGlobalizedLogLevel(EventHistoryLevel level)
        {
            // The levels are checked in a fixed order from most to least severe; each known level
            // maps to its localized resource text.
            if (level == EventHistoryLevel.Fatal)
            {
                return Messages.Text_LogLevel_Fatal;
            }
            else if (level == EventHistoryLevel.Error)
            {
                return Messages.Text_LogLevel_Error;
            }
            else if (level == EventHistoryLevel.Warning)
            {
                return Messages.Text_LogLevel_Warning;
            }
            else if (level == EventHistoryLevel.Normal)
            {
                return Messages.Text_LogLevel_Normal;
            }
            else if (level == EventHistoryLevel.Detail)
            {
                return Messages.Text_LogLevel_Detail;
            }
            else if (level == EventHistoryLevel.Trace)
            {
                return Messages.Text_LogLevel_Trace;
            }
            // A value outside the known levels, such as a numeric cast, falls back to its enum
            // name, or to null when it has no named member.
            return Enum.GetName(typeof(EventHistoryLevel), level);
        }

        /// <summary>
        /// Returns the Globalized Log Level
        /// </summary>
        /// <param name="log">ManagementLogHistory</param>
        /// <returns>The Globalized Log Level</returns>
        public static string GetGlobalizedLogLevel(ManagementLogHistory log)
        {
            // A null level yields an empty string instead of an exception.
            if (log.LogLevel != null)
            {
                try
                {
                    // Parsing ignores case, so "error" and "Error" both map to
                    // EventHistoryLevel.Error.
                    EventHistoryLevel level = (EventHistoryLevel)Enum.Parse(typeof(EventHistoryLevel), log.LogLevel, true);
                    return GetGlobalizedLogLevel(level);
                }
                catch
                {
                    // Text that is not a level name is shown as it stands; every parse failure is
                    // swallowed by the bare catch.
                    return log.LogLevel;
                }
            }
            return "";
        }

        /// <summary>
        /// Creates the Hours ComboBox
        /// </summary>
        /// <param name="id">The identifier</param>
        /// <param name="select">The detail target hour</param>
        /// <returns>created Hours ComboBox</returns>
        public static TALTANORMenu CreateHoursComboBox(string id, int select)
        {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = id;
            menu.name = id;

            // Hours run 0 to 23; a select value outside that range leaves no item selected.
            for (int i = 0; i < 24; i++)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                if (i < 10)
                {
                    // Single digits get a leading zero, so hour 7 shows as "07:" while its action
                    // value stays "7".
                    item.name = "0" + i.ToString() + ":";
                }
                else
                {
                    item.name = i.ToString() + ":";
                }

                item.action = i.ToString();
                // Item ids use the fixed prefix "hours", unlike the minute and second boxes, which
                // prefix the menu id.
                item.id = "hours" + i;
                item.selected = (i == select);
                menu.Add(item);
            }

            return menu;
        }

        /// <summary>
        /// Creates the Minute ComboBox
        /// </summary>
        /// <param name="id">The identifier</param>
        /// <param name="select">The detail target minute</param>
        /// <returns>created Minute ComboBox</returns>
        public static TALTANORMenu CreateMinuteComboBox(string id, int select)
        {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = id;
            menu.name = id;

            // Minutes run 0 to 59; a select value outside that range leaves no item selected.
            for (int i = 0; i < 60; i++)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                if (i < 10)
                {
                    item.name = "0" + i.ToString() + ":";
                }
                else
                {
                    item.name = i.ToString() + ":";
                }

                item.action = i.ToString();
                // Item ids are the menu id plus the minute, so a menu "m" gets items "m0" to
                // "m59".
                item.id = menu.id + i;
                item.selected = (i == select);
                menu.Add(item);
            }

            return menu;
        }

        /// <summary>
        /// Creates the Second ComboBox
        /// </summary>
        /// <param name="id">The identifier</param>
        /// <param name="select">The detail target second</param>
        /// <returns>created Second ComboBox</returns>
        public static TALTANORMenu CreateSecondComboBox(string id, int select)
        {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = id;
            menu.name = id;

            // Seconds run 0 to 59 and, unlike hours and minutes, carry no trailing colon because
            // they end the time.
            for (int i = 0; i < 60; i++)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                if (i < 10)
                {
                    item.name = "0" + i.ToString();
                }
                else
                {
                    item.name = i.ToString();
                }

                item.action = i.ToString();
                item.id = menu.id + i;
                item.selected = (i == select);
                menu.Add(item);
            }

            return menu;
        }

        /// <summary>
        /// Returns the Globalized Action Status
        /// </summary>
        /// <param name="action">action</param>
        /// <returns>The Globalized Action Status</returns>
        public static string GetGlobalizedActionStatus(EventAction action)
        {
            // A null action reads as Unknown, the same text as a status with no mapping.
            if (action == null)
            {
                return Messages.Text_ActionStatus_Unknown;
            }
            switch (action.ActionStatus)
            {
                case EventActionStatus.BeforeStart:
                    return Messages.Text_ActionStatus_BeforeStart;
                case EventActionStatus.InProcess:
                    return Messages.Text_ActionStatus_Inprocess;
                case EventActionStatus.Success:
                    return Messages.Text_ActionStatus_Success;
                case EventActionStatus.Failure:
                    return Messages.Text_ActionStatus_Failure;
                case EventActionStatus.Cancel:
                    return Messages.Text_ActionStatus_Cancel;
                case EventActionStatus.AbnormalTermination:
                    return Messages.Text_ActionStatus_AbnormalTermination;
                case EventActionStatus.Warning:
                    return Messages.Text_ActionStatus_Warning;
            }
            // Any status not listed in the switch falls through to Unknown.
            return Messages.Text_ActionStatus_Unknown;
        }

        /// <summary>
        /// Get the summary text.
        /// </summary>
        /// <param name="action">Event log action information.</param>
        /// <returns>Returns summary text.</returns>
        public static string GetSummaryText(EventAction action)
        {
            // The action must not be null here; it is dereferenced without a check.
            string text = string.Empty;

            // set summary.
            // [InProcess] progress or unit number and unit total number and absence number.
            if (EventActionStatus.InProcess.Equals(action.ActionStatus) ||
                EventActionStatus.Cancel.Equals(action.ActionStatus))
            {
                // Running and cancelled actions show the progress information text instead of the
                // summary.
                text = action.Information;
            }

            // set summary.
            // [AbnormalTermination] summary and exception message.
            else if (EventActionStatus.AbnormalTermination.Equals(action.ActionStatus))
            {
                // The exception message is appended in parentheses only when present, so "Copy
                // failed" and "timeout" give "Copy failed(timeout)".
                if (string.IsNullOrEmpty(action.ExceptionMessage))
                { 
                    text = action.Summary;
                }
                else
                { 
                    text = action.Summary + "(" + action.ExceptionMessage +")";
                }
            }
            else
            {
                text = action.Summary;
            }

            return text;
        }
    }
}
