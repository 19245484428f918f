/*
 * Shared base of ICreateVM, ICloneVM, ICopyVM, ICreateEmptyVM and ICreateReplicaVM, exposing the
 * VM, the server and the datastore.
 */
namespace ZenvoNor.Provider
{
    public interface ICreateVMOperation : IOperation
    {
        Model.Machine VM { get; }

        Model.Manager VMServerManager { get; }

        Model.Machine VMServerMachine { get; }

        Model.DiskPartition Datastore { get; }
    }
}
