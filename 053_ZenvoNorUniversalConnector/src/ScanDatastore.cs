using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// The refresh operation about the datastore of Web API.
    /// </summary>
    /// <special_notice>
    /// </special_notice>
    internal class ScanDatastore : JobOperation<string>
    {
        /// <summary>
        /// Definition of parameter key to be used in GUI.
        /// </summary>
        private const string machineIdListparamKey = "machineIdList";

        /// <summary>
        /// IsSync is fixed at construction, and GetResult relies on it to decide whether to surface
        /// action errors.
        /// </summary>
        private bool isSync;

        /// <summary>
        /// This operation available authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// Whether to generate order to be sync operation or not.
        /// </summary>
        protected override bool IsSync
        {
            get { return this.isSync; }
        }

        /// <summary>
        /// Create the instance of ScanDatastore.
        /// </summary>
        /// <param name="machineIdList">Unique ID of the virtual infrastructure manager to refresh datastore.</param>
        /// <param name="isSync">Synchronization distinction</param>
        public ScanDatastore(List<Guid> machineIdList, bool isSync)
        {
            ParameterList[machineIdListparamKey] = machineIdList;
            this.isSync = isSync;
        }

        /// <summary>
        /// Generates the scenario.
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            // A null list would make the foreach below throw, while an empty list produces no
            // orders.
            List<Guid> machineIdList = (List<Guid>)ParameterList[machineIdListparamKey];
            List<ActionOrder> orders = new List<ActionOrder>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();

                int index = 0;
                // The profile list is never filled, so every order receives an empty profile
                // array.
                List<StorageProfile> profiles = new List<StorageProfile>();

                // Any invalid ID aborts the whole request before any order is returned. No partial
                // set of orders is produced.
                foreach (Guid machineId in machineIdList)
                {
                    // Acquisition of the virtual infrastructure manager.
                    Machine vms = machineDao.Read(machineId);
                    if (vms == null)
                    {
                        throw new ArgumentException(
                            string.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
                    }

                    // In the case of no virtual infrastructure manager.

                    if (!vms.Type.HasFlag(MachineType.VirtualMachineManager))
                    {
                        throw new ArgumentException(
                            string.Format(Culture, Resource.ArgumentExceptionMessageTypeError, vms.Name));
                    }

                    // Index gives each order its position in the job: the first manager gets 0,
                    // the second 1, and so on.
                    ActionOrder order = ActionOrder.ScanDatastoreOrder(Guid.Empty, index, vms, false, profiles.ToArray());
                    order.Description += string.Format(Culture, "({0})", vms.Name);
                    order.Condition = PolicyActionCondition.UnlimitedTimes.ToString();
                    index += 1;
                    orders.Add(order);
                }
            }
            return orders.ToArray();
        }

        /// <summary>
        /// Generates the return value.
        /// </summary>
        protected override string GetResult(Job job)
        {
            // Every action frame is checked for an exception. In asynchronous mode the
            // job ID is returned without waiting for any errors.
            if (IsSync)
            {
                foreach (var frame in job.GetActionFrame())
                {
                    Exception ex = frame.HappenedException;
                    if (ex != null)
                    {
                        throw ex;
                    }
                }
            }

            return job.JobId;
        }
    }
}
