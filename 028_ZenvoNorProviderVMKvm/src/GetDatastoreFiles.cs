using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// Provides operation that gets datastore files from the specified VM server.
    /// </summary>
    internal class GetDatastoreFiles : KvmManagerOperation, IGetDatastoreFiles
    {
        private Manager vmserver;
        private DiskPartition datastore;
        private string folderpath;

        private DatastoreFile[] files;

        /// <summary>
        /// Gets the instance of Manager model that represents VM server.
        /// </summary>
        public Manager VMServer
        {
            get { return vmserver; }
        }

        /// <summary>
        /// Gets the instance of DiskPartition model that represents datastore where target files/directories exist.
        /// </summary>
        public DiskPartition Datastore
        {
            get { return datastore; }
        }

        /// <summary>
        /// Gets the folder path where target file/directory exists.
        /// </summary>
        public string FolderPath
        {
            get { return folderpath; }
        }

        /// <summary>
        /// Gets the datastore files found by this operation.
        /// </summary>
        public DatastoreFile[] Files
        {
            get { return files; }
        }

        /// <summary>
        /// Instanciates a new instance of GetDatastoreFiles class.
        /// </summary>
        /// <param name="manager">
        /// The instance of <see cref="Manager" /> model representing this provider.
        /// </param>
        /// <param name="vmserver">
        /// The instance of <see cref="Manager" /> model that represents VM server.
        /// </param>
        /// <param name="datastore">
        /// The instance of <see cref="DiskPartition" /> model that represents datastore where target files/directories exist.
        /// </param>
        /// <param name="folderPath">
        /// The full path to the directory where target files/directories exist.
        /// </param>
        public GetDatastoreFiles(Manager manager, Manager vmserver, DiskPartition datastore, string folderPath)
            : base(manager)
        {
            this.vmserver = vmserver;
            this.datastore = datastore;
            this.folderpath = folderPath;
        }

        protected override void WorkerImpl()
        {
            List<DatastoreFile> files = new List<DatastoreFile>();
            try
            {
                // Lists the volumes of a pool on the host and prunes CMDB records for files no
                // longer present.
                Connection = GetConnection(vmserver, true);
                Connection.UpdateStoragePool(datastore.Name);
                LibvirtStoragePool storage = Connection.GetStoragePool(datastore.Name);

                if (storage == null)
                {
                    throw new OperationException(
                        string.Format(
                        Resources.MSG_NOT_FOUND_POOL,
                        datastore.Name,
                        vmserver.HostName));
                }

                // pool直下以外の場合はスルー
                if (!string.IsNullOrEmpty(folderpath))
                {
                    // A folder path other than the pool root yields an empty result, and no CMDB
                    // records are pruned.
                    return;
                }

                // Pool配下にあるボリュームのリストを取得する
                List<LibvirtStorageVolume> storageVolumeList = Connection.GetVolumeList(storage);
                List<DatastoreFile> currentList = DaoUtility.GetDatastoreFiles(datastore);
                foreach (LibvirtStorageVolume volume in storageVolumeList)
                {
                    // Directories are skipped, so they are neither returned nor used to keep CMDB
                    // records.
                    DatastoreFile df = Converter.ToDatastoreFile(volume);
                    if (df.Type == DatastoreFileType.Directory)
                    {
                        continue;
                    }

                    // ソートを考慮してDaoUtilityのメソッドを使わずに情報を取得する。
                    DatastoreFile match = currentList.Find(delegate(DatastoreFile x) { return x.Name.Equals(df.Name); });
                    if (match != null)
                    {
                        // The disk type is known only from the CMDB, so it is carried over onto
                        // the fresh volume data.
                        df.VirtualDiskType = match.VirtualDiskType;
                        currentList.Remove(match);
                    }
                    files.Add(df);
                }

                currentList.ForEach(delegate(DatastoreFile x)
                {
                    // Whatever is left in currentList had no matching volume on the host, so those
                    // CMDB records are deleted.
                    DaoUtility.DeleteDatastoreFile(datastore, x);
                });
            }
            finally
            {
                // Files is always set, even when an exception escapes, holding whatever was
                // collected before the failure.
                this.files = files.ToArray();
            }
        }
    }
}
