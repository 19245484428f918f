/*
 * Builds a tag cloud over machines of a requested type and optional running status inside a smart
 * group, and returns the matching machine ids with it. Unlike the fixed-condition variants, the
 * smart group id is resolved into the GroupCondition through the overload that takes the open
 * transaction. Condition building and both DAO queries therefore happen within one transaction.
 * The smart group id and running status live in fields, while the spec and machine type go through
 * ParameterList.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using global::System.Linq;
    using ConfigurationManagement;
    using ConfigurationManagement.Condition;
    using ConfigurationManagement.Condition.Core;
    using Model;
    using MachineType = ZenvoNor.MachineType;
    using RunningStatus = ZenvoNor.RunningStatus;
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using MachineDao = ConfigurationManagement.Dao.Machine;

    class GetTagCloudClusterBySmartGroupIdAndMachineType : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterBySmartGroupIdAndMachineType(TagCloudSpec spec, Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            this.smartGroupId = smartGroupId;
            // The status is nullable, and a null value is passed as is to
            // GetTargetConditionForVirtual.
            this.runningStatus = runningStatus;
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[specParamKey] = spec;
            this.ParameterList[machineTypeParamKey] = machineType;
        }

        const string specParamKey = "spec";
        const string machineTypeParamKey = "machineType";
        Guid smartGroupId;
        RunningStatus? runningStatus;
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            ConditionUtility.TargetCondition condition = SmartGroupUtility.GetTargetConditionForVirtual((MachineType)ParameterList[machineTypeParamKey], runningStatus);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                // This has to run inside the using block because this GetCondition overload takes
                // cmdb, and there would be no transaction to pass outside it.
                GroupCondition groupCondition = ConditionUtility.GetCondition(cmdb, ElementType.Machine, condition, tagCloudHistories, smartGroupId);

                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)ParameterList[specParamKey], groupCondition);

                // ServerIds and the cluster share groupCondition, so the smart group limit applies
                // to both.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
