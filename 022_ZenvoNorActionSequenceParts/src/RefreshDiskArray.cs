/*
 * Refreshes hardware information for one disk array. Invoke takes the DiskArray parameter and
 * rereads it by identifier from stored data. It publishes the reread object as the DiskArray
 * return value, then asks the part's InformationCollectors instance to refresh that hardware, with
 * progress and messages arriving through subscribed handlers. Cancel forwards to the collector,
 * and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using InformationCollectors = ZenvoNor.InformationCollect.InformationCollectors;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// Refreshディスクのクラスです。
	/// </summary>
	[Sci("ActionSequence.Parts.RefreshDiskArray", "FundamentalParts.dll")]
    [AccessibleAttribute]
    public class RefreshDiskArray : PartBase, IDisposable
	{
		#region constant strings
		/// <summary>
		/// Used both as the parameter key and as the return-value key.
		/// </summary>
		private const string DISKARRAY = "DiskArray";
		#endregion // constant strings

		private InformationCollectors collectObj = new InformationCollectors();

		/// <summary>
		/// Refreshディスクのインスタンスを初期化します。
		/// </summary>
		public RefreshDiskArray()
		{
			this.PartsDescription = Resource.RefreshDiskArray_PartsDescription;

			this.PartsParamsDescription.Add(DISKARRAY, new ParamsDescription(Resource.RefreshDiskArray_ParamDescription_DiskArray));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(DISKARRAY, typeof(ZenvoNor.Model.DiskArray)));

            this.EventStart = 3212;
            this.EventEnd = 3213;
            this.EventCancel = 3214;
            this.EventError = 3215;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				collectObj.Dispose();
				GC.SuppressFinalize(this);
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Refreshディスクを実行します。
		/// </summary>
		public override void Invoke()
		{
			var disk = this.PartsParams[DISKARRAY] as ZenvoNor.Model.DiskArray;
			if (disk == null)
			{
				this.ThrowArgumentNullException(DISKARRAY);
			}

			// Only the identifier of the passed object is used; the stored record replaces it, and
			// a null result means no record was found.
			disk = ZenvoNor.DataAccess.DiskArray.Read(disk.Identifier);
			if (disk == null)
			{
				this.ThrowFailStatusException(Resource.DataRead_InformationNotFound, DISKARRAY);
			}

			// The return value is set before collection starts, so it stays set even if the
			// refresh later fails or is canceled.
			this.SetReturnValue(DISKARRAY, disk);

			// The disk array is passed as a ModelBase to the collector's general hardware refresh.
			ZenvoNor.Model.ModelBase target = disk;

			try
			{
				this.collectObj.ProgressChanged += new EventHandler(ProgressChanged);
				this.collectObj.MessageNotified += new EventHandler<ZenvoNor.MessageEventArgs>(this.MessageNotified);

				this.collectObj.RefreshHardware(target);

				// Cancellation is checked only after RefreshHardware returns.
				if (this.collectObj.IsCanceled)
				{
					this.ThrowCancelException();
				}
			}
			catch (Exception ex)
			{
				// This also catches the cancel exception raised inside the try, logging it before
				// the rethrow.
				this.Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to collect disk array information. Detail : {0}", ex.Message));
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
