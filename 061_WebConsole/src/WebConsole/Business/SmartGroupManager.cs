/*
 * Wraps the smart-group calls of the service client inherited from AbstractManager. Each method
 * passes its arguments straight to base.WcfClient and returns the client's result. A
 * FaultException from the service is rethrown as TALTANORException, so callers handle one
 * exception type. SmartGroupWithCount is a separate mutable holder that pairs a group with a
 * machine count; no method here creates or fills it.
 */
using System;
using ZenvoNor;
using System.ServiceModel;
using ZenvoNor.Model;
using WebConsole.Web.Util;

namespace WebConsole.Business
{
    /// <summary>
    /// Neither property checks its value, so Group may be null and MachineCount may be negative
    /// unless the code that fills it prevents that.
    /// </summary>
    public class SmartGroupWithCount
    {
        private PhysicalGroup group;
        private int machineCount;

        public PhysicalGroup Group
        {
            get { return this.group; }
            set { this.group = value; }
        }
        public int MachineCount
        {
            get { return this.machineCount; }
            set { this.machineCount = value; }
        }
    }

    /// <summary>
    /// SmartGroupManager Manager Class.
    /// </summary>
    public class SmartGroupManager : AbstractManager, ISmartGroupManager
    {
        /// <summary>
        /// An empty id is ignored without calling the service; otherwise service faults surface as
        /// TALTANORException, as in every method of this class.
        /// </summary>
        public void DeleteSmartGroup(Guid smartGroupId)
        {
            if (!smartGroupId.Equals(Guid.Empty))
            {
                try
                {
                    base.WcfClient.DeleteSmartGroup(smartGroupId);
                }
                catch (FaultException ex)
                {
                    throw new TALTANORException(ex);
                }
            }
        }

        /// <summary>
        /// Unlike DeleteSmartGroup, this method does not screen out Guid.Empty, so an empty id goes
        /// to the service as given.
        /// </summary>
        public SmartGroupCondition GetSmartGroupCondition(Guid smartGroupId)
        {
            try
            {
                return (base.WcfClient.GetSmartGroupCondition(smartGroupId));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// The group and its condition tree are sent together in one call. The condition is usually
        /// built by SmartGroupUtility.CreateSmartGroupConditionByJosn.
        /// </summary>
        public void CreateSmartGroup(Guid parentGroupId, PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition)
        {
            try
            {
                base.WcfClient.CreateSmartGroup(parentGroupId, smartGroup, smartGroupCondition);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Takes the same three values as CreateSmartGroup, including the parent id, and forwards
        /// them unchanged.
        /// </summary>
        public void UpdateSmartGroup(Guid parentGroupId, PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition)
        {
            try
            {
                base.WcfClient.UpdateSmartGroup(parentGroupId, smartGroup, smartGroupCondition);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// All ids go to the service in a single call; a null or empty array is forwarded without
        /// any check.
        /// </summary>
        public void CopySmartGroup(Guid[] smartGroupIds)
        {
            try
            {
                base.WcfClient.CopySmartGroup(smartGroupIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        public MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndManagedStatus(Guid smartGroupId, ManagedStatus managedStatus)
        {
            try
            {
                return (base.WcfClient.EnumerateMachineDetailBySmartGroupIdAndManagedStatus(smartGroupId,managedStatus));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Whatever the method name suggests, the status is fixed to ManagedStatus.Managed here, so
        /// callers cannot ask for other statuses.
        /// </summary>
        public MachineDetail[] EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId,SmartGroupCondition smartSearchs)
        {
            try
            {
                return (base.WcfClient.EnumerateMachineDetailBySmartSearchAndManagedStatus(parentGroupId, smartSearchs,ManagedStatus.Managed));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Same lookup as the managed-status variant above, but the service filters the group's
        /// machines by machine type instead.
        /// </summary>
        public MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndMachineType(Guid smartGroupId,MachineType machineType)
        {
            try
            {
                return (base.WcfClient.EnumerateMachineDetailBySmartGroupIdAndMachineType(smartGroupId, machineType));
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
    }
}
