namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイの登録を削除する操作です。
    /// </summary>
    public interface IRemoveDiskArray : IOperation
    {
    }
}
