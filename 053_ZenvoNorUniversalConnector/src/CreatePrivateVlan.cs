/*
 * Builds one job action order that registers a private VLAN on a distributed virtual switch, after
 * checking that switch in the configuration database. The constructor stores the private VLAN and
 * the switch ID in ParameterList under two keys. GetActionOrder reads them back, validates the
 * switch inside a transaction, stamps the switch identifier onto the VLAN and returns a
 * one-element order array. GetResult then reports on the job: a synchronous run rethrows any
 * exception recorded on the first action frame, and every other case returns the job ID.
 */
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    internal class CreatePrivateVlan : JobOperation<string>
    {
        /// <summary>
        /// Keys shared by the constructor and GetActionOrder; renaming only one side breaks the
        /// lookup of the stored parameter.
        /// </summary>
        private const string dvSwitchIdParamkey = "dvSwitchId";
        private const string privateVlanParamKey = "privateVlan";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        public CreatePrivateVlan(PrivateVlan privateVlan, Guid dvSwitchId)
        {
            this.ParameterList[dvSwitchIdParamkey] = dvSwitchId;
            this.ParameterList[privateVlanParamKey] = privateVlan;
        }

        protected override ActionOrder[] GetActionOrder()
        {
            // Unboxing cast, so the stored value must be a Guid or this throws; the VLAN below
            // uses "as", so a value of the wrong type becomes null instead.
            Guid dvSwitchId = (Guid)this.ParameterList[dvSwitchIdParamkey];
            PrivateVlan privateVlan = this.ParameterList[privateVlanParamKey] as PrivateVlan;

            List<ActionOrder> orderList = new List<ActionOrder>();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.PrivateVlan daoPrivateVlan = tran.GetDao<Dao.PrivateVlan>();
                Dao.NetworkDevice daoSwitch = tran.GetDao<Dao.NetworkDevice>();

                NetworkDevice dvSwitch = daoSwitch.Read(dvSwitchId);
                if (dvSwitch == null)
                {
                    throw new System.ArgumentException(string.Format(this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, "dvSwitch"));
                }

                // Only distributed virtual switches accept this order; any other device type is
                // rejected by its name.
                if (dvSwitch.Type != NetworkDeviceType.Dvswitch)
                {
                    throw new System.ArgumentException(string.Format(this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotUsed, dvSwitch.Name));
                }

                // Flag test: the switch is rejected whenever the DeletePending bit is set,
                // whatever other sub-status bits are set with it.
                if ((dvSwitch.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                {
                    throw new System.ArgumentException(string.Format(this.Culture,
                        Resource.ArgumentExceptionMessageLostOrDeletePending, dvSwitch.Name));
                }

                // Runs before the VLAN is changed or any order is built, so a failure here leaves
                // nothing to return.
                NetworkUtility.CheckPrivateVlanId(tran, dvSwitch, privateVlan);

                // Binds the VLAN to its owning switch before the VLAN is handed to the order.
                privateVlan.NetworkDeviceId = dvSwitch.Identifier;

                int index = 0;
                // PrimaryId 100 and SecondaryId 101 give "(100, 101)". The text is appended to the
                // order description and reused in the log parameter.
                string addInfo = string.Format(this.Culture,
                    "({0}, {1})",
                    privateVlan.PrimaryId,
                    privateVlan.SecondaryId);

                ActionOrder order = ActionOrder.CreateVirtualSwitchVLANOrder(Guid.Empty, index, dvSwitch,
                    null, privateVlan);
                order.Description += addInfo;

                orderList.Add(order);

                // Inherited field; with the example above and a switch named dvs1 it reads "Device
                // : dvs1, (100, 101)".
                this.logParameter = string.Format(this.Culture,
                    "Device : {0}, {1}", dvSwitch.Name, addInfo);

                Logger.DebugLogging(DLevel.INFO, string.Format(this.Culture,
                    "{0}, Type=({1})",
                    this.logParameter,
                    privateVlan.PrivateType));
            }
            return orderList.ToArray();
        }

        protected override string GetResult(Job job)
        {
            // A synchronous caller receives the first action's failure as a thrown exception. An
            // asynchronous caller, or a job with no frames, gets only the job ID to track.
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
