/*
 * Builds the collection of policies attached to one target. InvokeImpl returns an empty collection
 * for any target type other than Machine or ServerGroup. For those types it loads the target model
 * through the BatchCollector DAO and adds each policy that the Policy DAO enumerates for that
 * model. Both DAOs run in one configuration database transaction.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using BatchCollector = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Enumerate Policy of Target.
    /// </summary>
    internal class EnumeratePolicyOfTarget : OperationContract<PolicyCollection>
    {
        private const string KEY_DEVICE_ID = "targetId";

        /// <summary>
        /// The type is not stored in ParameterList. It decides both the early empty return and
        /// which model GetTargetModel loads.
        /// </summary>
        private ElementType TargetType;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.MachineOperator; }
        }

        public EnumeratePolicyOfTarget(Guid targetId, ElementType type)
        {
            ParameterList[KEY_DEVICE_ID] = targetId;
            TargetType = type;
        }

        protected override void ValidateParameter()
        {
            base.ValidateParameter();
        }

        protected override PolicyCollection InvokeImpl()
        {
            if (TargetType != ElementType.Machine && TargetType != ElementType.Machine
                && TargetType != ElementType.Machine && TargetType != ElementType.ServerGroup)
            {
                // Only machine and server are valid
                return new PolicyCollection();
            }

            Guid targetId = (Guid)ParameterList[KEY_DEVICE_ID];
            PolicyCollection list = new PolicyCollection();
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var batchDao = transaction.GetDao<BatchCollector>();
                // The variable is dynamic, so the call to the Policy DAO's Enumerate is bound at
                // run time to the actual type of the loaded model.
                dynamic target = batchDao.GetTargetModel(targetId, TargetType);
                // An id with no model throws ArgumentException, whereas an unsupported type only
                // yields an empty collection.
                if (target == null)
                {
                    throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, targetId));
                }

                var policyDao = transaction.GetDao<ConfigurationManagement.Dao.Policy>();
                foreach (Model.Policy policy in policyDao.Enumerate(target))
                {
                    list.Add(policy);
                }
            }
            return list;
        }
    }
}
