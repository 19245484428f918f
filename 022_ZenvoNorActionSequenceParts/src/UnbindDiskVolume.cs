/*
 * Runs the provider's disk-volume unbind operation for one storage profile. Invoke rejects a null
 * profile, logs the profile's target GUID and number, and asks the factory for the operation. It
 * reports an unsupported error when the factory gives none, and runs it otherwise.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// 指定されたLUNへの、OS起動ディスク以外のLUNに対するサーバ紐付けを解除します。  
	/// </summary>
	[Accessible]
	public class UnbindDiskVolume : PartBase
	{
		private const string STORAGEPROFILE = "storageProfile";

		/// <summary>
		/// UnbindDiskVolumeクラスのインスタンスを初期化します。
		/// </summary>
		public UnbindDiskVolume()
		{
			this.PartsDescription = Resource.UnbindDiskVolume_PartsDescription;

			//実行パラメータの定義
			this.PartsParamsDescription.Add(STORAGEPROFILE, new PartBase.ParamsDescription(Resource.UnbindDiskVolume_ParamDescription_StorageProfile));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(STORAGEPROFILE, typeof(StorageProfile)));

			this.EventStart = 3284;
			this.EventEnd = 3285;
			this.EventCancel = 3286;
			this.EventError = 3287;
		}

		/// <summary>
		/// 指定されたLUNへの、OS起動ディスク以外のLUNに対するサーバ紐付けを解除します。
		/// </summary>
		public override void Invoke()
		{
			StorageProfile storageProfile = this.PartsParams[STORAGEPROFILE] as StorageProfile;

			if (storageProfile == null)
			{
				this.ThrowArgumentNullException(STORAGEPROFILE);
			}

			this.Logger(DLevel.Warning, "StorageProfile(TargetGuid:{0}/Number:{1})", storageProfile.TargetGuid.ToString(), storageProfile.Number.ToString());

			try
			{
				// A factory exception is logged by type name and message, then rethrown with its
				// original stack trace.
				this.Operation = OperationFactory.UnbindDiskVolume(storageProfile);
			}
			catch (System.Exception ex)
			{
				base.Logger(ZenvoNor.DLevel.Error, ex.GetType().Name);
				base.Logger(ZenvoNor.DLevel.Error, ex.Message);
				throw;
			}

			// A null operation means no provider supports unbinding for this profile.
			if (this.Operation == null)
			{
				this.ThrowNotSupportedException(Resource.UnbindDiskVolume_NotSupport);
			}

			try
			{
				ProviderOperation providerOperation = new ProviderOperation(this);
				// Failures while the operation runs are logged in the same way and rethrown.
				providerOperation.InvokeOperation(this.Operation);
			}
			catch (System.Exception ex)
			{
				base.Logger(ZenvoNor.DLevel.Error, ex.GetType().Name);
				base.Logger(ZenvoNor.DLevel.Error, ex.Message);
				throw;
			}
		}
	}
}
