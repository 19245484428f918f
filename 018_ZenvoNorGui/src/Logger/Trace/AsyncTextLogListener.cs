/*
 * Hands trace output to an actor: each trace call is wrapped in a TraceEventMessage and sent to
 * the actor, whose Received handler passes the log and event cache to the base class's
 * WriteTraceEvent. TraceEvent builds the LogMessage from a format and arguments, while TraceData
 * expects one ready-made. Start and shutdown are forwarded to the actor. The lock objects used for
 * writing are one named from this type and the log file name, and a file lock that appends.
 */
using System;
using System.Diagnostics;
using System.IO;
using ZenvoNor.Concurrent;
using ZenvoNor.Concurrent.Actor;
using ZenvoNor.Concurrent.FileLock;

namespace ZenvoNor.Gui.Logger.Trace
{
    internal class AsyncTextLogListener : TextLogListener, IShutdownable, ILogConfigurable
    {
        private DelegateActor<TraceEventMessage> Actor { get; set; }

        public AsyncTextLogListener(String filename)
            : base(filename)
        {
            // The actor is named after the log file, and it is given the single shared shutdown
            // message defined in TraceEventMessage.
            Actor = new DelegateActor<TraceEventMessage>
            (
                String.Format("TraceEventActor#{0}", LogFileName),
                TraceEventMessage.ShutdownRequest
            );
            Actor.Received += OnActorMessageReceived;
            Actor.Exiting += OnActorExiting;
            Actor.ExceptionOccurred += OnActorExceptionOccurred;
        }

        public override void Start()
        {
            // Repeated Start calls return here, so neither the base nor the actor is started
            // twice.
            if (Started) return;
            base.Start();
            Actor.Start();
        }

        public override void ShutdownRequest()
        {
            Actor.ShutdownRequest();
        }

        public override Boolean WaitForShutdown(TimeSpan timeout)
        {
            return Actor.WaitForShutdown(timeout);
        }

        public override void TraceEvent(TraceEventCache eventCache,
            String source,
            TraceEventType eventType, int id, String messageFormat,
            params Object[] messageArgs)
        {
            // The source and id arguments are dropped, and the event type goes through ToLogLevel,
            // so Critical is logged as Error.
            var log = new LogMessage(eventType.ToLogLevel(), null,
                messageFormat, messageArgs);
            SendTraceLog(eventCache, log);
        }

        public override void TraceData(TraceEventCache eventCache,
            String source, TraceEventType eventType, int id,
            params Object[] data)
        {
            // Callers must put a LogMessage in the first data slot, or the cast throws; any later
            // items are ignored.
            SendTraceLog(eventCache, (LogMessage)data[0]);
        }


        private void SendTraceLog(TraceEventCache eventCache, LogMessage log)
        {
            Actor.Send(
                new TraceEventMessage(
                    TraceEventMessageType.TraceEvent, eventCache, log)
            );
        }


        private void OnActorMessageReceived(Object sender,
            ActorMessageReceivedEventArgs<TraceEventMessage> e)
        {
            var msg = e.Message;
            WriteTraceEvent(msg.LogMessage, msg.EventCache);
        }


        private void OnActorExiting(Object sender,
            ActorExitingEventArgs e)
        {
        }

        private void OnActorExceptionOccurred(Object sender,
            ActorExceptionOccurredEventArgs e)
        {
            // A handler exception asks the actor to restart rather than leaving the flag unset.
            e.Restart = true;
        }

        protected override Concurrent.Lock.ILock CreateLockObject()
        {
            // Two listeners of this type on the same file name build the same lock name.
            return new Concurrent.Lock.ProcessLock(
                String.Format("{0}#{1}", this.GetType().FullName, LogFileName))
                {
                    IgnoreAbandonedMutexException = true
                };
        }

        protected override IFileLock CreateFileLockObject()
        {
            // The file is opened to append and write, while other readers may still open it.
            return new MinimalFileLock(
                LogFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
        }
    }
}
