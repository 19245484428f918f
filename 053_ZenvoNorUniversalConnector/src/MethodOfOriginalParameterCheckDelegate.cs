using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// パラメータ指定チェックDelegate
    /// </summary>
    /// <param name="errParameterName">パラメータ名</param>
    public delegate void MethodOfOriginalParameterCheckDelegate(ref string errParameterName);
}
