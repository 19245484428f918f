namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMwareオペレーション実行時に発生し得る例外の列挙型
    /// </summary>
    public enum FaultType
    {
        /// <summary>
        /// 不明な例外
        /// </summary>
        UnKnown = 0,
        /// <summary>
        /// ファイル作成不可
        /// </summary>
        CannotCreateFile,
        /// <summary>
        /// すでに存在するファイル
        /// </summary>
        FileAlreadyExists,
        /// <summary>
        /// 存在しないファイル
        /// </summary>
        FileNotFound,
        /// <summary>
        /// ログインに失敗
        /// </summary>
        InvalidLogin,
        /// <summary>
        /// ツールがインストールされていない
        /// </summary>
        ToolsUnavailable,
        /// <summary>
        /// ゲストOSへのログインに失敗
        /// </summary>
        InvalidGuestLogin,
        /// <summary>
        /// 不正な状態
        /// </summary>
        InvalidState,
        /// <summary>
        /// 不正なパワー状態
        /// </summary>
        InvalidPowerState,
    }
}
