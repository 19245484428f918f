namespace ZenvoNor.Provider
{
    /// <summary>
    /// すべての管理対象の情報を収集する操作です。
    /// </summary>
    public interface ICollectAll : IOperation
    {
    }
}
