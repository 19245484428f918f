namespace ZenvoNor.Provider
{
    /// <summary>
    /// スイッチの情報を収集する操作です。
    /// </summary>
    public interface ICollectSwitch : IOperation
    {
    }
}
