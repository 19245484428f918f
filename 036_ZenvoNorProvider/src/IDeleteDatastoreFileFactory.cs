/*
 * Factory contract building an IDeleteDatastoreFile; vmServer, datastore and folderPath match
 * IDatastoreFileOperation's members by name.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteDatastoreFileFactory : IOperationFactory
    {
        IDeleteDatastoreFile DeleteDatastoreFile(Manager manager, Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file);
    }
}
