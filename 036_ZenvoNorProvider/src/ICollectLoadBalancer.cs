namespace ZenvoNor.Provider
{
    /// <summary>
    /// ロードバランサの情報を収集する操作です。
    /// </summary>
    public interface ICollectLoadBalancer : IOperation
    {
    }
}
