/*
 * Extended by IDeleteDatastoreFile; exposes a VMServer manager, a datastore partition and a folder
 * path.
 */
namespace ZenvoNor.Provider
{
    public interface IDatastoreFileOperation : IOperation
    {
        ZenvoNor.Model.Manager VMServer { get; }
        ZenvoNor.Model.DiskPartition Datastore { get; }
        string FolderPath { get; }
    }
}
