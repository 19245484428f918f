using ZenvoNor.Model;

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IModifyDiskVolumeの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyDiskVolumeFactory : IOperationFactory {

        /// <summary>
        /// IModifyDiskVolumeを作成します。
        /// </summary>
        IModifyDiskVolume ModifyDiskVolume(Manager manager, StorageProfile storageProfile);
    }
}
