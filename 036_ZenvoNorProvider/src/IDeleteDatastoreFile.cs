/*
 * Extends IDatastoreFileOperation with the DatastoreFile the operation concerns.
 */
namespace ZenvoNor.Provider
{
    public interface IDeleteDatastoreFile : IDatastoreFileOperation
    {
        ZenvoNor.Model.DatastoreFile File { get; }
    }
}
