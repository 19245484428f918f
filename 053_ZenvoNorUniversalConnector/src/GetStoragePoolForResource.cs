namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    /// <summary>
    /// Class GetStoragePoolForResource.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
    class GetStoragePoolForResource : OperationContract<StoragePool>
    {
        /// <summary>
        /// Parameter name of StoragePoolId.
        /// </summary>
        private const string storagePoolIdParamKey = "storagePoolId";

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
        /// Initializes a new instance of the GetStoragePoolForResource class.
        /// </summary>
        /// <param name="storagePoolId">StoragePoolId that become the search key</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public GetStoragePoolForResource(Guid storagePoolId)
        {
            this.ParameterList[GetStoragePoolForResource.storagePoolIdParamKey] = storagePoolId;
        }

        /// <summary>
        /// Excecutes with StoragePool that was obtained.
        /// </summary>
        /// <returns>StoragePool object</returns>
        protected override StoragePool InvokeImpl()
        {
            StoragePool retValue = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Guid storagePoolId = (Guid)this.ParameterList[GetStoragePoolForResource.storagePoolIdParamKey];
                // An unknown pool id leaves this as Guid.Empty. The loop then searches whatever
                // the utility returns for the empty id, and normally ends with a null result.
                Guid diskArrayId = Guid.Empty;
                ZenvoNor.ConfigurationManagement.Dao.StoragePool storagePoolDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                StoragePool storagePool = storagePoolDao.Read(storagePoolId);
                if (storagePool != null)
                {
                    // If you can acquire model of StoragePool, DiskArrayId will also be acquired.
                    diskArrayId = storagePool.DiskArrayId;
                }

                // The pool is searched through the tagged enumeration, which builds the returned
                // model, instead of returning the DAO record directly.
                foreach (StoragePool spool in StorageUtility.EnumerateStoragePoolWithTag(transaction, diskArrayId))
                {
                    if (spool.Identifier == storagePoolId)
                    {
                        retValue = spool;
                        break;
                    }
                }

                // Logging is called even when no pool matched, so null is passed to it.
                Logger.StoragePoolLogging(retValue);
            }

            return retValue;
        }
    }

    /// <summary>
    /// Class GetDiskVolumeDetail.
    /// </summary>
    class GetDiskVolumeDetail : OperationContract<DiskVolumeDetail>
    {
        /// <summary>
        /// Parameter name of diskVolumeIdParamKey.
        /// </summary>
        private const string diskVolumeIdParamKey = "diskVolumeId";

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
        /// Initializes a new instance of the GetDiskVolumeDetail class.
        /// </summary>
        /// <param name="diskVolumeId">DiskVolumeId that become the search key</param>
        public GetDiskVolumeDetail(Guid diskVolumeId)
        {
            this.ParameterList[GetDiskVolumeDetail.diskVolumeIdParamKey] = diskVolumeId;
        }

        /// <summary>
        /// Excecutes with DiskVolumeDetail that was obtained.
        /// </summary>
        /// <returns>DiskVolumeDetail object</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        protected override DiskVolumeDetail InvokeImpl()
        {
            DiskVolumeDetail retValue = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Guid diskVolumeId = (Guid)this.ParameterList[GetDiskVolumeDetail.diskVolumeIdParamKey];
                ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                DiskVolume diskVolume = diskVolumeDao.Read(diskVolumeId);
                if (diskVolume != null)
                {
                    // Details are listed for the volume's whole array under its managed status and
                    // then filtered by id. If the volume does not exist, the result is null.
                    foreach (DiskVolumeDetail diskVolumeDetail in StorageUtility.EnumerateDiskVolumeDetailWithTag(transaction, diskVolume.DiskArrayId, diskVolume.ManagedStatus))
                    {
                        // The cast to DiskVolume is needed to reach Identifier, so each enumerated
                        // detail must be convertible to DiskVolume.
                        if (((DiskVolume)diskVolumeDetail).Identifier == diskVolumeId)
                        {
                            retValue = diskVolumeDetail;
                            break;
                        }
                    }
                }
            }

            return retValue;
        }
    }
}
