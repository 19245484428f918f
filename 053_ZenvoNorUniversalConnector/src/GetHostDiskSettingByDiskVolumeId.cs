/*
 * Returns the host connection entry for one disk volume on one host. The volume is read by ID to
 * get its Identifier. The host's connection entries from StorageUtility are then scanned for the
 * first whose DiskVolume has the same Identifier. Both IDs pass through ParameterList under fixed
 * keys.
 */
using System;
using Framework = ZenvoNor.Core;
using CM = ZenvoNor.ConfigurationManagement;
using CMDao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ホスト接続情報取得
	/// </summary>
	internal class GetHostDiskSettingByDiskVolumeId : OperationContract<HostDiskInformation>
	{
		#region Constants

		/// <summary>即実機ホストID格納キー</summary>
		private const string hostIdParamKey = "hostId";

        /// <summary>ディスクボリュームID格納キー</summary>
        private const string diskvolumeIdParamKey = "diskvolumeId";


		#endregion

        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="diskvolumeId">ディスクボリュームのID</param>
        /// <param name="hostId">即実機ホストのノードID </param>
		public GetHostDiskSettingByDiskVolumeId( Guid diskvolumeId ,Guid hostId)
		{
            // The constructor takes the volume first and the host second, while the keys are
            // written host first; the order of the writes does not matter.
            ParameterList[hostIdParamKey] = hostId;
            ParameterList[diskvolumeIdParamKey] = diskvolumeId;
		}

		/// <summary>
		/// 処理内容
		/// </summary>
		/// <returns></returns>
		protected override HostDiskInformation InvokeImpl()
		{
            // ディスクボリュームID
            Guid diskvolumeId = (Guid)ParameterList[diskvolumeIdParamKey];

			// ホストID
			Guid hostId = (Guid)ParameterList[hostIdParamKey];
            HostDiskInformation resultInfo = null;

			// トランザクション開始
			using (CM.Transaction tx = CM.Cmdb.Default.GetTransaction())
			{
                CMDao.DiskVolume daoDv = tx.GetDao<CMDao.DiskVolume>();
                Model.DiskVolume diskVolume  = daoDv.Read(diskvolumeId);

                // A missing volume is an argument error, whereas a host with no matching entry
                // only gives null.
                if (diskVolume == null)
                {
                    throw new ArgumentException(string.Format(Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotUsed, "DiskVolume"));
                }

				// ホスト接続情報取得
                foreach (HostDiskInformation info in StorageUtility.EnumerateHostDiskInformation(tx, hostId))
                {
                    // The match is by Identifier, and the loop stops at the first hit, so any
                    // later duplicate entries are ignored.
                    if (info.DiskVolume.Identifier != diskVolume.Identifier)
                    {
                        continue;
                    }
                    resultInfo = info;
                    break;
                }
			}

            return resultInfo;
		}
	}
}
