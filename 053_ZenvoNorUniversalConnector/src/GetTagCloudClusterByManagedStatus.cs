/*
 * Builds a tag cloud over resource machines in a given managed status and pairs it with the ids of
 * those machines. Unlike the id-based variants, no extra equality condition is added: the managed
 * status alone, read back from ParameterList, decides the target condition. That condition is
 * combined with the tag histories and run against the tag cloud and machine DAOs in one
 * uncommitted transaction.
 */
namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using global::System.Linq;
    using ConfigurationManagement;
    using ConfigurationManagement.Condition;
    using ConfigurationManagement.Condition.Core;
    using Model;
    using ManagedStatus = ZenvoNor.ManagedStatus;
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using MachineDao = ConfigurationManagement.Dao.Machine;

    class GetTagCloudClusterByManagedStatus : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterByManagedStatus(TagCloudSpec spec, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[specParamKey] = spec;
            this.ParameterList[managedStatusParamKey] = managedStatus;
        }

        const string specParamKey = "spec";
        const string managedStatusParamKey = "managedStatus";
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            // The cast back to ManagedStatus holds because the constructor stored that enum value
            // under managedStatusParamKey.
            ConditionUtility.TargetCondition condition =
                SmartGroupUtility.GetTargetConditionForResourceMachine((ManagedStatus)ParameterList[managedStatusParamKey]);

            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.Machine, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)this.ParameterList[specParamKey], groupCondition);

                // ServerIds comes from the same condition as the cluster, so both describe one set
                // of machines.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
