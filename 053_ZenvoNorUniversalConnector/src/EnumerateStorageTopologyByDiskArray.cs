namespace ZenvoNor.UniversalConnector
{
    #region using
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    #endregion

    /// <summary>
    /// Class EnumerateStorageTopologyByDiskArray.
    /// </summary>
    class EnumerateStorageTopologyByDiskArray : OperationContract<IEnumerable<StorageTopology>>
    {
        /// <summary>
        /// Parameter name of DiskArray.
        /// </summary>
        private const string diskArrayParamKey = "DiskArray";

        /// <summary>
        /// Execution authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.ReferenceAuthority;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateStorageTopologyByDiskArray class.
        /// </summary>
        /// <param name="array">DiskArray model that become the search key</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public EnumerateStorageTopologyByDiskArray(DiskArray array)
        {
            this.ParameterList[EnumerateStorageTopologyByDiskArray.diskArrayParamKey] = array;
        }

        /// <summary>
        /// Excecutes with storage-topology list that was obtained.
        /// </summary>
        /// <returns>IEnumerable object</returns>
        protected override IEnumerable<StorageTopology> InvokeImpl()
        {
            // The result is returned from inside the using block. If StorageUtility yields lazily,
            // enumeration would run after the transaction is disposed.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The DiskArray model comes from the caller and is passed on without a null check.
                return StorageUtility.EnumerateStorageTopologyByDiskArray(transaction, (DiskArray)this.ParameterList[EnumerateStorageTopologyByDiskArray.diskArrayParamKey]);
            }
        }
    }

    /// <summary>
    /// Class EnumerateStorageTopologyByStoragePool.
    /// </summary>
    class EnumerateStorageTopologyByStoragePool : OperationContract<IEnumerable<StorageTopology>>
    {
        /// <summary>
        /// Parameter name of DiskArray.
        /// </summary>
        private const string diskArrayParamKey = "Array";

        /// <summary>
        /// Parameter name of PoolId.
        /// </summary>
        private const string poolIdParamKey = "PoolId";

        /// <summary>
        /// Execution authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.ReferenceAuthority;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateStorageTopologyByStoragePool class.
        /// </summary>
        /// <param name="array">DiskArray model that become the search key</param>
        /// <param name="poolId">PoolId that become the search key</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public EnumerateStorageTopologyByStoragePool(DiskArray array, string poolId)
        {
            this.ParameterList[EnumerateStorageTopologyByStoragePool.diskArrayParamKey] = array;
            this.ParameterList[EnumerateStorageTopologyByStoragePool.poolIdParamKey] = poolId;
        }

        /// <summary>
        /// Excecutes with storage-topology list that was obtained.
        /// </summary>
        /// <returns>IEnumerable object</returns>
        protected override IEnumerable<StorageTopology> InvokeImpl()
        {
            // The pool id is passed through as a string without any format check.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                return StorageUtility.EnumerateStorageTopologyByStoragePool(transaction, (DiskArray)this.ParameterList[EnumerateStorageTopologyByStoragePool.diskArrayParamKey], (string)this.ParameterList[EnumerateStorageTopologyByStoragePool.poolIdParamKey]);
            }
        }
    }

    /// <summary>
    /// Class EnumerateStorageTopologyByDiskVolume.
    /// </summary>
    class EnumerateStorageTopologyByDiskVolume : OperationContract<IEnumerable<StorageTopology>>
    {
        /// <summary>
        /// Parameter name of DiskVolume.
        /// </summary>
        private const string diskVolumeParamKey = "DiskVolume";

        /// <summary>
        /// Execution authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.ReferenceAuthority;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateStorageTopologyByDiskVolume class.
        /// </summary>
        /// <param name="diskVolume">DiskVolume model that become the search key</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public EnumerateStorageTopologyByDiskVolume(DiskVolume diskVolume)
        {
            this.ParameterList[EnumerateStorageTopologyByDiskVolume.diskVolumeParamKey] = diskVolume;
        }

        /// <summary>
        /// Excecutes with storage-topology list that was obtained.
        /// </summary>
        /// <returns>IEnumerable object</returns>
        protected override IEnumerable<StorageTopology> InvokeImpl()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                return StorageUtility.EnumerateStorageTopologyByDiskVolume(transaction, (DiskVolume)this.ParameterList[EnumerateStorageTopologyByDiskVolume.diskVolumeParamKey]);
            }
        }
    }

    /// <summary>
    /// Class EnumerateDiskVolumeByDiskArray.
    /// </summary>
    class EnumerateDiskVolumeByDiskArray : OperationContract<IEnumerable<DiskVolume>>
    {
        /// <summary>
        /// Parameter name of diskArray.
        /// </summary>
        private const string diskArrayParamKey = "DiskArray";

        /// <summary>
        /// Execution authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.ReferenceAuthority;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateDiskVolumeByDiskArray class.
        /// </summary>
        /// <param name="array">DiskArray model that become the search key</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public EnumerateDiskVolumeByDiskArray(DiskArray array)
        {
            this.ParameterList[EnumerateDiskVolumeByDiskArray.diskArrayParamKey] = array;
        }

        /// <summary>
        /// Excecutes with DiskVolumeList that was obtained.
        /// </summary>
        /// <returns>IEnumerable object</returns>
        protected override IEnumerable<DiskVolume> InvokeImpl()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Copying into a List makes the volumes enumerate before the transaction is
                // disposed.
                return new List<DiskVolume>(transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>().Enumerate((DiskArray)this.ParameterList[EnumerateDiskVolumeByDiskArray.diskArrayParamKey]));
            }
        }
    }
}
