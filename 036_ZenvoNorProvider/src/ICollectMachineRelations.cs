namespace ZenvoNor.Provider
{
    /// <summary>
    /// マシンの接続関係を収集する操作です。
    /// </summary>
    public interface ICollectMachineRelations : IOperation
    {
    }
}
