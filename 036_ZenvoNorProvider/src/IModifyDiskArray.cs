namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイの設定を変更する操作です。
    /// </summary>
    public interface IModifyDiskArray : IOperation
    {
    }
}
