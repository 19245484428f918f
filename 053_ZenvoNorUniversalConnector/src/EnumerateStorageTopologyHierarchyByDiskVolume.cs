/*
 * Builds the storage topology hierarchy for one disk volume. The volume's topologies and the disk
 * array that holds the volume are read in one transaction, and both are passed to the shared
 * hierarchy builder.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStorageTopologyHierarchyByDiskVolume オペレーションを表します。
    /// </summary>
    internal class EnumerateStorageTopologyHierarchyByDiskVolume : OperationContract<StorageTopologyHierarchy>
    {
        /// <summary>
        /// パラメータキー(ディスクボリューム)
        /// </summary>
        private const string diskVolumeParamKey = "DiskVolume";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        ///  EnumerateStorageTopologyHierarchyByDiskVolume オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="diskVolume">ディスクボリューム</param>
        public EnumerateStorageTopologyHierarchyByDiskVolume(DiskVolume diskVolume)
        {
            // Only the volume is stored; the disk array is found from it later, in InvokeImpl.
            ParameterList[diskVolumeParamKey] = diskVolume;
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        protected override StorageTopologyHierarchy InvokeImpl()
        {
            IEnumerable<StorageTopology> topologies = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The cast assumes the constructor stored a DiskVolume under this key.
                var diskVolume = (DiskVolume)ParameterList[diskVolumeParamKey];

                // Only the topologies linked to this volume are read, not those of the whole
                // array.
                topologies = StorageUtility.EnumerateStorageTopologyByDiskVolume(session, diskVolume);

                var diskArrayDao = session.GetDao<Dao.DiskArray>();
                // The DAO finds the array from the volume itself, so callers do not need to pass
                // the array.
                var diskArray = diskArrayDao.Read(diskVolume);

                // The array found above becomes the root argument of the hierarchy, as in the
                // variants that take an array or a storage pool.
                return StorageUtility.GetStorageTopologyHierarchy(topologies, diskArray);
            }
        }
    }
}
