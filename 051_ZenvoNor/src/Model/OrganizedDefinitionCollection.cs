namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 組織化定義のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "OrganizedDefinitionCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OrganizedDefinitionCollection : ModelCollection<OrganizedDefinition>
    {
    }
}
