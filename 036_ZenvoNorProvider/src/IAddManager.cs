namespace ZenvoNor.Provider
{
    /// <summary>
    /// マネージャを登録する操作です。
    /// </summary>
    public interface IAddManager : IOperation
    {
    }
}
