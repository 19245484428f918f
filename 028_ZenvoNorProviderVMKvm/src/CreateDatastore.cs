/*
 * Creates an NFS storage pool on a KVM host and records the refreshed host in the CMDB.
 * CheckParams must run first because it validates the profile, sets Connection, refreshes disk
 * information, rejects names used by active or inactive pools, and computes targetPath. WorkerImpl
 * then creates the pool while holding both the CMDB lock and the connection, and converts the host
 * state for the update.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class CreateDatastore : KvmManagerOperation, Provider.ICreateDatastore
    {

        /// <summary>
        /// Registry key; an absolute path stored under it becomes the pool target directory, with
        /// the pool name appended.
        /// </summary>
        private static readonly string KEY_STORAGE_POOL_TARGET_PATH = "StoragePoolTargetPath";

        /// <summary>
        /// Null when the registry has no usable value.
        /// </summary>
        private string targetPath;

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

        public StorageProfile DatastoreInfo
        {
            get { return datastoreInfo; }
        }
        private StorageProfile datastoreInfo;

        public CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo) : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastoreInfo = datastoreInfo;
        }

        protected override void WorkerImpl()
        {
            CheckParams();

            lock (KvmMutex.Cmdb)
            {
                // Locked after KvmMutex.Cmdb, the same order DeleteDatastore uses.
                lock (Connection)
                {
                    Connection.CreateNfsPool(datastoreInfo.Name, datastoreInfo.RemoteHostName, datastoreInfo.MountPoint, targetPath);

                    var machine = KvmHostMachine.Convert(vmServerManager, Connection, vmServerMachine);
                    CmdbUtility.UpdateVMServer(VMServerMachine, machine, true, NotifyMessage);
                }
            }
        }

        private void CheckParams()
        {
            // Name, remote host and mount point are required; FileSystemType is only logged.
            if (datastoreInfo == null
                || string.IsNullOrEmpty(datastoreInfo.Name)
                || string.IsNullOrEmpty(datastoreInfo.RemoteHostName)
                || string.IsNullOrEmpty(datastoreInfo.MountPoint))
            {
                throw new OperationException(Resources.MSG_PARAMETER_INVALID);
            }

            Debug.Log("Name:{0} FileSystemType:{1} RemoteHost:{2} MountPoint:{3}",
                datastoreInfo.Name, datastoreInfo.FileSystemType, datastoreInfo.RemoteHostName, datastoreInfo.MountPoint);

            // The mount point must be absolute, meaning it starts with "/".
            if (!datastoreInfo.MountPoint.StartsWith("/"))
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_ABSOLUTE_PATH, datastoreInfo.MountPoint));
            }

            Connection = GetConnection (vmServerManager);
            Connection.UpdateNode(RequiredNodeInfo.DiskAll);

            if (Connection.GetStoragePool(datastoreInfo.Name) != null)
            {
                throw new OperationException(string.Format(Resources.MSG_DUPLICAE_POOL_NAME, datastoreInfo.Name));
            }

            if (Connection.GetInactiveStoragePool(datastoreInfo.Name) != null)
            {
                throw new OperationException(string.Format(Resources.MSG_DUPLICATE_POOL_NAME_INACTIVE, datastoreInfo.Name));
            }

            // レジストリで指定されたパスを使用する。未指定時はデフォルトパス
            targetPath = GetRegistryString(KEY_STORAGE_POOL_TARGET_PATH, null);
            // Example: registry "/var/pools" or "/var/pools/" with pool "nfs1" gives
            // "/var/pools/nfs1". A relative value such as "pools" logs a warning and leaves
            // targetPath null.
            if (targetPath != null)
            {
                if (!targetPath.StartsWith("/"))
                {
                    Warning.Log("Path({0}) in registry is invalid. Use default.", targetPath);
                    targetPath = null;
                    return;
                }

                if (!targetPath.EndsWith("/")) { targetPath += "/"; }

                targetPath += datastoreInfo.Name;

                Debug.Log("Target path({0}) in registry is used.", targetPath);
            }
        }
    }
}
