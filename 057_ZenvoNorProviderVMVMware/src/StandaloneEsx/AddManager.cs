/*
 * Registers a standalone ESXi host as a manager in the CMDB. While holding the VirtualManager
 * lock, it rejects the request if the manager is not of the standalone type, or if another
 * standalone manager already uses the same trimmed host name. It then fills in fixed product
 * details, marks the manager as disconnected, wraps it with one datacenter group and passes the
 * structure to CmdbUtility.CreateVMManager. Progress moves to 10, then 30, then 100 as these steps
 * finish.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware.Esx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class AddManager : ManagerOperation, IAddManager
    {
        /// <summary>
        /// Name of the single datacenter group that WorkerImpl attaches to each newly added
        /// manager; every host gets a group with this same name.
        /// </summary>
        private const string DefaultDC = "DefaultDataCenter";
        private const string ProductName = "VMware ESXi";
        private const string VersionString = "1.0.0";

        public AddManager(ZenvoNor.Model.Manager manager)
            : base(manager, 60)
        {
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Manager.HostName);
            ZenvoNor.Model.PhysicalGroup pgroup = null;
            VMManagerStructure managerInfo = null;
            // The duplicate check and the CMDB write share one lock, so two concurrent adds of the
            // same host name cannot both pass the check before either is stored.
            lock (VMwareMutex.VirtualManager)
            {
                //既に登録されていないか
                CheckESXiManager();

                ProgressPercentage = 10;

                pgroup = new PhysicalGroup();
                pgroup.Name = DefaultDC;
                pgroup.Type = PhysicalGroupType.Datacenter;
                pgroup.ManagedStatus = ManagedStatus.Normal;

                Manager.ProductName = ProductName;
                Manager.Version = VersionString;
                // The new manager is stored as disconnected; nothing here opens a connection to
                // the host.
                Manager.ConnectionStatus = ConnectionStatus.Disconnection;

                managerInfo = new VMManagerStructure(Manager);
                managerInfo.DatacenterCollection.Add(new DatacenterStructure(pgroup));

                ProgressPercentage = 30;
                // CMDBファイルの登録処理を呼び出している
                CmdbUtility.CreateVMManager(managerInfo, NotifyMessage);
            }
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + Manager.HostName);
        }

        private void CheckESXiManager()
        {
            if (Manager.Type != ManagerType.VMServerStandalone)
            {
                throw new OperationException(Resource.InvalidESXiManager);
            }
            ZenvoNor.Model.Manager[] managers = GetManagers(ManagerType.VMServerStandalone);
            foreach (ZenvoNor.Model.Manager manager in managers)
            {
                if (manager.Identifier == Manager.Identifier)
                {
                    // すでに登録されているManager情報に関しては比較しない
                    continue;
                }
                // Host names are compared after Trim with ordinal string inequality, so "esx01 "
                // clashes with "esx01" but "ESX01" does not.
                if (manager.HostName.Trim() != Manager.HostName.Trim())
                {
                    continue;
                }
                throw new OperationException(string.Format(Resource.DuplicateName, Manager.HostName));
            }
        }

    }
}
