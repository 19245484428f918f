namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 状態を表す列挙型。
    /// </summary>
    public enum GeneralStatus
    {
        /// <summary>
        /// 不明。
        /// </summary>
        UnKnown,
        /// <summary>
        /// 正常。
        /// </summary>
        Normal,
        /// <summary>
        /// エラー。
        /// </summary>
        Error,
        /// <summary>
        /// 無視する。
        /// </summary>
        Ignored,
    }
}
