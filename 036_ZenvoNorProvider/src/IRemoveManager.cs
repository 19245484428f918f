namespace ZenvoNor.Provider
{
    /// <summary>
    /// マネージャの登録を削除する操作です。
    /// </summary>
    public interface IRemoveManager : IOperation
    {
    }
}
