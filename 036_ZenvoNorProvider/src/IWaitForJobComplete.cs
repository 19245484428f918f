namespace ZenvoNor.Provider
{
    /// <summary>
    /// ジョブの完了を待つ操作です。
    /// </summary>
    public interface IWaitForJobComplete : IOperation
    {
    }
}
