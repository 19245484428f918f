using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Manager = ZenvoNor.Model.Manager;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>Management target server release action to refer to class</summary>
    internal class ReleaseLogicalMachine : JobOperation<string>
    {
        /// <summary>Parameter to use when releasing machine IDENTIFIER of management</summary>
        private const string machineIdentifierParamKey = "machineIdentifier";

        /// <summary>Force target parameter</summary>
        private const string isForceParamKey = "isForce";

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>Constructor</summary>
        /// <param name="machineIdentifier">Identifier of machine to release</param>
        /// <param name="isForce">Forced task Execution Flag to hand traditional UC for  the before entrusting service out of work that you specified DPM specified MAC with it</param>
        internal ReleaseLogicalMachine(Guid machineIdentifier, bool isForce)
        {
            this.ParameterList[machineIdentifierParamKey] = machineIdentifier;
            this.ParameterList[isForceParamKey] = isForce;

            // Since because logical machine erasure becomes preliminary it terminates a synchronously identifier
            this.IsSync = true;
        }
        
        /// <summary>Process sequence designation</summary>
        /// <returns>Process sequence array</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            Guid machineIdentifier = (Guid)this.ParameterList[machineIdentifierParamKey];
            bool isForce = (bool)this.ParameterList[isForceParamKey];

            Manager dpm = null;
            Machine orgLogicalMachine = null;

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.Manager manDao = t.GetDao<Dao.Manager>();
                Dao.Machine mDao = t.GetDao<Dao.Machine>();

                orgLogicalMachine = mDao.Read(machineIdentifier);
                if (orgLogicalMachine == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                //Machine type (PhysicalOS(when state of GuestOS machine), PhysicalVM mechanical if it is /ManagedVM machine exceptional end it)
                if (orgLogicalMachine.Type.HasFlag(MachineType.PhysicalOS) || orgLogicalMachine.Type.HasFlag(MachineType.GuestOS))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTypeError, orgLogicalMachine.Name));
                }
                //Machine which you specified on check which is execution in case of registration
                if (orgLogicalMachine.RunningStatus == RunningStatus.Register)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageMachineAlreadyRunning));
                }
                //Whether it doesn't belongs to [B*(logical mechanical because it digs out GeneralVM)] machine type you confirmed
                if (orgLogicalMachine.MachineSubType.HasFlag(MachineSubType.GeneralVm) == false)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotLogical));
                }

                //DPM execute logical machine DPM release when it is having specified
                foreach (Manager manager in manDao.Enumerate(orgLogicalMachine, ManagerType.Dpm))
                {
                    // Only the first DPM linked to the machine is kept.
                    dpm = manager;
                    break;
                }
            }

            // Preserved when releasing the logical machine to fail conserves hardware FAIL to return it to Hardware when group belonging to before FAIL it erases state and the case of FAIL becomes impossible ,hardware FAIL registered tasks as the technology to leave
            HardwarePartsStatusSetting.ClearHardwarePartsStatus(machineIdentifier);

            List<ActionOrder> actionOrders = new List<ActionOrder>();
            int actionId = 0;

            //Only when it is registering it runs unregistration when forced
            if (isForce && (dpm != null))
            {
                ActionOrder ao = ActionOrder.UnregisterMachineByTypeOrder(Guid.Empty, actionId++, orgLogicalMachine, false, MachineType.None, MachineSubType.None);
                ao.Description += string.Format(Culture, " ({0})", orgLogicalMachine.Name);
                actionOrders.Add(ao);
            }

            //Logical machine erasure (the machine which is in registration, does not erase it, we have to run the machine unregistration in advance)
            {
                // Deletion takes the next action id, 1 after an unregister or 0 alone.
                ActionOrder ao = ActionOrder.DeleteLogicalMachineOrder(Guid.Empty, actionId, orgLogicalMachine);
                ao.Description += string.Format(Culture, " ({0})", orgLogicalMachine.Name);
                // Condition None makes the delete run whatever the earlier action's outcome.
                ao.Condition = PolicyActionCondition.None.ToString();
                actionOrders.Add(ao);
            }

            return actionOrders.ToArray();
        }

        /// <summary>Expression to return value</summary>
        /// <returns>Handle option</returns>
        protected override string GetResult(Job job)
        {
            if (this.IsSync)
            {
                foreach (ActionFrame actionFrame in job.GetActionFrame())
                {
                    Exception exception = actionFrame.HappenedException;
                    if (exception != null)
                    {
                        // The first action exception found is rethrown to the caller.
                        throw exception;
                    }
                }
            }

            return job.JobId;
        }
    }
}
