namespace ZenvoNor.Provider
{
    /// <summary>
    /// 1 台のマシンの情報を要求された範囲で更新する操作です。
    /// </summary>
    public interface IRefreshMachine : ICollectOperation, ISingleMachineOperation
    {
    }
}
