namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイを登録する操作です。
    /// </summary>
    public interface IAddDiskArray : IOperation
    {
    }
}
