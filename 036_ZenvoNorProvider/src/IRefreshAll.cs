namespace ZenvoNor.Provider
{
    /// <summary>
    /// すべての管理対象の状態を更新する操作です。
    /// </summary>
    public interface IRefreshAll : IOperation
    {
    }
}
