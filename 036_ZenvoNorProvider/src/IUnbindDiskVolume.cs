namespace ZenvoNor.Provider
{
    /// <summary>
    /// ディスクボリュームの割り当てを解除する操作です。
    /// </summary>
    public interface IUnbindDiskVolume : IOperation
    {
    }
}
