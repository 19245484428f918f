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


    /// <summary>
    // Return virtual machine, tag being registered under the  virtual control server (virtualManagerId)
    // Based on the specified argument of the control VM operation status (runningStatus), the machine type (machine type) dynamic group conditions and add the condition specified by the argument
    /// </summary>
    class GetTagCloudClusterByManagerId : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterByManagerId(TagCloudSpec spec, Guid virtualManagerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[virtualManagerIdParamKey] = virtualManagerId;
            this.ParameterList[specParamKey] = spec;
            this.ParameterList[runningStatusParamKey] = runningStatus;
        }

        const string virtualManagerIdParamKey = "virtualManagerId";
        const string specParamKey = "spec";
        const string runningStatusParamKey = "runningStatus";
        List<TagCloudHistory> tagCloudHistories;

        /// <summary>
        /// Selects virtual machines in the requested running status that the given manager, or a
        /// manager under it, manages.
        /// </summary>
        protected override TagCloudCluster InvokeImpl()
        {
            ConditionUtility.TargetCondition condition =
                SmartGroupUtility.GetTargetConditionForVirtual(
                MachineType.VirtualMachine, (RunningStatus)this.ParameterList[runningStatusParamKey]);
            // The machines the manager or the managers under it manage.
            condition.AddGuid(
                ConditionTargetType.InManagerRec,
                ConditionFormulaType.Equal,
                this.ParameterList[virtualManagerIdParamKey]
                );

            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.Machine, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();


                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)this.ParameterList[specParamKey], groupCondition);

                // Machine ids come from the same condition as the tag cloud, keeping the two
                // results consistent.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
