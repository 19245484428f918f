/*
 * Runs one storage collection as a background operation: Worker makes a CollectStorage, hands it
 * this operation's notified events, runs it, and reports its cancel flag and exception to the base
 * class. A thread abort counts as a cancellation with no exception.
 */
using System;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
	internal class CollectManager : NetAppOperationBase, ICollectManager
	{
		public CollectManager(Manager manager)
			: base(manager, true)
		{
		}

		protected override void Worker()
		{
			try
			{
				NetAppProviderLog.DebugLog(base.Name, DLevel.DEBUG, string.Format(Resources.TraceCollectManager, Resources.Start), new string[0]);
				CollectStorage collectStorage = new CollectStorage();
				// Done before Invoke so the copied events are in place for the run.
				collectStorage.CopyNotifiedEvents(this);
				collectStorage.Invoke();
				base.OperationCompleted(collectStorage.Canceled, collectStorage.Exception);
				NetAppProviderLog.DebugLog(base.Name, DLevel.DEBUG, string.Format(Resources.TraceCollectManager, Resources.End), new string[0]);
			}
			catch (ThreadAbortException)
			{
				NetAppProviderLog.DebugLog(base.Name, DLevel.DEBUG, string.Format(Resources.TraceOperationCanceled, base.Name), new string[0]);
				base.OperationCompleted(true, null);
			}
			catch (Exception e)
			{
				// OperationCompleted is not called on this path; the exception from ParseException
				// is thrown instead.
				throw NetAppOperationBase.ParseException(base.Name, e);
			}
		}
	}
}
