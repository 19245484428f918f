/*
 * Refreshes the ESX hosts inside one datacenter group of a standalone manager. If the
 * EnableRecover registry value is 1, the group first goes through SelectAndUnregister. Inside a
 * CMDB transaction it then builds one Esx.CollectManager for each host machine in the group whose
 * manager has type Esx, and runs them through InvokeCollectManagerOperations. Unlike the
 * manager-wide and all-manager collections, it discards the result and does no garbage VM cleanup
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware.Esx;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// Control the process of retrieving information of the devices of VMware in the group.
    /// </summary>
    public class CollectGroup : CollectOperation, ICollectGroup
    {
        /// <summary>
        /// The group whose host machines are collected; it is set once in the constructor and
        /// exposed read-only through Group.
        /// </summary>
        private ZenvoNor.Model.PhysicalGroup group;

        public PhysicalGroup Group
        {
            get { return group; }
        }

        public CollectGroup(ZenvoNor.Model.Manager manager, PhysicalGroup group)
            : base(manager, 600)
        {
            this.Logger = Provider.VM.VMware.Logger.Information;
            this.group = group;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + group.Name);
            //recovery機能が可視の場合は正常な切り離し処理を実施する
            if (RegistryUtility.TryGetDword("EnableRecover", 0) == 1)
            {
                SelectAndUnregister(this.Manager, group);
            }
            List<ICollectManager> operations = CreateCollectManagerOperations();
            ProgressPercentage = 4;
            // The return value is discarded, so the outcome of the host collections does not
            // change what happens next.
            InvokeCollectManagerOperations(operations);
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + group.Name);
        }

        private List<ICollectManager> CreateCollectManagerOperations()
        {
            List<ICollectManager> operations = new List<ICollectManager>();
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();

                    // Only machines enumerated directly under this group are considered; machines
                    // with no manager record, or with a manager that is not of type Esx, add
                    // nothing.
                    foreach (Machine hostMachine in machineDao.Enumerate(group))
                    {
                        ZenvoNor.Model.Manager manager = managerDao.Find(hostMachine);
                        if (manager == null)
                        {
                            continue;
                        }
                        if (manager.Type != ManagerType.Esx)
                        {
                            continue;
                        }
                        operations.Add(new Provider.VM.VMware.Esx.CollectManager(manager));
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Aborts pass through untouched; any other failure while reading the CMDB becomes
                // a CmdbOperationException, so a partial operation list is never returned.
                throw;
            }
            catch (Exception ex)
            {
                throw new CmdbOperationException(ex);
            }
            return operations;
        }
    }
}
