namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイ構成からストレージを削除する操作です。
    /// </summary>
    public interface IRemoveStorage : IOperation
    {
    }
}
