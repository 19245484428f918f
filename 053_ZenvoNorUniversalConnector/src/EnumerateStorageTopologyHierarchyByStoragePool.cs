/*
 * Builds the storage topology hierarchy for one storage pool on a disk array. The topologies
 * matching the array and pool id are read in one transaction and shaped into a hierarchy rooted at
 * that array.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStorageTopologyHierarchyByStoragePool オペレーションを表します。
    /// </summary>
    internal class EnumerateStorageTopologyHierarchyByStoragePool : OperationContract<StorageTopologyHierarchy>
    {
        /// <summary>
        /// パラメータキー(ディスクアレイ)
        /// </summary>
        private const string diskArrayParamKey = "Array";

        /// <summary>
        /// パラメータキー(プールID)
        /// </summary>
        private const string poolIdParamKey = "PoolId";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        ///  EnumerateStorageTopologyHierarchyByStoragePool オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="array">ディスクアレイ</param>
        /// <param name="poolId">プールID</param>
        public EnumerateStorageTopologyHierarchyByStoragePool(DiskArray array, String poolId)
        {
            // The parameter keys are private to this class, so their text only needs to match
            // between this constructor and InvokeImpl.
            ParameterList[diskArrayParamKey] = array;
            // The pool id is stored as given, with no null or empty check.
            ParameterList[poolIdParamKey] = poolId;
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

                // A null pool id passes through as null, because casting a null object to String
                // gives null.
                topologies = StorageUtility.EnumerateStorageTopologyByStoragePool(session, diskArray, (String)ParameterList[poolIdParamKey]);

                // The array passed to the constructor becomes the root argument of the hierarchy,
                // and the build happens while the session is still open.
                return StorageUtility.GetStorageTopologyHierarchy(topologies, diskArray);
            }
        }
    }
}
