using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 各種ファイル操作モードタイプ
    /// </summary>
    public enum VirtualDiskModeType
    {
        /// <summary>
        /// 不明。
        /// </summary>
        UnKnown,
        /// <summary>
        /// 付加モード
        /// </summary>
        append,
        /// <summary>
        /// 独立生成モード:非永続化
        /// </summary>
        independent_nonpersistent,
        /// <summary>
        /// 独立生成モード:永続化
        /// </summary>
        independent_persistent,
        /// <summary>
        /// 生成後非永続化モデル
        /// </summary>
        nonpersistent,
        /// <summary>
        /// 永続化モード
        /// </summary>
        persistent,
        /// <summary>
        /// アンドゥモード
        /// </summary>
        undoable,
    }
}
