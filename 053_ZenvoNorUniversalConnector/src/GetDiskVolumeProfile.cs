/*
 * Fetches storage profiles for a disk array through a provider operation and narrows them to one
 * disk volume when that volume is known. The array is checked in the CMDB first. The provider for
 * it is then obtained from OperationFactory with the caller's options, run with Invoke, and its
 * DiskVolumeInfo list is filtered. Only the array ID goes into ParameterList; the volume ID and
 * the options are kept in fields set by the constructor.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// プロファイル取得処理規定クラス
	/// </summary>
	internal class GetDiskVolumeProfile : OperationContract<IEnumerable<Model.StorageProfile>>
	{
		#region Constants

		/// <summary>ディスクアレイ格納キー</summary>
		private const string diskArrayIdParamKey = "diskArrayId";

		#endregion

		#region Work Values

		/// <summary>操作対象ディスクアレイのID</summary>
		private Guid sourceDiskArrayId;

		/// <summary>操作対象ディスクボリュームのID</summary>
		private Guid sourceDiskVolumeId;

		/// <summary>オプション情報</summary>
		private Dictionary<string, object> optionDic;

		#endregion

		/// <summary>
		/// 要求ユーザ権限を返却します。
		/// </summary>
		protected override UserAccountType Authority
		{
            get { return UserAccountType.Viewer; }
		}

		/// <summary>
		/// プロファイル取得処理規定クラスを初期化し、プロファイル取得操作に必要な情報を各種パラメータから取得します。
		/// </summary>
		/// <param name="diskArrayId">操作対象DiskArrayのID</param>
		/// <param name="diskVolumeId">操作対象DiskVolumeのID</param>
		/// <param name="option">オプション情報</param>
		public GetDiskVolumeProfile(Guid diskArrayId, Guid diskVolumeId, Dictionary<string, object> option)
		{
			// シリアライズ対象のパラメータ群を格納します。
			ParameterList[diskArrayIdParamKey] = diskArrayId;

			// その他のプロパティを初期化します。
			this.sourceDiskArrayId = diskArrayId;
			this.sourceDiskVolumeId = diskVolumeId;

			this.optionDic = option;
		}

		/// <summary>
		/// 実処理内容を定義します。
		/// </summary>
		/// <returns>ディスクボリュームのプロファイル情報</returns>
		protected override IEnumerable<Model.StorageProfile> InvokeImpl()
		{
			List<Model.StorageProfile> results = new List<Model.StorageProfile>();

			// トランザクション開始
			using (Transaction tx = Cmdb.Default.GetTransaction())
			{
				DiskArray dao = tx.GetDao<DiskArray>();
				DiskVolume design = tx.GetDao<DiskVolume>();

				// 1. 操作対象ディスクアレイの存在確認
				Model.DiskArray diskarray = dao.Read(sourceDiskArrayId);
				if (null == diskarray)
				{
					throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
				}

                // There is no null check here: an unknown volume ID leaves diskVolume null, which
                // turns off both filters below, so every profile is returned.
                Model.DiskVolume diskVolume = design.Read(sourceDiskVolumeId);

                // オプション付きでプロバイダクラスを取得する
                var diskArrayValue = OperationFactory.GetDiskVolume(diskarray, optionDic);
                if (diskArrayValue == null)
                {
                    Logger.DebugLogging(DLevel.ERROR, "operations == null");
                    throw new ArgumentException(string.Format(Resource.ExecuteExceptionNotUsed));
                }
                // After Invoke, any Exception the provider recorded is rethrown so the caller sees
                // the provider's failure.
                diskArrayValue.Invoke();

				if (diskArrayValue.Exception != null)
				{
					// 例外が発生した場合は、処理中断
					throw diskArrayValue.Exception;
				}

				// 6．返却
				foreach (Model.StorageProfile info in diskArrayValue.DiskVolumeInfo)
				{
					// For a storage pool volume, only profiles with the same Name are kept.
					if (diskVolume != null && DiskVolumeType.StoragePool == diskVolume.Type &&
						diskVolume.Name != info.Name)
					{
						continue;
					}

					// Other volumes keep a profile if either Number or Name matches. For example,
					// volume 5 named "V1" keeps profiles 5/"X" and 6/"V1" but skips 6/"X".
					if (diskVolume != null && diskVolume.Number != info.Number && diskVolume.Name != info.Name)
					{
						continue;
					}
					results.Add(info);
				}
			}

			return results;
		}

	}
}
