namespace ZenvoNor.Provider
{
    /// <summary>
    /// ファイアウォールの情報を収集する操作です。
    /// </summary>
    public interface ICollectFirewall : IOperation
    {
    }
}
