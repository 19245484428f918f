/*
 * Creates an IUnbindDiskVolume from a manager and a storage profile, as the IOPS factories do.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクボリュームUnbind操作クラスを管理するためのインターフェースを提供します。
    /// </summary>
    public interface IUnbindDiskVolumeFactory : IOperationFactory
    {
        IUnbindDiskVolume UnbindDiskVolume(Manager manager, StorageProfile storageProfile);
    }
}
