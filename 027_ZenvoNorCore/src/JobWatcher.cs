/*
 * Cancels jobs that have stayed suspended for too long. The constructor reads the timeout in
 * seconds from the registry, falling back to 300. Invoke then loops every 10 seconds over the job
 * list of the first registered IJobListener, until it returns or the thread is aborted.
 */
using System;
using System.Threading;
using ZenvoNor;
using System.Globalization;
using Microsoft.Win32;
       
namespace ZenvoNor.Core
{
	internal class JobWatcher
	{
		private double interval = 300;
		public JobWatcher()
		{
            // RegistryInfo
            try
            {
                using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
                {
                    // A missing key or value, or text that does not parse, throws and lands in the
                    // catch below; zero or negative values are ignored, so interval always stays
                    // positive.
                    double value = double.Parse(key.GetValue("IntervalJobWatch").ToString());
                    if (value > 0)
                    {
                        interval = value;
                    }
                }
            }
            catch (Exception) 
            {
                JobListener.Logger(DLevel.INFO, "[JobWatcher] There is no registry setting(IntervalJobWatch), or may have incorrect data is registered. Default (300 seconds) is used.");
            }
		}

		public void Invoke()
		{
			Job locker = null; 
			try
			{
				JobListener.Logger(DLevel.INFO, string.Format("start JobWatcher thread. IntervalJobWatch:{0}", interval));
				IEventListener[] list = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
				if (list.Length == 0)
				{
					// With no listeners there are no jobs to check, so the thread ends at once.
					return;
				}

				IJobListener jobListener = null;
				foreach (IEventListener l in list)
				{
					jobListener = l as IJobListener;
					if (jobListener != null)
					{
						break;
					}
				}

				while (true)
				{
					Job[] jl = jobListener.GetJobList();
					foreach (Job j in jl)
					{
						bool lockTaken = false;
						try
						{
							// Holding the job's lock keeps the check and the cancel atomic against
							// other code that locks the same job; locker remembers the job so the
							// finally releases the one that was locked.
							Monitor.Enter(locker = j, ref lockTaken);

							DateTime canceledTime = j.SuspendTime.AddSeconds(interval);
							// Example: SuspendTime 10:00:00 with interval 300 gives canceledTime
							// 10:05:00, so the first pass after 10:05:00 cancels the job. MinValue
							// means the job is not suspended.
							if (j.SuspendTime != DateTime.MinValue
                                && canceledTime < DateTime.UtcNow) // When j.SuspendTime is not set, Job isn't cancelled.
							{
								// When canceledTime is passed, Job is cancelled as it is assumed that hangup occurred.
								JobListener.Logger(DLevel.TRACE1, string.Format(
                                    "JobWatcher: cancel job : jobid:{0}, SuspenedTime:{1}, NowTime:{2}", 
                                    j.JobId, j.SuspendTime.ToUniversalTime(), DateTime.UtcNow.ToUniversalTime()));

								jobListener.CancelJob(j,Resource.JobCancel);
							}
						}
						finally
						{
							if (lockTaken)
							{
								Monitor.Exit(locker);
							}
						}
					}

					Thread.Sleep(new TimeSpan(0, 0, 10));
				}
			}
			catch (ThreadAbortException)
			{
				JobListener.Logger(DLevel.INFO, "JobWatcher ThreadAbort");
				// ResetAbort stops the abort from being raised again at the end of this catch, so
				// the thread ends without an unhandled exception.
				Thread.ResetAbort();
			}
			catch (Exception e)
			{
			    JobListener.Logger(DLevel.ERROR, String.Format(
				  CultureInfo.CurrentCulture, "JobWatcher Exception!:{0}",
				  e.GetType().Name));
                JobListener.LoggerOfException(e);
			}
		}
	}
}
