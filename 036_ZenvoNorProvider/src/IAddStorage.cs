namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクアレイ構成にストレージを追加する操作です。
    /// </summary>
    public interface IAddStorage : IOperation
    {
    }
}
