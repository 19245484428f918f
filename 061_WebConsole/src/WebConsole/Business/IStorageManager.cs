namespace WebConsole.Business
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.UniversalConnector;

    /// <summary>
    /// 永続化機能提供インターフェースの定義を行います
    /// </summary>
    public interface IStorageManager
    {
        /// <summary>
        /// Diskボリュームに属するDiskアレイを取得します
        /// </summary>
        /// <param name="diskVolume">Diskボリューム情報</param>
        /// <returns>Diskアレイ情報</returns>
        DiskArray GetDiskArrayOfDiskVolume(DiskVolume diskVolume);

        /// <summary>
        /// Diskアレイのサマリ情報を取得します
        /// </summary>
        /// <param name="diskArrayIdentifier">Diskアレイ識別子</param>
        /// <returns>Diskアレイのサマリ情報</returns>
        DiskArray QueryDiskArray(Guid diskArrayIdentifier);

        /// <summary>
        /// 全てのDiskアレイのサマリ情報を取得します
        /// </summary>
        /// <returns>全てのDiskアレイのサマリ情報</returns>
        DiskArrayCollection EnumerateDiskArray();

        /// <summary>
        /// Diskボリュームのサマリ情報を取得します
        /// </summary>
        /// <param name="diskVolumeIdentifier">Diskボリューム識別子</param>
        /// <returns>Diskボリュームのサマリ情報</returns>
        DiskVolume QueryDiskVolume(Guid diskVolumeIdentifier);

        /// <summary>
        /// Diskコントローラーに属する全てのDiskボリュームのサマ情報を取得します
        /// </summary>
        /// <param name="diskController">Diskコントローラー情報</param>
        /// <returns>Diskコントローラーに属する全てのDiskボリュームのサマ情報</returns>
        DiskVolumeCollection EnumerateDiskVolumeOfDiskController(DiskController diskController);

        /// <summary>
        /// ディスクアレイに属するディスクボリュームの集合を取得します。
        /// </summary>
        /// <param name="diskArrayIdentifier"></param>
        /// <returns></returns>
        DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(Guid diskArrayIdentifier, ManagedStatus managedStatus);

        /// <summary>
        /// 指定されたDiskArrayと指定された親に属しているDiskVolume情報を返す
        /// </summary>
        /// <param name="diskArrayIdentifier"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        Guid[] EnumerateAlreadySettingDiskVolumeId(Guid diskArrayIdentifier,Guid parentId);

        /// <summary>
        /// Diskアレイの管理ステータスを変更します
        /// </summary>
        /// <param name="managedStatus">管理ステータス</param>
        /// <param name="targetIdentifier">Diskアレイ識別子</param>
        void ChangeDiskArrayManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        /// <summary>
        /// Diskボリュームの管理ステータスを変更します
        /// </summary>
        /// <param name="managedStatus">管理ステータス</param>
        /// <param name="targetIdentifier">Diskボリューム識別子</param>
        void ChangeDiskVolumeManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        /// <summary>
        /// 指定したDiskボリュームに接続されている物理ホスト識別子を返します
        /// </summary>
        /// <param name="diskVolumeIdentifier">Diskボリューム識別子</param>
        /// <returns>物理ホスト識別子</returns>
        ServerDefinitionCollection EnumerateHostByDiskVolumeId(Guid diskVolumeIdentifier);

        /// <summary>
        /// Collect HitachiArray
        /// </summary>
        string CollectStorage();

        /// <summary>
        /// Sets the shared flag to the one given value for every disk volume identifier in the
        /// array. The shape mirrors ChangeDiskVolumeManagedStatus: one value applied to many
        /// targets, rather than a value per volume.
        /// </summary>
        void ChangeDiskVolumeSharedFlag(bool SharedFlag, Guid[] targetIdentifier);
        
        /// <summary>
        /// 取出指定管理状态下的ArrayList
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        List<DiskArray> EnumerateDiskArrayByManageStatus(ManagedStatus status);

        /// <summary>
        /// 更新当前diskArray & iscsicontroller
        /// </summary>
        /// <param name="diskArray"></param>
        void UpdateDiskArray(DiskArray diskArray,bool updatePassword);

        /// <summary>
        /// 新增一个DiskArray
        /// </summary>
        /// <param name="diskArray"></param>
        void CreateDiskArray(DiskArray diskArray, Guid managerId);

        /// <summary>
        /// 删除一个或多个DiskArrayId
        /// </summary>
        /// <param name="diskArrayIdList"></param>
        void DeleteDiskArray(Guid[] diskArrayIdList);

        /// <summary>
        /// 根据传入的DiskVolumeId来获取所有绑定关系的信息内容
        /// </summary>
        /// <param name="diskVolumeIdentifier">diskVolumeId</param>
        /// <returns></returns>
        MachineDetail[] EnumerateMachineDetailByDiskVolumeId(Guid diskVolumeIdentifier);

        /// <summary>
        /// Detail counterpart of EnumerateDiskArrayByManageStatus, using the same ManagedStatus
        /// filter. It returns DiskArrayDetail items instead of DiskArray, so the two lists are not
        /// interchangeable.
        /// </summary>
        List<DiskArrayDetail> EnumerateDiskArrayDetailByManageStatus(ManagedStatus status);

        /// <summary>
        /// 通过DiskArrayId 获取DiskArrayDetail
        /// </summary>
        /// <param name="diskArrayIdentifier"></param>
        /// <returns></returns>
        DiskArrayDetail GetDiskArrayDetail(Guid diskArrayIdentifier);

        /// <summary>
        /// Get RaidGroup list for Scenario
        /// </summary>
        /// <param name="diskArrayId"></param>
        /// <returns></returns>
        List<StoragePool> EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArrayId);

        /// <summary>
        /// Get DiskVolume list by DiskArrayId
        /// </summary>
        /// <param name="diskArrayIdentifier"></param>
        /// <returns></returns>
        List<DiskVolumeDetail> EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArrayIdentifier, ManagedStatus managedStatus);

        /// <summary>
        /// Set Tag for StoragePool
        /// </summary>
        /// <param name="storagePoolIdentifier"></param>
        /// <param name="tag"></param>
        void SetTagByStoragePoolId(Guid storagePoolIdentifier, string tag);

        /// <summary>
        /// Set Tag for DiskVolume
        /// </summary>
        /// <param name="diskVolumeIdentifier"></param>
        /// <param name="tag"></param>
        void SetTagByDiskVolumeId(Guid diskVolumeIdentifier, string tag);

        /// <summary>
        /// Lists disk volume details under one storage pool, filtered by managed status. It
        /// parallels EnumerateDiskVolumeDetailByDiskArrayId, which does the same at the disk array
        /// level.
        /// </summary>
        List<DiskVolumeDetail> EnumerateDiskVolumeDetailByStoragePoolId(Guid storagePoolIdentifier, ManagedStatus managedStatus);

        /// <summary>
        /// 通过StoragePoolId 获取StoragePool 对象
        /// </summary>
        /// <param name="storagePoolId"></param>
        /// <returns></returns>
        StoragePool GetStoragePoolForResource(Guid storagePoolId);

        /// <summary>
        /// Returns the detail of one disk volume by its identifier. QueryDiskVolume gives the
        /// summary DiskVolume for the same identifier.
        /// </summary>
        DiskVolumeDetail GetDiskVolumeDetail(Guid diskVolumeId);

		/// <summary>
        /// 根据DiskArray取出类Storage中设备的整体拓扑关系
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array);

        /// <summary>
        /// 根据物理主机模板Id取出所有的DiskVolume
        /// </summary>
        /// <param name="serverDefinationIdentifier"></param>
        /// <returns></returns>
        List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinationIdentifier);

        /// <summary>
        /// 根据传入的DiskVolumeIdList和DiskArrayId来删除选中的DiskVolume
        /// </summary>
        /// <param name="diskArryId"></param>
        /// <param name="diskVolumeIdList"></param>
        string DeleteDiskVolume(Guid diskArryId, Guid[] diskVolumeIdList);
        /// <summary>
        /// 通过StorageProfile 新建一个DiskVolume
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        string CreateDiskVolume(StorageProfile storageProfile);
        /// <summary>
        /// 通过指定的StorageProfile来更新DiskVolume的内容
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        string UpdateDiskVolume(StorageProfile storageProfile);

        /// <summary>
        /// 取得diskArray下按tag集计的关系
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        StoragePoolTagSummary[] EnumerateStoragePoolTagSummary(DiskArray array);

        /// <summary>
        /// 获取diskArray下全部Storage Pool的Tags
        /// </summary>
        /// <param name="diskArray"></param>
        /// <returns></returns>
        String[] EnumerateStoragePoolTag(DiskArray diskArray);

        /// <summary>
        /// Update Storage Pool Name and Tag
        /// </summary>
        /// <param name="storageProfile"></param>
        string UpdateStoragePool(StorageProfile storageProfile);
        /// <summary>
        /// 根据diskArrayId获取对应控制器的Port
        /// </summary>
        /// <param name="diskArrayId"></param>
        /// <returns></returns>
        DevicePort[] EnumerateDevicePortByDiskArrayId(Guid diskArrayId);
        /// <summary>
        /// 取得指定的Volume所属的Partition情报
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        DiskPartition GetDiskPartitionByVolumeId(Guid nodeId);
    }
}
