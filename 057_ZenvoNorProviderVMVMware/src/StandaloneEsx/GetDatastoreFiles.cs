/*
 * Lists files in a datastore folder on a standalone ESX host, overriding only how the connection
 * is made: directly to the VM server, using the default user and the password read from the
 * environment at construction.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class GetDatastoreFiles : GetDatastoreFilesBase
    {
        public GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath)
            : base(manager, vmServer, datastore, folderPath)
        {
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        protected override Connection GetConnection()
        {
            return TryGetConnection(VMServer, null, DEFAULT_USER, DEFAULT_PASSWD);
        }
    }
}
