using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider {

    /// <summary>
    /// IGetStoragePoolを取得を規定したインターフェースです。
    /// </summary>
    public interface IGetStoragePool : IOperation {

        /// <summary>
        /// ストレージプール情報。
        /// </summary>
        Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo { get; }

    }

    /// <summary>
    /// IGetStoragePoolの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetStoragePoolFactory : IOperationFactory {

        /// <summary>
        /// IGetStoragePoolを作成します。 
        /// </summary>
        /// <param name="manager">ミドルウェアを操作するマネージャです。</param>
        /// <param name="diskArray">DiskArrayの指定です。</param>
        /// <param name="options">オプションを指定します。</param>
        IGetStoragePool GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, object> options);

    }

}
