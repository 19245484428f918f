using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 引数がTransactionとModel.ModelBaseだけのdelegate定義
    /// </summary>
    public delegate void MethodOfModelParameterDelegate(Transaction session, ModelBase model);
}
