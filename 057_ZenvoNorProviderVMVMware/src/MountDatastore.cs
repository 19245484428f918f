/*
 * Mounts or unmounts an existing VMFS datastore on one ESX host and then refreshes that host's
 * CMDB record. Both operations follow the same order. They reject managers for which
 * ValidateManagerVersion50Under is true, find the host and its storage system, look the datastore
 * up by name and require VMFS. They then read the host's mount state from the datastore's host
 * list, wait for pending host tasks, act only when needed, and finish with UpdateCmdbWithLock. The
 * unmount also calls CheckManagedObject before acting. What each step finds is kept in fields so
 * the helper methods can reach the host and storage system.
 */
using System;
using System.Linq;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// MountDatastore
    /// </summary>
    public class MountDatastore : EntityOperation, IMountDatastore
    {
        private ZenvoNor.Model.Manager vmServerManager;
        /// <summary>
        /// Provisioning対象のManager
        /// </summary>
        public ZenvoNor.Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        
        private ZenvoNor.Model.Machine vmServerMachine;
        /// <summary>
        /// ESXのMachine
        /// </summary>
        public ZenvoNor.Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        
        private ZenvoNor.Model.StorageProfile datastoreInfo;
        /// <summary>
        /// VMFSのStorageボリューム
        /// </summary>
        public ZenvoNor.Model.StorageProfile DatastoreInfo
        {
            get { return datastoreInfo; }
        }

        private string paramString;
        private Connection conn;
        private HostSystem targetHost;
        private HostDatastoreSystem targetDatastoreSystem;
        private Datastore targetDatastore;
        private HostStorageSystem targetStorageSystem;

        /// <summary>
        /// Constractor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastoreInfo"></param>
        public MountDatastore(ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Manager vmServerManager, ZenvoNor.Model.Machine vmServerMachine,
            ZenvoNor.Model.StorageProfile datastoreInfo)
            : base(manager, VMwareOperation.GetTimeout("MountDatastore", 600))
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastoreInfo = datastoreInfo;
            // Two spaces come before the arrow, e.g. "esx01  --> datastore1"; the string is used
            // only in trace lines.
            this.paramString = this.vmServerMachine.Name + "  --> " + this.datastoreInfo.Name;
        }

        /// <summary>
        /// WorkerImpl
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + this.paramString);
            this.conn = GetConnection(this.Manager);
            // Unlike UnmountDatastore, the message thrown here does not include the version.
            if (this.conn.ValidateManagerVersion50Under(this.conn.ServiceContent.about))
            {
                throw new NotSupportedException("Not Supported.");
            }
            this.ProgressPercentage = 10;
            this.targetHost = this.FindHostSystem(conn, this.VMServerMachine);
            this.targetDatastoreSystem = this.targetHost.GetHostDatastoreSystem();
            // The storage system fetched here is the one MountVmfsDatastore calls.
            this.targetStorageSystem = this.targetHost.GetHostStorageSystem();

            this.ProgressPercentage = 20;
            try
            {
                //　データストア取得
                this.targetDatastore = this.targetHost.FindDatastoreByName(this.DatastoreInfo.Name);
                targetDatastore.RefreshAll();
            }
            catch (OperationException /*e*/)
            {
                throw new OperationException(string.Format(Resource.DatacenterNotFoundWithName, DatastoreInfo.Name));
            }

            // Only VMFS datastores are accepted; any other DatastoreInfo type raises
            // NotSupportedException.
            if (!(this.targetDatastore.DatastoreInfo is VimApi.VmfsDatastoreInfo))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuporedtDatastore, DatastoreInfo.Name));
            }

            this.ProgressPercentage = 30;

            // Picks the entry whose key matches this host's managed object reference; null means
            // the datastore lists no entry for this host.
            var status = this.targetDatastore.Host.FirstOrDefault(h => this.targetHost.MorEquals(h.key));

            //　マウントされていなければ
            if (status == null || status.mountInfo.mounted.Not())
            {
                // Waits, within the time left, for tasks already running on the host so the mount
                // is not issued alongside them.
                WaitForTaskCompletion(this.targetHost, base.TimeLeft);

                // データストアをマウントする
                this.MountVmfsDatastore(this.targetDatastore);
            }

            this.ProgressPercentage = 80;

            // CMDB更新
            this.UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, this.targetHost, false);

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + this.paramString);

        }

        private void MountVmfsDatastore(Datastore datastore)
        {
            //マウントの実行
            try
            {
                // A client timeout is treated as still in progress and handed to
                // WaitForMountDatastore; any other exception propagates to the caller.
                this.targetStorageSystem.MountDatastore(datastore);
            }
            catch (VMwareDotNetTimeoutException /*e*/)

            //ターゲットホストが，VCサーバへ応答がない場合
            {
                this.WaitForMountDatastore(this.targetHost);
            }
            catch (Exception /*e*/)
            {
                throw;
            }
        }

    }


    /// <summary>
    /// UnmountDatastore
    /// </summary>
    public class UnmountDatastore : EntityOperation, IUnmountDatastore
    {
        private ZenvoNor.Model.Manager vmServerManager;
        /// <summary>
        /// Provisioning対象のManager
        /// </summary>
        public ZenvoNor.Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        private ZenvoNor.Model.Machine vmServerMachine;
        /// <summary>
        /// ESXのMachine
        /// </summary>
        public ZenvoNor.Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        private ZenvoNor.Model.DiskPartition datastore;
        /// <summary>
        /// VMFSのStorageボリューム
        /// </summary>
        public ZenvoNor.Model.DiskPartition Datastore
        {
            get { return datastore; }
        }

        private string paramString;
        private Connection conn;
        private HostSystem targetHost;
        private HostDatastoreSystem targetDatastoreSystem;
        private Datastore targetDatastore;
        private HostStorageSystem targetStorageSystem;

        /// <summary>
        /// Constractor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        public UnmountDatastore(ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Manager vmServerManager, ZenvoNor.Model.Machine vmServerMachine,
            ZenvoNor.Model.DiskPartition datastore)
            : base(manager,VMwareOperation.GetTimeout("UnmountDatastore", 600))
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
            this.paramString = this.vmServerMachine.Name + "  --> " + this.datastore.Name;
        }

        /// <summary>
        /// WorkerImpl
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + this.paramString);
            this.conn = GetConnection(this.Manager);
            if (this.conn.ValidateManagerVersion50Under(this.conn.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion,
                    this.conn.ServiceContent.about.version));
            }
            this.ProgressPercentage = 10;
            this.targetHost = this.FindHostSystem(conn, this.VMServerMachine);
            this.targetDatastoreSystem = this.targetHost.GetHostDatastoreSystem();
            this.targetStorageSystem = this.targetHost.GetHostStorageSystem();

            this.ProgressPercentage = 20;
            try
            {
                //　データストア取得
                this.targetDatastore = this.targetHost.FindDatastoreByName(this.Datastore.Name);
                targetDatastore.RefreshAll();
            }
            catch (OperationException /*e*/)
            {
                throw new OperationException(string.Format(Resource.DatacenterNotFoundWithName, this.Datastore.Name));
            }

            if (!(this.targetDatastore.DatastoreInfo is VimApi.VmfsDatastoreInfo))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuporedtDatastore, this.Datastore.Name));
            }

            // An extra check that only the unmount path makes, run after the VMFS check and before
            // the mount state is read.
            CheckManagedObject(this.conn, this.targetHost, this.Datastore.Name, this.targetDatastore);

            this.ProgressPercentage = 30;

            var status = this.targetDatastore.Host.FirstOrDefault(h => this.targetHost.MorEquals(h.key));

            //　マウントされていれば
            if (status == null || status.mountInfo.mounted)
            {
                // As in MountDatastore, tasks already pending on the host are waited for first,
                // within TimeLeft.
                WaitForTaskCompletion(this.targetHost, base.TimeLeft);

                // データストアをアンマウントする
                this.UnmountVmfsDatastore(this.targetDatastore);
            }

            this.ProgressPercentage = 80;

            // CMDB更新
            this.UpdateCmdbWithLock(this.conn, this.VMServerManager, this.VMServerMachine, this.targetHost, false);

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + this.paramString);
        }

        /// <summary>
        /// UnmountDatastore
        /// </summary>
        private void UnmountVmfsDatastore(Datastore datastore)
        {
            //アンマウントの実行
            try
            {
                // A client timeout hands over to WaitForUnmountDatastore with the target host;
                // other exceptions propagate.
                this.targetStorageSystem.UnmountDatastore(this.targetDatastore);
            }
            catch (VMwareDotNetTimeoutException /*e*/)

            //ターゲットホストが，VCサーバへ応答がない場合
            {
                this.WaitForUnmountDatastore(this.targetHost);
            }
            catch (Exception /*e*/)
            {
                throw;
            }
        }
    }
}
