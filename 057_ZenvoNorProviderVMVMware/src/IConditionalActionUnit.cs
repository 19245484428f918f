namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 条件付きで実行するアクション処理化対象の処理。
    /// </summary>
    public interface IConditionalActionUnit : IActionUnit
    {
        /// <summary>
        /// 処理を実行していいかの判断結果を取得する。
        /// </summary>
        bool Executable { get; }
        /// <summary>
        /// このインスタンスを有効にするかの判断結果を取得する。
        /// </summary>
        bool Enable { get; }
    }
}
