/*
 * Refreshes every standalone ESXi manager in the CMDB by running one Esx.CollectManager for each
 * ESX host found under each manager's datacenter groups. When the EnableRecover registry value is
 * 1, every datacenter of every standalone manager first goes through SelectAndUnregister. The
 * per-host operations are built inside one CMDB transaction and run through
 * InvokeCollectManagerOperations. Stale VMs are removed with DeleteGarbageVM, for each selected
 * manager, only when that call returns true. collectedManagerList carries the selected managers
 * from the operation-building step to the cleanup step.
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
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// Control the process of retrieving information in all of the device of VMware under management.
    /// </summary>
    public class CollectAll : CollectOperation, ICollectAll, IRefreshAll
    {
        /// <summary>
        /// When true, only managers with RefreshAllTarget set are collected; when false, every
        /// standalone manager is collected.
        /// </summary>
        private bool IsRefreshAll;
        /// <summary>
        /// Filled by CreateCollectManagerOperations and read by the cleanup loop in WorkerImpl; in
        /// this class it is only ever appended to.
        /// </summary>
        private List<Model.Manager> collectedManagerList;

        public CollectAll(bool IsRefreshAll)
            : base(null, 600)
        {
            this.Logger = Provider.VM.VMware.Logger.Information;
            this.IsRefreshAll = IsRefreshAll;
            collectedManagerList = new List<ZenvoNor.Model.Manager>();
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");
            // This DbUtil list is used only for the recovery step; the collection itself re-reads
            // the managers inside its own transaction.
            List<ZenvoNor.Model.Manager> managerList = DbUtil.GetManagers(
                ManagerType.VMServerStandalone);
            //recovery機能が可視の場合は正常な切り離し処理を実施する
            if (RegistryUtility.TryGetDword("EnableRecover", 0) == 1)
            {
                foreach (ZenvoNor.Model.Manager manager in managerList)
                {
                    foreach (ZenvoNor.Model.PhysicalGroup group in
                        DbUtil.GetDatacenters(manager))
                    {
                        SelectAndUnregister(manager, group);
                    }
                }
            }
            ProgressPercentage = 30;
            List<ICollectManager> operations = CreateCollectManagerOperations();
            bool result = InvokeCollectManagerOperations(operations);
            // When InvokeCollectManagerOperations returns false, no VM records are deleted and
            // progress goes straight from 30 to 100.
            if (result)
            {
                ProgressPercentage = 50;
                // CleanUp
                foreach (ZenvoNor.Model.Manager manager in collectedManagerList)
                {
                    CmdbUtility.DeleteGarbageVM(manager, NotifyMessage);
                }
            }
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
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
                    PhysicalGroupDao physicalGroupDao = transaction.GetDao<PhysicalGroupDao>();
                    // Every manager in the CMDB is enumerated here and filtered by type, rather
                    // than being read through DbUtil as in WorkerImpl.
                    foreach (ZenvoNor.Model.Manager targetManager in managerDao.Enumerate())
                    {
                        if (targetManager.Type != ManagerType.VMServerStandalone)
                        {
                            continue;
                        }
                        if (IsRefreshAll
                            && !targetManager.RefreshAllTarget)
                        {
                            continue;
                        }
                        collectedManagerList.Add(targetManager);
                        // Each host machine in each datacenter is mapped back to its own manager
                        // record. Machines with no manager, or whose manager is not of type Esx,
                        // are skipped. A datacenter holding only such machines therefore adds no
                        // operation, but its manager still goes on the cleanup list.
                        foreach (PhysicalGroup datacenter in physicalGroupDao.Enumerate(targetManager))
                        {
                            foreach (Machine hostMachine in machineDao.Enumerate(datacenter))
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
                }
            }
            catch (ThreadAbortException)
            {
                // ThreadAbortException is rethrown unchanged, so an aborted worker is not reported
                // as a CMDB failure; any other error is wrapped in CmdbOperationException and no
                // partial list is returned.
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
