/*
 * Builds the storage topology hierarchy for one disk array: the array's topologies are read in one
 * transaction and shaped into a hierarchy together with that array.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStorageTopologyHierarchyByDiskArray オペレーションを表します。
    /// </summary>
    internal class EnumerateStorageTopologyHierarchyByDiskArray : OperationContract<StorageTopologyHierarchy>
    {
        /// <summary>
        /// パラメータキー(ディスクアレイ)
        /// </summary>
        private const string diskArrayParamKey = "DiskArray";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        ///  EnumerateStorageTopologyHierarchyByDiskArray オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="array">ディスクアレイ</param>
        public EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array)
        {
            // The array is stored without a null check and is cast back in InvokeImpl.
            ParameterList[diskArrayParamKey] = array;
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        protected override StorageTopologyHierarchy InvokeImpl()
        {
            IEnumerable<StorageTopology> topologies = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The cast assumes the constructor stored a DiskArray under this key.
                var diskArray = (DiskArray)ParameterList[diskArrayParamKey];

                // Topologies are read through the open session before the hierarchy is built from
                // them.
                topologies = StorageUtility.EnumerateStorageTopologyByDiskArray(session, diskArray);

                // The hierarchy is built and returned inside the using block, so the transaction
                // is still open while GetStorageTopologyHierarchy runs.
                return StorageUtility.GetStorageTopologyHierarchy(topologies, diskArray);
            }
        }
    }
}
