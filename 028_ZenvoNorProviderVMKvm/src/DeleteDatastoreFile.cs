using System;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// Provides operations that remove the disk partition directory.
    /// </summary>
    internal class DeleteDatastoreFile : KvmMachineOperation, IDeleteDatastoreFile
    {
        private Manager vmserver;
        private DiskPartition datastore;
        private string folderpath;
        private DatastoreFile file;

        /// <summary>
        /// Gets the instance of Manager model.
        /// </summary>
        public Manager VMServer
        {
            get { return vmserver; }
        }

        /// <summary>
        /// Gets the instance of DiskPartition model.
        /// </summary>
        public DiskPartition Datastore
        {
            get { return datastore; }
        }

        /// <summary>
        /// Gets the folder path where targeted file/directory exists.
        /// </summary>
        public string FolderPath
        {
            get { return folderpath; }
        }

        /// <summary>
        /// Gets the file name to be deleted by this operation.
        /// </summary>
        public DatastoreFile File
        {
            get { return file; }
        }

        /// <summary>
        /// Instanciates a new instance of DeleteDatastoreFile class.
        /// </summary>
        /// <param name="manager">
        /// The instance of <see cref="Manager" /> model.
        /// </param>
        /// <param name="vmmanager">
        /// The instanace of <see cref="Manager" /> model for the VM server.
        /// </param>
        /// <param name="datastore">
        /// The instance of <see cref="DiskPartition" /> model.
        /// </param>
        /// <param name="folderPath">
        /// The full path to the directory where the target file exists.
        /// </param>
        /// <param name="file">
        /// The file to be deleted.
        /// </param>
        public DeleteDatastoreFile(Manager manager, Manager vmmanager, DiskPartition datastore, string folderPath, DatastoreFile file)
            : base(manager, null, GetTimeout(DeleteVM.KEY_TIMEOUT, DeleteVM.defaultTimeout) * 1000)
        {
            this.vmserver = vmmanager;
            this.datastore = datastore;
            this.folderpath = folderPath;
            this.file = file;
        }

        /// <summary>
        /// Deletes the volume and updates CMDB.
        /// </summary>
        protected override void WorkerImpl()
        {
            // The semaphore is taken before the storage lock and released in the finally block, so
            // it is returned even when parameter checks or the delete throw.
            WaitForSemaphore();
            try
            {
                PreLock();
                // Storage changes on KVM hosts are serialized through this mutex; the parameter
                // checks run inside it so the volume cannot change between the check and the
                // delete.
                lock (KvmMutex.Storage)
                {
                    PostLock();
                    Trace.Log("Lock Delete DatastoreFile start");

                    CheckParams();

                    Trace.Log("Deleting file({0}).", file.Name);
                    // The volume is looked up by file name alone, which is why a folder path is
                    // rejected in CheckParams.
                    Connection.DeleteVolume(this.file.Name);

                    // The CMDB record is removed only after the libvirt delete returns; if the
                    // delete throws, the record stays.
                    UpdateCmdb();
                }
            }
            finally
            {
                ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Checks parameters.
        /// </summary>
        private void CheckParams()
        {
            // Folderパスを指定していた場合
            if (!String.IsNullOrEmpty(folderpath))
            {
                // Only files directly under the pool are supported, so any non-empty folder path
                // is rejected before connecting.
                throw new OperationException(Resources.MSG_NOT_SUPPORT_FOLDER);
            }
            // libvirt Connect取得
            Connection = GetConnection(vmserver);
            // Disk information is refreshed first so the volume lookup below sees the current host
            // state.
            Connection.UpdateNode(RequiredNodeInfo.Disk);

            // ボリューム取得
            LibvirtStorageVolume volume = Connection.GetVolume(file.Name);

            // ファイルが存在しない場合
            if (volume == null)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_FILE, file.Name));
            }

            // ディレクトリの場合
            if (!volume.CanDelete)
            {
                // Volumes that cannot be deleted, such as directories, are rejected here rather
                // than passed to DeleteVolume.
                throw new OperationException(string.Format(Resources.MSG_NOT_SUPPORT_DELETE_DIR, file.Name));
            }
        }

        /// <summary>
        /// Removes the CMDB record for the deleted file; a missing record is not an error.
        /// </summary>
        private void UpdateCmdb()
        {
            DatastoreFile df = DaoUtility.GetDatastoreFile(Datastore, file.Name);
            if (df != null)
            {
                DaoUtility.DeleteDatastoreFile(Datastore, df);
            }
        }
    }
}
