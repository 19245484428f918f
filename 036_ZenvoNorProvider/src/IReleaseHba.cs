namespace ZenvoNor.Provider
{
    /// <summary>
    /// HBA の設定を解除する操作です。
    /// </summary>
    public interface IReleaseHba : IOperation
    {
    }
}
