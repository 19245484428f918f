/*
 * Deletes a file from a datastore on a standalone ESX host. It connects directly to the VM server
 * with the base class's default user and a password read from the environment, then builds the
 * delete task through the host's file manager, under the host's parent datacenter.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class DeleteDatastoreFile : DeleteDatastoreFileBase
    {
        public DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, Model.DatastoreFile file)
            : base(manager, vmServer, datastore, folderPath, file)
        {
            // The password is taken from the environment value named by PASSWORD_ENV_KEY when the
            // object is constructed, before any connection is made.
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        protected override Connection GetConnection()
        {
            return TryGetConnection(VMServer, null, DEFAULT_USER, DEFAULT_PASSWD);
        }

        protected override Task CreateTask()
        {
            Datacenter parentDc = Datacenter.GetParentDatacenter(host);
            FileManagerUtils fileManager = new FileManagerUtils(new FileManager(conn, conn.ServiceContent.fileManager));
            return fileManager.DeleteFile(operationPath, parentDc);
        }
    }
}
