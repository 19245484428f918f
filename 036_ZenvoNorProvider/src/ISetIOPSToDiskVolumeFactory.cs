/*
 * Creates an ISetIOPSToDiskVolume operation from a manager and a storage profile, the same inputs
 * the storage pool factory takes.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクボリューム 用Ⅰ/O設定操作クラスを管理するためのインターフェースを表します。
    /// </summary>
    public interface ISetIOPSToDiskVolumeFactory : IOperationFactory
    {
        ISetIOPSToDiskVolume SetIOPSToDiskVolume(Manager manager, StorageProfile storageProfile);
    }
}
