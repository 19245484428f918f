/*
 * Refreshes all ESX hosts under one standalone manager. When the EnableRecover registry value is
 * 1, it first runs SelectAndUnregister for each datacenter of the manager. It then walks the
 * manager's datacenter groups in one CMDB transaction and builds an Esx.CollectManager for each
 * host machine whose manager has type Esx. After running them, it deletes the manager's stale VM
 * records only if the run returned true.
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
    /// Control the process of retrieving information of the devices of VMware under the manager.
    /// </summary>
    public class CollectManager : CollectOperation, ICollectManager
    {
        public CollectManager(ZenvoNor.Model.Manager manager)
            : base(manager, 180)
        {
            this.Logger = Provider.VM.VMware.Logger.Information;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + ManagerString);
            //recovery機能が可視の場合は正常な切り離し処理を実施する
            if (RegistryUtility.TryGetDword("EnableRecover", 0) == 1)
            {
                foreach (ZenvoNor.Model.PhysicalGroup dc in
                    DbUtil.GetDatacenters(Manager))
                {
                    //切り離し対応
                    SelectAndUnregister(this.Manager, dc);
                }
            }
            List<ICollectManager> operations = CreateCollectManagerOperations();
            // Progress starts at 4, and ProgressLimit is set to 90 for the host operations;
            // progress is set to 90 again on success, just before DeleteGarbageVM.
            ProgressPercentage = 4;
            ProgressLimit = 90;
            // On false, garbage VM cleanup is skipped and progress goes straight to 100.
            bool result = InvokeCollectManagerOperations(operations);
            if (result)
            {
                ProgressPercentage = 90;
                CmdbUtility.DeleteGarbageVM(Manager, NotifyMessage);
            }
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + ManagerString);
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

                    // Datacenters are read here through the CMDB transaction, while the recovery
                    // step above reads them through DbUtil, so these are two separate reads.
                    foreach (PhysicalGroup datacenter in physicalGroupDao.Enumerate(Manager))
                    {
                        foreach (Machine hostMachine in machineDao.Enumerate(datacenter))
                        {
                            // A host machine is kept only if it has a manager record of type Esx;
                            // any other machine is skipped without an error.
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
            catch (ThreadAbortException)
            {
                // Aborts are rethrown as they are; every other exception is wrapped in
                // CmdbOperationException.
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
