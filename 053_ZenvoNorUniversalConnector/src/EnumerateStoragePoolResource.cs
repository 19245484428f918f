/*
 * Returns every storage pool that the StoragePool DAO lists, read in one transaction.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePoolResource オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// 管理用ディスクサイズが０以上のストレージプール全ての一覧を取得するオペレーションです。
    /// </remarks>
    internal class EnumerateStoragePoolResource : OperationContract<IEnumerable<StoragePool>>
    {
        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// EnumerateStoragePoolResource オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        public EnumerateStoragePoolResource()
        {
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        /// <returns>
        /// ストレージプール
        /// </returns>
        /// <remarks>
        /// ストレージプールを管理用のディスクサイズが
        /// ０以上であるものすべて列挙して返します。
        /// </remarks>
        protected override IEnumerable<StoragePool> InvokeImpl()
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var storagePoolDao = session.GetDao<Dao.StoragePool>();
                // The List constructor enumerates the DAO result right away, so all rows are read
                // while the transaction is still open.
                return new List<StoragePool>(storagePoolDao.Enumerate());
            }
        }
    }
}
