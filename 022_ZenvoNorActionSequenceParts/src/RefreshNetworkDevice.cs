/*
 * Refreshes hardware information for one network device. Invoke takes the NetworkDevice parameter
 * and rereads it by identifier from stored data. It publishes the reread object as the
 * NetworkDevice return value, then asks the part's InformationCollectors instance to refresh it,
 * with progress and messages arriving through subscribed handlers. Cancel forwards to the
 * collector, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// Refreshネットワークデバイスのクラスです。
	/// </summary>
	[Sci("ActionSequence.Parts.RefreshNetworkDevice", "FundamentalParts.dll")]
    [AccessibleAttribute]
    public class RefreshNetworkDevice : PartBase, IDisposable
	{
		#region constant strings
		/// <summary>
		/// Used both as the parameter key and as the return-value key.
		/// </summary>
		private const string NETWORKDEVICE = "NetworkDevice";
		#endregion // constant strings

		/// <summary>
		/// Created with the part and shared by Invoke, Cancel, ProgressChanged and Dispose.
		/// </summary>
		private ZenvoNor.InformationCollect.InformationCollectors collectObj = new ZenvoNor.InformationCollect.InformationCollectors();

		/// <summary>
		/// Refreshネットワークデバイスのインスタンスを初期化します。
		/// </summary>
		public RefreshNetworkDevice()
		{
			this.PartsDescription = Resource.RefreshNetworkDevice_PartsDescription;

			this.PartsParamsDescription.Add(NETWORKDEVICE, new ParamsDescription(Resource.RefreshNetworkDevice_ParamDescription_NetworkDevice));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICE, typeof(ZenvoNor.Model.NetworkDevice)));

            this.EventStart = 3220;
            this.EventEnd = 3221;
            this.EventCancel = 3222;
            this.EventError = 3223;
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
		/// Refreshネットワークデバイスを実行します。
		/// </summary>
		public override void Invoke()
		{
			var device = this.PartsParams[NETWORKDEVICE] as ZenvoNor.Model.NetworkDevice;
			if (device == null)
			{
				this.ThrowArgumentNullException(NETWORKDEVICE);
			}

			// Only the identifier of the passed device is used; the stored record replaces it, and
			// a null result means it was not found.
			device = ZenvoNor.DataAccess.NetworkDevice.Read(device.Identifier);
			if (device == null)
			{
				this.ThrowFailStatusException(Resource.DataRead_InformationNotFound, NETWORKDEVICE);
			}

			// The return value is set before collection starts, so it stays set even if the
			// refresh fails or is canceled.
			this.SetReturnValue(NETWORKDEVICE, device);
			
			ZenvoNor.Model.ModelBase target = device;

			try
			{
				this.collectObj.ProgressChanged += new EventHandler(ProgressChanged);
				this.collectObj.MessageNotified += new EventHandler<ZenvoNor.MessageEventArgs>(this.MessageNotified);

				// The device is passed as a ModelBase to the general hardware refresh, after the
				// handlers are attached.
				this.collectObj.RefreshHardware(target);

				if (this.collectObj.IsCanceled)
				{
					this.ThrowCancelException();
				}
			}
			catch (Exception ex)
			{
				// This also catches the cancel exception raised inside the try, logging it as an
				// error before the rethrow.
				this.Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to refresh network device information. Detail : {0}", ex.Message));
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
