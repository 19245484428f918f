namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 多対多の関係にある権限ロールのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "PrivilegeRelationCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class PrivilegeRelationCollection : ModelCollection<PrivilegeRelation>
    {
    }
}
