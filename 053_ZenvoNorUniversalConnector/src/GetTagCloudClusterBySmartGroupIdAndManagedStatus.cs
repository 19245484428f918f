/*
 * Returns the tag cloud and machine ids for resource machines in a given managed status that also
 * fall within a smart group. The managed status sets the target condition, and the GetCondition
 * overload that takes the open transaction merges in the smart group id. The condition is built,
 * and both the tag cloud and machine DAOs are queried, within the same transaction, which is not
 * committed.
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
    using ManagedStatus = ZenvoNor.ManagedStatus;
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using MachineDao = ConfigurationManagement.Dao.Machine;

    class GetTagCloudClusterBySmartGroupIdAndManagedStatus : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterBySmartGroupIdAndManagedStatus(TagCloudSpec spec, Guid smartGroupId, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories)
        {
            // Kept as a field rather than in ParameterList, and only InvokeImpl reads it.
            this.smartGroupId = smartGroupId;
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[specParamKey] = spec;
            this.ParameterList[managedStatusParamKey] = managedStatus;
        }

        const string specParamKey = "spec";
        const string managedStatusParamKey = "managedStatus";
        Guid smartGroupId;
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            ConditionUtility.TargetCondition condition =
                SmartGroupUtility.GetTargetConditionForResourceMachine((ManagedStatus)ParameterList[managedStatusParamKey]);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                // Built inside the transaction because this overload needs cmdb to take the smart
                // group into account.
                GroupCondition groupCondition = ConditionUtility.GetCondition(cmdb, ElementType.Machine, condition, tagCloudHistories, smartGroupId);

                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();


                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)this.ParameterList[specParamKey], groupCondition);

                // The same smart-group-limited condition drives both results, so the ids and the
                // tag counts cover one set of machines.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
