namespace ZenvoNor.Provider
{
    /// <summary>
    /// 複数のマシンの情報を要求された範囲で更新する操作です。
    /// </summary>
    public interface IRefreshMachines : ICollectOperation, IMultiMachineOperation
    {
    }
}
