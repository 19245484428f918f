namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージプールに IOPS を設定する操作です。
    /// </summary>
    public interface ISetIOPSToStoragePool : IOperation
    {
    }
}
