namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 多対多の関係にあるロールのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "RoleRelationCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class RoleRelationCollection : ModelCollection<RoleRelation>
    {
    }
}
