using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 互換モードタイプ：RDM専用
    /// </summary>
    public enum VirtualDiskCompatibilityModeType
    {
        /// <summary>
        /// 不明。
        /// </summary>
        unknown,
        /// <summary>
        /// 物理互換モードを使用する：Rawデバイス
        /// </summary>
        physicalMode,
        /// <summary>
        /// 仮想互換モードを使用する：VirtualDisk を作成
        /// </summary>
        virtualMode,
    }
}
