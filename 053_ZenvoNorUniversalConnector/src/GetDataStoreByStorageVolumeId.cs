/*
 * Finds the datastore partition built on a given storage volume. It reads the volume by node ID,
 * then asks the partition DAO for the datastores on that volume and returns the first one, or
 * null. Both DAOs come from the same transaction.
 */
using System;
using System.Linq;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// データストア情報取得操作
    /// </summary>
    internal class GetDataStoreByStorageVolumeId : OperationContract<Model.DiskPartition>
    {
        #region データファイル

        /// <summary>選択ボリュームID</summary>
        private Guid NodeId;

        #endregion


        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }


        /// <summary>
        /// データストア情報取得コンストラクタ
        /// </summary>
        /// <param name="volumeId">ボリュームNodeID</param>
        public GetDataStoreByStorageVolumeId(Guid volumeId)
            : base()
        {
            // 選択ボリュームID
            NodeId = volumeId;
        }

        /// <summary>
        /// 該当ノードのデータストア情報を返却します。
        /// </summary>
        /// <returns>
        /// 該当ノード
        /// </returns>
        protected override Model.DiskPartition InvokeImpl()
        {
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // ボリューム情報取得
                DiskVolume daoVolume = tx.GetDao<DiskVolume>();
                // Reading the volume first turns an unknown ID into a null result before any
                // datastore query runs.
                Model.DiskVolume volume = daoVolume.Read(NodeId);

                if (volume == null)
                {
                    return null;
                }

                // データストア情報取得
                DiskPartition dao = tx.GetDao<DiskPartition>();
                // If the volume has several datastores, only the first one enumerated is returned;
                // if it has none, the result is null.
                return dao.EnumerateDatastoreByStorageVolume(volume).FirstOrDefault();
            }
        }
    }
}
