namespace WebConsole.Business
{
    using System;

    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.DataAccess;
    using ZenvoNor.UniversalConnector;

    using WebConsole.Serialize.TagCloud;

    /// <summary>
    /// ITagCloudManager
    /// </summary>
    public interface ITagCloudManager
    {

        /// <summary>
        /// 根据SmartGroup及manageStatus获得Tags
        /// </summary>
        /// <param name="smartGroupId">SmartGroupId</param>
        /// <param name="jsonSelectedTags">当前选中的Tags, 如果Level为Final 这个传入为null</param>
        /// <returns></returns>
        TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(Guid smartGroupId, string jsonSelectedTags);

        /// <summary>
        /// 根据managedStatus获得tagList
        /// </summary>
        /// <param name="jsonSelectedTags">当前选中的Tags, 如果Level为Final 这个传入为null</param>
        /// <returns></returns>
        TagCloudCluster GetTagCloudClusterByManagedStatus(string jsonSelectedTags);

        /// <summary>
        /// 根据physicalGroupId以及ManagedStatus[Managed]获得TagCloudCluster
        /// </summary>
        /// <param name="physicalGroupId">机器Group</param>
        /// <param name="jsonSelectedTags">当前选中的Tags, 如果Level为Final 这个传入为null</param>
        /// <returns></returns>
        TagCloudCluster GetTagCloudClusterByPhysicalGroupId(Guid physicalGroupId, string jsonSelectedTags);

        /// <summary>
        /// 根据ServerGroupId获得运用的TagCloudCluster
        /// </summary>
        /// <param name="physicalGroupId"></param>
        /// <param name="jsonSelectedTags"></param>
        /// <returns></returns>
        TagCloudCluster GetOperationTagCloudClusterByServerGroupId(Guid physicalGroupId, string jsonSelectedTags);

        /// <summary>
        /// 根据SmartGroupId获得TagCloud
        /// </summary>
        /// <param name="smartGroupId">SmartGroupId</param>
        /// <param name="machineType">平台类型</param>
        /// <param name="runningStatus">仮想机运转状态</param>
        /// <param name="jsonSelectedTags">当前选中的Tags, 如果Level为Final 这个传入为null</param>
        /// <returns></returns>
        TagCloudCluster GetVirtualTagCloudClusterBySmartGroupId(Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, string jsonSelectedTags);


        /// <summary>
        /// 根据ManagerId获得TagCloud
        /// </summary>
        /// <param name="managerId"></param>
        /// <returns></returns>
        TagCloudCluster GetTagCloudClusterByManagerId(Guid managerId, RunningStatus runningStatus, string jsonSelectedTags);

        /// <summary>
        /// 通过VMServerId获得TagCloudCluster
        /// </summary>
        /// <param name="vmServerId"></param>
        /// <param name="runningStatus"></param>
        /// <param name="jsonSelectedTags"></param>
        /// <returns></returns>
        TagCloudCluster GetTagCloudClusterByVMServerId(Guid vmServerId, RunningStatus runningStatus, string jsonSelectedTags);


        /// <summary>
        /// 转化为ViewObject
        /// </summary>
        /// <param name="cluster"></param>
        /// <param name="jsonSelectedTags"></param>
        /// <returns></returns>
        TALTANORTagCloud ToViewObject(TagCloudCluster cluster, string jsonSelectedTags);
    }
}
