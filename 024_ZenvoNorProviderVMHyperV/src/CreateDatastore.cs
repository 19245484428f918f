using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Adds a datastore (an SMB share, kept as a CIFS disk partition) to a Hyper-V host: the share
    /// is put beside the host's volumes (HyperVScope.CreateSettingDatastore) and the host's record
    /// in the CMDB is written from them.
    /// </summary>
    public class CreateDatastore : HyperVOperation, ICreateDatastore
    {
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private StorageProfile datastoreInfo;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public StorageProfile DatastoreInfo
        {
            get { return datastoreInfo; }
        }

        public CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastoreInfo = datastoreInfo;
        }

        protected override void WorkerImpl()
        {
            if (datastoreInfo == null || string.IsNullOrEmpty(datastoreInfo.Name))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "DatastoreInfo"));
            }
            Debug.Log("Called for {0}: {1} (remote host: {2}, folder: {3}).", vmServerManager.HostName, datastoreInfo.Name, datastoreInfo.RemoteHostName, datastoreInfo.MountPoint);
            Scope = GetScope(vmServerManager, true);
            lock (Scope)
            {
                Scope.CreateSettingDatastore(datastoreInfo);
                ProgressPercentage = 50;
                lock (HyperVMutex.Cmdb)
                {
                    Scope.UpdateVolumeList();
                    var structure = HyperVHostMachine.Convert(vmServerManager, Scope, null);
                    CmdbUtility.UpdateVMServer(vmServerMachine, structure, true, NotifyMessage);
                }
            }
            ProgressPercentage = 100;
        }
    }
}
