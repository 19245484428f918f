namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 初回ログオンコマンドのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "FirstLogonCommandCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class FirstLogonCommandCollection : ModelCollection<FirstLogonCommand>
    {
    }
}
