/*
 * A message sent to the listener's actor. It is either a trace event carrying its cache and log,
 * or a shutdown request with both left null. The properties are set only in the constructor.
 */
using System;
using System.Diagnostics;
using ZenvoNor.Concurrent.Actor;

namespace ZenvoNor.Gui.Logger.Trace
{
    internal class TraceEventMessage : IActorMessage
    {
        /// <summary>
        /// One instance is shared by every listener. IsShutdownRequest checks the Type, not the
        /// reference.
        /// </summary>
        public static readonly TraceEventMessage ShutdownRequest
            = new TraceEventMessage(TraceEventMessageType.ShutdownRequest);

        public TraceEventMessageType Type { get; private set; }
        public TraceEventCache EventCache { get; private set; }
        public LogMessage LogMessage { get; private set; }

        public Boolean IsShutdownRequest
        {
            get { return Type == TraceEventMessageType.ShutdownRequest; }
        }


        public TraceEventMessage(TraceEventMessageType type)
            : this(type, null, null)
        {
        }

        public TraceEventMessage(TraceEventMessageType type,
            TraceEventCache eventCache, LogMessage log)
        {
            Type = type;
            EventCache = eventCache;
            LogMessage = log;
        }
    }
}
