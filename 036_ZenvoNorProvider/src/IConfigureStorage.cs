namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージの構成を行う操作です。
    /// </summary>
    public interface IConfigureStorage : IOperation
    {
    }
}
