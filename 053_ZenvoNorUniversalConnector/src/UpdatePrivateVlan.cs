/*
 * Builds a job that modifies a private VLAN on a distributed virtual switch. ValidateParameter
 * rejects an empty device id. GetActionOrder reads the device and the stored private VLAN, rejects
 * a missing device, a device that is not a distributed virtual switch or one pending deletion, and
 * copies the changed fields onto the stored VLAN. It then returns one ModifyVirtualSwitchVLANOrder
 * action carrying that VLAN. GetResult returns the job id, and in synchronous mode first rethrows
 * any exception recorded in the job's first action frame.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Executes update private vlan.
    /// </summary>
    class UpdatePrivateVlan : JobOperation<String>
    {

        private const string privateVlanParamKey = "privateVlan";
        private Model.PrivateVlan updateVlan;
        /// <summary>
        /// Condition under which operation can be performed.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemAdministrator; }
        }

        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="privateVlan">Private Vlan's information.</param>
        public UpdatePrivateVlan(Model.PrivateVlan privateVlan)
        {
            // The same object is stored twice: in ParameterList for the base operation, and in
            // updateVlan for direct use by this class.
            ParameterList[privateVlanParamKey] = privateVlan;
            updateVlan = privateVlan;
        }

        /// <summary>
        /// Validate Parameter
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base validation runs first, before any field of updateVlan is read here.
            base.ValidateParameter();

            if (updateVlan.NetworkDeviceId == Guid.Empty)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                              "NetworkDevice"));
            }
        }

        /// <summary>
        /// Get ActionOrderList
        /// </summary>
        /// <returns></returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actionOrderList = new List<ActionOrder>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.NetworkDevice networkDeviceDao = session.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
                ConfigurationManagement.Dao.PrivateVlan privateVlanDao = session.GetDao<ConfigurationManagement.Dao.PrivateVlan>();

                Model.NetworkDevice networkDevice = networkDeviceDao.Read(updateVlan.NetworkDeviceId);
                if (networkDevice == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                      "NetworkDevice"));
                }
                // a private VLAN stands on a distributed virtual switch (CreatePrivateVlan, EnumeratePrivateVlanBydvSwitchId)
                if (networkDevice.Type != NetworkDeviceType.DistributedVirtualSwitch)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed,
                                                                        networkDevice.Name));
                }
                // ManagedSubStatus is a flag set, so the delete-pending bit is tested with a mask
                // and any other set bits are ignored.
                if ((networkDevice.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageLostOrDeletePending,
                                                                        networkDevice.Name));
                }

                Model.PrivateVlan privateVlan = privateVlanDao.Read(updateVlan.Identifier);
                if (privateVlan == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                      "PrivateVlan"));
                }

                if (privateVlan.Name != updateVlan.Name)
                {
                    privateVlan.Name = updateVlan.Name;
                }
                if (privateVlan.PrivateType != updateVlan.PrivateType)
                {
                    privateVlan.PrivateType = updateVlan.PrivateType;
                }
                // CheckPrivateVlanId runs only when the primary or secondary id changes; a change
                // of name or type alone skips it.
                if (privateVlan.PrimaryId != updateVlan.PrimaryId ||
                    privateVlan.SecondaryId != updateVlan.SecondaryId)
                {
                    // check
                    NetworkUtility.CheckPrivateVlanId(session, networkDevice, updateVlan);
                    privateVlan.PrimaryId = updateVlan.PrimaryId;
                    privateVlan.SecondaryId = updateVlan.SecondaryId;
                }

                // The suffix shows the final id pair; for example, primary 100 and secondary 101
                // give " (100, 101)".
                string modDescription = String.Format(Culture, " ({0}, {1})", privateVlan.PrimaryId, privateVlan.SecondaryId);
                int order = 0;
                // Order 0 is used because the list holds exactly one action; the edited
                // privateVlan record is passed into this action.
                var ao = ActionOrder.ModifyVirtualSwitchVLANOrder(Guid.Empty, order, networkDevice, null, privateVlan, null);
                ao.Description += modDescription;
                // logParameter names the device and the id pair, and the debug line adds the
                // private type.
                logParameter = String.Format(Culture, "Device : {0}, {1}",
                                                     networkDevice.Name,
                                                     modDescription);
                Logger.DebugLogging(DLevel.Detail, String.Format(Culture, "{0}, Type=({1})", logParameter, privateVlan.PrivateType));
                actionOrderList.Add(ao);
            }
            return actionOrderList.ToArray();
        }

        /// <summary>
        /// GetResult
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        protected override String GetResult(Job job)
        {
            // The check applies only to synchronous jobs that have at least one action frame;
            // otherwise the job id is returned without inspecting failures.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }
            return job.JobId;
        }
    }
}
