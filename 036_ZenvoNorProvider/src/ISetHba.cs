namespace ZenvoNor.Provider
{
    /// <summary>
    /// HBA を設定する操作です。
    /// </summary>
    public interface ISetHba : IOperation
    {
    }
}
