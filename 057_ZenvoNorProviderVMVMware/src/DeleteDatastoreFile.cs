/*
 * Deletes one datastore file by connecting through the operation's Manager and issuing the delete
 * with the VI FileManager against the host's parent datacenter.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;
#pragma warning disable 1591

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>データストア上のファイルを削除
    /// </summary>
    public class DeleteDatastoreFile : DeleteDatastoreFileBase
    {
        public DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file)
            : base(manager, vmServer, datastore, folderPath, file)
        {
        }

        // vmServer が UnmanagedEsx でも vCenter でもよいので、Manager から VI に接続する
        protected override Connection GetConnection()
        {
            return GetConnection(Manager);
        }

        protected override Task CreateTask()
        {
            // The file path is resolved relative to the datacenter that contains the host, so the
            // lookup walks up from host.
            Datacenter dc = Datacenter.GetParentDatacenter(host);
            FileManagerUtils utils = new FileManagerUtils(new FileManager(conn, conn.ServiceContent.fileManager));
            return utils.DeleteFile(operationPath, dc);
        }
    }
}
