using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider {

    /// <summary>
    /// IGetDiskVolumeの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetDiskVolume : IOperation {

        /// <summary>
        /// ディスクアレイを取得します。
        /// </summary>
        List<StorageProfile> DiskVolumeInfo { get; }

    }

    /// <summary>
    /// IGetDiskVolumeの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetDiskVolumeFactory : IOperationFactory {

        /// <summary>
        /// IGetDiskVolumeを作成します。
        /// </summary>
        /// <param name="manager">ディスクアレイを管理するマネージャです。</param>
        /// <param name="diskArray">DiskArrayの指定です。</param>
        /// <param name="options">オプションを指定します。</param>
        IGetDiskVolume GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, object> options);

    }

}
