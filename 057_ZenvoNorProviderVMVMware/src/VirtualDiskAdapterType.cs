using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// バーチャルディスクアクセス用の
    /// コントローラー接続タイプ
    /// </summary>
    public enum VirtualDiskAdapterType
    {
        /// <summary>
        /// 不明
        /// </summary>
        unknown,
        /// <summary>
        /// BusLogicコントローラに接続して使用する
        /// </summary>
        busLogic,
        /// <summary>
        /// IDEに接続して使用する
        /// </summary>
        ide,
        /// <summary>
        /// LSIコントローラに接続して使用する
        /// </summary>
        lsiLogic,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        adapter_empty = 328,
        none = 329,
    }
}
