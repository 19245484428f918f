namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 多対多の関係にあるリソース割当のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "ResourceAssignmentRelationCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ResourceAssignmentRelationCollection : ModelCollection<ResourceAssignmentRelation>
    {
    }
}
