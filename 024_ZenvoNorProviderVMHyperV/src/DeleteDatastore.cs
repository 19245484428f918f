using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Removes a datastore (an SMB share, kept as a CIFS disk partition) from a Hyper-V host: the
    /// host's volumes are read again without it (HyperVScope.DeleteSettingDatastore) and the host's
    /// record in the CMDB is written from them.
    /// </summary>
    public class DeleteDatastore : HyperVOperation, IDeleteDatastore
    {
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private DiskPartition datastore;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public DiskPartition Datastore
        {
            get { return datastore; }
        }

        public DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
        }

        protected override void WorkerImpl()
        {
            if (datastore == null || string.IsNullOrEmpty(datastore.Name))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Datastore"));
            }
            Debug.Log("Called for {0}: {1}.", vmServerManager.HostName, datastore.Name);
            Scope = GetScope(vmServerManager, true);
            lock (Scope)
            {
                lock (HyperVMutex.Cmdb)
                {
                    Scope.UpdateVolumeList();
                    Scope.DeleteSettingDatastore(datastore);
                    ProgressPercentage = 50;
                    var structure = HyperVHostMachine.Convert(vmServerManager, Scope, null);
                    CmdbUtility.UpdateVMServer(vmServerMachine, structure, true, NotifyMessage);
                }
            }
            ProgressPercentage = 100;
        }
    }
}
