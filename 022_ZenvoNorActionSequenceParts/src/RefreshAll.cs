/*
 * Refreshes all collected information through one InformationCollectors instance that lives as
 * long as the part. Invoke subscribes progress and message handlers, runs the full refresh, and
 * turns a canceled collection into a cancel exception. Cancel forwards to the collector, and
 * Dispose releases it.
 */
using System;
using System.Globalization;
using InformationCollectors = ZenvoNor.InformationCollect.InformationCollectors;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// Refreshオールのクラスです。
	/// </summary>
    [Sci("ActionSequence.Parts.RefreshAll", "FundamentalParts.dll")]
    [AccessibleAttribute]
    public class RefreshAll : PartBase, IDisposable
	{
		/// <summary>
		/// Created with the part and shared by Invoke, Cancel, ProgressChanged and Dispose.
		/// </summary>
		private InformationCollectors collectObj = new InformationCollectors();

		/// <summary>
		/// Refreshオールのインスタンスを初期化します。
		/// </summary>
		public RefreshAll() : base()
		{
			this.PartsDescription = Resource.RefreshAll_PartsDescription;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				collectObj.Dispose();
				// Finalization is suppressed only on the disposing path.
				GC.SuppressFinalize(this);
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Refreshオールを実行します。
		/// </summary>
		public override void Invoke()
		{
			try
			{
				// Handlers are attached before RefreshAll starts, so progress and messages raised
				// during the run reach this part.
				this.collectObj.ProgressChanged += new EventHandler(ProgressChanged);
				this.collectObj.MessageNotified += new EventHandler<ZenvoNor.MessageEventArgs>(this.MessageNotified);

				this.collectObj.RefreshAll();

				// Cancellation is detected only after RefreshAll returns, by reading the
				// collector's flag.
				if (this.collectObj.IsCanceled)
				{
					this.ThrowCancelException();
				}
			}
			catch (Exception ex)
			{
				// An exception from ThrowCancelException inside the try also passes through this
				// catch, so it is logged as an error before being rethrown.
				this.Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to refresh all information. Detail : {0}", ex.Message));
				throw;
			}
		}

		[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand)]
		public override void Cancel()
		{
			base.Cancel();

			// The part's own cancel runs first, then the collector is told to stop.
			if (null != this.collectObj)
			{
				this.collectObj.Cancel();
			}
		}

		/// <summary>
		/// 進行状況の通知イベントを処理します。
		/// </summary>
		private void ProgressChanged(object source, EventArgs args)
		{
			this.Logger(DLevel.Trace, "ProgressChanged[{0}]", this.collectObj.TotalProgress);
			// Copies the collector's total progress onto this part's Progress.
			this.Progress = this.collectObj.TotalProgress;
		}
	}
}
