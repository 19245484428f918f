using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation class to remove the specified datastore from the virtual equipment management software.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Class name: UnmountDatastore.
    /// </para>
    /// <para>
    /// It deletes the DS information which corresponds to the argument from virtual equipment management software.
    /// Error if the acquisition requirement (specified by virtual equipment management software and virtual equipment) is false.
    /// </para>
    /// <para>
    /// Prescribes the argument of the business logic side.
    /// </para>
    /// </remarks>
    /// <special_notice>
    /// </special_notice>
    internal class UnmountDatastore : JobOperation<string>
    {
        /// <summary>
        /// Definition of the parameter key to be used in the GUI.
        /// </summary>
        private const string machineIdParamKey = "machineId";

        /// <summary>
        /// Definition of the parameter key to be used in the GUI.
        /// </summary>
        private const string diskIdParamKey = "diskIdParamKey";

        /// <summary>
        /// ID of the virtual equipment management software.
        /// </summary>
        internal Guid MachineId
        {
            get{ return (Guid)ParameterList[machineIdParamKey];}
        }

        /// <summary>
        /// Unique ID of the DS which specifies.
        /// </summary>
        internal Guid DiskPartitionId
        {
            get { return (Guid)ParameterList[diskIdParamKey]; }
        }


        protected override UserAccountType Authority
        {
            // Detaching needs Administrator, which is stricter than the User level used by the
            // query operations.
            get { return UserAccountType.Administrators; }
        }

        public UnmountDatastore(Guid vmsMachineId, Guid diskPartitionId)
        {
            ParameterList[machineIdParamKey] = vmsMachineId;
            ParameterList[diskIdParamKey] = diskPartitionId;
        }

        /// <summary>
        /// Elect the DS to be removed and generate the order to delete it.
        /// </summary>
        /// <returns>Order to register to the management DB.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> orders = new List<ActionOrder>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The machine, partition and scenario checks all run inside one read transaction,
                // before any order is built.
                ConfigurationManagement.Dao.DiskPartition dao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.Scenario scenarioDao = session.GetDao<ConfigurationManagement.Dao.Scenario>();

                //Check the existence of virtual equipment management software.
                Machine vms = machineDao.Read(MachineId);
                if (vms == null)
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
                }

                if (!vms.Type.HasFlag(MachineType.VirtualMachineManager))
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vms.Name));
                }
                
                //Read the DS designated with unique id.
                DiskPartition partition = dao.Read(DiskPartitionId);
                // Unlike the query operations, this check does not require the VMDatastore type
                // flag.
                if (partition == null)
                {
                    throw new ArgumentException(
                        string.Format(
                            Culture, Resource.ArgumentExceptionMessageVMFSNotFound));
                }

                //Error when the child node is in the DS to be specified.
                //1. When the model is in the DS.
                //2. When the scenario is in the DS.
                foreach (Machine machine in
                    machineDao.Enumerate(
                    partition, DiskType.NORMALL_USING_DISK))
                {
                    throw new ArgumentException(string.Format(Culture,
                        Resource.ExecuteExceptionIsChildNode, partition.Name)
                    );
                }

                foreach (Model.Scenario scenario in 
                    scenarioDao.Enumerate(
                    partition, ScenarioType.MigrationScenario))
                {
                    throw new ArgumentException(string.Format(Culture,
                        Resource.ExecuteExceptionIsChildNode, partition.Name)
                    );
                }

                int orderIndex = 0;
                // Only one order is created, so its index is always 0.
                ActionOrder order = ActionOrder.UnmountDatastoreOrder(Guid.Empty, orderIndex, vms, partition);
                // The added suffix names both the manager and the datastore, e.g. "(vms01 -
                // ds01)".
                order.Description += string.Format("({0} - {1})", vms.Name, partition.Name);
                order.Condition = PolicyActionCondition.UnlimitedTimes.ToString();
                orders.Add(order);
            }

            return orders.ToArray();
        }

        /// <summary>
        /// Generate the return value.
        /// </summary>
        /// <returns>JobId child property of ClientJob.</returns>
        protected override string GetResult(Job job)
        {
            // Only the first action frame is checked for an exception, and only in sync mode.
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
