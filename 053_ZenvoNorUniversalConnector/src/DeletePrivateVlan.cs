/*
 * Builds job action orders that remove private VLANs from a distributed virtual switch. The
 * constructor stores the switch ID and the private VLAN IDs. GetActionOrder validates the switch
 * and each VLAN inside a transaction and emits one delete order per VLAN, numbered in input order.
 * GetResult rethrows the first action frame's exception for a synchronous job and otherwise
 * returns the job ID.
 */
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    internal class DeletePrivateVlan : JobOperation<string>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        /// <summary>
        /// Fixed ParameterList keys shared by the constructor and GetActionOrder.
        /// </summary>
        private string switchIdParamKey = "switchId";

        private string privateVlanIdParamKey = "privateVlanIds";

        public DeletePrivateVlan(Guid switchId, Guid[] privateVlanIds)
        {
            this.ParameterList[this.switchIdParamKey] = switchId;
            this.ParameterList[this.privateVlanIdParamKey] = privateVlanIds;
        }

        protected override ActionOrder[] GetActionOrder()
        {
            Guid switchId = (Guid)this.ParameterList[this.switchIdParamKey];
            // A stored value of another type yields null, and the foreach below then throws.
            Guid[] privateIds = this.ParameterList[this.privateVlanIdParamKey] as Guid[];
            List<ActionOrder> orderList = new List<ActionOrder>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice daoSwitch = transaction.GetDao<Dao.NetworkDevice>();                
                Dao.PrivateVlan daoPrivateVlan = transaction.GetDao<Dao.PrivateVlan>();

                NetworkDevice swModel = daoSwitch.Read(switchId);
                if (swModel == null)
                {
                    throw new System.ArgumentException(
                        string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "NetworkDevice"));
                }

                // Only distributed virtual switches are accepted; any other device type is
                // rejected by its name.
                if (swModel.Type != NetworkDeviceType.Dvswitch)
                {
                    throw new System.ArgumentException(
                        string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotUsed, swModel.Name));
                }

                int index = 0;               

                // index numbers the orders, so IDs {P1, P2} give orders 0 and 1. Any missing ID
                // throws and discards the orders built so far, and an empty array returns an empty
                // order array.
                foreach (Guid primaryVlanId in privateIds)
                {
                    PrivateVlan primaryVlan = daoPrivateVlan.Read(primaryVlanId);
                    // The message names only the type "PrivateVlan", not the ID that failed.
                    if (primaryVlan == null)
                    {
                        throw new System.ArgumentException(
                        string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "PrivateVlan"));
                    }

                    ActionOrder order = ActionOrder.DeleteVirtualSwitchVLANOrder(Guid.Empty, index, swModel,
                        null, primaryVlan);
                    // PrimaryId 100 and SecondaryId 102 append " (100,102)", with no space after
                    // the comma.
                    order.Description += string.Format(this.Culture,
                        " ({0},{1})",
                        primaryVlan.PrimaryId, 
                        primaryVlan.SecondaryId);

                    orderList.Add(order);
                    index++;
                }

                // Names only the switch, not the VLANs being removed.
                this.logParameter = string.Format(this.Culture,
                    "Device : {0}", swModel.Name);
            }

            return orderList.ToArray();
        }

        protected override string GetResult(Job job)
        {
            // A synchronous job surfaces the first action's exception as a throw; otherwise the
            // caller gets the job ID.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception jobException = job.GetActionFrame()[0].HappenedException;

                if (jobException != null)
                {
                    throw jobException;
                }
            }
            return job.JobId;
        }
    }
}
