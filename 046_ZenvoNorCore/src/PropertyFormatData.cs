/*
 * A mutable bag of values for one formatting step: a trap (`TrimmedArgs`), a machine, an address,
 * event fields, a log message, a property name, an encoding and a message reference. Its string
 * fields start empty, its object references start null, and nothing here validates or links the
 * values.
 */
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Plain holder with no logic; callers set only the properties they need, so unset strings read
    /// as empty rather than null.
    /// </summary>
    internal class PropertyFormatData
    {
        private string ipAddress = string.Empty;
        private string eventId = string.Empty;
        private string eventName = string.Empty;
        private string logMessage = string.Empty;
        private string propertyName = string.Empty;
        /// <summary>
        /// Starts null, so readers must check before use unless a caller has assigned it.
        /// </summary>
        private SNMPTrap trimmedArgs = null;
        private Machine machine = null;
        /// <summary>
        /// Unassigned, this holds the default enum value 0, whether or not `EventCategory` names a
        /// member for 0.
        /// </summary>
        private EventCategory category;

        internal SNMPTrap TrimmedArgs 
        {
            get { return trimmedArgs; }
            set { trimmedArgs = value; }
        }

        internal Machine Machine
        {
            get { return machine; }
            set { machine = value; }
        }

        internal string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        internal string EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }

        internal string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        internal EventCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        internal string LogMessage
        {
            get { return logMessage; }
            set { logMessage = value; }
        }

        internal string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// The auto-properties `Encoding` and `MessageReference` start null, unlike the string
        /// fields above, which start empty.
        /// </summary>
        internal System.Text.Encoding Encoding
        {
            get;
            set;
        }

        internal string MessageReference
        {
            get;
            set;
        }
    }
}
