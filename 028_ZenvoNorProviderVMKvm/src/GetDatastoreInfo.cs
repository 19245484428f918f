/*
 * Lists the storage pools on a VM server through libvirt and turns each NFS pool into a
 * StorageProfile, which callers read back through DatastoreInfo after the operation has run. The
 * list is rebuilt from scratch on every run under the CMDB lock, and pools of any other type are
 * left out.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// KVM固有の処理。外部からは呼ぶな！。
    /// </summary>
    public class GetDatastoreInfo : KvmManagerOperation, IGetDatastoreInfo
    {
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private List<StorageProfile> datastoreInfoList;

        /// <summary>
        /// Gets the instance of Manager model that represents virtual server.
        /// </summary>
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        /// <summary>
        /// Gets the instance of Machine model that represents a machine where this provider running on.
        /// </summary>
        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        /// <summary>
        /// Gets the array of <see cref="StorageProfile" /> instances that represents datastores.
        /// </summary>
        public StorageProfile[] DatastoreInfo
        {
            // Returns a new array copied from the list built by WorkerImpl, so callers cannot
            // alter the stored list through it.
            get { return datastoreInfoList.ToArray(); }
        }

        public GetDatastoreInfo(Manager manager, Manager vmServerManager, Machine vmServerMachine, Boolean withRescan, String timeoutKey)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
        }

        /// <summary>
        /// 処理を実行する
        /// </summary>
        protected override void WorkerImpl()
        {
            lock(KvmMutex.Cmdb)
            {
                Connection = GetConnection(vmServerManager, true);
            
                // Recreated on each run so that a repeated run does not keep pools found by the
                // previous one.
                this.datastoreInfoList = new List<StorageProfile>();
                foreach (LibvirtStoragePool libvirtStoragePool in Connection.GetPoolList())
                {
                    // The null-or-empty test comes first, so a pool without a type is skipped
                    // rather than compared. Only the exact type string "netfs" is kept.
                    if(!String.IsNullOrEmpty(libvirtStoragePool.Type) && libvirtStoragePool.Type.Equals("netfs")) // NFSの場合
                    {
                        StorageProfile nfs = new StorageProfile();
                        nfs.Type = StorageType.NFS;
                        nfs.FileSystemType = FileSystemType.nfs;
                        nfs.Name = libvirtStoragePool.Name;
                        nfs.RemoteHostName = libvirtStoragePool.SourceName;
                        nfs.MountPoint = libvirtStoragePool.SourcePath;
                        // Capacity is divided by 1024 twice and truncated to int; for example,
                        // 10737418240 becomes 10240.
                        nfs.Size = (int)(libvirtStoragePool.Capacity / 1024 / 1024);
                        this.datastoreInfoList.Add(nfs);
                    }
                }
            }
        }
    }
}
