namespace WebConsole.Business
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using ZenvoNor;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using WebConsole.Web.Util;
using DevicePort = ZenvoNor.Model.DevicePort;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskController = ZenvoNor.Model.DiskController;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using StoragePool = ZenvoNor.Model.StoragePool;

    /// <summary>
    /// Class of storage resource management.
    /// </summary>
    internal class StorageManager : AbstractManager, IStorageManager
    {
        /// <summary>
        /// Sets the tag by the StoragePoolID.
        /// </summary>
        /// <param name="storagePoolIdentifier">StoragePool identifier.</param>
        /// <param name="tag">The tag.</param>
        public void SetTagByStoragePoolId(Guid storagePoolIdentifier, string tag)
        {
            try
            {
                // Every method in this class converts a service FaultException into TALTANORException;
                // any other exception type passes through unchanged.
                WcfClient.SetTagByStoragePoolId(storagePoolIdentifier, tag);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Sets the tag by the DiskVolumeID.
        /// </summary>
        /// <param name="diskVolumeIdentifier">DiskVolume identifier.</param>
        /// <param name="tag">The tag.</param>
        public void SetTagByDiskVolumeId(Guid diskVolumeIdentifier, string tag)
        {
            try
            {
                WcfClient.SetTagByDiskVolumeId(diskVolumeIdentifier, tag);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Get StoragePool by StoragePoolIdentifier.
        /// </summary>
        /// <param name="storagePoolIdentifier">Identifier of StoragePool.</param>
        /// <returns>A StoragePool object.</returns>
        public ZenvoNor.Model.StoragePool GetStoragePoolForResource(System.Guid storagePoolIdentifier)
        {
            try
            {
                return WcfClient.GetStoragePoolForResource(storagePoolIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// In case the display usage of Disk Storage.
        /// </summary>
        /// <param name="diskVolumeId">ZenvoNor.Model.DiskVolume ID.</param>
        /// <returns>DiskVolumeDetail Model.</returns>
        public ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId)
        {
            try
            {
                return WcfClient.GetDiskVolumeDetail(diskVolumeId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// In case the display usage of Disk Storage.
        /// </summary>
        /// <param name="diskVolumeIdentifier">The disk volume identifier.</param>
        /// <returns>MachineDetail array.</returns>
        public MachineDetail[] EnumerateMachineDetailByDiskVolumeId(Guid diskVolumeIdentifier)
        {
            try
            {
                return WcfClient.EnumerateMachineDetailByDiskVolumeId(diskVolumeIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets the disk array of DiskVolume.
        /// </summary>
        /// <param name="diskVolume">The DiskVolume.</param>
        /// <returns>A DiskArray of the DiskVolume.</returns>
        public ZenvoNor.Model.DiskArray GetDiskArrayOfDiskVolume(ZenvoNor.Model.DiskVolume diskVolume)
        {
            try
            {
                return WcfClient.GetDiskArrayOfDiskVolume(diskVolume);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets the DiskArray.
        /// </summary>
        /// <param name="diskArrayIdentifier">The identifier.</param>
        public DiskArray QueryDiskArray(Guid diskArrayIdentifier)
        {
            try
            {
                return WcfClient.QueryDiskArray(diskArrayIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Displays a list of DiskArray.
        /// </summary>
        public DiskArrayCollection EnumerateDiskArray()
        {
            try
            {
                return WcfClient.EnumerateDiskArray();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets the DiskVolume.
        /// </summary>
        /// <param name="diskVolumeIdentifier">DiskVolume identifier.</param>
        public DiskVolume QueryDiskVolume(Guid diskVolumeIdentifier)
        {
            try
            {
                return WcfClient.QueryDiskVolume(diskVolumeIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Acquisition of DiskVolumeCollection in the specified DiskController.
        /// </summary>
        /// <param name="diskController">The DiskController.</param>
        /// <returns>Search result of DiskVolume.</returns>
        public DiskVolumeCollection EnumerateDiskVolumeOfDiskController(DiskController diskController)
        {
            try
            {
                return WcfClient.EnumerateDiskVolumeOfDiskController(diskController);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Lists DiskVolume for specified DiskArray and ManagedStatus.
        /// Target identifier of search is identifier of DiskArray of search source.
        /// Target type of search is type of DiskVolume.
        /// </summary>
        /// <param name="diskArrayIdentifier">DiskArray identifier.</param>
        /// <param name="managedStatus">The managed status.</param>
        /// <returns>Search result of DiskVolume.</returns>
        public DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(Guid diskArrayIdentifier, ManagedStatus managedStatus)
        {
            try
            {
                return WcfClient.EnumerateDiskVolumeByDiskArrayIdAndManaged(diskArrayIdentifier, managedStatus);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerates the disk volume identifier that is stored is not empty as an HBA-LUN correspondence table.
        /// </summary>
        /// <param name="diskArrayIdentifier">The array identifier.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>Return diskVolumeIdentifiers.</returns>
        public Guid[] EnumerateAlreadySettingDiskVolumeId(Guid diskArrayIdentifier, Guid parentId)
        {
            try
            {
                return WcfClient.EnumerateAlreadySettingDiskVolumeId(diskArrayIdentifier, parentId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Changes the managed status of DiskArray.
        /// </summary>
        /// <param name="managedStatus">The managed status.</param>
        /// <param name="targetIdentifier">The identifier.</param>
        public void ChangeDiskArrayManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier)
        {
            try
            {
                WcfClient.ChangeDiskArrayManagedStatus(managedStatus, targetIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return;
        }

        /// <summary>
        /// Changes the managed status of DiskVolume.
        /// </summary>
        /// <param name="managedStatus">The managed status.</param>
        /// <param name="targetIdentifier">The identifier.</param>
        public void ChangeDiskVolumeManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier)
        {
            try
            {
                WcfClient.ChangeDiskVolumeManagedStatus(managedStatus, targetIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerates ManagedHost.
        /// </summary>
        /// <param name="diskVolumeIdentifier">The identifier.</param>
        public ServerDefinitionCollection EnumerateHostByDiskVolumeId(Guid diskVolumeIdentifier)
        {
            try
            {
                return WcfClient.EnumerateHostByDiskVolumeId(diskVolumeIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Collect Storage.
        /// </summary>
        public string CollectStorage()
        {
            try
            {
                return WcfClient.CollectStorage();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Changes the shared volume setting of DiskVolume.
        /// </summary>
        /// <param name="SharedFlag">Sharedflag.</param>
        /// <param name="targetIdentifier">The DiskVolume identifier.</param>
        public void ChangeDiskVolumeSharedFlag(bool SharedFlag, Guid[] targetIdentifier)
        {
            try
            {
                WcfClient.ChangeDiskVolumeSharedFlag(SharedFlag, targetIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #region MyRegion

        /// <summary>
        /// Enumerate all DiskArray accorrding to the manage status.
        /// </summary>
        /// <param name="status">Identifies the manage status.</param>
        /// <returns>DiskArray collection.</returns>
        public List<DiskArray> EnumerateDiskArrayByManageStatus(ManagedStatus status)
        {
            try
            {
                // Filtering happens on this side: all arrays are fetched and only those whose
                // managed status equals the argument are kept.
                DiskArrayCollection arrayList = WcfClient.EnumerateDiskArray();
                List<DiskArray> returnValue = new List<DiskArray>();
                // An empty service result yields an empty list; a null one would throw here
                // instead.
                foreach (DiskArray item in arrayList)
                {
                    if (item.ManagedStatus.Equals(status))
                    {
                        returnValue.Add(item);
                    }
                }
                return returnValue;
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Update the DiskArray.
        /// </summary>
        /// <param name="diskArray">Identidies the DiskArray.</param>
        /// <param name="updatePassword">Updates the DiskArray password.</param>
        public void UpdateDiskArray(DiskArray diskArray, bool updatePassword)
        {
            try
            {
                WcfClient.UpdateDiskArray(diskArray, updatePassword);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Create the DiskArray.
        /// </summary>
        /// <param name="diskArray">Identifies the DiskArray.</param>
        /// <param name="managerId">Identifies the DiskArrayManager.</param>
        public void CreateDiskArray(DiskArray diskArray, Guid managerId)
        {
            try
            {
                WcfClient.CreateDiskArray(diskArray, managerId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Delete the DiskArray.
        /// </summary>
        /// <param name="diskArrayIdList">Identifies the DiskArrays.</param>
        public void DeleteDiskArray(Guid[] diskArrayIdList)
        {
            try
            {
                WcfClient.DeleteDiskArray(diskArrayIdList);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerate all DiskArrayDetail accorrding to the manage status.
        /// </summary>
        /// <param name="status">Specifies the managed status.</param>
        /// <returns>DiskArrayDetail collection.</returns>
        public List<DiskArrayDetail> EnumerateDiskArrayDetailByManageStatus(ManagedStatus status)
        {
            try
            {
                // Like the plain array listing, all details are fetched and filtered locally by
                // managed status.
                DiskArrayDetail[] arrayList = WcfClient.EnumerateDiskArrayDetail();
                List<DiskArrayDetail> returnValue = new List<DiskArrayDetail>();
                foreach (DiskArrayDetail diskArrayDetail in arrayList)
                {
                    if (diskArrayDetail.ManagedStatus == status)
                    {
                        returnValue.Add(diskArrayDetail);
                    }
                }

                return returnValue;
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Get DiskArray detail information by identifier of DiskArray.
        /// </summary>
        /// <param name="diskArrayId">Identidies the DiskArray.</param>
        /// <returns>A DiskArrayDetail object.</returns>
        public DiskArrayDetail GetDiskArrayDetail(System.Guid diskArrayId)
        {
            try
            {
                return WcfClient.GetDiskArrayDetail(diskArrayId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Get StoragePool list.
        /// </summary>
        /// <param name="diskArrayId">Identifies the DiskArray.</param>
        /// <returns>StoragePool list.</returns>
        public List<StoragePool> EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArrayId)
        {
            try
            {
                // The service array is copied into a new list; a null result would make this
                // constructor throw.
                return new List<StoragePool>(WcfClient.EnumerateStoragePoolForResourceByDiskArrayId(diskArrayId));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerates DiskVolumeDetail by DiskArray.
        /// </summary>
        /// <param name="diskArrayId">Specifies the DiskArray identifier.</param>
        /// <param name="managedStatus">The managed status.</param>
        /// <returns>List of DiskVolumeDetail.</returns>
        public List<DiskVolumeDetail> EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArrayId, ManagedStatus managedStatus)
        {
            try
            {
                // Copies the service array into a list; a null result would make this constructor
                // throw.
                return new List<DiskVolumeDetail>(WcfClient.EnumerateDiskVolumeDetailByDiskArrayId(diskArrayId, managedStatus));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets DiskVolumeDetail by StoragePool identifier.
        /// </summary>
        /// <param name="storagePoolIdentifier">StoragePool identifier.</param>
        /// <param name="managedStatus">The managed status.</param>
        /// <returns>List of DiskVolumeDetail.</returns>
        public List<DiskVolumeDetail> EnumerateDiskVolumeDetailByStoragePoolId(Guid storagePoolIdentifier, ManagedStatus managedStatus)
        {
            try
            {
                return new List<DiskVolumeDetail>(WcfClient.EnumerateDiskVolumeDetailByStoragePoolId(storagePoolIdentifier, managedStatus));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerates StorageTopologyHierarchy.
        /// </summary>
        /// <param name="array">DiskArray object.</param>
        /// <returns>The topology tree.</returns>
        public StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array)
        {
            try
            {
                return WcfClient.EnumerateStorageTopologyHierarchyByDiskArray(array);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Enumerates DiskVolumeDetail by server definition.
        /// </summary>
        /// <param name="serverDefinationIdentifier">Specifies the server definition identifier.</param>
        /// <returns>List of DiskVolumeDetail.</returns>
        public List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinationIdentifier)
        {
            try
            {
                return new List<DiskVolumeDetail>(WcfClient.EnumerateDiskVolumeDetailByServerDefinitionId(serverDefinationIdentifier));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Delete DiskVolume.
        /// </summary>
        /// <param name="diskArryId">DiskArray identifier.</param>
        /// <param name="diskVolumeIdList">The identifier.</param>
        public string DeleteDiskVolume(Guid diskArryId, System.Guid[] diskVolumeIdList)
        {
            try
            {
                return WcfClient.DeleteDiskVolume(diskArryId, diskVolumeIdList);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Create DiskVolume.
        /// </summary>
        /// <param name="storageProfile">The storageProfile.</param>
        public string CreateDiskVolume(StorageProfile storageProfile)
        {
            try
            {
                return WcfClient.CreateDiskVolume(storageProfile);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Update DiskVolume.
        /// </summary>
        /// <param name="storageProfile">The storageProfile.</param>
        public string UpdateDiskVolume(StorageProfile storageProfile)
        {
            try
            {
                return WcfClient.UpdateDiskVolume(storageProfile);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        ///  Get enumerate StoragePool list.
        /// </summary>
        /// <param name="array">A DiskArray object.</param>
        /// <returns>A StoragePoolTagSummary list.</returns>
        public StoragePoolTagSummary[] EnumerateStoragePoolTagSummary(DiskArray array)
        {
            try
            {
                return WcfClient.EnumerateStoragePoolTagSummary(array);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets all StoragePool tags in the system.
        /// </summary>
        /// <param name="diskArray">The diskArray.</param>
        /// <returns>String array.</returns>
        public string[] EnumerateStoragePoolTag(DiskArray diskArray)
        {
            try
            {
                return WcfClient.EnumerateStoragePoolTag(diskArray);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        /// <summary>
        /// Updates the StoragePool.
        /// </summary>
        /// <param name="storageProfile">The storageProfile.</param>
        public string UpdateStoragePool(StorageProfile storageProfile)
        {
            try
            {
                return WcfClient.UpdateStoragePool(storageProfile);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Get the iSCSI port by DiskArrayID.
        /// </summary>
        /// <param name="diskArrayId">The identifier of DiskArray.</param>
        /// <returns>The iSCSI port.</returns>
        public DevicePort[] EnumerateDevicePortByDiskArrayId(Guid diskArrayId)
        {
            try
            {
                return WcfClient.EnumerateDevicePortByDiskArrayId(diskArrayId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Gets the data store by volume identifier.
        /// </summary>
        /// <param name="nodeId">The identifier of volume.</param>
        /// <returns>The disk partition associated with specified volume.</returns>
        public DiskPartition GetDiskPartitionByVolumeId(Guid nodeId) 
        {
            try
            {
                // The service method name differs from this one, but it takes the same volume
                // identifier.
                return WcfClient.GetDataStoreByStorageVolumeId(nodeId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #endregion
    }
}
