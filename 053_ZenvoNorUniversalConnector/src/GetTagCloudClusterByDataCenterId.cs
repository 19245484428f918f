/*
 * Returns a tag cloud over virtual servers in one data center, along with the ids of the machines
 * that matched. A virtual target condition for MachineType.VirtualServer is narrowed by an
 * equality on the data center id and merged with the caller's tag histories into one
 * GroupCondition. That condition then goes to both the tag cloud DAO and the machine DAO in a
 * single transaction that is only read from.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ConfigurationManagement;
    using ConfigurationManagement.Condition;
    using ConfigurationManagement.Condition.Core;
    using Model;
    using MachineType = ZenvoNor.MachineType;
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using MachineDao = ConfigurationManagement.Dao.Machine;


    /// <summary>
    /// Return machines, tag being registered from specified data center(datacenter id) 
    /// prepare dynamic group condition from machine type and dataenter id conditions and specify added conditions as argument
    /// </summary>
    class GetTagCloudClusterByDataCenterId : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        public GetTagCloudClusterByDataCenterId(TagCloudSpec spec, Guid dataCenterId, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[dataCenterIdParamKey] = dataCenterId;
            this.ParameterList[specParamKey] = spec;
        }

        /// <summary>
        /// The constructor writes and InvokeImpl reads through these keys. The stored values are
        /// boxed objects, so the casts in InvokeImpl depend on the constructor having stored a
        /// TagCloudSpec under specParamKey and a Guid under dataCenterIdParamKey.
        /// </summary>
        const string dataCenterIdParamKey = "dataCenterId";
        const string specParamKey = "spec";
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            // The second argument is null, so no running status is added to the virtual condition.
            ConditionUtility.TargetCondition condition = SmartGroupUtility.GetTargetConditionForVirtual(MachineType.VirtualServer, null);
            condition.AddGuid(
                ConditionTargetType.TargetTool_VirtualMachine_Information_Datacenter____Virtualization__DataCenter_Id,
                ConditionFormulaType.Equal,
                this.ParameterList[dataCenterIdParamKey]
                );

            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.Machine, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                MachineDao machineDao = cmdb.GetDao<MachineDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)this.ParameterList[specParamKey], groupCondition);

                // Reusing groupCondition keeps ServerIds in step with the machines the cluster was
                // built from.
                tagCloudCluster.ServerIds = machineDao.GetMachineIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
