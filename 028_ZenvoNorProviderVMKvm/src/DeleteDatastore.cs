/*
 * Deletes a KVM storage pool named after the given partition, whether the pool is active or
 * inactive, and then writes the refreshed host state to the CMDB.
 */
using System;
using System.Text;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class DeleteDatastore : KvmManagerOperation, Provider.IDeleteDatastore
    {
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        private Manager vmServerManager;

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        private Machine vmServerMachine;

        public DiskPartition Datastore
        {
            get { return datastore; }
        }
        private DiskPartition datastore;
        
        public DeleteDatastore(Manager manager, Manager vmServerManager
            , Machine vmServerMachine, DiskPartition datastore) : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
        }

        protected override void WorkerImpl()
        {
            lock (KvmMutex.Cmdb)
            {
                // The connection is obtained inside the CMDB lock and then locked itself, in the
                // same order as CreateDatastore.
                Connection = GetConnection(vmServerManager);
                lock (Connection)
                {
                    //一覧に活性、非活性ふくまれているので、両方検索する存在をしなければエラー
                    var pool = Connection.GetStoragePool(datastore.Name) ;
                    // Active pools are searched first, then inactive ones; a pool in neither list
                    // ends with an error naming the pool and the host.
                    if (pool == null)
                    {
                        pool = Connection.GetInactiveStoragePool(datastore.Name);
                        
                        if (pool == null)
                        {
                            throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, datastore.Name, vmServerManager.HostName));
                        }
                    }

                    Connection.DeleteStoragePool(pool);

                    // Converted after the deletion, so the CMDB update reflects the host without
                    // the removed pool.
                    var machine = KvmHostMachine.Convert(vmServerManager, Connection, vmServerMachine);
                    CmdbUtility.UpdateVMServer(VMServerMachine, machine, true, NotifyMessage);
                }
                
            }
        }
    }
}
