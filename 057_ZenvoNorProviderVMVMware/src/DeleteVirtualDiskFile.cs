/*
 * Deletes a virtual disk file through VirtualDiskManager rather than FileManager. It connects to
 * VMServer with a default user and a password read from an environment value, skips the guest OS
 * preparation step, and finishes with PostProcessForDatastoreFile.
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
    /// VirtualDiskManager を使用し、VMDK の親子関係を考慮して削除を行う
    /// </summary>
    public class DeleteVirtualDiskFile : DeleteDatastoreFileBase
    {
        public DeleteVirtualDiskFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file)
            : base(manager, vmServer, datastore, folderPath, file)
        {
            // VirtualDiskManagerUtils を使用するため、できるだけvSphereに接続すること
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }


        // vmServer が UnmanagedEsx ではなく vCenter なので、vCenterに接続する
        protected override Connection GetConnection()
        {
            // Unlike DeleteDatastoreFile, the connection goes to VMServer rather than to Manager.
            return TryGetConnection(VMServer, null, DEFAULT_USER, DEFAULT_PASSWD);
        }

        // VirtualDiskManager による基本ディスク削除のため、ゲストOS接続処理は必要ないので、空表現に変更
        protected override sealed void PreProcess() { }

        protected override Task CreateTask()
        {
            Datacenter dc = Datacenter.GetParentDatacenter(host);
            VirtualDiskManagerUtils utils = new VirtualDiskManagerUtils(new VirtualDiskManager(conn, conn.ServiceContent.virtualDiskManager));
            // The delete task is created in the host's parent datacenter, the same way
            // DeleteDatastoreFile does it, but through the disk manager.
            return utils.DeleteFile(operationPath, dc);
        }

        protected override void PostProcess()
        {
            PostProcessForDatastoreFile();
        }
    }
}
