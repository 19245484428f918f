/*
 * Looks up a storage partition by its node ID and returns the first entry the partition DAO
 * enumerates for it. Both steps run inside one CMDB transaction that is disposed when the lookup
 * ends.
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
    internal class GetDataStoreByDiskPartitionId : OperationContract<Model.DiskPartition>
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
            // Viewer is enough because the operation only reads and enumerates.
            get { return UserAccountType.Viewer; }
        }


        /// <summary>
        /// データストア情報取得コンストラクタ
        /// </summary>
        /// <param name="diskPartitionId">ストレージボリュームのNodeID</param>
        public GetDataStoreByDiskPartitionId(Guid diskPartitionId)
            : base()
        {
            // 選択ボリュームID
            NodeId = diskPartitionId;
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
                // ストレージボリューム情報取得
                DiskPartition dao = tx.GetDao<DiskPartition>();
                // The same DAO instance serves both this read and the later enumeration.
                Model.DiskPartition diskPartition =  dao.Read(NodeId);

                // An unknown ID yields null instead of an exception, and an empty enumeration also
                // gives null, so callers must check the result.
                if (diskPartition == null)
                {
                    return null;
                }

                // データストア情報取得
                return dao.Enumerate(diskPartition).FirstOrDefault();
            }
        }
    }
}
