/*
 * Starts and stops a fixed set of background worker threads when the module host loads and unloads
 * this module. Load calls startThreader, which first probes the license to decide whether two of
 * the workers run, then creates each worker's thread. runScheduleThread starts each thread and
 * records it in schedThread. Unload calls stopThreader, which walks that same list and aborts each
 * thread that is still alive. All access goes through the single static Instance.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor;

namespace ZenvoNor.Core
{
	[Module("JobScheduler")]
	public class JobScheduler : IModule
	{
		public static JobScheduler Instance { get { return instance; } }
		private static readonly JobScheduler instance = new JobScheduler();

		/// <summary>
		/// Filled only by runScheduleThread, and only after Start succeeds; stopThreader relies on
		/// it to find every worker it must abort.
		/// </summary>
		private List<ScheduleThreadInformation> schedThread = new List<ScheduleThreadInformation>();
		
		private class ScheduleThreadInformation
		{
			public Thread WorkerThread;
			/// <summary>
			/// When true, stopThreader polls every 100 ms until the thread has actually ended after
			/// Abort; when false, it aborts the thread and moves on at once.
			/// </summary>
			public bool IsWaitThreadStop;
			public string Description;
		}

		public string Name
		{
			get	{ return "JobScheduler"; }
		}

		public Version Version
		{
			get { return GetType().Assembly.GetName().Version; }
		}
		/// <summary>
		/// リスナインターフェース配列を取得する。
		/// </summary>
		public Type[] GetListenerInterface()
		{
			//自分のは登録しない
			return new Type[0];
		}
		/// <summary>
		/// BaseModuleNameを取得する。
		/// </summary>
		public string[] GetBaseModuleName()
		{
			// Collects the Name of each registered IJobListener that is also an IModule; listeners
			// that are not modules are skipped.
			List<string> ret = new List<string>();
			IEventListener[] list = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
			foreach (IEventListener l in list)
			{
				IJobListener jobListener = l as IJobListener;
				if (jobListener != null)
				{
					IModule m = jobListener as IModule;
					if (m != null)
					{
						ret.Add(m.Name);
					}
				}
			}

			return ret.ToArray();
		}
		
		public bool Install()
		{
			return true;
		}

		public bool Uninstall()
		{
			return true;
		}

		public bool Load()
		{
			this.startThreader();
			return true;
		}

		public bool Unload()
		{
			this.stopThreader();
			return true;
		}

		/// <summary>
		/// スレッドの開始
		/// </summary>
		private void runScheduleThread(Thread thread, string name)
		{
			runScheduleThread(thread, name, false);
		}

		/// <summary>
		/// スレッドの開始
		/// </summary>
		private void runScheduleThread(Thread thread, string name, bool wait)
		{
			if (thread == null)
			{
				return;
			}
			// The thread is started before it is recorded, so an exception from Start leaves it
			// out of schedThread.
			thread.Start();
			ScheduleThreadInformation info = new ScheduleThreadInformation();
			info.WorkerThread = thread;
			info.IsWaitThreadStop = wait;
			info.Description = name;
			schedThread.Add(info);
		}


		private void stopThreader()
		{
			foreach (ScheduleThreadInformation info in schedThread)
			{
				if (info.WorkerThread != null && info.WorkerThread.IsAlive)
				{
					JobListener.Logger(DLevel.TRACE5, info.Description);
					try
					{
						// Abort raises ThreadAbortException inside the worker; JobWatcher, for
						// one, catches it and calls ResetAbort so that its thread ends normally.
						info.WorkerThread.Abort();
						while (info.WorkerThread.IsAlive)
						{
							// Only MaintenanceHardwarePartsStatus is registered with wait set to
							// true, so it is the only worker whose end is awaited here.
							if (!info.IsWaitThreadStop)
							{
								break;
							}
							Thread.Sleep(100);
						}
					}
					catch(System.Security.SecurityException ex)
					{
						JobListener.LoggerOfException(ex);
						// A failure on one thread is logged and the loop goes on to the next, so
						// one bad thread does not stop the others from being aborted.
						continue;
					}
					catch(ThreadStateException ex)
					{ 
						JobListener.LoggerOfException(ex);
						continue;
					}
					catch(Exception ex)
					{
						JobListener.LoggerOfException(ex);
						continue;
					}
				}
			}
		}

		private void startThreader()
		{
			try
			{
				// Stays true unless Confirm throws LicenseException; any other exception is logged
				// and the edition is treated as NotCoreEdition.
				bool checkCoreEdition = true;
				try
				{
					DataAccess.License.Confirm(OptionLicenses.NotCoreEdition);
				}
				catch (LicenseException ex)
				{
					// CoreEdition
					checkCoreEdition = false;
					JobListener.Logger(DLevel.INFO, ex.Message + " : This is CoreEdition.");
				}
				catch (Exception ex)
				{
					// unexpected exception
					JobListener.LoggerOfException(ex);
					JobListener.Logger(DLevel.INFO, string.Format("Because the {0} was generated, it is treated in the NotCoreEdition mode.", ex.GetType().Name));
				}
				Thread thread;

				thread = new Thread(new MaintenanceCmdb(checkCoreEdition).Invoke);
				runScheduleThread(thread, "MaintenanceCmdb");

				// Collector and MaintenanceJobHistory run only outside CoreEdition. On a first
				// Load this gives 13 workers outside CoreEdition and 11 in CoreEdition, which is
				// the Count logged below.
				if (checkCoreEdition)
				{
					thread = new Thread(new Collector().Invoke);
					runScheduleThread(thread, "Collector");
				}
				if (checkCoreEdition)
				{
					thread = new Thread(new MaintenanceJobHistory().Invoke);
					runScheduleThread(thread, "MaintenanceJobHistory");
				}
				thread = new Thread(new DBApiAccessWatcher().Invoke);
				runScheduleThread(thread, "DBApiAccessWatcher");

				thread = new Thread(new SqlSessionWatcher().Invoke);
				runScheduleThread(thread, "SqlSessionWatcher");

				thread = new Thread(new CheckLicense().Invoke);
				runScheduleThread(thread, "CheckLicence");

				thread = new Thread(new ManagementLogWriter().Invoke);
				runScheduleThread(thread, "ManagementLogWriter");

				thread = new Thread(new JobWatcher().Invoke);
				runScheduleThread(thread, "JobWatcher");

				thread = new Thread(new EventLogWriter().Invoke);
				runScheduleThread(thread, "EventLogWriter");

				thread = new Thread(new MaintenanceHardwarePartsStatus().Invoke);
				runScheduleThread(thread, "MaintenanceHardwarePartsStatus", true);

				// Thread registration (Priority : Low)
				thread = new Thread(new PartsStatusNotifiedWorker().Invoke);
				thread.Priority = ThreadPriority.BelowNormal;
				runScheduleThread(thread, "PartsStatusNotifiedWorker");

				thread = new Thread(new ObjectCacheCleaner().Invoke);
				thread.Priority = ThreadPriority.BelowNormal;
				runScheduleThread(thread, "ObjectCacheCleaner");

				thread = new Thread(new RescueEventCollector().Invoke);
				thread.Priority = ThreadPriority.BelowNormal;
				runScheduleThread(thread, "RescueEventCollector");

				JobListener.Logger(DLevel.INFO, string.Format("Worker started. Count = {0}", schedThread.Count));
			}
			catch (Exception e)
			{
				// log out
				JobListener.LoggerOfException(e);
				// Rethrown after logging so that the host sees the startup failure; workers
				// started before the failure stay running and recorded.
				throw;
			}
		}
	}
}
