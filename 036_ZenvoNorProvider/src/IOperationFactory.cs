namespace ZenvoNor.Provider
{
    /// <summary>
    /// 操作 (<see cref="IOperation"/>) を作成するファクトリであることを表します。
    /// 各 I...Factory インターフェースが継承し、<see cref="OperationFactory"/> はプロバイダをこの型で選びます。
    /// </summary>
    public interface IOperationFactory
    {
    }
}
