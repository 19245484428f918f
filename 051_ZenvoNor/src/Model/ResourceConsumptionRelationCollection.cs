namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 多対多の関係にあるリソース割当のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "ResourceConsumptionRelationCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ResourceConsumptionRelationCollection : ModelCollection<ResourceConsumptionRelation>
    {
    }
}
