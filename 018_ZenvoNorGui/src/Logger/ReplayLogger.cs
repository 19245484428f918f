/*
 * Wraps another logger and forwards every message to it. It also keeps the latest 100 messages for
 * each wrapped logger name in a buffer shared by all instances. When a Replay-level message
 * arrives, the buffered messages are re-sent to the wrapped logger as Replay entries and the
 * buffer is emptied. The Replay message itself is forwarded after that. Start and shutdown calls
 * are passed on only when the wrapped logger supports them.
 */
using System.Collections.Generic;
using ZenvoNor.Concurrent;

namespace ZenvoNor.Gui.Logger
{
	internal class ReplayLogger : LoggerBase, IStartable, IShutdownable
	{
		private static readonly object LockObject = new object();
		private static readonly int Capacity = 100;
		/// <summary>
		/// This is static, so wrappers around base loggers that share a name also share one buffer.
		/// </summary>
		private static Dictionary<string, Queue<LogMessage>> Queues = new Dictionary<string, Queue<LogMessage>>();

		internal LoggerBase BaseLogger { get; set; }

		public ReplayLogger(LoggerBase baseLogger)
		{
			BaseLogger = baseLogger;
			lock (LockObject)
			{
				if (!Queues.ContainsKey(baseLogger.Name))
				{
					Queues[BaseLogger.Name] = new Queue<LogMessage>(Capacity);
				}
			}
		}

		public void Start()
		{
			if (BaseLogger is IStartable)
			{
				(BaseLogger as IStartable).Start();
			}
		}

		public void ShutdownRequest()
		{
			if (BaseLogger is IShutdownable)
			{
				(BaseLogger as IShutdownable).ShutdownRequest();
			}
		}

		public bool WaitForShutdown(System.TimeSpan timeout)
		{
			if (BaseLogger is IShutdownable)
			{
				return (BaseLogger as IShutdownable).WaitForShutdown(timeout);
			}
			return true;
		}

		public override void Configure(ILogConfig config)
		{
			base.Configure(config);
			if (BaseLogger != null)
			{
				((ILogConfigurable)BaseLogger).Configure(config);
			}
		}

		internal override void PutLogImpl(LogMessage log)
		{
			// When this logger's level is Off, nothing is buffered or replayed, but the message is
			// still forwarded.
			if (LogLevel != LogLevel.Off)
			{
				if (log.Level == LogLevel.Replay)
				{
					Replay();
				}
				else
				{
					Record(log);
				}
			}
			BaseLogger.PutLogImpl(log);
		}

		private void Record(LogMessage log)
		{
			lock (LockObject)
			{
				Queue<LogMessage> queue = Queues[BaseLogger.Name];
				// The oldest entries are dropped first so the queue stays within Capacity; the
				// 101st message evicts the first.
				while (Capacity <= queue.Count)
				{
					queue.Dequeue();
				}
				queue.Enqueue(log);
			}
		}

		private void Replay()
		{
			lock (LockObject)
			{
				Queue<LogMessage> queue = Queues[BaseLogger.Name];
				foreach (LogMessage message in queue)
				{
					BaseLogger.PutLogImpl(ToReplyLog(message));
				}
				queue.Clear();
			}
		}

		private LogMessage ToReplyLog(LogMessage log)
		{
			return new LogMessage(
				LogLevel.Replay,
				null,
				log.ProcessId,
				log.ThreadDescription,
				"### Replay ### {0:yyyy/MM/dd HH:mm:ss.fff} {1}  {2}",
				log.DateTime,
				log.Level.ToLogString(),
				log.Message);
		}
	}
}
