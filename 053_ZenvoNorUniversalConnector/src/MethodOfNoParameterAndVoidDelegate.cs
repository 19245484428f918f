namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 引数なしのdelegate定義
    /// </summary>
    public delegate void MethodOfNoParameterAndVoidDelegate();
}
