/*
 * Factory contract building an IBindDiskVolume from a manager and a storage profile.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IBindDiskVolumeFactory : IOperationFactory
    {
        IBindDiskVolume BindDiskVolume(Manager manager, StorageProfile storageProfile);
    }
}
