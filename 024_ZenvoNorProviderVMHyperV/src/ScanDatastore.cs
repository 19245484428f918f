using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// The datastores of a Hyper-V host: its volumes (local, cluster shared and SMB), read again
    /// from the host. With a rescan (IScanDatastore) the host's record in the CMDB is written from
    /// them as well; without (IGetDatastoreInfo) they are only reported.
    /// </summary>
    public class ScanDatastore : HyperVOperation, IScanDatastore, IGetDatastoreInfo
    {
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private bool withRescan;
        private List<StorageProfile> datastoreInfoList = new List<StorageProfile>();

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public StorageProfile[] DatastoreInfo
        {
            get { return datastoreInfoList.ToArray(); }
        }

        public ScanDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, bool withRescan)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.withRescan = withRescan;
        }

        protected override void WorkerImpl()
        {
            Debug.Log("Called for {0} (rescan: {1}).", vmServerManager.HostName, withRescan);
            Scope = GetScope(vmServerManager, true);
            lock (Scope)
            {
                Scope.UpdateVolumeList();
                foreach (VolumeInfo volume in Scope.VolumeList)
                {
                    StorageProfile datastore = new StorageProfile();
                    datastore.Type = StorageType.Datastore;
                    datastore.Name = Scope.GetDataStoreName(volume.Name);
                    datastore.FileSystemType = volume.FileSystemType;
                    datastore.Size = (int)volume.TotalSize;
                    datastore.RemoteHostName = volume.RemoteHostName;
                    datastore.MountPoint = volume.MountPoint;
                    datastoreInfoList.Add(datastore);
                }
                ProgressPercentage = 50;
                if (withRescan)
                {
                    lock (HyperVMutex.Cmdb)
                    {
                        var structure = HyperVHostMachine.Convert(vmServerManager, Scope, null);
                        CmdbUtility.UpdateVMServer(vmServerMachine, structure, true, NotifyMessage);
                    }
                }
            }
            ProgressPercentage = 100;
        }
    }
}
