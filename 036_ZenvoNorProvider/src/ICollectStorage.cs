namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージの情報を収集する操作です。
    /// </summary>
    public interface ICollectStorage : IOperation
    {
    }
}
