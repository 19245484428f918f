/*
 * Creates an ISetIOPSToStoragePool operation from a manager and a storage profile, matching the
 * disk volume factory's signature.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージプール用I/O設定操作クラスを管理するためのインターフェースを表します。
    /// </summary>
    public interface ISetIOPSToStoragePoolFactory : IOperationFactory
    {
        ISetIOPSToStoragePool SetIOPSToStoragePool(Manager manager, StorageProfile storageProfile);
    }
}
