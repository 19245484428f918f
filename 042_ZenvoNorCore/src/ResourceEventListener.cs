/*
 * Receives resource events from the registered provider filters, drops or log-only handles them
 * according to configured disable lists, and pushes the rest through a staged thread pipeline that
 * ends in policy jobs. Happened either processes an event inline (when no consumer threads exist)
 * or puts it on eventQueue. Consumer threads pre-process and record each event into
 * eventAnalyzeQueue, and ProcessEventAnalyze runs the analyzer there. Items asked to wait go into
 * the tick-ordered analyzeWaitList, which a once-a-second thread drains back into the analyze
 * queue, and produced jobs become unstarted threads in jobQueue that JobQueueKicker starts under
 * the multiJobMax cap. All queues and lists are static and locked on the collection itself, with
 * Monitor.Pulse/Wait for handoff. Load must run first to read settings and start threads; Unload
 * clears the processing flag, aborts every thread and empties the queues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Globalization;

namespace ZenvoNor.Core
{
	/// <summary>
	/// イベントリスナ
	/// </summary>
	[ModuleAttribute("ResourceEventListener", RequiredLicenses = OptionLicenses.BasicSystem)]
	public class ResourceEventListener : IModule, IResourceEventListener
	{
		/// <summary>
		/// General parameter key for the number of consumer threads; read by getEventConsumerCount,
		/// which falls back to 60 when it is missing or unreadable.
		/// </summary>
		private const string PolicyEventConsumerCountKey = "Policy_EventConsumerCount";

		/// <summary>
		/// General parameter key whose value getEventConsumerCount parses into multiJobMax, the cap
		/// JobQueueKicker applies to concurrently running job threads.
		/// </summary>
		private const string PolicyMultiJob_MaxKey = "Policy_MultiJobMax";

		/// <summary>
		/// Singleton created at type initialisation; UpdateDisableEventList calls the instance
		/// methods that rebuild the disable lists through this reference.
		/// </summary>
		private static ResourceEventListener resourceEventListener = new ResourceEventListener();

		/// <summary>
		/// ResourceEventListenerインスタンスを取得します。
		/// </summary>
		public static ResourceEventListener Instance
		{
			get { return resourceEventListener; }
		}

		/// <summary>
		/// Both loggers are created lazily by initLog/initEventListLog; while creation fails they
		/// stay null and messages are silently dropped.
		/// </summary>
		private static DebugLog logger;
		private static DebugLog eventListLogger;

		// イベントを受信するキュー
		private static Queue<ResourceEvent> eventQueue = new Queue<ResourceEvent>();

		// イベントを解析待ちにするキュー
		private static Queue<analyzeItem> eventAnalyzeQueue = new Queue<analyzeItem>();

		// イベントハンドリングを行うスレッド
		private static List<Thread> consumerThreads = new List<Thread>();

		// リソースイベントハンドラを行うスレッド
		private static List<Thread> partTimeThreads = new List<Thread>();

		// ResourceEventListenerログ記録記録オブジェクト
		private static EventRecorder eventRecorder;

		/// <summary>
		/// Peak length of eventQueue seen by Happened; used only in log messages.
		/// </summary>
		private static int eventQueueWaitingRecord = 0;

		/// <summary>
		/// Peak length of eventAnalyzeQueue, updated wherever items are enqueued there; used only
		/// in log messages.
		/// </summary>
		private static int eventAnalyzeQueueWaitingRecord = 0;

		// リソースイベント解析ウェイト中のスレッド
		private static Thread analyzeWaitEntryThread;

		/// <summary>
		/// Instance (not static) thread running eventEnabler.Invoke, started by Load and aborted by
		/// Unload if still running.
		/// </summary>
		private Thread eventEnablerThread;

		/// <summary>
		/// Thread running JobQueueKicker, which starts queued job threads one by one.
		/// </summary>
		private static Thread jobQueueKickerThread;

		/// <summary>
		/// Entries are either a ProviderId or "ProviderId:EventId"; events matching either form are
		/// discarded by Happened and skipped when providers are enabled.
		/// </summary>
		private static List<string> disableMonitorProviders = new List<string>();

		/// <summary>
		/// Same key forms as the disable list; matching events only get an event log entry and
		/// RunPolicyInfo, never analysis, unless RunOnlyPolicyInfo is set.
		/// </summary>
		private static List<string> onlyEventLoggingProviders = new List<string>();

		/// <summary>
		/// ProviderId or "ProviderId:EventId" keys for which preProcessReport writes no event log
		/// entry.
		/// </summary>
		private static List<string> disableRecordEventLog = new List<string>();

		/// <summary>
		/// Gate for the whole pipeline: Happened and managementPartTimeThread return at once while
		/// false, and finishing threads only remove themselves from shared lists while true.
		/// </summary>
		private static bool enableProcessEvent;

		/// <summary>
		/// Count of sleeping consumers, changed only through the count-up/down methods under
		/// eventConsumerSleepCountSync; the heuristics in managementPartTimeThread and
		/// processEventBase read it without the lock.
		/// </summary>
		private static int eventConsumerSleepCount;
		private static object eventConsumerSleepCountSync = new object();
		#region Load/Install/Unload/Uninstall

		/// <summary>
		/// モジュール名を取得します。
		/// </summary>
		public string Name
		{
			get { return "ResourceEventListener"; }
		}

		/// <summary>
		/// バージョンを取得します。
		/// </summary>
		public Version Version
		{
			// Reported version is the version of the assembly that contains this class.
			get { return GetType().Assembly.GetName().Version; }
		}

		/// <summary>
		/// 登録するリスナインタフェースを取得します。
		/// </summary>
		/// <returns>登録するリスナインタフェース</returns>
		public Type[] GetListenerInterface()
		{
			return new Type[] { typeof(IResourceEventListener) };
		}

		/// <summary>
		/// 依存するモジュールの名前を取得します。
		/// </summary>
		/// <returns>依存モジュールの名前のリスト。</returns>
		public string[] GetBaseModuleName()
		{
			// Dependencies are the module of every registered IResourceEventFilter that is also an
			// IModule, plus the JobScheduler, so the module loader can load them first.
			List<string> rslt = new List<string>();

			// ResourceMonitorEventを取得する。
			IEventListener[] providers = ListenerRegistry.GetInstance(typeof(IResourceEventFilter)).Listeners();
			foreach (IEventListener listener in providers)
			{
				IResourceEventFilter filter = listener as IResourceEventFilter;
				if (filter != null)
				{
					IModule module = filter as IModule;
					if (module != null)
					{
						rslt.Add(module.Name);
					}
				}
			}
			rslt.Add(JobScheduler.Instance.Name);

			return rslt.ToArray();
		}
		#endregion
		#region UTILITY
		/// <summary>
		/// Creates the debug log once; returns false when the DebugLog constructor throws
		/// PvmLogException, in which case callers skip logging and a later call tries again.
		/// </summary>
		private static bool initLog()
		{
			if (logger != null)
			{
				return true;
			}
			try
			{
				logger = new DebugLog(null, ProcID.ResourceEventListener, "ResourceEventListener%d.log", null);
			}
			catch (PvmLogException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes one line tagged with the caller's method name; logging failures are swallowed so
		/// logging can never break event processing.
		/// </summary>
		public static void Logger(DLevel level, string msg)
		{
			if (!initLog())
			{
				return;
			}
			String current_method = logger.GetMethodName();
			try
			{
				logger.PutDebugLog(current_method, level, true, msg);
			}
			catch (PvmLogException)
			{
				//ログ出力にエラーが発生しても、ここでは何もしない
			}
		}

		internal static void LoggerOfException(DLevel level, Exception ee)
		{
			if (!initLog())
			{
				return;
			}
			string current_method = logger.GetMethodName();
			try
			{
				logger.PutDebugLog(current_method, level, true, "     Exception! : " + ee.Message);
				if (!string.IsNullOrEmpty(ee.StackTrace))
				{
					// Splitting on three spaces turns each stack frame of the trace into its own
					// log line.
					string[] messages = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string msg in messages)
					{
						logger.PutDebugLog(current_method, level, true, "      stacktrace: " + msg);
					}
				}
			}
			catch (PvmLogException)
			{
				//ログ出力にエラーが発生しても、ここでは何もしない
			}
		}

		/// <summary>
		/// Same lazy pattern as initLog, but for the separate file that lists provider events and
		/// record-pattern changes.
		/// </summary>
		private static bool initEventListLog()
		{
			if (eventListLogger != null)
			{
				return true;
			}
			try
			{
				eventListLogger = new DebugLog(null, ProcID.ResourceEventListener, "ResourceEventList%d.log", null);
			}
			catch (PvmLogException)
			{
				return false;
			}
			return true;
		}

		private static void EventListLogger(DLevel level, string msg)
		{
			if (!initEventListLog())
			{
				return;
			}
			String current_method = logger.GetMethodName();
			try
			{
				eventListLogger.PutDebugLog(current_method, level, true, msg);
			}
			catch (PvmLogException)
			{
				//ログ出力にエラーが発生しても、ここでは何もしない
			}
		}

		/// <summary>
		/// ResourceEventListenerのインストール処理です。
		/// </summary>
		/// <returns>成功すれば true が返る。</returns>
		public bool Install()
		{
			// 処理無し
			return true;
		}

		/// <summary>
		/// ResourceEventListenerのアンインストール処理です。
		/// </summary>
		/// <returns>成功すればtrueが返る。</returns>
		public bool Uninstall()
		{
			// 処理無し
			return true;
		}

		/// <summary>
		/// Besides returning the consumer thread count, this sets multiJobMax as a side effect. It
		/// returns 60 when the count parameter is missing or when reading or converting throws.
		/// Example: Policy_EventConsumerCount "8" gives 8 threads, of which Load makes the first
		/// five NotAnalyze consumers and the last three infinite ones.
		/// </summary>
		private int getEventConsumerCount()
		{
			try
			{
				using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
					Model.GeneralParameter param = dao.Read(PolicyMultiJob_MaxKey);
					if (param != null)
					{
						int.TryParse(param.Value, out multiJobMax);
					}
					Logger(DLevel.INFO, "multiJobMax = " + multiJobMax.ToString());
					param = dao.Read(PolicyEventConsumerCountKey);
					if (param != null)
					{
						// Returning from inside the using block still disposes the transaction.
						return Convert.ToInt32(param.Value, CultureInfo.CurrentCulture);
				}
			}
			}
			catch (Exception ex)
			{
				LoggerOfException(DLevel.WARN, ex);
			}
			return (60);
		}

		/// <summary>
		/// ResourceEventListenerのロード時処理です。
		/// </summary>
		/// <returns>成功すればtrueが返る。</returns>
		public bool Load()
		{
			// The disable and record lists are built before any thread starts, so the filters in
			// Happened and eventEnabler already see the configured settings.
			Logger(DLevel.TRACE, "Load() start");

			eventRecorder = EventRecorder.GetInstance(typeof(ResourceEvent));
			makeListOfDisableMonitorProviders();		// イベント一時停止対象ProviderIDのリストを作成
			makeListOfDisableEventLogRecord();
			Logger(DLevel.DEBUG, "Start updateDisableRecordPattern");
			updateDisableRecordPattern();
			Logger(DLevel.DEBUG, "End updateDisableRecordPattern");

			// ResourceMonitorEventを取得する。
			IEventListener[] providers = ListenerRegistry.GetInstance(typeof(IResourceEventFilter)).Listeners();

			if (providers != null)
			{
				// イベント処理スレッドを作る..
				Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "providers.Length={0} create thread!", providers.Length.ToString(CultureInfo.CurrentCulture)));

				// Resets the peak counter so it reflects only this load.
				eventQueueWaitingRecord = 0;

				// スレッドプール作成
				int eventConsumerNum = getEventConsumerCount();
				for (int consumerCount = 0; consumerCount < eventConsumerNum; consumerCount++)
				{
					Thread consumer;

					// Threads 0 to 4 only take from eventQueue (blocking there); threads from
					// index 5 on serve both queues and prefer the analyze queue.
					if (consumerCount < 5)
					{
						consumer = new Thread(new ThreadStart(processEventOfNotAnalyzer));
						consumer.Name = "EventConsumer(NotAnalyze)" + consumerCount;
					}
					else
					{
						consumer = new Thread(new ThreadStart(ProcessEvent));
						consumer.Name = "EventConsumer" + consumerCount;
					}
					consumer.Start();
					consumerThreads.Add(consumer);
				}

				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, " policy thread:EventConsumer start({0})", consumerThreads.Count.ToString()));

				// Polls up to 2000 times at 32 ms (about 64 s) until at least one consumer reports
				// IsAlive; if none ever does, the list is cleared.
				int waitCount = 2000;
				bool halted = true;
				// With zero configured consumers there is nothing to wait for, so the loop is
				// skipped.
				if (consumerThreads.Count < 1)
				{
					// もしアクティブなコンシューマスレッドがない(全滅)場合はモジュール自体は動作しない
					halted = false;
				}
				while (halted)
				{
					foreach (Thread consumer in consumerThreads)
					{
						if (consumer.IsAlive)
						{
							Logger(DLevel.DEBUG, " alive: policy thread: " + consumer.Name + "   waitCount:" + waitCount.ToString());
							halted = false;	// いくつかのコンシューマが生きてればOK
							break;
						}
					}
					if (!halted)
					{
						// 1個でもスレッドが動いていましたら抜ける
						break;
					}
					waitCount--;
					if (waitCount < 1)
					{
						Logger(DLevel.FATAL, "policy thread:EventConsumer start error... poolThread is 0");
						foreach (Thread consumer in consumerThreads)
						{
							Logger(DLevel.INFO, "  " + consumer.Name
											+ " state is " + consumer.ThreadState.ToString()
											+ "  IsAlive=" + consumer.IsAlive.ToString()
											+ "  IsBackground=" + consumer.IsBackground.ToString()
											+ "  IsThreadPoolThread=" + consumer.IsThreadPoolThread.ToString());
						}
						// An empty consumer list makes UseQueue false and makes Happened process
						// events inline on the caller's thread.
						consumerThreads.Clear();
						break;
					}
					Thread.Sleep(32);
				}

				// The wait-list thread and the job kicker are started whether or not consumers
				// came up, because inline processing also feeds the analyze queue and job queue.
				analyzeWaitEntryThread = new Thread(new ThreadStart(processEventOfWaitingAnalyzer));
				analyzeWaitEntryThread.Name = "processEventOfWaitingAnalyzer thread";
				analyzeWaitEntryThread.Start();

				jobQueueKickerThread = new Thread(new ThreadStart(JobQueueKicker));
				jobQueueKickerThread.Name = "jobQueueKicker Thread";
				jobQueueKickerThread.Start();

				#region イベント enable 一括処理
				// Provider enabling runs on its own thread so Load returns without waiting for
				// each provider's AllEvents and EventEnable calls.
				eventEnabler boss = new eventEnabler(providers);
				eventEnablerThread = new Thread(new ThreadStart(boss.Invoke));
				eventEnablerThread.Start();

				#endregion
			}

			// Set last, so events delivered while Load is still running are discarded by Happened.
			enableProcessEvent = true;

			Logger(DLevel.TRACE, "Load() fin");
			return true;
		}

		/// <summary>
		/// For each IResourceEventFilter, registers the events it may send and then turns it on. A
		/// provider is skipped outright when its full type name is in the disable list. Otherwise
		/// its AllEvents list is filtered by ProviderId and "ProviderId:EventId" keys, and the kept
		/// events go to EventMap and AddEnableEvents. EventEnable(true) follows unless every listed
		/// event was filtered out. Exceptions are logged per provider and the loop moves on.
		/// </summary>
		private class eventEnabler
		{
			private IEventListener[] providers;
			public eventEnabler(IEventListener[] providers)
			{
				this.providers = providers;
			}
			public void Invoke()
			{
				Logger(DLevel.INFO, "Start eventEnabler.Invoke()");
				// Cache parameters are refreshed before any provider starts sending events.
				EventCache.UpdateEventCacheParameter();
				foreach (IEventListener listener in providers)
				{
					try
					{
						IResourceEventFilter provider = listener as IResourceEventFilter;
						if (provider != null)
						{
							Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "check provider: {0}", provider.GetType().FullName));
							// Provider-level disabling here matches the provider's full type name,
							// unlike the per-event checks below, which match ProviderId.
							if (disableMonitorProviders.Contains(provider.GetType().FullName))
							{
								Logger(DLevel.INFO, "This Provider module(monitor) : disable");
								continue;
							}
							string providerTypeName = provider.GetType().Name;
							ResourceEvent[] events = provider.AllEvents();

							string msg = string.Format(CultureInfo.CurrentCulture, "{0}.AllEvents() count is {1}", providerTypeName, events != null ? events.Length.ToString() : string.Empty);
							Logger(DLevel.INFO, msg);
							EventListLogger(DLevel.INFO, msg);
							List<ResourceEvent> eventList = new List<ResourceEvent>();
							if (events != null && events.Length > 0)
							{
								foreach (ResourceEvent item in events)
								{
									string itemMsg = string.Format(CultureInfo.CurrentCulture, "Provider\"{0}\" ID\"{1}\" Category\"{2}\" NewC1\"{3}\" NewC2\"{4}\" message\"{5}\"",
																	item.ProviderId,
																	item.Detail.Id,
																	item.Category.ToString(),
																	item.AdvancedCategorySurveillance,
																	item.AdvancedCategorySurveillanceSub,
																	item.Detail.Messages);
									EventListLogger(DLevel.TRACE, itemMsg);
									if (disableMonitorProviders.Contains(item.ProviderId))
									{
										EventListLogger(DLevel.INFO, " disable provider event... " + item.ProviderId);
										continue;
									}
									string eventKey = item.ProviderId + ":" + item.Detail.Id;
									if (disableMonitorProviders.Contains(eventKey))
									{
										EventListLogger(DLevel.INFO, " disable provider eventID... " + eventKey);
										continue;
									}
									eventList.Add(item);
									// EventMap entries are what preProcessEvent later checks when
									// unmapped events are set not to be recorded.
									EventMap.AddEvent(item.ProviderId, item.Detail.Id);
								}
								msg = string.Format(CultureInfo.CurrentCulture, "{0}.AddEnableEvents() count = {1}", providerTypeName, eventList.Count.ToString());
								if (eventList.Count > 0)
								{
									Logger(DLevel.INFO, " start : " + msg);
									provider.AddEnableEvents(eventList.ToArray());
									Logger(DLevel.INFO, " fin   : " + msg);
								}
								EventListLogger(DLevel.INFO, msg);
							}
							// A provider whose every listed event is disabled is left off; a
							// provider whose AllEvents is null or empty is still enabled, without
							// AddEnableEvents.
							if (events != null && events.Length > 0 && eventList.Count < 1)
							{
								Logger(DLevel.INFO, "This Provider module(monitor) : disable (all event)");
								continue;
							}
							Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "{0}.EventEnable()", providerTypeName));
							provider.EventEnable(true);
							Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "{0}.EventEnable() fin", providerTypeName));
						}
					}
					catch (Exception ex)
					{
						LoggerOfException( DLevel.WARN, ex );
					}
				}
				Logger(DLevel.INFO, "End of eventEnabler.Invoke()");
			}
		}

		/// <summary>
		/// Rebuilds both lists from "EventMonitor_" keys, matched ignoring case. The key remainder
		/// is either a ProviderId or "ProviderId:EventId". The value is parsed case-sensitively,
		/// and Enable means enabled.
		/// </summary>
		private void makeListOfDisableMonitorProviders()
		{
			// Both lists are cleared before reading, so if the read throws they stay empty and
			// nothing is filtered until the next rebuild.
			Logger(DLevel.DEBUG, "Start makeListOfDisableMonitorProviders");
			int illegalCount = 0;
			int effectiveParameters = 0;
			if (disableMonitorProviders.Count != 0)
			{
				disableMonitorProviders.Clear();
			}
			if (onlyEventLoggingProviders.Count != 0)
			{
				onlyEventLoggingProviders.Clear();
			}
			try
			{
				using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
					var setting = dao.Enumerate();
					foreach (Model.GeneralParameter eachSetting in setting)
					{
						// Case-insensitive prefix match using the current culture, since the
						// culture argument is null.
						if (eachSetting.ParameterKey.StartsWith("EventMonitor_", true, null))
						{
							// このPREFIXがあるパラメータと仮定
							string eventKey = eachSetting.ParameterKey.Remove(0, "EventMonitor_".Length);
							if (!string.IsNullOrEmpty(eventKey))
							{
								// 右辺が適正値か
								DisableEventType disableEventType = DisableEventType.Enable;
								try
								{
									// A value that does not parse (wrong case, unknown name or
									// null) throws, is counted as illegal, and the setting is
									// skipped.
									disableEventType = (DisableEventType)Enum.Parse(typeof(DisableEventType), eachSetting.Value);
								}
								catch
								{
									Logger(DLevel.WARN, string.Format("This DisableEventType is illegal. ({0} / {1})",eventKey, eachSetting.Value));
									illegalCount++;
									continue;
								}

								// 取得した値で処理を分ける
								switch (disableEventType)
								{
									case DisableEventType.Disable:
										// Duplicate keys are ignored; continue moves on to the
										// next setting.
										if (disableMonitorProviders.Contains(eventKey))
										{
											continue;
										}
										disableMonitorProviders.Add(eventKey);
										Logger(DLevel.INFO, " Disable monitor ProviderEvent : " + eventKey);
										break;
									case DisableEventType.OnlyRecordingLog:
										if (onlyEventLoggingProviders.Contains(eventKey))
										{
											continue;
										}
										onlyEventLoggingProviders.Add(eventKey);
										Logger(DLevel.INFO, " Only event logging ProviderEvent : " + eventKey);
										break;
									case DisableEventType.Enable:
										// Enable entries change no list; they are only counted for
										// the summary log.
										effectiveParameters++;
										Logger(DLevel.TRACE, " Enable ProviderEvent : " + eventKey);
										break;
									default:
										break;
								}
							}
						}
					}
				}

				Logger(DLevel.INFO, " Disable monitor ProviderEvent count = " + disableMonitorProviders.Count.ToString());
				Logger(DLevel.INFO, " Only event logging ProviderEvent count = " + onlyEventLoggingProviders.Count.ToString());
				Logger(DLevel.TRACE, " Enable Setting ProviderEvent count = " + effectiveParameters.ToString());
				Logger(DLevel.TRACE, " Illegal Setting ProviderEvent count = " + illegalCount.ToString());
			}
			catch (Exception ex)
			{
				LoggerOfException(DLevel.WARN, ex);
			}
			Logger(DLevel.DEBUG, "End makeListOfDisableMonitorProviders");
		}

		/// <summary>
		/// Same as the monitor list but for "EventLogRecord_" keys. Here the value is parsed
		/// ignoring case, and only Disable has an effect.
		/// </summary>
		private void makeListOfDisableEventLogRecord()
		{
			Logger(DLevel.DEBUG, "Start makeListOfDisableEventLogRecord");
			int illegalCount = 0;
			int effectiveParameters = 0;
			if (disableRecordEventLog.Count != 0)
			{
				disableRecordEventLog.Clear();
			}
			try
			{
				using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
					// Filters to keys that start with "EventLogRecord_", ignoring case, before the
					// loop runs.
					var setting = dao.Enumerate().Where(IsRecordEventLogKey);
					foreach (Model.GeneralParameter eachSetting in setting)
					{
						// このPREFIXがあるパラメータと仮定
						string eventKey = eachSetting.ParameterKey.Replace("EventLogRecord_", "");
						if (!string.IsNullOrEmpty(eventKey))
						{
							// 右辺が適正値か
							DisableEventType disableEventType = DisableEventType.Enable;
							// Case-insensitive parse; a failed parse counts the setting as illegal
							// and skips it.
							if (!Enum.TryParse<DisableEventType>(eachSetting.Value, true, out disableEventType))
							{
								Logger(DLevel.WARN, string.Format("This DisableEventType is illegal. ({0} / {1})", eventKey, eachSetting.Value));
								illegalCount++;
								continue;
							}

							// 取得した値で処理を分ける
							switch (disableEventType)
							{
								// Only Disable adds an entry here; OnlyRecordingLog and any other
								// value fall to default and have no effect.
								case DisableEventType.Disable:
									if (disableRecordEventLog.Contains(eventKey))
									{
										continue;
									}
									disableRecordEventLog.Add(eventKey);
									Logger(DLevel.INFO, " Disable Record EventLog : " + eventKey);
									break;
								case DisableEventType.Enable:
									effectiveParameters++;
									Logger(DLevel.TRACE, " Enable EventLog : " + eventKey);
									break;
								default:
									break;
							}
						}
					}
				}
				Logger(DLevel.INFO, " Disable monitor EventLogRecord count = " + disableRecordEventLog.Count.ToString());
				Logger(DLevel.TRACE, " Enable Setting EventLogRecord count = " + effectiveParameters.ToString());
				Logger(DLevel.TRACE, " Illegal Setting EventLogRecord count = " + illegalCount.ToString());
			}
			catch (Exception ex)
			{
				LoggerOfException(DLevel.WARN, ex);
			}
			Logger(DLevel.DEBUG, "End makeListOfDisableEventLogRecord");
		}

		/// <summary>
		/// Predicate for the Where filter above; same case-insensitive prefix rule as the monitor
		/// keys.
		/// </summary>
		private bool IsRecordEventLogKey(Model.GeneralParameter para)
		{
			return para.ParameterKey.StartsWith("EventLogRecord_", true, null);
		}

		/// <summary>
		/// ResourceEventListenerのアンロード時処理
		/// </summary>
		/// <returns>成功すればtrueが返る。</returns>
		public bool Unload()
		{
			// Cleared first so Happened drops new events, and so part-timers and jobs that finish
			// during shutdown do not remove themselves from lists this method iterates and clears.
			enableProcessEvent = false;

			if (eventEnablerThread != null && eventEnablerThread.IsAlive)
			{
				// Abort raises ThreadAbortException in the target thread; each thread loop in this
				// class catches it and leaves its loop.
				eventEnablerThread.Abort();
			}

			if (jobQueueKickerThread != null && jobQueueKickerThread.IsAlive)
			{
				jobQueueKickerThread.Abort();
			}

			if (analyzeWaitEntryThread != null && analyzeWaitEntryThread.IsAlive)
			{
				analyzeWaitEntryThread.Abort();
			}

			// イベント リスト をクリアする
			lock (eventQueue)
			{
				eventQueue.Clear();
			}

			// ポリシージョブ実行中しているthreadを中止する
			lock (invokeJobThreadList)
			{
				// Aborting a job thread lets InvokeJob cancel its job and release its target lock
				// in finally.
				foreach (Thread invokeJobThread in invokeJobThreadList)
				{
					if (invokeJobThread.IsAlive)
					{
						invokeJobThread.Abort();
					}
				}
			}
			foreach (Thread consumer in consumerThreads)
			{
				if (consumer.IsAlive)
				{
					consumer.Abort();
				}
			}
			// Clearing the consumer list also makes UseQueue return false from now on.
			consumerThreads.Clear();
			foreach (Thread consumer in partTimeThreads)
			{
				if (consumer.IsAlive)
				{
					consumer.Abort();
				}
			}
			partTimeThreads.Clear();
			lock (eventAnalyzeQueue)
			{
				eventAnalyzeQueue.Clear();
			}
			lock (analyzeWaitList)
			{
				analyzeWaitList.Clear();
			}
			// Job threads still waiting in jobQueue were never started, so clearing the queue
			// drops those jobs.
			lock (jobQueue)
			{
				jobQueue.Clear();
			}

			return true;
		}
		#endregion

		/// <summary>
		/// 自分のstaticメンバに排他制御をしたくないので、排他制御可能なフラグを用意 
		/// </summary>
		/// <returns>True:use lock</returns>
		public bool UseQueue()
		{
			// Reports true exactly when Happened would queue events instead of processing them
			// inline, so callers can tell whether queued handling is active.
			if (consumerThreads == null || consumerThreads.Count == 0)
			{
		return false;
			}
			return true;
		}

		/// <summary>
		/// Increment saturates at int.MaxValue instead of overflowing.
		/// </summary>
		internal static void EventConsumerSleepCountup()
		{
			lock (eventConsumerSleepCountSync)
			{
				if (eventConsumerSleepCount < int.MaxValue)
				{
					eventConsumerSleepCount++;
				}
			}
		}

		/// <summary>
		/// Decrement stops at zero, so an unmatched count-down cannot make the count negative.
		/// </summary>
		internal static void EventConsumerSleepCountdown()
		{
			lock (eventConsumerSleepCountSync)
			{
				if (eventConsumerSleepCount > 0)
				{
					eventConsumerSleepCount--;
				}
			}
		}

		/// <summary>
		/// イベントリスナ処理
		/// </summary>
		/// <param name="item">リソースイベント</param>
		public void Happened(ResourceEvent item)
		{
			// Checks run in a fixed order: processing flag, argument checks, then provider-level
			// before event-level lookups, with disable taking precedence over log-only at each
			// level.
			if (!enableProcessEvent)
			{
				return;
			};

			#region 引数check
			// Null item, Target or Detail throws ArgumentNullException to the provider; later
			// steps dereference all three.
			if (item == null)
			{
				throw new System.ArgumentNullException("item", "item is null");
			}

			if (item.Target == null)
			{
				throw new System.ArgumentNullException("item", "item.Target is null");
			}

			if (item.Detail == null)
			{
				throw new System.ArgumentNullException("item", "item.Detail is null");
			}
			#endregion

			//イベントモニタ除外の確認
			if (disableMonitorProviders.Contains(item.ProviderId)) {
				Logger(DLevel.TRACE, "This event : Disable. (ProviderID) : " + item.ProviderId);
				return;
			}
			// RunOnlyPolicyInfo events skip the log-only shortcut and go on to full processing.
			if (onlyEventLoggingProviders.Contains(item.ProviderId) && !item.RunOnlyPolicyInfo)
			{
				Logger(DLevel.TRACE, "This event : OnlyEventLogging. (ProviderID) : " + item.ProviderId);
				// Passing null history means the event log entry carries no history details.
				preProcessReport(item, null);
				item.RunPolicyInfo(); // ここの更新でマネージャにアップされる
				return;
			}
			string eventKey = item.ProviderId + ":" + item.Detail.Id;
			if (disableMonitorProviders.Contains(eventKey)) {
				Logger(DLevel.TRACE, "This event : Disable. (ProviderID+EventID) : " + eventKey);
				return;
			}
			if (onlyEventLoggingProviders.Contains(eventKey) && !item.RunOnlyPolicyInfo)
			{
				Logger(DLevel.TRACE, "This event : OnlyEventLogging. (ProviderID+EventID) : " + eventKey);
				preProcessReport(item, null);
				item.RunPolicyInfo(); // ここの更新でマネージャにアップされる
				return;
			}

			// GenerateExtraEvent may add derived events to pre.EventList; they follow the original
			// through the same path without being checked against the disable lists.
			PreprocessResourceEvent pre = new PreprocessResourceEvent(item);
			pre.GenerateExtraEvent();
			#region キュー か イベントハンドリング
			if (consumerThreads == null || consumerThreads.Count == 0)
			{	// resouce event handling
				// Inline path: pre-processing and recording run on the provider's thread, and the
				// result still goes to the analyze queue.
				ProcessEvent(item);
				foreach (ResourceEvent addEvent in pre.EventList)
				{
					ProcessEvent(addEvent);
				}
			}
			else
			{	// entry queue
				Queue<ResourceEvent> queue = eventQueue;

				int eventQueueCount;
				// Original and derived events are enqueued under one lock so they stay adjacent;
				// Pulse wakes one consumer blocked in doProcessEventQueue.
				lock (queue)
				{
					queue.Enqueue(item);
					foreach( ResourceEvent addEvent in pre.EventList ) {
						queue.Enqueue( addEvent );
					}
					eventQueueCount = queue.Count;
					if (eventQueueWaitingRecord < eventQueueCount)
					{
						eventQueueWaitingRecord = eventQueueCount;
					}
					Monitor.Pulse(queue);
				}

				// Called after releasing the queue lock, because it takes the part-time list lock
				// and may start a thread.
				managementPartTimeThread();
			}
			#endregion
		}

		#region create part time thread
		/// <summary>
		/// Adds one temporary consumer only when all of these hold: processing enabled, combined
		/// backlog of at least 10, backlog at least half the total thread count, sleep count at
		/// least a third of it, and fewer part-timers than permanent consumers. Example: 60
		/// consumers and 0 part-timers need a backlog of 30 or more and at least 20 sleepers.
		/// Failures are logged, never thrown.
		/// </summary>
		private static void managementPartTimeThread()
		{
			Thread consumer;

			try
			{
				// パートタイマースレッドの起動を設定
				if (!enableProcessEvent)
				{
					return;
				};

				// Queue counts are read without their locks, so these thresholds are approximate.
				if (eventQueue.Count + eventAnalyzeQueue.Count < 10)
				{
					return;
				}

				Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "event queue stat: waiting input:{0}_analyze:{5}, peak {1}_{6}  Thread:{2}+{3}(sleep {4})",
									eventQueue.Count.ToString(),
									eventQueueWaitingRecord,
									consumerThreads.Count.ToString(),
									partTimeThreads.Count.ToString(),
									eventConsumerSleepCount.ToString(),
									eventAnalyzeQueue.Count.ToString(),
									eventAnalyzeQueueWaitingRecord.ToString()));

				// 待っているイベントの数または解析待ちキューが本スレッドが実行しているジョブ数の半分以下の場合はスレッドを増やさない
				int currentExecueteCount = consumerThreads.Count + partTimeThreads.Count;
				// Integer division: with 7 threads the threshold is 3.
				if (eventQueue.Count + eventAnalyzeQueue.Count < currentExecueteCount / 2)
				{
					return;
				}
				// 各スレッドは待機時間を持っているので、その時間を消化しきれなくなった場合には、動的に増やす
				if (eventConsumerSleepCount < (currentExecueteCount) / 3)
				{
					return;
				}
				if (partTimeThreads.Count >= consumerThreads.Count)
				{
					// partTimeThreadsは、consumerThreadsの数以上存在してはいけない
					return;
				}


				Logger(DLevel.INFO, "PartTime Tread Create (" + partTimeThreads.Count.ToString() + "+1)");
				consumer = new Thread(new ThreadStart(processEventPartTimer));
				consumer.Name = "EventConsumer(PartTimer)";
				bool add = false;
				lock (partTimeThreads)
				{
					partTimeThreads.Add(consumer);
					if( partTimeThreads.Contains(consumer) ) {
						add = true;
					}
				}
				if (add == false)
				{
					Logger(DLevel.WARN, "PartTime Tread Create : List.Add ?");
				}
				// Started only after it is in the list, so its own removal in
				// processEventPartTimer can find it.
				consumer.Start();
			}
			catch (Exception e)
			{
				Logger(DLevel.FATAL, "PartTime Tread Create error...");
				LoggerOfException(DLevel.FATAL, e);
			}
		}
		#endregion

		/// <summary>
		/// Permanent consumer entry point; runs until the thread is aborted.
		/// </summary>
		private static void ProcessEvent()
		{
			processEventBase(processEventMode.infinite);
			return;
		}

		/// <summary>
		/// Runs a part-time consumer until processEventBase returns, then removes the thread from
		/// partTimeThreads, but only while processing is enabled; stop records whether the removal
		/// happened, for the log line.
		/// </summary>
		private static void processEventPartTimer()
		{
			DateTime start = System.DateTime.UtcNow;
			bool stop = false;
			try
			{
				processEventBase(processEventMode.partTimer);
			}
			finally
			{
				#region remove thread
				if (enableProcessEvent)
				{
					lock (partTimeThreads) {
						if (partTimeThreads.Contains(System.Threading.Thread.CurrentThread)) {
		                        partTimeThreads.Remove(System.Threading.Thread.CurrentThread);
						   stop = true;
						}
					}
				}
				#endregion
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "PartTimer Thread end... {0}[({1}) from {2}] (sleepEvent is {3})", partTimeThreads.Count.ToString(), stop.ToString(), start.ToLocalTime().ToLongTimeString(), eventConsumerSleepCount));
			}
		}

		private static void processEventOfNotAnalyzer()
		{
			processEventBase(processEventMode.NotAnalyze);
		}

		/// <summary>
		/// One loop shared by all consumer kinds. Infinite mode tries the analyze queue, then
		/// eventQueue, without blocking, and blocks on the analyze queue only when both were empty,
		/// so analysis wins over new events. Part-timers serve the longer queue first and block
		/// only when sleepers outnumber part-timers. NotAnalyze mode blocks on eventQueue alone.
		/// Exceptions other than abort are logged and the loop continues, so one bad event does not
		/// end a consumer.
		/// </summary>
		private static void processEventBase(processEventMode mode)
		{
			while (true)
			{
				#region 各メッセージを取り出して処理する
				try
				{
					bool doSomething = false;

					switch (mode)
					{
						case processEventMode.infinite:
							#region 永遠動作

							// Queueから取り出せたらとりあえず解析Queueにあるかどうか確認する
							doSomething = doProcessEventAnalyzeQueue(false);
							if (!doSomething)
							{
								doSomething = doProcessEventQueue(false);
							}
							if (!doSomething)
							{
								doProcessEventAnalyzeQueue(true);
							}
							break;
							#endregion
						case processEventMode.partTimer:
							#region パートタイマー動作

							if (eventAnalyzeQueue.Count < eventQueue.Count)
							{
								doSomething = doProcessEventQueue(false);
								if (!doSomething)
								{
									doSomething = doProcessEventAnalyzeQueue(false);
								}
							}
							else
							{
								doSomething = doProcessEventAnalyzeQueue(false);
								if (!doSomething)
								{
									doSomething = doProcessEventQueue(false);
								}
							}
							if (doSomething == false && eventConsumerSleepCount > partTimeThreads.Count)
							{
								doProcessEventAnalyzeQueue(true);
							}
							break;
							#endregion
						case processEventMode.NotAnalyze:
							#region 解析してからInvokeさせる

							doProcessEventQueue(true);
							break;
							#endregion
						default:
							break;
					}

					#region キューが空き：キャッシュ消し
					// Whichever thread first finds both queues empty enters cleanCache, which can
					// keep it busy for minutes; afterwards a part-timer leaves the loop when
					// sleepers are fewer than part-timers.
					if (eventQueue.Count + eventAnalyzeQueue.Count == 0)
					{
						cleanCache();
						if (mode == processEventMode.partTimer)
						{
							if (eventConsumerSleepCount < partTimeThreads.Count)
							{
								// パートタイマースレッドは常駐しないように追加行うスレッドのチェックも行う
								break;
							}
						}
					}
					#endregion
				}
				catch (ThreadAbortException) {
					// これは止まれという通知
					Logger(DLevel.INFO, " receive ThreadAbortException...");
					break;
				}
				catch (Exception e)
				{
					Logger(DLevel.FATAL, "ProcessEvent Exception!");
					LoggerOfException(DLevel.FATAL, e);
					Logger(DLevel.INFO, "ProcessEvent return loop...");
					// 再度ループするときに ThreadAbortException は受け取ることは間違いないので、したっぱの例外でいきなり死なないように...の予定
				}
				#endregion
			}
			return;
		}

		/// <summary>
		/// Takes one event from eventQueue and pre-processes it outside the lock. With wait false
		/// an empty queue returns false at once; with wait true the thread blocks until Happened
		/// pulses.
		/// </summary>
		private static bool doProcessEventQueue(bool wait)
		{
			ResourceEvent resourceEvent;
			int queueCount = 0;
			lock (eventQueue)
			{
				#region キューから取り出し
				// A loop rather than a single check, because another consumer may take the item
				// between the pulse and this thread getting the lock.
				while (eventQueue.Count == 0)
				{
					if (!wait)
					{
						return (false);	// no event
					}
					Monitor.Wait(eventQueue);
				}
				resourceEvent = eventQueue.Dequeue();
				queueCount = eventQueue.Count;
				#endregion
			}
			// queueCount is the length after this dequeue, taken under the lock; the other counts
			// in the message are read unlocked.
			if (queueCount > 10)
			{
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, " **** Wait Queue over 10... ({0}/{1})(event:{2} analyze:{3})", queueCount.ToString(), eventQueueWaitingRecord.ToString(), eventQueue.Count.ToString(), eventAnalyzeQueue.Count.ToString()));
			}

			ProcessEvent(resourceEvent);
			return (true);
		}

		/// <summary>
		/// Last "over 10" message logged, guarded by the analyze queue lock; used so the same
		/// message is not repeated.
		/// </summary>
		private static string waitQueueLogMessage = null;
		/// <summary>
		/// Same take-and-wait pattern as doProcessEventQueue, for the analyze queue. When more than
		/// 10 items remain, the message is logged only if it differs from the last one, and a drop
		/// to 10 or fewer resets it.
		/// </summary>
		private static bool doProcessEventAnalyzeQueue(bool wait)
		{
			analyzeItem item;

			string logMsg = null;
			lock (eventAnalyzeQueue)
			{
				#region キューから取り出し
				while (eventAnalyzeQueue.Count == 0)
				{
					if (!wait)
					{
						return (false);
					}
					Monitor.Wait(eventAnalyzeQueue);
				}
				item = eventAnalyzeQueue.Dequeue();
				if (eventAnalyzeQueue.Count > 10)
				{
					logMsg = string.Format(CultureInfo.CurrentCulture, " **** Wait AnalyzeQueue over 10... ({0}/{1})(event:{2} analyze:{3})", eventAnalyzeQueue.Count, eventAnalyzeQueueWaitingRecord, eventQueue.Count.ToString(), eventAnalyzeQueue.Count.ToString());
					if (logMsg.Equals(waitQueueLogMessage))
					{
						logMsg = null;
					}
					else
					{
						waitQueueLogMessage = logMsg;
					}
				}
				else
				{
					waitQueueLogMessage = null;
				}
				#endregion
			}
			if (!string.IsNullOrEmpty(logMsg))
			{
				Logger(DLevel.INFO, logMsg);
			}

			ProcessEventAnalyze(item);
			return (true);
		}

		/// <summary>
		/// Items ordered by due tick through analyzeWaitItemTickCountComparer; filled by
		/// AnalyzeWaitListAdd and drained front-first by processEventOfWaitingAnalyzer.
		/// </summary>
		private static List<analyzeWaitItem> analyzeWaitList = new List<analyzeWaitItem>();

		/// <summary>
		/// Seconds per cycle of the waiting-analyzer thread; 1 gives a 1000 ms step.
		/// </summary>
		private static int analyzeWaitListStep = 1;
		#region analyzeWaitListに、ポリシーチェックで一定時間待機しなければならない要素を保管する
		/// <summary>
		/// 指定した処理待ち項目を、待ち時刻の順になるようにanalyzeWaitListへ挿入する
		/// </summary>
		/// <param name="entryData">解析待ち入力情報を含む要素オブジェクト</param>
		private static void AnalyzeWaitListAdd(analyzeWaitItem entryData)
		{
			// Stopwatches sort and pureEntry are reset right after StartNew, so they only add up
			// the bracketed phases inside the lock.
			DateTime global_top = System.DateTime.UtcNow;
			Stopwatch sort = Stopwatch.StartNew();
			sort.Reset();
			Stopwatch pureEntry = Stopwatch.StartNew();
			pureEntry.Reset();
			string LockStopwatch = "";
			int current = 0;
			Stopwatch total = Stopwatch.StartNew();
			int i = 0;
			lock (analyzeWaitList)
			{
				TimeSpan s2 = total.Elapsed;
				LockStopwatch = s2.TotalMilliseconds.ToString();
				pureEntry.Start();
				analyzeWaitItemTickCountComparer comparer = new analyzeWaitItemTickCountComparer();
				bool inserted = false;
				// Scans from the tail for the last item not due after the new one and inserts
				// right behind it, so equal due times keep arrival order and the common
				// later-than-all case needs one compare.
				for (i = analyzeWaitList.Count - 1; i > -1; i--)
				{
					if (comparer.Compare(entryData, analyzeWaitList[i]) >= 0)
					{
						pureEntry.Stop();
						sort.Start();
						analyzeWaitList.Insert(i + 1, entryData);
						sort.Stop();
						inserted = true;
						break;
					}
				}
				// No element compared as earlier or equal, so the new item goes to the front.
				if (!inserted)
				{
					#region loopの先頭から最後まで_entetyDataの時刻の方が若かった
					pureEntry.Stop();
					sort.Start();
					analyzeWaitList.Insert(0, entryData);
					sort.Stop();
					#endregion
				}
				current = analyzeWaitList.Count;
			}
			total.Stop();
			TimeSpan tsort = sort.Elapsed;
			TimeSpan tentry = pureEntry.Elapsed;
			TimeSpan ttotal = total.Elapsed;

			// Only the first threshold that is over 10 ms produces a warning; otherwise a trace
			// line is written.
			if( tentry.TotalMilliseconds > 10 ) {
				Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "[{0}] analyzeWaitList sort time is too long! lock:[{5}] sort:[{1}] entry:[{2}] total:[{3}] ({4})  index={6}", entryData.Data.item.EventNumber, tentry.TotalMilliseconds.ToString(), tsort.TotalMilliseconds.ToString(), ttotal.TotalMilliseconds.ToString(), current.ToString(), LockStopwatch, i.ToString()));
				return;
			}
			if (tsort.TotalMilliseconds > 10)
			{
				Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "[{0}] analyzeWaitList entryList time is too long! lock:[{5}] sort:[{1}] entry:[{2}] total:[{3}] ({4})  index={6}", entryData.Data.item.EventNumber, tentry.TotalMilliseconds.ToString(), tsort.TotalMilliseconds.ToString(), ttotal.TotalMilliseconds.ToString(), current.ToString(), LockStopwatch, i.ToString()));
				return;
			}
			if (ttotal.TotalMilliseconds > 10)
			{
				Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "[{0}] analyzeWaitList total time is too long! lock:[{5}] sort:[{1}] entry:[{2}] total:[{3}] ({4}) {6} to {7}  index={8}", entryData.Data.item.EventNumber, tentry.TotalMilliseconds.ToString(), tsort.TotalMilliseconds.ToString(), ttotal.TotalMilliseconds.ToString(), current.ToString(), LockStopwatch, global_top.ToLocalTime().Millisecond.ToString(), System.DateTime.UtcNow.ToLocalTime().Millisecond.ToString(), i.ToString()));
				return;
			}
			Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "[{0}] analyzeWaitList Queue time ... lock:[{5}] sort:[{1}] entry:[{2}] Queue:[{3}] ({4})  index={6}", entryData.Data.item.EventNumber, tentry.TotalMilliseconds.ToString(), tsort.TotalMilliseconds.ToString(), ttotal.TotalMilliseconds.ToString(), current.ToString(), LockStopwatch, i.ToString()));
			return;
		}

		/// <summary>
		/// 解析前に、時間待ちを要求された項目を待たせておく
		/// </summary>
		private static void processEventOfWaitingAnalyzer()
		{
			// Each cycle refreshes the disable lists if flagged, logs queue sizes when they
			// change, moves due items from analyzeWaitList to the analyze queue, then sleeps for
			// the rest of the one-second step. longOne is the slowest scan so far; the warning
			// fires only when a new record is set.
			double longOne = 0;
			string currentMessage = null;
			while (true)
			{
				try
				{
					#region 状態をダンプする
					DateTime start = System.DateTime.UtcNow;


					UpdateDisableEventList();

					if (eventQueue.Count + eventAnalyzeQueue.Count + analyzeWaitList.Count > 0)
					{
						string msg = string.Format(CultureInfo.CurrentCulture, "monitor Queue/List Count: event={0} analyze={1} waitList={2}", eventQueue.Count.ToString(), eventAnalyzeQueue.Count.ToString(), analyzeWaitList.Count.ToString());
						// 状態が同じだったら止める
						if (msg != currentMessage)
						{
							Logger(DLevel.DEBUG, msg);
							currentMessage = msg;
						}
					}
					#endregion


					List<analyzeWaitItem> work = new List<analyzeWaitItem>();
					Stopwatch sw = Stopwatch.StartNew();
					lock (analyzeWaitList)
					{
						int now = GetTick();

						// The list is ordered, so the scan stops at the first item that is not yet
						// due.
						foreach (analyzeWaitItem i in analyzeWaitList)
						{
							if (i.entryTickCount < now)
							{
								// Tick has not wrapped since entry: a mark at or below the entry
								// tick means the mark wrapped past int.MaxValue and is not due
								// yet; otherwise the item is due once now reaches the mark.
								if (i.TickCountMark <= i.entryTickCount)
								{
									break;
								}
								if (now < i.TickCountMark)
								{
									break;
								}
								#region OK
								work.Add(i);
								#endregion
							}
							else
							{
								// The tick has wrapped since entry (now at or below the entry
								// tick), so an unwrapped mark has certainly passed.
								if (i.TickCountMark > i.entryTickCount)
								{
									work.Add(i);
								}
								else
								{
									// Wrapped mark: now minus int.MinValue is the time since the
									// wrap. Example: entry at int.MaxValue minus 1000 with Timer 5
									// gives mark 4000; at now = MinValue+3000 the offset 3000 is
									// below 4000 and the item waits, and at MinValue+4000 it is
									// due.
									if (unchecked(now - Int32.MinValue) < i.TickCountMark)
									{
										break;
									}
									#region OK
									work.Add(i);
									#endregion
								}
							}
						}
						#region 移動を決めた要素は、analyzeWaitListから削除
						// Removal happens after the scan because a List cannot be changed inside
						// foreach.
						foreach (analyzeWaitItem i in work)
						{
							analyzeWaitList.Remove(i);
						}
						#endregion
					}
					sw.Stop();
					if (sw.Elapsed.TotalMilliseconds > longOne)
					{
						Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "analyzeWaitList check time too long... {0}[mSec] ListCount={1} List->AnalyzeQueue={2}", sw.Elapsed.TotalMilliseconds.ToString(), analyzeWaitList.Count.ToString(), work.Count.ToString()));
						longOne = sw.Elapsed.TotalMilliseconds;
					}

					#region analyzeWaitListから取り出した要素をAnalyzeQueueへ移す
					// Each item is enqueued with its own lock and pulse, and the part-time check
					// runs once per item.
					foreach (analyzeWaitItem i in work)
					{
						lock (eventAnalyzeQueue)
						{
							eventAnalyzeQueue.Enqueue(i.Data);
							int eventAnalyzseQueueCount = eventAnalyzeQueue.Count;
							if (eventAnalyzeQueueWaitingRecord < eventAnalyzseQueueCount)
							{
								eventAnalyzeQueueWaitingRecord = eventAnalyzseQueueCount;
							}
							Monitor.Pulse(eventAnalyzeQueue);
						}

						managementPartTimeThread();
					}
					#endregion

					#region 処理時間分スリープする
					// Sleeps out the rest of the step. Example: a 120 ms cycle sleeps 880 ms; a
					// cycle over 1000 ms only yields with Sleep(0).
					TimeSpan toSleep = System.DateTime.UtcNow.Subtract(start);

					if (toSleep.TotalMilliseconds > analyzeWaitListStep * 1000)
					{
						Logger(DLevel.WARN, "analyzeWaitList time ...?: " + toSleep.TotalMilliseconds.ToString() + "[mSec]");
						Thread.Sleep(0);
					}
					else
					{
						Thread.Sleep((analyzeWaitListStep * 1000) - (int)toSleep.TotalMilliseconds);
					}
					#endregion
				}
				catch (ThreadAbortException)
				{
					Logger(DLevel.DEBUG, " receive ThreadAbortException...");
					break;
				}
				catch (Exception e)
				{
					// Other exceptions are logged and the loop goes on, so the thread keeps
					// running.
					Logger(DLevel.WARN, "processEventOfWaitingAnalyzer Exception?");
					LoggerOfException(DLevel.WARN, e);
					// システムファイル入れ替えとか、そういう場合のために
					// 永遠に止まらないコードにしないとそこで止まってしまう
				}
			}
		}
		#endregion
		/// <summary>
		/// Set while one thread is inside cleanCache so other consumers return immediately.
		/// </summary>
		private static bool cleanCacheDo = false;

		/// <summary>
		/// Runs on at most one consumer at a time. It refreshes the record pattern and cache
		/// parameters, then repeats rounds while eventQueue stays empty. Each round sleeps ten
		/// times 30 s, returning as soon as events arrive, then cleans every UUID in every index
		/// with a 100 ms pause between them. It returns once a round reports no cached entries, and
		/// finally clears the busy flag.
		/// </summary>
		private static void cleanCache()
		{
			#region cache clean only 1 thread
			lock (typeof(EventCache))
			{
				if (cleanCacheDo)
				{
					return;
				}
				cleanCacheDo = true;
			}
			#endregion

			try
			{

				// -1 differs from any sum, so the first round always logs.
				int oldOne = -1;
				updateDisableRecordPattern();
				EventCache.UpdateEventCacheParameter();
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, " EventCache : {0}events/UUID  HoldTime={1}[min]", EventCache.MaxCount.ToString(), EventCache.HoldTime.ToString()));
				while (eventQueue.Count == 0)
				{
					for (int i = 0; i < 10; i++)
					{	// 30秒ごとに起きて、10回繰り返す
						Thread.Sleep(30 * 1000);
						if (eventQueue.Count > 0)
						{
							Logger(DLevel.TRACE, " ---- cleanCache break. (eventQueue.Count > 0)");
							return;
						}
					}

					Logger(DLevel.TRACE, " ---- cleanCache start...");
					int onCacheCount = 0;
					foreach (int index in EventCache.GetIndexTable())
					{
						foreach (Guid uuid in EventCache.GetUuidList(index))
						{
							int ret = EventCache.CleanupCache(uuid);
							// Saturating add: for onCacheCount = int.MaxValue-5 and ret = 10 the
							// sum is clamped to int.MaxValue.
							if (onCacheCount > int.MaxValue - ret)
							{
								onCacheCount = int.MaxValue;
							}
							else
							{
								onCacheCount += ret;
							}
							Thread.Sleep(100);
						}
					}
					if (onCacheCount != oldOne)
					{
						Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, " ---- cleanCache: now = {0} / IndexTable = {1} / UUID = {2}", onCacheCount.ToString(), EventCache.IndexTableCount.ToString(), EventCache.Count.ToString()));
						oldOne = onCacheCount;
					}
					if (onCacheCount < 1)
					{
						Logger(DLevel.TRACE, " ---- cleanCache end. (onCacheCount = 0)");
						return;
					}
				}
			}
			finally
			{
				cleanCacheDo = false;
			}
		}

		private static bool disableRecordForUnknownTargetEvent = false;
		private const string disableRecordForUnknownTargetEvent_Key = "EventRecord_Disable_UnknownTarget";

		private static bool disableRecordForUnmappedEvent = false;
		private const string disableRecordForUnmappedEvent_Key = "EventRecord_Disable_UnmappedEvent";

		private static bool disableRecordForNotWatchedEvent = false;
		private const string disableRecordForNotWatchedEvent_Key = "EventRecord_Disable_NotWatchedEvent";
		/// <summary>
		/// Reads the three record-suppression flags from general parameters. Keys must match
		/// exactly; values count as true only when they upper-case to "TRUE", and a missing key
		/// means false. Results go to temporaries first, so a failed read leaves all three flags as
		/// they were; the scan stops once three matching keys were seen.
		/// </summary>
		private static void updateDisableRecordPattern()
		{
			try
			{
				bool tmpDisableRecordForUnknownTargetEvent = false;
				bool tmpDisableRecordForNotWatchedEvent = false;
				bool tmpDisableRecordForUnmappedEvent = false;
				int countDown = 3;

				using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
					var setting = dao.Enumerate();
					foreach (Model.GeneralParameter eachSetting in setting)
					{
						switch (eachSetting.ParameterKey)
						{
							case disableRecordForUnknownTargetEvent_Key:
								if (eachSetting.Value.ToUpper() == "TRUE")
								{
									tmpDisableRecordForUnknownTargetEvent = true;
								}
								countDown--;
								break;
							case disableRecordForNotWatchedEvent_Key:
								if (eachSetting.Value.ToUpper() == "TRUE")
								{
									tmpDisableRecordForNotWatchedEvent = true;
								}
								countDown--;
								break;
							case disableRecordForUnmappedEvent_Key:
								if (eachSetting.Value.ToUpper() == "TRUE")
								{
									tmpDisableRecordForUnmappedEvent = true;
								}
								countDown--;
								break;
							default:
								break;
						}
						if (countDown < 1)
						{
							break;
						}
					}
				}
				#region 性質を掌握してとりあえずフラグを更新
				// Only a change is applied and logged, so repeated refreshes from cleanCache stay
				// quiet.
				if (disableRecordForUnknownTargetEvent != tmpDisableRecordForUnknownTargetEvent)
				{
					disableRecordForUnknownTargetEvent = tmpDisableRecordForUnknownTargetEvent;
					EventListLogger(DLevel.DEBUG, "update : disableRecordForUnknownTargetEvent is " + disableRecordForUnknownTargetEvent.ToString());
				}
				if (disableRecordForNotWatchedEvent != tmpDisableRecordForNotWatchedEvent)
				{
					disableRecordForNotWatchedEvent = tmpDisableRecordForNotWatchedEvent;
					EventListLogger(DLevel.DEBUG, "update : disableRecordForNotWatchedEvent is " + disableRecordForNotWatchedEvent.ToString());
				}
				if (disableRecordForUnmappedEvent != tmpDisableRecordForUnmappedEvent)
				{
					disableRecordForUnmappedEvent = tmpDisableRecordForUnmappedEvent;
					EventListLogger(DLevel.DEBUG, "update : disableRecordForUnmappedEvent is " + disableRecordForUnmappedEvent.ToString());
				}
				#endregion
			}
			catch (Exception ex)
			{
				LoggerOfException(DLevel.WARN, ex);
			}
		}

		#region event preprocess

		/// <summary>
		/// Resolves the target and records the event; returns true when the event should go on to
		/// analysis. The GUID comes from the UUID through EventCache, else from item.Target.Guid,
		/// and device events without one are resolved through a custom object search. False is
		/// returned for an unmapped event that is being suppressed (unless RunOnlyPolicyInfo) and
		/// for any event whose target stays unknown.
		/// </summary>
		private static bool preProcessEvent(ResourceEvent item, out Guid targetGuid, out Guid targetUuid, out Model.EventHistory eh)
		{
			targetGuid = Guid.Empty;
			targetUuid = Guid.Empty;
			eh = null;
			ElementType targetType = ElementType.Unknown;

			#region Get targetGuid
			try
			{
				targetUuid = item.Target.Uuid;
				TimeSpan uuidToGuid = new TimeSpan(0);
				if (targetUuid != Guid.Empty)
				{
					DateTime global_top = DateTime.UtcNow;
					targetGuid = EventCache.GetCmdbGuidByUuid(item.Target.Uuid);
					uuidToGuid = System.DateTime.UtcNow.Subtract(global_top);
				}
				if ( Guid.Empty == targetGuid )
				{
					DateTime global_top = DateTime.UtcNow;
					targetGuid = item.Target.Guid;
					TimeSpan guidToGuid = System.DateTime.UtcNow.Subtract(global_top);
					Logger(DLevel.TRACE, "xxxxxx cannot UUID->GUID... [" + targetGuid.ToString() + "] Uuid(" + uuidToGuid.TotalMilliseconds.ToString() + "[mSec]) Guid(" + guidToGuid.TotalMilliseconds.ToString() + "[mSec])");
				}
				else
				{
					// The resolved GUID is written back onto the event target, so later steps see
					// it there.
					item.Target.Guid = targetGuid;
					Logger(DLevel.TRACE, "oooooo success UUID->GUID   [" + targetGuid.ToString() + "] Uuid(" + uuidToGuid.TotalMilliseconds.ToString() + "[mSec])");
				}
			}
			catch (Exception ex)
			{
				Logger(DLevel.DEBUG, " item.Target.Guid Exception! : " + ex.Message);
				LoggerOfException(DLevel.DEBUG, ex);
			}
			#endregion
			// The device path only runs when no GUID was found; a device event with a GUID is
			// treated like any other event.
			if (targetGuid == Guid.Empty && isDeviceEvent(item))
			{
				Model.CustomObject co = null;
				co = CustomObjectManagement.SearchCustomObject(item);
				if (co != null)
				{
					item.DeviceName = getDeviceName(co);
					item.Identifier = co.Identifier.ToString();
					item.Target.Guid = co.Identifier;
					targetGuid = getTargetDeviceGuid(item, co, ref targetType);
					Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] targetGuid({1}) item.DeviceName({2})", item.EventNumber, targetGuid.ToString(), item.DeviceName));
				}
			}
			else if (targetGuid != Guid.Empty && isMachineEvent(item))
			{
				targetType = ElementType.Machine;
			}
			#region save:bool
			bool eventNoProps = false;
			try
			{
				// The branches are exclusive: the unmapped check wins, and only it sets
				// eventNoProps; in the unknown-target branch eh stays null and processing
				// continues.
				if (disableRecordForUnmappedEvent && !EventMap.IsEntry(item.ProviderId, item.Detail.Id))
				{
					Logger(DLevel.DEBUG, "This is unknown event. and disable flag is true. so skip eventRecorder");
					eventNoProps = true;
				}
				else if (disableRecordForUnknownTargetEvent && targetGuid == Guid.Empty)
				{
					Logger(DLevel.DEBUG, "This is unknown Target event. and disable flag is true. so skip eventRecorder");
				}
				else
				{
					Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "[{0}] targetGuid({1}) targetType({2})", item.EventNumber, targetGuid.ToString(), targetType.ToString()));
					eh = eventRecorder.Add(item, targetGuid, targetUuid, targetType);
				}
			}
			catch (Exception ex)
			{
				Logger(DLevel.WARN, " eventRecorder.Add Exception! : " + ex.Message);
				LoggerOfException(DLevel.DEBUG, ex);
			}
			#endregion
			#region report:bool?
			string logMessage = string.Format(CultureInfo.CurrentCulture, "[{0}] Happened : Provider[{1}] eventID[{2}] IsVM[{3}] TargetUuid[{4}] RunOnlyPolicyInfo[{5}]",
													item.EventNumber,
													item.ProviderId,
													item.Detail.Id,
													item.IsVM,
													targetUuid,
													item.RunOnlyPolicyInfo);
			Logger(DLevel.DEBUG, logMessage);
			logMessage = string.Format(CultureInfo.CurrentCulture, "[{0}] Target   : {1}", item.EventNumber, item.Target.LogMessage);
			Logger(DLevel.DEBUG, logMessage);
			logMessage = string.Format(CultureInfo.CurrentCulture, "[{0}] message  : {1}", item.EventNumber, item.Detail.Messages);
			Logger(DLevel.INFO, logMessage);

			// Stops unmapped, suppressed events here; RunOnlyPolicyInfo events continue despite
			// the flag.
			if (eventNoProps && !item.RunOnlyPolicyInfo)
			{
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] This is unknown event", item.EventNumber));
				item.RunPolicyInfo();
				return (false);
			}

			// An unknown target ends processing; the history entry is finished with a no-action
			// message unless recording of such events is disabled.
			if (targetGuid == Guid.Empty)
			{
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] {1}", item.EventNumber, Resource.UnknownTargetNoAction));
				if (!disableRecordForUnknownTargetEvent)
				{
					// Target Unknown
					DataAccess.ManagementLog.UpdateEventHistoryFin(item.EventNumber, EventHistoryLevel.INFO, Resource.UnknownTargetNoAction);
				}
				// Target Unknown
				return (false);
			}
			// Device events and analysis-only events do not update hardware parts status.
			if (!isDeviceEvent(item) && !item.RunOnlyPolicyInfo)
			{
				updateHardwarePartsStatus(item, targetGuid);
			}
			#endregion
			preProcessReport(item, eh);
			return (true);
		}

		private static bool isDeviceEvent(ResourceEvent item)
		{
			return (item.TargetDevice != null && item.TargetDevice.Ip != null);
		}

		/// <summary>
		/// Called only when a GUID is known. For "systemmonitorevent" (compared in lower case) the
		/// target GUID decides, for "optimizedplacement" the answer is false, and for any other
		/// provider a non-empty target UUID decides.
		/// </summary>
		private static bool isMachineEvent(ResourceEvent item)
		{
			switch (item.ProviderId.ToLower())
			{
				case "systemmonitorevent": // Lost_Heartbeat, Heartbeat_recovery, Down　イベント ProviderIDを利用する方法_レジストリ監視追加しているので吐いてくる 念のため保険でGUIDのチェックも行う
					if (item.Target.Guid != Guid.Empty)
					{
						return (true);
					}
					return (false);
				case "optimizedplacement":// ここからはこないと思う
					return (false);
				default:
					break;
			}
			if (item.Target.Uuid != Guid.Empty)
			{
				return (true);
			}
			return (false);
		}

		/// <summary>
		/// The product name is used only when a device id is set; otherwise the object's name, and
		/// as a last resort its IP address text.
		/// </summary>
		private static string getDeviceName(Model.CustomObject co)
		{
			if (co.DeviceId != Guid.Empty && !string.IsNullOrEmpty(co.ProductName))
			{
				return (co.ProductName);
			}
			else if (!string.IsNullOrEmpty(co.Name))
			{
				return (co.Name);
			}
			return (co.IPAddress.ToString());
		}

		/// <summary>
		/// TargetModel's ElementId wins, and its type sets DiskVolume or StoragePool. Otherwise
		/// DeviceId is returned if set, else the custom object's Identifier.
		/// </summary>
		private static Guid getTargetDeviceGuid(ResourceEvent resourceEvent, Model.CustomObject co, ref ElementType targetType)
		{
			if (resourceEvent.TargetDevice.TargetModel != null)
			{
				if (resourceEvent.TargetDevice.TargetModel.GetType() == typeof(Model.DiskVolume))
				{
					targetType = ElementType.DiskVolume;
				}
				else if ( resourceEvent.TargetDevice.TargetModel.GetType() == typeof(Model.StoragePool) )
				{
					targetType = ElementType.StoragePool;
				}
				return (resourceEvent.TargetDevice.TargetModel.ElementId);
			}
			else if (co.DeviceId != Guid.Empty)
			{	// targetモデル情報がなくデバイスGUIDが分かっている。
				// With a device id but no target model, a disk array source wins over a network
				// device source; with neither, targetType keeps its incoming value.
				if (co.SrcDiskArray != null)
				{
					targetType = ElementType.DiskArray;
				}
				else if (co.SrcNetworkDevice != null)
				{
					targetType = ElementType.NetworkDevice;
				}
			}
			else
				{
				targetType = ElementType.CustomObject;
			}
			if (co.DeviceId != Guid.Empty) 
				{
					return (co.DeviceId);
				}
			return (co.Identifier);
		}

		/// <summary>
		/// Exceptions are logged and swallowed so a status update failure does not stop the event
		/// from being reported and analyzed.
		/// </summary>
		private static void updateHardwarePartsStatus(ResourceEvent item, Guid targetGuid)
		{
			try
			{
				DataAccess.HardwarePartsStatusSetting.UpdateHardwarePartsStatusByEvent(targetGuid, item.ProviderId, item.Detail.Id);
			}
			catch (Exception ex)
			{
				Logger(DLevel.WARN, " UpdateHardwarePartsStatusByEvent Exception! : " + ex.Message);
				LoggerOfException(DLevel.DEBUG, ex);
			}
		}

		/// <summary>
		/// Writes the 51x/52x event log entry. Analysis-only events and keys in the record-disable
		/// list produce nothing. The id is 512 for Error, 511 for Warning and 510 otherwise, plus
		/// 10 for VM events, so a VM warning gives 521.
		/// </summary>
		private static void preProcessReport(ResourceEvent item, Model.EventHistory eh)
		{
			if (item.RunOnlyPolicyInfo)
			{
				// 解析のためだけの経路
				return;
			}
			//イベントログ記録除外の確認
			if (disableRecordEventLog.Contains(item.ProviderId))
			{
		Logger(DLevel.TRACE, "This event : Disable. (ProviderID) : " + item.ProviderId);
				return;
			}
			string eventKey = item.ProviderId + ":" + item.Detail.Id;
			if (disableRecordEventLog.Contains(eventKey))
			{
				Logger(DLevel.TRACE, "This event : Disable. (ProviderID+EventID) : " + eventKey);
				return;
			}

			try
			{
				EventLogEntryType eventType = DataAccess.HardwarePartsStatusSetting.ConvertEventType(item.ProviderId, item.Detail.Id);
				int eventId = 510;
				switch (eventType)
				{
					case EventLogEntryType.Error:
						eventId = 512;
						break;
					case EventLogEntryType.Warning:
						eventId = 511;
						break;
					case EventLogEntryType.Information:
						eventId = 510;
						break;
					default:
						eventId = 510;
						break;
				}
				if (item.IsVM)
				{
					eventId = eventId + 10;
				}
				string message = Resource.FoundEvent;
				message += "\n" + String.Format(CultureInfo.CurrentCulture, Resource.FoundEventTarget, item.Target.LogMessage);
				message += "\n" + String.Format(CultureInfo.CurrentCulture, Resource.FoundEventMessage, item.Detail.Messages);
				// ReportType is set before the Error-to-Warning downgrade below, so the history
				// details still see Error.
				if (eh != null)
				{
					DataAccess.ReportMessage rm = new DataAccess.ReportMessage(eh);
					rm.ReportType = eventType;
					message = message + rm.InfomationMessage;
				}
				// Error events are written with Warning entry type, while the id keeps the Error
				// value 512 or 522.
				if (eventType == EventLogEntryType.Error)
				{
					eventType = EventLogEntryType.Warning;
				}
				EscalationAction.RequestEventLogEntry(null, message, eventType, eventId);
			}
			catch (Exception ex)
			{
				Logger(DLevel.WARN, " ID = 51x/52x Eventlogging Exception! : " + ex.Message);
				LoggerOfException(DLevel.DEBUG, ex);
			}
		}
		#endregion // event preprocess

		/// <summary>
		/// Wait-list entry that turns the analyzer's requested wait in seconds into a due tick.
		/// </summary>
		private class analyzeWaitItem
		{
			/// <summary>
			/// analyzeWaitListに並べるためのメンバ
			/// </summary>
			public int Timer;
			/// <summary>
			/// Due tick; when OverCount is true it holds the milliseconds past int.MaxValue
			/// instead.
			/// </summary>
			public int TickCountMark;
			/// <summary>
			/// Tick at creation; used to tell whether the clock has wrapped since the item was
			/// queued.
			/// </summary>
			public int entryTickCount;
			/// <summary>
			/// True when adding the wait would have overflowed int, so TickCountMark holds the
			/// overflow part.
			/// </summary>
			public bool OverCount;
			public analyzeItem Data;
			public analyzeWaitItem(analyzeItem data, int timer)
			{
				Timer = timer;
				Data = data;
				int current = GetTick();
				entryTickCount = current;
				// Example without overflow: current 1,000,000 and Timer 30 give mark 1,030,000;
				// near int.MaxValue the else branch stores the overflowed part and sets OverCount.
				if (Int32.MaxValue - Timer * 1000 > current)
				{
					TickCountMark = current + Timer * 1000;
				}
				else
				{
					TickCountMark = Timer * 1000 - (Int32.MaxValue - current);
					OverCount = true;
				}
			}
		}

		#region analyzeWaitListのSort機能
		private class analyzeWaitItemTickCountComparer : IComparer<analyzeWaitItem>
		{
			public analyzeWaitItemTickCountComparer()
			{
			}
			/// <summary>
			/// Items on the same side of the wrap compare by their marks. A wrapped mark sorts
			/// after an unwrapped one, unless the unwrapped mark lies below the wrapped item's
			/// entry tick; then the unwrapped item belongs to the next cycle and the wrapped one
			/// sorts first.
			/// </summary>
			public int Compare(analyzeWaitItem x, analyzeWaitItem y)
			{
				if (x.OverCount == y.OverCount)
				{
					return x.TickCountMark - y.TickCountMark;
				}
				if (x.OverCount)
				{
					// x overcount = T
					// y overcount = F
					// true: MINUS <= LEFT=smaller
					// false RIGHT=smaller => PLUS
					if (x.TickCountMark > y.TickCountMark) return x.TickCountMark - y.TickCountMark;
					if (x.entryTickCount > y.TickCountMark) return x.TickCountMark - y.TickCountMark;
					return x.TickCountMark + (Int32.MaxValue - y.TickCountMark);
				}

				if (x.TickCountMark > y.TickCountMark) return x.TickCountMark - y.TickCountMark; // LEFT=bigger RIGHT=smaller => PLUS
				if (y.entryTickCount > x.TickCountMark) return x.TickCountMark - y.TickCountMark; // LEFT=smaller RIGHT=bigger => MINUS
				Logger(DLevel.DEBUG, "analyzeWaitItemTickCountComparer return -g x:" + x.TickCountMark.ToString() + " y:" + y.TickCountMark.ToString());
				return -(Int32.MaxValue - x.TickCountMark + y.TickCountMark);
			}
		}
		#endregion // analyzeWaitListのSort機能



		/// <summary>
		/// 解析時に必要な要素類をひとまとめにしたクラス
		/// </summary>
		private class analyzeItem
		{
			/// <summary>
			/// Fields carry the pre-processing results into analysis; data holds the analyzer when
			/// an item comes back from the wait list, so DoAnalysis continues on the same instance.
			/// </summary>
			public ResourceEvent item;
			public Guid targetGuid;
			public Guid targetUuid;
			public Model.EventHistory eh;
			public ResourceEventAnalyzer data;
			public analyzeItem(ResourceEvent item, Guid guid, Guid uuid, Model.EventHistory eh, ResourceEventAnalyzer data)
			{
				this.item = item;
				this.targetGuid = guid;
				this.targetUuid = uuid;
				this.eh = eh;
				this.data = data;
			}
		}

		private enum processEventMode
		{
			/// <summary>
			/// Blocks on the analyze queue when idle and serves eventQueue only when the analyze
			/// queue is empty.
			/// </summary>
			infinite,
			/// <summary>
			/// Temporary consumer that managementPartTimeThread creates under load; it ends once
			/// load falls.
			/// </summary>
			partTimer,
			/// <summary>
			/// Only pre-processes from eventQueue, blocking there.
			/// </summary>
			NotAnalyze
		}

		/// <summary>
		/// イベントの前処理を行い、解析キューに登録する
		/// </summary>
		/// <param name="item">リソースイベント</param>
		private static void ProcessEvent(ResourceEvent item)
		{
			// The event number is assigned here and keys every log line and history update for
			// this event.
			item.AssignEventNumber();
			Guid targetGuid = Guid.Empty;
			Guid targetUuid = Guid.Empty;
			Model.EventHistory eh = null;
			// False means the event is already finished (unknown target or suppressed), so nothing
			// is queued.
			if (!preProcessEvent(item, out targetGuid, out targetUuid, out eh))
			{
				return;
			}
			Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] eventAnalyzeQueue entry!", item.EventNumber));
			// A null analyzer tells ProcessEventAnalyze to create a new one.
			analyzeItem entry = new analyzeItem(item, targetGuid, targetUuid, eh, null);
			lock (eventAnalyzeQueue)
			{
				eventAnalyzeQueue.Enqueue(entry);
				int eventAnalyzeQueueCount = eventAnalyzeQueue.Count;
				if (eventAnalyzeQueueWaitingRecord < eventAnalyzeQueueCount)
				{
					eventAnalyzeQueueWaitingRecord = eventAnalyzeQueueCount;
				}
				Monitor.Pulse(eventAnalyzeQueue);
			}
			managementPartTimeThread();
		}

		/// <summary>
		/// Runs the policy analysis for one item. A waiting exception puts it on the wait list for
		/// SleepTime seconds, with the same analyzer kept for the next pass. No job finishes the
		/// history with a no-action message. Otherwise the target lock is taken if needed, and the
		/// job is wrapped in an unstarted thread registered in invokeJobThreadList and jobQueue for
		/// JobQueueKicker to start.
		/// </summary>
		private static void ProcessEventAnalyze(analyzeItem input)
		{
			ResourceEvent item = input.item;
			Guid targetGuid = input.targetGuid;
			Guid targetUuid = input.targetUuid;
			Model.EventHistory eh = input.eh;

			#region ポリシー解析

			ResourceEventAnalyzer re;
			if (input.data == null)
			{
				Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] DoAnalysis(new)", item.EventNumber));
				re = new ResourceEventAnalyzer(item, eh);
			}
			else
			{
				re = input.data;
			}

			try
			{
				re.DoAnalysis();
			}
			#endregion
			#region ポリシーが一定時間待ち
			catch (ResourceEventAnalyzer.PoliclyAnalyzeWaitingException pwe)
			{
				analyzeItem a_item = new analyzeItem(item, targetGuid, targetUuid, eh, re);
				analyzeWaitItem a_entryData = new analyzeWaitItem(a_item, pwe.SleepTime);
				AnalyzeWaitListAdd(a_entryData);
				return;
			}
			#endregion
			#region ジョブの解析結果と実施作業を行う
			Job job = re.MakeJob();
			if (job == null)
			{
				#region ジョブを実行しない
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] {1}", item.EventNumber, Resource.NoAction));
				// Without an analyzer message, the history is finished with a null message when
				// not-watched events are suppressed, otherwise with the no-action text.
				if (string.IsNullOrEmpty(re.NoActionMessage))
				{
					string message = null;
					if (!disableRecordForNotWatchedEvent)
					{
						message = Resource.NoAction;
					}
					DataAccess.ManagementLog.UpdateEventHistoryFin(item.EventNumber, EventHistoryLevel.INFO, message);
				}
				else
				{
					DataAccess.ManagementLog.UpdateEventHistoryFin(item.EventNumber, EventHistoryLevel.INFO, Resource.NoAction + " : " + re.NoActionMessage);
				}
				item.RunPolicyInfo(); // ここの更新でマネージャにアップされる
				#endregion
				return;
			}
			#endregion
			#region ジョブの実行

			if (!string.IsNullOrEmpty(re.DoActionMessage))
			{
				DataAccess.ManagementLog.InformationLog(item.EventNumber, EventHistoryLevel.INFO, re.DoActionMessage);
			}

			#region ロック
			bool lockable = true;
			if (re.UseLock)
			{	// lockを要求されたらする
				lockable = false;
				// The type lock guards targetLockMap here and in InvokeJob; only one locking job
				// per target GUID may run at a time.
				lock (typeof(ResourceEventListener))
				{
					if (!targetLockMap.ContainsKey(targetGuid))
					{
						targetLockMap.Add(targetGuid, item.EventNumber);
						lockable = true;
					}
				}
			}
			// A busy target finishes the event as no action; it is not retried later.
			if (!lockable)
			{	// lockにあたった場合
				Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] {1}", item.EventNumber, Resource.TargetBusyNoAction));
				DataAccess.ManagementLog.UpdateEventHistoryFin(item.EventNumber, EventHistoryLevel.INFO, Resource.NoAction + " : " + Resource.TargetBusyNoAction);
				return;
			}

			#endregion

			InvokeJob invokeJobWork = new InvokeJob(targetGuid, item, job, re.UseLock);
			Thread invokeJobThread = new Thread(new ThreadStart(invokeJobWork.Invoke));
			int invokeJobThreadCount = 0;
			// The thread is listed before it is queued, so JobQueueKicker's running count (list
			// minus queue) never counts it as running too early.
			lock (invokeJobThreadList)
			{
				invokeJobThreadList.Add(invokeJobThread);
				invokeJobThreadCount = invokeJobThreadList.Count;
			}
			int jobQueueCountTmp = 0;
			lock (jobQueue)
			{	// entering in to jobQueue
				jobQueue.Enqueue(invokeJobThread);
				jobQueueCountTmp = jobQueue.Count;
				Monitor.Pulse(jobQueue);
			}
			// Peak counters are updated outside the locks and only appear in logs.
			if (invokeJobThreadMaxRecord < invokeJobThreadCount)
			{
				invokeJobThreadMaxRecord = invokeJobThreadCount;
			}
			if (jobQueueCountRecord < jobQueueCountTmp)
			{
				jobQueueCountRecord = jobQueueCountTmp;
			}
			Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "invokeJobThread count = {0} (record:{1}) jobQueue count = {2} (record:{3})", invokeJobThreadCount.ToString(), invokeJobThreadMaxRecord.ToString(), jobQueueCountTmp.ToString(), jobQueueCountRecord.ToString()));
			#endregion
		}

		/// <summary>
		/// ポリシーで指定された作業を実行するクラス
		/// </summary>
		private class InvokeJob
		{
			Job job;
			ResourceEvent item;
			Guid targetGuid;
			bool uselock;
			public InvokeJob(Guid targetGuid, ResourceEvent item, Job job, bool uselock)
			{
				this.targetGuid = targetGuid;
				this.item = item;
				this.job = job;
				this.uselock = uselock;
			}

			/// <summary>
			/// Runs the job between StartPolicyJob and EndPolicyJob. An abort cancels the job if it
			/// is not already cancelled. The finally block releases the target lock, so a failed
			/// job cannot block its target. Afterwards RunPolicyInfo is called, and the thread
			/// removes itself from invokeJobThreadList unless processing has been disabled.
			/// </summary>
			public void Invoke()
			{
				try
				{
					JobListener.Instance.StartPolicyJob();
					job.DoJob(true);
				}
				catch (ThreadAbortException) {
					// これはScheduleListernerかResourceEventListenerか
					Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] ThreadAbort... Job:({1})", item.EventNumber, job.JobId.ToString()));
					if (!job.IsCanceled)
					{
						job.Cancel();
						Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] ThreadAbort... Job({1}).Cancel ", item.EventNumber, job.JobId.ToString()));
					}
				}
				catch (Exception ex)
				{
					Logger(DLevel.FATAL, "InvokeJob Exception!");
					LoggerOfException(DLevel.FATAL, ex);
				}
				finally
				{
					if (uselock)
					{ // lockした項目はunlockする
						#region lockしたアイテムなのでロックを解除する
						lock (typeof(ResourceEventListener))
						{
							if (targetLockMap.ContainsKey(targetGuid))
							{
								targetLockMap.Remove(targetGuid);
							}
						}
						#endregion
					}
					JobListener.Instance.EndPolicyJob();
				}
				try
				{	
					Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] job[{1}] done ", item.EventNumber, job.JobId));
					item.RunPolicyInfo();	// ここの更新でマネージャにアップされる
					// During Unload the list is being iterated and cleared there, so the thread
					// does not remove itself.
					if (!enableProcessEvent)
					{
						return;
					};
					// invokeJobThreadListの自スレッドを殺す
					lock (invokeJobThreadList)
					{
						if (invokeJobThreadList.Contains(Thread.CurrentThread))
						{
							invokeJobThreadList.Remove(Thread.CurrentThread);
						}
					}
				}
				catch (Exception ex)
				{
					Logger(DLevel.FATAL, "InvokeJob afterInvoke Exception?");
					LoggerOfException(DLevel.FATAL, ex);
				}
			}
		}
		private static int checkTick = 0;
		/// <summary>
		/// Returns Environment.TickCount unchanged while checkTick is below 1. Otherwise ticks
		/// above 480000 are reduced modulo 480000, with exactly 0 mapped to int.MinValue, and
		/// values above 240000 are shifted near int.MaxValue. Example: 300000 becomes 2147303647.
		/// </summary>
		private static int GetTick()
		{	// System.Environment.TickCount を安全に使うためのメソッド
		
			#region 500日の長さのうちで発生するマイナス1秒の境界を調整
			// いままで普通に使ってたTickTimeに値を加算しているだけ
			int now = System.Environment.TickCount;
			if (checkTick < 1)
			{
				return (now);
			}
			// maxの方はMaxValueからあとすこしの時点でチェックする
			if (now > 480000)
			{	// min+
				now %= 480000;
				if (now == 0)
				{	// UPPER -> LOWER境界
					checkTick = 3;
					Logger(DLevel.INFO, " ===== TickTime int.Min ==========" + now.ToString());
					return (int.MinValue);		// UPPER -> LOWER
				}
			}
			if (now > 240000)
			{
				now += (System.Int32.MaxValue - 480000);	// int.MaxValue - 480000 : 2147003647
				if (checkTick != 2)
				{
					checkTick = 2;		// upper area
					Logger(DLevel.INFO, " ===== TickTime upper Area ==========" + now.ToString() + " Max=" + Int32.MaxValue.ToString());
				}
				return (now);
			}
			#endregion // 500日の長さのうちで発生するマイナス1秒の境界を調整
			if (checkTick != 1)
			{
				checkTick = 1;			// lower area
				Logger(DLevel.INFO, " ===== TickTime lower Area ==========" + now.ToString());
			}
			return (now);
		}

		#region class fields for peculiar
		/// <summary>
		/// Job threads created but not yet started, in analysis order; JobQueueKicker waits on this
		/// queue's monitor.
		/// </summary>
		private static Queue<Thread> jobQueue = new Queue<Thread>();
		/// <summary>
		/// Peak length of jobQueue; used only in logs.
		/// </summary>
		private static int jobQueueCountRecord = 0;
		/// <summary>
		/// jobQueueに入っているスレッドを起動する
		/// </summary>
		private static void JobQueueKicker()
		{
			Thread invokeJobThread;
			int invokeJobThreadCount;
			bool firstCheck;
			int currentJob;
			while (true)
			{
				try
				{
					invokeJobThread = null;
					lock (jobQueue)
					{	// dequeueする
						if (jobQueue.Count == 0)
						{
							Logger(DLevel.DEBUG, "jobQueue Wait...");
							Monitor.Wait(jobQueue);
						}
						invokeJobThread = jobQueue.Dequeue();
					}
					// A dequeued null is skipped rather than started.
					if (invokeJobThread == null)
					{
						continue;
					}
					firstCheck = true;
					while (true)
					{
						lock (invokeJobThreadList)
						{
							currentJob = invokeJobThreadCount = invokeJobThreadList.Count - jobQueue.Count;	// 重複カウント `jobQueueに入っている + invokeJobThreadListに入っている'
							if (invokeJobThreadCount < multiJobMax)
							{	// max以下
								break;		// 窒息するまでjobQueueからひたすら頂く
							}
						}
						// 受け入れられない状態
						if (firstCheck)
						{
							firstCheck = false;
							Logger(DLevel.WARN, "JobThread count over... wait(nowRun:" + currentJob.ToString() + " Max:" + multiJobMax.ToString() + " JobThread:" + invokeJobThreadList.Count.ToString() + " jobQueue:" + jobQueue.Count.ToString() + ")");
						}
						Thread.Sleep(100);
					}
					invokeJobThread.Start();
				}
				catch (ThreadAbortException)
				{
					// これはScheduleListernerかResourceEventListenerか
					Logger(DLevel.DEBUG, " receive ThreadAbortException...");
					break;
				}
				catch (Exception ex)
				{
					Logger(DLevel.WARN, "JobQueueKicker exception");
					LoggerOfException(DLevel.WARN, ex);
				}
			}
		}
		/// <summary>
		/// ポリシージョブを実行するスレッドのリスト
		/// </summary>
		private static List<Thread> invokeJobThreadList = new List<Thread>();
		/// <summary>
		/// ポリシージョブ実行スレッド数の最大記録
		/// </summary>
		private static int invokeJobThreadMaxRecord = 0;

		#region MultiJob-limit関係のログ(new)

		/// <summary>
		/// 同時に実行するポリシージョブ数の上限
		/// </summary>
		private static int multiJobMax = 200;

		#endregion

		/// <summary>
		/// Maps each target GUID to the event number whose job holds it; entries exist only for
		/// jobs whose analyzer set UseLock and are removed when the job ends.
		/// </summary>
		private static Dictionary<Guid, string> targetLockMap = new Dictionary<Guid, string>();//ターゲットによってスレッド処理を待たせる
		#endregion // class fields for peculiar

		/// <summary>
		/// Runs once per cycle on the waiting-analyzer thread. When the parameter-change flag is
		/// set, both disable lists are rebuilt and the flag is cleared only afterwards; if a
		/// rebuild throws, the flag stays set and the next cycle tries again.
		/// </summary>
		private static void UpdateDisableEventList()
		{

			try {
				if ( GeneralParameterKey.IsUpdateDisableEventMonitor ) {
					Stopwatch stopwatch = Stopwatch.StartNew();
					Logger( DLevel.INFO, "DisableEventList is updated" );
					resourceEventListener.makeListOfDisableMonitorProviders();		// イベント一時停止対象ProviderIDのリストを作成
					resourceEventListener.makeListOfDisableEventLogRecord();		// イベント記録対象外対象ProviderIDのリストを作成
					GeneralParameterKey.IsUpdateDisableEventMonitor = false;
					stopwatch.Stop();
					Logger( DLevel.TRACE, "UpdateDisableEventList End : " + stopwatch.ElapsedMilliseconds.ToString() + "[mSec]" );
				}
			} catch (Exception e) {
				Logger( DLevel.FATAL, "UpdateDisableEventList Exception!" );
				LoggerOfException( DLevel.FATAL, e );
			}
		}
	}
}
