using System.ServiceProcess;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.SystemMonitor
{
    /// <summary>
    /// The object which notified to Resource Event Management.
    /// </summary>
    public class SysmonEvent : ResourceEvent, IInvestigateParameter
    {
        /// <summary>
        /// ESMPRO/ServerEvent event data.
        /// </summary>
        public ESMPROEventInfo EventInfo { get; set; }

        /// <summary>
        /// Get extended parameters.
        /// </summary>
        /// <returns>Extended parameters.The value cannot be null.</returns>
        public object[] GetExtendedParameters()
        {
            // Single-element array; EventInfo may itself be null.
            return new object[] { EventInfo };
        }

        /// <summary>
        /// Get parameters.
        /// </summary>
        /// <returns>Parameters.The value cannot be null.</returns>
        public string[] GetParameters()
        {
            // Formats as eight uppercase hex digits, e.g. 10 gives "EventID = 0x0000000A"; throws
            // if EventInfo is null.
            return new string[] { "EventID = 0x" + EventInfo.EventID.ToString("X8") };
        }
    }
}
