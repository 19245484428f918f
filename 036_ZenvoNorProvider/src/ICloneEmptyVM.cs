namespace ZenvoNor.Provider
{
    /// <summary>
    /// 既存の仮想マシンの構成だけを複製して空の仮想マシンを作成する操作です。
    /// </summary>
    public interface ICloneEmptyVM : IOperation
    {
    }
}
