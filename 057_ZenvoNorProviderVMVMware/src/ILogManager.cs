namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 処理内容を記録する機能の実装者が満たすべきインターフェース。
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        /// 処理内容を記録するインスタンス。
        /// </summary>
        Logger Logger { get; }
    }
}
