namespace WebConsole.Business
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using ZenvoNor.DataAccess;
    using ZenvoNor.UniversalConnector;
    using Scenario = ZenvoNor.Model.Scenario;

    /// <summary>
    /// Interface defining API of web console scenario specific operation.
    /// </summary>
    public interface IScenarioManager
    {
        // Common API

        /// <summary>
        /// Delete software specified by software identifier.
        /// </summary>
        /// <param name="softwareIdentifier">the identifier of software.</param>
        /// <returns>the name of deleted software.</returns>
        string DeleteSoftware(Guid softwareIdentifier);

        /// <summary>
        /// Query specified software information by software identifier.
        /// </summary>
        /// <param name="softwareIdentifier">the identifier of software.</param>
        /// <returns>the Scenario object of software.</returns>
        Scenario QuerySoftware(Guid softwareIdentifier);

        /// <summary>
        /// Collects software of the given scenario type. The signature shows no result, so callers
        /// that need the outcome must query afterwards, for example through EnumerateSoftware or
        /// QuerySoftware.
        /// </summary>
        void CollectSoftware(ScenarioType type);

        /// <summary>
        /// Returns a summary of the software as string pairs. Keys and values are both plain
        /// strings, so callers must not assume any typed or numeric content in either.
        /// </summary>
        Dictionary<string, string> GetSoftwareSummary();
        /// <summary>
        /// 获取全部
        /// </summary>
        /// <returns></returns>
        ScenarioCollection EnumerateSoftware();

        /// <summary>
        /// Returns the details of every software item as an array. A caller that needs a filtered
        /// list should use one of the narrower enumerations below rather than filter this one.
        /// </summary>
        SoftwareDetail[] EnumerateSoftwareDetail();

        /// <summary>
        /// Like EnumerateSoftwareDetail, but the name marks template entries as left out. Callers
        /// needing templates should use EnumerateAvailableTemplateByGroupId instead.
        /// </summary>
        SoftwareDetail[] EnumerateSoftwareDetailNoTemplate();

        /// <summary>
        /// Lists the software details for update on one machine, keyed by the machine identifier.
        /// It is kept apart from EnumerateSoftwareDetailByMachineId, which takes the same argument,
        /// so the two should not be swapped.
        /// </summary>
        SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(Guid machineIdentifier);

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        DeployHistory[] EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag);

        /// <summary>
        /// 获取指定的时下软件
        /// </summary>
        /// <param name="groupIdentifier">指定机器组的ID</param>
        /// <returns>获取指定的时下软件详细资料的集合</returns>
        SoftwareDetail[] EnumerateAvailableTemplateByGroupId(Guid groupIdentifier);

        /// <summary>
        /// 获取指定软件命令参数
        /// </summary>
        /// <param name="targetId">指定关联ID</param>
        /// <param name="softwareId">指定软件ID</param>
        /// <param name="scenarioPoint">指定部署点</param>
        /// <returns>获取指定软件命令参数</returns>
        SoftwareCommandOptionDetail EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        /// <summary>
        /// 更新软件指定的关联以及关联下各个部署点的命令参数
        /// </summary>
        /// <param name="targetId">指定关联ID</param>
        /// <param name="softwareCommandOptionDetail">软件指定的关联以及关联下的命令参数</param>     
        void UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail);

        /// <summary>
        /// 获取指定的机器关联软件
        /// </summary>
        /// <param name="machineIdentifier">指定的机器ID</param>
        /// <returns>机器关联软件详细资料的集合</returns>
        InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(Guid machineIdentifier);

        /// <summary>
        /// 更新软件
        /// </summary>
        /// <param name="software">包含软件详细信息的对象</param>
        void UpdateSoftwareDetail(SoftwareDetail software, bool isUpdateRootPassword);

        /// <summary>
        /// 根据软件ID取得软件对象
        /// </summary>
        /// <param name="scenarioIdentifier">软件ID</param>
        /// <returns>SoftwareDetail对象</returns>
        SoftwareDetail GetSoftwareDetailBySoftwareId(Guid scenarioIdentifier);
        /// <summary>
        /// 根据机器id获取所有的软件备份列表
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        List<SoftwareDetail> EnumerateSoftwareImageByMachineId(Guid machineId);

        /// <summary>
        /// 根据主机模板获得对于软件列表
        /// </summary>
        /// <param name="hostIdentifier"></param>
        /// <returns></returns>
        SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(Guid hostIdentifier);

        /// <summary>
        /// 根据机器获得对于软件列表
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineIdentifier);

        /// <summary>
        /// 根据机器组获得对于软件列表
        /// </summary>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(Guid groupIdentifier);

        /// <summary>
        /// 机器指定全部软件
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="relations"></param>
        void SetSoftwareAll(Guid targetId, ScenarioRelationCollection relations);

        /// <summary>
        /// 按机器group分发软件
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <param name="option"></param>
        /// <param name="isSequential"></param>
        /// <returns></returns>
        string DistributeSoftwareToMachinesInGroup(Guid serverGroupIdentifier, bool option, bool isSequential);

        /// <summary>
        /// 按机器group分发软件
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <param name="softwareList"></param>
        /// <param name="isSequential"></param>
        /// <returns></returns>
        string DistributeSoftwareToMachinesInGroupWithSoftware(Guid serverGroupIdentifier, ScenarioCollection softwareList, bool isSequential);
        
        /// <summary>
        /// 把软件分配给machine
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <param name="option"></param>
        string DistributeSoftwareToMachine(Guid machineIdentifier, bool option);

        /// <summary>
        /// 把指定的软件分配给machine
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <param name="softwareList"></param>
        string DistributeSoftwareToMachineWithSoftware(Guid machineIdentifier, ScenarioCollection softwareList);

        /// <summary>
        /// 按机器分发软件
        /// </summary>
        /// <param name="machineIds">机器ID集合</param>
        /// <param name="scenarioCollect">指定的软件集合</param>
        /// <param name="isForce">强制开启、关闭</param>
        /// <param name="info">记录开启的软件的ID和配置链的顺序</param>
        /// <returns>成功信息</returns>
        string DistributeSoftwareToMachines(Guid[] machineIds, ScenarioCollection scenarioCollect, bool isForce, Dictionary<string, int> info);

        /// <summary>
        /// 根据指纹取得指定的软件关联的命令参数
        /// </summary>
        /// <param name="softwareIdArray">软件指纹集合</param>
        /// <returns>软件命令参数集合</returns>
        Dictionary<Guid, SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(Guid[] softwareIdArray);

        /// <summary>
        /// 按机器分发带命令参数的软件
        /// </summary>
        /// <param name="machineIds">机器指纹集合</param>
        /// <param name="softwareAndOption">关联软件和命令参数的集合</param>
        /// <param name="info">记录开启的软件的ID和配置链的顺序</param>
        /// <returns>成功信息</returns>
        string DistributeSoftwareWithOption(Guid[] machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info);
        /// <summary>
        /// 按机器分发带备份恢复选项的软件
        /// </summary>
        /// <param name="machineIds"></param>
        /// <param name="softwareAndOption"></param>
        /// <param name="info"></param>
        /// <param name="backupOption"></param>
        /// <param name="restoreOption"></param>
        /// <returns></returns>
        string DistributeSoftwareWithBackupRestoreOption(Guid[] machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info, Dictionary<Guid, string> backupOption, Dictionary<Guid, string> restoreOption);

        /// <summary>
        /// 获得能分配该软件的全部对象
        /// </summary>
        /// <param name="softId"></param>
        /// <returns></returns>
        ScenarioAssignment[] EnumerateScenarioAssignment(Guid softId);

        /// <summary>
        /// 释放软件
        /// </summary>
        /// <param name="targetRelationList"></param>
        void ReleaseSoftware(ScenarioRelation[] targetRelationList);
        /// <summary>
        /// 更新软件的文件和文件权限
        /// </summary>
        /// <param name="deployFilePermissionList"></param>
        void UpdateFilePermission(DeployFilePermission[] deployFilePermissionList);
        /// <summary>
        /// Takes a single ScenarioImage and returns nothing, so each changed image needs its own
        /// call. To see the stored result, read it back through EnumerateBackupImage or one of the
        /// per-software or per-machine enumerations.
        /// </summary>
        void UpdateBackupImage(ScenarioImage image);
        /// <summary>
        /// 检索备份镜像
        /// </summary>
        /// <returns></returns>
        ScenarioImageCollection EnumerateBackupImage();


        /// <summary>
        /// 根据目标和软件Id及部署点获取备份和恢复的起点/终点选项
        /// </summary>
        /// <param name="targetId">目标Id</param>
        /// <param name="softwareId">软件Id</param>
        /// <param name="scenarioPoint">部署点</param>
        /// <returns>备份和恢复的起点/终点选项</returns>
        BackupRestoreOptionDetail GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        /// <summary>
        /// 更新备份和恢复的起点/终点选项
        /// </summary>
        /// <param name="targetId">目标Id</param>
        /// <param name="softwareId">软件Id</param>
        /// <param name="scenarioPoint">部署点</param>
        /// <param name="backupRestoreOption">备份和恢复的起点/终点选项，值为ImageId或者MachineId</param>
        void UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption);
        /// <summary>
        /// 根据软件ID获取备份镜像列表
        /// </summary>
        /// <param name="softwareId"></param>
        /// <returns></returns>
        ScenarioImageCollection EnumerateBackupImageBySoftwareId(Guid softwareId);


        /// <summary>
        /// 根据计算机Id获取备份的软件镜像列表
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        ScenarioImageCollection EnumerateBackupImageByMachineId(Guid machineId);
    }
}
