/*
 * Builds the activity that imports a VM onto the host and storage chosen by the inherited
 * create-VM placement. It adds the import file held in ImportFile and the RDM partitions and
 * volumes separated out of the candidate storage list. ImportFile must be set before placement
 * creates the activity.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// IEngine_ImportVM が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_ImportVM<T> : Engine_CreateVMWithoutTemplate<T>, IEngine_ImportVM
        where T : TaltanorDev.Strategy_CreateVMWithoutTemplate, new()
    {
        private DirectoryContents importFile;

        #region IEngine_ImportVM の実装

        /// <summary>
        /// インポートファイルを取得または設定します。
        /// </summary>
        public DirectoryContents ImportFile
        {
            get { return importFile; }
            set { importFile = value; }
        }

        #endregion

        #region Engine_ImportVM の実装

        /// <summary>
        /// This override is sealed, so derived engines cannot change how the import activity is
        /// assembled.
        /// </summary>
        protected sealed override Activity CreateActivity(HostMachinePerformance host, StoragePerformance storage, System.Collections.Generic.List<StoragePerformance> storages)
        {
            DiskPartition[] rdmPatitions;
            DiskVolume[] rdmVolumes;
            // Fills the two arrays from the storages list so that they can be handed to the import
            // along with the main partition.
            ExtractRdmStorages(storages, out rdmPatitions, out rdmVolumes);
            return ActivityMaker.ImportVM(
                VMName,
                AlternativeVMName,
                host.Manager,
                storage == null ? null : storage.DiskPartition,
                VMModelGroup,
                VMDefinition,
                VMProfile,
                importFile,
                rdmPatitions,
                rdmVolumes);

        }

        #endregion
    }
}
