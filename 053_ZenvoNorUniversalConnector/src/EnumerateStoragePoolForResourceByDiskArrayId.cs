/*
 * Returns the stored storage pools with their tags, optionally for one disk array, by passing the
 * nullable id unchanged to StorageUtility.EnumerateStoragePoolWithTag in one transaction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePoolForResourceByDiskArrayId オペレーションを表します。
    /// </summary>
    internal class EnumerateStoragePoolForResourceByDiskArrayId : OperationContract<IEnumerable<StoragePool>>
    {
        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// 絞込識別子
        /// </summary>
        private Guid? targetId;

        /// <summary>
        /// EnumerateStoragePoolForResourceByDiskArrayId オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="diskArryId">
        /// ディスクアレイ識別子
        /// </param>
        public EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArryId)
        {
            // A null id is kept as null and is not checked here; how it is handled is left to the
            // helper.
            this.targetId = diskArryId;
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        /// <returns>
        /// ストレージプール識別子の一覧
        /// </returns>
        protected override IEnumerable<StoragePool> InvokeImpl()
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                // The transaction is disposed as soon as this return completes, so the returned
                // sequence should not rely on the session afterwards.
                return StorageUtility.EnumerateStoragePoolWithTag(session, targetId);
            }
        }
    }
}
