/*
 * Returns the tag cloud for virtual machines in a given running status whose parent virtual server
 * is the given server, together with the ids of those machines. The constructor stores the spec,
 * running status and server id in ParameterList under the key constants. InvokeImpl reads them
 * back with casts, builds a VirtualMachine condition, adds an equality on the parent virtual
 * server id and merges in the tag histories. It runs the resulting GroupCondition through the tag
 * cloud and machine DAOs inside one transaction that it never commits.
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


    /// <summary>
    /// Return virtual machine, tag being registered under the  status monitoring server (vmServerId)
    /// The specified argument of the control VM operation status (runningStatus), the machine type (machine type) is selected in accordance with the dynamic group conditions and add the condition specified by the argument
    /// </summary>
    class GetTagCloudClusterByVMServerId : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterByVMServerId(TagCloudSpec spec, Guid vmServerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[specParamKey] = spec;
            this.ParameterList[runningStatusParamKey] = runningStatus;
            this.ParameterList[vmServerIdParamKey] = vmServerId;
        }

        /// <summary>
        /// Each key is written once in the constructor and read once in InvokeImpl, and the casts
        /// there expect a Guid, a TagCloudSpec and a RunningStatus under these keys.
        /// </summary>
        const string vmServerIdParamKey = "vmServerId";
        const string specParamKey = "spec";
        const string runningStatusParamKey = "runningStatus";
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            // RunningStatus is not nullable in this constructor, so a status is always applied,
            // unlike the smart group variant that can pass null.
            ConditionUtility.TargetCondition condition = SmartGroupUtility.GetTargetConditionForVirtual(
                MachineType.VirtualMachine, (RunningStatus)this.ParameterList[runningStatusParamKey]);

            // This matches virtual machines whose parent's VirtualServerId equals the vmServerId
            // the constructor stored.
            condition.AddGuid(
                ConditionTargetType.TargetTool_VirtualMachine_Information_ParentVirtualMachine__VirtualServerId,
                ConditionFormulaType.Equal,
                this.ParameterList[vmServerIdParamKey]
                );

            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.Machine, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)this.ParameterList[specParamKey], groupCondition);

                // Built from the same groupCondition as the cluster, so the ids are the machines
                // whose tags were counted.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
