/*
 * Counts, for each given smart group ID, the machines that match a managed-status filter combined
 * with that group's conditions. A target condition is built once from the status. Each ID is then
 * resolved with SmartGroupParentDetail, a group ID filter is added when the group is not the top,
 * and the resulting condition is passed to GetMachineCount. The results are keyed by the input ID.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of GetSmartGroupMachineCountByManagedStatus.
    /// </summary>
    class GetSmartGroupMachineCountByManagedStatus : OperationContract<Dictionary<Guid, int>>
    {
        /// <summary>
        /// Keys for the ID list and the status in ParameterList; InvokeImpl casts the values back
        /// to List&lt;Guid&gt; and ManagedStatus.
        /// </summary>
        private const string smartGroupIdsParamKey = "smartGroupIds";
        private const string managedStatusParamKey = "managedStatus";

        /// <summary>
        /// Gets authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Declares Reference authority; the method only reads counts.
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="smartGroupIds">The group ID list.</param>
        /// <param name="managedStatus">The management state.</param>
        public GetSmartGroupMachineCountByManagedStatus(List<Guid> smartGroupIds, ManagedStatus managedStatus)
        {
            this.ParameterList[GetSmartGroupMachineCountByManagedStatus.smartGroupIdsParamKey] = smartGroupIds;
            // The status is stored boxed in ParameterList and unboxed by a cast in InvokeImpl.
            this.ParameterList[GetSmartGroupMachineCountByManagedStatus.managedStatusParamKey] = managedStatus;
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override Dictionary<Guid, int> InvokeImpl()
        {
            //returned value
            Dictionary<Guid, int> resultCountDictionary = new Dictionary<Guid, int>();

            //Get a target condition.
            ConditionUtility.TargetCondition parameterTargetCondition = SmartGroupUtility.GetTargetConditionForResourceMachine((ManagedStatus)this.ParameterList[GetSmartGroupMachineCountByManagedStatus.managedStatusParamKey]);

            //Get to a DB.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // One DAO and one transaction serve every ID in the list.
                Machine machineDAO = transaction.GetDao<Machine>();

                // A duplicate ID is counted again and overwrites its earlier entry. An empty list
                // returns an empty dictionary.
                foreach (Guid smartGroupId in (List<Guid>)this.ParameterList[GetSmartGroupMachineCountByManagedStatus.smartGroupIdsParamKey])
                {
                    //Acquisition smart group
                    SmartGroupParentDetail smartGroupDetail = new SmartGroupParentDetail(transaction, smartGroupId, true);

                    //Additional condition group decision
                    if (!smartGroupDetail.IsTop)
                    {
                        parameterTargetCondition.AddGuid(ConditionTargetType.PhysicalGroupId, ConditionFormulaType.Equal, smartGroupDetail.GroupId);
                    }

                    //Acquisition of a condition
                    GroupCondition condition = ConditionUtility.GetCondition(transaction, ElementType.Machine, parameterTargetCondition, smartGroupId);

                    //Get the number of matters from DB.
                    resultCountDictionary[smartGroupId] = machineDAO.GetMachineCount(condition);
                }
            }

            // The dictionary holds one entry per distinct ID. Nothing is committed, since the
            // method only reads.
            return resultCountDictionary;
        }
    }
}
