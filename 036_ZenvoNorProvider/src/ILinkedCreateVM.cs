namespace ZenvoNor.Provider
{
    /// <summary>
    /// 差分ディスクで仮想マシンを作成する操作です。
    /// </summary>
    public interface ILinkedCreateVM : IOperation
    {
    }
}
