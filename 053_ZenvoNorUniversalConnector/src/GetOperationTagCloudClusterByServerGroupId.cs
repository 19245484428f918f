/*
 * Builds a tag cloud for the server definitions in one server group and returns it with the ids of
 * those same hosts. The constructor stores the group id and spec in ParameterList and keeps the
 * tag histories in a field. InvokeImpl turns them into one GroupCondition and gives that condition
 * to both the tag cloud DAO and the server definition DAO inside one transaction that is only read
 * from and never committed.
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
    using TagCloudDao = ConfigurationManagement.Dao.TagCloud;
    using ServerDefinitionDao = ConfigurationManagement.Dao.ServerDefinition;

    class GetOperationTagCloudClusterByServerGroupId : OperationContract<TagCloudCluster>
    {
        protected override UserAccountType Authority
        {
            get {return UserAccountType.Operators;}
        }

        public GetOperationTagCloudClusterByServerGroupId(TagCloudSpec spec, Guid serverGroupId, List<TagCloudHistory> tagCloudHistories)
        {
            this.tagCloudHistories = tagCloudHistories;
            this.ParameterList[serverGroupIdParamKey] = serverGroupId;
            this.ParameterList[specParamKey] = spec;
        }

        /// <summary>
        /// These keys tie the constructor's writes to InvokeImpl's reads of ParameterList, so
        /// renaming one side alone makes the lookup miss.
        /// </summary>
        const string serverGroupIdParamKey = "serverGroupId";
        const string specParamKey = "spec";
        List<TagCloudHistory> tagCloudHistories;

        protected override TagCloudCluster InvokeImpl()
        {
            ConditionUtility.TargetCondition condition = SmartGroupUtility.GetTargetConditionForOperation();
            condition.AddGuid(
                ConditionTargetType.TargetTool_SystemConfiguration_Server_Name__ServerGroupId,
                ConditionFormulaType.Equal,
                ParameterList[serverGroupIdParamKey]
                );

            // ElementType.ServerDefinition here, rather than Machine as in the machine-based
            // operations, makes the condition apply to server definitions.
            GroupCondition groupCondition = ConditionUtility.GetCondition(ElementType.ServerDefinition, condition, tagCloudHistories);

            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                TagCloudDao tagCloudDao = cmdb.GetDao<TagCloudDao>();
                ServerDefinitionDao serverDao = cmdb.GetDao<ServerDefinitionDao>();

                TagCloudCluster tagCloudCluster = tagCloudDao.GetTagCloudCluster(
                    (TagCloudSpec)ParameterList[specParamKey], groupCondition);

                // The same groupCondition feeds both queries, so ServerIds lists the hosts the tag
                // counts were computed over.
                tagCloudCluster.ServerIds = serverDao.GetHostIds(groupCondition);

                return tagCloudCluster;
            }
        }
    }
}
