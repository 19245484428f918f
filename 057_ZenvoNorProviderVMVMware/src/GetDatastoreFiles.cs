/*
 * Lists files and folders on a datastore, connecting through the operation's Manager; all listing
 * logic comes from GetDatastoreFilesBase.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>データストア上のファイルとフォルダ一覧を取得
    /// </summary>
    public class GetDatastoreFiles : GetDatastoreFilesBase
    {
        public GetDatastoreFiles(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath)
            : base(manager, vmServer, datastore, folderPath)
        {
        }

        protected override Connection GetConnection()
        {
            // The connection comes from Manager, not from the vmServer argument.
            return GetConnection(Manager);
        }
    }
}
