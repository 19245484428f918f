namespace ZenvoNor.Provider
{
    /// <summary>
    /// 1 つのマネージャ配下の情報を収集する操作です。
    /// </summary>
    public interface ICollectManager : IOperation
    {
    }
}
