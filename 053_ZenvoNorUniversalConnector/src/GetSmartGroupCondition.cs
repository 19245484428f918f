/*
 * Returns the condition tree of one smart group by its ID. It reads the group's condition rows in
 * a transaction and rebuilds them with MakeHierarchy, and it reports a null result as a missing
 * group.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of GetSmartGroupCondition.
    /// </summary>
    class GetSmartGroupCondition : OperationContract<ZenvoNor.Model.SmartGroupCondition>
    {
        //smart group ID
        private Guid smartGroupId;

        /// <summary>
        /// Gets authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Declares only Reference authority, since the method only reads.
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="smartGroupId">smart group ID.</param>
        public GetSmartGroupCondition(Guid smartGroupId)
        {
            this.smartGroupId = smartGroupId;
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override ZenvoNor.Model.SmartGroupCondition InvokeImpl()
        {
            ZenvoNor.Model.SmartGroupCondition resultCondition = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition>();
                // The ID is not checked beforehand; the only failure check is a null result from
                // MakeHierarchy.
                resultCondition = ConditionUtility.MakeHierarchy(dao.Enumerate(smartGroupId));

                //It charged it with an error when getting it in failure.
                if (resultCondition == null)
                {
                    //Message : "Not found the group."
                    throw new ExecuteException(Resource.ArgumentExceptionMessageGroupNotFound);
                }
            }

            // The condition is returned as built. The transaction is only disposed and never
            // committed, since nothing was written.
            return resultCondition;
        }
    }
}
