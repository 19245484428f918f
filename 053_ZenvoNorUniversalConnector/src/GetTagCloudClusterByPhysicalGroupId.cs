/*
 * Returns the tag cloud for managed resource machines in one physical server group, plus the ids
 * of those machines. InvokeImpl starts from a resource-machine condition fixed to
 * ManagedStatus.Managed and adds an equality on the physical server group ids. It then folds in
 * the tag histories and queries the tag cloud DAO and the machine DAO with that one
 * GroupCondition, inside a transaction that is never committed.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ConfigurationManagement;
    using ConfigurationManagement.Condition;
    using ConfigurationManagement.Condition.Core;
    using Model;
    using ManagedStatus = ZenvoNor.ManagedStatus;
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using MachineDao = ConfigurationManagement.Dao.Machine;


    /// <summary>
    /// Return to physical servers tag, being registered to the physical group (physicalGroupId) 
    /// prepare dynamic group condition from physical server type and resource management condition and specify added conditions as argument
    /// </summary>
    class GetTagCloudClusterByPhysicalGroupId : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterByPhysicalGroupId(TagCloudSpec spec, Guid physicalGroupId, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[physicalGroupIdParamKey] = physicalGroupId;
            this.ParameterList[specParamKey] = spec;
        }

        /// <summary>
        /// Shared between the constructor and InvokeImpl, so both sides must use the same key text.
        /// </summary>
        const string physicalGroupIdParamKey = "physicalGroupId";
        const string specParamKey = "spec";
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            // The managed status is not a parameter here: only machines in ManagedStatus.Managed
            // can match, whatever group the caller names.
            ConditionUtility.TargetCondition condition =
                SmartGroupUtility.GetTargetConditionForResourceMachine(ManagedStatus.Managed);
            // The Equal formula compares PhysicalServerGroupIds with the Guid the constructor
            // stored under physicalGroupIdParamKey.
            condition.AddGuid(
                ConditionTargetType.TargetTool_ResourceManagement_Server_Name__PhysicalServerGroupIds,
                ConditionFormulaType.Equal,
                ParameterList[physicalGroupIdParamKey]
                );

            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.Machine, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)ParameterList[specParamKey], groupCondition);

                // This uses the same groupCondition as the cluster, so the returned ids match the
                // machines that were counted.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
