namespace ZenvoNor.Provider
{
    /// <summary>
    /// 差分クローンで仮想マシンを作成する操作です。
    /// </summary>
    public interface ILinkedCloneVM : IOperation
    {
    }
}
