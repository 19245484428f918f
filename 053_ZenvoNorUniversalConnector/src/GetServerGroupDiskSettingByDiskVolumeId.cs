/*
 * Returns the connection entry for one disk volume within a server group. Both the volume and the
 * group must exist, otherwise an ArgumentException names the one that is missing; the volume is
 * checked first. The group's type decides which argument slot it is passed in to
 * StorageUtility.EnumerateHostDiskInformation. The result is scanned for the first entry whose
 * DiskVolume Identifier equals the volume's, and that entry is adjusted by
 * SetThisVersionParentType before it is returned.
 */
using System;
using System.Collections.Generic;
using Framework = ZenvoNor.Core;
using CM = ZenvoNor.ConfigurationManagement;
using CMDao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// サーバグループ接続情報取得
	/// </summary>
	internal class GetServerGroupDiskSettingByDiskVolumeId : OperationContract<HostDiskInformation>
	{
		#region Constants

		/// <summary>対象グループID格納キー</summary>
		private const string targetIdParamKey = "targetId";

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
        /// <param name="targetId">ノードID </param>
		public GetServerGroupDiskSettingByDiskVolumeId( Guid diskvolumeId ,Guid targetId)
		{
            // Both IDs travel through ParameterList and are cast back to Guid in InvokeImpl, so
            // the keys used here and there must agree.
            ParameterList[targetIdParamKey] = targetId;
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

			// グループID
			Guid targetId = (Guid)ParameterList[targetIdParamKey];
            HostDiskInformation resultInfo = null;

			// トランザクション開始
			using (CM.Transaction tx = CM.Cmdb.Default.GetTransaction())
			{
                CMDao.DiskVolume daoDv = tx.GetDao<CMDao.DiskVolume>();
                CMDao.ServerGroup daoSg = tx.GetDao<CMDao.ServerGroup>();

                Model.DiskVolume diskVolume = daoDv.Read(diskvolumeId);

                if (diskVolume == null)
                {
                    throw new ArgumentException(string.Format(Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotUsed, "DiskVolume"));
                }

                Model.ServerGroup serverGroup = daoSg.Read(targetId);
                if (null == serverGroup)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "targetGroup"));
                }

				// ホスト接続情報取得
                IEnumerable<HostDiskInformation> hostDisk = null;
                // A Destination group is passed in the last argument; the three source types are
                // passed in the one before it.
                // this version's general group and its models pass themselves last, as EnumerateServerGroupDiskSetting does
                if (serverGroup.Type == ServerGroupType.Destination || serverGroup.Type == ServerGroupType.General || ZenvoNor.Utility.IsModel(serverGroup.Type))
                {
                    hostDisk = StorageUtility.EnumerateHostDiskInformation(tx, null, null, serverGroup);
                }
                else if (serverGroup.Type == ServerGroupType.Source || serverGroup.Type == ServerGroupType.HostSource || serverGroup.Type == ServerGroupType.GuestSource)
                {
                    hostDisk = StorageUtility.EnumerateHostDiskInformation(tx, null, serverGroup, null);
                }
                else
                {
                    // Any other group type is rejected, and the message carries the type value, so
                    // the log shows which type was refused.
                    throw new ArgumentException(string.Format(Culture,
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, "targetGroup.Type = " + serverGroup.Type));
                }

                // hostDisk is never null here, because every branch above either assigns it or
                // throws.
                foreach (HostDiskInformation info in hostDisk)
                {
                    if (info.DiskVolume.Identifier != diskVolume.Identifier)
                    {
                        continue;
                    }
                    // Only the matching entry is passed to SetThisVersionParentType; entries
                    // skipped before it or left after the break are not touched.
                    resultInfo = info;
                    // the level the list gives it (EnumerateServerGroupDiskSetting)
                    StorageUtility.SetThisVersionParentType(info, serverGroup);
                    break;
                }
			}

            // Null when the group has no entry for this volume.
            return resultInfo;
		}
	}
}
