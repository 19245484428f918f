// EventCatalog and ExecuteException of the universal connector. The tree holds them only in
// ProviderMonitoringData.cs, whose other classes (EventInfo, ResourceEvent, ResourceEventDetail,
// ResourceEventInformation, JobDetail, CompoundEventsInfo) the build takes from 001/049, so that file stays
// out as a duplicate and these two, which the host, its logger and the operations use, stand here.
using System;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// One event of the event catalog file (EventCatalog.xml) that the host reads with XmlSerializer.
    /// </summary>
    public class EventCatalog
    {
        public string ProviderId { get; set; }

        public string EventId { get; set; }

        public string EventSourceEn { get; set; }

        public string EventSourceJa { get; set; }

        public string EventCategory { get; set; }
    }

    /// <summary>
    /// An operation that cannot be carried out in the present state of its targets.
    /// </summary>
    [Serializable]
    public class ExecuteException : Exception
    {
        public ExecuteException(string message)
            : base(message)
        {
        }

        // Read back by the client from a fault's detail.
        protected ExecuteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
