/*
 * Event data carrying a message text together with an event-history level and a progress
 * percentage, all fixed at construction.
 */
using System;

namespace ZenvoNor
{
    public class MessageEventArgs : EventArgs
    {
        string message;
        EventHistoryLevel level;
        int progressPercentage;

        /// <summary>
        /// No value is checked. The message may be null, and progressPercentage is stored as given
        /// with no range enforced.
        /// </summary>
        public MessageEventArgs(string message, EventHistoryLevel level, int progressPercentage)
        {
            this.message = message;
            this.level = level;
            this.progressPercentage = progressPercentage;
        }

        /// <summary>A message at the normal level, with no progress (003 PartsFrameWork's form).</summary>
        public MessageEventArgs(string message)
            : this(message, EventHistoryLevel.Normal, 0)
        {
        }

        public string Message { get { return message; } }


        public EventHistoryLevel Level { get { return level; } }

        public int ProgressPercentage { get { return progressPercentage; } }

    }
}
